/*
 * Handles the skill buy button. It takes the skill slot last selected through UnitSkillInfo for
 * the current hero, reads that skill's crystal cost at its current level, and records an analytics
 * event. It then opens alert with alert type 1 when crystals suffice, or alert2 otherwise.
 */
using System;
using UnityEngine;

public class UnitSkillBuy : MonoBehaviour {
	
	public GameObject alert;
	public GameObject alert2;

	private float x0, y0, z0;

	void OnMouseDown() {
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		transform.localScale = new Vector3(x0*0.9f, y0*0.9f, z0); 
	}
	
	void OnMouseUp() {
		transform.localScale = new Vector3(x0, y0, z0); 
	}
	
	void OnMouseUpAsButton() {
		int heroId = PresetData.GetHeroIdAt(UnitConstants.xNow);
		PresetSkill p = PresetUtils.GetUserCharacterSkill(heroId, UnitSkillInfo.indexPressedByHero);

		// The crystal array is indexed by the skill's current level, so an unlearned skill costs
		// crystal[0].
		int finalPrice = p.crystal[UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[p.id]]];

		AdsManager.ReportEvent("Button Unit Buy Skill " + p.id);

		if (UserData.crystalPoint >= finalPrice) {
			UnitAlertYes.SetAlertType(1);
			alert.SetActive(true);
		} else {
			alert2.SetActive(true);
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
