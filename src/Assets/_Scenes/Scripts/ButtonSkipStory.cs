/*
 * Story-screen skip button: Start logs a story page view, and a click reports the skip and has the
 * Loading object's LoadingAtlas close into MapPlay.
 */
using UnityEngine;

public class ButtonSkipStory : MonoBehaviour {
	float x0, y0, z0;

	void Start() {
		TrackMgr.Track("Page", "Story", "View", 1);
	}

	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown() {
		x0 = this.transform.localScale.x;
		y0 = this.transform.localScale.y;
		z0 = this.transform.localScale.z;
		transform.localScale = new Vector3(x0*0.9f, y0*0.9f, z0);
	}
	
	void OnMouseUp() {
		transform.localScale = new Vector3(x0, y0, z0);
	}
	
	void OnMouseUpAsButton() {
		AdsManager.ReportEvent("Button Story Skip");
		GameObject.Find("Loading").GetComponent<LoadingAtlas>().StartClose("MapPlay");
		TrackMgr.Track("Page", "Story", "Skip", 1);
	}
}
