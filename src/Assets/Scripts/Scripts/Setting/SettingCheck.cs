/*
 * A checkbox for the effect or blood setting, chosen by the object's name. Each tap flips the
 * state, writes it to GameData, reports it, and shows or hides the "Check" child to match.
 */
using UnityEngine;

public class SettingCheck : MonoBehaviour {
	bool isCheck;

	void Start() {
		// A name other than these two leaves `isCheck` false. Taps then toggle only the visual
		// mark and change no setting.
		if(this.gameObject.name == "CheckEffect")
			isCheck = GameData.settingEffect;
		if(this.gameObject.name == "CheckBlood")
			isCheck = GameData.settingBlood;
		FindTransform(transform, "Check").gameObject.SetActive(isCheck);
	}

	void OnMouseUpAsButton() {
		if(isCheck == true)
			isCheck = false;
		else isCheck = true;
		if(this.gameObject.name == "CheckEffect") {
			GameData.settingEffect = isCheck;
			AdsManager.ReportEvent("Button Settings Effect " + isCheck);
		}
		if(this.gameObject.name == "CheckBlood") {
			GameData.settingBlood = isCheck;
			AdsManager.ReportEvent("Button Settings Blood " + isCheck);
		}
		FindTransform(transform, "Check").gameObject.SetActive(isCheck);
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
