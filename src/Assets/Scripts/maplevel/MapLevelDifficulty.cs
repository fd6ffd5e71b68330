/*
 * Drives one difficulty button of a map level. Start records the authored scale, reads the
 * difficulty from the object name and collapses the button to zero scale. SetLocking, given a
 * level id, decides from UserData whether the stage is playable and, if it is not, swaps in a
 * locked sprite and keeps a lock message. While isAnimateLevel is set, Update grows or shrinks the
 * button by 0.1 per frame and flips visible when it finishes. Mouse handlers give press feedback
 * only to enabled buttons and show the lock hint only on locked ones. A click stores the chosen
 * level, difficulty and stage preset in static fields, then opens the "Alert" panel.
 */
using UnityEngine;

public class MapLevelDifficulty : MonoBehaviour
{
    /// <summary>
    /// While true, Update animates the scale toward full size or zero depending on visible; it is
    /// cleared once the target is reached.
    /// </summary>
    public bool isAnimateLevel = false;
    public bool visible;
    /// <summary>
    /// Authored scale captured in Start; press feedback and the grow animation return to these
    /// values.
    /// </summary>
    private float x0, y0, z0;
    
    /// <summary>
    /// Values 0, 1 and 2 come from the object name; 3 is set only by SetLocking when the level type
    /// is "trial".
    /// </summary>
    private int difficulty = 0;
    private bool isEnabled = false;
    private int currentLevelId;
    private string lockMessage = string.Empty;
    
	// Use this for initialization
	void Start ()
	{
        x0 = transform.localScale.x;
        y0 = transform.localScale.y;
        z0 = transform.localScale.z;

        // A name containing none of the three words leaves difficulty at its current value, 0 on
        // first run.
        if (gameObject.name.Contains("Easy")) { difficulty = 0; }
        else if (gameObject.name.Contains("Medium")) { difficulty = 1; }
        else if (gameObject.name.Contains("Hard")) { difficulty = 2; }
        
		// The button starts invisible; only the grow animation in Update, or OnMouseUp on an
		// enabled button, brings back the stored scale.
		transform.localScale = new Vector3(0,0,0);
	}

    public void SetLocking(int levelId)
    {
        currentLevelId = levelId;

        // Difficulty is worked out again on every call, so a "trial" level type overrides whatever
        // the name says.
        if (MapLevelConstants.levelType == "trial") { difficulty = 3; }
        else if (gameObject.name.Contains("Easy")) { difficulty = 0; }
        else if (gameObject.name.Contains("Medium")) { difficulty = 1; }
        else if (gameObject.name.Contains("Hard")) { difficulty = 2; }
        
        SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();

        if (UserData.IsStageAvailable(difficulty, levelId))
        {
            isEnabled = true;
        }
        else
        {
            // lockMessage is set only on the locked path, and OnMouseEnter shows it only while
            // isEnabled is false.
            lockMessage = UserData.GetStageLockedMessage(difficulty, levelId);
            
            switch(difficulty)
            {
                case 0:
                    sr.sprite = MapLevelConstants.instance.normalSpriteLocked;
                    break;

                case 1:
                    sr.sprite = MapLevelConstants.instance.hardSpriteLocked;
                    break;

                case 2:
                    sr.sprite = MapLevelConstants.instance.epicSpriteLocked;
                    break;

                // Trial stages choose a locked sprite by level id: ids below 4 use the normal
                // sprite, 4 to 7 the hard one, and 8 or more the epic one; levelId 5, for example,
                // gets hardSpriteLocked.
                case 3:
                    if (levelId < 4) sr.sprite = MapLevelConstants.instance.normalSpriteLocked;
                    else if (levelId < 8) sr.sprite = MapLevelConstants.instance.hardSpriteLocked;
                    else sr.sprite = MapLevelConstants.instance.epicSpriteLocked;

                    break;
            }
        }
    }
    
