/*
 * Confirm button at the end of a level: it shrinks while held, and a release over it leaves the
 * scene through the Loading object under Main Camera. After the first confirmation it ignores
 * further presses.
 */
using UnityEngine;

public class GameplayConfirm : MonoBehaviour
{
    /// <summary>
    /// Set on the first accepted release so the scene change starts only once.
    /// </summary>
    bool isConfirmed;
    private float x0, y0, z0;

    void Awake()
    {
        isConfirmed = false;
    }

    void OnMouseDown()
    {
        if (isConfirmed)
            return;

        x0 = transform.localScale.x;
        y0 = transform.localScale.y;
        z0 = transform.localScale.z;
        transform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
    }

    void OnMouseUp()
    {
        transform.localScale = new Vector3(x0, y0, z0);
    }

    void OnMouseUpAsButton()
    {
        if (isConfirmed)
            return;

        isConfirmed = true;

        transform.localScale = new Vector3(x0, y0, z0);
        // Game speed is set to 1.2 before the loading transition starts.
        Time.timeScale = 1.2f;
        AdsManager.ReportEvent("Button Gameplay Complete Confirm");
        // Tutorial progress past step 44 goes to MapLevel; earlier steps go to MapPlay.
        if (TutorialScript.nowTutorial > 44)
        {
            FindTransform(GameObject.Find("Main Camera").transform, "Loading").GetComponent<LoadingAtlas>().StartClose("MapLevel");
        }
        else
        {
            FindTransform(GameObject.Find("Main Camera").transform, "Loading").GetComponent<LoadingAtlas>().StartClose("MapPlay");
        }
    }

    /// <summary>
    /// Depth-first name search that checks the node before its children and returns the first
    /// match, or null.
    /// </summary>
    Transform FindTransform(Transform parent, string name)
    {
        if (parent.name.Equals(name))
            return parent;
        foreach (Transform t in parent)
        {
            Transform temp = FindTransform(t, name);
            if (temp != null)
                return temp;
        }
        return null;
    }
}
