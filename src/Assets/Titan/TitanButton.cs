/*
 * Runs the titan shop buttons: ButtonBuy checks whether the titan selected by TitanConstants.xNow
 * can be unlocked or restocked and opens one of three alerts. ButtonYes carries out the purchase,
 * and any other button acts as cancel; both then close their parent panel. Each press shrinks the
 * button to 90% and restores it on release. A locked titan (titanLocked 0) is paid for in karma,
 * except indices 2, 5 and 8, which go through ShopListener. An unlocked titan gains stock instead,
 * paid in gold, or in crystals for index 9.
 */
using UnityEngine;
using System.Collections.Generic;

public class TitanButton : MonoBehaviour
{
    private float x0;
    private float y0;
    private float z0;
    /// <summary>
    /// Price lookup and RefreshText come from the TitanConstants on the object named "Constants".
    /// </summary>
    private TitanConstants script;
    private GameObject alert1;
    private GameObject alert2;
    private GameObject alert3;

	void Start()
	{
        script = GameObject.Find("Constants").GetComponent<TitanConstants>();
        // The alerts are searched for under the grandparent, so all three must exist somewhere
        // below it.
        alert1 = FindTransform(transform.parent.parent, "Alert1").gameObject;
        alert2 = FindTransform(transform.parent.parent, "Alert2").gameObject;
        alert3 = FindTransform(transform.parent.parent, "Alert3").gameObject;
	}

    void OnMouseDown()
    {
        // Scale is captured at each press, so the restore uses whatever scale the button had when
        // pressed.
        x0 = transform.localScale.x;
        y0 = transform.localScale.y;
        z0 = transform.localScale.z;

        // Only x and y shrink to 90%; for example, a scale of 1,1,1 becomes 0.9,0.9,1.
        transform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
    }

    void OnMouseUp()
    {
        transform.localScale = new Vector3(x0, y0, z0);
    }

    void OnMouseUpAsButton()
    {
        // Restores the same saved scale that OnMouseUp also sets.
        transform.localScale = new Vector3(x0, y0, z0);

        if (gameObject.name == "ButtonBuy")
        {
            // 0 marks a titan not yet unlocked. Indices 2, 5 and 8 always open alert1; the others
            // need karmaPoint of at least GetPrice, otherwise alert2 opens.
            if (UserData.titanLocked[TitanConstants.xNow] == 0)
            {
                AdsManager.ReportEvent("Button Titan Unlock");
                if (TitanConstants.xNow == 2 || TitanConstants.xNow == 5 || TitanConstants.xNow == 8)
                {
                    alert1.SetActive(true);
                }
                else if (UserData.karmaPoint >= script.GetPrice(TitanConstants.xNow))
                    alert1.SetActive(true);
                else
                    alert2.SetActive(true);
            }
            else
            {
                AdsManager.ReportEvent("Button Titan Stock");

                // Stock purchase for character 7 + xNow: index 9 costs chara9Price in crystals,
                // and the others cost the character's price in gold.
                PresetCharacter c = LocalData.GetUserCharacter(7 + TitanConstants.xNow);

                bool enoughCurrency = false;

                if (TitanConstants.xNow != 9)
                    enoughCurrency = UserData.goldPoint >= c.price;
                else
                    enoughCurrency = UserData.crystalPoint >= TitanConstants.chara9Price;

                if (enoughCurrency)
                {
                    // Stock is capped: alert1 opens only below 10, so with 10 held alert3 opens
                    // instead.
                    if (UserData.titanStock[c.id - 7] < 10)
                        alert1.SetActive(true);
                    else
                        alert3.SetActive(true);
                }
                else
                    alert2.SetActive(true);
            }
        }
        else
        {
            if (gameObject.name == "ButtonYes")
            {
                AdsManager.ReportEvent("Button Titan Confirm Buy");
                // Funds and the cap are not checked again here; ButtonBuy checked them before
                // showing alert1.
                if (UserData.titanLocked[TitanConstants.xNow] == 0)
                {
                    if (TitanConstants.xNow == 2 || TitanConstants.xNow == 5 || TitanConstants.xNow == 8)
                    {
                        // Maps index 2 to 7, 5 to 8 and 8 to 9 for ShopListener.Init; these titans
                        // are neither charged nor unlocked in this method.
                        int xDistance = 7;
                        if (TitanConstants.xNow == 5)
                            xDistance = 8;
                        else if (TitanConstants.xNow == 8)
                            xDistance = 9;

                        GameObject.Find("ShopListener").GetComponent<ShopListener>().Init(xDistance);
                    }
                    else
                    {
                        UserData.titanLocked[TitanConstants.xNow] = 1;

                        UserData.karmaPoint -= script.GetPrice(TitanConstants.xNow);
                    }
                }
                else
                {
                    PresetCharacter c = LocalData.GetUserCharacter(7 + TitanConstants.xNow);
                    List<int> titanStock = UserData.titanStock;
                    // The stock slot is c.id - 7, and the charge comes from the same currency
                    // ButtonBuy checked.
                    titanStock[c.id - 7]++;

                    if (TitanConstants.xNow != 9)
                    {
                        UserData.goldPoint -= c.price;
                    }
                    else
                        UserData.crystalPoint -= TitanConstants.chara9Price;
                }

                script.RefreshText();

                // xNow is 0-based, so xNow 2 is tracked as "Titan3". The "Unlock" label is sent
                // for both unlock and stock purchases.
                TrackMgr.Track("Purchase", "Titan" + (TitanConstants.xNow + 1), "Unlock", 1);
            }
            else
            {
                AdsManager.ReportEvent("Button Titan Cancel Buy");
                TrackMgr.Track("Purchase", "Titan" + (TitanConstants.xNow + 1), "Cancel", 1);
            }

            // Closes the parent panel after ButtonYes or any other button.
            transform.parent.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Depth-first search of parent and its descendants for an exact name; returns null when
    /// absent, and Start dereferences the result unchecked.
    /// </summary>
    Transform FindTransform(Transform parent, string name)
    {
        if (parent.name.Equals(name))
            return parent;

        foreach (Transform child in parent)
        {
            Transform t = FindTransform(child, name);
            if (t != null)
                return t;
        }

        return null;
    }
}
