/*
 * Drives the three tabs of a hero info screen for the hero at slot UnitConstants.xNow. Each tab
 * object is named Tab1 to Tab3 and finds its label Text1 to Text3 by the digit in its name. A
 * click is accepted only when TutorialScript.nowTutorial allows that tab. The tab then hides every
 * child of StatArea, UnitArea and ItemArea, shows its own panels and fills them from UserData,
 * PresetData and PresetDefault, and finally highlights itself and updates the LockedHero panel.
 * The stat tab builds displayed health, attack, defense and resists from the level bonus, learned
 * passive skills and equipment, with defense capped at 90 and resists at 75.
 */
using UnityEngine;

public class UnitTab : MonoBehaviour {
	/// <summary>
	/// Label scale saved on press so the release can restore it exactly.
	/// </summary>
	float x0, y0, z0;
	GameObject textTab, statArea, unitArea, itemArea;
	/// <summary>
	/// Source of the per-slot history strings for the unit tab.
	/// </summary>
	UnitConstants script;
	
	/// <summary>
	/// Working values for the stat tab, rebuilt at the start of each InfoTabDisplay1a call before
	/// skills and equipment add to them.
	/// </summary>
	float health, attack, defense;
	float meleeResist, rangeResist, magicResist;

	// Use this for initialization
	void Start () {
		script = GameObject.Find ("UnitConstants").GetComponent<UnitConstants> ();
		// Each tab's Start resets the selected hero to slot 0, so the screen opens on the first
		// hero.
		UnitConstants.xNow = 0;

		// Character index 3 of the name is the tab digit: "Tab2" gives "Text2", searched among the
		// parent's descendants.
		textTab = FindTransform (transform.parent, "Text" + int.Parse ("" + gameObject.name [3])).gameObject;

		statArea = GameObject.Find ("StatArea");
		unitArea = GameObject.Find ("UnitArea");
		itemArea = GameObject.Find ("ItemArea");

		// Only Tab1 draws on load, so the stat tab is the one shown first.
		if (gameObject.name == "Tab1") {
			InfoTabDisplay1 ();
		}
	}

	void OnMouseDown() {
		x0 = textTab.transform.localScale.x;
		y0 = textTab.transform.localScale.y;
		z0 = textTab.transform.localScale.z;

		// Shrinks the label to 90% in x and y as press feedback; z is kept.
		textTab.transform.localScale = new Vector3 (x0 * 0.9f, y0 * 0.9f, z0);
	}

	void OnMouseUp() {
		textTab.transform.localScale = new Vector3(x0, y0, z0);
	}
	
	void OnMouseUpAsButton() {
		// Tab1 opens only from tutorial step 44 on. Tab2 also opens at step 33 and Tab3 at step
		// 36; at those steps the click closes the arrow, advances the step and shows the next
		// tutorial prompt.
		if (gameObject.name == "Tab1" && (TutorialScript.nowTutorial >= 44)) {
			AdsManager.ReportEvent("Button Unit Tab Stat");
			
			UnitConstants.back = 0;
			InfoTabDisplay1 ();
		} else if (gameObject.name == "Tab2" && (TutorialScript.nowTutorial == 33 || TutorialScript.nowTutorial >= 44)) {
            if (TutorialScript.nowTutorial == 33)
            {
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
                TutorialScript.nowTutorial++;
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
            }
            
			AdsManager.ReportEvent("Button Unit Tab Unit");
			
			UnitConstants.back = 0;
			InfoTabDisplay2 ();
		} else if (gameObject.name == "Tab3" && (TutorialScript.nowTutorial == 36 || TutorialScript.nowTutorial >= 44)) {
            if (TutorialScript.nowTutorial == 36)
            {
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
                TutorialScript.nowTutorial++;
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
            }
            
			AdsManager.ReportEvent("Button Unit Tab Item");
			
			UnitConstants.back = 0;
			InfoTabDisplay3 ();
		} else {
			// A blocked click returns before the highlight and the LockedHero panel change, so the
			// screen stays as it was.
			return;
		}

		SetActiveTab ();
		CheckLockedHero ();
	}

