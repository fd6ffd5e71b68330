using System.Collections.Generic;

// The game's default tables. Character ids: 0 the captain, heroes 1-6, 94 and 95 (coming soon), titans 7-16, and each
// hero's twelve units (six kinds, a basic and its upgraded form side by side): 17-88 for heroes 1-6, 96-107 for hero 94,
// 89-93 and 108-114 for hero 95.
public static class PresetDefault
{
	public const int STATUS_AILMENT_STUN = 1;
	public const int STATUS_AILMENT_FREEZE = 3;
	public const int STATUS_AILMENT_KNOCKBACK = 7;
	public const int STATUS_AILMENT_FLY = 6;
	public const int STATUS_AILMENT_POISON = 2;
	public const int STATUS_AILMENT_BURN = 4;
	public const int STATUS_AILMENT_FATALITY = 5;

	public static bool IS_TRIAL_STAGES_AVAILABLE = true;

	public static List<int> CHARA_HERO = new List<int> { 1, 2, 3, 4, 5, 6, 94, 95 };
	/// <summary>
	/// Entry k belongs to CHARA_HERO[k], so the two lists must keep the same length and order.
	/// </summary>
	public static List<bool> IS_HERO_COMING_SOON = new List<bool> { false, false, false, false, false, false, false, true };
	public static List<int> CHARA_TITAN = Range(7, 10);
	/// <summary>
	/// Static fields are set in text order, and Names, TypeOf, Character and Stage read this list,
	/// so it must stay above every field that calls them. Within a row, positions 2k and 2k+1 are
	/// kind k's basic and upgraded unit.
	/// </summary>
	public static List<List<int>> CHARA_HERO_MEMBER = new List<List<int>>
	{
		Range(17, 12), Range(29, 12), Range(41, 12), Range(53, 12), Range(65, 12), Range(77, 12),
		Range(96, 12),
		new List<int> { 89, 90, 91, 92, 93, 108, 109, 110, 111, 112, 113, 114 },
	};
	/// <summary>
	/// Character reads member % 12 as the position in a row, so every row must hold exactly twelve
	/// ids; IndexOf finds only the first of a repeated id.
	/// </summary>
	public static List<int> CHARA_GENERAL = Flatten(CHARA_HERO_MEMBER);

	/// <summary>
	/// 115 entries, ids 0 to 114; every per-character list below takes its length from this one.
	/// </summary>
	public static List<string> CHARACTER_NAME_STRING = Names();
	public static List<string> CHARACTER_TYPE_STRING = new List<string> { "Melee", "Range", "Magic" };
	public static List<string> CHARACTER_PREFABS_NAME = Each(CHARACTER_NAME_STRING.Count, i => "Character" + i);
	public static List<string> CHARA_PREFABS_ID = Each(CHARACTER_NAME_STRING.Count, i => "chara" + i);
	public static List<string> CHARA_ICON_ID = Each(CHARACTER_NAME_STRING.Count, i => "icon" + i);
	// only magic users (type 2) throw a magic prefab
	public static List<string> MAGIC_PREFABS_ID = Each(CHARACTER_NAME_STRING.Count, i => TypeOf(i) == 2 ? "magic" + i : "");

	// each hero has nine skills: three it casts in battle and one passive for each of its six unit kinds; the others
	// (and an empty formation slot, id 0) have none: nine times skill 0, which the callers skip
	public static List<List<int>> UNIT_SKILL = Each(CHARACTER_NAME_STRING.Count, i => CHARA_HERO.Contains(i) ? Range(CHARA_HERO.IndexOf(i) * 9, 9) : Each(9, k => 0));
	/// <summary>
	/// Skill id = hero index * 9 + slot: id 22 is "Squad Bonus 3-5" (hero index 2, slot 4).
	/// </summary>
	public static List<string> SKILL_NAME_STRING = Each(CHARA_HERO.Count * 9, i => (i % 9 < 3 ? "Skill " : "Squad Bonus ") + (i / 9 + 1) + "-" + (i % 9 + 1));
	public static List<string> SKILL_ICON_ID = Each(SKILL_NAME_STRING.Count, i => "skill" + i);
	/// <summary>
	/// Only the three cast skills (slot under 3) have a prefab.
	/// </summary>
	public static List<string> SKILL_PREFABS_ID = Each(SKILL_NAME_STRING.Count, i => i % 9 < 3 ? "skill" + i : "");
	public static List<int> SKILL_LEVEL_SEQUENCE = Range(0, SKILL_NAME_STRING.Count);

