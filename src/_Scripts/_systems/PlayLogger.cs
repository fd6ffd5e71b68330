/*
 * Records one battle at a time into a PlayData and hands it to LocalData.LogPlay when the battle
 * ends. PlayLogger keeps the current record and its timing in static fields, so Start must run
 * before Summon, Move, Dead, Kill or Stop. Stop subtracts the time spent between Pause and Resume
 * calls from the battle length.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class PlayData
{
	public DateTime logTime;

	public string user;
	public string enemy;
	
	public int level;
	public int difficulty;
	public int result;
	
	public int experience;
	public int score;
	public int star;
	public int time;

	public List<int> lootItem = new List<int>();
	
	public int summons;
	public int casualties;
	public int kills;
	public int titans;

	public int playerHealth;
	public int enemyHealth;

	public int goldReward;
	public int crystalReward;
	public int karmaReward;

	public List<int> summoned = new List<int>();
	public List<int> dead = new List<int>();
	public List<int> killed = new List<int>();
	public List<int> player_kills = new List<int>();
	public List<int> enemy_kills = new List<int>();
	
	public List<StructPlayMove> moves = new List<StructPlayMove>();
}

public class PlayLogger
{
	public const int ACTION_SUMMON = 0;
	public const int ACTION_MOVE = 1;
	public const string COMPUTER_NAME = "computer";
	
	public static DateTime startTime;
	/// <summary>
	/// Holds the total paused duration as an offset from the default DateTime, so subtracting new
	/// DateTime() gives back the paused span.
	/// </summary>
	public static DateTime pauseTime;
	public static DateTime pauseStart;
	
	public static PlayData play;
	
	public PlayLogger()
	{
	
	}

	public static void Start(int level, int difficulty = 0, string enemyName = COMPUTER_NAME)
    {
		startTime = DateTime.Now;
		pauseTime = new DateTime();
		play = new PlayData();
		play.user = string.Empty;
		play.enemy = enemyName;
		play.logTime = startTime;

		play.level = level;
		play.difficulty = difficulty;

		play.lootItem = new List<int>();
		
		// Each per-character counter list gets one zeroed slot per character name, so character
		// ids passed in later must be below that count.
		for(int i=0; i<PresetDefault.CHARACTER_NAME_STRING.Count; i++)
		{		
			play.summoned.Add(0);
			play.dead.Add(0);
			play.killed.Add(0);
			play.player_kills.Add(0);
			play.enemy_kills.Add(0);
		}

		play.moves = new List<StructPlayMove>();

		UserData.unplacedInventory = new List<int>();
    }

	public static void Pause()
	{
		pauseStart = DateTime.Now;
	}
	
	public static void Resume()
	{
		DateTime now = DateTime.Now;
		pauseTime = pauseTime.Add(now.Subtract(pauseStart));
	}
    
	public static void Stop(
		bool isWin,
		int score, int star, int levelExperience,
		int playerHealthLeft, int enemyHealthLeft,
		int goldReward, int crystalReward, int karmaReward,
		List<int> lootItem = null)
	
	{
		if(isWin)
		{
			play.result = 1;
		}
		else
		{
			play.result = 0;
		}

		play.experience = levelExperience;
		play.score = score;
		play.star = star;

		play.playerHealth = playerHealthLeft;
		play.enemyHealth = enemyHealthLeft;

		play.goldReward = goldReward;
		play.crystalReward = crystalReward;
		play.karmaReward = karmaReward;

		// Stored as given, so the record holds null when no loot list is passed.
		play.lootItem = lootItem;
		play.time = GetSecondsFromStart();
		// Paused seconds are removed from the elapsed time. For example, a battle started 100
		// seconds ago with 30 seconds paused records a time of 70.
		play.time -= (int)(pauseTime.Subtract(new DateTime()).TotalSeconds);

		LocalData.LogPlay(play);
	}

	public static void Summon(int chara_id, int targetX)
    {
		play.summons++;
		play.summoned[chara_id]++;

		// Ids 7 through 16 inclusive also count toward titans.
		if(chara_id >= 7 && chara_id < 17)
		{
			play.titans++;
		}

		play.moves.Add(new StructPlayMove{time=GetSecondsFromStart(), chara=chara_id, to=targetX});
    }
    
	public static void Move(int chara_id, int fromX, int toX)
    {
		// Unlike Summon, a move sets command to 1, the value of ACTION_MOVE, and also records the
		// starting position.
		play.moves.Add(new StructPlayMove{time=GetSecondsFromStart(), command=1, chara=chara_id, from=fromX, to=toX});
    }
    
	/// <summary>
	/// The player's lost character and the enemy character that killed it are counted in separate
	/// lists. Kill mirrors this for enemy losses.
	/// </summary>
	public static void Dead(int player_chara_id, int enemy_chara_id)
    {
		play.casualties++;
		play.dead[player_chara_id]++;
		play.enemy_kills[enemy_chara_id]++;
    }
    
	public static void Kill(int enemy_chara_id, int player_chara_id)
    {
		play.kills++;
		play.killed[enemy_chara_id]++;
		play.player_kills[player_chara_id]++;
    }

	private static int GetSecondsFromStart()
	{
		// Returns whole seconds since Start, truncated by the int cast. Pauses are not removed
		// here, so move times include paused time.
		return (int)(DateTime.Now.Subtract(startTime).TotalSeconds);
	}
}