	void InfoTabDisplay1 () {
		// tab holds the open tab number; tab1 is set to 1 here and is not cleared anywhere in this
		// class.
		UnitConstants.tab = 1;
		UnitConstants.tab1 = 1;

		// The layout switch runs before filling, because StatTabActive hides every area's children
		// and then shows StatArea1 and StatArea2.
		StatTabActive ();
		InfoTabDisplay1a ();
		InfoTabDisplay1b ();
	}

	void InfoTabDisplay2 () {
		UnitConstants.tab = 2;
		UnitConstants.tab2 = 1;

		UnitTabActive ();
		InfoTabDisplay2a ();
		InfoTabDisplay2b ();
	}

	void InfoTabDisplay3 () {
		UnitConstants.tab = 3;
		UnitConstants.tab3 = 1;

		ItemTabActive ();
		InfoTabDisplay3a ();
	}
	
	//--------------------------------------------------------------------
	// Tab 1 : Stat
	//--------------------------------------------------------------------
	
	void StatTabActive () {
		AllTabDeactive ();
		for (int i = 1; i <= 2; i++) {
			FindTransform(statArea.transform, "StatArea" + i).gameObject.SetActive(true);
		}
	}
	
	void InfoTabDisplay1a () {
		// Value holder inside StatArea1 that receives the stat texts.
		GameObject go1 = FindTransform (FindTransform (statArea.transform, "StatArea1"), "Value").gameObject;
		
		// Converts the slot index xNow to a hero id, which is used for the character, skill and
		// lock lookups.
		int now = PresetData.GetHeroIdAt(UnitConstants.xNow);
		
		PresetCharacter temp = LocalData.GetUserCharacter(now);
		
		// The level bonus is a percentage, applied 1.5 times for health with the half truncated:
		// health 100 and levelUpValue 25 give 25 + 12 = 37%, so 137. Attack 10 at 25% gives 12.5,
		// truncated to 12.
		health = (int) (temp.health + temp.health * (temp.levelUpValue[temp.level] + temp.levelUpValue[temp.level] / 2) / 100f); // x1.5
		attack = (int) (temp.attack + temp.attack * temp.levelUpValue [temp.level] / 100f);
		defense = temp.defense;
		
		meleeResist = temp.meleeResist;
		rangeResist = temp.rangeResist;
		magicResist = temp.magicResist;
		
		// Base defense is clamped to 90 before any bonus; the later steps keep the same cap.
		if (defense > 90) {
			defense = 90;
		}
		
		// Slots 4 to 9 of the hero's nine skills are applied as stat bonuses; each skill's level
		// comes from UserData through SKILL_LEVEL_SEQUENCE.
		for (int i = 4; i <= 9; i++) {
			int skillSequence = PresetDefault.UNIT_SKILL [now] [i - 1];
			int skillLevel = UserData.characterSkillLevel [PresetDefault.SKILL_LEVEL_SEQUENCE [skillSequence]];
			
			// An unlearned skill adds nothing; a learned skill of level n uses buff_value[n - 1].
			if (skillLevel == 0) {
				continue;
			}
			
			PresetSkill skill = PresetUtils.GetUserCharacterSkill (temp.id, i - 1);
			// Buff types above 8 are skipped here, since ResetBuff changes nothing for them.
			if (skill.buff_type > 8) {
				continue;
			}
			
			ResetBuff (skill.buff_type, skill.buff_value[skillLevel - 1]);
		}

		for (int i = 0; i < 5; i++) {
			// Each hero owns five consecutive equipment slots, so slot 2 uses indices 10 to 14;
			// item id 0 means the slot is empty.
			int item = UserData.equippedInventory[i + UnitConstants.xNow * 5];
			int itemLevel = UserData.equippedInventoryContent [i + UnitConstants.xNow * 5];
			PresetEquipment equip = PresetData.equipments [item];
			
			if (item == 0) {
				continue;
			}
			
            float itemLevelUpValue = 0;
			// Item level is clamped to 9 for the levelUpValue lookup; a negative level leaves the
			// level bonus at 0.
			if (itemLevel >= 10) {
                itemLevel = 9;
			}
			if (itemLevel >= 0)
			{
				itemLevelUpValue = equip.levelUpValue[itemLevel] / 100f;
			}
			
			// Each item raises the running total by its percentage, scaled up by the level bonus.
			// Health 130 with item health 10 and levelUpValue 50 gives 15%, so 149.5. Items
			// compound one after another.
			health += health * (equip.health + equip.health * itemLevelUpValue) / 100;
			attack += attack * (equip.attack + equip.attack * itemLevelUpValue) / 100;
			// Defense stays at most 90 and the three resists at most 75 after each item.
			defense = Mathf.Min(defense + defense * (equip.defense + equip.defense * itemLevelUpValue) / 100, 90);
			
			meleeResist = Mathf.Min(meleeResist + meleeResist * (equip.meleeResist + equip.meleeResist * itemLevelUpValue) / 100, 75);
			rangeResist = Mathf.Min(rangeResist + rangeResist * (equip.rangeResist + equip.rangeResist * itemLevelUpValue) / 100, 75);
			magicResist = Mathf.Min(magicResist + magicResist * (equip.magicResist + equip.magicResist * itemLevelUpValue) / 100, 75);
		}
        
        // Level is stored zero-based and shown one-based.
        FindTransform(go1.transform, "TextLevelValue").GetComponent<TextMesh>().text = "Level " + (temp.level + 1);
		
		// Below the top level, the bar width is experience divided by the experience needed for
		// this level: 30 of 120 gives an x-scale of 0.25. At maxLevel - 1 the bar is full.
		if (temp.level < temp.maxLevel - 1) {
			FindTransform (go1.transform, "TextExpValue").GetComponent<TextMesh> ().text = temp.experience + "/" + temp.levelUpExperience [temp.level];
			Transform t = FindTransform (FindTransform (go1.transform, "ExpValue"), "ExpContent");
			t.transform.localScale = new Vector3(int.Parse("" + temp.experience) * 1.0f / temp.levelUpExperience[temp.level], 1.0f, 1.0f);
		}
		else {
			FindTransform (go1.transform, "TextExpValue").GetComponent<TextMesh> ().text = "Level Maxed";
			Transform t = FindTransform (FindTransform (go1.transform, "ExpValue"), "ExpContent");
			t.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		
		FindTransform (go1.transform, "TextHealthValue").GetComponent<TextMesh> ().text = "" + (int)health;
		// Attack and defense are truncated to one decimal, so 12.37 shows as 12.3.
		FindTransform (go1.transform, "TextAttackValue").GetComponent<TextMesh> ().text = "" + (int)(attack * 10) / 10.0f;
		FindTransform (go1.transform, "TextDefenseValue").GetComponent<TextMesh> ().text = "" + (int)(defense * 10) / 10.0f;
		
		// Cooldown and population rows are indexed by level; past the end of the population row,
		// the last entry of each row is used. The cooldown row is assumed to be at least as long
		// as the population row.
		if (temp.level < PresetData.population[temp.id].Length)
		{
			FindTransform (go1.transform, "TextPopulationValue").GetComponent<TextMesh>().text = PresetData.cooldown[temp.id][temp.level] + "Sec ("
				+ PresetData.population[temp.id][temp.level] + ")";
		}
		else
		{
			FindTransform(go1.transform, "TextPopulationValue").GetComponent<TextMesh>().text = (PresetData.cooldown[temp.id][PresetData.cooldown[temp.id].Length-1])
				+ "Sec (" + (PresetData.population[temp.id][PresetData.population[temp.id].Length-1])  + ")";
		}

		// type indexes the display name of the attack kind.
		FindTransform (go1.transform, "TextAttackTypeValue").GetComponent<TextMesh> ().text = "(" + PresetDefault.CHARACTER_TYPE_STRING [temp.type] + ")";
		FindTransform (go1.transform, "TextResistValue").GetComponent<TextMesh> ().text = "Mel " + (int) meleeResist + "% Ran " + (int) rangeResist + "% Mag " + (int) magicResist + "%";
	}
	
	/// <summary>
	/// Applies one passive buff of bv percent to the stat fields. Types 0 and 4 return true without
	/// changing a stat; 1 to 3 raise health, attack or defense; 5 to 7 raise one resist; 8 raises
	/// all three. Defense caps at 90 and resists at 75. Any other type returns false, and the stat
	/// tab ignores the result.
	/// </summary>
	bool ResetBuff(int bt, int bv) {
		if (bt == 0) {
			return true;
		}
		else if (bt == 1) {
			// bv is an int but health is a float, so the division keeps fractions: 137 at 10%
			// gives 150.7.
			health += health * bv / 100;
			return true;
		}
		else if (bt == 2) {
			attack += attack * bv / 100;
			
			return true;
		}
		else if (bt == 3) {
			defense += defense * bv / 100;
			if (defense > 90) {
				defense = 90;
			}
			
			return true;
		}
		else if (bt == 4) {
			return true;
		}
		else if (bt == 5) {
			meleeResist += meleeResist * bv / 100;
			if (meleeResist > 75) {
				meleeResist = 75;
			}
			
			return true;
		}
		else if (bt == 6) {
			rangeResist += rangeResist * bv / 100;
			if (rangeResist > 75) {
				rangeResist = 75;
			}
			
			return true;
		}
		else if (bt == 7) {
			magicResist += magicResist * bv / 100;
			if (magicResist > 75) {
				magicResist = 75;
			}
			
			return true;
		}
		else if (bt == 8) {
			meleeResist += meleeResist * bv / 100;
			rangeResist += rangeResist * bv / 100;
			magicResist += magicResist * bv / 100;
			
			if (meleeResist > 75) {
				meleeResist = 75;
			}
			if (rangeResist > 75) {
				rangeResist = 75;
			}
			if (magicResist > 75) {
				magicResist = 75;
			}
			
			return true;
		}
		
		return false;
	}
	

	void InfoTabDisplay1b () {
		GameObject go1 = FindTransform (statArea.transform, "StatArea2").gameObject;
		
		int now = PresetData.GetHeroIdAt(UnitConstants.xNow);
		// Each of the nine skill slots gets its icon and has BorderActive cleared; an unlearned
		// skill is also covered by BorderUnlock.
		for (int i = 1; i <= 9; i++) {
			int skillSequence = PresetDefault.UNIT_SKILL[now][i - 1];
			
			string fileName = PresetDefault.SKILL_ICON_ID[skillSequence];
			Transform t = FindTransform(go1.transform, "Unit" + i);
			
			FindTransform (t, "BorderActive").gameObject.SetActive(false);
			GameObject content = FindTransform (t, "BorderContent").gameObject;
			content.GetComponent<SpriteRenderer>().sprite = Resources.Load <Sprite> ("Icon Skill/" + fileName);
		
			if (UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[skillSequence]] == 0) {
				FindTransform (t, "BorderUnlock").gameObject.SetActive(true);
			}
			else {
				FindTransform (t, "BorderUnlock").gameObject.SetActive(false);
			}
		}

		FindTransform (go1.transform.parent, "ButtonBuy").gameObject.SetActive(false);
	}
	
