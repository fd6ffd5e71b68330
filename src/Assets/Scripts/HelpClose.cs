/*
 * Close button: a press shrinks it by 10% in x and y, a release restores the scale saved on press,
 * and a completed click reports an event and loads the MapPlay scene.
 */
using UnityEngine;

public class HelpClose : MonoBehaviour 
{
	float x0;
	float y0;
	float z0;
	
	void OnMouseDown()
	{
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		
		transform.localScale = new Vector3(x0+x0*-0.1f, y0+y0*-0.1f, z0);
	}
	
	void OnMouseUp()
	{
		transform.localScale = new Vector3(x0, y0, z0);
	}
	
	void OnMouseUpAsButton()
	{

		AdsManager.ReportEvent("Button Close "+Application.loadedLevelName);
		
		GameObject.Find("Loading").GetComponent<LoadingAtlas>().StartClose("MapPlay");
	}
}
