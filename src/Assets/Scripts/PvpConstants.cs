/*
 * Runs the PVP opponent list screen. Start requests the opponent list from ServerPVPData and fills
 * the player panel. The first Update requests the list again and clears isRefreshed. Whenever
 * isRefreshed is false, Update takes ServerPVPData.pvpEnemies as structPvp, redraws one "Bg<n>"
 * slot per opponent and sets the flag back to true. PvpRefresh clears the flag to force a redraw,
 * and PvpButtonYes reads structPvp by a 1-based index. Each time the elapsed whole second changes,
 * Update also shows the UserData.nextPvpEnergy countdown.
 */
using UnityEngine;
using System.Collections.Generic; 

public class PvpConstants : MonoBehaviour 
{
	/// <summary>
	/// Both fields are static so button scripts on other objects can read the list and trigger a
	/// redraw without holding a reference to this component.
	/// </summary>
	public static List<StructPVPData> structPvp = new List<StructPVPData>();
	public static bool isRefreshed = false;

	/// <summary>
	/// time accumulates seconds since the countdown started, and timeFix keeps its last
	/// whole-second value so the countdown text changes once per second, not every frame.
	/// </summary>
	float time;
	float timeConnect;

	int timeFix;

	GameObject refillValue;
	GameObject otherArea;

	/// <summary>
	/// isActiveConnect guards the one-time list request in Update, and isActive turns on the
	/// countdown.
	/// </summary>
	bool isActive;
	bool isActiveConnect;
	bool isAdsShown;

	// Use this for initialization
	void Start () 
	{
		ServerPVPData.LoadPVPList();
		structPvp = new List<StructPVPData>();
		otherArea = GameObject.Find("OtherArea");
		refillValue = FindTransform(otherArea.transform,"TextRefillValue").gameObject;
		
		SetPlayerArea();
		
		AdsManager.PreparePVPAds();
		
		TrackMgr.Track("Page", "PVPList", "View", 1);
	}

	// Update is called once per frame
	void Update () 
	{		
		if( Input.GetKeyUp(KeyCode.Escape) )
		{
			GameObject.Find("Loading").GetComponent<LoadingAtlas>().StartClose("MapPlay");
		}

		// Runs only on the first frame, since isActiveConnect stays true afterwards. It requests
		// the list again and forces the redraw below.
		if(!isActiveConnect)
		{
			timeConnect += Time.deltaTime;
			isActiveConnect = true;
			isRefreshed = false;
			isActive = true;
			ServerPVPData.LoadPVPList();
		}

		if(!isRefreshed)
		{
			// This assignment makes structPvp refer to the same list object as
			// ServerPVPData.pvpEnemies; the list is not copied.
			structPvp = ServerPVPData.pvpEnemies;
			int index = 1;

			GameObject enemyArea = GameObject.Find("EnemyArea");
			
			foreach( StructPVPData strPvp in structPvp )
			{
				Transform enemy = FindTransform(enemyArea.transform,"Bg"+index);
				
				// The portrait comes from the first filled formation slot among 0, 3 and 5, where
				// id 0 marks an empty slot. If all three slots are empty, the slot's unit and
				// texts are hidden.
				PresetCharacter pChar = strPvp.characterFormation[0];
				
				if( strPvp.characterFormation[0].id != 0 )
				{
					pChar = strPvp.characterFormation[0];
				}
				else if( strPvp.characterFormation[3].id != 0 )
				{
					pChar = strPvp.characterFormation[3];
				}
				else if( strPvp.characterFormation[5].id != 0 )
				{
					pChar = strPvp.characterFormation[5];
				}
				
				if(pChar.id == 0)
				{
					FindTransform(enemy,"Unit").gameObject.SetActive(false);
					FindTransform(enemy,"TextName").gameObject.SetActive(false);
					FindTransform(enemy,"TextLevel").gameObject.SetActive(false);
					FindTransform(enemy,"TextWin").gameObject.SetActive(false);
					
					index++;
				}
				else
				{				
					FindTransform(enemy,"Unit").gameObject.SetActive(true);
					FindTransform(enemy,"TextName").gameObject.SetActive(true);
					FindTransform(enemy,"TextLevel").gameObject.SetActive(true);
					FindTransform(enemy,"TextWin").gameObject.SetActive(true);
					
					FindTransform(FindTransform(enemy,"Unit"),"BorderContent").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Unit/" + PresetDefault.CHARA_ICON_ID[pChar.id]);
					FindTransform(enemy,"TextName").GetComponent<TextMesh>().text = string.Empty + strPvp.name;
					// Levels are stored from 0, so a stored level of 4 shows as "Lv. 5".
					FindTransform(enemy,"TextLevel").GetComponent<TextMesh>().text = "Lv. " + (pChar.level+1);
					FindTransform(enemy,"TextWin").GetComponent<TextMesh>().text = "W: " + strPvp.pvpWinCount + "; L: "+ strPvp.pvpLoseCount;

					index++;
				}
			}
			
			isRefreshed = true;
		}



		if( isActive )
		{
			time += Time.deltaTime;
			
			// Casting to int drops the fraction, so this block runs when the whole-second count
			// changes, for example when time goes from 2.98 to 3.01.
			if( timeFix != (int)time )
			{
				timeFix = (int)time ;
				
				
				
				// Splits the remaining seconds into minutes and seconds; 125 shows as "0H 2M 5S".
				// The hour part is always written as 0.
				int m = (int)(UserData.nextPvpEnergy/60);
				int s = (int)(UserData.nextPvpEnergy%60);
				refillValue.GetComponent<TextMesh>().text = "0H "+m+"M "+s+"S";
				
				// When the countdown reads zero, the energy icons are redrawn from
				// UserData.pvpEnergy.
				if( m == 0 && s == 0 )
				{
					Transform energyValue = FindTransform(otherArea.transform,"TextEnergyValue");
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
				}
			}
		}
	}
	
