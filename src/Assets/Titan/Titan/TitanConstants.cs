/*
 * Drives the titan selection screen. The static index xNow picks one titan, and RefreshAll shows
 * the previous, current and next icons in a carousel that wraps at both ends. RefreshText then
 * fills the name, description, scaled health and attack, defense, stock and currency labels.
 * CheckRequirement decides whether a stage-clear requirement or the unlock/buy button is shown,
 * and picks the price and currency icon for each titan. TitanItem and TitanNextPrev change xNow
 * and then call RefreshAll. Start must run first, because it caches the Item and Description roots
 * that every refresh searches.
 */
using UnityEngine;
using System.Collections.Generic;

public class TitanConstants : MonoBehaviour {

	/// <summary>
	/// Shared with TitanItem and TitanNextPrev, which keep it in 0..icon.Count-1 by wrapping. It
	/// indexes desc and price, and 7+xNow selects the titan's character record.
	/// </summary>
	public static int xNow;
	/// <summary>
	/// Its Count sets the carousel length and the wrap point. desc and price hold ten entries each,
	/// so xNow stays a valid index for them only while this holds at most ten sprites.
	/// </summary>
	public List<Sprite> icon;

	private Transform item;
	private Transform parent;

	/// <summary>
	/// Percentage multipliers indexed by UserData.templeLevel[2], so that level must lie in 0..4.
	/// </summary>
	private List<int> upgrade = new List<int> {100, 110, 120, 130, 140};

	/// <summary>
	/// Indexed by xNow; each '@' becomes a line break when shown.
	/// </summary>
	private List<string> desc = new List<string> {
		"The Shield of Gods.@This titan is believed@to be a guardian@of the human race.",
		"The Guardian of The Dead@Mountain, Canumbra.@Legends claim he @guards a vast treasure.",
		"The Serpent of The Sky.@This titan controls@the winds all over@the continent.",
		"The Fallen God.@a former god that@is punished to live@as an armored giant.",
		"The Ancient Dragon.@This titan@is the last ancient@dragon surviving@from millions of years ago.",
		"The God of War from@Five Finger Mountain.@He is outstanding@within others god.",
		"The lethal swarm.@Dracaraz flies over@the continent and makes@a noise like a million bees.",
		"The Survivors of the moon.@This mysterious@creature hatched from@a meteorite.",
		"The Messenger of death.@it lives in the darkness@of a place called@Niffleheim.",
		"The General of Heaven@Realm. This Titan@brandishes two@words to banish@evil."
	};

	/// <summary>
	/// Unlock cost shown with the war icon for locked titans other than xNow 2, 5 and 8.
	/// </summary>
	private List<int> price = new List<int> {10, 20, 30, 40, 50, 60, 70, 80, 90, 100};
	/// <summary>
	/// Crystal cost shown for buying the titan at xNow 9 once it is unlocked.
	/// </summary>
	public static int chara9Price = 2;

	void Start () {
		// Every visit to the screen restarts at the first titan.
		xNow = 0;
		item = GameObject.Find("Item").transform;
		parent = GameObject.Find("Description").transform;
		RefreshAll();

		TrackMgr.Track("Page", "Titan", "View", 1);
	}

	public void RefreshAll() {
		// Slots Item1..Item3 show xNow-1, xNow and xNow+1. For example, with xNow=0, slot 1 gets
		// -1 and wraps to the last icon; with xNow at the last index, slot 3 wraps to 0.
		for (int k=1; k<=3; ++k) {
			int x = xNow + k - 2;
			if (x < 0) {
				x = icon.Count - 1;
			}
			else if (x > icon.Count - 1) {
				x = 0;
			}
			FindTransform(FindTransform(item, "Item" + k), "Icon").GetComponent<SpriteRenderer>().sprite = icon[x];
		}
		RefreshText();
	}

