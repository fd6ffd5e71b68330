/*
 * Handles the stage alert's buttons, telling them apart by GameObject name. Press shrinks the
 * button to 90% and release restores it. A click picks a target scene and reports an event; Unit,
 * Formation and Start also set isLoadPage, so the next Update sets the stage presets and starts
 * the transition through the "Loading" object's LoadingAtlas. Close only hides the alert. Most
 * buttons need tutorial step 44 or later; Start also works at step 14 and advances it.
 */
using System;
using UnityEngine;

public class MapLevelButton : MonoBehaviour
{
	private float x0;
	private float y0;
	private float z0;

	// Use this for initialization
	void Start ()
	{
		// Base scale captured once and restored after every press.
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
	}

	void OnMouseDown ()
	{
		transform.localScale = new Vector3 (x0 * 0.9f, y0 * 0.9f, z0);
	}
	
	void OnMouseUp ()
	{
		transform.localScale = new Vector3 (x0, y0, z0);
	}

	/// <summary>
	/// Set by a click and consumed by the next Update, so the scene change happens in Update.
	/// </summary>
	private bool isLoadPage;
	private String targetScene = String.Empty;

	void OnMouseUpAsButton ()
	{
		bool isBlocked = false;
		transform.localScale = new Vector3 (x0, y0, z0);
		// Close resets back so Escape leaves the map again; isBlocked stays false, so no scene
		// load follows.
		if (this.gameObject.name == "ButtonClose" && TutorialScript.nowTutorial >= 44) {
			MapLevelConstants.back = 0;
			targetScene = "MapPlay";			
			AdsManager.ReportEvent("Button Map Cancel Stage "+GameData.levelNow+" - Difficulty "+GameData.difficultyNow);
			FindTransform (GameObject.Find ("AlertParent").transform, "Alert").gameObject.SetActive (false);
		} else if (this.gameObject.name == "ButtonUnit" &&  TutorialScript.nowTutorial >= 44) {
			GameData.fromMap = true;
			MapLevelConstants.back = 0;
			targetScene = "Unit";
			AdsManager.ReportEvent("Button Map Unit");
			isBlocked = true;
		} else if (this.gameObject.name == "ButtonFormation" && TutorialScript.nowTutorial >= 44) {
			GameData.fromMap = true;
			MapLevelConstants.back = 0;
			targetScene = "Tactic";
			AdsManager.ReportEvent("Button Map Tactic");
			isBlocked = true;
		} else if (this.gameObject.name == "ButtonStart") {
			if (TutorialScript.nowTutorial == 14 || TutorialScript.nowTutorial >= 44) {
				if (TutorialScript.nowTutorial == 14) {
					TutorialScript.nowTutorial++;
				}
				MapLevelConstants.back = 0;
				targetScene = "GamePlayOther";
				// Stage presets are loaded only when the loader service is enabled.
				if (PresetLoaderService.isEnabled) {
					PresetLoaderService.LoadStagePreset (MapLevelConstants.levelDifficulty, MapLevelConstants.levelChoosen);
				}
				AdsManager.ReportEvent("Button Map Start Battle Stage "+GameData.levelNow+" - Difficulty "+GameData.difficultyNow);
				isBlocked = true;
			}
		}		
		if (isBlocked) {
			isLoadPage = true;
		}
	}

	void Update ()
	{
		if (isLoadPage) {
			// Stage defaults are applied from the chosen difficulty and stage before the scene
			// changes.
			PresetData.SetStageDefault (MapLevelConstants.levelDifficulty, MapLevelConstants.levelChoosen);
			SkipButton.stringPath = targetScene;
			// At difficulty 0 each stage 1 to 6 gets its own intPath value, for example stage 3
			// gives 2; every other case gives -1.
			if (MapLevelConstants.levelChoosen == 1 && MapLevelConstants.levelDifficulty == 0) {
				SkipButton.intPath = 6;
			} else if (MapLevelConstants.levelChoosen == 2 && MapLevelConstants.levelDifficulty == 0) {
				SkipButton.intPath = 1;
			} else if (MapLevelConstants.levelChoosen == 3 && MapLevelConstants.levelDifficulty == 0) {
				SkipButton.intPath = 2;
			} else if (MapLevelConstants.levelChoosen == 4 && MapLevelConstants.levelDifficulty == 0) {
				SkipButton.intPath = 3;
			} else if (MapLevelConstants.levelChoosen == 5 && MapLevelConstants.levelDifficulty == 0) {
				SkipButton.intPath = 5;
			} else if (MapLevelConstants.levelChoosen == 6 && MapLevelConstants.levelDifficulty == 0) {
				SkipButton.intPath = 4;
			} else {
				SkipButton.intPath = -1;
			}
			// Stage 0 at difficulty 0 loads the target directly; otherwise a battle with intPath
			// set goes through "Tips1" first, so stage 2 at difficulty 0 opens Tips1.
			if (MapLevelConstants.levelChoosen == 0 && MapLevelConstants.levelDifficulty == 0) {
				GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose (targetScene);
			} else {
				if (targetScene.Equals ("GamePlayOther")) {
					if (SkipButton.intPath != -1) {
						GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("Tips1");
					} else {
						GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("GamePlayOther");
					}
				} else {
					GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose (targetScene);			
				}
			}
			
			// Cleared so the transition starts only once per click.
			isLoadPage = false;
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
}
