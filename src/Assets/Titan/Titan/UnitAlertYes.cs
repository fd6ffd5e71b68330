/*
 * Carries out a confirmed purchase on the unit screen. Pressing shrinks the button to 90%, and
 * releasing restores the scale captured on press. A click then spends crystals, sets the matching
 * lock or level entries in UserData, reports an event, saves and hides the alert, which is the
 * button's parent.
 */
using UnityEngine;

// The "Yes" of the unit screen's buy alert: completes what UnitCharaBuy or UnitSkillBuy asked (1 skill, 2 unit, else hero).
public class UnitAlertYes : MonoBehaviour {
	private static int alertType;
	private float x0, y0, z0;

	public static void SetAlertType(int type) {
		alertType = type;
	}

	void OnMouseDown () {
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		transform.localScale = new Vector3(x0*0.9f, y0*0.9f, z0);
	}

	void OnMouseUp () {
		transform.localScale = new Vector3(x0, y0, z0);
	}

	void OnMouseUpAsButton () {
		transform.localScale = new Vector3(x0, y0, z0);
		int heroId = PresetData.GetHeroIdAt(UnitConstants.xNow);
		if (alertType == 1) {
			PresetSkill skill = PresetUtils.GetUserCharacterSkill(heroId, UnitSkillInfo.indexPressedByHero);
			int sequence = PresetDefault.SKILL_LEVEL_SEQUENCE[skill.id];
			// The price is read at the level learned before the increment: with the entry at 1,
			// crystal[1] is paid and the entry becomes 2.
			UserData.crystalPoint -= skill.crystal[UserData.characterSkillLevel[sequence]];
			UserData.characterSkillLevel[sequence]++;
			UserData.characterSkillLock[skill.id] = 1;
			AdsManager.ReportEvent("Button Unit Learn Skill " + skill.id);
		}
		else if (alertType == 2) {
			// Pressed unit 1 reads member index 0 and unit 2 reads index 2, so only even positions
			// of the member list are bought here.
			int idCharacter = PresetDefault.CHARA_HERO_MEMBER[UnitConstants.xNow][(UnitInfo.indexPressed - 1) * 2];
			PresetCharacter user = LocalData.GetUserCharacter(idCharacter);
			if (UserData.characterLock[idCharacter] == 0) {
				UserData.characterLock[idCharacter] = 1;
				UserData.crystalPoint -= user.price;
			}
			else {
				UserData.characterLock[idCharacter + 1] = 1;
				UserData.crystalPoint -= LocalData.GetUserCharacter(idCharacter + 1).price;
			}
			UnitConstants.isUnlockNewUnit = true;
			AdsManager.ReportEvent("Button Unit Hire " + idCharacter);
		}
		else {
			// A hero sold in the shop opens the shop and returns at once, spending nothing and
			// skipping the save.
			if (ShopListener.StoreHeroes.Contains(heroId)) {
				GameObject.Find("ShopListener").GetComponent<ShopListener>().Init(heroId == 3 ? 5 : heroId == 6 ? 6 : 11);
				transform.parent.gameObject.SetActive(false);
				return;
			}
			UserData.crystalPoint -= LocalData.GetUserCharacter(heroId).price;
			UserData.characterLock[heroId] = 1;
			// Buying a hero also hires the first member of the current hero's list and learns the
			// hero's first skill at level 1.
			UserData.characterLock[PresetDefault.CHARA_HERO_MEMBER[UnitConstants.xNow][0]] = 1;
			int skillId = PresetDefault.UNIT_SKILL[heroId][0];
			UserData.characterSkillLock[skillId] = 1;
			UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[skillId]] = 1;
			UnitHeroBuy.CheckLockedHero();
			UnitHeroBuy.InfoTabDisplay2a();
			UnitConstants.isUnlockNewUnit = true;
			AdsManager.ReportEvent("Button Unit Buy Hero " + heroId);
		}
		UserData.SaveUserData();
		transform.parent.gameObject.SetActive(false);
	}
}
