/*
 * Fills in the stage-info alert's text meshes once each time the static isInit flag is raised, and
 * closes the alert on Escape. Update reads GameData.difficultyNow and GameData.levelNow to pick
 * the win counter, the label suffix and either the campaign or the trial story line, then shows
 * the reward names and progress checkmarks. MapLevelConstants.back is set to 1 while the alert is
 * filled and reset to 0 when Escape hides it; MapLevelConstants.Update only leaves the map on
 * Escape while back is 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapLevelAlert : MonoBehaviour
{
	/// <summary>
	/// Story lines for difficulties 0 to 2, indexed by GameData.levelNow and assigned in the
	/// inspector.
	/// </summary>
	public List<string> story;
	/// <summary>
	/// Used instead of story when difficultyNow is 3, also indexed by GameData.levelNow.
	/// </summary>
	public List<string> trialStory = new List<string> {
		"Let's use this chance\nTo turn things around\nAnd tonight we can truly say\nTogether we're invincible",
		"Now an evil force has come\nto the realm, darkly targeting\nthose we holds most dear\nand threatening the entire world",
		"Because my Lord has been\ninsulted by this snake,\nI wish to devour him\nimmediately,but I cannot do so.",
		"Up until now, you have\ncompleted the missions\nI have assigned; even if\nnot in the most\ntimely manner.",
		"Garuda was fighting by\nstriking the horses and\nthe elephants with his wings\nand his nails and sharp beak.",
		"The only thing stopping\nCrowfear from resting\nis his thirst for revenge\non the world. ",
		"He claims to be The King\nin defiance of the only\nauthority over the heaven,\nthe seas, the earth\nand the subterranean world",
		"Death comes out\nof a dragon's mouth,\nbut death does not\ngo in that way.",
		"Try yourself\nwith the power of Mars,\n The King of all armies",
		"Try yourself\nwith the power of Hecate,\n The Queen of witchcraft,\n ghosts and necromancy",
		"Try yourself\nwith the power of Artemis,\n The Lord of all hunters",
		"The Great Valkyrie\ndoesn't care about anything\nanymore, but for revenge\nhe can suffer all the pain\nin this war."
	};

	/// <summary>
	/// Raised outside this file; Update rebuilds the texts once and then clears it, so each raise
	/// gives exactly one refresh.
	/// </summary>
	public static bool isInit = false;

	void Update ()
	{
		if (isInit) {
			MapLevelConstants.back = 1;
			int playCount = 0;
			String hardText = String.Empty;
			// Difficulties 0, 1 and 2 add the suffix a, b or c to the label, and 3 (trial) adds
			// none; any other value leaves playCount at 0 and the suffix empty.
			if (GameData.difficultyNow == 0) {
				hardText = "a";
				playCount = UserData.gameWinCountEasy [GameData.levelNow];
			} else if (GameData.difficultyNow == 1) {
				hardText = "b";
				playCount = UserData.gameWinCountMedium [GameData.levelNow];
			} else if (GameData.difficultyNow == 2) {
				hardText = "c";
				playCount = UserData.gameWinCountHard [GameData.levelNow];
			} else if (GameData.difficultyNow == 3) {
				hardText = String.Empty;
				playCount = UserData.gameWinCountTrial [GameData.levelNow];
			}

			FindTransform (transform, "TextMode2").GetComponent<TextMesh> ().text = "" + PresetDefault.STAGE_MODE_STRING [GameData.stage.gameMode];
			if (GameData.difficultyNow < 3) {
				// Example: levelNow 4 and difficultyNow 1 give "Journey 5.b".
				FindTransform (transform, "TextMode1").GetComponent<TextMesh> ().text = "Journey " + (GameData.levelNow + 1) + "." + hardText;
				FindTransform (transform, "TextMode3").GetComponent<TextMesh> ().text = "" + story [GameData.levelNow];
			} else {
				FindTransform (transform, "TextMode1").GetComponent<TextMesh> ().text = "Trial " + (GameData.levelNow + 1);
				FindTransform (transform, "TextMode3").GetComponent<TextMesh> ().text = "" + trialStory [GameData.levelNow];
			}

			Transform reward = FindTransform (transform, "Reward");
			FindTransform (reward, "TextReward").GetComponent<TextMesh> ().text = "Area Cleared: " + playCount +" Times.";
			// The three reward names come from lootReward entries 4, 9 and 14.
			FindTransform (reward, "TextReward1").GetComponent<TextMesh> ().text = "" + PresetDefault.EQUIPMENT_NAME_STRING [GameData.stage.lootReward [4]];
			FindTransform (reward, "TextReward2").GetComponent<TextMesh> ().text = "" + PresetDefault.EQUIPMENT_NAME_STRING [GameData.stage.lootReward [9]];
			FindTransform (reward, "TextReward3").GetComponent<TextMesh> ().text = "" + PresetDefault.EQUIPMENT_NAME_STRING [GameData.stage.lootReward [14]];
			// Checkmark i turns on once the area is cleared at least 5*i times; with playCount 7
			// only the first is on.
			for (int i = 1; i <= 3; i++) {
				if (playCount >= (i * 5)) {
					FindTransform (FindTransform (reward, "CheckEffect" + i), "Check").gameObject.SetActive (true);
				} else {
					FindTransform (FindTransform (reward, "CheckEffect" + i), "Check").gameObject.SetActive (false);
				}
			}

			isInit = false;
		}

		// Checked every frame, not only after a refresh.
		if (Input.GetKeyUp (KeyCode.Escape) && TutorialScript.nowTutorial >= 44) {
			MapLevelConstants.back = 0;
			FindTransform (GameObject.Find ("AlertParent").transform, "Alert").gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Depth-first search that tests the parent itself before its children in order, returning the
	/// first match or null when no descendant has that name.
	/// </summary>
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