	//--------------------------------------------------------------------
	// Tab 2 : Unit
	//--------------------------------------------------------------------
	
	void UnitTabActive () {
		AllTabDeactive ();
		for (int i = 1; i <= 2; i++) {
			FindTransform(unitArea.transform, "UnitArea" + i).gameObject.SetActive(true);
		}
	}
	
	void InfoTabDisplay2a () {
		GameObject go1 = FindTransform (unitArea.transform, "UnitArea1").gameObject;
		
		// History text is indexed by slot, not by hero id.
		FindTransform (go1.transform, "TextArea1").GetComponent<TextMesh> ().text = "" + script.stringHistory[UnitConstants.xNow];
	}
	
	void InfoTabDisplay2b () {
		GameObject go1 = FindTransform (unitArea.transform, "UnitArea2").gameObject;
		
		for (int i = 1; i <= 6; i++) {
		
			Transform t = FindTransform(go1.transform, "Unit" + i);
			
			GameObject content = FindTransform (t, "BorderContent").gameObject;

			// CHARA_HERO_MEMBER lists the hero's units in pairs, and the even entry is the base
			// unit; for example, slot i = 3 reads index 4.
			int temp = PresetDefault.CHARA_HERO_MEMBER[UnitConstants.xNow][(i - 1) * 2];

			if (UserData.characterLock[temp] == 0) {
				FindTransform (t, "BorderUnlock").gameObject.SetActive(true);
			}
			else {
				FindTransform (t, "BorderUnlock").gameObject.SetActive(false);
			}
			
			// If the second unit of the pair is unlocked, its icon replaces the base unit's, while
			// the lock overlay above still follows the base unit.
			if (UserData.characterLock[temp + 1] == 1) {
				temp++;
			}
			content.GetComponent<SpriteRenderer>().sprite = Resources.Load <Sprite> ("Icon Unit/" + PresetDefault.CHARA_ICON_ID[temp]);		
		}
	}
	
