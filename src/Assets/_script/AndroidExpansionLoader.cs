/*
 * Start screen for Android builds that makes sure the expansion (OBB) data is present, starting a
 * fetch when the main file is missing. It then polls every 0.5 s until a known resource loads and
 * switches to scene 1. Meanwhile Update animates the status text.
 */
using UnityEngine;
using System.Collections;

public class AndroidExpansionLoader : MonoBehaviour {

	public GameObject statusText;
	public GameObject versionText;

	private int step = 0;
	private float lastUpdate = 0;

	void Start () {
		versionText.GetComponent<TextMesh>().text = BundleVersionCurrent.version;

		// On other platforms level 1 is requested at once, but Start still continues into the
		// expansion checks below.
		if (!GooglePlayDownloader.RunningOnAndroid()) {
			Application.LoadLevel(1);
		}

		string expPath = GooglePlayDownloader.GetExpansionFilePath();
		if (expPath == null) {
			Debug.Log("External storage is not available!");
			Application.Quit();
		} else {
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			if (mainPath == null) {
				GooglePlayDownloader.FetchOBB();
			}

			StartCoroutine(CoroutineLoadLevel());
		}
	}

	protected IEnumerator CoroutineLoadLevel() {
		bool testResourceLoaded = false;
		while(!testResourceLoaded) {
			yield return new WaitForSeconds(0.5f);

			// A non-null load of this resource is taken as the sign that the expansion data is
			// readable; the loop has no time limit.
			if(Resources.Load("ClientResources/0002_bar") != null )
				testResourceLoaded = true;
		}

		Application.LoadLevel(1);
	}

	// Update is called once per frame
	void Update () {
		lastUpdate += Time.deltaTime;

		if(lastUpdate > 0.5f) {
			lastUpdate = 0;
			string status = string.Empty;
			for(int i = 0; i < step ; i ++) {
				status += ".";
			}

			statusText.GetComponent<TextMesh>().text = "Loading Update" + status;
			step ++;
			// step cycles 0, 1, 2, giving "Loading Update" with no dot, then one and then two
			// dots, changing every half second.
			if(step == 3) {
				step = 0;
			}
		}
	}
}
