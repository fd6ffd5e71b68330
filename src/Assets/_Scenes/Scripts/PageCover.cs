/*
 * Cover page drawn in immediate-mode GUI that greets the user by nickname and offers Logout and
 * Play buttons. Start precomputes each button's rectangle from a 2048x1137 reference. Every OnGUI
 * call draws the page and rebuilds the hit rectangles through CheckButtons, which tracks press and
 * release and sets targetPage on a completed click. Once targetPage is set, the next OnGUI call
 * asks the Loading object's LoadingAtlas to close into that scene instead of drawing.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageCover : MonoBehaviour {
	public Font fontType;
	Texture2D background;
	Texture2D panelbox;
	Texture2D btnskin;
	
	float textScale=1.0f;
	float xScale, yScale;
	bool isMouseDown;
	string btnSelected=string.Empty;
	float boxtop;
	
	/// <summary>
	/// Each button's x, its y offset below boxtop, its width and its height, in screen pixels.
	/// </summary>
	Dictionary<string, List<float>> btnRectOffset;
	Dictionary<string, Rect> btnRect;
	Dictionary<string, Rect> btnLabelRect;
	Dictionary<string, bool> isBtnActive;
	
	string uname="Guest";
	string targetPage=string.Empty;

	void Start () {
		xScale=Screen.width/2048.0f;
		yScale=Screen.height/1137.0f;
		
		btnRectOffset=new Dictionary<string, List<float>>();
		// The buttons sit side by side around the center. On a 2048-wide screen Logout spans 584
		// to 984 and Play 1064 to 1464, leaving an 80-pixel gap.
		btnRectOffset.Add ("btnLogout", new List<float>() { (Screen.width*0.5f-(400)*xScale*1.1f), (Screen.height*0.47f), (400)*xScale, (150)*yScale });
		btnRectOffset.Add("btnPlay", new List<float>() { (Screen.width*0.5f+(400)*xScale*0.1f), (Screen.height*0.47f), (400)*xScale, (150)*yScale });

		isBtnActive = new Dictionary<string, bool> ();
		foreach (KeyValuePair<string, List<float>> pair in btnRectOffset) {
			isBtnActive.Add (pair.Key, false);
		}
		TrackMgr.Track ("Page", "Cover", "View", 1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI() {
		if (string.IsNullOrEmpty(targetPage)) {
			textScale = 1.0f;
			if (Screen.width > 1200) {
				textScale = 1.5f;
			}

			uname = UserData.nickname;
			// Textures are loaded on the first draw and kept afterwards.
			if (panelbox == null) {
				panelbox = Resources.Load<Texture2D> ("ClientResources/_0001_slot");
			}
			if (background == null) {
				background = Resources.Load<Texture2D> ("ClientResources/0003_bg");
			}
			if (btnskin == null) {
				btnskin = Resources.Load<Texture2D> ("ClientResources/0006_button_menu");
			}
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), background);
			GUI.Box (new Rect (0, 0, Screen.width, Screen.height), string.Empty);
		
			boxtop = Screen.height * 0.2f;
			GUI.skin.label.font = fontType;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.DrawTexture (new Rect (Screen.width * 0.2f, boxtop + Screen.height * 0.05f, Screen.width * 0.6f, Screen.height * 0.34f), panelbox);

			GUI.skin.label.fontSize = Mathf.CeilToInt (24 * textScale);
			GUI.Label (new Rect (Screen.width * 0.2f, boxtop + Screen.height * 0.12f, Screen.width * 0.6f, Screen.height * 1.0f), "Greetings,");
			GUI.skin.label.fontSize = Mathf.CeilToInt (28 * textScale);
			GUI.Label (new Rect (Screen.width * 0.2f, boxtop + Screen.height * 0.23f, Screen.width * 0.6f, Screen.height * 1.0f), uname);

			CheckButtons (new List<string>(){ "btnLogout", "btnPlay" });
			GUI.skin.label.fontSize = Mathf.CeilToInt (20 * textScale);
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.DrawTexture(btnRect["btnLogout"], btnskin);
			GUI.Label (btnLabelRect ["btnLogout"], "Logout");
			GUI.DrawTexture(btnRect["btnPlay"], btnskin);
			GUI.Label (btnLabelRect ["btnPlay"], "Play");
			if (Event.current.isKey && Event.current.keyCode==KeyCode.Escape) {
				Application.Quit();
			}
		}
		else {
			LoadingAtlas la=null;
			GameObject go=GameObject.Find("Loading");
			if (go!=null) {
				la=go.GetComponent<LoadingAtlas>();
			}
			
			if (la!=null) {
				la.StartClose(targetPage);
				// Disabling the script stops OnGUI, so StartClose runs once. Without a Loading
				// object, the script draws nothing and retries on each call.
				enabled=false;
			}
		}
	}
	
	void CheckButtons(List<string> activeButtons) {
		foreach (KeyValuePair<string,List<float>> pair in btnRectOffset) {
			// Every button is reset first, so only the listed names end up active.
			isBtnActive [pair.Key] = false;
			for (int i=0; i<activeButtons.Count; i++) {
				if (pair.Key==activeButtons[i]) {
					isBtnActive[pair.Key]=true;
				}
			}
		}

		btnRect = new Dictionary<string, Rect> ();
		btnLabelRect = new Dictionary<string, Rect> ();
		foreach (KeyValuePair<string,List<float>> pair in btnRectOffset) {
			if (isBtnActive[pair.Key]) {
				Rect tmpRect=new Rect (pair.Value [0], boxtop + pair.Value [1], pair.Value [2], pair.Value [3]);
				// A press inside an active button selects it. isMouseDown stops a second press
				// from switching the selection before release.
				if (Event.current.type == EventType.MouseDown && tmpRect.Contains (Event.current.mousePosition) && !isMouseDown) {
					isMouseDown = true;
					btnSelected = pair.Key;
				}
				if (pair.Key == btnSelected) {
					// The selected button is drawn 4 pixels larger on every side as press
					// feedback.
					tmpRect = new Rect(pair.Value[0]-4, boxtop + pair.Value[1]-4, pair.Value[2]+8, pair.Value[3]+8);
				}
				btnRect.Add (pair.Key, tmpRect);
				// The label box is shifted down by half the button height minus 2% of screen
				// height, so its top-anchored text sits near the button's middle.
				tmpRect = new Rect (pair.Value [0], boxtop + pair.Value [1] + pair.Value [3] * 0.5f - Screen.height*0.02f, pair.Value [2], pair.Value [3]);
				btnLabelRect.Add (pair.Key, tmpRect);
			}
		}
		
		// A release counts as a click only over the selected button's enlarged rectangle. Either
		// way the selection is cleared.
		if (isMouseDown && Event.current.type == EventType.MouseUp) {
			if (!string.IsNullOrEmpty (btnSelected)) {
				if (btnRect [btnSelected].Contains (Event.current.mousePosition)) {
					switch (btnSelected) {
					case "btnLogout":
						targetPage = "ClientLoader";
						break;
					case "btnPlay":
						targetPage = "MapPlay";
						break;
					}
				}
			}
			
			isMouseDown = false;
			btnSelected = string.Empty;
		}
	}
	 
	public void WarningRemover() {
		Debug.Log(textScale + ", " + uname);
	}
}
