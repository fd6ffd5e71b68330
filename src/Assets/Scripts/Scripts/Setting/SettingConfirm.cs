/*
 * Pause-panel buttons, chosen by object name. ButtonConfirm restores Time.timeScale from
 * ButtonGameplaySettings.time and hides the parent panel. ButtonSurrender acts only once
 * TutorialScript.nowTutorial reaches 44. It then resets time scale to 1, flags the surrender on
 * GameplayConstants.gc and starts the loading transition to MapPlay.
 */
using UnityEngine;

public class SettingConfirm : MonoBehaviour {
	float x0, y0, z0;
	Transform cacheTransform;

	void Awake() {
		// Cached once in Awake so every handler uses the same transform reference.
		cacheTransform = transform;
	}

	void OnMouseDown() {
		x0 = cacheTransform.localScale.x;
		y0 = cacheTransform.localScale.y;
		z0 = cacheTransform.localScale.z;
		cacheTransform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
	}

	void OnMouseUp() {
		cacheTransform.localScale = new Vector3(x0, y0, z0);
	}

	void OnMouseUpAsButton() {
		// Restores the scale captured at press before acting, because confirming hides the panel
		// this button sits on.
		cacheTransform.localScale = new Vector3(x0, y0, z0);
		if(this.gameObject.name == "ButtonConfirm") {
			Time.timeScale = ButtonGameplaySettings.time;
			cacheTransform.parent.gameObject.SetActive(false);
			AdsManager.ReportEvent("Button Settings Continue");
		}
		else if(this.gameObject.name == "ButtonSurrender" && TutorialScript.nowTutorial >= 44) {
			Time.timeScale = 1f;
			AdsManager.ReportEvent("Button Settings Surrender");
			GameplayConstants.gc.isSurrender = true;
			FindTransform(GameObject.Find("Main Camera").transform, "Loading").GetComponent<LoadingAtlas>().StartClose("MapPlay");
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
