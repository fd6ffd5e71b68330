/*
 * Drives the unit info panel on the unit screen. A click on a unit button either opens a detail
 * popup or swaps the "UnitArea2" view for "UnitArea3". It then fills the stat texts through
 * InfoDisplay and sets the hire/evolve button from the unit's lock, hire and level state. A click
 * on the object named "ButtonBack" swaps the views back instead. Children are looked up by name
 * with a recursive depth-first search, so the scene's object names are part of the contract.
 */
using UnityEngine;
using System;

public class UnitInfo : MonoBehaviour
{
	float x0,y0,z0;
	GameObject parent;
	int value;

	/// <summary>
	/// Shared across all instances: set to the slot number of the last unit whose info page was
	/// opened.
	/// </summary>
	public static int indexPressed=0;
	
	void Start ()
	{
		parent=GameObject.Find("UnitArea");
		// The slot number is the single digit at the fifth character of the parent's name; a
		// five-character parent name ending in "2" gives 2. Longer names leave value at 0.
		if(transform.parent.gameObject.name.Length<=5)
			value=int.Parse(""+transform.parent.gameObject.name[4]);
	}

	void OnMouseDown()
	{
		// The original scale is saved on press so the release handlers can restore it after the
		// 90% shrink on x and y (z is left alone).
		x0=transform.localScale.x;
		y0=transform.localScale.y;
		z0=transform.localScale.z;
		transform.localScale=new Vector3(x0*0.9f,y0*0.9f,z0);
	}

	void OnMouseUp()
	{
		transform.localScale=new Vector3(x0,y0,z0);
	}

	void OnMouseUpAsButton()
	{
		transform.localScale=new Vector3(x0,y0,z0);
		ButtonBackPressed();
	}

