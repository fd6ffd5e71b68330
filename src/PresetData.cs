/*
 * Loads the game's preset tables (characters, skills, equipment, four stage lists and PVP
 * opponents) from JSON text held by PresetLoader, and keeps them in static fields. Any list
 * shorter than its PresetDefault counterpart is padded with copies of the defaults. Stage
 * experience rewards and character level-up experience are then overwritten from two built-in
 * tables. Per-character population and cooldown progressions are derived last. Init does all this
 * once, guarded by a flag; SetInitializedFlags runs only the pad-and-derive steps over lists
 * assigned elsewhere, and the remaining methods classify character ids through PresetDefault's id
 * lists.
 */
using System.Collections.Generic;
using LitJson;
using System;

public class PresetData
{
    /// <summary>
    /// These four keys are what GetStagePreset matches on; any other string selects the easy list.
    /// </summary>
    public const string STAGE_CAMPAIGN_EASY = "stage_campaign_easy";
    public const string STAGE_CAMPAIGN_MEDIUM = "stage_campaign_medium";
    public const string STAGE_CAMPAIGN_HARD = "stage_campaign_hard";
    public const string STAGE_TRIAL = "stage_trial";

    /// <summary>
    /// Set only when Init or SetInitializedFlags finishes, so a parse that throws leaves it false
    /// and a later Init tries again.
    /// </summary>
    private static bool isInitialized = false;

    /// <summary>
    /// One row per stage list, in the order easy, medium, hard, trial, as SetDefaults and
    /// SetStageDefault index it; entry i is the reward for stage i. Medium is 1.5 times easy, and
    /// hard is 2.25 times easy with the fraction dropped (10 × 2.25 = 22.5 → 22). Campaign rows
    /// hold 30 entries and trial holds 12, so a longer stage list makes SetDefaults throw.
    /// </summary>
    private static List<List<int>> ExpRewards = new List<List<int>>
    {
        new List<int> // campaign easy
        {
            10, 20, 30, 40, 50, // 1-1 ~ 1-5
            60, 70, 80, 90, 100, // 1-6 ~ 1-10
            110, 120, 130, 140, 150, // 2-1 ~ 2-5
            160, 170, 180, 190, 200, // 2-6 ~ 2-10
            210, 220, 230, 240, 250, // 3-1 ~ 3-5
            260, 270, 280, 290, 300, // 3-6 ~ 3-10
        },
        new List<int> // campaign medium
        {
            15, 30, 45, 60, 75, // 1-1 ~ 1-5
            90, 105, 120, 135, 150, // 1-6 ~ 1-10
            165, 180, 195, 210, 225, // 2-1 ~ 2-5
            240, 255, 270, 285, 300, // 2-6 ~ 2-10
            315, 330, 345, 360, 375, // 3-1 ~ 3-5
            390, 405, 420, 435, 450, // 3-6 ~ 3-10
        },
        new List<int> // campaign hard
        {
            22, 45, 67, 90, 112, // 1-1 ~ 1-5
            135, 157, 180, 202, 225, // 1-6 ~ 1-10
            247, 270, 292, 315, 337, // 2-1 ~ 2-5
            360, 382, 405, 427, 450, // 2-6 ~ 2-10
            472, 495, 517, 540, 562, // 3-1 ~ 3-5
            585, 607, 630, 652, 675, // 3-6 ~ 3-10
        },
        new List<int> // trial
        {
            100, 200, 300, 400, 500, // 1 ~ 5
            600, 700, 800, 900, 1000, // 6 ~ 10
            1100, 1200 // 11 ~ 12
        },
    };

