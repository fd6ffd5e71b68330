/*
 * Handles tapping an opponent slot. When PvpConstants.isRefreshed is set and the player has
 * energy, it opens the Alert1 confirmation and passes this unit's index to PvpButtonYes.Init.
 * Otherwise it opens Alert2 with a not-enough-energy message.
 */
using UnityEngine;

public class PvpUnit : MonoBehaviour {
	float x0, y0, z0;
	int index;

	void Start() {
		// The index is the third character of the parent's name read as one digit, so a parent
		// whose third character is 2 gives index 2.
		index = int.Parse(string.Empty + transform.parent.gameObject.name[2]);
	}

	void OnMouseDown() {
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		transform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
	}

	void OnMouseUp() {
		transform.localScale = new Vector3(x0, y0, z0);
	}

	void OnMouseUpAsButton() {
		AdsManager.ReportEvent("Button PVP Select Enemy");
		if(PvpConstants.isRefreshed && UserData.pvpEnergy > 0) {
			Transform alert = FindTransform(GameObject.Find("Alert").transform, "Alert1");
			alert.gameObject.SetActive(true);
			// '@' marks the line break, replaced by "\n" for the TextMesh.
			FindTransform(alert, "Text").GetComponent<TextMesh>().text = "Are you ready to enter?@(cost 1 energy)".Replace("@", "\n");
			FindTransform(alert, "ButtonYes").GetComponent<PvpButtonYes>().Init(index, 0);
		} else {
			Transform alert = FindTransform(GameObject.Find("Alert").transform, "Alert2");
			alert.gameObject.SetActive(true);
			FindTransform(alert, "Text").GetComponent<TextMesh>().text = "you don't have@enough energy to enter.".Replace("@", "\n");
		}
	}

	Transform FindTransform(Transform parent, string name) {
		if(parent.name.Equals(name))
			return parent;
		foreach(Transform child in parent) {
			Transform t = FindTransform(child, name);
			if(t != null)
				return t;
		}
		return null;
	}
}
