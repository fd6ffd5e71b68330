/*
 * Login screen controller that reflects the sign-in and data-loading progress of LoginService and
 * GPParse by choosing which child box is visible. Start shows the version and restores the
 * tutorial flag, and Update loads local presets on the first frame. Each OnGUI call walks a
 * decision tree over the login state to pick the GUI state and message. GoLogin and GoPlay are
 * entry points called by buttons.
 */
using UnityEngine;

public class PageLoader : MonoBehaviour {
	public bool loadPresetFromServer;
	public bool loadDataFromServer;
	public bool recordPlayToServer;
	
	public GameObject RetryAlert;
	public GameObject LoadingAnim;
	public GameObject LoginBox;
	public GameObject WelcomeBox;
	public GameObject DownloadUnityBox;
	public GameObject LoadingLabel;
	public GameObject RetryAlertLabel;
	public GameObject WelcomeMessage;
	public GameObject VersionText;
	string CurrentGUIState=string.Empty;
	string CurrentGUIMessage=string.Empty;
	bool isPresetLoaded=false;
	bool isGameLoaded=false;
	public static bool isTutorial=false;
	
	// Use this for initialization
	void Start () {
		VersionText.GetComponent<TextMesh>().text="v"+BundleVersionCurrent.version;
		ShowGUIState("Loading");
		
		// Any stored value above zero turns the tutorial on. Otherwise UserData.tutorial is left
		// unchanged, and a read failure is only logged.
		if (PlayerPrefs.HasKey("UserDataTutorial_2")) {
			try {
				int i=PlayerPrefs.GetInt("UserDataTutorial_2");
				if (i>0) {
					UserData.tutorial=true;
					isTutorial=true;
				}
			}
			catch {
				Logger.Log ("Bad data format stored on UserDataTutorial");
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!isPresetLoaded) {
			PresetData.Init();
			isPresetLoaded=true;
			Logger.Log("PageLoader : Local Preset loaded");
		}
	}
	
	public void GoLogin() {
		ShowGUIState("Loading");
		Debug.Log("signing in to google", this);
		GPParse.SignIn(true);
	}
	
	public void GoPlay(GameObject go) {
		go.SetActive(false);
		Application.LoadLevel("PreLoader");
	}

	void ShowGUIState(string state, string message="") {
		// Visibility is rebuilt only when the state changes: all five boxes are hidden, then the
		// state's own box is shown. No state shows DownloadUnityBox, which OnGUIMobile turns on
		// separately.
		if (state!=CurrentGUIState) {
			CurrentGUIState=state;
			RetryAlert.SetActive(false);
			LoadingAnim.SetActive(false);
			LoginBox.SetActive(false);
			WelcomeBox.SetActive(false);
			DownloadUnityBox.SetActive(false);

			switch (CurrentGUIState) {
			case "Loading":
				LoadingAnim.SetActive(true);
				break;
			case "Retry":
				RetryAlert.SetActive(true);
				break;
			case "Login":
				LoginBox.SetActive(true);
				break;
			case "Welcome":
				WelcomeBox.SetActive(true);
				break;
			}
		}
		// Labels are rewritten only when the message text changes. Login has no label, so its
		// message is stored but not shown.
		if (CurrentGUIMessage!=message) {
			CurrentGUIMessage=message;
			switch (CurrentGUIState) {
			case "Loading":
				LoadingLabel.GetComponent<TextMesh>().text=CurrentGUIMessage;
				break;
			case "Retry":
				RetryAlertLabel.GetComponent<TextMesh>().text=CurrentGUIMessage;
				break;
			case "Login":
				break;
			case "Welcome":
				WelcomeMessage.GetComponent<TextMesh>().text=CurrentGUIMessage;
				break;
			}
		}
	}

	void OnGUI() {
		OnGUIMobile();
		
		if (Event.current.isKey && Event.current.keyCode==KeyCode.Escape) {
			Application.Quit();
		}
	}
	
	void OnGUIMobile() {
		if (LoginService.isInitialized) {
			if (!string.IsNullOrEmpty(LoginService.gpUserId)) {
				if (!GPParse.isConfigLoaded) {
					// While the configuration is missing, each call asks GPParse to continue with
					// local data whenever it is idle and not timed out.
					if (GPParse.instance!=null && !GPParse.isBusy && !GPParse.instance.isTimeOut) {
						GPParse.ContinueWithLocalData();
					}
					if (GPParse.instance!=null && GPParse.instance.isTimeOut) {
						ShowGUIState("Retry", GPParse.instance.loadingMessage);
						// Once shown, the box stays up while the state remains Retry, because
						// ShowGUIState only hides it on a state change.
						DownloadUnityBox.SetActive(true);
					}
					else {
						ShowGUIState("Loading", "Loading Configuration");
					}
				}
				else if (!GPParse.isLoggedIn) {
					if (GPParse.instance!=null) {
						if (GPParse.instance.isTimeOut) {
							ShowGUIState("Retry", GPParse.instance.loadingMessage);
						}
						else {
							ShowGUIState("Loading", GPParse.instance.loadingMessage);
						}
					}
					else {
						ShowGUIState("Loading", "Connecting to server");
					}
				}
				else {
					// The first call after login starts the data load once, and later calls show
					// the welcome text.
					if (!isGameLoaded) {
						GPParse.LoadData();
						if (recordPlayToServer) {
							PlayRecorder.isEnabled=true;
						}
						isGameLoaded=true;
					}
					else {
						ShowGUIState("Welcome", "Hi, "+UserData.nickname);
					}
				}
			}
			else {
				ShowGUIState("Login");
			}
		}
		else if (GPParse.isBusy) {
			ShowGUIState("Loading", "Initializing");
		}
		else {
			ShowGUIState("Login");
		}
	}

	void WritePresetFiles() {
		
	}
}
