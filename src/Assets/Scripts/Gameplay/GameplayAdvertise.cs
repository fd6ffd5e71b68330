/*
 * Enlarges this sprite by 5% in X and Y while hovered and restores it on exit; a click logs an
 * analytics event and opens an external web page.
 */
using UnityEngine;

public class GameplayAdvertise : MonoBehaviour {
	
	float x0;
	float y0;
	float z0;
	
	void Start () {
		// The base scale is captured once, so hovering always scales from the original size rather
		// than compounding.
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
	}
	
	void OnMouseUpAsButton () {
		AdsManager.ReportEvent("Button Gameplay Complete Ads");
		Application.OpenURL("http://www.kongregate.com/games/dallafen/epic-war-ccg");
	}
	
	void OnMouseEnter () {
		transform.localScale = new Vector3(x0*1.05f,y0*1.05f,z0);
	}
	
	void OnMouseExit () {
		transform.localScale = new Vector3(x0,y0,z0);
	}
}
