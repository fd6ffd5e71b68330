/*
 * Energy-refill button for the PVP list. At 3 or more energy, it shows Alert2 saying energy is
 * full. Otherwise, with at least 5 crystals, it opens the Alert1 confirmation and sets up its
 * ButtonYes for a refill; with fewer crystals, Alert2 says crystals are short. No crystals are
 * spent here; PvpButtonYes spends them when the player confirms.
 */
using UnityEngine;

public class PvpButtonRefill : MonoBehaviour 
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
		AdsManager.ReportEvent("Button PVP Refill Energy");
		
		if(UserData.pvpEnergy >= 3)
		{
			Transform transAlert = FindTransform(GameObject.Find("Alert").transform,"Alert2");
			transAlert.gameObject.SetActive(true);
			FindTransform(transAlert,"Text").GetComponent<TextMesh>().text = "Your energy is@already at maximum point.".Replace("@","\n");
		}
		else if( UserData.crystalPoint >= 5 )
		{
			Transform transAlert = FindTransform(GameObject.Find("Alert").transform,"Alert1");
			transAlert.gameObject.SetActive(true);
			
			FindTransform(transAlert,"Text").GetComponent<TextMesh>().text = "Refill energy will cost 5 crystal@(are you sure  to buy?)".Replace("@","\n");
			// Type 1 selects the refill branch of PvpButtonYes, which does not read the index 0.
			FindTransform(transAlert,"ButtonYes").GetComponent<PvpButtonYes>().Init(0,1);

		}
		else
		{
			Transform transAlert = FindTransform(GameObject.Find("Alert").transform,"Alert2");
			transAlert.gameObject.SetActive(true);
			FindTransform(transAlert,"Text").GetComponent<TextMesh>().text = "you don't have@enough crystal.".Replace("@","\n");
		}


	}

	Transform FindTransform(Transform parent, string name) 
	{
		if(parent.name.Equals(name)) 
		{
			return parent;
		}
		
		foreach(Transform child in parent) {
			Transform found = FindTransform(child, name);
			if(found != null) return found;
		}
		return null;
	}
}
