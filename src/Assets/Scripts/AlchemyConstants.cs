/*
 * Runs an upgrade shop screen with four upgrade tracks numbered 1 to 4, which by their texts are
 * gold, experience, titan and castle. The selected track, xNow, is shown in templeArea1 as a title
 * and four tier descriptions, coloured by the track's level in UserData.templeLevel. templeArea2
 * highlights the selected track's unit and shows each track's next-tier price on its buy button.
 * GetPrice reads the same price lists and levels, so it matches what RefreshAll displays. Escape
 * saves user data and loads the MapPlay scene through the Loading object.
 */
using UnityEngine;
using System.Collections.Generic; 

public class AlchemyConstants : MonoBehaviour 
{
	GameObject templeArea1;
	GameObject templeArea2;

	public int xNow;


	/// <summary>
	/// Price lists are indexed by a track's current level, so level 0 costs 5 and level 3 costs 50.
	/// In each text list, '@' marks a line break and is replaced with "\n" when shown.
	/// </summary>
	List<int> goldPrice = new List<int>(){ 5, 10, 25, 50 } ;
	List<string> goldText = new List<string>(){ "Increases your gold@income from battle by 20%", "Increases your gold@income from battle by 40%", "Increases your gold@income from battle by 60%", "Increases your gold@income from battle by 80%" };
	List<int> expPrice = new List<int>(){ 5, 10, 25, 50 } ;
	List<string> expText = new List<string>(){ "Boosts the experience@rewarded from battle by 20%", "Boosts the experience@rewarded from battle by 40%", "Boosts the experience@rewarded from battle by 60%", "Boosts the experience@rewarded from battle by 80%" };
	List<int> titanPrice = new List<int>(){ 5, 10, 25, 50 } ;
	List<string> titanText = new List<string>(){ "Boost titan HP@and Attack by 10%", "Boost titan HP@and Attack by 20%", "Boost titan HP@and Attack by 30%", "Boost titan HP@and Attack by 40%" };
	List<int> castlePrice = new List<int>(){ 5, 10, 25, 50 } ;
	List<string> castleText = new List<string>(){ "Increases castle HP@from 5000 to 10000", "Increases castle HP@from 10000 to 20000", "Increases castle HP@from 20000 to 30000", "Increases castle HP@from 30000 to 50000" };

	// Use this for initialization
	void Start () 
	{
		// Both areas are found by name under the "TempleArea" object. They must be set before any
		// SetTempleArea call, because every redraw dereferences them.
		templeArea1 = FindTransform( GameObject.Find("TempleArea").transform,"TempleArea1").gameObject;
		templeArea2 = FindTransform( GameObject.Find("TempleArea").transform,"TempleArea2").gameObject;
		SetTempleArea(1);
		
		TrackMgr.Track("Page", "Alchemy", "View", 1);
	}

	void Update()
	{
		if( Input.GetKeyUp(KeyCode.Escape) )
		{
			UserData.SaveUserData();
			GameObject.Find("Loading").GetComponent<LoadingAtlas>().StartClose("MapPlay");
		}
	}

	/// <summary>
	/// Selects a track (1 to 4) and redraws both areas and the prices. The overload without a
	/// parameter redraws the current selection, for example after levels change.
	/// </summary>
	public void SetTempleArea(int index)
	{
		xNow = index;

		SetTempleArea1(xNow);
		SetTempleArea2(xNow);

		RefreshAll();
	}

	public void SetTempleArea()
	{

		SetTempleArea1(xNow);
		SetTempleArea2(xNow);
		
		RefreshAll();
	}

	/// <summary>
	/// Writes the track's title and fills the four Upgrade&lt;n&gt; children with that track's tier
	/// texts and colours.
	/// </summary>
	void SetTempleArea1(int index)
	{
		if( index == 1 )
		{
			FindTransform(templeArea1.transform,"TextName").GetComponent<TextMesh>().text = "Gold Digger";
		}
		else if( index == 2 )
		{
			FindTransform(templeArea1.transform,"TextName").GetComponent<TextMesh>().text = "Exp. Boost";
		}
		else if( index == 3 )
		{
			FindTransform(templeArea1.transform,"TextName").GetComponent<TextMesh>().text = "Titannium";
		}
		else if( index == 4 )
		{
			FindTransform(templeArea1.transform,"TextName").GetComponent<TextMesh>().text = "Castle Wall";
		}

		TextMesh tName;
		TextMesh tDesc;

		Color cActive = new Color(228/255f,206/255f,136/255f,255/255f);
		Color cNonactive = new Color(100/255f,100/255f,100/255f,255/255f);
		for(int j=0; j<4; j++)
		{
			string s = string.Empty;

			if( index == 1 )
			{
				s = goldText[j].Replace("@","\n") ;
			}
			else if( index == 2 )
			{
				s = expText[j].Replace("@","\n");
			}
			else if( index == 3 )
			{
				s = titanText[j].Replace("@","\n") ;
			}
			else if( index == 4 )
			{
				s = castleText[j].Replace("@","\n") ;
			}

			Transform upgrade = FindTransform(templeArea1.transform,"Upgrade"+(j+1));

			tName = FindTransform(upgrade,"TextName").GetComponent<TextMesh>();
			tDesc = FindTransform(upgrade,"TextDesc").GetComponent<TextMesh>();

			// Tier j counts as bought when j is below the track's level. With templeLevel[index-1]
			// = 2, Upgrade1 and Upgrade2 get cActive and Upgrade3 and Upgrade4 get cNonactive.
			if( j >= UserData.templeLevel[index-1] )
			{
				tName.color = cNonactive;
				tDesc.color = cNonactive;
			}
			else
			{
				tName.color = cActive;
				tDesc.color = cActive;
			}
			tDesc.text = string.Empty + s;
		}

	}