    /// <summary>
    /// Row 0 is the 25-step curve given to every hero. Rows 1 to 12 go to general units, chosen by
    /// the unit's position in its leader hero's member list plus one. Each even row carries on from
    /// the odd row before it: row 1 ends at 100 and row 2 starts at 110.
    /// </summary>
    private static List<List<int>> UnitExp = new List<List<int>>
    {
        new List<int>() { // hero
            10, 40, 80, 100, 150,
            250, 350, 450, 550, 750,
            1000, 1200, 1600, 2000, 2500,
            3000, 4000, 5000, 6000, 8000,
            10000, 12000, 15000, 20000, 24000
        },
        new List<int>() { // unit
            10, 20, 30, 40, 50, 
            60, 70, 80, 90, 100
        },
        new List<int>() { 
            110,120,130,140,150,
            160,170,180,190,200
        },
        new List<int>() { 
            20,40,60,80,100,
            120,140,160,180,200
        },
        new List<int>() {
            220,240,260,280,300,
            320,340,360,380,400
        },
        new List<int>() {
            40,80,120,160,200,
            240,280,320,360,400
        },
        new List<int>() {
            440,480,520,560,600,
            640,680,720,760,800
        },
        new List<int>() {
            80,160,240,320,400,
            480,560,640,720,800
        },
        new List<int>() {
            880,960,1040,1120,1200,
            1280,1360,1440,1520,1600
        },
        new List<int>() {
            160,320,480,640,800,
            960,1120,1280,1440,1600
        },
        new List<int>() {
            1760,1920,2080,2240,2400,
            2560,2720,2880,3040,3200
        },
        new List<int>() {
            320,640,960,1280,1600,
            1920,2240,2560,2880,3200
        },
        new List<int>() {
            3520,3840,4160,4480,4800,
            5120,5440,5760,6080,6400
        },
    };

    /// <summary>
    /// Null until Init parses them or another caller assigns them; SetDefaults reads their Count,
    /// so they must be set before it runs.
    /// </summary>
    public static List<PresetCharacter> characters;
    public static List<PresetSkill> skills;
    public static List<PresetEquipment> equipments;

    /// <summary>
    /// GetStagePreset picks one of these by stype and indexes it by stage id.
    /// </summary>
    public static List<PresetStage> stage_campaign_easy;
    public static List<PresetStage> stage_campaign_medium;
    public static List<PresetStage> stage_campaign_hard;
    public static List<PresetStage> stage_trial;

    public static List<StructPVPData> pvp_enemies;

    /// <summary>
    /// One row per character id; its length depends on the kind of character, as chosen in
    /// CalculatePopulation.
    /// </summary>
    public static int[][] population;
    /// <summary>
    /// One row per character id with maxLevel entries; entry j is the cooldown at level index j.
    /// </summary>
    public static int[][] cooldown;

    public static void Init()
    {
        if (isInitialized) return;
        Logger.Log("PresetData : Loading preset");

        // Each list comes from a PresetLoader text asset; malformed JSON throws here before the
        // flag is set.
        characters = JsonMapper.ToObject<List<PresetCharacter>>(PresetLoader.instance.txt_characters.text);
        skills = JsonMapper.ToObject<List<PresetSkill>>(PresetLoader.instance.txt_skills.text);
        equipments = JsonMapper.ToObject<List<PresetEquipment>>(PresetLoader.instance.txt_equipments.text);

        stage_campaign_easy = JsonMapper.ToObject<List<PresetStage>>(PresetLoader.instance.txt_stage_campaign_easy.text);
        stage_campaign_medium = JsonMapper.ToObject<List<PresetStage>>(PresetLoader.instance.txt_stage_campaign_medium.text);
        stage_campaign_hard = JsonMapper.ToObject<List<PresetStage>>(PresetLoader.instance.txt_stage_campaign_hard.text);
        stage_trial = JsonMapper.ToObject<List<PresetStage>>(PresetLoader.instance.txt_stage_trial.text);

        // make sure that those list are populated of default data with no error
        SetDefaults();
        // calculate that needed to make sure that preset game data is complete instead of defaults
        Recalculate();

        // Parsed after Recalculate. Each record is copied field by field into a StructPVPData,
        // with nickname becoming name and four list fields passed through PresetUtils converters.
        List<StructPVPEnemy> pvp_enemy = JsonMapper.ToObject<List<StructPVPEnemy>>(PresetLoader.instance.txt_pvp_enemies.text);
        pvp_enemies = new List<StructPVPData>();
        for (int i = 0; i < pvp_enemy.Count; i++)
        {
            pvp_enemies.Add(new StructPVPData()
            {
                name = pvp_enemy[i].nickname,
                characterFormation = PresetUtils.ToListPresetCharacter(pvp_enemy[i].characterFormation),
                characterSkillLevel = PresetUtils.ToListInt(pvp_enemy[i].characterSkillLevel),
                equippedInventory = PresetUtils.ToListInt(pvp_enemy[i].equippedInventory),
                equippedInventoryContent = PresetUtils.ToListInt(pvp_enemy[i].equippedInventoryContent),
                pvpSkill = pvp_enemy[i].pvpSkill,
                pvpPlayCount = pvp_enemy[i].pvpPlayCount,
                pvpWinCount = pvp_enemy[i].pvpWinCount,
                pvpLoseCount = pvp_enemy[i].pvpLoseCount,
                pvpLastWinStreak = pvp_enemy[i].pvpLastWinStreak,
                pvpMaxWinStreak = pvp_enemy[i].pvpMaxWinStreak,
                pvpLevel = pvp_enemy[i].pvpLevel,
                pvpPoint = pvp_enemy[i].pvpPoint
            });
        }

        isInitialized = true;
        Logger.Log("PresetData : Preset loaded");
    }

