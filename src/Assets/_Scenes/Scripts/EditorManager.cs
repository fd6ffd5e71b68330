/*
 * Boot screen controller that steps a static page string through LoadingPreset, Login,
 * LoadingUserGame and LoadComplete, one step per OnGUI call. At the end it hands off once to the
 * Loading object's LoadingAtlas. Start resets the page, restores saved audio volumes and may
 * enable server preset loading. OnGUIMobile derives a progress fraction from the current page
 * before advancing the state. Only the LoadingPreset step initializes PresetData.
 */
using UnityEngine;

public class EditorManager : MonoBehaviour {
	public const string PAGE_LOGIN="Login";
	public const string PAGE_LOAD_PRESET="LoadingPreset";
	public const string PAGE_LOAD_GAME="LoadingUserGame";
	public const string PAGE_LOAD_COMPLETE="LoadComplete";
	
	public static EditorManager instance;
	public bool isLoadPresetFromServer=true;
	public static LocalData cache;
	
	public Font fontType;
	Rect boxRect=new Rect(0, Screen.height-25, Screen.width, 25);
	bool isSimulationLoaded;
	float textScale=1.0f;

	public Texture2D background;
	public Texture2D loadbar;
	public Texture2D loadcontent;
	
	float percentComplete;
	float xScale, yScale;
	float xBar, yBar, wBar, hBar;
	float xBarC, yBarC, wBarC, hBarC;

	static string page=PAGE_LOGIN;
	bool isWaitingStreamLoaded=false;
	bool isGameLoaded=false;

	bool isScreenSizeCalculated=false;
	
	// Use this for initialization
	void Start () {
		Screen.sleepTimeout=SleepTimeout.NeverSleep;
		instance=this;
		cache=new LocalData();

		camera.backgroundColor = new Color32(0, 0, 0, 0);
		textScale=1.0f;
		if (Screen.width>1200) {
			textScale=1.5f;
		}
		page=PAGE_LOAD_PRESET;
		// Volumes are read only when they were saved; otherwise GameData keeps its existing
		// values.
		if (PlayerPrefs.HasKey("settingBgm")) {
			GameData.settingBgm=PlayerPrefs.GetFloat("settingBgm");
		}
		if (PlayerPrefs.HasKey("settingSfx")) {
			GameData.settingSfx=PlayerPrefs.GetFloat("settingSfx");
		}
		
		if (isLoadPresetFromServer) {
			PresetLoaderService.isEnabled=true;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI() {
		OnGUIMobile();
	}
	
	void OnGUIMobile() {
		if (Event.current.keyCode==KeyCode.Escape) {
			Application.Quit();
		}

		// Layout is computed once against a 2020x1137 reference. For example, a 1010-wide screen
		// gives xScale 0.5, bar width 576 and left edge (1010-576)/2 = 217, which centers the bar.
		// The bar top sits three bar heights above the bottom.
		if (!isScreenSizeCalculated) {
			isScreenSizeCalculated=true;
			xScale=Screen.width/2020.0f;
			yScale=Screen.height/1137.0f;
			
			xBar=(Screen.width-1152*xScale)*0.5f;
			yBar=Screen.height-36*yScale*3;
			wBar=1152*xScale;
			hBar=36*yScale;
			
			xBarC=(Screen.width-1131*xScale)*0.5f;
			yBarC=yBar+(hBar-16*xScale)*0.5f;
			wBarC=1131*xScale;
			hBarC=16*yScale;
		}
		else {
			// Progress Bar
			if (page==PAGE_LOAD_COMPLETE) {
				percentComplete=1.0f;
			}
			else if (page==PAGE_LOAD_GAME) {
				percentComplete=0.75f;
			}
			else if (page==PAGE_LOGIN) {
				percentComplete=0.5f;
			}
			else if (page==PAGE_LOAD_PRESET) {
				percentComplete=0.25f;
			}
			// The fill width scales with progress, so LoadingUserGame gives 0.75 of 1131*xScale.
			wBarC=1131*xScale*percentComplete;
			
			// Only LoadComplete reaches 0.95, and at that point the bar textures are dropped.
			if (loadbar!=null && percentComplete>=0.95f) {
				loadbar=null;
				loadcontent=null;
			}
		}
		
		GUI.skin.box.font=fontType;
		GUI.skin.box.fontSize=Mathf.CeilToInt(14*textScale);

		switch(page) {
		case PAGE_LOAD_COMPLETE:
			// The flag makes the scene hand-off run once, even though OnGUI keeps being called in
			// LoadComplete.
			if (!isSimulationLoaded) {
				Logger.Log("EM : Entering Game State");
				isSimulationLoaded=true;
				GoSimulation();
			}
			break;
		case PAGE_LOAD_GAME:
			page=PAGE_LOAD_COMPLETE;
			Logger.Log ("EM : Load Completed");
			break;
		case PAGE_LOGIN:
			page=PAGE_LOAD_GAME;
			Logger.Log ("EM : Loading Game");
			break;
		case PAGE_LOAD_PRESET:
			PresetData.Init();
			page=PAGE_LOGIN;
			Logger.Log("EM : Logging in");
			break;
		default:
			page=PAGE_LOGIN;
			Logger.Log("EM : Logging in");
			break;
		}
	}
	
	public void GoSimulation() {
		GameObject goLoad=GameObject.Find("Loading");
		// If there is no Loading object or LoadingAtlas, nothing happens.
		if (goLoad!=null) {
			LoadingAtlas load=goLoad.GetComponent<LoadingAtlas>();
			if (load!=null) {
				if (UserData.tutorial) {	// tutorial, skip story
					load.StartClose("MapPlay");
				}
				else {
					load.StartClose("Story");
				}

				Logger.Log("EM : Bye");
			}
		}
	}
}
