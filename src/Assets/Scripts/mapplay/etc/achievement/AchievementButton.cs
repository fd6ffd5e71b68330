/*
 * Handles a button inside an achievement row. "ButtonBuy" claims the reward: it reads the row
 * number from the grandparent's name, sets that achievement flag, adds crystals from the reward
 * table, shows the row's "Cross" and the shared "Alert", then hides itself. "ButtonNo" hides its
 * parent panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementButton : MonoBehaviour {
    private float x0, y0, z0;
    /// <summary>
    /// Crystal reward per row: row idx uses entry idx - 1, so row 3 gives 20.
    /// </summary>
    private List<int> reward = new List<int> { 5, 10, 20, 25, 25, 30, 35, 40 };

	void OnMouseDown () {
        x0 = transform.localScale.x;
        y0 = transform.localScale.y;
        z0 = transform.localScale.z;
		transform.localScale = new Vector3(x0  * 0.9f, y0 * 0.9f, z0);
	}
	
	void OnMouseUp(){
		transform.localScale = new Vector3(x0, y0, z0);
	}

    void OnMouseUpAsButton()
    {
        transform.localScale = new Vector3(x0, y0, z0);
        if (gameObject.name == "ButtonBuy")
        {
            // The row number is the single character at index 4, so rows 1 to 8 map onto the eight
            // rewards and achievement flags.
            int idx = int.Parse("" + transform.parent.parent.gameObject.name[4]);
            AdsManager.ReportEvent("Button Achievement Reward " + idx);
            UserData.achievement[idx-1] = 1;
            UserData.crystalPoint += reward[idx-1];

            FindTransform(transform.parent.parent, "Cross").gameObject.SetActive(true);
            // "Alert" is searched one level above the row, so it can sit beside the rows rather
            // than inside one.
            FindTransform(transform.parent.parent.parent, "Alert").gameObject.SetActive(true);
            gameObject.SetActive(false);
        }
        else if (gameObject.name == "ButtonNo")
        {
            transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Depth-first name search that starts at parent and returns null when nothing matches.
    /// </summary>
    Transform FindTransform(Transform parent, string name){
        if (parent.name.Equals(name)) { return parent; }

        foreach (Transform child in parent)
        {
            Transform found = FindTransform(child, name);
            if (found != null) { return found; }
        }

        return null;
    }
}