    /// <summary>
    /// Both steps pad characters themselves, so this can run on its own after characters change;
    /// population is rebuilt before cooldown.
    /// </summary>
    public static void Recalculate()
    {
        CalculatePopulation();
        CalculateCooldown();
    }

    /// <summary>
    /// Reads no JSON, so every list must already be non-null. Marks the data ready, so a later Init
    /// returns without reloading.
    /// </summary>
    public static void SetInitializedFlags()
    {
        // make sure that those list are populated of default data with no error
        SetDefaults();
        // calculate that needed to make sure that preset game data is complete instead of defaults
        Recalculate();

        // Give the initialized flag to make this data provided
        isInitialized = true;
    }

    public static PresetStage GetStagePreset(int id, string stype)
    {
        List<PresetStage> list = stage_campaign_easy;
        switch (stype)
        {
            case STAGE_TRIAL: list = stage_trial; break;
            case STAGE_CAMPAIGN_HARD: list = stage_campaign_hard; break;
            case STAGE_CAMPAIGN_MEDIUM: list = stage_campaign_medium; break;
            case STAGE_CAMPAIGN_EASY: 
            default:
                list = stage_campaign_easy; break;
        }

        // An id outside the chosen list throws ArgumentOutOfRangeException.
        return list[id];
    }

