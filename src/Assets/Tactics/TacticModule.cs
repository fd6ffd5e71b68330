/*
 * Drives the formation screen. It shows one hero and six units for the preset at indexNow, the
 * selected unit's stats, and nine formation slots (three hero, six unit) held as TacticTactics
 * values. Start gathers the scene objects into lists, loads saved slots from
 * UserData.characterFormation, then sets units, icons, info and crosses in that order, because
 * each step reads values written earlier. Save writes the slots back into characterFormation;
 * OnClose and the save button then persist it through LocalData. Other scripts reach this
 * component through the "_Module" object.
 */
using UnityEngine;
using System.Collections.Generic;

public class TacticModule : MonoBehaviour {
	#region list object
	/// <summary>
	/// tacticsHero and tacticsUnit hold the formation slots; unitsHero and unitsUnit hold the
	/// roster entries for the current preset. Their order is fixed by InsertTacticsUnitsList.
	/// </summary>
	private List<GameObject> tacticsHero = new List<GameObject>();
	private List<GameObject> tacticsUnit = new List<GameObject>();
	private List<GameObject> unitsHero = new List<GameObject>();
	private List<GameObject> unitsUnit = new List<GameObject>();
	#endregion
	public int indexNow;
	/// <summary>
	/// Seven ids: the hero at 0, then the six units at 1 to 6, in the order ChangeIcon and
	/// ChangeCross read them.
	/// </summary>
	public List<int> units;

	#region stat unit
	/// <summary>
	/// Working totals that ChangeInfo rebuilds from scratch on each call before displaying them.
	/// </summary>
	private float healthPoint;
	private float attackPoint;
	private float defensePoint;
	#endregion

	void Start () {
		TutorialScript script = GameObject.Find("Tutorial").GetComponent<TutorialScript>();
		// At tutorial step 6 every formation slot is cleared before loading, so Load shows an
		// empty formation.
		if (TutorialScript.nowTutorial == 6) {
			for(int i=0;i<UserData.characterFormation.Count;i++){
				UserData.characterFormation[i] = 0;
			}
			script.Show();
		}
		// The object lists must be filled first, because Load and ChangeCross iterate them.
		InsertTacticsUnitsList();
		Load ();
		SetUnits (indexNow);
		ChangeIcon();
		ChangeInfo();
		ChangeCross ();
		TrackMgr.Track("Page","Formation","View",1);
	}

	void Update(){
		if(Input.GetKeyUp(KeyCode.Escape)){
			OnClose();
		}
	}

	public void OnClose(){
		// Closing is ignored before tutorial step 10, and exactly 10 advances it to 11.
		if(TutorialScript.nowTutorial>=10){
			if(TutorialScript.nowTutorial==10)TutorialScript.nowTutorial++;
			// If no hero slot is filled, the slots are still saved, and then slot 0 is forced to 1
			// so the saved formation has a hero.
			if(tacticsHero[0].GetComponent<TacticTactics>().objectValue==0 &&
				tacticsHero[1].GetComponent<TacticTactics>().objectValue==0 &&
				tacticsHero[2].GetComponent<TacticTactics>().objectValue==0){
					Save();
					UserData.characterFormation[0] = 1;
			}else{
				GameObject.Find("_Module").GetComponent<TacticModule>().Save();
			}
			// The formation is persisted before the scene change, and fromMap picks MapLevel or
			// MapPlay as the next scene.
			LocalData.UpdateUserCharacterFormation(UserData.characterFormation);
			if(GameData.fromMap==false){
				GameObject.Find("Loading").GetComponent<LoadingAtlas>().StartClose("MapPlay");
			}else{
				GameObject.Find("Loading").GetComponent<LoadingAtlas>().StartClose("MapLevel");
			}
			GameData.fromMap = false;
		}
	}

	public void SetUnits(int index){
		units= new List<int>();
		// Slot 0 is the preset's hero id.
		int m = PresetData.GetHeroIdAt(index);
		units.Add(m);	
		for(int i=1;i<=6;i++){
			// The six units come from the even positions 0, 2, 4, 6, 8 and 10 of the preset row.
			// When the id just above a member is unlocked, that next id is used instead, so i = 3
			// reads position 4.
			int n = PresetDefault.CHARA_HERO_MEMBER[index][((i-1)*2)];
			if(UserData.characterLock[n+1]==1){
				n+=1;
			}
			units.Add(n);	
		}
	}

