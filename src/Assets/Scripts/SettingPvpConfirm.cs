/*
 * Handles the buttons of the PvP pause dialog, choosing the action by the object's own name.
 * ButtonConfirm restores the saved time scale and hides the parent panel. ButtonSurrender resets
 * time to 1, clears the win streak, adds a loss and reloads the Pvp scene through the Loading
 * object. Escape closes the panel the same way ButtonConfirm does.
 */
using UnityEngine;

public class SettingPvpConfirm : MonoBehaviour {
	float x0;
	float y0;
	float z0;

	void OnMouseDown () {
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		transform.localScale = new Vector3 (x0 * 0.9f, y0 * 0.9f, z0);
	}

	void OnMouseUp () {
		transform.localScale = new Vector3 (x0, y0, z0);
	}

	void OnMouseUpAsButton () {
		transform.localScale = new Vector3 (x0, y0, z0);
		//Continue
		if (gameObject.name == "ButtonConfirm") {
			Time.timeScale = ButtonGameplaySettings.time;
			AdsManager.ReportEvent("Button Gameplay PVP Continue");
			transform.parent.gameObject.SetActive (false);
		}

		//Surrender
		else if (gameObject.name == "ButtonSurrender") {
			// Time.timeScale is global, so it is set back to 1 before leaving; otherwise the next
			// scene would keep the paused value.
			Time.timeScale = 1f;

			UserData.pvpLastWinStreak = 0;
			UserData.pvpLoseCount += 1;
			AdsManager.ReportEvent("Button Gameplay PVP Surrender");
			// The search starts at Main Camera and finds the Loading object anywhere below it.
			FindTransform(GameObject.Find("Main Camera").transform, "Loading").GetComponent <LoadingAtlas> ().StartClose("Pvp");
		}
	}

	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			transform.parent.gameObject.SetActive (false);
			Time.timeScale = ButtonGameplaySettings.time;
		}
	}

	private Transform FindTransform (Transform parent, string name) {
		if (parent.name.Equals(name)) {
			return parent;
		}
		foreach (Transform child in parent) {
			Transform result = FindTransform(child, name);
			if (result != null) {
				return result;
			}
		}
		return null;
	}
}
