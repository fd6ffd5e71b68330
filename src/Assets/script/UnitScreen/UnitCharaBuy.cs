/*
 * Handles the buy button on the unit screen. It checks whether the player has enough crystals and
 * then opens either the confirmation alert or the shortage alert. Before the confirmation opens,
 * UnitAlertYes is told which purchase kind (alertType) the alert is for.
 */
using UnityEngine;

public class UnitCharaBuy : MonoBehaviour {
	private float x0, y0, z0;
	public GameObject alert, alert2;
	public int alertType;
	
	void OnMouseDown(){
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		transform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
	}
	void OnMouseUp(){
		transform.localScale = new Vector3(x0, y0, z0);
	}
	void OnMouseUpAsButton(){
		if (alertType == 2) {
			// Unit ids are read from the even positions of the hero's member list, e.g.
			// indexPressed 1 gives position 0 and 3 gives position 4.
			int idCharacter = PresetDefault.CHARA_HERO_MEMBER [UnitConstants.xNow] [(UnitInfo.indexPressed - 1) * 2];
			PresetCharacter user = LocalData.GetUserCharacter(idCharacter);
			AdsManager.ReportEvent("Button Unit Buy " + idCharacter);
			if (UserData.characterLock [user.id] == 0) {
				if (UserData.crystalPoint >= user.price) {
					UnitAlertYes.SetAlertType (alertType);
					alert.SetActive (true);
				} else {
					alert2.SetActive (true);
				}
			}
			// For an owned unit only a unit at its level cap minus one can be bought further, and
			// the price checked is that of the following character id.
			if (UserData.characterLock [user.id] == 1) {
				PresetCharacter nextUser = LocalData.GetUserCharacter(idCharacter + 1);
				if (user.level >= user.maxLevel - 1) {
					if (UserData.crystalPoint >= nextUser.price) {
						UnitAlertYes.SetAlertType (alertType);
						alert.SetActive (true);
					} else {
						alert2.SetActive (true);
					}
				}
			}
		} else {
			int idCharacter = PresetData.GetHeroIdAt (UnitConstants.xNow);
			PresetCharacter user = LocalData.GetUserCharacter(idCharacter);
			// The hero confirmation also opens when the hero id is in ShopListener.StoreHeroes,
			// whatever the crystal count.
			if (UserData.crystalPoint >= user.price || ShopListener.StoreHeroes.Contains(PresetData.GetHeroIdAt(UnitConstants.xNow))) {
				UnitAlertYes.SetAlertType (alertType);
				alert.SetActive (true);
			} else {
				alert2.SetActive (true);
			}
		}
	}
}