	//--------------------------------------------------------------------
	// Tab 3 : Item
	//--------------------------------------------------------------------
	
	void ItemTabActive () {
		AllTabDeactive ();
		for (int i = 1; i <= 2; i++) {
			FindTransform(itemArea.transform, "ItemArea" + i).gameObject.SetActive(true);
		}
		
		// Turns the item tab's controls back on after AllTabDeactive.
		FindTransform (itemArea.transform, "ButtonEquip").gameObject.SetActive (true);
		FindTransform (itemArea.transform, "ButtonCraft").gameObject.SetActive (true);
		FindTransform (itemArea.transform, "ButtonTemp").gameObject.SetActive (true);
		
		FindTransform (itemArea.transform, "ItemTrash").gameObject.SetActive (true);
	}
	
	void InfoTabDisplay3a () {
		GameObject go1 = FindTransform (itemArea.transform, "ItemArea1").gameObject;
		GameObject go2 = FindTransform (itemArea.transform, "ItemArea2").gameObject;
		
		// RETRIEVE ITEM FROM CRAFT
		if (UserData.upgradedInventory[0] != 0) {
			for (int i = 0; i < UserData.mainInventory.Count; i++) {
				if (UserData.mainInventory[i] == 0) {
					UserData.mainInventory[i] = UserData.upgradedInventory[0];
					UserData.mainInventoryContent[i] = UserData.upgradedInventoryContent[0];
					
					UserData.upgradedInventory[0] = 0;
					UserData.upgradedInventoryContent[0] = 0;
					break;
				}
			}
		}
		
		if (UserData.upgradedInventory[1] != 0) {
			for (int i = 0; i < UserData.mainInventory.Count; i++) {
				if (UserData.mainInventory[i] == 0) {
					UserData.mainInventory[i] = UserData.upgradedInventory[1];
					UserData.mainInventoryContent[i] = UserData.upgradedInventoryContent[1];
					
					UserData.upgradedInventory[1] = 0;
					UserData.upgradedInventoryContent[1] = 0;
					break;
				}
			}
		}
		
		
		//-----

		for (int i = 1; i <= 5; i++) {
			// These are the five equipped slots of the selected hero, at xNow * 5 + (i - 1) as in
			// the stat tab; an empty slot hides its border.
			Transform t = FindTransform(FindTransform (go1.transform, "Item" + i).transform, "Border");
			GameObject go = t.gameObject;
			
			int now = UserData.equippedInventory[UnitConstants.xNow * 5 + (i - 1)];
			int nowLevel = UserData.equippedInventoryContent[UnitConstants.xNow * 5 + (i - 1)];
			
			if (now == 0) {
				go.SetActive(false);
			}
			else {
				// The icon sprite is named by item id, and levels above 0 show as "+n".
				FindTransform(go.transform, "BorderContent").GetComponent<SpriteRenderer>().sprite = Resources.Load <Sprite> ("Icon Equipment/" + now);
				
				if (nowLevel > 0) {
					FindTransform(go.transform, "Text").GetComponent<TextMesh>().text = "+" + nowLevel;
				}
				else {
					FindTransform(go.transform, "Text").GetComponent<TextMesh>().text = "";
				}
				
				go.SetActive(true);
			}
		}
		
		for (int i = 1; i <= 16; i++) {
			// The grid reads the first 16 main-inventory entries, so mainInventory needs at least
			// 16.
			Transform t = FindTransform(FindTransform (go2.transform, "Item" + i).transform, "Border");
			GameObject go = t.gameObject;
			
			int now = UserData.mainInventory[i - 1];
			int nowLevel = UserData.mainInventoryContent[i - 1];
			
			if (now == 0) {
				go.SetActive(false);
			}
			else {
				FindTransform(go.transform, "BorderContent").GetComponent<SpriteRenderer>().sprite = Resources.Load <Sprite> ("Icon Equipment/" + now);
				
				if (nowLevel > 0) {
					FindTransform(go.transform, "Text").GetComponent<TextMesh>().text = "+" + nowLevel;
				}
				else {
					FindTransform(go.transform, "Text").GetComponent<TextMesh>().text = "";
				}
				
				go.SetActive(true);
			}
		}
	}
	