    /// <summary>
    /// Builds one row per character id, up to PresetDefault.CHARACTER_NAME_STRING.Count.
    /// </summary>
    private static void CalculatePopulation()
    {
        population = new int[PresetDefault.CHARACTER_NAME_STRING.Count][];

        for (int i = 0; i < PresetDefault.CHARACTER_NAME_STRING.Count; i++)
        {
            // make sure populated with defaults
            if (characters.Count <= i)
            {
                // Copies the default at the same index and stamps id = i. After SetDefaults the
                // list is already long enough, so this only pads when Recalculate is called alone.
                PresetCharacter temp = PresetUtils.Copy(PresetDefault.CHARACTER_PRESET_DEFAULT[i]);
                temp.id = i;
                characters.Add(temp);
            }
            // Id 0 is tested first, so it gets a single zero even if it also appears in the hero
            // list.
            if (i == 0) // Captain
            {
                // prepare structure
                population[i] = new int[1];
                population[i][0] = 0;
            }
            else if (IsHero(i)) // Heroes
            {
                // calculation
                int MAX_PERSONALITY = 25;
                // prepare structure
                population[i] = new int[MAX_PERSONALITY];
                // calculation position and allocation
                for (int j = 0; j < MAX_PERSONALITY; j++)
                {
                    population[i][j] = 1;
                }
            }
            else if (IsTitan(i)) // Titans
            {
                // calculation
                int MAX_PERSONALITY = 1;
                // prepare structure
                population[i] = new int[MAX_PERSONALITY];
                // calculation position and allocation
                for (int j = 0; j < MAX_PERSONALITY; j++)
                {
                    population[i][j] = 1;
                }
            }
            else // Basic unit. Summoned by hero
            {
                // calculate-ish
                int MAX_SAMPLE = 10;
                // For start 1 and max 5: stepData = 10/4 = 2.5 and step = ceil(0.4) = 1. The value
                // rises by one each time j passes the iterator (at j = 3, 6 and 8), and the last
                // entry is forced to max, giving 1,1,1,2,2,2,3,3,4,5.
                double stepData = (double)MAX_SAMPLE / (characters[i].maxPopulation - characters[i].startPopulation);
                double step = Math.Ceiling((double)(characters[i].maxPopulation - characters[i].startPopulation) / MAX_SAMPLE);
                double iterator = stepData;
                int iterator2 = characters[i].startPopulation;
                // prepare structure
                population[i] = new int[MAX_SAMPLE];
                for (int j = 0; j < MAX_SAMPLE; j++)
                {
                    // An if, not a loop, so the value rises by at most one step per sample. With
                    // start 0 and max 30 that is 3 per sample: 0,3,...,24,30.
                    if (iterator < j)
                    {
                        iterator += stepData;
                        iterator2 += ((int)step);
                    }
                    if (j == 0)
                    {
                        iterator2 = characters[i].startPopulation;
                    }
                    else if (j == MAX_SAMPLE - 1)
                    {
                        iterator2 = characters[i].maxPopulation;
                    }
                    // Only the final sample may reach maxPopulation. When start equals max, max-1
                    // falls below start and the next line lifts it back, so the whole row is
                    // startPopulation.
                    if (j < MAX_SAMPLE - 1 && iterator2 == characters[i].maxPopulation)
                    {
                        iterator2 = characters[i].maxPopulation - 1;
                    }
                    if (iterator2 < characters[i].startPopulation) iterator2 = characters[i].startPopulation;
                    population[i][j] = iterator2;
                }
            }
        }
    }

    private static void CalculateCooldown()
    {
        cooldown = new int[PresetDefault.CHARACTER_NAME_STRING.Count][];

        for (int i = 0; i < PresetDefault.CHARACTER_NAME_STRING.Count; i++)
        {
            // make sure populated with defaults
            if (characters.Count <= i)
            {
                PresetCharacter temp = PresetUtils.Copy(PresetDefault.CHARACTER_PRESET_DEFAULT[i]);
                temp.id = i;
                characters.Add(temp);
            }
            // Calculate cooldown

            // prepare
            int MAX_SAMPLE = characters[i].maxLevel;
            // Cooldown falls from cooldown at level index 0 to cooldownMax at the last index.
            int INCREMENTOR = (characters[i].cooldown - characters[i].cooldownMax);
            // For cooldown 10, cooldownMax 6 and maxLevel 5: STEP_DATA = 1.25 and STEP = ceil(0.8)
            // = 1. The row comes out as 10,10,9,8,6, the last entry forced to cooldownMax.
            double STEP_DATA = (double)MAX_SAMPLE / INCREMENTOR;
            int STEP = (int)Math.Ceiling((double)INCREMENTOR / MAX_SAMPLE);
            double step_iterator = STEP_DATA;
            int expected_cooldown = characters[i].cooldown;
            // init
            cooldown[i] = new int[MAX_SAMPLE];
            for (int j = 0; j < MAX_SAMPLE; j++)
            {
                if (step_iterator < j)
                {
                    step_iterator += STEP_DATA;
                    expected_cooldown -= STEP;
                }
                // Tested before the last-index case, so with maxLevel 1 the single entry is
                // cooldown, not cooldownMax.
                if (j == 0)
                {
                    expected_cooldown = characters[i].cooldown;
                }
                else if (j == MAX_SAMPLE - 1)
                {
                    expected_cooldown = characters[i].cooldownMax;
                }
                // Keeps every entry before the last strictly above cooldownMax and never above
                // cooldown. When the two are equal, the row is all cooldown.
                if (j < MAX_SAMPLE - 1 && expected_cooldown <= characters[i].cooldownMax)
                {
                    expected_cooldown = characters[i].cooldownMax + 1;
                }
                if (expected_cooldown > characters[i].cooldown) expected_cooldown = characters[i].cooldown;
                cooldown[i][j] = expected_cooldown;
            }
        }
    }

