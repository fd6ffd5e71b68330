using UnityEngine;

// The skip button of a stage's tips page: MapLevelButton sets which page (intPath) and where to go next (stringPath).
public class SkipButton : MonoBehaviour {
	public static int intPath = -1;
	public static string stringPath = string.Empty;
	float x0, y0, z0;

	void OnMouseDown() {
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		transform.localScale = new Vector3(x0*0.9f, y0*0.9f, z0);
	}

	void OnMouseUp() {
		transform.localScale = new Vector3(x0, y0, z0);
	}

	void OnMouseUpAsButton() {
		AdsManager.ReportEvent("Button Tips Skip " + intPath);
		GameObject.Find("Loading").GetComponent<LoadingAtlas>().StartClose(stringPath);
	}
}
