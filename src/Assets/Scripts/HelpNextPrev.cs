/*
 * Arrow buttons for the help screen. The object's name, "ArrowNext" or "ArrowPrev", decides
 * whether the shared HelpConstants page moves forward or back. The page number is then wrapped and
 * the image redrawn.
 */
using UnityEngine;

public class HelpNextPrev : MonoBehaviour 
{
	float x0;
	float y0;
	float z0;
	
	HelpConstants script;
	
	// Use this for initialization
	void Start () 
	{
		script = GameObject.Find("HelpConstants").GetComponent<HelpConstants>();
	}
	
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

		if( gameObject.name == "ArrowNext" )
		{
			AdsManager.ReportEvent("Button Help Next");
			script.now ++;
		}
		else if ( gameObject.name == "ArrowPrev" )
		{
			AdsManager.ReportEvent("Button Help Prev");
			script.now --;
		}	

		// The page wraps in both directions: past the last image it returns to 1, and below 1 it
		// goes to imageCount. With 5 images, Prev on page 1 shows page 5.
		if (script.now > script.imageCount )
		{
			script.now = 1;
		}
		
		if (script.now < 1)
		{
			script.now = script.imageCount;
		}

		script.SetImageNow();
	}
}
