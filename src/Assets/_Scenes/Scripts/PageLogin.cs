/*
 * Runs an OnGUI login screen as a state machine keyed by strings. OnGUI draws a shared background,
 * then picks one drawing method based on `state`; those methods and button clicks set the next
 * state. Every screen that shows buttons calls CheckButtons. It builds the button rectangles from
 * the layout table filled in Start, offset by the `boxtop` value the screen set just before. It
 * turns a press and release on a button into a state change or a call to the login or registration
 * checks. Once `targetPage` becomes non-empty, OnGUI calls OnLoginCompleted instead, which hands
 * control to EditorManager and disables this component.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class PageLogin : MonoBehaviour {
	/// <summary>
	/// OnGUI's switch matches these state names by value. USER_NEW and USER_LOGGING_OUT have no
	/// case there, so in those states only the background and the full-screen box are drawn.
	/// </summary>
	public const string USER_NEW				= "New User";

	public const string USER_REGISTERING		= "User Registering";
	public const string USER_REGISTER_INPUT		= "User Enter Registration Form";
	public const string USER_REGISTER_FAIL		= "User Registration Failed";
	
	public const string USER_LOGGING_IN			= "User Logging In";
	public const string USER_LOGIN_INPUT		= "User Enter Login Credential";
	public const string USER_LOGGED_IN			= "User Logged In";
	public const string USER_LOGIN_FAILED		= "User Login Failed";
	
	public const string USER_LOGGING_OUT		= "User Logging Out";
	public const string USER_LOGGED_OUT			= "User Logged Out";
	
	public const string USER_RESET_PASSWORD			= "User Reset Password";
	public const string USER_RESET_PASSWORD_INPUT		= "User Enter Reset Password Email";
	public const string USER_RESET_PASSWORD_COMPLETE	= "User Reset Password Complete";
	public const string USER_RESET_PASSWORD_FAILED		= "User Reset Password Failed";
	
	/// <summary>
	/// Length of the logged-in countdown, in seconds. Start and the Logout button both reset
	/// closeTimer to this value.
	/// </summary>
	const float DEFAULT_WAIT_TIME = 15f;
	/// <summary>
	/// The initializer value is replaced by DEFAULT_WAIT_TIME in Start. OnGUILoggedIn counts it
	/// down once per repaint, and reaching 0 ends the login page.
	/// </summary>
	public float closeTimer		= 10f;
	
	/// <summary>
	/// Set to true only in OnLoginCompleted, when this component hands over to EditorManager.
	/// </summary>
	public bool isComplete;
	
	/// <summary>
	/// OnGUI compares uname with this exact literal. On a match it loads UserData.nickname once, so
	/// a name the user has typed is not overwritten later.
	/// </summary>
	string uname 			= "testtrollopperisyournicknamenow";
	string upass 			= string.Empty;
	string umail 			= string.Empty;
	/// <summary>
	/// Message shown on the failure screens. OnStartLogin, OnStartRegistration and the reset-send
	/// button fill it, and most navigation buttons clear it.
	/// </summary>
	string infoString 		= string.Empty;
	
	Texture2D background;
	Texture2D panelbox;
	Texture2D btnskin;
	Texture2D btnfbloginskin;
	
	/// <summary>
	/// Font size multiplier, recomputed on every OnGUI call: 0.8 normally, 1.5 when the screen is
	/// wider than 1200 px. For example, a 24-point label becomes CeilToInt(19.2) = 20 or 36.
	/// </summary>
	float textScale = 1f;
	
	/// <summary>
	/// isLoginSent is set by the login and registration checks. While it is true, the input screens
	/// show "Connecting to server..." and skip their Enter/Escape handling.
	/// </summary>
	bool isLoginSent 		= false;
	bool isLoginResponded	= false;
	
	/// <summary>
	/// isSoftkey moves the input panel to the top of the screen and turns on rotation by device
	/// orientation. OnGUIRegisterInput sets it from the focused field; the other input screens only
	/// clear it.
	/// </summary>
	bool isSoftkey			= false;
	bool isSoftkeyShown		= false;
	
	/// <summary>
	/// Vertical offset of the current panel. Each screen sets it before calling CheckButtons,
	/// because button rectangles are placed at boxtop plus their stored y.
	/// </summary>
	float boxtop 			= 0f;
	
	/// <summary>
	/// Time.time of the last accepted login or registration attempt. A new attempt is accepted only
	/// more than 3 s later.
	/// </summary>
	float last_update_time;
	/// <summary>
	/// Ratios of the screen to a 2048 x 1137 reference layout, set once in Start. They scale every
	/// button width and height.
	/// </summary>
	float xScale;
	float yScale;
	
	/// <summary>
	/// Key of the button pressed with the mouse, plus a flag for an unfinished press. Both persist
	/// across OnGUI calls so the release can be matched to the earlier press.
	/// </summary>
	string btnSelected 		= string.Empty;
	bool isMouseDown 		= false;
	
	Font fontType;
	
	/// <summary>
	/// Starts with the same text as USER_LOGGING_IN. The first screen is therefore "Connecting...",
	/// followed immediately by the logged-in greeting.
	/// </summary>
	public string state = "User Logging In";
	
	/// <summary>
	/// Public and not set in the code shown here. While it is true, Update polls whether the
	/// MapPlay level can be loaded and then ends the login page.
	/// </summary>
	public bool isWaitingStreamLoaded = false;
	/// <summary>
	/// Update overwrites these four flags every frame. The values set here and elsewhere are
	/// replaced before the next OnGUI.
	/// </summary>
	public bool isGameDataLoaded;
	public bool isGameDataLoading;
	public bool isGamePVPDataLoaded;
	public bool isParseWrapperSaveDataToServer;
	/// <summary>
	/// Empty while the login screens run. Any non-empty value makes OnGUI call OnLoginCompleted
	/// instead of drawing.
	/// </summary>
	string targetPage = string.Empty;
	
	/// <summary>
	/// Button layout keyed by button name: x, y, width, height in screen pixels, computed once in
	/// Start. The y value is relative to boxtop, so buttons move with their panel.
	/// </summary>
	Dictionary<string, List<float>> btnRectOffset;
	/// <summary>
	/// Replaced on every CheckButtons call and filled only with the buttons active on the current
	/// screen. Indexing a button the screen did not pass to CheckButtons throws.
	/// </summary>
	Dictionary<string, Rect> btnRect;
	Dictionary<string, Rect> btnLabelRect;
	
	/// <summary>
	/// One flag per btnRectOffset key. CheckButtons rewrites it on each call from the list of
	/// buttons the current screen uses.
	/// </summary>
	Dictionary<string, bool> isBtnActive;
	
	/// <summary>
	/// Which registration field has focus: 0 name, 1 password, 2 email. It picks how far the panel
	/// moves up while isSoftkey is set.
	/// </summary>
	int selectedForm = 0;
	
	void Start () {
		// Overrides the closeTimer value from the Inspector, so the countdown always starts at 15
		// s here.
		closeTimer = DEFAULT_WAIT_TIME;
		uname = "testtrollopperisyournicknamenow";
		
		// Example: on a 1024 x 768 screen, xScale = 0.5 and yScale is about 0.675, so a 400 x 150
		// reference button becomes 200 x 101 px.
		xScale = Screen.width / 2048f;
		yScale = Screen.height / 1137f;
		
		btnRectOffset = new Dictionary<string, List<float>>();
		
		// Paired buttons share a pattern: the left one starts 1.1 widths left of centre and the
		// right one 0.1 width right of centre. At 2048 wide that gives x = 584 and x = 1064,
		// leaving an 80 px gap.
		btnRectOffset.Add(
			"btnSelectLogin",
			new List<float>(){
			(Screen.width * 0.5f - (400f * xScale * 1.1f)), (Screen.height * 0.5f), (400f * xScale), (150f * yScale)
			});
		btnRectOffset.Add(
			"btnSelectRegister",
			new List<float>(){
			(Screen.width * 0.5f + (400f * xScale * 0.1f)), (Screen.height * 0.5f), (400f * xScale), (150f * yScale)
			});
		
		btnRectOffset.Add(
			"btnLoginStart",
			new List<float>(){
			(Screen.width * 0.5f - (400f * xScale * 1.1f)), (Screen.height * 0.47f), (400f * xScale), (150f * yScale)
			});
		btnRectOffset.Add(
			"btnLoginCancel",
			new List<float>(){
			(Screen.width * 0.5f + (400f * xScale * 0.1f)), (Screen.height * 0.47f), (400f * xScale), (150f * yScale)
			});
		btnRectOffset.Add(
			"btnLogout",
			new List<float>(){
			(Screen.width * 0.5f - (400f * xScale * 1.1f)), (Screen.height * 0.47f), (400f * xScale), (150f * yScale)
			});
			
		btnRectOffset.Add(
			"btnPlay",
			new List<float>(){
			(Screen.width * 0.5f + (400f * xScale * 0.1f)), (Screen.height * 0.47f), (400f * xScale), (150f * yScale)
			});
			
		// A single 600-wide button, centred by subtracting half its width from the screen centre.
		btnRectOffset.Add(
			"btnLoginFB",
			new List<float>(){
			(Screen.width * 0.5f - (600f * xScale * 0.5f)), (Screen.height * 0.49f), (600f * xScale), (150f * yScale)
			});
		
		btnRectOffset.Add(
			"btnRegisterConfirm",
			new List<float>(){
			(Screen.width * 0.5f - (400f * xScale * 1.1f)), (Screen.height * 0.60f), (400f * xScale), (150f * yScale)
			});
		btnRectOffset.Add(
			"btnRegisterCancel",
			new List<float>(){
			(Screen.width * 0.5f + (400f * xScale * 0.1f)), (Screen.height * 0.60f), (400f * xScale), (150f * yScale)
			});

		// Single buttons are centred the same way and pushed 230 reference pixels below mid-screen
		// so they sit under the message text.
		btnRectOffset.Add(
			"btnRegisterFail",
			new List<float>(){
			(Screen.width * 0.5f - (400f * xScale * 0.5f)), (Screen.height * 0.5f) + (230f * yScale), (400f * xScale), (150f * yScale)
			});
			
		btnRectOffset.Add(
			"btnLoginFailBack",
			new List<float>(){
			(Screen.width * 0.5f - (400f * xScale * 0.5f)), (Screen.height * 0.5f), (400f * xScale), (150f * yScale)
			});
		btnRectOffset.Add(
			"btnLoginFailReset",
			new List<float>(){
			(Screen.width * 0.5f - (600f * xScale * 0.5f)), (Screen.height * 0.5f) + (230f * yScale), (600f * xScale), (150f * yScale)
			});
			
		btnRectOffset.Add(
			"btnResetCancel",
			new List<float>(){
			(Screen.width * 0.5f - (400f * xScale * 0.5f)), (Screen.height * 0.5f) + (230f * yScale), (400f * xScale), (150f * yScale)
			});
		btnRectOffset.Add(
			"btnResetInputSend",
			new List<float>(){
			(Screen.width * 0.5f - (400f * xScale * 1.1f)), (Screen.height * 0.47f), (400f * xScale), (150f * yScale)
			});
		btnRectOffset.Add(
			"btnResetInputCancel",
			new List<float>(){
			(Screen.width * 0.5f + (400f * xScale * 0.1f)), (Screen.height * 0.47f), (400f * xScale), (150f * yScale)
			});
			
		// Every layout key needs an isBtnActive entry, because CheckButtons indexes isBtnActive
		// with each key in btnRectOffset.
		isBtnActive = new Dictionary<string, bool>();
		foreach(KeyValuePair<string, List<float>> item in btnRectOffset)
		{
			isBtnActive.Add(item.Key, false);
		}
	}
	
	void Update()
	{
		// Update runs before OnGUI each frame, so OnGUILoggedIn sees the data as loaded and shows
		// the countdown rather than "Loading Game...".
		isGameDataLoaded = true;
		isGameDataLoading = false;
		isGamePVPDataLoaded = true;
		isParseWrapperSaveDataToServer = false;
		
		// isWaitingStreamLoaded is cleared first so completion is triggered once. The non-empty
		// targetPage makes the next OnGUI call OnLoginCompleted.
		if(isWaitingStreamLoaded == true && Application.CanStreamedLevelBeLoaded("MapPlay"))
		{
			isWaitingStreamLoaded = false;
			
			targetPage = "complete";
		}
	}

	void OnGUI() {
		// OnGUI runs several times per frame (layout, input and repaint events). All drawing and
		// state handling below repeats on each of those calls.
		if(string.IsNullOrEmpty(targetPage))
		{
			textScale = 0.8f;
			if(Screen.width > 1200)
			{
				textScale = 1.5f;
			}
			
			// uname can reach here still holding its initial literal. It is swapped for the stored
			// nickname, and a null or "Guest" nickname is then blanked so the name field starts
			// empty.
			if(uname == "testtrollopperisyournicknamenow")
			{
				uname = UserData.nickname;
			}
			if(uname == null || uname == "Guest")
			{
				uname = string.Empty;
			}
			// Loaded lazily on the first OnGUI call and kept until OnLoginCompleted. The font
			// requires an EditorManager component on the same GameObject.
			if(fontType==null)
			{
				fontType = gameObject.GetComponent<EditorManager>().fontType;
			}
			if(panelbox == null)
			{
				panelbox = Resources.Load("ClientResources/_0001_slot") as Texture2D;
			}
			if(background==null)
			{
				background = Resources.Load("ClientResources/0003_bg") as Texture2D;
			}
			if(btnskin == null)
			{
				btnskin = Resources.Load("ClientResources/0006_button_menu") as Texture2D;
			}
			if(btnfbloginskin == null)
			{
				btnfbloginskin = Resources.Load("ClientResources/fblogin") as Texture2D;
			}
			// The stretched background is drawn first, with an empty full-screen box in the
			// current skin over it. Each state's panel is then drawn on top.
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background);
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
			
			// Transitions without a screen of their own take one OnGUI call. Example: Cancel sets
			// USER_LOGGED_OUT, the next call sets USER_LOGGING_IN, and the call after that draws
			// "Connecting..." and sets USER_LOGGED_IN.
			switch(state)
			{	
			case USER_LOGGED_IN:
				OnGUILoggedIn();
				break;
			case USER_LOGGED_OUT:
				state = USER_LOGGING_IN;
				break;
			case USER_LOGGING_IN:
				OnGUIConnecting();
				state = USER_LOGGED_IN;
				break;
			case USER_LOGIN_INPUT:
				OnGUILoginInput();
				break;
			case USER_LOGIN_FAILED:
				OnGUILoginFailed();
				break;
			// The reset request moves straight to the confirmation screen on the next OnGUI call.
			case USER_RESET_PASSWORD:
				state = USER_RESET_PASSWORD_COMPLETE;
				break;
			case USER_RESET_PASSWORD_INPUT:
				OnGUIResetPasswordInput();
				break;
			case USER_RESET_PASSWORD_COMPLETE:
				OnGUIResetPasswordComplete();
				break;
			case USER_RESET_PASSWORD_FAILED:
				OnGUIResetPasswordFailed();
				break;
			case USER_REGISTER_INPUT:
				OnGUIRegisterInput();
				break;
			// Registration follows the same path as login: one "Connecting..." draw, then the
			// logged-in greeting.
			case USER_REGISTERING:
				OnGUIConnecting();
				state = USER_LOGGED_IN;
				break;
			case USER_REGISTER_FAIL:
				OnGUIRegisterFailed();
				break;
			default:
				break;
			}
		}
		else
		{
			// Reached once targetPage has been set by the countdown, the Play button, Escape or
			// Update. OnLoginCompleted disables this component, so OnGUI stops being called.
			OnLoginCompleted();
		}
	}

	/// <summary>
	/// Draws a panel with "Connecting..." and refreshes uname from UserData. Its caller changes the
	/// state in the same call, so this screen lasts a single OnGUI call.
	/// </summary>
	void OnGUIConnecting()
	{
		uname = UserData.nickname;
		infoString = string.Empty;
		
		boxtop = (Screen.height*0.2f);
		GUI.skin.label.font = fontType;
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.DrawTexture(new Rect(Screen.width * 0.3f, boxtop + (Screen.height * 0.1f), Screen.width * 0.4f, Screen.height * 0.24f), panelbox);
		GUI.skin.label.fontSize = Mathf.CeilToInt(20 * textScale);	
		GUI.Label(new Rect(Screen.width*0.2f, boxtop + (Screen.height*0.19f), Screen.width*0.6f, Screen.height*1f), "Connecting...");
		
		// Escape on this screen quits the application rather than going back.
		if (Event.current.isKey && Event.current.keyCode == KeyCode.Escape) {
			isSoftkey = false;
			infoString = string.Empty;
			Application.Quit();
		}
	}
	
	void OnGUILoggedIn()
	{
		uname = UserData.nickname;
		infoString = string.Empty;
		
		boxtop = (Screen.height*0.2f);
		GUI.skin.label.font = fontType;
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.DrawTexture(new Rect(Screen.width * 0.2f, boxtop + (Screen.height * 0.05f), Screen.width * 0.6f, Screen.height * 0.34f), panelbox);
		GUI.skin.label.fontSize = Mathf.CeilToInt(24 * textScale);
		GUI.Label(new Rect(Screen.width*0.2f, boxtop + (Screen.height*0.12f), Screen.width*0.6f, Screen.height*1f), "Greetings,");
		GUI.skin.label.fontSize = Mathf.CeilToInt(28 * textScale);
		GUI.Label(new Rect(Screen.width*0.2f, boxtop + (Screen.height*0.23f), Screen.width*0.6f, Screen.height*1f), uname);
		
		// This branch is chosen whenever Update has marked the game data loaded. It runs a
		// countdown that ends the page when it reaches 0.
		if(isGameDataLoaded)
		{
			// Counting only on Repaint events makes the timer drop by one frame's deltaTime per
			// frame, no matter how many layout and input events OnGUI handles.
			if (Event.current.type == EventType.Repaint) closeTimer -= Time.deltaTime;
			// Example: with 15 s on the timer, the footer reads "Starting game in 14..." down to
			// "Starting game in 1...". Below 1 s the buttons vanish and "Starting..." shows; at 0
			// or less targetPage is set.
			if(closeTimer <= 0f)
			{
				targetPage = "complete";
			}
			else if(closeTimer <= 1f)
			{
				GUI.skin.box.fontSize = Mathf.CeilToInt(14 * textScale);
				GUI.Box(new Rect(0, Screen.height - 25, Screen.width, 25), "Starting...");
			}
			else
			{
				// Logout resets the timer and returns through LOGGED_OUT. Play sets the timer to
				// 0, so the next OnGUI call sets targetPage.
				CheckButtons(new List<string>(){"btnLogout", "btnPlay"});
				GUI.skin.label.fontSize = Mathf.CeilToInt(20 * textScale);
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.DrawTexture(btnRect[ "btnLogout" ], btnskin);
				GUI.Label(btnLabelRect[ "btnLogout" ], "Logout");
				
				GUI.DrawTexture(btnRect[ "btnPlay" ], btnskin);
				GUI.Label(btnLabelRect[ "btnPlay" ], "Play");
				
				GUI.skin.box.fontSize = Mathf.CeilToInt(14 * textScale);
				GUI.Box(new Rect(0, Screen.height - 25, Screen.width, 25), "Starting game in " + Mathf.FloorToInt(closeTimer).ToString() + "...");
			}
			
			// Escape skips the rest of the countdown in the same way as the Play button.
			if (Event.current.isKey && Event.current.keyCode == KeyCode.Escape) {
				closeTimer = 0;
			}
		}
		else
		{
			// When the data is neither loaded nor loading, UserData.SaveUserData is called. This
			// happens on every OnGUI call that reaches this branch.
			if(!isGameDataLoading && !isGameDataLoaded)
			{
				UserData.SaveUserData();
			}
			
			GUI.skin.box.fontSize = Mathf.CeilToInt(14 * textScale);
			GUI.Box(new Rect(0, Screen.height - 25, Screen.width, 25), "Loading Game...");
			
			if (Event.current.isKey && Event.current.keyCode == KeyCode.Escape) {
				Application.Quit();
			}
		}
	}
	
	/// <summary>
	/// Greeting panel with a single image button (btnLoginFB, drawn with no text label). Pressing
	/// it sets state to USER_LOGGING_IN.
	/// </summary>
	void OnGUILoginFB()
	{
		boxtop = 0;
		GUI.DrawTexture(new Rect(Screen.width * 0.2f, Screen.height * 0.28f, Screen.width * 0.6f, Screen.height * 0.44f), panelbox);
		GUI.skin.label.font = fontType;
		
		GUI.skin.label.fontSize = Mathf.CeilToInt(24 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(Screen.width*0.2f, Screen.height*0.4f, Screen.width*0.6f, Screen.height*1f), "Hail fellow!");
		
		// boxtop is 0 here, so the stored y positions are used as absolute screen coordinates.
		CheckButtons(new List<string>(){"btnLoginFB"});
		
		GUI.skin.label.fontSize = Mathf.CeilToInt(20 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.DrawTexture(btnRect[ "btnLoginFB" ], btnfbloginskin);
		
		if (Event.current.isKey && Event.current.keyCode == KeyCode.Escape) {
			isSoftkey = false;
			infoString = string.Empty;
			Application.Quit();
		}
	}
	
	/// <summary>
	/// Greeting panel offering Login and Register. The buttons lead to USER_LOGIN_INPUT and
	/// USER_REGISTER_INPUT; Escape quits the application.
	/// </summary>
	void OnGUISelectLoginRegister()
	{
		boxtop = 0;
		GUI.DrawTexture(new Rect(Screen.width * 0.2f, Screen.height * 0.28f, Screen.width * 0.6f, Screen.height * 0.44f), panelbox);
		GUI.skin.label.font = fontType;
		
		GUI.skin.label.fontSize = Mathf.CeilToInt(24 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(Screen.width*0.2f, Screen.height*0.4f, Screen.width*0.6f, Screen.height*1f), "Hail fellow!");
		
		CheckButtons(new List<string>(){"btnSelectLogin", "btnSelectRegister"});
		
		GUI.skin.label.fontSize = Mathf.CeilToInt(20 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.DrawTexture(btnRect[ "btnSelectLogin" ], btnskin);
		GUI.Label(btnLabelRect[ "btnSelectLogin" ], "Login");
		
		GUI.DrawTexture(btnRect[ "btnSelectRegister" ], btnskin);
		GUI.Label(btnLabelRect[ "btnSelectRegister" ], "Register");
		
		if (Event.current.isKey && Event.current.keyCode == KeyCode.Escape) {
			isSoftkey = false;
			infoString = string.Empty;
			Application.Quit();
		}
	}
	
	/// <summary>
	/// Name and password form. Typed text is kept in uname and upass across OnGUI calls; the Login
	/// button validates them through OnStartLogin.
	/// </summary>
	void OnGUILoginInput()
	{
		GUI.skin.settings.cursorFlashSpeed = 1f;
		GUI.skin.settings.cursorColor = Color.red;
		GUI.skin.settings.doubleClickSelectsWord = true;
		GUI.skin.settings.selectionColor = Color.red;
		
		GUI.skin.label.font = fontType;
		GUI.skin.label.fontSize = Mathf.CeilToInt(24 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		
		GUI.skin.textField.fontSize = Mathf.CeilToInt(24 * textScale);
		GUI.skin.textField.alignment = TextAnchor.MiddleLeft;
		
		// With the on-screen keyboard flag set, the panel is pinned to the top and the GUI is
		// rotated about the screen centre to match the device orientation. Otherwise the panel
		// sits 20% down with no rotation.
		if(isSoftkey)
		{
			boxtop = 0f;
			
			//rotation
			Vector2 pivotPoint = new Vector2(Screen.width / 2, Screen.height / 2);
			if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
			{
				GUIUtility.RotateAroundPivot(-90f, pivotPoint);
			}
			else if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
			{
				GUIUtility.RotateAroundPivot(90f, pivotPoint);
			}
			else if(Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
			{
				GUIUtility.RotateAroundPivot(180f, pivotPoint);
			}
			else
			{
				GUIUtility.RotateAroundPivot(0, pivotPoint);
			}
		}
		else
		{
			boxtop = (Screen.height*0.2f);
			
			Vector2 pivotPoint = new Vector2(Screen.width / 2, Screen.height / 2);
			GUIUtility.RotateAroundPivot(0, pivotPoint);
		}
		GUI.DrawTexture(new Rect(Screen.width * 0.2f, boxtop, Screen.width * 0.6f, Screen.height * 0.44f), panelbox);
		
		GUI.Label(new Rect(Screen.width*0.2f, boxtop + (Screen.height*0.07f), Screen.width*0.6f, Screen.height*1f), "Enter your name");
		GUI.skin.label.fontSize = Mathf.CeilToInt(20 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleRight;
		GUI.Label(new Rect(Screen.width*0.2f, boxtop + (Screen.height*0.16f), Screen.width*0.18f, Screen.height*1f), "Name");
		// Once the text reaches 12 characters the field is right-aligned, so the most recently
		// typed characters stay inside the fixed-width box.
		if(uname.Length >= 12)
		{
			GUI.skin.textField.alignment = TextAnchor.MiddleRight;
		}
		else
		{
			GUI.skin.textField.alignment = TextAnchor.MiddleLeft;
		}
		GUI.SetNextControlName("TextFieldForUserNickname");
		// Names are capped at 30 characters. OnStartLogin requires at least 4.
		uname = GUI.TextField(new Rect(Screen.width*0.4f, boxtop + Screen.height*0.15f, Screen.width*0.3f, Screen.height*0.08f), uname, 30);
		
		GUI.Label(new Rect(Screen.width*0.2f, boxtop + (Screen.height*0.29f), Screen.width*0.18f, Screen.height*1f), "Password");
		if(upass.Length >= 12)
		{
			GUI.skin.textField.alignment = TextAnchor.MiddleRight;
		}
		else
		{
			GUI.skin.textField.alignment = TextAnchor.MiddleLeft;
		}
		GUI.SetNextControlName("TextFieldForUserPass");
		// The password is masked with 'x' and capped at 25 characters.
		upass = GUI.PasswordField(new Rect(Screen.width*0.4f, boxtop + Screen.height*0.28f, Screen.width*0.3f, Screen.height*0.08f), upass, "x"[0], 25);
		
		// isLoginResponded is cleared as soon as it is read, so "Login completed" is set once per
		// response.
		if (isLoginSent)
		{
			infoString = "Connecting to server...";
		}
		else if (isLoginResponded)
		{
			isLoginResponded = false;
			infoString = "Login completed";
		}
		else
		{
			if(isSoftkeyShown)
			{
				
			}
			
			// Enter drops keyboard focus from either field and clears isSoftkey, so the panel
			// returns to its normal position.
			if (Event.current.isKey) 
			{
				if (Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return) 
				{
					if(GUI.GetNameOfFocusedControl() == "TextFieldForUserNickname")
					{
						GUI.FocusControl(string.Empty);
						isSoftkey = false;
					}
					else if(GUI.GetNameOfFocusedControl() == "TextFieldForUserPass")
					{
						GUI.FocusControl(string.Empty);
						isSoftkey = false;
					}
					else
					{
						isSoftkey = false;
					}
				}
				else if (Event.current.keyCode == KeyCode.Escape) 
				{
					// Escape leaves the form through USER_LOGGED_OUT, which leads on to the
					// logged-in greeting rather than a login choice screen.
					isSoftkey = false;
					infoString = string.Empty;
					state = USER_LOGGED_OUT;
				}
			}
		}
		
		CheckButtons(new List<string>(){"btnLoginStart", "btnLoginCancel"});
		GUI.skin.label.fontSize = Mathf.CeilToInt(20 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.DrawTexture(btnRect[ "btnLoginStart" ], btnskin);
		GUI.Label(btnLabelRect[ "btnLoginStart" ], "Login");
		
		GUI.DrawTexture(btnRect[ "btnLoginCancel" ], btnskin);
		GUI.Label(btnLabelRect[ "btnLoginCancel" ], "Cancel");
	}
	
	/// <summary>
	/// Shows the message left in infoString (blank if none) with Retry and Reset Password buttons.
	/// Retry returns to the login form; Reset Password opens the email form.
	/// </summary>
	void OnGUILoginFailed()
	{
		boxtop = 0;
		
		string failInfo = string.Empty;
		if(!string.IsNullOrEmpty(infoString))
		{
			failInfo = infoString;
		}
		
		GUI.DrawTexture(new Rect(Screen.width * 0.2f, Screen.height * 0.28f, Screen.width * 0.6f, Screen.height * 0.44f), panelbox);
		GUI.skin.label.font = fontType;
		
		GUI.skin.label.fontSize = Mathf.CeilToInt(24 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(Screen.width*0.25f, Screen.height*0.37f, Screen.width*0.5f, Screen.height*1f), failInfo);
		
		CheckButtons(new List<string>(){"btnLoginFailBack", "btnLoginFailReset"});
		GUI.skin.label.fontSize = Mathf.CeilToInt(20 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.DrawTexture(btnRect[ "btnLoginFailBack" ], btnskin);
		GUI.Label(btnLabelRect[ "btnLoginFailBack" ], "Retry");
		
		GUI.DrawTexture(btnRect[ "btnLoginFailReset" ], btnskin);
		GUI.Label(btnLabelRect[ "btnLoginFailReset" ], "Reset Password");
		
		// Escape goes back to the login form, like Retry, but without clearing infoString.
		if (Event.current.isKey && Event.current.keyCode == KeyCode.Escape) {
			state = USER_LOGIN_INPUT;
		}
	}
	
	/// <summary>
	/// Email form for a password reset. Send validates umail in CheckButtons; Cancel returns to the
	/// login form.
	/// </summary>
	void OnGUIResetPasswordInput()
	{
		GUI.skin.settings.cursorFlashSpeed = 1f;
		GUI.skin.settings.cursorColor = Color.red;
		
		GUI.skin.label.font = fontType;
		GUI.skin.label.fontSize = Mathf.CeilToInt(24 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		
		GUI.skin.textField.fontSize = Mathf.CeilToInt(24 * textScale);
		GUI.skin.textField.alignment = TextAnchor.MiddleLeft;
		
		if(isSoftkey)
		{
			boxtop = 0f;
			
			//rotation
			Vector2 pivotPoint = new Vector2(Screen.width / 2, Screen.height / 2);
			if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
			{
				GUIUtility.RotateAroundPivot(-90f, pivotPoint);
			}
			else if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
			{
				GUIUtility.RotateAroundPivot(90f, pivotPoint);
			}
			else if(Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
			{
				GUIUtility.RotateAroundPivot(180f, pivotPoint);
			}
			else
			{
				GUIUtility.RotateAroundPivot(0, pivotPoint);
			}
		}
		else
		{
			boxtop = (Screen.height*0.2f);
			
			Vector2 pivotPoint = new Vector2(Screen.width / 2, Screen.height / 2);
			GUIUtility.RotateAroundPivot(0, pivotPoint);
		}
		GUI.DrawTexture(new Rect(Screen.width * 0.2f, boxtop, Screen.width * 0.6f, Screen.height * 0.44f), panelbox);
		
		GUI.Label(new Rect(Screen.width*0.2f, boxtop + (Screen.height*0.14f), Screen.width*0.6f, Screen.height*1f), "Enter your email");
		//email textfield
		if(umail.Length >= 12)
		{
			GUI.skin.textField.alignment = TextAnchor.MiddleRight;
		}
		else
		{
			GUI.skin.textField.alignment = TextAnchor.MiddleLeft;
		}
		GUI.SetNextControlName("TextFieldForUserMail");
		umail = GUI.TextField(new Rect(Screen.width*0.3f, boxtop + Screen.height*0.22f, Screen.width*0.4f, Screen.height*0.08f), umail, 100);
		
		if (isSoftkeyShown)
		{
		}
		
		// Here Escape only clears the keyboard flag and message. Leaving this screen requires the
		// Cancel button.
		if (Event.current.isKey) 
		{
			if (Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return) 
			{
				if(GUI.GetNameOfFocusedControl() == "TextFieldForUserMail")
				{
					GUI.FocusControl(string.Empty);
					isSoftkey = false;
				}
				else
				{
					isSoftkey = false;
				}
			}
			else if (Event.current.keyCode == KeyCode.Escape) 
			{
				isSoftkey = false;
				infoString = string.Empty;
			}
		}
		
		CheckButtons(new List<string>(){"btnResetInputSend", "btnResetInputCancel"});
		GUI.skin.label.fontSize = Mathf.CeilToInt(20 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.DrawTexture(btnRect[ "btnResetInputSend" ], btnskin);
		GUI.Label(btnLabelRect[ "btnResetInputSend" ], "Send");
		
		GUI.DrawTexture(btnRect[ "btnResetInputCancel" ], btnskin);
		GUI.Label(btnLabelRect[ "btnResetInputCancel" ], "Cancel");
	}
	
	/// <summary>
	/// Confirmation screen reached through USER_RESET_PASSWORD. OK returns to the login form, while
	/// Escape goes through USER_LOGGED_OUT.
	/// </summary>
	void OnGUIResetPasswordComplete()
	{
		boxtop = 0;
		GUI.DrawTexture(new Rect(Screen.width * 0.2f, Screen.height * 0.28f, Screen.width * 0.6f, Screen.height * 0.44f), panelbox);
		GUI.skin.label.font = fontType;
		
		GUI.skin.label.fontSize = Mathf.CeilToInt(24 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(Screen.width*0.2f, Screen.height*0.4f, Screen.width*0.6f, Screen.height*1f), "Confirmation sent");
		GUI.Label(new Rect(Screen.width*0.2f, Screen.height*0.5f, Screen.width*0.6f, Screen.height*1f), "Please check your email");
		
		CheckButtons(new List<string>(){"btnResetCancel"});
		GUI.skin.label.fontSize = Mathf.CeilToInt(20 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.DrawTexture(btnRect[ "btnResetCancel" ], btnskin);
		GUI.Label(btnLabelRect[ "btnResetCancel" ], "OK");
		
		if (Event.current.isKey && Event.current.keyCode == KeyCode.Escape) {
			state = USER_LOGGED_OUT;
		}
	}
	
	void OnGUIResetPasswordFailed()
	{
		boxtop = 0;
		GUI.DrawTexture(new Rect(Screen.width * 0.2f, Screen.height * 0.28f, Screen.width * 0.6f, Screen.height * 0.44f), panelbox);
		GUI.skin.label.font = fontType;
		
		GUI.skin.label.fontSize = Mathf.CeilToInt(24 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(Screen.width*0.2f, Screen.height*0.4f, Screen.width*0.6f, Screen.height*1f), "Reset password failed");
		// The second line shows the reason set by the Send button, such as an empty or invalid
		// email.
		GUI.Label(new Rect(Screen.width*0.2f, Screen.height*0.5f, Screen.width*0.6f, Screen.height*1f), infoString);
		
		CheckButtons(new List<string>(){"btnResetCancel"});
		GUI.skin.label.fontSize = Mathf.CeilToInt(20 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.DrawTexture(btnRect[ "btnResetCancel" ], btnskin);
		GUI.Label(btnLabelRect[ "btnResetCancel" ], "OK");
		
		if (Event.current.isKey && Event.current.keyCode == KeyCode.Escape) {
			state = USER_LOGGED_OUT;
		}
	}
	
	/// <summary>
	/// Registration form with name, password and email fields. The panel is taller (0.57 of the
	/// screen) to fit the third field.
	/// </summary>
	void OnGUIRegisterInput()
	{
		GUI.skin.settings.cursorFlashSpeed = 1f;
		GUI.skin.settings.cursorColor = Color.red;
		
		GUI.skin.label.font = fontType;
		GUI.skin.label.fontSize = Mathf.CeilToInt(24 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		
		GUI.skin.textField.fontSize = Mathf.CeilToInt(24 * textScale);
		GUI.skin.textField.alignment = TextAnchor.MiddleLeft;
		
		if(isSoftkey)
		{
			boxtop = 0f;
			
			// While typing, the panel moves up further for lower fields. Example: at 1137 px high,
			// focusing email gives boxtop = -341.1, so the email field at boxtop + 0.41h lands at
			// about y = 125.
			if(selectedForm == 1)
			{
				boxtop = (Screen.height * 0f);
			}
			else if(selectedForm == 2)
			{
				boxtop = (Screen.height * -0.3f);
			}
			
			//rotation
			Vector2 pivotPoint = new Vector2(Screen.width / 2, Screen.height / 2);
			if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
			{
				GUIUtility.RotateAroundPivot(-90f, pivotPoint);
			}
			else if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
			{
				GUIUtility.RotateAroundPivot(90f, pivotPoint);
			}
			else if(Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
			{
				GUIUtility.RotateAroundPivot(180f, pivotPoint);
			}
			else
			{
				GUIUtility.RotateAroundPivot(0, pivotPoint);
			}
		}
		else
		{
			boxtop = (Screen.height*0.2f);
			
			Vector2 pivotPoint = new Vector2(Screen.width / 2, Screen.height / 2);
			GUIUtility.RotateAroundPivot(0, pivotPoint);
		}
		// The drawing above uses isSoftkey and selectedForm from the previous call, because the
		// focus check further down updates them only after the fields are drawn.
		GUI.DrawTexture(new Rect(Screen.width * 0.2f, boxtop, Screen.width * 0.6f, Screen.height * 0.57f), panelbox);
		
		GUI.Label(new Rect(Screen.width*0.2f, boxtop + (Screen.height*0.07f), Screen.width*0.6f, Screen.height*1f), "Enter your name");
		
		GUI.skin.label.fontSize = Mathf.CeilToInt(20 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleRight;
		GUI.Label(new Rect(Screen.width*0.2f, boxtop + (Screen.height*0.16f), Screen.width*0.18f, Screen.height*1f), "Name");
		if(uname.Length >= 12)
		{
			GUI.skin.textField.alignment = TextAnchor.MiddleRight;
		}
		else
		{
			GUI.skin.textField.alignment = TextAnchor.MiddleLeft;
		}
		GUI.SetNextControlName("TextFieldForUserNickname");
		uname = GUI.TextField(new Rect(Screen.width*0.4f, boxtop + Screen.height*0.15f, Screen.width*0.3f, Screen.height*0.08f), uname, 30);
		
		GUI.Label(new Rect(Screen.width*0.2f, boxtop + (Screen.height*0.29f), Screen.width*0.18f, Screen.height*1f), "Password");
		if(upass.Length >= 12)
		{
			GUI.skin.textField.alignment = TextAnchor.MiddleRight;
		}
		else
		{
			GUI.skin.textField.alignment = TextAnchor.MiddleLeft;
		}
		GUI.SetNextControlName("TextFieldForUserPass");
		upass = GUI.PasswordField(new Rect(Screen.width*0.4f, boxtop + Screen.height*0.28f, Screen.width*0.3f, Screen.height*0.08f), upass, "x"[0], 25);
		
		GUI.Label(new Rect(Screen.width*0.2f, boxtop + (Screen.height*0.41f), Screen.width*0.18f, Screen.height*1f), "Email");
		if(umail.Length >= 12)
		{
			GUI.skin.textField.alignment = TextAnchor.MiddleRight;
		}
		else
		{
			GUI.skin.textField.alignment = TextAnchor.MiddleLeft;
		}
		GUI.SetNextControlName("TextFieldForUserMail");
		// Email is capped at 100 characters. OnStartRegistration checks that it is non-empty and
		// passes IsValidEmail.
		umail = GUI.TextField(new Rect(Screen.width*0.4f, boxtop + Screen.height*0.41f, Screen.width*0.3f, Screen.height*0.08f), umail, 100);
		
		if (isLoginSent)
		{
			infoString = "Connecting to server...";
		}
		else if (isLoginResponded)
		{
			isLoginResponded = false;
			infoString = "Registration completed";
		}
		else
		{
			// Focus decides the keyboard layout each call. Any focused field turns isSoftkey on
			// and records which field it is; no focus turns it off.
			if(GUI.GetNameOfFocusedControl() == "TextFieldForUserNickname")
			{
				isSoftkey = true;
				selectedForm = 0;
			}
			else if(GUI.GetNameOfFocusedControl() == "TextFieldForUserPass")
			{
				isSoftkey = true;
				selectedForm = 1;
			}
			else if(GUI.GetNameOfFocusedControl() == "TextFieldForUserMail")
			{
				isSoftkey = true;
				selectedForm = 2;
			}
			else
			{
				isSoftkey = false;
				selectedForm = 0;
			}
			
			if (isSoftkeyShown)
			{
			}
			
			if (Event.current.isKey) 
			{
				// Enter removes focus from the current field. On the next call the focus check
				// finds no field and leaves isSoftkey off.
				if (Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return) 
				{
					if(GUI.GetNameOfFocusedControl() == "TextFieldForUserNickname")
					{
						GUI.FocusControl(string.Empty);
						isSoftkey = false;
					}
					else if(GUI.GetNameOfFocusedControl() == "TextFieldForUserPass")
					{
						GUI.FocusControl(string.Empty);
						isSoftkey = false;
					}
					else if(GUI.GetNameOfFocusedControl() == "TextFieldForUserMail")
					{
						GUI.FocusControl(string.Empty);
						isSoftkey = false;
					}
					else
					{
						isSoftkey = false;
					}
				}
				else if (Event.current.keyCode == KeyCode.Escape) 
				{
					// Escape abandons registration through USER_LOGGED_OUT, keeping whatever has
					// been typed in the fields.
					isSoftkey = false;
					infoString = string.Empty;
					
					state = USER_LOGGED_OUT;
				}
			}
		}
		
		CheckButtons(new List<string>(){"btnRegisterConfirm", "btnRegisterCancel"});
		GUI.skin.label.fontSize = Mathf.CeilToInt(20 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.DrawTexture(btnRect[ "btnRegisterConfirm" ], btnskin);
		GUI.Label(btnLabelRect[ "btnRegisterConfirm" ], "Register");
		
		GUI.DrawTexture(btnRect[ "btnRegisterCancel" ], btnskin);
		GUI.Label(btnLabelRect[ "btnRegisterCancel" ], "Cancel");
	}
	
	void OnGUIRegisterFailed()
	{
		boxtop = 0;
		
		string failInfo = string.Empty;
		// Falls back to a connection-failure message when no validation message was set.
		failInfo = string.IsNullOrEmpty(infoString) ? "Connection to server failed" : infoString;
		
		GUI.DrawTexture(new Rect(Screen.width * 0.2f, Screen.height * 0.28f, Screen.width * 0.6f, Screen.height * 0.44f), panelbox);
		GUI.skin.label.font = fontType;
		
		GUI.skin.label.fontSize = Mathf.CeilToInt(24 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(new Rect(Screen.width*0.2f, Screen.height*0.4f, Screen.width*0.6f, Screen.height*1f), "Registration failed");
		GUI.Label(new Rect(Screen.width*0.25f, Screen.height*0.5f, Screen.width*0.5f, Screen.height*1f), failInfo);
		
		CheckButtons(new List<string>(){"btnRegisterFail"});
		GUI.skin.label.fontSize = Mathf.CeilToInt(20 * textScale);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.DrawTexture(btnRect[ "btnRegisterFail" ], btnskin);
		GUI.Label(btnLabelRect[ "btnRegisterFail" ], "OK");
		
		// Escape returns to the form, but unlike the OK button it keeps infoString.
		if (Event.current.isKey && Event.current.keyCode == KeyCode.Escape) {
			state = USER_REGISTER_INPUT;
		}
	}
	
	/// <summary>
	/// Validates the login fields in order and stops at the first failure: the name needs at least
	/// 4 characters, and the password must be non-empty. A failure records a message and moves to
	/// the failure screen. Otherwise the attempt is accepted only when more than 3 s have passed
	/// since the last one. Example: last_update_time starts at 0, so a click at Time.time 2.5
	/// changes nothing and the form stays as it is.
	/// </summary>
	void OnStartLogin()
	{
		infoString = string.Empty;
		
		if ((string.IsNullOrEmpty(uname) || uname.Length < 4))
		{
			infoString = "Name should be more than 3 chars length";
			GUI.FocusControl("TextFieldForUserNickname");
			
			state = USER_LOGIN_FAILED;
		}
		else if ((string.IsNullOrEmpty(upass)))
		{
			infoString = "Password can't be empty";
			GUI.FocusControl("TextFieldForUserPass");
			
			state = USER_LOGIN_FAILED;
		}
		else if(Time.time - last_update_time > 3f)
		{
			last_update_time = Time.time;
			isLoginSent = true;
			
			state = USER_LOGGING_IN;
		}
	}
	
	/// <summary>
	/// Same checks and 3 s throttle as OnStartLogin, plus an email that must be non-empty and pass
	/// IsValidEmail. Failures go to USER_REGISTER_FAIL; success goes to USER_REGISTERING.
	/// </summary>
	void OnStartRegistration()
	{
		infoString = string.Empty;
		
		if (string.IsNullOrEmpty(uname) || uname.Length < 4)
		{
			infoString = "Name should be more than 3 chars length";
			GUI.FocusControl("TextFieldForUserNickname");
			
			state = USER_REGISTER_FAIL;
		}
		else if (string.IsNullOrEmpty(upass))
		{
			infoString = "Password can't be empty";
			GUI.FocusControl("TextFieldForUserPass");
			
			state = USER_REGISTER_FAIL;
		}
		else if(string.IsNullOrEmpty(umail))
		{
			infoString = "Please fill in your email";
			GUI.FocusControl("TextFieldForUserMail");
			
			state = USER_REGISTER_FAIL;
		}
		else if(!IsValidEmail(umail))
		{
			infoString = "Email address is not valid";
			GUI.FocusControl("TextFieldForUserMail");
			
			state = USER_REGISTER_FAIL;
		}
		else if(Time.time - last_update_time > 3f)
		{
			last_update_time = Time.time;
			isLoginSent = true;
			
			state = USER_REGISTERING;
		}
	}
	
	/// <summary>
	/// Ends the login page. It unloads the three menu textures, sets isComplete, enables
	/// EditorManager and disables this component, so Update and OnGUI stop running here.
	/// </summary>
	public void OnLoginCompleted()
	{
		Logger.Log("Login process completed", null);
		Resources.UnloadAsset(panelbox);
		Resources.UnloadAsset(background);
		Resources.UnloadAsset(btnskin);
		
		isComplete = true;
		
		// EditorManager must be on the same GameObject, as in the font lookup in OnGUI.
		gameObject.GetComponent<EditorManager>().enabled = true;
		gameObject.GetComponent<PageLogin>().enabled = false;
	}
	
	/// <summary>
	/// Marks which buttons this screen uses and rebuilds their rectangles at the current boxtop. It
	/// then handles a click: the press records the button under the mouse, and the release triggers
	/// that button's action only if it is still over the same button.
	/// </summary>
	void CheckButtons(
		List<string> activeButtons
	)
	{
		// Nested loop: a key is active if it appears anywhere in activeButtons. Names not in the
		// layout table are ignored.
		foreach(KeyValuePair<string, List<float>> item in btnRectOffset)
		{
			isBtnActive[ item.Key ] = false;
			for(int i = 0; i < activeButtons.Count; i++)
			{
				if(item.Key == activeButtons[ i ])
				{
					isBtnActive[ item.Key ] = true;
				}
			}
		}
		
		// Fresh dictionaries on every call, so rectangles from another screen or an older boxtop
		// never linger.
		btnRect = new Dictionary<string, Rect>();
		btnLabelRect = new Dictionary<string, Rect>();
		foreach(KeyValuePair<string, List<float>> item in btnRectOffset)
		{
			if(isBtnActive[ item.Key ])
			{
				float t_x = item.Value[ 0 ];
				float t_y = item.Value[ 1 ];
				float t_width = item.Value[ 2 ];
				float t_height = item.Value[ 3 ];
				// Stored y is relative to boxtop. Example: btnLoginStart at 0.47 of 1137 px
				// (534.4) with boxtop 227.4 is drawn at y = 761.8.
				Rect tempRect = new Rect(
					t_x,
					boxtop + t_y,
					t_width,
					t_height
				);
				// Only the first press is taken while isMouseDown is set, so a second MouseDown
				// before release cannot switch the selected button.
				if(Event.current.type == EventType.MouseDown)
				{
					if(tempRect.Contains(Event.current.mousePosition) && !isMouseDown)
					{
						isMouseDown = true;
						btnSelected = item.Key;
					}
				}
				// The pressed button is drawn 4 px larger on every side (8 px wider and taller) as
				// visual feedback while it is held.
				if(item.Key == btnSelected)
				{
					tempRect = new Rect(
						t_x - 4f,
						boxtop + t_y - 4f,
						t_width + 8f,
						t_height + 8f
					);
				}
				btnRect.Add(
					item.Key,
					tempRect
				);
				
				// The label rect is moved down by half the button height, then up by 2% of the
				// screen height. Example: a 150 px button on a 1137 px screen gets its label moved
				// 75 - 22.7 = 52.3 px down.
				tempRect = new Rect(
					t_x,
					boxtop + t_y + t_height * 0.5f - Screen.height * 0.02f,
					t_width,
					t_height
				);
				btnLabelRect.Add(
					item.Key,
					tempRect
				);
			}
		}
		
		// The release is handled here whether or not it lands on a button. isMouseDown is cleared
		// either way, and btnSelected is cleared at the end.
		if(isMouseDown)
		{
			if(Event.current.type == EventType.MouseUp)
			{
				isMouseDown = false;
				if(!string.IsNullOrEmpty(btnSelected))
				{
					// The release is tested against the enlarged rect of the pressed button, so
					// dragging off before releasing cancels the click.
					if(btnRect[ btnSelected ].Contains(Event.current.mousePosition))
					{
						switch(btnSelected)
						{
							case "btnSelectLogin":
								state = USER_LOGIN_INPUT;
								break;
							case "btnSelectRegister":
								infoString = string.Empty;
								state = USER_REGISTER_INPUT;
								break;
								
							// Login and Register run their validators, which may leave the state
							// unchanged when the 3 s throttle blocks the attempt.
							case "btnLoginStart":
								OnStartLogin();
								break;
							case "btnLoginCancel":
								infoString = string.Empty;
								state = USER_LOGGED_OUT;
								break;
								
							// Logout restarts the countdown so a later return to the greeting
							// shows the full 15 s.
							case "btnLogout":
								closeTimer = DEFAULT_WAIT_TIME;
								infoString = string.Empty;
								state = USER_LOGGED_OUT;
								break;
							case "btnLoginFB":
								state = USER_LOGGING_IN;
								break;
							case "btnPlay":
								closeTimer = 0f;
								break;
								
							case "btnRegisterConfirm":
								OnStartRegistration();
								break;
							case "btnRegisterCancel":
								infoString = string.Empty;
								state = USER_LOGGED_OUT;
								break;
							case "btnRegisterFail":
								infoString = string.Empty;
								state = USER_REGISTER_INPUT;
								break;
								
							case "btnLoginFailBack":
								infoString = string.Empty;
								state = USER_LOGIN_INPUT;
								break;
							case "btnLoginFailReset":
								infoString = string.Empty;
								state = USER_RESET_PASSWORD_INPUT;
								break;
							
							// Empty and badly formed emails go to the reset failure screen with a
							// message. A valid one goes to USER_RESET_PASSWORD, and the next OnGUI
							// call turns that into the confirmation screen.
							case "btnResetInputSend":
								infoString = string.Empty;
								if(string.IsNullOrEmpty(umail))
								{
									infoString = "Please fill in your email";
									state = USER_RESET_PASSWORD_FAILED;
								}
								else if(!IsValidEmail(umail))
								{
									infoString = "Email is invalid";
									state = USER_RESET_PASSWORD_FAILED;
								}
								else
								{
									infoString = string.Empty;
									
									state = USER_RESET_PASSWORD;
								}
								break;
							// Both reset buttons return to the login form, not to the state before
							// the failure.
							case "btnResetInputCancel":
							case "btnResetCancel":
								infoString = string.Empty;
								state = USER_LOGIN_INPUT;
								break;
						}
					}
				}
				
				// Clearing the selection ends the enlarged-button highlight and lets the next
				// MouseDown choose any button.
				btnSelected = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Case-insensitive check of a whole address against one pattern, built fresh on every call.
	/// </summary>
	bool IsValidEmail(string email)
	{
		string strRegex = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|" + @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)" + @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";
		Regex re = new Regex(strRegex, RegexOptions.IgnoreCase);
		return re.IsMatch(email);
	}
}
