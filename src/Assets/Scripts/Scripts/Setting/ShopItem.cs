/*
 * Fills three shop slots from parallel lists (`price`, `value`, `best`, `iconImage`), starting at
 * entry `xNow` and wrapping back to 0. When the first entry is the Titan unlock and all titans are
 * already unlocked, that entry is removed from four of the lists. Store price lookups change with
 * it: with the unlock entry present, entry 0 uses product 10 and entry k uses k - 1. After
 * removal, entry k uses k.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopItem : MonoBehaviour {
	public List<float> price;
	public List<int> value;
	public List<int> best;
	public List<Sprite> iconImage, bestImage;
	public List<GameObject> items;
	public bool isTitanUnlocked;
	/// <summary>
	/// Static, so it is shared by every ShopItem and reset to 0 in Start.
	/// </summary>
	public static int xNow = 0;

	void Start () {
		xNow = 0;
		RefreshItem();
		TrackMgr.Track("Page", "Shop", "View", 1);
	}

	void Update() {
		if(Input.GetKeyUp(KeyCode.Escape))
			GameObject.Find("Loading").GetComponent<LoadingAtlas>().StartClose("MapPlay");
	}

	public void RefreshItem() {
		int i4 = xNow;
		// The unlock entry is recognised by value 0 and price 9.99. `bestImage` is not trimmed
		// because it is indexed by the `best` values, not by position.
		if(value[0] == 0 && price[0] == 9.99f) {
			isTitanUnlocked = UserData.IsAllTitanUnlocked();
			if(isTitanUnlocked) {
				price.RemoveAt(0);
				value.RemoveAt(0);
				best.RemoveAt(0);
				iconImage.RemoveAt(0);
			}
		}
		for(int i = 0; i < 3; i++) {
			FindTransform(items[i].transform, "Icon").GetComponent<SpriteRenderer>().sprite = iconImage[i4];
			// `best[i4]` chooses which badge sprite from `bestImage` this entry shows.
			FindTransform(items[i].transform, "Best").GetComponent<SpriteRenderer>().sprite = bestImage[best[i4]];
			if(!isTitanUnlocked) {
				if(i4 == 0) {
					FindTransform(items[i].transform, "TextPrice").GetComponent<TextMesh>().text = string.Empty + StoreWrapper.GetFormattedPrice(10);
					FindTransform(items[i].transform, "TextValue").GetComponent<TextMesh>().text = "Unlock@Titans".Replace("@", "\n");
				}
				else {
					// With the unlock entry first, crystal pack entries sit one place after their
					// store index, so entry 3 asks for product 2.
					int i5 = i4 - 1;
					FindTransform(items[i].transform, "TextPrice").GetComponent<TextMesh>().text = string.Empty + StoreWrapper.GetFormattedPrice(i5);
					FindTransform(items[i].transform, "TextValue").GetComponent<TextMesh>().text = (value[i4] + "@Crystals").Replace("@", "\n");
				}
			}
			else {
				int i5 = i4;
				FindTransform(items[i].transform, "TextPrice").GetComponent<TextMesh>().text = string.Empty + StoreWrapper.GetFormattedPrice(i5);
				FindTransform(items[i].transform, "TextValue").GetComponent<TextMesh>().text = (value[i4] + "@Crystals").Replace("@", "\n");
			}
			// Wraps past the end of the list. With `xNow` 4 and five icons, the slots show entries
			// 4, 0 and 1.
			i4++;
			if(i4 >= iconImage.Count)
				i4 = 0;
		}
	}

	/// <summary>
	/// Depth-first search that tests the start transform itself first. It returns the first match
	/// or null.
	/// </summary>
	Transform FindTransform(Transform parent, string name) {
		if(parent.name.Equals(name))
			return parent;
		foreach(Transform child in parent) {
			Transform t = FindTransform(child, name);
			if(t != null)
				return t;
		}
		return null;
	}
}