	public void ButtonBackPressed()
	{
		// && binds tighter than ||, so this passes either at tutorial step 34 for slot 2 only, or
		// at any step from 44 on for every slot.
		if(value==2&&TutorialScript.nowTutorial==34||TutorialScript.nowTutorial>=44)
		{
			// At step 34 the tutorial arrow is removed and the tutorial moves on one step before
			// the page is shown.
			if(TutorialScript.nowTutorial==34)
			{
				GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
				TutorialScript.nowTutorial++;
				GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
			}
			if(gameObject.name!="ButtonBack")
			{
				int indexLevel3=PresetData.GetHeroIdAt(UnitConstants.xNow);
				// Rows of CHARA_HERO_MEMBER are indexed by the current hero column xNow. Slots
				// take every other entry: slot 1 reads index 0 and slot 2 reads index 2.
				int indexLevel2=PresetDefault.CHARA_HERO_MEMBER[UnitConstants.xNow][(value-1)*2];
				AdsManager.ReportEvent("Button Unit Info "+indexLevel2);
				if(UserData.tutorial)
					UnitDetailPopup.Show(indexLevel2);
				else
				{
					UnitConstants.back=1;
					UnitConstants.tab2=2;
					// Only one of UnitArea2 and UnitArea3 is active at a time. The stats are
					// filled after UnitArea3 is activated because InfoDisplay finds it with
					// GameObject.Find, which skips inactive objects.
					FindTransform(parent.transform,"UnitArea2").gameObject.SetActive(false);
					FindTransform(parent.transform,"UnitArea3").gameObject.SetActive(true);
					InfoDisplay();
					Transform buttonEvolve=FindTransform(FindTransform(FindTransform(parent.transform,"UnitArea3"),"ButtonEvolve"),"Text");
					Transform priceEvolve=FindTransform(FindTransform(FindTransform(parent.transform,"UnitArea3"),"Price"),"Text");
					PresetCharacter userChara=LocalData.GetUserCharacter(indexLevel2);
					LockData lData=UnitAndSkillLocker.GetUnitLockData(indexLevel2);
					bool active=false;
					// The checks run in priority order. An unavailable lock hides the buttons and
					// shows its message. A zero lock flag at indexLevel3 hides the buttons. A
					// not-yet-hired unit offers "hire" at its own price. Otherwise the unit offers
					// "evolve" at the price of the next id.
					if(!lData.available)
					{
						buttonEvolve.parent.gameObject.SetActive(false);
						priceEvolve.parent.gameObject.SetActive(false);
						FindTransform(parent.transform,"TextEvolveNote").gameObject.GetComponent<TextMesh>().text=lData.message;
						active=true;
					}
					else if(UserData.characterLock[indexLevel3]==0)
					{
						buttonEvolve.parent.gameObject.SetActive(false);
						priceEvolve.parent.gameObject.SetActive(false);
					}
					else if(UserData.characterLock[indexLevel2]==0)
					{
						buttonEvolve.GetComponent<TextMesh>().text="hire";
						priceEvolve.GetComponent<TextMesh>().text=""+userChara.price;
						buttonEvolve.parent.gameObject.SetActive(true);
						priceEvolve.parent.gameObject.SetActive(true);
					}
					else
					{
						PresetCharacter unitEvolve=LocalData.GetUserCharacter(indexLevel2+1);
						buttonEvolve.GetComponent<TextMesh>().text="evolve";
						priceEvolve.GetComponent<TextMesh>().text=""+unitEvolve.price;
						if(UserData.characterLock[indexLevel2+1]==1)
						{
							//already evolved
							buttonEvolve.parent.gameObject.SetActive(false);
							priceEvolve.parent.gameObject.SetActive(false);
						}
						else if(userChara.level>=userChara.maxLevel-1)
						{
							buttonEvolve.parent.gameObject.SetActive(true);
							priceEvolve.parent.gameObject.SetActive(true);
						}
						else
						{
							//need level up
							buttonEvolve.parent.gameObject.SetActive(false);
							priceEvolve.parent.gameObject.SetActive(false);
							active=true;
						}
					}
					FindTransform(parent.transform,"TextEvolveNote").gameObject.SetActive(active);
					// While the LockedHero text is visible, the evolve button stays hidden
					// whatever the branches above decided.
					if(FindTransform(GameObject.Find("LockedHero").transform,"Text").gameObject.activeInHierarchy)
					{
						buttonEvolve.parent.gameObject.SetActive(false);
					}
					indexPressed=value;
				}
			}
			else
			{
				UnitConstants.tab2=1;
				AdsManager.ReportEvent("Button Unit Info Back");
				FindTransform(parent.transform,"UnitArea2").gameObject.SetActive(true);
				FindTransform(parent.transform,"UnitArea3").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Shows the evolved form (id + 1) instead of the base id once its lock flag is 1. It also
	/// passes that id to the Unit's popup button so the detail popup matches.
	/// </summary>
	private void InfoDisplay()
	{
		GameObject value3=FindTransform(GameObject.Find("UnitArea3").transform,"Value").gameObject;
		int indexLevel2=PresetDefault.CHARA_HERO_MEMBER[UnitConstants.xNow][(value-1)*2];
		if(UserData.characterLock[indexLevel2+1]==1)
			indexLevel2++;
		PresetCharacter userChara=LocalData.GetUserCharacter(indexLevel2);
		FindTransform(GameObject.Find("UnitArea3").transform,"Unit").GetComponent<UnitDetailPopupStartButton>().id=indexLevel2;
		FindTransform(FindTransform(GameObject.Find("UnitArea3").transform,"Unit"),"BorderContent").GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>("Icon Unit/"+PresetDefault.CHARA_ICON_ID[userChara.id]);
		FindTransform(value3.transform,"TextHeroValue").GetComponent<TextMesh>().text=""+PresetDefault.CHARACTER_NAME_STRING[userChara.id];
		FindTransform(value3.transform,"TextLevelValue").GetComponent<TextMesh>().text="Level "+(userChara.level+1);
		if(userChara.level<userChara.maxLevel-1)
		{
			// The bar fill is experience over the current level's requirement: 50 of 200 gives
			// 0.25. A ratio above 1 is drawn as 0.9 so the bar never looks full before levelling.
			float expContentValue=(float)userChara.experience/userChara.levelUpExperience[userChara.level];
			if(expContentValue>1f)
				expContentValue=0.9f;
			FindTransform(value3.transform,"TextExpMaxed").gameObject.SetActive(false);
			FindTransform(value3.transform,"TextExpValue").gameObject.SetActive(true);
			FindTransform(value3.transform,"ExpValue").gameObject.SetActive(true);
			FindTransform(value3.transform,"TextExpValue").GetComponent<TextMesh>().text=""+userChara.experience+"/"+userChara.levelUpExperience[userChara.level];
			FindTransform(FindTransform(value3.transform,"ExpValue"),"ExpContent").transform.localScale=new Vector3(expContentValue,1,1);
		}
		else
		{
			FindTransform(value3.transform,"TextExpMaxed").gameObject.SetActive(true);
			FindTransform(value3.transform,"TextExpValue").gameObject.SetActive(false);
			FindTransform(value3.transform,"ExpValue").gameObject.SetActive(false);
		}
		// Health grows by one and a half times the level's bonus percent: health 100 with
		// levelUpValue 10 gives 100 + 100*15/100 = 115. Attack below grows by the plain percent,
		// so attack 50 with bonus 10 shows 55.
		FindTransform(value3.transform,"TextHealthValue").GetComponent<TextMesh>().text=""+((int)(userChara.health+(userChara.health*(userChara.levelUpValue[userChara.level]+userChara.levelUpValue[userChara.level]/2)/100f)));
		FindTransform(value3.transform,"TextAttackValue").GetComponent<TextMesh>().text=""+((int)(userChara.attack+(userChara.attack*(userChara.levelUpValue[userChara.level])/100f)));
		int defenseString=userChara.defense;
		// The displayed defense is capped at 90; the stored value is not changed.
		if(defenseString>90)
			defenseString=90;
		FindTransform(value3.transform,"TextDefenseValue").GetComponent<TextMesh>().text=""+(defenseString);
		FindTransform(value3.transform,"TextPopulationValue").GetComponent<TextMesh>().text=""+PresetData.cooldown[userChara.id][userChara.level]+"Sec ("+PresetData.population[userChara.id][userChara.level]+")";
		FindTransform(value3.transform,"TextAttackTypeValue").GetComponent<TextMesh>().text="("+PresetDefault.CHARACTER_TYPE_STRING[userChara.type]+")";
		FindTransform(value3.transform,"TextResistValue").GetComponent<TextMesh>().text="Mel "+userChara.meleeResist+"% Ran "+userChara.rangeResist+"% Mag "+userChara.magicResist+"%";
	}

	/// <summary>
	/// Depth-first search that tests the node itself before its children. It returns the first
	/// match in child order, or null when no descendant has the name.
	/// </summary>
	Transform FindTransform(Transform parent,string name)
	{
		if(parent.name.Equals(name))
		return parent;
		foreach(Transform child in parent)
		{
			Transform hasil=FindTransform(child,name);
			if(hasil!=null)
			return hasil;
		}
		return null;
	}
}
