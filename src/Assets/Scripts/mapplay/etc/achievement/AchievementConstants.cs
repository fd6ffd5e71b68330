/*
 * Builds the achievement screen from saved progress. Start runs eight checks, one for each row
 * "Unit1" to "Unit8", and then tracks a page view. Each check writes a progress text into the
 * row's "TextProgress" TextMesh. It then either marks the row as claimed, when its
 * UserData.achievement flag is 1, or enables "ButtonBuy" and hides "Crystal" when the goal is met.
 * A row in neither state keeps its authored look, and a claimed row skips the goal test. Escape
 * saves user data and calls StartClose with "MapPlay".
 */
using UnityEngine;

public class AchievementConstants : MonoBehaviour {
	
	void Start () {
        CheckUnit1();
        CheckUnit2();
        CheckUnit3();
        CheckUnit4();
        CheckUnit5();
        CheckUnit6();
        CheckUnit7();
        CheckUnit8();
        TrackMgr.Track("Page", "Achievement", "View", 1);
	}

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Saving before leaving keeps the crystals and flags that AchievementButton changed on
            // this screen.
            UserData.SaveUserData();
            GameObject.Find("Loading").GetComponent<LoadingAtlas>().StartClose("MapPlay");
        }
    }

    /// <summary>
    /// Counts nonzero characterLock entries from index 17 to 88, with a goal of 10.
    /// </summary>
    void CheckUnit1()
    {
        int count = 0;
        for (int i = 17; i < 89; i++)
        {
            // The break runs before the increment, so the count stops at 10; with 12 unlocked
            // entries, the text reads "Recruited 10 Unit.".
            if (count == 10) { break; }
            if (UserData.characterLock[i] != 0)
                count++;
        }
        FindTransform(FindTransform(transform, "Unit1"), "TextProgress").GetComponent<TextMesh>().text = "Recruited " + count + " Unit.";
        if (UserData.achievement[0] == 1)
        {
            // Claimed state: the cross is shown and both the claim button and the crystal icon are
            // hidden.
            Transform unlock = FindTransform(FindTransform(transform, "Unit1"), "Unlock");
            FindTransform(FindTransform(transform, "Unit1"), "Cross").gameObject.SetActive(true);
            FindTransform(unlock, "ButtonBuy").gameObject.SetActive(false);
            FindTransform(unlock, "Crystal").gameObject.SetActive(false);
        }
        else if (count >= 10)
        {
            // Goal met but not yet claimed: the claim button is shown in place of the crystal
            // icon.
            Transform unlock = FindTransform(FindTransform(transform, "Unit1"), "Unlock");
            FindTransform(unlock, "ButtonBuy").gameObject.SetActive(true);
            FindTransform(unlock, "Crystal").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Counts easy-mode scores equal to 2 across the whole list. The text always says "of 30", and
    /// the button appears at 30 or more.
    /// </summary>
    void CheckUnit2()
    {
        int count = 0;
        for (int i = 0; i < UserData.gameScoreEasy.Count; i++)
        {
            if (UserData.gameScoreEasy[i] == 2) { count++; }
        }
        FindTransform(FindTransform(transform, "Unit2"), "TextProgress").GetComponent<TextMesh>().text = count + " of 30.";
        if (UserData.achievement[1] == 1)
        {
            Transform unlock = FindTransform(FindTransform(transform, "Unit2"), "Unlock");
            FindTransform(FindTransform(transform, "Unit2"), "Cross").gameObject.SetActive(true);
            FindTransform(unlock, "ButtonBuy").gameObject.SetActive(false);
            FindTransform(unlock, "Crystal").gameObject.SetActive(false);
        }
        else if (count >= 30)
        {
            Transform unlock = FindTransform(FindTransform(transform, "Unit2"), "Unlock");
            FindTransform(unlock, "ButtonBuy").gameObject.SetActive(true);
            FindTransform(unlock, "Crystal").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// i runs from 7 to 16 but reads titanLocked[i - 7], so only entries 0 to 9 are checked; the
    /// count stops at 3, which is also the goal.
    /// </summary>
    void CheckUnit3()
    {
        int count = 0;
        for (int i = 7; i < 17; i++)
        {
            if (count == 3) { break; }
            if (UserData.titanLocked[i - 7] != 0)
                count++;
        }
        FindTransform(FindTransform(transform, "Unit3"), "TextProgress").GetComponent<TextMesh>().text = count + " of 3.";
        if (UserData.achievement[2] == 1)
        {
            Transform unlock = FindTransform(FindTransform(transform, "Unit3"), "Unlock");
            FindTransform(FindTransform(transform, "Unit3"), "Cross").gameObject.SetActive(true);
            FindTransform(unlock, "ButtonBuy").gameObject.SetActive(false);
            FindTransform(unlock, "Crystal").gameObject.SetActive(false);
        }
        else if (count >= 3)
        {
            Transform unlock = FindTransform(FindTransform(transform, "Unit3"), "Unlock");
            FindTransform(unlock, "ButtonBuy").gameObject.SetActive(true);
            FindTransform(unlock, "Crystal").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the raw kill total; the claim button appears at 10000 kills.
    /// </summary>
    void CheckUnit4()
    {
        FindTransform(FindTransform(transform, "Unit4"), "TextProgress").GetComponent<TextMesh>().text = UserData.gamePlayKills.ToString() + " unit killed.";
        if (UserData.achievement[3] == 1)
        {
            Transform unlock = FindTransform(FindTransform(transform, "Unit4"), "Unlock");
            FindTransform(FindTransform(transform, "Unit4"), "Cross").gameObject.SetActive(true);
            FindTransform(unlock, "ButtonBuy").gameObject.SetActive(false);
            FindTransform(unlock, "Crystal").gameObject.SetActive(false);
        }
        else if (UserData.gamePlayKills >= 10000)
        {
            Transform unlock = FindTransform(FindTransform(transform, "Unit4"), "Unlock");
            FindTransform(unlock, "ButtonBuy").gameObject.SetActive(true);
            FindTransform(unlock, "Crystal").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the raw gold total; the claim button appears at 100000.
    /// </summary>
    void CheckUnit5()
    {
        FindTransform(FindTransform(transform, "Unit5"), "TextProgress").GetComponent<TextMesh>().text = "PROGRESS: " + UserData.goldCollected.ToString();
        if (UserData.achievement[4] == 1)
        {
            Transform unlock = FindTransform(FindTransform(transform, "Unit5"), "Unlock");
            FindTransform(FindTransform(transform, "Unit5"), "Cross").gameObject.SetActive(true);
            FindTransform(unlock, "ButtonBuy").gameObject.SetActive(false);
            FindTransform(unlock, "Crystal").gameObject.SetActive(false);
        }
        else if (UserData.goldCollected >= 100000)
        {
            Transform unlock = FindTransform(FindTransform(transform, "Unit5"), "Unlock");
            FindTransform(unlock, "ButtonBuy").gameObject.SetActive(true);
            FindTransform(unlock, "Crystal").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same rule as CheckUnit2, applied to medium-mode scores, with a goal of 30.
    /// </summary>
    void CheckUnit6()
    {
        int count = 0;
        for (int i = 0; i < UserData.gameScoreMedium.Count; i++)
        {
            if (UserData.gameScoreMedium[i] == 2) { count++; }
        }
        FindTransform(FindTransform(transform, "Unit6"), "TextProgress").GetComponent<TextMesh>().text = count + " of 30.";
        if (UserData.achievement[5] == 1)
        {
            Transform unlock = FindTransform(FindTransform(transform, "Unit6"), "Unlock");
            FindTransform(FindTransform(transform, "Unit6"), "Cross").gameObject.SetActive(true);
            FindTransform(unlock, "ButtonBuy").gameObject.SetActive(false);
            FindTransform(unlock, "Crystal").gameObject.SetActive(false);
        }
        else if (count >= 30)
        {
            Transform unlock = FindTransform(FindTransform(transform, "Unit6"), "Unlock");
            FindTransform(unlock, "ButtonBuy").gameObject.SetActive(true);
            FindTransform(unlock, "Crystal").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same rule as CheckUnit2, applied to hard-mode scores, with a goal of 30.
    /// </summary>
    void CheckUnit7()
    {
        int count = 0;
        for (int i = 0; i < UserData.gameScoreHard.Count; i++)
        {
            if (UserData.gameScoreHard[i] == 2) { count++; }
        }
        FindTransform(FindTransform(transform, "Unit7"), "TextProgress").GetComponent<TextMesh>().text = count + " of 30.";
        if (UserData.achievement[6] == 1)
        {
            Transform unlock = FindTransform(FindTransform(transform, "Unit7"), "Unlock");
            FindTransform(FindTransform(transform, "Unit7"), "Cross").gameObject.SetActive(true);
            FindTransform(unlock, "ButtonBuy").gameObject.SetActive(false);
            FindTransform(unlock, "Crystal").gameObject.SetActive(false);
        }
        else if (count >= 30)
        {
            Transform unlock = FindTransform(FindTransform(transform, "Unit7"), "Unlock");
            FindTransform(unlock, "ButtonBuy").gameObject.SetActive(true);
            FindTransform(unlock, "Crystal").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Counts trial scores equal to 2. The text's denominator is the trial list's length, while the
    /// claim button appears once the count reaches 10.
    /// </summary>
    void CheckUnit8()
    {
        int count = 0;
        for (int i = 0; i < UserData.gameScoreTrial.Count; i++)
        {
            if (UserData.gameScoreTrial[i] == 2) { count++; }
        }
        FindTransform(FindTransform(transform, "Unit8"), "TextProgress").GetComponent<TextMesh>().text = count + " of " + UserData.gameScoreTrial.Count + ".";
        if (UserData.achievement[7] == 1)
        {
            Transform unlock = FindTransform(FindTransform(transform, "Unit8"), "Unlock");
            FindTransform(FindTransform(transform, "Unit8"), "Cross").gameObject.SetActive(true);
            FindTransform(unlock, "ButtonBuy").gameObject.SetActive(false);
            FindTransform(unlock, "Crystal").gameObject.SetActive(false);
        }
        else if (count >= 10)
        {
            Transform unlock = FindTransform(FindTransform(transform, "Unit8"), "Unlock");
            FindTransform(unlock, "ButtonBuy").gameObject.SetActive(true);
            FindTransform(unlock, "Crystal").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Depth-first name search that starts at parent and returns null when nothing matches. Each
    /// check above calls it twice, first for the row and then for the child.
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