	public void ChangeIcon(){
		FindTransform(GameObject.Find("Hero").transform,"BorderContent").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Unit/"+PresetDefault.CHARA_ICON_ID[units[0]]);
		// objectValue on the roster objects is what ChangeCross compares against the slot values.
		GameObject.Find("Hero").GetComponent<TacticUnits>().objectValue = units[0];
		//unit
		for(int i=1;i<=6;i++){
			FindTransform(GameObject.Find("Unit"+i).transform,"BorderContent").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Unit/"+PresetDefault.CHARA_ICON_ID[units[i]]);
			GameObject.Find("Unit"+i).GetComponent<TacticUnits>().objectValue = units[i];
		}
	}

	public void ChangeInfo(){
		// With no argument, the stats shown are the hero's.
		ChangeInfo (units [0]);
	}

	public void ChangeInfo(int unitId){
		PresetCharacter unit = LocalData.GetUserCharacter(unitId);
		// Health adds one and a half times the level percentage. For example, base 200 with a
		// level value of 20 gives 20 + 10 = 30%, so 260. Attack adds the plain percentage, and
		// defense starts from its base value capped at 90.
		healthPoint = unit.health+((unit.health*(unit.levelUpValue[unit.level]+(unit.levelUpValue[unit.level]/2)))/100f);
		attackPoint = unit.attack+( (unit.attack*unit.levelUpValue[unit.level]) /100f);
		defensePoint = unit.defense;
		if(defensePoint>90)defensePoint=90;
		if(PresetData.IsHero(unit.id)){
			int idSequence = PresetData.GetHeroSequenceFromId(unitId);
			//buff
			for(int i=4;i<=9;i++){
				PresetSkill skill = PresetUtils.GetUserCharacterSkill(unitId,i-1);
				int sk = UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[skill.id]];
				if(sk==0)continue;
				if(skill.buff_type>8)continue;
				ResetBuff(skill.buff_type,skill.buff_value[sk-1]);
			}
			//equip
			for(int i=0;i<(5);i++){
				// Each hero has five equipment slots starting at 5 × its sequence number, so
				// sequence 2 reads slots 10 to 14. An item id of 0 means the slot is empty.
				int ind = UserData.equippedInventory[(i+(5*idSequence))];
				int ic = UserData.equippedInventoryContent[(i+(5*idSequence))];
				if(ind==0)continue;
				PresetEquipment eq = PresetData.equipments[ind];
				float la = 0;
				// The item level is capped at 9. A negative level leaves the bonus factor la at 0.
				if(ic>=10){
					ic = 9;
				}
				if(ic>=0){
					la = (float)eq.levelUpValue[ic]/100;
				}

				// Bonuses compound on the running totals. For example, a 10% item with la 0.5 adds
				// 15% of the current value, and defense is capped at 90 again after each item.
				healthPoint += healthPoint*(eq.health + eq.health*la)/100;
				attackPoint += attackPoint*(eq.attack + eq.attack*la)/100;
				defensePoint += defensePoint*(eq.defense + eq.defense*la)/100;
				if(defensePoint>90)defensePoint=90;

			}
		}

