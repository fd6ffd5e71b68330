/*
 * Gameplay HUD button script for two kinds of object. The one named ButtonSpeed toggles game speed
 * on a click or the Space key. Any other opens the settings panel and pauses the game by setting
 * Time.timeScale to 0. The static time field holds the chosen speed for every instance.
 */
using UnityEngine;

public class ButtonGameplaySettings : MonoBehaviour {
	public static float time=1.0f;
	private float x0, y0, z0;

	// Use this for initialization
	void Start () {
		time=1.0f;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Space) && gameObject.name.Equals("ButtonSpeed") && Time.timeScale!=0) {
			// Speed toggles between 2.0 and 1.5. The start value 1.0 is also at or below 1.75, so
			// the first toggle goes to 2.0. Full opacity marks 2x and half opacity 1.5x. The
			// timeScale check ignores Space while paused.
			if (time<=1.75f) {
				time=2.0f;
				gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
				Time.timeScale=time;
			}
			else {
				time = 1.5f;
				gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
				Time.timeScale=time;
			}
		}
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
		if (gameObject.name.Equals("ButtonSpeed")) {
			if (time<=1.75f) {
				time=2.0f;
				AdsManager.ReportEvent("Button Gameplay Speed");
				gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
				Time.timeScale=time;
			}
			else {
				time = 1.5f;
				gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
				Time.timeScale=time;
			}
		}
		else {
			AdsManager.ReportEvent("Button Gameplay Show Settings");
			Time.timeScale=0;
			if (ButtonCloseSettings.settingInstance!=null) {
				ButtonCloseSettings.settingInstance.SetActive(true);
			}
		}
	}
}