    /// <summary>
    /// Pads each list by index from the PresetDefault lists, unlike the padding in the Calculate
    /// methods, which also sets id. It then overwrites parsed experience values with the built-in
    /// tables.
    /// </summary>
    public static void SetDefaults()
    {
        // characters
        while (characters.Count < PresetDefault.CHARACTER_NAME_STRING.Count)
        {
            characters.Add(PresetUtils.Copy(PresetDefault.CHARACTER_PRESET_DEFAULT[characters.Count]));
        }

        // skills
        while (skills.Count < PresetDefault.SKILL_NAME_STRING.Count)
        {
            skills.Add(PresetUtils.Copy(PresetDefault.SKILL_PRESET_DEFAULT[skills.Count]));
        }

        // inventories
        while (equipments.Count < PresetDefault.EQUIPMENT_NAME_STRING.Count)
        {
            equipments.Add(PresetUtils.Copy(PresetDefault.EQUIPMENT_PRESET_DEFAULT[equipments.Count]));
        }

        // stages

        for (int i = stage_campaign_easy.Count; i < PresetDefault.STAGE_CAMPAIGN_EASY_PRESET_DEFAULT.Count; i++)
        {
            stage_campaign_easy.Add(PresetUtils.Copy(PresetDefault.STAGE_CAMPAIGN_EASY_PRESET_DEFAULT[i]));
        }

        for (int i = stage_campaign_medium.Count; i < PresetDefault.STAGE_CAMPAIGN_MEDIUM_PRESET_DEFAULT.Count; i++)
        {
            stage_campaign_medium.Add(PresetUtils.Copy(PresetDefault.STAGE_CAMPAIGN_MEDIUM_PRESET_DEFAULT[i]));
        }

        for (int i = stage_campaign_hard.Count; i < PresetDefault.STAGE_CAMPAIGN_HARD_PRESET_DEFAULT.Count; i++)
        {
            stage_campaign_hard.Add(PresetUtils.Copy(PresetDefault.STAGE_CAMPAIGN_HARD_PRESET_DEFAULT[i]));
        }

        for (int i = stage_trial.Count; i < PresetDefault.STAGE_TRIAL_PRESET_DEFAULT.Count; i++)
        {
            stage_trial.Add(PresetUtils.Copy(PresetDefault.STAGE_TRIAL_PRESET_DEFAULT[i]));
        }

        // Every stage reward is replaced, parsed ones included, so JSON values for
        // experienceReward do not survive.
        for (int i = 0; i < stage_campaign_easy.Count; i++)
        {
            stage_campaign_easy[i].experienceReward = ExpRewards[0][i];
        }

        for (int i = 0; i < stage_campaign_medium.Count; i++)
        {
            stage_campaign_medium[i].experienceReward = ExpRewards[1][i];
        }

        for (int i = 0; i < stage_campaign_hard.Count; i++)
        {
            stage_campaign_hard[i].experienceReward = ExpRewards[2][i];
        }

        for (int i = 0; i < stage_trial.Count; i++)
        {
            stage_trial[i].experienceReward = ExpRewards[3][i];
        }

        for(int i = 0; i < characters.Count; i++) 
        {
            if(IsHero(i)) 
            {
                // Each hero's levelUpExperience must have at least 25 slots. Titans and characters
                // in no id list keep theirs.
                for(int j = 0; j < UnitExp[0].Count; j++) 
                {
                    characters[i].levelUpExperience[j] = UnitExp[0][j];
                }
            }
            else if(IsGeneralUnit(i)) 
            {
                // The unit must sit in some hero's member list, or heroSeq is -1 and the next
                // index throws. A unit at position 0 in that list gets UnitExp[1], position 1 gets
                // UnitExp[2], and so on.
                int heroSeq = GetUnitLeaderHeroSequence(i);
                int upgradeSeq = PresetDefault.CHARA_HERO_MEMBER[heroSeq].IndexOf(i) + 1;
                for(int j = 0; j < UnitExp[upgradeSeq].Count; j++) 
                {
                    characters[i].levelUpExperience[j] = UnitExp[upgradeSeq][j];
                }
            }
        }
    }