		// Stats above were already computed with the unclamped level. This clamp then changes the
		// returned unit's level and experience before they are displayed.
		if (unit.level >= unit.maxLevel) {
			unit.level = unit.maxLevel-1;
			unit.experience = unit.levelUpExperience[unit.level];
		}
		if(PresetData.IsHero(unit.id)){
			GameObject.Find("TextHero").GetComponent<TextMesh>().text = ""+PresetDefault.CHARACTER_NAME_STRING[unit.id];
		}
		GameObject.Find("TextInfoLevel").GetComponent<TextMesh>().text = "Lv. "+(unit.level+1);
		GameObject.Find("TextInfoName").GetComponent<TextMesh>().text = ""+PresetDefault.CHARACTER_NAME_STRING[unit.id];
		GameObject.Find("TextInfoHealth").GetComponent<TextMesh>().text = ""+(int)healthPoint;
		// Truncates to one decimal, so 12.37 becomes 123 and then 12.3.
		GameObject.Find("TextInfoAttack").GetComponent<TextMesh>().text = ""+((int)(attackPoint*10)/10f);
		GameObject.Find("TextInfoDefense").GetComponent<TextMesh>().text = ""+((int)(defensePoint*10)/10f);
		GameObject.Find("TextInfoPopulation").GetComponent<TextMesh>().text = ""+PresetData.population[unit.id][unit.level];
		GameObject.Find("TextInfoCooldown").GetComponent<TextMesh>().text = ""+PresetData.cooldown[unit.id][unit.level]+" s";
	}
	
	/// <summary>
	/// Applies one buff as a percentage of the running total. Types 0 and 4 leave the stats
	/// unchanged but return true, types 1 to 3 raise health, attack or defense (defense still
	/// capped at 90), and any other type returns false.
	/// </summary>
	private bool ResetBuff(int bt,int bv){
		if(bt==0) return true;//none
		
		if(bt==1){
			//buff hp
			healthPoint += healthPoint*bv/100;
			return true;
		}if(bt==2){
			//buff attack
			attackPoint += attackPoint*bv/100;
			return true;
		}if(bt==3){
			//buff def
			defensePoint += defensePoint*bv/100;
			if(defensePoint>90)defensePoint=90;
			return true;
		}if(bt==4){
			//buff melee range
			return true;//unsupported
		}
		return false;
	}

	public void ChangeCross(){		
		// All roster crosses are cleared first, then set again by the two passes below.
		foreach(GameObject i in unitsHero){
			FindTransform(i.transform,"Cross").gameObject.SetActive(false);
		}
		foreach(GameObject i in unitsUnit){
			FindTransform(i.transform,"Cross").gameObject.SetActive(false);
		}
		// First pass crosses every roster entry whose id is already placed in a slot of the same
		// kind; empty slots, with value 0, are skipped.
		foreach(GameObject i in tacticsHero){
			if(i.GetComponent<TacticTactics>().objectValue==0)continue;
			foreach(GameObject j in unitsHero){
				if(i.GetComponent<TacticTactics>().objectValue==j.GetComponent<TacticUnits>().objectValue){
					FindTransform(j.transform,"Cross").gameObject.SetActive(true);
				}
			}
		}
		foreach(GameObject i in tacticsUnit){
			if(i.GetComponent<TacticTactics>().objectValue==0)continue;
			foreach(GameObject j in unitsUnit){
				if(i.GetComponent<TacticTactics>().objectValue==j.GetComponent<TacticUnits>().objectValue){
					FindTransform(j.transform,"Cross").gameObject.SetActive(true);
				}
			}
		}

		// Second pass crosses locked entries. p walks units in step with the lists: 0 is the
		// single hero, and 1 to 6 are the units.
		int p = 0;
		foreach(GameObject i in unitsHero){
			if(UserData.characterLock[units[p]]==0) {
				FindTransform(i.transform,"Cross").gameObject.SetActive(true);
			}
			p += 1;
		}
		foreach(GameObject i in unitsUnit){
			int m = 0;
			// For an upgraded unit, the lock checked is that of the id one below it, which matches
			// SetUnits moving up by one.
			if(PresetData.IsUpgradedUnit(units[p])==false){
				m = units[p];
			}else{
				m = units[p]-1;
			}
			if(UserData.characterLock[m]==0){
				FindTransform(i.transform,"Cross").gameObject.SetActive(true);
			}
			p += 1;
		}
	}

	#region Button
	public void ResetAll(){
		// Hero slot crosses are hidden, while unit slot crosses are shown. ChangeCross then only
		// refreshes the roster crosses.
		foreach(GameObject i in tacticsHero){
			i.GetComponent<TacticTactics>().objectValue = 0;
			FindTransform(i.transform,"ButtonBorder").gameObject.SetActive(false);
			FindTransform(i.transform,"Cross").gameObject.SetActive(false);
		}
		foreach(GameObject i in tacticsUnit){
			i.GetComponent<TacticTactics>().objectValue = 0;
			FindTransform(i.transform,"ButtonBorder").gameObject.SetActive(false);
			FindTransform(i.transform,"Cross").gameObject.SetActive(true);
		}
		ChangeCross();
	}

	/// <summary>
	/// Formation layout is three rows of hero then two units. Hero slots go to indices 0, 3 and 6,
	/// and unit slots 0 to 5 fill 1, 2, 4, 5, 7 and 8.
	/// </summary>
	public void Save(){
		UserData.characterFormation[0] = tacticsHero[0].GetComponent<TacticTactics>().objectValue;
		UserData.characterFormation[1] = tacticsUnit[0].GetComponent<TacticTactics>().objectValue;
		UserData.characterFormation[2] = tacticsUnit[1].GetComponent<TacticTactics>().objectValue;
		UserData.characterFormation[3] = tacticsHero[1].GetComponent<TacticTactics>().objectValue;
		UserData.characterFormation[4] = tacticsUnit[2].GetComponent<TacticTactics>().objectValue;
		UserData.characterFormation[5] = tacticsUnit[3].GetComponent<TacticTactics>().objectValue;
		UserData.characterFormation[6] = tacticsHero[2].GetComponent<TacticTactics>().objectValue;
		UserData.characterFormation[7] = tacticsUnit[4].GetComponent<TacticTactics>().objectValue;
		UserData.characterFormation[8] = tacticsUnit[5].GetComponent<TacticTactics>().objectValue;

	}
	#endregion

	#region load characterFormationFromUserData
	public void Load(){
		int i0  = 0;
		// Hero slots are read from indices 0, 3 and 6, the i0 += 3 steps below.
		foreach(GameObject i in tacticsHero){
			if(UserData.characterFormation[i0]!=0){
				i.GetComponent<TacticTactics>().objectValue = UserData.characterFormation[i0];
				GameObject borderButton = FindTransform(i.transform,"ButtonBorder").gameObject;
				borderButton.SetActive(true);
				FindTransform(borderButton.transform,"BorderContent").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Unit/"+PresetDefault.CHARA_ICON_ID[i.GetComponent<TacticTactics>().objectValue]);
				
				int m = 0;
				// The hero's name picks its pair of unit slots: Hero1 gets 0–1, Hero2 gets 2–3 and
				// Hero3 gets 4–5. Each pair is emptied with its cross and border hidden.
				if(i.name.Contains("Hero1")){
					m = 0;
				}else if(i.name.Contains("Hero2")){
					m = 2;
				}else if(i.name.Contains("Hero3")){
					m = 4;
				}
				for(int j=0;j<2;j++){
					FindTransform(tacticsUnit[m].transform,"Cross").gameObject.SetActive(false);
					FindTransform(tacticsUnit[m].transform,"ButtonBorder").gameObject.SetActive(false);
					tacticsUnit[m].GetComponent<TacticTactics>().objectValue = 0;
					m += 1;
				}
			}
			i0 += 3;
		}
		
		// Unit slots skip multiples of three. i0 runs 1, 2, then 3 becomes 4, then 5, then 6
		// becomes 7, then 8. Because this loop runs after the hero loop, a nonzero saved unit
		// value refills a slot the hero loop emptied.
		i0 = 1;
		foreach(GameObject i in tacticsUnit){	
			if(i0%3==0)i0+=1;
			if(UserData.characterFormation[i0]!=0){
				i.GetComponent<TacticTactics>().objectValue = UserData.characterFormation[i0];
				GameObject borderButton = FindTransform(i.transform,"ButtonBorder").gameObject;
				borderButton.SetActive(true);
				FindTransform(borderButton.transform,"BorderContent").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Unit/"+PresetDefault.CHARA_ICON_ID[i.GetComponent<TacticTactics>().objectValue]);
			}
			i0 += 1;
		}
	}
	#endregion

	#region insert object into list
	private void InsertTacticsUnitsList(){
		// List order matters: Save, Load and ChangeCross index these lists by position.
		unitsHero.Add(GameObject.Find("Hero"));
		for(int i=1;i<=3;i++){
			tacticsHero.Add(GameObject.Find("TacticHero"+i));
		}
		for(int i=1;i<=6;i++){
			unitsUnit.Add(GameObject.Find("Unit"+i));
			tacticsUnit.Add(GameObject.Find("TacticUnit"+i));
		}
	}
	#endregion

	/// <summary>
	/// Depth-first search that returns parent or the first descendant whose name matches exactly,
	/// or null when none does.
	/// </summary>
	private Transform FindTransform(Transform parent,string name){
		if(parent.name.Equals(name))return parent;
		foreach(Transform i in parent){
			Transform t = FindTransform(i,name);
			if(t!=null)return t;
		}
		return null;
	}
}
