using UnityEngine;

// Times each battle and, when recording is on, logs it through PlayLogger into the player's records.
public static class PlayRecorder
{
	public static bool isEnabled = false;
	public static float playTimeTotal = 0;

	public static void Init()
	{
		playTimeTotal = 0;
		if (isEnabled) PlayLogger.Start(GameData.levelNow, GameData.difficultyNow);
	}

	public static void Record()
	{
		playTimeTotal += Time.deltaTime;
	}

	public static void Save(bool isWin)
	{
		if (!isEnabled || PlayLogger.play == null) return;
		PresetStage stage = GameData.stage;
		PlayLogger.Stop(isWin, GameStat.unitKilled, 0, stage == null ? 0 : stage.experienceReward, 0, 0,
			stage == null ? 0 : stage.goldReward, stage == null ? 0 : stage.crystalReward, 0);
		PlayLogger.play = null;
	}
}
