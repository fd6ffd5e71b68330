/*
 * Serializable snapshot of the player's currencies, tutorial flag, stage scores and win counts,
 * play totals and PvP record. UserData.GetUserGame fills it, sharing the same list objects, and
 * SetFromStruct lays it back over UserData.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StructUserGame
{
    public int goldPoint;
    public int crystalPoint;
    public int karmaPoint;
    public int goldCollected;
    public int isTutorial;
    public List<int> gameScoreEasy;
    public List<int> gameScoreMedium;
    public List<int> gameScoreHard;
    public List<int> gameScoreTrial;
    public List<int> gameStarsEasy;
    public List<int> gameWinCountEasy;
    public List<int> gameWinCountMedium;
    public List<int> gameWinCountHard;
    public List<int> gameWinCountTrial;
    public int gamePlayCount;
    public int gamePlayWin;
    public int gamePlayLose;
    public int gamePlayKills;
    public int gamePlayCasualties;
    public List<int> achievement;
    public List<int> rewardClaim;
    public int pvpWinCount;
    public int pvpLoseCount;
    public int pvpLastWinStreak;
    public int pvpLevel;
    public int pvpEnergy;
}