	/// <summary>
	/// Turns on BorderActive only under Unit&lt;index&gt;, so index 2 highlights Unit2 and clears
	/// the other three units.
	/// </summary>
	void SetTempleArea2(int index)
	{
		for( int i=0 ; i<4 ; i++ )
		{
			Transform unit = FindTransform(templeArea2.transform,"Unit"+(i+1));

			if( (index-1) == i )
			{
				FindTransform(unit,"BorderActive").gameObject.SetActive(true);
			}
			else
			{
				FindTransform(unit,"BorderActive").gameObject.SetActive(false);
			}
		}
	}

	public void RefreshAll()
	{
		for( int i=0 ; i<4 ; i++ )
		{
			Transform unit = FindTransform(templeArea2.transform,"Unit"+(i+1));

			// Level 4 means all four tiers are bought, so the buy button is hidden. Below that,
			// the level indexes the next tier's price; for example, level 1 shows 10.
			if(UserData.templeLevel[i] < 4)
			{
				string s = string.Empty;
				if( i == 0 )
				{
					s = string.Empty + goldPrice[UserData.templeLevel[i]];
				}
				else if( i == 1 )
				{
					s = string.Empty + expPrice[UserData.templeLevel[i]];
				}
				else if( i == 2 )
				{
					s = string.Empty + titanPrice[UserData.templeLevel[i]];
				}
				else if( i == 3 )
				{
					s = string.Empty + castlePrice[UserData.templeLevel[i]];
				}
				FindTransform(unit,"ButtonBuy").gameObject.SetActive(true);
				FindTransform(FindTransform(unit,"ButtonBuy"),"TextPrice").GetComponent<TextMesh>().text = string.Empty + s;
			}
			else
			{
				FindTransform(unit,"ButtonBuy").gameObject.SetActive(false);
			}
		}
		// Coin and crystal totals are redrawn with the prices, so a spend is shown once RefreshAll
		// runs.
		SetCoinCrystal();
	}

	void SetCoinCrystal()
	{
		FindTransform(GameObject.Find("CoinValue").transform,"Text").GetComponent<TextMesh>().text = string.Empty + UserData.goldPoint;
		FindTransform(GameObject.Find("CrystalValue").transform,"Text").GetComponent<TextMesh>().text = string.Empty + UserData.crystalPoint;
	}

	/// <summary>
	/// Returns the next-tier price for track index (1 to 4), or 0 for any other index. The overload
	/// without a parameter uses xNow.
	/// </summary>
	public int GetPrice(int index)
	{
		if( index == 1 )
		{
			return goldPrice[UserData.templeLevel[0]];
		}
		else if( index == 2 )
		{
			return expPrice[UserData.templeLevel[1]];
		}
		else if( index == 3 )
		 {
			return titanPrice[UserData.templeLevel[2]];
		}
		else if( index == 4 )
		{
			return castlePrice[UserData.templeLevel[3]];
		}

		return 0;
	}

	public int GetPrice()
	{
		if( xNow == 1 )
		{
			return goldPrice[UserData.templeLevel[0]];
		}
		else if( xNow == 2 )
		{
			return expPrice[UserData.templeLevel[1]];
		}
		else if( xNow == 3 )
		{
			return titanPrice[UserData.templeLevel[2]];
		}
		else if( xNow == 4 )
		{
			return castlePrice[UserData.templeLevel[3]];
		}
		
		return 0;
	}

	/// <summary>
	/// Searches parent and its descendants depth-first for an exact name match and returns the
	/// first match in child order, or null. Callers use the result directly, so each name they look
	/// up must exist in the hierarchy.
	/// </summary>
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
