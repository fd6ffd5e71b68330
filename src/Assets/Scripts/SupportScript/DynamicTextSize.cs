using UnityEngine;

/// <summary>
/// Sets the GUIText font size to the smaller screen side divided by Ratio, truncated, and
/// recomputes it whenever the screen size changes. For example, 1080x1920 with Ratio 30 gives 36.
/// </summary>
public class DynamicTextSize : MonoBehaviour {

	float oldWidth;
	float oldHeight;
	public float Ratio;
	float fontSize;
	void Start () {
		oldWidth = Screen.width;
		oldHeight = Screen.height;
		
		fontSize = Mathf.Min(Screen.width, Screen.height) / Ratio;
		gameObject.GetComponent<GUIText>().fontSize = (int)fontSize;
	}
	
	void Update () {
		// Reads the component again on each change; the sizes are saved first so the recompute
		// happens once per change.
		if (oldWidth != Screen.width || oldHeight != Screen.height) {

			oldWidth = Screen.width;
			oldHeight = Screen.height;
			fontSize = Mathf.Min(Screen.width, Screen.height) / Ratio;
			gameObject.GetComponent<GUIText>().fontSize = (int)fontSize;
		}
	}
}
