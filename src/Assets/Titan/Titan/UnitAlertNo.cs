/*
 * Close button for an alert popup that shrinks while pressed. A completed click hides its parent,
 * but only from tutorial step 44 on or when the object is named ButtonNoMoney.
 */
using UnityEngine;

public class UnitAlertNo : MonoBehaviour {
	private float x0, y0, z0;
	void OnMouseDown () {
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		transform.localScale = new Vector3(x0*0.9f, y0*0.9f, z0);
	}
	
	void OnMouseUp () {
		transform.localScale = new Vector3(x0, y0, z0);
	}
	
	void OnMouseUpAsButton () {
		if (TutorialScript.nowTutorial >= 44 || gameObject.name == "ButtonNoMoney") {
			AdsManager.ReportEvent("Button PVP Confirm Close");
			// Restoring the scale keeps the button full-size when the popup reappears.
			transform.localScale = new Vector3(x0, y0, z0);
			transform.parent.gameObject.SetActive(false);
		}
	}

	private Transform FindTransform(Transform parent, string name) {
		if (parent.name.Equals (name)) {
			return parent;
		}
		foreach (Transform child in parent) {
			Transform g = FindTransform(child, name);
			if (g != null)
				return g;
		}
		return null;
	}
}
