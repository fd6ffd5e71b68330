/*
 * A horizontal slider that edits one of two stored sound levels, chosen by this GameObject's name.
 * Start reads the stored 0..1 value and places the Track child along the width of the
 * BoxCollider2D. While the mouse is held on the collider, Update moves the handle to the pointer's
 * x, clamps it to that width, writes the rounded value back to GameData and saves it each frame.
 * The Text child shows the level as a whole percent.
 */
using UnityEngine;

public class SettingTrackGameplay : MonoBehaviour
{
	private Transform track;

	private TextMesh textMesh;

	private bool isPressed;

	private float max;

	private float min;

	private float value;

	private void Start()
	{
		// Only the names TrackBgm and TrackSfx load a stored level; any other name leaves value at
		// 0, so the handle starts at the left end.
		if (gameObject.name == "TrackBgm")
		{
			value = GameData.settingBgm;
		}
		if (gameObject.name == "TrackSfx")
		{
			value = GameData.settingSfx;
		}
		track = FindTransform(transform, "Track");
		textMesh = FindTransform(transform, "Text").GetComponent<TextMesh>();
		// max and min are the world x of the collider's right and left edges, taking size as
		// unscaled and unoffset: with x at 2 and width 4, min is 0 and max is 4.
		max = transform.position.x + gameObject.GetComponent<BoxCollider2D>().size.x / 2f;
		min = transform.position.x - gameObject.GetComponent<BoxCollider2D>().size.x / 2f;
		// Linear map from value to x: value 0.25 with min 0 and max 4 puts the handle at x 1.
		track.transform.position = new Vector3(min + (max - min) * value, track.transform.position.y, track.transform.position.z);
		textMesh.text = string.Empty + Mathf.FloorToInt(value * 100f);
	}

	private void OnMouseDown()
	{
		isPressed = true;
	}

	private void OnMouseUp()
	{
		isPressed = false;
	}

	private void Update()
	{
		if (isPressed)
		{
			// The pointer is converted through the third camera in Camera.allCameras, and only its
			// x is used.
			Vector3 vector = Camera.allCameras[2].ScreenToWorldPoint(Input.mousePosition);
			track.transform.position = new Vector3(vector.x, track.transform.position.y, track.transform.position.z);
			if (vector.x >= max)
			{
				track.transform.position = new Vector3(max, track.transform.position.y, track.transform.position.z);
			}
			if (vector.x <= min)
			{
				track.transform.position = new Vector3(min, track.transform.position.y, track.transform.position.z);
			}
			// Inverse of the mapping in Start, rounded to two decimals: x 1.013 over 0..4 gives
			// 0.25325, stored as 0.25 and shown as 25.
			value = (track.transform.position.x - min) / (max - min);
			value = Mathf.Round(value * 100f) / 100f;
			textMesh.text = string.Empty + Mathf.FloorToInt(value * 100f);
			if (gameObject.name == "TrackBgm")
			{
				GameData.settingBgm = value;
				AdsManager.ReportEvent("Button Settings TrackBgm " + value);
			}
			if (gameObject.name == "TrackSfx")
			{
				GameData.settingSfx = value;
				AdsManager.ReportEvent("Button Settings TrackSfx " + value);
			}
			// Runs on every frame the press lasts, even when the value did not change.
			GameData.SaveSoundSettings();
		}
	}

	/// <summary>
	/// Returns parent if it already has the name, else the first match found depth-first through
	/// its descendants, or null when none matches.
	/// </summary>
	private Transform FindTransform(Transform parent, string name)
	{
		if (parent.name.Equals(name))
		{
			return parent;
		}
		foreach (Transform item in parent)
		{
			Transform transform = FindTransform(item, name);
			if (transform != null)
			{
				return transform;
			}
		}
		return null;
	}
}
