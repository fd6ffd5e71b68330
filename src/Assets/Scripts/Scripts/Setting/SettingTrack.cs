/*
 * A horizontal slider for BGM or SFX volume, chosen by the object's name. Values run from 0 to 1
 * across the width of the object's BoxCollider2D. While pressed, the knob follows the pointer's x
 * within that range. Each frame the position is converted to a value rounded to hundredths, shown
 * as a whole percentage and written to GameData.
 */
using UnityEngine;

public class SettingTrack : MonoBehaviour {
	Transform track;
	TextMesh textMesh;
	bool isPressed;
	float max, min, value;

	void Start() {
		if(this.gameObject.name == "TrackBgm")
			value = GameData.settingBgm;
		if(this.gameObject.name == "TrackSfx")
			value = GameData.settingSfx;
		track = FindTransform(transform, "Track");
		textMesh = FindTransform(transform, "Text").GetComponent<TextMesh>();
		// The range spans half the collider width on each side of the object's world x. The
		// collider's offset is not used.
		max = transform.position.x + this.gameObject.GetComponent<BoxCollider2D>().size.x / 2f;
		min = transform.position.x - this.gameObject.GetComponent<BoxCollider2D>().size.x / 2f;
		// Maps the stored value onto the range. With min -2 and max 2, a value of 0.5 puts the
		// knob at x 0.
		track.transform.position = new Vector3(min + (max - min) * value, track.transform.position.y, track.transform.position.z);
		textMesh.text = string.Empty + Mathf.FloorToInt(value * 100);
	}

	void OnMouseDown() {
		isPressed = true;
	}

	void OnMouseUp() {
		isPressed = false;
	}

	void Update() {
		if(isPressed) {
			Vector3 vPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// The knob first follows the pointer, then the checks below pull it back inside min to
			// max.
			track.transform.position = new Vector3(vPos.x, track.transform.position.y, track.transform.position.z);
			if(vPos.x >= max)
				track.transform.position = new Vector3(max, track.transform.position.y, track.transform.position.z);
			if(vPos.x <= min)
				track.transform.position = new Vector3(min, track.transform.position.y, track.transform.position.z);
			// With min -2 and max 2, a knob at x 1 gives 3/4 = 0.75, which shows as 75.
			value = (track.transform.position.x - min) / (max - min);
			// Rounding to two decimals keeps the stored value in step with the whole-number
			// percentage shown.
			value = Mathf.Round(value * 100) / 100;
			textMesh.text = string.Empty + Mathf.FloorToInt(value * 100);
			if(this.gameObject.name == "TrackBgm")
				GameData.settingBgm = value;
			if(this.gameObject.name == "TrackSfx")
				GameData.settingSfx = value;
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