	// a hero's slots 1-5 take positions 0, 1, 2, 2 and 3 (UnitItemMain.CheckEquiped)
	public static List<string> EQUIPMENT_POSITION_STRING = new List<string> { "Weapon", "Armor", "Helmet", "Boots" };
	/// <summary>
	/// Kind k (ids 3k+1 to 3k+3) takes this position: id 5 is kind 1, position 0, tier 1, "Steel
	/// Weapon". It must stay above EQUIPMENT_NAME_STRING, whose initialiser reads it.
	/// </summary>
	static List<int> EQUIPMENT_KIND_POSITION = new List<int> { 2, 0, 1, 3 };
	public static List<string> EQUIPMENT_NAME_STRING = EquipmentNames();
	// id 0 is the empty slot; then each kind's tiers 0, 1 and 2 side by side (a +10 tier-0 item becomes the next id),
	// helmets first (the tutorial puts item 1 in slot 3 or 4)
	public static List<int> EQUIPMENT_TIER = Each(EQUIPMENT_NAME_STRING.Count, i => i == 0 ? 0 : (i - 1) % 3);

	public static List<string> STAGE_MODE_STRING = new List<string> { "Destroy the castle", "Defeat the boss", "Destroy the castle in time", "Defend your castle until time is over" };
	public static List<int> TITAN_BUFF = new List<int> { 0, 10, 20, 30, 40 };
	public static List<int> CASTLE_HEALTH = new List<int> { 1000, 1200, 1400, 1600, 1800 };
	public static List<int> PVP_LEVEL = new List<int> { 0, 5, 15, 30, 50, 75, 105, 140, 180, 225 };
	// trial i opens once this campaign (easy) stage is won
	public static List<int> TRIAL_STAGE_REQUIREMENT = new List<int> { 4, 6, 8, 10, 12, 14, 16, 18, 20, 22, 24, 29 };

	public static List<PresetCharacter> CHARACTER_PRESET_DEFAULT = Each(CHARACTER_NAME_STRING.Count, Character);
	public static List<PresetSkill> SKILL_PRESET_DEFAULT = Each(SKILL_NAME_STRING.Count, Skill);
	public static List<PresetEquipment> EQUIPMENT_PRESET_DEFAULT = Each(EQUIPMENT_NAME_STRING.Count, Equipment);
	/// <summary>
	/// strength = stage + 10 * difficulty, so easy runs 0-29, medium 10-39, hard 20-49 and trial
	/// 30-41.
	/// </summary>
	public static List<PresetStage> STAGE_CAMPAIGN_EASY_PRESET_DEFAULT = Each(30, i => Stage(i, 0));
	public static List<PresetStage> STAGE_CAMPAIGN_MEDIUM_PRESET_DEFAULT = Each(30, i => Stage(i, 1));
	public static List<PresetStage> STAGE_CAMPAIGN_HARD_PRESET_DEFAULT = Each(30, i => Stage(i, 2));
	/// <summary>
	/// Twelve, one per TRIAL_STAGE_REQUIREMENT entry.
	/// </summary>
	public static List<PresetStage> STAGE_TRIAL_PRESET_DEFAULT = Each(12, i => Stage(i, 3));

	static List<int> Range(int start, int count) { return Each(count, i => start + i); }

	static List<T> Each<T>(int count, System.Func<int, T> make)
	{
		List<T> list = new List<T>();
		for (int i = 0; i < count; i++) list.Add(make(i));
		return list;
	}

	static List<int> Flatten(List<List<int>> lists)
	{
		List<int> all = new List<int>();
		foreach (List<int> l in lists) all.AddRange(l);
		return all;
	}