    /// <summary>
    /// Restores one campaign stage's reward: 0 is easy, 1 medium, 2 hard. Any other value, trial
    /// included, changes nothing.
    /// </summary>
    public static void SetStageDefault(int difficulty, int id)
    {
        switch (difficulty)
        {
            case 0: stage_campaign_easy[id].experienceReward = ExpRewards[difficulty][id]; break;
            case 1: stage_campaign_medium[id].experienceReward = ExpRewards[difficulty][id]; break;
            case 2: stage_campaign_hard[id].experienceReward = ExpRewards[difficulty][id]; break;
        }
    }

    public static bool IsHero(int id)
    {
        return PresetDefault.CHARA_HERO.Contains(id);
    }

    public static bool IsTitan(int id)
    {
        return PresetDefault.CHARA_TITAN.Contains(id);
    }

    public static bool IsGeneralUnit(int id)
    {
        return PresetDefault.CHARA_GENERAL.Contains(id);
    }

    /// <summary>
    /// True only for ids at an even position in CHARA_GENERAL (0, 2, 4…); IndexOf uses the first
    /// occurrence.
    /// </summary>
    public static bool IsBasicUnit(int id)
    {
        bool ret = false;
        if(PresetDefault.CHARA_GENERAL.Contains(id)) 
        {
            int idx = PresetDefault.CHARA_GENERAL.IndexOf(id);
            if(idx % 2 == 0) ret = true;
        }
        return ret;
    }

    /// <summary>
    /// The odd-position counterpart of IsBasicUnit; both return false for ids outside
    /// CHARA_GENERAL.
    /// </summary>
    public static bool IsUpgradedUnit(int id)
    {
        bool ret = false;
        if(PresetDefault.CHARA_GENERAL.Contains(id)) {
            int idx = PresetDefault.CHARA_GENERAL.IndexOf(id);
            if(idx % 2 == 1) ret = true;
        }
        return ret;
    }

    /// <summary>
    /// Returns 0 when idx is at or past the end of the hero list.
    /// </summary>
    public static int GetHeroIdAt(int idx)
    {
        if (idx < PresetDefault.CHARA_HERO.Count)
        {
            return PresetDefault.CHARA_HERO[idx];
        }
        return 0;
    }

    /// <summary>
    /// Scans the whole list, so the last match wins. An id that is not a hero also returns 0, the
    /// same as the first hero.
    /// </summary>
    public static int GetHeroSequenceFromId(int id)
    {
        int ret = 0;
        for (int i = 0; i < PresetDefault.CHARA_HERO.Count; i++)
        {
            if (id == PresetDefault.CHARA_HERO[i]) ret = i;
        }
        return ret;
    }

    /// <summary>
    /// Returns -1 when no hero's member list holds the id; otherwise the last matching hero index.
    /// </summary>
    public static int GetUnitLeaderHeroSequence(int id) 
    {
        int ret = -1;
        for(int i = 0; i < PresetDefault.CHARA_HERO_MEMBER.Count; i++) 
        {
            if(PresetDefault.CHARA_HERO_MEMBER[i].Contains(id)) ret = i;
        }
        return ret;
    }

}
