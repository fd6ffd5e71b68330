/*
 * Handles a tap on one of nine skill icons. On release it highlights that icon's border, stores
 * its 0-based slot in the static indexPressedByHero for UnitSkillBuy, and shows or hides ButtonBuy
 * with the price for the skill's current level. The static skills list is created only on the
 * first Start, because isInit stays set afterward.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UnitSkillInfo : MonoBehaviour {
	public static List<GameObject> skills = null;
	
	private float x0, y0, z0;
	private int index;
	
	public static int indexPressedByHero;

	private static bool isInit = false;

	void Start() {
		if (!isInit) {
			skills = new List<GameObject>();
			isInit = true;
		}
		
		// The fifth character of the object name is the slot digit; for example, "Unit3" gives 3.
		// A name without a digit there fails to parse.
		index = int.Parse("" + gameObject.name[4]);
	}
	
	void OnMouseDown() {
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		transform.localScale = new Vector3(x0*0.9f, y0*0.9f, z0); 
	}
	
	void OnMouseUp() {
		transform.localScale = new Vector3(x0, y0, z0); 

		// Before tutorial step 44, only slot 2 responds, and only at step 31. At step 31 the
		// tutorial arrow is removed and the tutorial advances one step.
		if (TutorialScript.nowTutorial != 31 || index != 2) {
			if (TutorialScript.nowTutorial < 44) {
				return ;
			}
		}

		if (TutorialScript.nowTutorial == 31) {
			GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
			
			TutorialScript.nowTutorial += 1;
			GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
		}

		int heroId = PresetData.GetHeroIdAt(UnitConstants.xNow);
		int skillId = PresetDefault.UNIT_SKILL[heroId][index-1];

		indexPressedByHero = index - 1;

		Transform p = transform.parent;
		
		for (int i = 1; i <= 9; i+=1) {
			if (index != i) {
				FindTransform(FindTransform(p, "Unit" + i), "BorderActive").gameObject.SetActive(false);
			} else {
				FindTransform(FindTransform(p, "Unit" + i), "BorderActive").gameObject.SetActive(true);
			}
		}

		Transform q = FindTransform(p.parent, "ButtonBuy");

		// Buying is offered only when the skill's level is not 3 and LockedHero's Text is
		// inactive, meaning the hero is unlocked. ButtonLearn follows the skill's lock data
		// availability.
		if (UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[skillId]] != 3 && !FindTransform(GameObject.Find("LockedHero").transform, "Text").gameObject.activeInHierarchy) {
			q.gameObject.SetActive(true);

			PresetSkill skill = PresetUtils.GetUserCharacterSkill(heroId, index-1);
			FindTransform(q, "TextPrice").GetComponent<TextMesh>().text = "" + skill.crystal[UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[skill.id]]];
			
			LockData lockData = UnitAndSkillLocker.GetSkillLockData(skill.id);
			Transform btnLearn = FindTransform(q, "ButtonLearn");
			
			if (!lockData.available) {
				btnLearn.gameObject.SetActive(false);
			} else {
				btnLearn.gameObject.SetActive(true);
			}
		} else {
			q.gameObject.SetActive(false);
		}
	}
	
	private Transform FindTransform(Transform parent, string name) {
		if (parent.name.Equals(name)) {
			return parent;
		}
		
		foreach (Transform child in parent) {
			Transform tr = FindTransform(child, name);
			
			if (tr != null) {
				return tr;
			}
		}
		
		return null;
	}
}
