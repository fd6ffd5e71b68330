/*
 * Controls the main map scene. Start resets the back state, forces a garbage collection, runs the
 * tutorial check, opens "AlertRate" when GameData.rateNow is set, and tracks a page view. Update
 * maps Escape to closing the settings panel or quitting the application, but only after the
 * tutorial counter reaches 44.
 */
using UnityEngine;

public class MapplayConstants : MonoBehaviour
{
    /// <summary>
    /// Update treats 1 as "settings panel open" and sets it back to 0 after closing that panel.
    /// </summary>
    public static int back = 0;
    
    // Use this for initialization
    void Start ()
    {
        back = 0;
        System.GC.Collect();
        CheckTutorial();
        
        if (GameData.rateNow)
        {
            FindTransform(GameObject.Find("Button").transform, "AlertRate").gameObject.SetActive(true);
        }
        
        TrackMgr.Track("Page", "MainMap", "View", 1);
    }
    
    void Update()
    {
        // Escape does nothing before tutorial step 44. After that, it closes "Setting" when back
        // is 1 and quits otherwise.
        if (Input.GetKeyUp(KeyCode.Escape) && TutorialScript.nowTutorial >= 44)
        {
            if (back == 1)
            {
                FindTransform(GameObject.Find("Button").transform, "Setting").gameObject.SetActive(false);
                back = 0;
            }
            else
            {
                Application.Quit();
            }
        }
    }

    void CheckTutorial()
    {
        Debug.Log("TutorialScript.nowTutorial:" + TutorialScript.nowTutorial);
        TutorialScript tutorial = GameObject.Find("Tutorial").GetComponent<TutorialScript>();
        
        // Either saved tutorial flag moves the counter to 45, past every branch below.
        if (UserData.tutorial || UserData.isTutorial > 0)
        {
            TutorialScript.nowTutorial = 45;
        }

        if (TutorialScript.nowTutorial == 0)
        {
            // Counter 0 means a fresh start: saved data is reset, both currencies and the first
            // scores are zeroed, and inventory slots 0 and 1 are set to 1 with content 0 before
            // the tutorial is shown.
            UserData.ResetData();
            UserData.goldPoint = 0;
            UserData.crystalPoint = 0;

            UserData.gameScoreEasy[0] = 0;
            UserData.gameScoreMedium[0] = 0;
            UserData.gameScoreHard[0] = 0;

            UserData.gameWinCountEasy[0] = 0;
            UserData.gameScoreEasy[1] = 0;
            UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[2]] = 0;
            UserData.characterSkillLock[2] = 0;
            UserData.characterLock[19] = 0;

            UserData.mainInventory[0] = 1;
            UserData.mainInventoryContent[0] = 0;
            UserData.mainInventory[1] = 1;
            UserData.mainInventoryContent[1] = 0;
            UserData.characterLock[19] = 0;
            tutorial.Show();
        }

        else if (TutorialScript.nowTutorial == 11)
        {
            // Steps 11 and 29 only show the tutorial again and leave the data untouched.
            tutorial.Show();
        }

        else if (TutorialScript.nowTutorial == 29)
        {
            tutorial.Show();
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
