/*
 * Holds the static state shared by the unit screen scripts (selected hero index xNow, tab choices,
 * the back flag, the new-unit flag) and builds the screen on load. Start resets the selection to
 * the first hero and places that hero's prefab under "HeroList" with its background. It then fills
 * the currency texts, the tab highlight and the locked-hero controls. Update leaves the screen on
 * Escape, saving UserData and picking the scene to load from the static flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitConstants : MonoBehaviour {
	/// <summary>
	/// Background prefab names indexed by xNow; eight heroes are covered.
	/// </summary>
	public static List<string> HeroBGPrefab = new List<string> () { "1", "2", "3", "4", "5", "6", "7", "8" };
	public static int xNow;
	public static int tab = 0;
	public static int tab1 = 1;
	public static int tab2 = 1;
	public static int tab3 = 1;
	public static int back = 0;
	public static bool isUnlockNewUnit = false;
	public List<string> stringHistory;
	public bool pressedNow;
	// Use this for initialization
	void Start () {
		// Each load of the screen starts on the first hero, whatever was selected before.
		UnitConstants.xNow = 0;
		if (TutorialScript.nowTutorial == 30) {
			GameObject.Find("Tutorial").GetComponent<TutorialScript> ().Show ();
		}
		GameObject objHero = GameObject.Find("HeroList");
		// The hero is placed 0.02 back from HeroList in z and its background 0.01, so the two sit
		// at different depths.
		GameObject pHeroClone = Instantiate(Resources.Load<GameObject>("Prefab Character/" + PresetDefault.CHARA_PREFABS_ID[PresetData.GetHeroIdAt(UnitConstants.xNow)]), new Vector3(objHero.transform.position.x, objHero.transform.position.y, objHero.transform.position.z - 0.02f), Quaternion.identity) as GameObject;
		pHeroClone.transform.localScale = new Vector3 (2, 2, 2);
		pHeroClone.transform.parent = objHero.transform;
		pHeroClone.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "standby1", true);
		
		// The child count is read once, before the background is parented below, so the loop
		// removes only the prefab's own children and keeps "bg".
		int numChild = pHeroClone.transform.childCount;
		for (int i = 0; i < numChild; i++) {
			Destroy(pHeroClone.transform.GetChild(i).gameObject);
		}
		// Named "Hero" plus the one-based index, e.g. "Hero1" for xNow 0.
		pHeroClone.name = "Hero" + (UnitConstants.xNow + 1);
		
		//add bg
		GameObject bg = Instantiate (Resources.Load<GameObject> ("Image BgHero/" + HeroBGPrefab [UnitConstants.xNow]), new Vector3 (objHero.transform.position.x, objHero.transform.position.y + 4, objHero.transform.position.z - 0.01f), Quaternion.identity) as  GameObject;
		bg.transform.parent = pHeroClone.transform;
		bg.name = "bg";
		InitDefault ();
		SetActiveTab ();
		CheckLockedHero ();
		
		TrackMgr.Track("Page", "Unit", "View", 1);
	}
	
	// Update is called once per frame
	void Update () {
		// Back is accepted only when back is 0 and the tutorial has reached step 44.
		if (Input.GetKeyUp(KeyCode.Escape) && UnitConstants.back == 0 && TutorialScript.nowTutorial >= 44) {
			if (TutorialScript.nowTutorial == 44) {
				// Leaving at step 44 marks the tutorial finished and moves to 45, so this runs
				// only once.
				UserData.tutorial = true;
				TutorialScript.nowTutorial++;
			}
				
			UserData.SaveUserData ();
			if (UnitConstants.isUnlockNewUnit) {
				UnitConstants.isUnlockNewUnit = false;
				// A new unlock sends the player to the Tactic scene and clears the flag; otherwise
				// GameData.fromMap picks MapLevel or MapPlay, and the flag is then reset.
				GameObject.Find("Loading").GetComponent<LoadingAtlas>().StartClose("Tactic");
			} else {
				if (GameData.fromMap) {
					GameObject.Find("Loading").GetComponent<LoadingAtlas>().StartClose("MapLevel");
				} else {
					GameObject.Find("Loading").GetComponent<LoadingAtlas>().StartClose ("MapPlay");
				}
			}
			GameData.fromMap = false;
		}
	}
	void InitDefault(){
		FindTransform (GameObject.Find ("CoinValue").transform, "Text").GetComponent<TextMesh> ().text = "" + UserData.goldPoint;
		FindTransform (GameObject.Find ("CrystalValue").transform, "Text").GetComponent<TextMesh> ().text = "" + UserData.crystalPoint;
	}
	/// <summary>
	/// All three tab sprites are disabled and only the one matching tab is enabled; tab 0, the
	/// start value, leaves none highlighted.
	/// </summary>
	void SetActiveTab(){
		GameObject tab = GameObject.Find ("Tab");
		for (int i = 1; i <= 3; i++) {
			FindTransform (tab.transform, "Tab" + i).GetComponent<SpriteRenderer> ().enabled = false;
		}
		if (UnitConstants.tab == 1) {
			FindTransform (tab.transform, "Tab1").GetComponent<SpriteRenderer> ().enabled = true;
		} else if(UnitConstants.tab == 2) {
			FindTransform (tab.transform, "Tab2").GetComponent<SpriteRenderer> ().enabled = true;
		}else if(UnitConstants.tab == 3) {
			FindTransform (tab.transform, "Tab3").GetComponent<SpriteRenderer> ().enabled = true;
		}
	}
	void SetThumbnailUnit1(){
		GameObject area1 = FindTransform (GameObject.Find ("UnitArea2").transform, "Area1").gameObject;
		List<GameObject> list1 = new List<GameObject> ();
		for (int i = 1; i <= 6; i++) {
			list1.Add(FindTransform (area1.transform, "Unit"+ i).gameObject);
		}
		int idx;
		idx = 0;
		foreach (GameObject item in list1) {
			// Each of the six thumbnails uses the even member ids. If the next id is unlocked, its
			// icon replaces the base one.
			int iconId = PresetDefault.CHARA_HERO_MEMBER [UnitConstants.xNow] [idx * 2];
			if(UserData.characterLock[iconId + 1] > 0){
				iconId++;
			}
			FindTransform (item.transform, "BorderContent").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Unit/" + PresetDefault.CHARA_ICON_ID[iconId]);
			idx++;
		}
	}
	void CheckLockedHero(){
		GameObject obj = GameObject.Find ("LockedHero");
		// A locked hero (lock value 0) shows the lock text and buy button; any other value hides
		// them.
		if (UserData.characterLock [PresetData.GetHeroIdAt(UnitConstants.xNow)] == 0) {
			FindTransform (obj.transform, "Text").gameObject.SetActive (true);
			FindTransform (obj.transform, "ButtonBuy").gameObject.SetActive (true);
		} else {
			FindTransform (obj.transform, "Text").gameObject.SetActive (false);
			FindTransform (obj.transform, "ButtonBuy").gameObject.SetActive (false);
		}
	}
	/// <summary>
	/// Same depth-first, self-first name search as in the button script; returns null if no node
	/// matches.
	/// </summary>
	Transform FindTransform(Transform parent, string name){
		
		if (parent.name.Equals(name)) {
			return parent;
		}
		
		foreach (Transform child in parent) {
			Transform result = FindTransform(child, name);
			if (result != null) {
				return result;
			}
		}
		
		return null;
	}
}
