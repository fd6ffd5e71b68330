using UnityEngine;

public class DownloadUnityLinkButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseUpAsButton() {
		// Opens the Unity web player download page outside the game.
		Application.OpenURL("https://unity3d.com/webplayer");
	}
}
