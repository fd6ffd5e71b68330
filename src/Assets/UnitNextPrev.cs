/*
 * Switches the displayed hero when an arrow button is clicked, and redraws the info tabs for the
 * newly selected hero. A click wraps the shared index UnitConstants.xNow within 0–7 and spawns the
 * new hero's prefab and background under HeroList. It then sets isChange, so that Update
 * cross-fades the old hero out and the new one in over several frames; a short timer after the
 * fade destroys the old object. InfoTab redraws whichever of three tabs UnitConstants.tab names,
 * plus the gold and crystal totals, and other code can ask for that redraw by setting the static
 * isRefresh. script.pressedNow refuses further arrow clicks until the fade completes.
 */
using System;
using UnityEngine;

public class UnitNextPrev : MonoBehaviour {
	
	/// <summary>
	/// Scale saved on press and restored on release.
	/// </summary>
	private float x0, y0, z0;

	/// <summary>
	/// Fade progress from 0 to 1, raised by FADE_STEP on each frame that HeroDisplay runs.
	/// </summary>
	private float alpha;
	/// <summary>
	/// isChange marks a fade in progress. isChangeNext is set by HeroDisplay when the fade reaches
	/// full, and Update clears both flags in that same frame.
	/// </summary>
	private bool isChange, isChangeNext;

	/// <summary>
	/// Polled every frame; setting it to true anywhere makes Update call InfoTab once and clear it.
	/// </summary>
	public static bool isRefresh = false;
	
	/// <summary>
	/// With steps of 0.1, a cross-fade takes roughly ten frames.
	/// </summary>
	private const float FADE_STEP = 0.1f;
	/// <summary>
	/// Seconds the faded-out hero is kept after the fade completes, before it is destroyed.
	/// </summary>
	private const float DONE_THRESHOLD = 0.1f;

	/// <summary>
	/// True from the end of a fade until the old hero is destroyed; clicks are refused while it is
	/// set.
	/// </summary>
	private bool isDone;

	/// <summary>
	/// from is the hero being faded out and target the one being faded in; both are found by their
	/// Hero{n} names under HeroList.
	/// </summary>
	private GameObject from, target;
	private GameObject statArea, unitArea, itemArea;
	
	private UnitConstants script;

	/// <summary>
	/// Running stat values for the shown hero, rebuilt by InfoTabDisplay1a and raised in place by
	/// ResetBuff and the equipment loop.
	/// </summary>
	private float health, attack, defense, meleeResist, rangeResist, magicResist;
	private TextMesh goldPointText;
	private TextMesh crystalPointText;
	/// <summary>
	/// Seconds accumulated since isDone was set.
	/// </summary>
	private float timeDone;

	void Start() {
		// isRefresh is static, so it is cleared here in case it was left set before this component
		// started.
		isRefresh = false;
		
		script = GameObject.Find("UnitConstants").GetComponent<UnitConstants>();

		goldPointText = FindTransform(GameObject.Find("CoinValue").transform, "Text").GetComponent<TextMesh>();
		crystalPointText = FindTransform(GameObject.Find("CrystalValue").transform, "Text").GetComponent<TextMesh>();
		statArea = GameObject.Find("StatArea");
		unitArea = GameObject.Find("UnitArea");
		itemArea = GameObject.Find("ItemArea");
	}

	void Update() {
		// The order is: a requested redraw, then the destroy timer for a finished fade, then one
		// fade step.
		if (isRefresh) {
			isRefresh = false;
			InfoTab();
		}		

		if (isDone) {
			timeDone += Time.deltaTime;

			// Once DONE_THRESHOLD seconds have passed, the old hero is destroyed, and timeDone is
			// reset for the next switch.
			if (timeDone >= DONE_THRESHOLD) {
				isDone = false;
				timeDone = 0;

				Destroy(from);
			}
		}

		if (isChange) {
			if (!isChangeNext) {
				HeroDisplay();
			}

			// After HeroDisplay sets isChangeNext, this branch runs in the same frame and releases
			// the shared pressedNow lock, so the arrows respond again.
			if (isChangeNext) {
				isChange = false;
				isChangeNext = false;

				script.pressedNow = false;
			}
		}
	}
	