	//--------------------------------------------------------------------

	void CheckLockedHero() {
		// Lock state and price use the hero id, while the coming-soon flag below is read by slot
		// index.
		int now = PresetData.GetHeroIdAt (UnitConstants.xNow);
		GameObject go = GameObject.Find ("LockedHero");
		
		if (UserData.characterLock [now] == 0) {
			FindTransform(go.transform, "Text").GetComponent<TextMesh>().text = "Locked";
			FindTransform(go.transform, "Text").gameObject.SetActive(true);
			FindTransform(go.transform, "ButtonBuy").gameObject.SetActive(true);
			
			// A hero in the store list shows a formatted store price for ids 3, 6 and 94, and an
			// empty price for any other id, with the crystal icon hidden. Any other locked hero
			// shows the character's price beside the crystal icon.
			if (ShopListener.StoreHeroes.Contains(now)) {
				string price = "";
				
				if (now == 3) {
					price = "" + StoreWrapper.GetFormattedPrice(5);
				}
				else if (now == 6) {
					price = "" + StoreWrapper.GetFormattedPrice(6);
				}
				else if (now == 94) {
					price = "" + StoreWrapper.GetFormattedPrice(11);
				}
				
				FindTransform(go.transform, "CrystalIcon").gameObject.SetActive(false);
				FindTransform(FindTransform(go.transform, "ButtonBuy"), "TextPrice").GetComponent<TextMesh>().text = "" + price;
				
			}
			else {
                FindTransform(go.transform, "CrystalIcon").gameObject.SetActive(true);
                PresetCharacter temp = LocalData.GetUserCharacter(now);
                FindTransform(FindTransform(go.transform, "ButtonBuy"), "TextPrice").GetComponent<TextMesh>().text = "" + temp.price;
                
			}
		}
		else {
			FindTransform(go.transform, "Text").gameObject.SetActive(false);
			FindTransform(go.transform, "ButtonBuy").gameObject.SetActive(false);
		}
		
		// Runs last, so a coming-soon slot shows its text and hides the buy button whether or not
		// the hero is locked.
		if (PresetDefault.IS_HERO_COMING_SOON [UnitConstants.xNow]) {
			FindTransform(go.transform, "Text").GetComponent<TextMesh>().text = "Coming\nSoon";
			FindTransform(go.transform, "Text").gameObject.SetActive(true);
			FindTransform(go.transform, "ButtonBuy").gameObject.SetActive(false);
		}
	}

