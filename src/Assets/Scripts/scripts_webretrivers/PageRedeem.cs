/*
 * Clickable object that, when tapped, opens a full-screen immediate-mode popup for typing a gift
 * code, with OK and Cancel buttons drawn as textures. Pressing the mouse on it scales the object
 * to 90% and releasing restores it. OK starts a throttled send that steps a sent/responded flag
 * pair over the next two OnGUI calls, then closes the popup and activates giftSuccessPopup. Cancel
 * or Escape only close it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PageRedeem : MonoBehaviour {

	/// <summary>
	/// The press effect scales from this value rather than the current scale, so repeated presses
	/// stay at 90%.
	/// </summary>
	Vector3 initScale;
	
	string redeemCode = string.Empty;
	string infoString = string.Empty;

	Texture2D panelbox, panelcontent,  background;
	Texture2D buttonOK, buttonCancel;

	bool isRedeemSent, isRedeemResponded;

	bool isSoftkey, isSoftkeyShown;

	bool isShowRedeemPopup;

	float boxtop;

	float last_update_time;

	public GameObject giftSuccessPopup;

	public List<GameObject> ImageUnit;
	public List<GameObject> TextUnit;
	public List<GameObject> IconUnit;

	public Sprite goldIcon;
	public Sprite crystalIcon;

	public float xScale, yScale;
	public float btnTop, btnLeft, btnWidth, btnHeight;
	public float btnCTop, btnCLeft, btnCWidth, btnCHeight;
	public bool isMouseDown;

	// Use this for initialization
	
	void Start () {
		initScale = transform.localScale;
	}

	/// <summary>
	/// Awake runs before Start, so the success popup is hidden before the first frame;
	/// giftSuccessPopup must be assigned in the Inspector.
	/// </summary>
	void Awake () {
		giftSuccessPopup.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		string inputString = Input.inputString;
		foreach (char c in inputString) {
			if(c == "\n" [0] || c == "\r" [0]) {
				isSoftkey = false;
			}
		}
		
	}
	
	void OnMouseDown() {
		transform.localScale = new Vector3(initScale.x * 0.9f, initScale.y * 0.9f, initScale.z);
	}


	void OnMouseUp() {
		transform.localScale = initScale;
	}
	
	/// <summary>
	/// Fires only when the release is over the same collider that got the press. It clears the code
	/// and message so each opening starts empty.
	/// </summary>
	void OnMouseUpAsButton() {
		AdsManager.ReportEvent ("Button Shop Redeem");

		transform.localScale = initScale;

		isShowRedeemPopup = true;

		infoString = string.Empty;

		redeemCode = string.Empty;
	}

	
	void OnGUI() {
		if(isShowRedeemPopup){

			#region Popup Redeem

			float zoom = 1.0f;
			
			boxtop = Screen.height * 0.35f;
			
			xScale = Screen.width/2048f; 
			yScale = Screen.height/1137f;
			
			btnWidth = 312 * xScale;
			btnHeight = 125 * yScale;
			
			btnTop = boxtop + Screen.height * 0.34f; 
			// OK sits just left of center and Cancel just right, with a 1% screen-width gap; at
			// 2048 wide OK spans 701.76 to 1013.76 and Cancel starts at 1034.24.
			btnLeft = Screen.width * 0.495f - btnWidth;
			
			btnCWidth = btnWidth;
			btnCHeight = btnHeight;
			btnCTop = btnLeft;
			btnCLeft = Screen.width * 0.505f;
			
			if(Screen.width > 1200)
				zoom = 1.5f;
			
			GUI.skin.textField.fontSize = Mathf.CeilToInt(24 * zoom); 
			
			GUI.skin.label.fontSize = Mathf.CeilToInt(20 * zoom);	
			
			if(panelbox == null) panelbox = Resources.Load("ClientResources/_0001_slot") as Texture2D;
			if(panelcontent == null) panelcontent = Resources.Load("ClientResources/_0000_headline_bg") as Texture2D;
			if(background == null) background = Resources.Load("ClientResources/0003_bg") as Texture2D;
			if(buttonOK == null) buttonOK = Resources.Load("ClientResources/_0002_OK") as Texture2D;
			if(buttonCancel == null) buttonCancel = Resources.Load("ClientResources/_0002_Cancel") as Texture2D;
			
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background);
			GUI.Box (new Rect (0,0,Screen.width,Screen.height), string.Empty);
			GUI.Box (new Rect (0,0,Screen.width,Screen.height), string.Empty);
			GUI.Box (new Rect (0,0,Screen.width,Screen.height), string.Empty);
			
			if(isSoftkey) {
				//show nickname when skeyboard shown
				boxtop = 0f;
				
				Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);
				if(Input.deviceOrientation == DeviceOrientation.Portrait) { 
					//match mouse to keybard orientation
					GUIUtility.RotateAroundPivot(-90, center);
				}
				else if(Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown) {
					GUIUtility.RotateAroundPivot(90, center);
				}
				else if(Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
					GUIUtility.RotateAroundPivot(180, center);
				}
				else {
					GUIUtility.RotateAroundPivot(0, center);
				}
				
			} else {
				//normal landscape box position
				boxtop = Screen.height * 0.35f;
				
				Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);
				GUIUtility.RotateAroundPivot(0, center);
			}
			
			GUI.DrawTexture (new Rect (Screen.width * 0.3f, boxtop ,Screen.width * 0.4f,Screen.height * 0.3f), panelbox);
			GUI.DrawTexture (new Rect (Screen.width * 0.335f, boxtop + Screen.height * 0.12f, Screen.width * 0.33f, Screen.height * 0.12f), panelcontent);
			GUI.Label (new Rect (Screen.width * 0.4f, boxtop + Screen.height * 0.05f, Screen.width * 0.4f, Screen.height * 1f), "Enter giftcode");
			GUI.SetNextControlName ("TextFieldForCode");
			redeemCode = GUI.TextField (new Rect (Screen.width * 0.35f, boxtop + Screen.height * 0.14f, Screen.width * 0.3f, Screen.height * 0.08f), redeemCode);	
			
			// OnGUI runs per GUI event, so a send moves to responded on the next call and
			// completes on the one after. Key handling is skipped during both.
			if(isRedeemSent) {
				isRedeemSent = false;
				isRedeemResponded = true;
			} else if(isRedeemResponded) {
				isRedeemResponded = false;
				infoString = "* Redeem completed";
				isShowRedeemPopup = false;
				
				OnRedeemCompleted();
				
			} else {
				
				//to check keydown
				if(Event.current.isKey) { 
					//enter key
					if(Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return) {
						
						isSoftkey = false;
						
					}
					
					if(Event.current.keyCode == KeyCode.Escape) {
						
						isSoftkey = false;
						
						infoString = "*Redeem cancelled";
						isShowRedeemPopup = false;
						
					}
				}
				
			}
			
			
			GUI.skin.label.fontSize = Mathf.CeilToInt(16 * zoom);	
			GUI.Label(new Rect(Screen.width * 0.3f, boxtop + Screen.height * 0.3f, Screen.width * 0.4f, Screen.height * 0.1f), infoString);
			
			// Button tops are recomputed from the current boxtop, which the keyboard branch may
			// have set to zero, so the buttons follow the panel.
			btnTop = boxtop + Screen.height * 0.35f; 
			btnCTop = btnTop;
			
			
			Rect btnRect = new Rect(btnLeft, btnTop, btnWidth, btnHeight);
			Rect btnCRect = new Rect(btnCLeft, btnCTop, btnCWidth, btnCHeight);
			
			// Press and release are tracked across events: a press on either button arms
			// isMouseDown, and the position of the release decides the action, so releasing off
			// both buttons does nothing.
			if(Event.current.type == EventType.MouseDown) { 
				if(btnRect.Contains(Event.current.mousePosition) ||
				   btnCRect.Contains(Event.current.mousePosition) ) {
					if(isMouseDown == false) {
						isMouseDown = true;
					}
				}
			}

			if(isMouseDown) { 

				if(Event.current.type == EventType.MouseUp) { 
					isMouseDown = false;
					
					if(btnRect.Contains(Event.current.mousePosition)) {
						SendRedeemCode();
					}

					if(btnCRect.Contains(Event.current.mousePosition)) {
						ClosePage();
					}
					
				} else { //draw expanded button
					// While the mouse is held, the button under the pointer is drawn 4 pixels
					// larger on each side as press feedback.
					if(btnRect.Contains(Event.current.mousePosition)) {
						btnRect = new Rect(btnLeft - 4, btnTop - 4,btnWidth + 8, btnHeight + 8);
					}

					if(btnCRect.Contains(Event.current.mousePosition)) {
						btnCRect = new Rect(btnCLeft - 4, btnCTop - 4,btnCWidth + 8, btnCHeight + 8);
					}
				}
				
				
			}
			
			GUI.DrawTexture(btnRect, buttonOK);
			GUI.DrawTexture(btnCRect, buttonCancel);
			#endregion

		}
	}

	void SendRedeemCode() {
		// Allows one send per 5 seconds of Time.time; a click inside that window is ignored
		// without a message.
		if(Time.time - last_update_time > 5f)
		{
			last_update_time = Time.time;
			
			isRedeemSent = true;
		}
		
	}
	
	void ClosePage() {
		isShowRedeemPopup = false;
	}


	
	/// <summary>
	/// Hides the input popup and shows the success popup GameObject in its place.
	/// </summary>
	void OnRedeemCompleted() {
		isShowRedeemPopup = false;

		giftSuccessPopup.SetActive(true);
	}
}