	static List<string> Names()
	{
		string[] heroes = { "Arthur", "Brynhild", "Cassius", "Darius", "Elena", "Faruk" };
		string[] titans = { "Aegis", "Canumbra", "Zephyros", "Fallen God", "Ancient Dragon", "War God", "Dracaraz", "Lunar", "Niffle", "Heaven General" };
		string[] kinds = { "Swordman", "Archer", "Mage", "Spearman", "Crossbowman", "Priest" };
		return Each(115, i =>
		{
			if (i == 0) return "Captain";
			if (i >= 1 && i <= 6) return heroes[i - 1];
			if (i == 94) return "Gorath";
			if (i == 95) return "Valkyrie";
			if (i >= 7 && i <= 16) return titans[i - 7];
			// An id in no row keeps index 0 and would be named Swordman; id 108 is row 7, position
			// 5: "Elite Mage".
			int hero = -1, index = 0;
			for (int h = 0; h < CHARA_HERO_MEMBER.Count; h++) if (CHARA_HERO_MEMBER[h].Contains(i)) { hero = h; index = CHARA_HERO_MEMBER[h].IndexOf(i); }
			return (index % 2 == 1 ? "Elite " : "") + kinds[index / 2];
		});
	}

	// units alternate melee, range and magic by kind; heroes and titans fight in melee
	static int TypeOf(int id)
	{
		// Kinds 0 to 5 give 0, 1, 2, 0, 1, 2; id 21 (row 0, position 4) is a Mage, type 2.
		foreach (List<int> m in CHARA_HERO_MEMBER) if (m.Contains(id)) return (m.IndexOf(id) / 2) % 3;
		return 0;
	}

	static PresetCharacter Character(int id)
	{
		bool hero = CHARA_HERO.Contains(id), titan = CHARA_TITAN.Contains(id);
		// member is -1 for the captain, heroes and titans; tier is the unit kind (0-5) and
		// upgraded is 1 for the upgraded form.
		int member = CHARA_GENERAL.IndexOf(id), tier = member % 12 / 2, upgraded = member % 2;
		PresetCharacter c = new PresetCharacter();
		c.id = id;
		c.type = TypeOf(id);
		// Id 26 (member 9: tier 4, upgraded) gets health 320, attack 32, price 35, gold 700 and
		// cooldown 9.
		c.health = hero ? 600 : titan ? 2000 : id == 0 ? 1 : 100 + tier * 40 + upgraded * 60;
		c.attack = hero ? 40 : titan ? 120 : id == 0 ? 0 : 10 + tier * 4 + upgraded * 6;
		c.defense = hero ? 10 : titan ? 20 : 5;
		c.size = titan ? 4 : hero ? 2 : 1;
		c.price = hero ? 50 : titan ? 30 : 5 + tier * 5 + upgraded * 10;
		c.crystal = c.price;
		c.gold = c.price * 20;
		c.startPopulation = 1;
		c.maxPopulation = hero || titan ? 1 : 5;
		c.cooldown = titan ? 30 : hero ? 20 : 5 + tier;
		c.cooldownMax = titan ? 15 : hero ? 10 : 2;
		if (member >= 0) c.maxLevel = 10; // a unit's population and EXP tables (PresetData) have ten levels
		for (int l = 0; l < c.levelUpValue.Length; l++) c.levelUpValue[l] = 5 * l;
		return c;
	}

	static PresetSkill Skill(int id)
	{
		PresetSkill s = new PresetSkill();
		s.id = id;
		// Cast skills (slots 0-2) have buff type 0; the six passives get 1 to 6, one per unit
		// kind.
		s.buff_type = id % 9 < 3 ? 0 : id % 9 - 2;
		// Three levels: attack 100/150/200, buff 5/10/15, cooldown 30/25/20, duration 5/6/7,
		// crystal 10/20/30.
		for (int l = 0; l < 3; l++)
		{
			s.attack.Add(100 + 50 * l);
			s.buff_value.Add(5 * (l + 1));
			s.cooldown.Add(30 - 5 * l);
			s.duration.Add(5 + l);
			s.crystal.Add(10 * (l + 1));
		}
		return s;
	}

	static List<string> EquipmentNames()
	{
		string[] tiers = { "Iron", "Steel", "Mythril" };
		return Each(13, i => i == 0 ? "Empty" : tiers[(i - 1) % 3] + " " + EQUIPMENT_POSITION_STRING[EQUIPMENT_KIND_POSITION[(i - 1) / 3]]);
	}

