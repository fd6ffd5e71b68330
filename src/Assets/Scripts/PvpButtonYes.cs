/*
 * Confirm button shared by PVP dialogs; Init chooses what a click does. Type 0 copies the
 * formation of enemy indexNow (1-based into PvpConstants.structPvp) into GameData.enemyPreset,
 * spends one energy and loads the PVP battle scene. Type 1 spends 5 crystals, sets energy to 3,
 * redraws the three energy icons and hides the dialog. After either action, user data is saved.
 */
using UnityEngine;
using System.Collections.Generic; 

public class PvpButtonYes : MonoBehaviour 
{
	float x0;
	float y0;
	float z0;

	int indexNow;
	int typeNow;

	/// <summary>
	/// Called by the dialog's opener before the dialog is shown. The values stay until the next
	/// Init.
	/// </summary>
	public void Init(int index, int type)
	{
		this.indexNow = index;
		this.typeNow = type;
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
		if(typeNow == 0)
		{
			List<PresetCharacter> formation = PvpConstants.structPvp[indexNow-1].characterFormation;
			// GetRange over the whole count gives enemyPreset its own list object, separate from
			// the one in structPvp.
			GameData.enemyPreset = formation.GetRange(0,formation.Count);
		
			UserData.pvpEnergy --;
		
			AdsManager.ReportEvent("Button PVP Play Confirm");
		
			GameObject.Find("Loading").GetComponent<LoadingAtlas>().StartClose("GamePlayOtherPvp");
		}
		else if ( typeNow == 1)
		{
			UserData.crystalPoint -= 5;
			
			UserData.pvpEnergy = 3;
			Transform otherArea = GameObject.Find("OtherArea").transform;
			Transform energyValue = FindTransform(otherArea,"TextEnergyValue");
			// Icon Energy<i> is shown when i is at most pvpEnergy, so with energy 3 all three
			// icons are on.
			for( int i=1; i<=3 ; i++ )
			{
				if( i <= UserData.pvpEnergy )
				{
					FindTransform(energyValue,"Energy"+i).gameObject.SetActive(true);
				}
				else
				{
					FindTransform(energyValue,"Energy"+i).gameObject.SetActive(false);
				}
			}
			
			AdsManager.ReportEvent("Button PVP Refill Confirm");
			
			// Hides the parent alert that contains this button.
			transform.parent.gameObject.SetActive(false);
		
		}
		UserData.SaveUserData();
	}
	
	Transform FindTransform(Transform parent, string name) 
	{
		if(parent.name.Equals(name)) 
		{
			return parent;
		}
		
		foreach(Transform child in parent) 
		{
			Transform found = FindTransform(child, name);
			if(found != null) return found;
		}
		return null;
	}
}
