/*
 * Keeps the map screen's shared state in static fields that the banner, alert and button scripts
 * read and write, along with the scene's sprites and text meshes. Start registers the instance,
 * collects this chapter's banners, sets the background, chapter label and currency texts, logs the
 * page view and refreshes the newly available units list to decide whether to show the new-unit
 * alert. Update returns to MapPlay on Escape only while no alert has set back. The two static
 * methods turn trial scores into banner flags and maintain GameData.newlyAvailableUnits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapLevelConstants : MonoBehaviour
{
	public static List<GameObject> banners;
	public List<Sprite> backgrounds;
	public Sprite normalSprite;	
	public Sprite normalSpriteLocked;
	public Sprite hardSprite;	
	public Sprite hardSpriteLocked;
	public Sprite epicSprite;	
	public Sprite epicSpriteLocked;
	public TextMesh chapterText;
	public TextMesh goldPointText;
	public TextMesh crystalPointText;
	public TextMesh warPointText;
	public GameObject newUnitAlert;
	/// <summary>
	/// Set in Start; the background lookup goes through it.
	/// </summary>
	public static MapLevelConstants instance = null;
	public static bool isAnimateLevel = false;
	/// <summary>
	/// Chapter number starting at 1, used as backgrounds[level - 1] and in the chapter label.
	/// </summary>
	public static int level = -1;
	public static int levelChoosen = -1;
	public static int levelDifficulty = -1;
	public static String levelType = "campaign";
	public static bool isPush = false;
	/// <summary>
	/// 1 while the stage alert is filled, 0 otherwise; Escape leaves the map only at 0.
	/// </summary>
	public static int back = 0;
	/// <summary>
	/// One flag per trial banner, plus normal, hard and epic flags for each, filled by
	/// InitTrialBannersToShow.
	/// </summary>
	public static List<bool> trialBannerToShow = new List<bool> { false, false, false, false };
	public static List<List<bool>> trialLevelToShow = new List<List<bool>> {
		new List<bool> { false, false, false },
		new List<bool> { false, false, false },
		new List<bool> { false, false, false },
		new List<bool> { false, false, false }
	};
	// Use this for initialization
	void Start ()
	{
		instance = this;
		if (TutorialScript.nowTutorial == 12) {
			GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
		}
		MapLevelConstants.banners = new List<GameObject> ();
		// Banner numbers depend on the loaded scene's build index; index 6 gives start 5 and
		// Banner6 to Banner10, and names not found are stored as null.
		int start = 5 * (Application.loadedLevel - 5);
		for (int i = 1 + start; i <= 5 + start; i++) {
			MapLevelConstants.banners.Add (GameObject.Find ("Banner" + i));
		}

		FindTransform (GameObject.Find ("Main Camera").transform, "MapLevel").GetComponent<SpriteRenderer> ().sprite = MapLevelConstants.instance.backgrounds [MapLevelConstants.level - 1];
		if (levelType == "campaign") {
			chapterText.text = "Chapter " + level;
		} else {
			chapterText.text = "Cave of Trial " + level;
		}
		goldPointText.text = UserData.goldPoint+"";
		crystalPointText.text = UserData.crystalPoint+"";
		warPointText.text = UserData.karmaPoint+"";

		TrackMgr.Track("Page", "ChapterMap", "View", 1);

		DetectNewlyAvailableUnits ();

		// The alert appears only after tutorial step 44, and the flag is cleared so it shows once.
		if (TutorialScript.nowTutorial >= 44 && GameData.isNewlyAvailableUnits) {
			newUnitAlert.SetActive (true);
			GameData.isNewlyAvailableUnits = false;
		} else {
			newUnitAlert.SetActive (false);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyUp (KeyCode.Escape) && MapLevelConstants.back == 0 && TutorialScript.nowTutorial >= 44) {
			GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("MapPlay");
		}
	}
	
	private Transform FindTransform (Transform parent, String name)
	{
		if (parent.name.Equals (name)) {
			return parent;
		}
		foreach (Transform transform in parent) {
			Transform finded = FindTransform (transform, name);
			if (finded != null) {
				return finded;
			}
		}
		return null;
	}

	public static void InitTrialBannersToShow ()
	{
		// Each of the 12 trial stages that is available but unscored is raised to score 1 and
		// counts as unlocked from then on.
		for (int i = 0; i < 12; i++) {
			if (UserData.IsStageAvailable (3, i) && UserData.gameScoreTrial [i] == 0) {
				UserData.gameScoreTrial [i] = 1;
			}
		}

		// Trial banner i reads scores i, i + 4 and i + 8 for its normal, hard and epic
		// difficulties.
		for (int i = 0; i < 4; i++) {
			//normal state
			if (UserData.gameScoreTrial [i] > 0) {
				trialBannerToShow [i] = true;
				trialLevelToShow [i] [0] = true;
			} else {
				trialBannerToShow [i] = false;
				trialLevelToShow [i] [0] = false;
			}
			//hard state
			if (UserData.gameScoreTrial [i + 4] > 0) {
				trialLevelToShow [i] [1] = true;
			} else {
				trialLevelToShow [i] [1] = false;
			}
			//epic state
			if (UserData.gameScoreTrial [i + 8] > 0) {
				trialLevelToShow [i] [2] = true;
			} else {
				trialLevelToShow [i] [2] = false;
			}
		}
	}

	public static List<int> DetectNewlyAvailableUnits ()
	{
		bool isHeroAvailable = false;
		//heroes do not get advertised
		List<int> heroToIgnore = new List<int> { 0, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 
			25 + 64, 25 + 65, 25 + 66, 25 + 67, 25 + 68 };

		// Members of every hero whose characterLock entry is 0 are added to the ignore list as
		// well.
		for (int i = 0; i < PresetDefault.CHARA_HERO.Count; i++) {
			int generalUnit = PresetDefault.CHARA_HERO [i];
			if (UserData.characterLock [generalUnit] == 0) {
				for (int j = 0; j < PresetDefault.CHARA_HERO_MEMBER [i].Count; j++) {
					heroToIgnore.Add (PresetDefault.CHARA_HERO_MEMBER [i] [j]);
				}
			}
		}
		//all other units gets advertised
		for (int i = 0; i < UserData.characterLock.Count; i++) {
			if (!heroToIgnore.Contains (i)) {
				if (UserData.characterLock [i] == 0) {
					if (!GameData.newlyAvailableUnits.Contains (i)) {
						bool canAdd = false;
						//normal units follows order from normal -> advanced -> elite -> upgraded?
						if (PresetData.IsGeneralUnit (i) && PresetData.IsUpgradedUnit (i)) {
							//if this is the case, proceeds the Basic Unit + Advanced Unit needs to be purchased first
							//check if basic unit is available & max, then advanced unit is available
							if (UserData.characterLock [i - 1] == 1 
								&& (UserData.characterLevel [i - 1] >= (PresetData.characters [i - 1].maxLevel - 1))) {
								canAdd = true;
							}
						} else if (PresetData.IsHero (i) || PresetData.IsBasicUnit (i)) {
							//regardless
							canAdd = true;
						}
						if (canAdd) {
							LockData ld = UnitAndSkillLocker.GetUnitLockData (i);
							if (!ld.available) {
								canAdd = false;
							}
						}
						// Only priced units the player can already afford are added, inserted at
						// the front so the newest comes first.
						if (canAdd && UserData.characterSet[i].price > 0 && UserData.characterSet[i].price <= UserData.crystalPoint) {
							GameData.newlyAvailableUnits.Insert (0, i);
							GameData.isNewlyAvailableUnits = true;
							if (PresetData.IsHero (i)) {
								isHeroAvailable = true;
							}
						}
					} else if (UserData.characterSet [i].price > UserData.crystalPoint) {
						GameData.newlyAvailableUnits.Remove (i);
					}
				} else {
					if (GameData.newlyAvailableUnits.Contains (i)) {
						GameData.newlyAvailableUnits.Remove (i);
					}
				}
			}
		}
		// If this pass added a hero, the list keeps heroes only; walking backward keeps RemoveAt
		// from shifting entries not yet checked.
		if (isHeroAvailable) {
			for (int i = GameData.newlyAvailableUnits.Count - 1; i > -1; i--) {
				if (!PresetData.IsHero (GameData.newlyAvailableUnits [i])) {
					GameData.newlyAvailableUnits.RemoveAt (i);
				}
			}
		}
		// Returns the shared GameData list itself.
		return GameData.newlyAvailableUnits;
	}
}