	static PresetEquipment Equipment(int id)
	{
		PresetEquipment e = new PresetEquipment();
		e.id = id;
		// The empty slot keeps PresetEquipment's defaults.
		if (id == 0) return e;
		int tier = (id - 1) % 3;
		e.position = EQUIPMENT_KIND_POSITION[(id - 1) / 3];
		// Tiers 0-2: weapons give attack 5/10/15, armor health 50/100/150, helmets and boots
		// defense 2/4/6.
		e.attack = e.position == 0 ? 5 * (tier + 1) : 0;
		e.health = e.position == 1 ? 50 * (tier + 1) : 0;
		e.defense = e.position == 2 || e.position == 3 ? 2 * (tier + 1) : 0;
		for (int l = 0; l < e.levelUpPrice.Length; l++)
		{
			// Mythril (tier 2) costs 300 at level 0 and 600 at level 1; levelUpValue is (tier + 1)
			// * l, so 0 at level 0.
			e.levelUpPrice[l] = 100 * (tier + 1) * (l + 1);
			e.levelUpValue[l] = (tier + 1) * l;
		}
		return e;
	}

	// stage i of a difficulty (3 = trial): the enemy castle on the right (wave position 0) sends the first units of the
	// heroes' squads, one by one and in groups. Of ten stages the fifth is a time attack, the eighth a defence and the
	// tenth a boss; every third one sends elite reinforcements when the castle (or the boss) is half down or the enemy
	// holds under a third of the field's health, and every fourth one has storms (disaster 1) striking both armies.
	static PresetStage Stage(int i, int difficulty)
	{
		PresetStage s = new PresetStage();
		// Hard stage 14 has strength 34: castle 3900, gold 780, crystal 4, enemy level 11, 39 of
		// each enemy.
		int strength = i + difficulty * 10;
		s.gameMode = i % 10 == 9 ? 1 : i % 10 == 4 ? 2 : i % 10 == 7 ? 3 : 0;
		if (s.gameMode == 2) s.gameTime = 240;
		if (s.gameMode == 3) s.gameTime = 90;
		s.castleRightHealth = 500 + 100 * strength;
		s.goldReward = 100 + 20 * strength;
		s.crystalReward = 1 + strength / 10;
		PresetWave wave = new PresetWave();
		// One to three enemy kinds, each the basic unit of kind k from row (i + k) % 6: stage 5
		// sends 77, 19 and 33 at intervals of 3, 4 and 5.
		for (int k = 0; k <= i % 3; k++)
		{
			PresetCharacter enemy = Character(CHARA_HERO_MEMBER[(i + k) % 6][(k * 2) % 12]);
			enemy.level = strength / 3;
			wave.characterPreset.Add(enemy);
			wave.characterTotal.Add(5 + strength);
			wave.characterInterval.Add(3 + k);
		}
		s.continuousWave.Add(wave);
		PresetWave group = PresetUtils.Copy(wave);
		group.dispatchDelay = 10;
		s.groupWave.Add(group);
		// Campaign boss stages 9, 19 and 29 take heroes 1, 2 and 3; the % 6 keeps to the first six
		// heroes.
		if (s.gameMode == 1) s.heroRight = Character(CHARA_HERO[i / 10 % 6]);
		if (i % 3 == 2)
		{
			PresetWave reinforcement = new PresetWave();
			// Stage 2 gets mode 0 with value 50, stage 5 mode 2 with 30, and boss stage 29 mode 1
			// with 50.
			reinforcement.dispatchMode = s.gameMode == 1 ? 1 : i % 2 == 0 ? 0 : 2;
			reinforcement.dispatchValue = reinforcement.dispatchMode == 2 ? 30 : 50;
			// The upgraded unit of kind 0: stage 5 sends id 78.
			PresetCharacter elite = Character(CHARA_HERO_MEMBER[i % 6][1]);
			elite.level = strength / 3;
			reinforcement.characterPreset.Add(elite);
			reinforcement.characterTotal.Add(3 + strength / 5);
			reinforcement.characterInterval.Add(2);
			s.conditionalWave.Add(reinforcement);
		}
		if (i % 4 == 3)
		{
			s.disasterType = 1;
			s.disasterTime = 5; // calm seconds before each storm
			s.disasterTimeAction = 9; // a storm's seconds: a strike every three
			s.disasterDamage = 100 + 20 * strength;
		}
		for (int w = 1; w <= 15; w++)
		{
			// Loot ids run 1 to 12, never 0; entries 5, 10 and 15 have chance 100, the rest 20.
			s.lootReward.Add(1 + (i + w) % 12);
			s.lootRewardChance.Add(w % 5 == 0 ? 100 : 20);
		}
		return s;
	}
}
