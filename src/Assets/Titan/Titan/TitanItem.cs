/*
 * Makes a carousel icon clickable. Pressing shrinks it to 90% and releasing restores it. A
 * completed click shifts TitanConstants.xNow by the icon's slot offset, wraps the index and
 * redraws.
 */
using UnityEngine;

public class TitanItem : MonoBehaviour {

	private float x0, y0, z0;
	private int index;
	private TitanConstants script;

	void Start () {
		script = GameObject.Find("Constants").GetComponent<TitanConstants>();
		// The fifth character of the name is the slot digit, so Item1 yields 1.
		index = int.Parse("" + name[4]);
	}

	void OnMouseDown () {
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		transform.localScale = new Vector3(x0*0.9f, y0*0.9f, z0);
	}

	void OnMouseUp () {
		transform.localScale = new Vector3(x0, y0, z0);
	}
    
    void OnMouseUpAsButton () {
        // Slot 1 steps back one, slot 2 leaves the index unchanged and slot 3 steps forward.
        TitanConstants.xNow += index-2;
        if (TitanConstants.xNow < 0) {
			TitanConstants.xNow = script.icon.Count-1;
		}
		else if (TitanConstants.xNow > script.icon.Count-1) {
			TitanConstants.xNow = 0;
		}
		script.RefreshAll();
    }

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
}
