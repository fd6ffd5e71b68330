/*
 * Handles a clickable element of an alchemy row, either its "Unit" or its "ButtonBuy". Start finds
 * AlchemyConstants on "Constants" and reads the row number from the digit at index 4 of the row's
 * name: the parent's name for Unit, the grandparent's for ButtonBuy. Every click passes the row to
 * SetTempleArea. ButtonBuy then compares GetPrice(index) with crystalPoint and opens "Alert1" when
 * the player can afford it, or "Alert2" when not.
 */
using UnityEngine;

public class AlchemyButton : MonoBehaviour {
    private float x0, y0, z0;
    private AlchemyConstants script;
    private int index;
	
	void Start () {
        script = GameObject.Find("Constants").GetComponent<AlchemyConstants>();
        // An object with any other name keeps index 0.
        if (gameObject.name == "Unit")
        {
            index = int.Parse("" + transform.parent.gameObject.name[4]);
        }
        else if (gameObject.name == "ButtonBuy")
        {
            index = int.Parse("" + transform.parent.parent.gameObject.name[4]);
        }
	}
	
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
        script.SetTempleArea(index);
        if (gameObject.name == "ButtonBuy")
        {
            AdsManager.ReportEvent("Button Alchemy Upgrade " + index);
            // A price equal to the current balance counts as affordable. No crystals are deducted
            // here; AlchemyButtonAlert subtracts them on "ButtonYes".
            if (script.GetPrice(index) <= UserData.crystalPoint)
            {
                script.SetTempleArea(index);
                FindTransform(GameObject.Find("Alert").transform, "Alert1").gameObject.SetActive(true);
            }
            else
            {
                FindTransform(GameObject.Find("Alert").transform, "Alert2").gameObject.SetActive(true);
            }
        }
        else
        {
            AdsManager.ReportEvent("Button Alchemy View " + index);
        }
    }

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