	/// <summary>
	/// Fills the player panel: one Unit&lt;n&gt; icon per formation entry (hidden where the id is
	/// 0), karma points, and the nickname with the level of the first filled slot among 0, 3 and 5.
	/// It also sets the win and loss counts and the three energy icons.
	/// </summary>
	void SetPlayerArea()
	{
		GameObject playerArea = GameObject.Find("PlayerArea");
		
		int index = 1;
		foreach(int i in UserData.characterFormation)
		{					
			Transform formation = FindTransform(playerArea.transform,"Formation");		
			Transform unit = FindTransform(formation,"Unit"+index);
			
			if(i == 0)
			{
				unit.gameObject.SetActive(false);
				index++;
			}
			else
			{
				unit.gameObject.SetActive(true);
				FindTransform(unit,"BorderContent").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Unit/" + PresetDefault.CHARA_ICON_ID[i]);
				index++;
			}
		}

		FindTransform(otherArea.transform,"TextPointValue").GetComponent<TextMesh>().text = string.Empty + UserData.karmaPoint;



		// Slot 0's character is the fallback when slots 0, 3 and 5 are all empty.
		PresetCharacter pChar = LocalData.GetUserCharacter(UserData.characterFormation[0]);

		if( UserData.characterFormation[0] != 0 )
		{
			pChar = LocalData.GetUserCharacter(UserData.characterFormation[0]);
		}
		else if( UserData.characterFormation[3] != 0 )
		{
			pChar = LocalData.GetUserCharacter(UserData.characterFormation[3]);
		}
		else if( UserData.characterFormation[5] != 0 )
		{
			pChar = LocalData.GetUserCharacter(UserData.characterFormation[5]);
		}

		FindTransform(playerArea.transform,"TextNameValue").GetComponent<TextMesh>().text = UserData.nickname + " (Lv. " + (pChar.level+1) + ")";
		FindTransform(playerArea.transform,"TextWinValue").GetComponent<TextMesh>().text = string.Empty + UserData.pvpWinCount;
		FindTransform(playerArea.transform,"TextLoseValue").GetComponent<TextMesh>().text = string.Empty + UserData.pvpLoseCount;	

		Transform energyValue = FindTransform(otherArea.transform,"TextEnergyValue");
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
