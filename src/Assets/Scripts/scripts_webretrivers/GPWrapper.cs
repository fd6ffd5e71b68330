/*
 * Signs the player into Google Play Games when the component starts and copies the result into
 * static fields that other code can read without a reference to this component. SignIn either
 * copies an already authenticated local user, or configures and activates the Play Games platform
 * and then authenticates asynchronously. In that second case isSignedIn, username and userId keep
 * their defaults until the callback runs.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class GPWrapper : MonoBehaviour
{

	public static bool isSignedIn;
	public bool isWaitState;
	
	public static string username = string.Empty;
	public static string userId = string.Empty;

	// Use this for initialization
	void Start()
	{
		SignIn();
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	#region Singed in 

	void ParseLogin() {

	}
	#endregion
	
	
	public static void SignIn()
	{
		if (!Social.localUser.authenticated)
		{
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			        .Build();
			                     
			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.Activate();
			PlayGamesPlatform.DebugLogEnabled = true;
			// The callback runs later; on failure it sets isSignedIn to false and clears username.
			Social.localUser.Authenticate((bool success) =>
			{
				if (success)
				{
					Debug.Log("Authentication successful");
					string userInfo = "Username: " + Social.localUser.userName + 
						"\nUser ID: " + Social.localUser.id + 
							"\nIsUnderage: " + Social.localUser.underage;
					
					isSignedIn =  true;
					username = Social.localUser.userName;
					userId = Social.localUser.id;
					
					Debug.Log(userInfo);
				}
				else
				{
					isSignedIn =  false;
					username = string.Empty;
					
					Debug.Log("Authentication failed");
					
				}
			});
		} else {
			isSignedIn =  true;
			username = Social.localUser.userName;
			userId = Social.localUser.id;
		}
	}
}
