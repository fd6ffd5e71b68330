/*
 * Full-screen immediate-mode GUI page where the player edits a nickname, starting from
 * UserData.nickname. Pressing Enter validates the text and writes it to UserData.nickname, then
 * two further OnGUI calls step a sent/responded flag pair before reporting completion; Escape
 * completes without saving. Completion unloads the page textures, sets isRenameComplete, enables
 * the EditorManager on the same GameObject and disables this component, so that GameObject must
 * carry an EditorManager.
 */
using UnityEngine;

public class PageNickname : MonoBehaviour {

	public bool isRenameComplete;

	/// <summary>
	/// Sentinel text: while uname still equals it, OnGUI replaces it with UserData.nickname, so the
	/// stored nickname is loaded on the first GUI pass.
	/// </summary>
	string uname = "testtrollopperisyournicknamenow";
	
	Texture2D panelbox, panelcontent,  background;
	Texture2D buttonOK;

	bool isNewnameSent, isNewnameResponded;

	string infoString = string.Empty;

	bool isSoftkey, isSoftkeyShown;

	float boxtop;

	/// <summary>
	/// Time.time of the last accepted rename; SendNameUpdate ignores Enter presses within 5 seconds
	/// of it.
	/// </summary>
	float last_update_time;

	public float xScale, yScale;
	public float btnTop, btnLeft, btnWidth, btnHeight;
	public bool isMouseDown;
	
	// Use this for initialization
	
	void Start () {
		uname = "testtrollopperisyournicknamenow";
	}
	
	// Update is called once per frame
	void Update () {
		string inputString = Input.inputString;
		foreach (char c in inputString) {
			// Enter or Return typed through Input.inputString puts the box back in its normal
			// position.
			if(c == "\n" [0] || c == "\r" [0]) {
				isSoftkey = false;
			}
		}
	}

	
	void OnGUI() {
		float zoom = 1.0f;

		boxtop = Screen.height * 0.35f;

		// Scale factors against a 2048 by 1137 reference layout; on a 1024-wide screen xScale is
		// 0.5, so the 312-unit button is 156 pixels wide.
		xScale = Screen.width/2048f; 
		yScale = Screen.height/1137f;

		btnWidth = 312 * xScale;
		btnHeight = 150 * yScale;

		btnTop = boxtop + Screen.height * 0.34f; 
		btnLeft = (Screen.width - btnWidth) * 0.5f;

		
		// Wider screens get 1.5 times larger fonts, so 24 becomes 36.
		if(Screen.width > 1200)
			zoom = 1.5f;
		
		if(uname == "testtrollopperisyournicknamenow")
			uname = UserData.nickname; 
		
		if(uname == null) 
			uname = "noname"; 
		
		GUI.skin.textField.fontSize = Mathf.CeilToInt(24 * zoom); 
		
		GUI.skin.label.fontSize = Mathf.CeilToInt(24 * zoom);	
	
		// Textures load once and stay cached in fields until OnRenameCompleted unloads them.
		if(panelbox == null) panelbox = Resources.Load("ClientResources/_0001_slot") as Texture2D;
		if(panelcontent == null) panelcontent = Resources.Load("ClientResources/_0000_headline_bg") as Texture2D;
		if(background == null) background = Resources.Load("ClientResources/0003_bg") as Texture2D;
		if(buttonOK == null) buttonOK = Resources.Load("ClientResources/_0002_OK") as Texture2D;
		
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background);
		GUI.Box (new Rect (0,0,Screen.width,Screen.height), string.Empty);
		GUI.Box (new Rect (0,0,Screen.width,Screen.height), string.Empty);
		GUI.Box (new Rect (0,0,Screen.width,Screen.height), string.Empty);
		
		// Moves the box to the top of the screen and rotates the GUI around the screen center to
		// match the device orientation.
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
		GUI.Label (new Rect (Screen.width * 0.4f, boxtop + Screen.height * 0.05f, Screen.width * 0.4f, Screen.height * 1f), "Enter your name");
		GUI.SetNextControlName ("TextFieldForUserNickname");
		uname = GUI.TextField (new Rect (Screen.width * 0.35f, boxtop + Screen.height * 0.14f, Screen.width * 0.3f, Screen.height * 0.08f), uname);	
		
		// OnGUI runs once per GUI event, so after a send the next call moves to responded, and the
		// call after that reloads the nickname and completes. Keys are ignored during those calls.
		if(isNewnameSent) {
			isNewnameSent = false;
			isNewnameResponded = true;
		} else if(isNewnameResponded) {
			isNewnameResponded = false;
			uname = UserData.nickname;
			infoString = "*Rename completed";
			
			OnRenameCompleted();
			
		} else {
			
			//to check keydown
			if(Event.current.isKey) { 
				//enter key
				if(Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return) {
					
					isSoftkey = false;
					
					SendNameUpdate();
					
					
				}
				
				if(Event.current.keyCode == KeyCode.Escape) {
					
					isSoftkey = false;
					
					infoString = "*Rename cancelled";
					
					OnRenameCompleted();

				}
			}
			
		}
		
		
		GUI.skin.label.fontSize = Mathf.CeilToInt(16 * zoom);	
		GUI.Label(new Rect(Screen.width * 0.3f, boxtop + Screen.height * 0.3f, Screen.width * 0.4f, Screen.height * 0.1f), infoString);
		

	}

	void SendNameUpdate() {
		// Accepted names have 3 to 20 characters; "ab" sets an error message, while "abc" passes.
		if(string.IsNullOrEmpty(uname)==true || uname.Length<3)
		{
			infoString = "*Name should be more than 3 chars length";
		}

		else if(uname.Length>20)
		{
			infoString = "*New name is too long";
		}
		
		else {
			if(Time.time - last_update_time > 5f)
			{
				UserData.nickname = uname;

				last_update_time = Time.time;
				
				isNewnameSent = true;
			}
		}
	}
	
	public void OnRenameCompleted() {
		Resources.UnloadAsset(panelbox);
		Resources.UnloadAsset(panelcontent);
		Resources.UnloadAsset(background);

		Resources.UnloadAsset(buttonOK);
		
		isRenameComplete = true;

		EditorManager editorManager = this.gameObject.GetComponent<EditorManager>();
		editorManager.enabled = true;

		this.enabled = false;
	}
}
