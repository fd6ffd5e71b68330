/*
 * Button that pays one crystal to refresh the PVP opponent list. With at least 1 crystal, it
 * deducts the crystal, saves, clears PvpConstants.isRefreshed and requests a new list from
 * ServerPVPData. With no crystals, it shows Alert2 saying crystals are short.
 */
using UnityEngine;

public class PvpRefresh : MonoBehaviour 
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
		AdsManager.ReportEvent("Button PVP Refresh Enemy List");
		
		if(UserData.crystalPoint >= 1)
		{
			UserData.crystalPoint --;
			// Clearing isRefreshed makes the next PvpConstants.Update redraw the opponent slots
			// from ServerPVPData.pvpEnemies.
			PvpConstants.isRefreshed = false;
			UserData.SaveUserData();		
			ServerPVPData.LoadPVPList();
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