    void OnMouseDown ()
    {
        // x and y shrink to 90% of the stored scale, while z stays unchanged.
        if (isEnabled) { transform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0); }
    }

    void OnMouseUp()
    {
        if (isEnabled) { transform.localScale = new Vector3(x0, y0, z0); }
    }

    void OnMouseEnter()
    {
        if (!isEnabled) LevelUnlockInfo.Show(lockMessage, transform.position);
    }

    void OnMouseExit()
    {
        if (!isEnabled) LevelUnlockInfo.Hide();
    }
    
    void OnMouseUpAsButton()
    {
        // A click is accepted at tutorial step 13 on a difficulty-0 button, even if that button is
        // locked, or from step 36 on for any enabled button.
        if ((TutorialScript.nowTutorial == 13 && difficulty == 0) || (TutorialScript.nowTutorial >= 36 && isEnabled))
        {
            // Advances the tutorial one step: the arrow is removed before the increment and the
            // next step is shown after it.
            if (TutorialScript.nowTutorial == 13)
            {
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
                TutorialScript.nowTutorial += 1;
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
            }

            LevelUnlockInfo.Hide();
            MapLevelAlert.isInit = true;

            // The selection goes out through static fields on MapLevelConstants and GameData, and
            // GameData.stage gets the preset named for the difficulty.
            MapLevelConstants.levelChoosen = currentLevelId;
            MapLevelConstants.levelDifficulty = difficulty;

            if (difficulty == 0)
                GameData.stage = PresetData.GetStagePreset(MapLevelConstants.levelChoosen, "stage_campaign_easy");

            else if (difficulty == 1)
                GameData.stage = PresetData.GetStagePreset(MapLevelConstants.levelChoosen, "stage_campaign_medium");

            else if (difficulty == 2)
                GameData.stage = PresetData.GetStagePreset(MapLevelConstants.levelChoosen, "stage_campaign_hard");

            else if (difficulty == 3)
                GameData.stage = PresetData.GetStagePreset(MapLevelConstants.levelChoosen, "stage_trial");

            GameData.levelNow = MapLevelConstants.levelChoosen;
            GameData.difficultyNow = difficulty;
            
            AdsManager.ReportEvent("Button Map Select Stage " + GameData.levelNow + " - Difficulty " + GameData.difficultyNow);

            // "Alert" is found by a recursive name search under "AlertParent", so it can be nested
            // at any depth and still be inactive.
            FindTransform(GameObject.Find("AlertParent").transform, "Alert").gameObject.SetActive(true);
        }
    }

    void Update ()
    {
        if (isAnimateLevel)
        {
            if (!visible)
            {
                transform.localScale += new Vector3 (0.1f, 0.1f, 0.1f);
                // Growth stops once x reaches x0, and y and z are snapped to their stored values
                // at the same moment; with x0 = 1 that takes roughly ten frames.
                if (transform.localScale.x >= x0)
                {
                    isAnimateLevel = false;
                    visible = true;
                    transform.localScale = new Vector3 (x0, y0, z0);
                }
            }
            else
            {
                transform.localScale -= new Vector3 (0.1f, 0.1f, 0.1f);
                if (transform.localScale.x <= 0)
                {
                    isAnimateLevel = false;
                    visible = false;
                    transform.localScale = new Vector3 (0, 0, 0);
                    // Shrinking ends by deactivating the object, which also stops any further
                    // Update calls.
                    gameObject.SetActive(false);
                }
            }
        }
    }
    
    /// <summary>
    /// Depth-first search that returns the first transform, starting with parent itself, whose name
    /// matches; it returns null when nothing matches.
    /// </summary>
    Transform FindTransform(Transform parent, string name)
    {
        if (parent.name.Equals(name)) { return parent; }

        foreach (Transform child in parent)
        {
            Transform found = FindTransform(child, name);
            if (found != null) return found;
        }

        return null;
    }
}
