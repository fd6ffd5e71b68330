/*
 * Handles a chapter button on the world map whose chapter number is the digit at index 6 of its
 * object name. Start shows or hides the button and its label based on saved progress. A click,
 * allowed only at certain tutorial steps, stores the chapter and its map type in
 * MapLevelConstants, reports the event and calls StartClose with "MapLevel".
 */
using UnityEngine;

public class MapPlace : MonoBehaviour
{
    public TextMesh text;
    
    public static bool done = false;
    private int mapIndex = 0;
    private string mapType = "campaign";
    
	// Use this for initialization
	void Start () 
    {
        // Only one character is read, so chapters run from 0 to 9, and a non-digit at that
        // position makes int.Parse throw.
        int index = int.Parse("" + gameObject.name[6]);
        mapIndex = index;
        
        // Chapter 1 is always shown and chapter 7 is the trial map. Any other chapter hides when
        // the easy score at (index - 1) * 5 is zero; chapter 3, for example, checks entry 10.
        if (index == 1)
        {
            gameObject.SetActive(true);
            text.gameObject.SetActive(true);
        }
        else if (index == 7)
        {
            mapType = "trial";

            // Seeds the first trial score with 1 once difficulty 3, stage 0 is available, so the
            // check below can show the trial map.
            if (UserData.IsStageAvailable(3,0) && UserData.gameScoreTrial[0] == 0)
            {
                UserData.gameScoreTrial[0] = 1;
            }

            if (PresetDefault.IS_TRIAL_STAGES_AVAILABLE && UserData.gameScoreTrial[0] > 0)
            {
                gameObject.SetActive(true);
                text.gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
                text.gameObject.SetActive(false);
            }
        }
        else if (UserData.gameScoreEasy[(index - 1) * 5] == 0)
        {
            gameObject.SetActive(false);
            text.gameObject.SetActive(false);
        }
	}

    void OnMouseUpAsButton()
    {
        // Accepted at tutorial step 11, which also advances the counter, or from step 36 on.
        if (TutorialScript.nowTutorial == 11 || TutorialScript.nowTutorial >= 36)
        {
            if (TutorialScript.nowTutorial == 11) { TutorialScript.nowTutorial += 1; }
            
            if (mapIndex == 7) { MapLevelConstants.InitTrialBannersToShow(); }

            MapLevelConstants.level = mapIndex;
            MapLevelConstants.levelType = mapType;
            AdsManager.ReportEvent("Button Map Chapter " + mapIndex);
            GameObject.Find("Loading").GetComponent<LoadingAtlas>().StartClose("MapLevel");
        }
    }
}
