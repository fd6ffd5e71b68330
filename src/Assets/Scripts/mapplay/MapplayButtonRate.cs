/*
 * Handles a button in the rating prompt: a press shrinks it to 90% and a release restores the
 * scale captured at press time. Clicking "ButtonYes" clears GameData.rateNow, grants 2 crystals,
 * sets reward flag 16 and hides the parent panel.
 */
using UnityEngine;

public class MapplayButtonRate : MonoBehaviour
{
    private float x0, y0, z0;
    
	void OnMouseDown ()
    {
        // The scale is captured on every press, so release restores the size the button had at
        // that moment.
        x0 = transform.localScale.x;
        y0 = transform.localScale.y;
        z0 = transform.localScale.z;
		transform.localScale = new Vector3(x0  * 0.9f, y0 * 0.9f, z0);
	}
	
	void OnMouseUp()
    {
		transform.localScale = new Vector3(x0, y0, z0);
	}

    void OnMouseUpAsButton()
    {
        transform.localScale = new Vector3(x0, y0, z0);
        if (gameObject.name == "ButtonYes")
        {
            GameData.rateNow = false;
            UserData.crystalPoint += 2;
            UserData.rewardClaim[16] = 1;
            transform.parent.gameObject.SetActive(false);
        }
    }

    
    /// <summary>
    /// Depth-first name search that starts at parent and returns null when nothing matches.
    /// </summary>
    Transform FindTransform(Transform parent, string name)
    {
        if (parent.name.Equals(name)) { return parent; }

        foreach (Transform child in parent)
        {
            Transform found = FindTransform(child, name);
            if (found != null) { return found; }
        }

        return null;
    }
}
