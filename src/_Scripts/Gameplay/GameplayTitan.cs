/*
 * Shows up to three titan stock entries in the slots Titannium1 to Titannium3, with previous and
 * next arrows. RefreshAll rebuilds referenceStock from the indices of non-zero titanStock entries
 * and fills slot i from referenceStock[i-1+xNow], so it must be called again after xNow changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameplayTitan : MonoBehaviour {
	
	public List<Sprite> icon;
	
	Transform parent;
	GameObject arrowPrev;
	GameObject arrowNext;
	
	public List<int> referenceStock = new List<int>();
	
	public int xNow;
	
	void Start () {
		xNow = 0;
		RefreshAll ();
	}
	
	public void RefreshAll () {
		
		referenceStock = new List<int>();
		
		for (int i=0; i<UserData.titanStock.Count; i++) {
			if (UserData.titanStock[i]!=0) {
				referenceStock.Add (i);
			}
		}
		
		GameObject arrowPrev = FindTransform(transform,"ArrowPrev").gameObject;
		GameObject arrowNext = FindTransform(transform,"ArrowNext").gameObject;
		
		arrowPrev.SetActive(false);
		arrowNext.SetActive(false);
		
		for (int i=1; i<=3; i++) {
			Transform tmp = FindTransform(transform,"Titannium"+i);
			// Example: with five stocked entries and xNow 1, the slots show entries 1 to 3, the
			// previous arrow appears because xNow>0, and the next arrow appears because 1+3<5.
			// Slots past the end are hidden.
			if (i+xNow<=referenceStock.Count) {
				int id = referenceStock[i-1+xNow];
				tmp.gameObject.SetActive(true);
				FindTransform (tmp,"Icon").GetComponent<SpriteRenderer>().sprite = icon[id];
				FindTransform (tmp,"TextCount").GetComponent<TextMesh>().text = "x"+UserData.titanStock[id];
				if (i==1&&xNow>0) {
					arrowPrev.SetActive(true);
				} else if (i==3&&xNow+3<referenceStock.Count) {
					arrowNext.SetActive(true);
				}
			} else {
				tmp.gameObject.SetActive(false);
			}
		}
	}
	
	Transform FindTransform (Transform parent, string name) {
		
		if (parent.name.Equals(name)) {
			return parent;
		}
		for (int i=0; i<parent.childCount; i++) {
			Transform found = FindTransform(parent.GetChild(i),name);
			if (found!=null) {
				return found;
			}
		}
		
		return null;
	}
}