	void AllTabDeactive() {
		// Hides the direct children of all three areas; the tab's own activation method then turns
		// its panels back on.
		foreach(Transform t in statArea.transform) {
			t.gameObject.SetActive(false);
		}
		
		foreach(Transform t in unitArea.transform) {
			t.gameObject.SetActive(false);
		}
		
		foreach(Transform t in itemArea.transform) {
			t.gameObject.SetActive(false);
		}
	}
	
	void SetActiveTab() {
		GameObject myParent = transform.parent.gameObject;
		
		for (int i = 1; i <= 3; i++) {
			FindTransform(myParent.transform, "Tab" + i).GetComponent<SpriteRenderer>().enabled = false;
		}
		
		// Own sprite is enabled after the loop, because the loop also disables it; only the
		// clicked tab stays drawn.
		GetComponent<SpriteRenderer>().enabled = true;
	}
	
	/// <summary>
	/// Public entry for other scripts to redraw the item tab, which also pulls finished craft items
	/// into the inventory.
	/// </summary>
	public void RefreshTab3 () {
		InfoTabDisplay3 ();
	}
	
	/// <summary>
	/// Depth-first, pre-order search of parent and all its descendants, inactive ones included.
	/// Returns the first Transform with exactly that name, or null; callers use the result without
	/// a null check.
	/// </summary>
	Transform FindTransform(Transform parent, string name) {
		if (parent.name.Equals(name)) {
			return parent;
		}
		
		foreach(Transform t in parent) {
			Transform result = FindTransform(t, name);
			if (result != null) {
				return result;
			}
		}
		
		return null;
	}
}