	/// <summary>
	/// Applies the current alpha to both heroes' skeletons and "bg" sprites, giving the old hero 1
	/// - alpha. For example, at alpha 0.3 the old hero shows at 0.7 and the new one at 0.3. It then
	/// steps alpha.
	/// </summary>
	private void HeroDisplay() {
		from.GetComponent<SkeletonAnimation>().skeleton.A = 1 - alpha;
		FindTransform(from.transform, "bg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1 - alpha);
		
		target.GetComponent<SkeletonAnimation>().skeleton.A = alpha;
		FindTransform(target.transform, "bg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha);
		
		if (alpha < 1) {
			alpha += FADE_STEP;
		} else {
			from.GetComponent<SkeletonAnimation>().skeleton.A = 0;
			FindTransform(from.transform, "bg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
			
			target.GetComponent<SkeletonAnimation>().skeleton.A = 1;
			FindTransform(target.transform, "bg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

			isDone = true;
			from.GetComponent<SkeletonAnimation>().state.ClearTracks();
			
			isChangeNext = true;
			alpha = 0;
		}
	}
	
	private void OnMouseDown() {
		// Shrinks x and y to 90% as press feedback; z is left unchanged.
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		transform.localScale = new Vector3(x0*0.9f, y0*0.9f, z0); 
	}
	
	private void OnMouseUp() {
		transform.localScale = new Vector3(x0, y0, z0); 
	}
	
	private void OnMouseUpAsButton() {
		// Clicks are ignored while nowTutorial is below 44, while pressedNow is held, or while a
		// fade or a pending destroy is running.
		if (TutorialScript.nowTutorial < 44 || script.pressedNow || isChange || isDone) {
			return ;
		}
		
		// This lock is released by Update once the fade finishes.
		script.pressedNow = true;

		GameObject hero = GameObject.Find("HeroList");
		// The children named Hero1..Hero8 match xNow 0..7, and from is captured before the index
		// changes.
		from = FindTransform(hero.transform, "Hero" + (UnitConstants.xNow + 1)).gameObject;

		// The name of this button's GameObject picks the direction. The index wraps, so 7 goes to
		// 0 on next and 0 goes to 7 on previous.
		if (name == "ArrowNext") {
			UnitConstants.xNow += 1;

			if (UnitConstants.xNow > 7) {
				UnitConstants.xNow = 0;
			}
		} else if (name == "ArrowPrev") {
			UnitConstants.xNow -= 1;

			if (UnitConstants.xNow < 0) {
				UnitConstants.xNow = 7;
			}
		}

		// The prefab is chosen through the hero id at the new index. It is placed 0.02 in front of
		// HeroList on z, scaled to 2, and loops "standby1" on track 0.
		GameObject prefab = Instantiate(Resources.Load<GameObject>("Prefab Character/" + PresetDefault.CHARA_PREFABS_ID[PresetData.GetHeroIdAt(UnitConstants.xNow)]), new Vector3(hero.transform.position.x, hero.transform.position.y, hero.transform.position.z - 0.02f), Quaternion.identity) as GameObject;
		prefab.transform.localScale = new Vector3(2, 2, 2);
		prefab.transform.parent = hero.transform;
		prefab.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "standby1", true);

		// Removes every child the prefab came with. The count is read before bg is attached, so bg
		// is not removed.
		for (int i = 0, imax = prefab.transform.childCount; i < imax; i += 1) {
			Destroy(prefab.transform.GetChild(i).gameObject);
		}

		// The instance is renamed to the Hero{n} pattern so that the lookup below, and the from
		// lookup on the next click, can find it.
		prefab.name = "Hero" + (UnitConstants.xNow + 1);

		// The background sits 4 units above HeroList, at a z between HeroList and the hero, and is
		// parented to the new hero so it moves and fades with it.
		GameObject prefabBg = Instantiate(Resources.Load<GameObject>("Image BgHero/" + UnitConstants.HeroBGPrefab[UnitConstants.xNow]), new Vector3(hero.transform.position.x, hero.transform.position.y + 4, hero.transform.position.z - 0.01f), Quaternion.identity) as GameObject;
		prefabBg.transform.parent = prefab.transform;
		prefabBg.name = "bg";

		target = FindTransform(hero.transform, "Hero" + (UnitConstants.xNow + 1)).gameObject;

		isChange = true;
		
		InfoTab();
		// The new hero starts fully transparent so that it does not flash at full opacity before
		// the first fade step.
		target.GetComponent<SkeletonAnimation>().skeleton.A = 0;
		FindTransform(target.transform, "bg").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		
		GameObject.Find("HeroName").GetComponent<TextMesh>().text = "" + PresetDefault.CHARACTER_NAME_STRING[PresetData.GetHeroIdAt(UnitConstants.xNow)];
		
		// Updates the locked or buy overlay for the newly shown hero.
		CheckLockedHero();
	}

	private void InfoTab() {
		// Only the tab named by UnitConstants.tab is redrawn. Any other value draws no tab but
		// still refreshes the currency totals.
		if (UnitConstants.tab == 1) {
			InfoTabDisplay1();
		} else if (UnitConstants.tab == 2) {
			InfoTabDisplay2();
		} else if (UnitConstants.tab == 3) {
			InfoTabDisplay3();
		}

		goldPointText.text = "" + UserData.goldPoint;
		crystalPointText.text = "" + UserData.crystalPoint;
	}

	/// <summary>
	/// Depth-first, pre-order search that includes parent itself. It returns the first exact name
	/// match, or null when nothing matches.
	/// </summary>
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

	void InfoTabDisplay1() {
		// Shows the stat panes, then fills the numeric stats and the skill icons.
		UnitConstants.tab = 1;

		UnitConstants.tab1 = 1;
		StatTabActive();
		InfoTabDisplay1a();
		InfoTabDisplay1b();
	}
	
	void InfoTabDisplay2() {
		UnitConstants.tab = 2;
		
		UnitConstants.tab2 = 1;
		UnitTabActive();
		InfoTabDisplay2a();
		InfoTabDisplay2b();
	}
	
	void InfoTabDisplay3() {
		UnitConstants.tab = 3;

		UnitConstants.tab3 = 1;
		ItemTabActive();
		InfoTabDisplay3a();
	}
	
	void StatTabActive() {
		AllTabDeactive();
		// Shows StatArea1 and StatArea2 after AllTabDeactive has hidden everything.
		for (int i = 1; i <= 2; i+=1) {
			FindTransform(statArea.transform, "StatArea" + i).gameObject.SetActive(true);
		}
	}

	void InfoTabDisplay1a() {
		// Builds the shown stats in order: base values plus the level-up bonus, then skill buffs,
		// then equipment. It then writes the text fields.
		GameObject p = FindTransform(FindTransform(statArea.transform, "StatArea1"), "Value").gameObject;

		int heroId = PresetData.GetHeroIdAt(UnitConstants.xNow);
		PresetCharacter c = LocalData.GetUserCharacter(heroId);

		// Health gets one and a half times the level bonus percent, and attack gets it once. For
		// example, health 100 with levelUpValue 20 gives 100 + 100*(20+10)/100 = 130, and attack
		// 50 gives 60. Both are truncated to whole numbers.
		health = (int)(c.health + c.health * (c.levelUpValue[c.level] + c.levelUpValue[c.level]/2) / 100f);
		attack = (int)(c.attack + c.attack * c.levelUpValue[c.level] / 100f);
		defense = c.defense;
		meleeResist = c.meleeResist;
		rangeResist = c.rangeResist;
		magicResist = c.magicResist;

		// Defense is capped at 90 here, and ResetBuff keeps the same cap.
		if (defense > 90) {
			defense = 90;
		}

		// Skill slots 4–9 (array indexes 3–8) are checked. Unlearned skills, which have level 0,
		// are skipped, as are buff types above 8. The value used is buff_value[skillLevel-1].
		for (int i = 4; i <= 9; i += 1) {
			int skillId = PresetDefault.UNIT_SKILL[heroId][i-1];
			int skillLevel = UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[skillId]];

			if (skillLevel == 0) {
				continue ;
			}

			PresetSkill d = PresetUtils.GetUserCharacterSkill(c.id, i-1);
			
			if (d.buff_type > 8) {
				continue ;
			}
			
			ResetBuff(d.buff_type, d.buff_value[skillLevel-1]);
		}

		// EQUIPMENTS

		for (int i = 0; i < 5; i+=1) {
			// Each hero owns five equipment entries in flat arrays; for example, hero index 2 uses
			// entries 10–14. An entry of 0 means an empty slot.
			int e = UserData.equippedInventory[i + UnitConstants.xNow * 5];
			int el = UserData.equippedInventoryContent[i + UnitConstants.xNow * 5];
			
			PresetEquipment equipment = PresetData.equipments[e];
			
			if (e == 0) {
				continue ;
			}
			
			// The enhancement level is capped at 9. m adds levelUpValue[el] percent onto each of
			// the item's percentages. For example, item attack 10 with levelUpValue 50 gives m
			// 0.5, so attack grows by 15%. Each item compounds on the running total.
			if (el > 9) {
				el = 9;
			}

			float m = 0;
			
			if (el > 0) {
				m = equipment.levelUpValue[el] / 100f;
			}
			
			health += (health * (equipment.health + equipment.health * m) / 100);
			attack += (attack * (equipment.attack + equipment.attack * m) / 100);
			defense += (defense * (equipment.defense + equipment.defense * m) / 100);
			meleeResist += (meleeResist * (equipment.meleeResist + equipment.meleeResist * m) / 100);
			rangeResist += (rangeResist * (equipment.rangeResist + equipment.rangeResist * m) / 100);
			magicResist += (magicResist * (equipment.magicResist + equipment.magicResist * m) / 100);			
		}

		// The level is stored 0-based and shown 1-based.
		FindTransform(p.transform, "TextLevelValue").GetComponent<TextMesh>().text = "Level " + (c.level + 1);
		
		if (c.level < c.maxLevel - 1) {
			// The bar width is experience over the current level's requirement; for example,
			// 30/120 gives 0.25. A ratio above 1 is shown as 0.9.
			float expRatio = int.Parse("" + c.experience) * 1f / c.levelUpExperience[c.level];
			
			if (expRatio > 1) {
				expRatio = 0.9f;
			}

			FindTransform(p.transform, "TextExpValue").GetComponent<TextMesh>().text = "" + c.experience + "/" + c.levelUpExperience[c.level];

			FindTransform(FindTransform(p.transform, "ExpValue"), "ExpContent").transform.localScale = new Vector3(expRatio, 1, 1);
		} else {
			// At the maximum level the bar is drawn full.
			FindTransform(p.transform, "TextExpValue").GetComponent<TextMesh>().text = "Level Maxed";
			FindTransform(FindTransform(p.transform, "ExpValue"), "ExpContent").transform.localScale = new Vector3(1, 1, 1);
		}

		FindTransform(p.transform, "TextHealthValue").GetComponent<TextMesh>().text = "" + (int) health;
		// Truncated to one decimal: 12.37 becomes 123, then 12.3.
		FindTransform(p.transform, "TextAttackValue").GetComponent<TextMesh>().text = "" + ((int) (attack*10) / 10f);
		FindTransform(p.transform, "TextDefenseValue").GetComponent<TextMesh>().text = "" + ((int) (defense*10) / 10f);

		// Cooldown and population are read by level. When the level is past the population table,
		// the last entry of each table is shown instead.
		if (c.level < PresetData.population[c.id].Length) {
			FindTransform(p.transform, "TextPopulationValue").GetComponent<TextMesh>().text = PresetData.cooldown[c.id][c.level] + "Sec (" + PresetData.population[c.id][c.level] + ")";
		} else {
			FindTransform(p.transform, "TextPopulationValue").GetComponent<TextMesh>().text = PresetData.cooldown[c.id][PresetData.cooldown[c.id].Length-1] + "Sec (" + PresetData.population[c.id][PresetData.population[c.id].Length-1] + ")";
		}

		FindTransform(p.transform, "TextAttackTypeValue").GetComponent<TextMesh>().text = "(" + PresetDefault.CHARACTER_TYPE_STRING[c.type] + ")";

		FindTransform(p.transform, "TextResistValue").GetComponent<TextMesh>().text = "Mel " + (int) meleeResist + "% Ran " + (int) rangeResist + "% Mag " + (int) magicResist + "%";
	}

	/// <summary>
	/// Raises the running stat for buff type bt by bv percent: 1 health, 2 attack, 3 defense
	/// (capped at 90), 5, 6 and 7 a single resist, and 8 all three resists (each capped at 75).
	/// Types 0 and 4 change nothing. It returns true for types 0–8 and false otherwise. For
	/// example, rangeResist 60 with bv 40 becomes 84, then is capped to 75.
	/// </summary>
	bool ResetBuff(int bt, int bv) {
		if (bt == 0) {
			return true;
		}
		
		if (bt == 1) {
			health += (health * bv / 100);
			return true;
		}
		
		if (bt == 2) {
			attack += (attack * bv / 100);
			return true;
		}
		
		if (bt == 3) {
			defense += (defense * bv / 100);
			
			if (defense > 90) {
				defense = 90;
			}
			return true;
		}
		
		if (bt == 4) {
			return true;
		}
		
		if (bt == 5) {
			meleeResist += (meleeResist * bv / 100);
			
			if (meleeResist > 75) {
				meleeResist = 75;
			}
			return true;
		}
		
		if (bt == 6) {
			rangeResist += (rangeResist * bv / 100);
			
			if (rangeResist > 75) {
				rangeResist = 75;
			}
			return true;
		}
		
		if (bt == 7) {
			magicResist += (magicResist * bv / 100);
			
			if (magicResist > 75) {
				magicResist = 75;
			}
			return true;
		}
		
		if (bt == 8) {
			meleeResist += (meleeResist * bv / 100);
			rangeResist += (rangeResist * bv / 100);
			magicResist += (magicResist * bv / 100);
			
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

	void InfoTabDisplay1b() {
		// Fills the nine skill icons for the hero and clears every selection border. BorderUnlock
		// is shown over skills at level 0. ButtonBuy stays hidden until UnitSkillInfo selects a
		// skill and shows it again.
		GameObject p = FindTransform(statArea.transform, "StatArea2").gameObject;
		
		int heroId = PresetData.GetHeroIdAt(UnitConstants.xNow);

		for (int i = 1; i <= 9; i+=1) {
			int x = PresetDefault.UNIT_SKILL[heroId][i-1];
			string y = PresetDefault.SKILL_ICON_ID[x];

			Transform t = FindTransform(p.transform, "Unit" + i);

			FindTransform(t, "BorderActive").gameObject.SetActive(false);
			GameObject b = FindTransform(t, "BorderContent").gameObject;
			b.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Skill/" + y);

			if (UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[x]] == 0) {			
				FindTransform(t, "BorderUnlock").gameObject.SetActive(true);
			} else {
				FindTransform(t, "BorderUnlock").gameObject.SetActive(false);
			}
		}
		
		FindTransform(p.transform.parent, "ButtonBuy").gameObject.SetActive(false);
	}

	void UnitTabActive() {
		AllTabDeactive();
		// Shows UnitArea1 and UnitArea2 after every pane is hidden.
		for (int i = 1; i <= 2; i+=1) {
			FindTransform(unitArea.transform, "UnitArea" + i).gameObject.SetActive(true);
		}
	}

	void InfoTabDisplay2a() {
		GameObject p = FindTransform(unitArea.transform, "UnitArea1").gameObject;
		// The text is indexed by display slot xNow, not by hero id.
		FindTransform(p.transform, "TextArea1").GetComponent<TextMesh>().text = "" + script.stringHistory[UnitConstants.xNow];
	}
	
	void InfoTabDisplay2b() {
		GameObject p = FindTransform(unitArea.transform, "UnitArea2").gameObject;

		for (int i = 1; i <= 6; i+=1) {
			Transform t = FindTransform(p.transform, "Unit" + i);

			GameObject BorderContent = FindTransform(t, "BorderContent").gameObject;
			
			// Each hero's CHARA_HERO_MEMBER row holds pairs, and only the even entries 0, 2 … 10
			// are read as slot ids.
			int insideId = PresetDefault.CHARA_HERO_MEMBER[UnitConstants.xNow][(i-1)*2];

			// BorderUnlock is shown when the slot's id has characterLock 0. The icon switches to
			// id + 1 when that entry's lock value is above 0.
			if (UserData.characterLock[insideId] == 0) {
				FindTransform(t, "BorderUnlock").gameObject.SetActive(true);
			} else {
				FindTransform(t, "BorderUnlock").gameObject.SetActive(false);
			}

			if (UserData.characterLock[insideId + 1] > 0) {
				insideId += 1;
			}

			BorderContent.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Unit/" + PresetDefault.CHARA_ICON_ID[insideId]);
		}
	}

	void ItemTabActive() {
		AllTabDeactive();
		for (int i = 1; i <= 2; i+=1) {
			FindTransform(itemArea.transform, "ItemArea" + i).gameObject.SetActive(true);
		}
		
		// The four item buttons are re-shown explicitly after AllTabDeactive.
		FindTransform(itemArea.transform, "ButtonEquip").gameObject.SetActive(true);
		FindTransform(itemArea.transform, "ButtonCraft").gameObject.SetActive(true);
		FindTransform(itemArea.transform, "ButtonTemp").gameObject.SetActive(true);
		FindTransform(itemArea.transform, "ItemTrash").gameObject.SetActive(true);
	}

	void InfoTabDisplay3a() {
		GameObject p = FindTransform(itemArea.transform, "ItemArea1").gameObject;
		GameObject q = FindTransform(itemArea.transform, "ItemArea2").gameObject;
		
		// The first five slots show the current hero's equipped items, using the same flat layout
		// as the stat tab. Item id 0 hides the border; otherwise the icon is loaded by id, with
		// "+level" when the level is above 0.
		for (int i = 1; i <= 5; i+=1) {
			GameObject b = FindTransform(FindTransform(p.transform, "Item" + i).transform, "Border").gameObject;
			int x = UserData.equippedInventory[UnitConstants.xNow * 5 + i - 1];
			int y = UserData.equippedInventoryContent[UnitConstants.xNow * 5 + i - 1];

			if (x == 0) {
				b.SetActive(false);
			} else {
				FindTransform(b.transform, "BorderContent").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Equipment/" + x);

				if (y > 0) {
					FindTransform(b.transform, "Text").GetComponent<TextMesh>().text = "+" + y;
				} else {
					FindTransform(b.transform, "Text").GetComponent<TextMesh>().text = "";
				}

				b.SetActive(true);
			}
		} for (int i = 1; i <= 16; i+=1) {
			GameObject b = FindTransform(FindTransform(q.transform, "Item" + i).transform, "Border").gameObject;
			int x = UserData.mainInventory[i-1];
			int y = UserData.mainInventoryContent[i-1];

			if (x == 0) {
				b.SetActive(false);
			} else {
				FindTransform(b.transform, "BorderContent").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Equipment/" + x);
				
				if (y > 0) {
					FindTransform(b.transform, "Text").GetComponent<TextMesh>().text = "+" + y;
				} else {
					FindTransform(b.transform, "Text").GetComponent<TextMesh>().text = "";
				}
				
				b.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Hides only the direct children of the three areas, so each *TabActive method starts from an
	/// all-hidden state.
	/// </summary>
	void AllTabDeactive() {
		foreach (Transform child in statArea.transform) {
			child.gameObject.SetActive(false);
		}
		foreach (Transform child in unitArea.transform) {
			child.gameObject.SetActive(false);
		}
		foreach (Transform child in itemArea.transform) {
			child.gameObject.SetActive(false);
		}
	}

	

	void CheckLockedHero() {
		// When characterLock for the hero id is 0, the Locked text and the buy button are shown.
		// Three listed hero ids show a StoreWrapper formatted price by product index, with
		// CrystalIcon hidden. Other heroes show the character's price next to CrystalIcon.
		// Unlocked heroes hide both.
		int heroId = PresetData.GetHeroIdAt(UnitConstants.xNow);
		GameObject p = GameObject.Find("LockedHero");

		if (UserData.characterLock[heroId] == 0) {
			var btn = FindTransform(p.transform, "ButtonBuy");
			FindTransform(p.transform, "Text").gameObject.GetComponent<TextMesh>().text = "Locked";
			FindTransform(p.transform, "Text").gameObject.SetActive(true);
			btn.gameObject.SetActive(true);
			
			if (heroId == 3 || heroId == 6 || heroId == 94) {
				String strPrice = "";

				if (heroId == 3) {
					strPrice = "" + StoreWrapper.GetFormattedPrice(5);
				} else if (heroId == 6) {
					strPrice = "" + StoreWrapper.GetFormattedPrice(6);
				} else if (heroId == 94) {
					strPrice = "" + StoreWrapper.GetFormattedPrice(11);
				}
				
				FindTransform(btn, "CrystalIcon").gameObject.SetActive(false);
				FindTransform(btn, "TextPrice").gameObject.SetActive(true);
				FindTransform(btn, "TextPrice").gameObject.GetComponent<TextMesh>().text = "" + strPrice;
			} else {
				FindTransform(btn, "CrystalIcon").gameObject.SetActive(true);
				FindTransform(btn, "TextPrice").gameObject.SetActive(true);
				PresetCharacter unit = LocalData.GetUserCharacter(heroId);
				FindTransform(btn, "TextPrice").gameObject.GetComponent<TextMesh>().text = "" + unit.price;
			}			
		} else {
			FindTransform(p.transform, "Text").gameObject.SetActive(false);
			FindTransform(p.transform, "ButtonBuy").gameObject.SetActive(false);
		}
		
		// Runs last, so it overrides either branch. It is keyed by display slot xNow, not by hero
		// id.
		if (PresetDefault.IS_HERO_COMING_SOON[UnitConstants.xNow]) {
			FindTransform(p.transform, "Text").GetComponent<TextMesh>().text = "Coming\nSoon";
			FindTransform(p.transform, "Text").gameObject.SetActive(true);
			FindTransform(p.transform, "ButtonBuy").gameObject.SetActive(false);
		}
	}
}