	public void RefreshText() {
		// Titans are character records 7 onward, so this record's id minus 7 equals xNow.
		PresetCharacter data = LocalData.GetUserCharacter(7+xNow);
		FindTransform(parent, "TextName").GetComponent<TextMesh>().text = "" + (PresetDefault.CHARACTER_NAME_STRING[data.id].Replace(" ", "\n"));
		FindTransform(parent, "TextDesc").GetComponent<TextMesh>().text = "" + (desc[xNow].Replace("@", "\n"));
		// Base health is raised by TITAN_BUFF percent and floored, then scaled by upgrade and
		// truncated. For example, health 200 at level 1 with a buff of 10 gives floor(220) * 1.1 =
		// 242.
		FindTransform(parent, "TextHealth").GetComponent<TextMesh>().text = "" + (int)(upgrade[UserData.templeLevel[2]] / 100f * (Mathf.FloorToInt(data.health * (1f + (PresetDefault.TITAN_BUFF[UserData.templeLevel[2]] / 100f)))));
		// Uses the same two-step scaling as health; defense below is shown unscaled.
		FindTransform(parent, "TextAttack").GetComponent<TextMesh>().text = "" + (int)(upgrade[UserData.templeLevel[2]] / 100f * (Mathf.FloorToInt(data.attack * (1f + (PresetDefault.TITAN_BUFF[UserData.templeLevel[2]] / 100f)))));
		FindTransform(parent, "TextDefense").GetComponent<TextMesh>().text = "" + data.defense;
		FindTransform(parent, "TextStock").GetComponent<TextMesh>().text = "Stock: " + UserData.titanStock[data.id-7];

		CheckRequirement();

		FindTransform(GameObject.Find("CoinValue").transform, "Text").GetComponent<TextMesh>().text = "" + UserData.goldPoint;
		FindTransform(GameObject.Find("CrystalValue").transform, "Text").GetComponent<TextMesh>().text = "" + UserData.crystalPoint;
		FindTransform(GameObject.Find("WarPoint").transform, "Text").GetComponent<TextMesh>().text = "" + UserData.karmaPoint;
	}

	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			GameObject.Find("Loading").GetComponent<LoadingAtlas>().StartClose("MapPlay");
		}
	}

	/// <summary>
	/// Titans 0-4 require a normal stage clear and 5-9 a hard one, at stages 5, 10, ... 25. Each
	/// checks score index 5k-1 against a value above 1. xNow values outside 0..9 leave the
	/// requirement text visible with its old content.
	/// </summary>
	private void CheckRequirement() {
		GameObject textRequirement = null;
		GameObject buttonStock = null;

		textRequirement = FindTransform(parent, "TextReq").gameObject;
		buttonStock = FindTransform(parent, "ButtonStock").gameObject;

		// Default state: requirement visible, button hidden. A met requirement hides the text,
		// which the check below reads.
		textRequirement.SetActive(true);
		buttonStock.SetActive(false);
		if (xNow == 0) {
			if (UserData.gameScoreEasy[4] > 1) {
				textRequirement.SetActive(false);
			}
			else {
				textRequirement.GetComponent<TextMesh>().text = "*You must clear stage 5 (normal)";
			}
		}
		else if (xNow == 1) {
			if (UserData.gameScoreEasy[9] > 1) {
				textRequirement.SetActive(false);
			}
			else {
				textRequirement.GetComponent<TextMesh>().text = "*You must clear stage 10 (normal)";
			}
		}
		else if (xNow == 2) {
			if (UserData.gameScoreEasy[14] > 1) {
				textRequirement.SetActive(false);
			}
			else {
				textRequirement.GetComponent<TextMesh>().text = "*You must clear stage 15 (normal)";
			}
		}
		else if (xNow == 3) {
			if (UserData.gameScoreEasy[19] > 1) {
				textRequirement.SetActive(false);
			}
			else {
				textRequirement.GetComponent<TextMesh>().text = "*You must clear stage 20 (normal)";
			}
		}
		else if (xNow == 4) {
			if (UserData.gameScoreEasy[24] > 1) {
				textRequirement.SetActive(false);
			}
			else {
				textRequirement.GetComponent<TextMesh>().text = "*You must clear stage 25 (normal)";
			}
		}
		else if (xNow == 5) {
			if (UserData.gameScoreMedium[4] > 1) {
				textRequirement.SetActive(false);
			}
			else {
				textRequirement.GetComponent<TextMesh>().text = "*You must clear stage 5 (hard)";
			}
		}
		else if (xNow == 6) {
			if (UserData.gameScoreMedium[9] > 1) {
				textRequirement.SetActive(false);
			}
			else {
				textRequirement.GetComponent<TextMesh>().text = "*You must clear stage 10 (hard)";
			}
		}
		else if (xNow == 7) {
			if (UserData.gameScoreMedium[14] > 1) {
				textRequirement.SetActive(false);
			}
			else {
				textRequirement.GetComponent<TextMesh>().text = "*You must clear stage 15 (hard)";
			}
		}
		else if (xNow == 8) {
			if (UserData.gameScoreMedium[19] > 1) {
				textRequirement.SetActive(false);
			}
			else {
				textRequirement.GetComponent<TextMesh>().text = "*You must clear stage 20 (hard)";
			}
		}
		else if (xNow == 9) {
			if (UserData.gameScoreMedium[24] > 1) {
				textRequirement.SetActive(false);
			}
			else {
				textRequirement.GetComponent<TextMesh>().text = "*You must clear stage 25 (hard)";
			}
		}

		// All three currency icons are hidden first, so at most one is re-enabled below.
		if (!textRequirement.activeInHierarchy) {
			buttonStock.SetActive(true);
			FindTransform(buttonStock.transform, "CrystalIcon").gameObject.SetActive(false);
			FindTransform(buttonStock.transform, "CoinIcon").gameObject.SetActive(false);
			FindTransform(buttonStock.transform, "WarIcon").gameObject.SetActive(false);
			// A zero entry means the titan is still locked. Titans 2, 5 and 8 map to store product
			// indexes 7, 8 and 9 and show no currency icon. The others cost price[xNow] war
			// points.
			if (UserData.titanLocked[xNow] == 0) {
				FindTransform(FindTransform(buttonStock.transform, "ButtonBuy"), "Text").GetComponent<TextMesh>().text = "Unlock";
				if (xNow == 2 || xNow == 5 || xNow == 8) {
					int index = 7;
					if (xNow == 5) {
						index = 8;
					}
					else if (xNow == 8) {
						index = 9;
					}
					FindTransform(buttonStock.transform, "TextPrice").GetComponent<TextMesh>().text = "" + StoreWrapper.GetFormattedPrice(index);
				}
				else {
					FindTransform(buttonStock.transform, "WarIcon").gameObject.SetActive(true);
					FindTransform(buttonStock.transform, "TextPrice").GetComponent<TextMesh>().text = "" + price[xNow];
				}
			}
			else {
				// Once unlocked, stock is bought with coins at the character's price, except xNow
				// 9, which costs chara9Price crystals.
				if (xNow != 9) {
					FindTransform(buttonStock.transform, "CoinIcon").gameObject.SetActive(true);
					FindTransform(FindTransform(buttonStock.transform, "ButtonBuy"), "Text").GetComponent<TextMesh>().text = "Buy";
					FindTransform(buttonStock.transform, "TextPrice").GetComponent<TextMesh>().text = "" + LocalData.GetUserCharacter(7+xNow).price;
				}
				else {
					FindTransform(buttonStock.transform, "CrystalIcon").gameObject.SetActive(true);
					FindTransform(FindTransform(buttonStock.transform, "ButtonBuy"), "Text").GetComponent<TextMesh>().text = "Buy";
					FindTransform(buttonStock.transform, "TextPrice").GetComponent<TextMesh>().text = "" + chara9Price;
				}
			}
		}
	}

	/// <summary>
	/// Depth-first search that returns the first node named name, including parent itself, or null.
	/// Callers dereference the result directly, so every name they ask for must exist under the
	/// given root.
	/// </summary>
	private Transform FindTransform(Transform parent, string name) {
		if (parent.name.Equals (name)) {
			return parent;
		}
		foreach (Transform child in parent) {
			Transform g = FindTransform(child, name);
			if (g != null)
				return g;
		}
		return null;
	}

	/// <summary>
	/// Throws ArgumentOutOfRangeException for i outside 0..9.
	/// </summary>
	public int GetPrice(int i) {
		return price[i];
	}
}
