/*
 * Serializable group of integer lists for character level, experience, locks, skill levels,
 * formation, summons and kills, plus temple and titan entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StructUserCharacter
{
    public List<int> characterLevel;
    public List<int> characterExperience;
    public List<int> characterLock;
    public List<int> characterSkillLock;
    public List<int> characterSkillLevel;
    public List<int> characterFormation;
    public List<int> characterSummons;
    public List<int> characterKills;
    public List<int> templeLevel;
    public List<int> titanLocked;
}
