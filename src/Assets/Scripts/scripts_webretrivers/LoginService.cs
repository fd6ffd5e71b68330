using UnityEngine;

// The signed-in Google Play player, and the achievements and scores the game reports for it.
public class LoginService : MonoBehaviour
{
	public static LoginService instance;
	public static bool isInitialized;
	public static string gpUserId = string.Empty;

	void Awake()
	{
		instance = this;
	}

	public void Submit(string id, int value)
	{
		Logger.Log("LoginService: " + gpUserId + " submits " + id + " = " + value);
		TrackMgr.Track("Achievement", id, gpUserId, value);
	}
}
