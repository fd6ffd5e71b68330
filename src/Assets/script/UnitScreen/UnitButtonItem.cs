/*
 * A single button script that is placed on several buttons in the unit item screen and picks its
 * action from the GameObject's name (ButtonEquip, ButtonCraft, ButtonTemp, ButtonTrash,
 * ButtonBack, ButtonUpgrade). Pressing shrinks the button and releasing restores it. A completed
 * click first passes a tutorial gate and reports an event. It then switches which ItemArea panels
 * are visible, moves equipment between the two upgrade slots and the main inventory in the static
 * UserData arrays, or merges the two upgrade slots into one higher level item. Every child lookup
 * goes through the recursive FindTransform search.
 */
using UnityEngine;

public class UnitButtonItem : MonoBehaviour {
	/// <summary>
	/// Scale recorded on press; OnMouseUp and ButtonBack restore the button to these values.
	/// </summary>
	private float x0, y0, z0;
	private GameObject parent;
	public GameObject effect;
	public GameObject alert2;
	// Use this for initialization
	void Start () {
		// Cached so the panel methods can search sibling ItemArea objects; the later methods use
		// parent.transform and transform.parent interchangeably.
		parent = transform.parent.gameObject;
	}
	
	/// <summary>
	/// Shrinks x and y to 90% while pressed and leaves z alone, e.g. a 1×1 button becomes 0.9×0.9
	/// until release.
	/// </summary>
	void OnMouseDown(){
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		transform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
	}
	void OnMouseUp(){
		transform.localScale = new Vector3(x0, y0, z0);
	}
	/// <summary>
	/// Each branch is allowed only at its own tutorial step (Craft 37, Upgrade 40, Equip and Back
	/// 41) or once nowTutorial reaches 44. At that single step it clears the tutorial arrow,
	/// advances the step and shows the next prompt before doing the normal action.
	/// </summary>
	void OnMouseUpAsButton(){
		if (gameObject.name == "ButtonEquip") {
			if (TutorialScript.nowTutorial == 41 || TutorialScript.nowTutorial >= 44) {
				if (TutorialScript.nowTutorial == 41) {
					GameObject.Find("Tutorial").GetComponent<TutorialScript> ().ArrowQuit ();
					TutorialScript.nowTutorial++;
					GameObject.Find("Tutorial").GetComponent<TutorialScript> ().Show ();
				}

				AdsManager.ReportEvent("Button Unit Item Equip");
				// Returning both upgrade slots to the main inventory before closing the panel
				// keeps the items from staying in the upgrade slots.
				UpgradeEquipOff ();
				ButtonBack();
				// Tab3 is found by name under "Tab" and redrawn so it reflects the inventory
				// changes just made.
				FindTransform (GameObject.Find ("Tab").transform, "Tab3").GetComponent<UnitTab> ().RefreshTab3 ();
			}
		}
		if (gameObject.name == "ButtonCraft") {
			if (TutorialScript.nowTutorial == 37 || TutorialScript.nowTutorial >= 44) {
				
				if (TutorialScript.nowTutorial == 37) {
					GameObject.Find("Tutorial").GetComponent<TutorialScript> ().ArrowQuit ();
					TutorialScript.nowTutorial++;
					GameObject.Find("Tutorial").GetComponent<TutorialScript> ().Show ();
				}
				AdsManager.ReportEvent("Button Unit Item Craft");
				ButtonCraft ();
				// Returns right after the craft panel opens, so the later name checks are skipped.
				return;
			}
		}

		if (gameObject.name == "ButtonTemp" && TutorialScript.nowTutorial >= 44) {
			AdsManager.ReportEvent("Button Unit Item Temporary");
			UpgradeEquipOff ();
			ButtonTemp ();
		} else if (gameObject.name == "ButtonTrash" && TutorialScript.nowTutorial >= 44) {
			AdsManager.ReportEvent("Button Unit Item Trash");
			ButtonTrash ();
		} else if (gameObject.name == "ButtonBack" ) {
			if (TutorialScript.nowTutorial == 41 || TutorialScript.nowTutorial >= 44) {
				
				if (TutorialScript.nowTutorial == 41) {
					GameObject.Find("Tutorial").GetComponent<TutorialScript> ().ArrowQuit ();
					TutorialScript.nowTutorial++;
					GameObject.Find("Tutorial").GetComponent<TutorialScript> ().Show ();
				}
				AdsManager.ReportEvent("Button Unit Item Back");
				UpgradeEquipOff ();
				ButtonBack ();
				FindTransform (GameObject.Find ("Tab").transform, "Tab3").GetComponent<UnitTab> ().RefreshTab3 ();
				return;
			}
		} else if (gameObject.name == "ButtonUpgrade") {
			if (TutorialScript.nowTutorial == 40 || TutorialScript.nowTutorial >= 44) {
				
				if (TutorialScript.nowTutorial == 40) {
					GameObject.Find("Tutorial").GetComponent<TutorialScript> ().ArrowQuit ();
					TutorialScript.nowTutorial++;
					GameObject.Find("Tutorial").GetComponent<TutorialScript> ().Show ();
				}
				AdsManager.ReportEvent("Button Unit Item Upgrade");
				ButtonUpgrade ();
			}
		}
	}
	/// <summary>
	/// Opens the upgrade panel (ItemArea4) in place of the other areas and shows it empty: both
	/// slot borders hidden and cost "0". UserData.upgradedInventory is not touched here.
	/// </summary>
	void ButtonCraft(){
		FindTransform (parent.transform, "ItemArea1").gameObject.SetActive (false);
		FindTransform (parent.transform, "ItemArea3").gameObject.SetActive (false);
		FindTransform (parent.transform, "ItemArea4").gameObject.SetActive (true);
		GameObject item = FindTransform (transform.parent, "ItemArea4").gameObject;
		FindTransform (FindTransform (item.transform, "Item1"), "Border").gameObject.SetActive (false);
		FindTransform (FindTransform (item.transform, "Item2"), "Border").gameObject.SetActive (false);
		FindTransform (item.transform, "TextCost").GetComponent<TextMesh> ().text = "0";
	}
	/// <summary>
	/// Switches to the temporary inventory panel (ItemArea3) and refills its 16 slots from
	/// UserData.
	/// </summary>
	void ButtonTemp(){
		FindTransform (parent.transform, "ItemArea1").gameObject.SetActive (false);
		FindTransform (parent.transform, "ItemArea3").gameObject.SetActive (true);
		FindTransform (parent.transform, "ItemArea4").gameObject.SetActive (false);
		InfoInventoryTemp ();
	}
	/// <summary>
	/// Merges two copies of the same equipment. Both slots must be filled, share one id and the
	/// first must be below level 10. Gold cost is the higher of the two levelUpPrice entries at
	/// each slot's level. The result level is a + b + 1 capped at 10, e.g. levels 3 and 4 give 8,
	/// and 6 and 5 give 10. A tier 0 item that reaches 10 becomes the next equipment id at level 0.
	/// A tier 1 item is capped at 9.
	/// </summary>
	void ButtonUpgrade(){
		if (UserData.upgradedInventory [0] != 0 && UserData.upgradedInventory [1] != 0) {
			if (UserData.upgradedInventoryContent [0] < 10 && UserData.upgradedInventory [0] == UserData.upgradedInventory [1]) {
				PresetEquipment equip1 = PresetData.equipments [UserData.upgradedInventory [0]];
				PresetEquipment equip2 = PresetData.equipments [UserData.upgradedInventory [1]];
				bool canUpgrade = true;
				// A second slot above level 9 makes the merge fail, and alert2 is shown, even when
				// gold is enough.
				if (UserData.upgradedInventoryContent [0] >= 10 || UserData.upgradedInventoryContent [1] > 9) {
					canUpgrade = false;
				}
				int goldNeed1 = equip1.levelUpPrice [UserData.upgradedInventoryContent [0]];
				int goldNeed2 = equip2.levelUpPrice [UserData.upgradedInventoryContent [1]];
				if (goldNeed2 > goldNeed1) {
					goldNeed1 = goldNeed2;
				}
				if (canUpgrade && UserData.goldPoint >= goldNeed1) {
					// Gold is deducted and the coin display updated before the slots change.
					UserData.goldPoint -= goldNeed1;
					FindTransform (GameObject.Find ("CoinValue").transform, "Text").GetComponent<TextMesh> ().text = "" + UserData.goldPoint;
					int level = UserData.upgradedInventoryContent [0] + UserData.upgradedInventoryContent [1] + 1;
					if (level >= 10) {
						level = 10;
					}
					if (level >= 10 && PresetDefault.EQUIPMENT_TIER[UserData.upgradedInventory [0]] == 0) {
						UserData.upgradedInventory [0]++;
						level = 0;
					} else if(PresetDefault.EQUIPMENT_TIER[UserData.upgradedInventory [0]] == 1 && level >= 9){
						level = 9;
					}
					UserData.upgradedInventoryContent [0] = level;
					// The second slot's item is used up by the merge and its slot is emptied.
					UserData.upgradedInventory [1] = 0;
					UserData.upgradedInventoryContent [1] = 0;
					FindTransform (transform.parent, "TextCost").GetComponent<TextMesh> ().text = "0";
					GameObject border1 = FindTransform (FindTransform (transform.parent, "Item1"), "Border").gameObject;
					GameObject border2 = FindTransform (FindTransform (transform.parent, "Item2"), "Border").gameObject;
					int idx1 = UserData.upgradedInventory [0];
					int content1 = UserData.upgradedInventoryContent [0];
					// The icon is reloaded because the id may have changed to the next tier; level
					// 0 shows no "+" text.
					FindTransform (border1.transform, "BorderContent").GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Icon Equipment/" + idx1);
					if (content1 > 0) {
						FindTransform (border1.transform, "Text").GetComponent<TextMesh> ().text = "+" + content1;
					} else {
						FindTransform (border1.transform, "Text").GetComponent<TextMesh> ().text = "";
					}
					border2.SetActive (false);
					if (effect != null) {
						// The effect is spawned 0.05 nearer in z than the slot border so it sits
						// at a different depth from it.
						Instantiate (effect.transform, new Vector3 (border1.transform.position.x, border1.transform.position.y, border1.transform.position.z - 0.05f), Quaternion.identity);
					}
					GameObject obj = GameData.audioOnce;
					// A copy of the shared one-shot audio prefab is placed at the button and plays
					// the "Audio/holy" clip at volume 1.0.
					Transform audioOnce = Instantiate (obj.transform, new Vector3(transform.position.x, transform.position.y, obj.transform.position.z), Quaternion.identity) as Transform;
					AudioClip audio1 = Resources.Load<AudioClip>("Audio/holy");
					audioOnce.GetComponent<AudioOnce>().Init(audio1, 1.0f);
				} else {
					alert2.SetActive (true);
				}
			}
		}
	}
	void InfoInventoryTemp(){
		GameObject obj1 = FindTransform (transform.parent, "ItemArea3").gameObject;
		// Panel slots Item1 to Item16 map to secondaryInventory indices 0 to 15; an id of 0 means
		// an empty slot and its border is hidden.
		for (int i = 1; i <= 16; i++) {
			GameObject border1 = FindTransform (FindTransform (obj1.transform, "Item" + i).transform, "Border").gameObject;
			if (UserData.secondaryInventory [i - 1] == 0) {
				border1.SetActive (false);
			} else {
				FindTransform (border1.transform, "BorderContent").GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Icon Equipment/" + UserData.secondaryInventory [i - 1]);
				if (UserData.secondaryInventoryContent [i - 1] > 0) {
					FindTransform (border1.transform, "Text").GetComponent<TextMesh> ().text = "+" + UserData.secondaryInventoryContent [i - 1];
				} else {
					FindTransform (border1.transform, "Text").GetComponent<TextMesh> ().text = "";
				}
				border1.SetActive (true);
			}
		}
	}
	void ButtonTrash(){
	}
	/// <summary>
	/// Shows the main areas again and hides the temporary and upgrade panels. The button's
	/// pre-press scale is also restored.
	/// </summary>
	void ButtonBack(){
		FindTransform (parent.transform, "ItemArea1").gameObject.SetActive (true);
		FindTransform (parent.transform, "ItemArea2").gameObject.SetActive (true);
		FindTransform (parent.transform, "ItemArea3").gameObject.SetActive (false);
		FindTransform (parent.transform, "ItemArea4").gameObject.SetActive (false);
		transform.localScale = new Vector3 (x0, y0, z0);
	}
	/// <summary>
	/// Moves each occupied upgrade slot to the first main inventory entry whose id is 0, carrying
	/// its level. If no entry is 0, that item stays in its upgrade slot. Slot 0 is placed first, so
	/// two items land in two different free entries.
	/// </summary>
	void UpgradeEquipOff(){
		if (UserData.upgradedInventory [0] != 0) {
			for (int i = 0; i < UserData.mainInventory.Count; i++) {
				if (UserData.mainInventory [i] == 0) {
					UserData.mainInventory [i] = UserData.upgradedInventory [0];
					UserData.mainInventoryContent [i] = UserData.upgradedInventoryContent [0];
					UserData.upgradedInventory [0] = 0;
					UserData.upgradedInventoryContent [0] = 0;
					break;
				}
			}
		}
		if (UserData.upgradedInventory [1] != 0) {
			for (int i = 0; i < UserData.mainInventory.Count; i++) {
				if (UserData.mainInventory [i] == 0) {
					UserData.mainInventory [i] = UserData.upgradedInventory [1];
					UserData.mainInventoryContent [i] = UserData.upgradedInventoryContent [1];
					UserData.upgradedInventory [1] = 0;
					UserData.upgradedInventoryContent [1] = 0;
					break;
				}
			}
		}
	}
	/// <summary>
	/// Depth-first search that checks the node itself before its children and returns the first
	/// transform whose name matches exactly, or null. Callers use the result at once, so the named
	/// child must exist.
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
