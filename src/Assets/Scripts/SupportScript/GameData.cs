/*
 * Holds static state shared across scenes: sound prefabs, volume settings, current stage data and
 * notification lists. Its Start loads the two audio prefabs, reads the saved volumes from
 * PlayerPrefs (keeping 1 when a key is absent) and logs a launch event. SaveSoundSettings writes
 * both volumes back and flushes them to storage.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameData : MonoBehaviour {
	public static int beforeScene = 0;
	public static int targetScene = 1;
	public static bool settingEffect = true;
    public static bool settingBlood = true;
    /// <summary>
    /// These multipliers are applied every frame: settingBgm by AudioLoop and settingSfx by
    /// AudioOnce.
    /// </summary>
    public static float settingBgm = 1;
    public static float settingSfx = 1;
    public static bool rateNow = false;
	
	public static bool fromMap = false;
	public static PresetStage stage;

	public static int levelNow;
	public static int difficultyNow;
	public static List<int> enemyLining;
	public static List<PresetCharacter> enemyPreset;
	
	public static List<string> notificationMessage = new List<string>();

    public static List<int> newlyAvailableUnits = new List<int>();
    public static bool isNewlyAvailableUnits = false;

	/// <summary>
	/// Stays null until Start runs, which is why ClickSound checks it first.
	/// </summary>
	public static GameObject audioOnce = null;
	public static GameObject audioLoop = null;

	void Start () {
		audioOnce = Resources.Load<GameObject>("Audio/SoundOnce");
		audioLoop = Resources.Load<GameObject>("Audio/SoundLoop");

        if (PlayerPrefs.HasKey("settingBgm") == true) {
            settingBgm = PlayerPrefs.GetFloat("settingBgm");
        }
        if (PlayerPrefs.HasKey("settingSfx") == true) {
            settingSfx = PlayerPrefs.GetFloat("settingSfx");
        }

		TrackMgr.Track ("App", "Android", "Launch", 1);
	}

    public static void SaveSoundSettings ()
    {
        PlayerPrefs.SetFloat("settingBgm", settingBgm);
        PlayerPrefs.SetFloat("settingSfx", settingSfx);
        
        // Flushes to storage at once instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }
}
