/*
 * Keeps the ClientLoader page's sign-in state in static flags that Awake resets, and Awake also
 * stores the instance that the static methods write to. SignIn restarts the timer, calls
 * GPWrapper.SignIn, reads the result in the same call, and clears isBusy before returning;
 * LoginService.gpUserId stays empty on failure. Update counts time only while isBusy is set and
 * flags a timeout after 30 seconds. LoadData fills an empty nickname and installs a LocalData
 * cache.
 */
using UnityEngine;

// Sign-in and the player's data for the ClientLoader page: Google Play sign-in through GPWrapper, then the game's
// configuration and save from this device (LocalData).
public class GPParse : MonoBehaviour
{
	public const float TIME_OUT = 30.0f;

	public static GPParse instance;
	public static bool isBusy;
	public static bool isLoggedIn;
	public static bool isConfigLoaded;

	public bool isTimeOut;
	public string loadingMessage = string.Empty;
	float busyTime;

	void Awake()
	{
		instance = this;
		isBusy = false;
		isLoggedIn = false;
		isConfigLoaded = false;
	}

	void Update()
	{
		if (isBusy)
		{
			busyTime += Time.deltaTime;
			if (busyTime > TIME_OUT)
			{
				isTimeOut = true;
				loadingMessage = "Connection timed out";
			}
		}
	}

	public static void SignIn(bool showMessage)
	{
		isBusy = true;
		instance.busyTime = 0;
		instance.isTimeOut = false;
		if (showMessage) instance.loadingMessage = "Signing in to Google Play";
		GPWrapper.SignIn();

		LoginService.gpUserId = GPWrapper.isSignedIn ? GPWrapper.userId : string.Empty;
		LoginService.isInitialized = true;
		if (!GPWrapper.isSignedIn) instance.loadingMessage = "Sign in failed";
		isBusy = false;
	}

	public static void ContinueWithLocalData()
	{
		instance.loadingMessage = "Loading local data";
		PresetData.Init();
		isConfigLoaded = true;
		isLoggedIn = true;
	}

	public static void LoadData()
	{
		if (string.IsNullOrEmpty(UserData.nickname)) UserData.nickname = GPWrapper.username;
		EditorManager.cache = new LocalData();
		instance.loadingMessage = "Welcome";
	}
}
