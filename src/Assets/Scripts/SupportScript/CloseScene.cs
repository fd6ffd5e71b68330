/*
 * Close button that picks the next scene from the current scene and tutorial progress. It saves
 * data where needed and starts the Loading transition. The checks run in order, so a later match
 * overwrites an earlier one.
 */
using UnityEngine;

public class CloseScene : MonoBehaviour {
	float x0;
	float y0;
	float z0;
	string targetSceneName = string.Empty;

	void OnMouseDown () {
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		transform.localScale = new Vector3 (x0 * 0.9f, y0 * 0.9f, z0);
	}
	
	void OnMouseUp () {
		transform.localScale = new Vector3 (x0, y0, z0);
	}
	
	void OnMouseUpAsButton () {
		AdsManager.ReportEvent("Button Close " + Application.loadedLevelName);
		// MapPlay is the default. It applies to any scene without its own rule, and also when a
		// rule's tutorial condition fails.
		targetSceneName = "MapPlay";
		if (Application.loadedLevelName == "MapLevel" && TutorialScript.nowTutorial >= 44) {
			targetSceneName = "ClientLoader";
		}
		if (Application.loadedLevelName == "GamePlayOther" && TutorialScript.nowTutorial >= 44) {
			targetSceneName = "MapLevel";
		}
		// For MapLevel at tutorial 44 or later, both this check and the one above match, and this
		// later one wins, so the result is MapPlay.
		if (Application.loadedLevelName == "MapLevel" && TutorialScript.nowTutorial >= 44) {
			targetSceneName = "MapPlay";
		}
		if (Application.loadedLevelName == "Unit" && TutorialScript.nowTutorial >= 44){
			// At exactly step 44, the tutorial is marked done and advanced to 45, so this happens
			// once.
			if (TutorialScript.nowTutorial == 44) {
				UserData.tutorial = true;
				TutorialScript.nowTutorial += 1;
			}
			UserData.SaveUserData();
			// The unlock flag is consumed here: the first close after an unlock goes to Tactic,
			// and later closes go to MapPlay.
			if (UnitConstants.isUnlockNewUnit){
				UnitConstants.isUnlockNewUnit = false;
				targetSceneName = "Tactic";
			} else {
				targetSceneName = "MapPlay";
			}
		}
		if (Application.loadedLevelName == "Tactic") {
			// Saving happens only at step 10 or from 36 onward; step 10 also advances the tutorial
			// to 11. The module saves first, then the formation and the user data are written.
			if (TutorialScript.nowTutorial == 10 || TutorialScript.nowTutorial >= 36) {
				if (TutorialScript.nowTutorial == 10) TutorialScript.nowTutorial += 1;
				GameObject.Find("_Module").GetComponent <TacticModule> ().Save();
				LocalData.UpdateUserCharacterFormation(UserData.characterFormation);
				UserData.SaveUserData();
				targetSceneName = "MapPlay";
			}
		}
		if (Application.loadedLevelName == "Pvp" && TutorialScript.nowTutorial >= 44) {
			targetSceneName = "MapPlay";
		}
		if (Application.loadedLevelName == "Titan") {
			UserData.SaveUserData();
		}
		if (targetSceneName != string.Empty) {
			GameObject.Find("Loading").GetComponent <LoadingAtlas> ().StartClose(targetSceneName);
		}
	}
}
