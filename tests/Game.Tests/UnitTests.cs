/*
 * Tests the Unit scene, where the player browses heroes, hires units, learns skills and handles
 * equipment. UnitScene loads the scene and builds every object it needs by path: it registers hero
 * models and backgrounds as prefabs and wires up the shared buy and no-money alerts and the detail
 * popup. Each test sets UserData first, calls UnitScene, then clicks objects found by path and
 * checks texts, lock flags and crystal or gold counts. The item tests add LayOutItems so that
 * drags land on slot hit boxes at known world positions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class UnitTests : GameTest
{
	static TextMesh TextAt(string path) { return At(path).GetComponent<TextMesh>(); }

	/// <summary>The Unit scene: hero model, tabs, stat / unit / item areas, the locked-hero box, alerts and the detail popup.</summary>
	static void UnitScene()
	{
		// The objects are made in Host.Build after the level loads. The two frames at the end let
		// the scene scripts start with the objects in place and fill in their texts.
		Host.LoadLevel("Unit");
		Host.Build(() =>
		{
			// Every hero id in CHARA_HERO gets a model prefab with a standby animation and a
			// Shadow child, so whichever hero is shown has a model.
			foreach (int hero in PresetDefault.CHARA_HERO)
			{
				var model = Make("chara" + hero);
				Add<SkeletonAnimation>(model).skeletonDataAsset = BootScenes.Skeleton("hero", BootScenes.Anim("standby1", 1f));
				Make("Shadow", model);
				Host.Register("Prefab Character/chara" + hero, Host.Prefab(model));
			}
			// Eight background prefabs are registered, numbered 1 to 8, the same count as the
			// history strings set below.
			for (int i = 1; i <= 8; i++)
			{
				var bg = Make("bg" + i);
				Add<SpriteRenderer>(bg);
				Host.Register("Image BgHero/" + i, Host.Prefab(bg));
			}
			MapTests.Tutorial();
			BootScenes.Curtain();
			// Each Tree entry gives a path and, after the colon, the components that object needs.
			// UnitNextPrev on the two arrows is what makes clicking them change the hero.
			Tree("HeroList", "HeroName:TextMesh", "CoinValue/Text:TextMesh", "CrystalValue/Text:TextMesh",
				"LockedHero/Text:TextMesh", "LockedHero/ButtonBuy:BoxCollider2D", "LockedHero/ButtonBuy/TextPrice:TextMesh", "LockedHero/ButtonBuy/CrystalIcon",
				"Tab/Text1", "Tab/Text2", "Tab/Text3",
				"ArrowNext:BoxCollider2D,UnitNextPrev", "ArrowPrev:BoxCollider2D,UnitNextPrev");
			foreach (var text in new[] { "TextLevelValue", "TextExpValue", "TextHealthValue", "TextAttackValue", "TextDefenseValue", "TextPopulationValue", "TextAttackTypeValue", "TextResistValue" })
				Tree("StatArea/StatArea1/Value/" + text + ":TextMesh");
			Tree("StatArea/StatArea1/Value/ExpValue/ExpContent", "StatArea/ButtonBuy:BoxCollider2D,UnitSkillBuy", "StatArea/ButtonBuy/TextPrice:TextMesh", "StatArea/ButtonBuy/ButtonLearn");
			// This builds nine skill slots, six unit slots, and 5 plus 16 item slots, the same
			// counts that the assertions and LayOutItems index.
			for (int i = 1; i <= 9; i++) Tree("StatArea/StatArea2/Unit" + i + ":BoxCollider2D,UnitSkillInfo", "StatArea/StatArea2/Unit" + i + "/BorderActive", "StatArea/StatArea2/Unit" + i + "/BorderContent:SpriteRenderer", "StatArea/StatArea2/Unit" + i + "/BorderUnlock");
			Tree("UnitArea/UnitArea1/TextArea1:TextMesh");
			for (int i = 1; i <= 6; i++) Tree("UnitArea/UnitArea2/Unit" + i + "/BorderContent:SpriteRenderer", "UnitArea/UnitArea2/Unit" + i + "/BorderUnlock", "UnitArea/UnitArea2/Unit" + i + "/Border:BoxCollider2D,UnitInfo");
			for (int i = 1; i <= 5; i++) Tree("ItemArea/ItemArea1/Item" + i + "/Border/BorderContent:SpriteRenderer", "ItemArea/ItemArea1/Item" + i + "/Border/Text:TextMesh");
			for (int i = 1; i <= 16; i++) Tree("ItemArea/ItemArea2/Item" + i + "/Border/BorderContent:SpriteRenderer", "ItemArea/ItemArea2/Item" + i + "/Border/Text:TextMesh");
			Tree("ItemArea/ItemArea3", "ItemArea/ItemArea4", "ItemArea/ButtonEquip", "ItemArea/ButtonCraft", "ItemArea/ButtonTemp", "ItemArea/ItemTrash/BorderActive");
			// The objects returned here are the buttons, so their parents are the AlertBuy and
			// AlertMoney boxes that the purchase scripts show.
			var yes = Tree("AlertBuy/ButtonYes:BoxCollider2D,UnitAlertYes", "AlertBuy/ButtonNo:BoxCollider2D,UnitAlertNo");
			var money = Tree("AlertMoney/ButtonNoMoney:BoxCollider2D,UnitAlertNo");
			var skillBuy = At("StatArea/ButtonBuy").GetComponent<UnitSkillBuy>();
			skillBuy.alert = yes.transform.parent.gameObject;
			skillBuy.alert2 = money.transform.parent.gameObject;
			// The hero-buy button and the evolve button reuse the skill buy's two alerts, so one
			// AlertBuy and one AlertMoney box serve all three purchases. The evolve button also
			// sets alertType 2.
			var hire = At("LockedHero/ButtonBuy");
			var heroBuy = Add<UnitCharaBuy>(hire);
			heroBuy.alert = skillBuy.alert;
			heroBuy.alert2 = skillBuy.alert2;
			var unitBuy = Tree("UnitArea/UnitArea3/ButtonEvolve:BoxCollider2D,UnitCharaBuy");
			unitBuy.GetComponent<UnitCharaBuy>().alertType = 2;
			unitBuy.GetComponent<UnitCharaBuy>().alert = skillBuy.alert;
			unitBuy.GetComponent<UnitCharaBuy>().alert2 = skillBuy.alert2;
			Tree("ShopListener:ShopListener", "ShopListener/Alert/Text:TextMesh", "ShopListener/Alert/ButtonConfirm", "StoreWrapper:StoreWrapper");
			// The store alert and both purchase alerts start hidden. The tests check with At that
			// they appear and disappear as purchases succeed or fall short.
			At("ShopListener/Alert").SetActive(false);
			skillBuy.alert.SetActive(false);
			skillBuy.alert2.SetActive(false);
			var constants = Tree("UnitConstants:UnitConstants").GetComponent<UnitConstants>();
			// The history strings are numbered from 1, so Tab2 on the first hero shows History of
			// hero 1.
			constants.stringHistory = Enumerable.Range(1, 8).Select(i => "History of hero " + i).ToList();
			foreach (var tab in new[] { "Tab1", "Tab2", "Tab3" }) Tree("Tab/" + tab + ":SpriteRenderer,BoxCollider2D,UnitTab");
			// Each popup field is wired to its own TextMesh or object under UnitDetailPopup, which
			// lets the tests read the popup by path.
			var popup = Tree("UnitDetailPopup:UnitDetailPopup").GetComponent<UnitDetailPopup>();
			System.Func<string, TextMesh> label = name => Tree("UnitDetailPopup/" + name + ":TextMesh").GetComponent<TextMesh>();
			popup.txtName = label("Name"); popup.txtType = label("Type"); popup.txtLevel = label("Level"); popup.txtExperience = label("Experience");
			popup.txtHealth = label("Health"); popup.txtAttack = label("Attack"); popup.txtDefense = label("Defense"); popup.txtPopulation = label("Population");
			popup.txtResistLabel = label("ResistLabel"); popup.txtResistValue = label("ResistValue"); popup.txtStatLabel = label("StatLabel"); popup.txtStatValue = label("StatValue");
			popup.txtPrice = label("Price"); popup.txtEvolveLabel = label("EvolveLabel");
			popup.iconUnit = Tree("UnitDetailPopup/Icon:SpriteRenderer").GetComponent<SpriteRenderer>();
			popup.barExperience = Tree("UnitDetailPopup/Bar").transform;
			popup.btnBuy = Tree("UnitDetailPopup/ButtonBuy:SpriteRenderer,BoxCollider2D,UnitDetailPopupBuy");
			popup.txtButtonBuy = Tree("UnitDetailPopup/ButtonBuy/Text:TextMesh").GetComponent<TextMesh>();
			popup.iconPrice = Tree("UnitDetailPopup/PriceIcon");
			popup.iconPriceCrystal = Tree("UnitDetailPopup/PriceIcon/Crystal");
			Tree("UnitDetailPopup/ButtonClose:BoxCollider2D,UnitDetailPopupCloseButton");
		});
		Host.RunFrames(2);
	}

	[Fact]
	public void BrowsingShowsTheHeroStatsUnitsAndNextHero()
	{
		MapTests.Player();
		TutorialScript.nowTutorial = 45;
		// Stored levels are shown one higher: level 2 reads Level 3 here, and level 9 reads Level
		// 10 in the popup below.
		UserData.SetUserCharacter(new PresetCharacter { id = 1, level = 2, experience = 10 });
		UserData.SetUserCharacter(new PresetCharacter { id = 17, level = 9 }); // the Swordman at his last level
		UserData.characterLock[19] = UserData.characterLock[20] = 1; // the Archer and his elite form
		// A base melee resistance of 20, raised by half through the equipped helmet, gives 20 ×
		// 1.5 = 30, the value the resistance text must start with.
		UserData.characterSet[1].meleeResist = 20;
		PresetData.equipments[1].meleeResist = 50; // his helmet: +50% melee resistance
		UserData.equippedInventory[0] = 1;
		UnitScene();
		Assert.StartsWith("Mel 30% ", TextAt("StatArea/StatArea1/Value/TextResistValue").text);
		Assert.Equal("Level 3", TextAt("StatArea/StatArea1/Value/TextLevelValue").text);
		Assert.Equal("10/80", TextAt("StatArea/StatArea1/Value/TextExpValue").text);
		Assert.Equal("747", TextAt("StatArea/StatArea1/Value/TextHealthValue").text); // 650 with his level's 10% buff ×1.5
		Assert.Equal("" + UserData.goldPoint, TextAt("CoinValue/Text").text);
		Assert.Null(At("LockedHero/Text")); // the first hero is the player's
		Assert.NotNull(At("HeroList/Hero1/bg"));

		// Tab2 hides the stat area and shows the hero's history and his units. A BorderUnlock
		// child marks a unit that has not been hired.
		Host.Click(At("Tab/Tab2"));
		Assert.Equal("History of hero 1", TextAt("UnitArea/UnitArea1/TextArea1").text);
		Assert.Null(At("UnitArea/UnitArea2/Unit1/BorderUnlock")); // hired
		Assert.NotNull(At("UnitArea/UnitArea2/Unit3/BorderUnlock")); // not yet
		Assert.Null(At("StatArea/StatArea1"));
		Host.Click(At("UnitArea/UnitArea2/Unit1/Border"));
		Assert.Equal("Level 10", TextAt("UnitDetailPopup/Level").text);
		Assert.Equal("Exp. Maxed", TextAt("UnitDetailPopup/Experience").text);
		Host.Click(At("UnitDetailPopup/ButtonClose"));
		Host.Click(At("UnitArea/UnitArea2/Unit2/Border"));
		Assert.Equal("Exp. 0/220", TextAt("UnitDetailPopup/Experience").text); // the Elite Archer's own table
		Host.Click(At("UnitDetailPopup/ButtonClose"));

		// The arrow animates the change of hero, so 15 frames pass before the name, the removed
		// Hero1 model and the locked box are checked.
		Host.Click(At("ArrowNext"));
		Host.RunFrames(15);
		Assert.Equal(PresetDefault.CHARACTER_NAME_STRING[2], TextAt("HeroName").text);
		Assert.Null(At("HeroList/Hero1"));
		Assert.Equal("Locked", TextAt("LockedHero/Text").text);
		Assert.Equal("" + PresetData.characters[2].price, TextAt("LockedHero/ButtonBuy/TextPrice").text);

		// Calling UnitScene again reloads the level. The checks confirm that the first hero and
		// his stats come back, not the last hero shown.
		UnitScene(); // a second visit starts at the first hero again, model and stats alike
		Assert.NotNull(At("HeroList/Hero1"));
		Assert.Equal("Level 3", TextAt("StatArea/StatArea1/Value/TextLevelValue").text);
		Host.Click(At("ArrowNext"));
		Host.RunFrames(15);
		Assert.Equal(PresetDefault.CHARACTER_NAME_STRING[2], TextAt("HeroName").text);
		Host.Click(At("ArrowPrev"));
		Host.RunFrames(15);
		Assert.StartsWith("Mel 30% ", TextAt("StatArea/StatArea1/Value/TextResistValue").text); // the helmet counts on his way back too
	}

	/// <summary>
	/// Shared setup for the purchase tests: a player who owns the first hero, the tutorial counter
	/// at 45, and the given number of crystals.
	/// </summary>
	static void Hero1Owner(int crystals)
	{
		MapTests.Player();
		TutorialScript.nowTutorial = 45;
		UserData.crystalPoint = crystals;
	}

	[Fact]
	public void HiringAUnitSpendsCrystalsOnceItsStageIsWon()
	{
		// Ten crystals equal the unit's price of 10 checked below, so hiring leaves exactly 0.
		Hero1Owner(10);
		UnitScene();
		Host.Click(At("Tab/Tab2"));
		Host.Click(At("UnitArea/UnitArea2/Unit2/Border"));
		Assert.Equal("Hire", TextAt("UnitDetailPopup/ButtonBuy/Text").text);
		Assert.Equal("Win stage 1 to unlock", TextAt("UnitDetailPopup/EvolveLabel").text);
		Assert.False(At("UnitDetailPopup/ButtonBuy").GetComponent<BoxCollider2D>().enabled);
		Host.Click(At("UnitDetailPopup/ButtonClose"));
		Assert.Null(At("UnitDetailPopup"));

		// A score on the first easy stage counts as winning it, which enables the Hire button.
		UserData.gameScoreEasy[0] = 2;
		Host.Click(At("UnitArea/UnitArea2/Unit2/Border"));
		Assert.Equal("10", TextAt("UnitDetailPopup/Price").text);
		Assert.True(At("UnitDetailPopup/ButtonBuy").GetComponent<BoxCollider2D>().enabled);
		Host.Click(At("UnitDetailPopup/ButtonBuy"));
		int unit = PresetDefault.CHARA_HERO_MEMBER[0][2];
		Assert.Equal(1, UserData.characterLock[unit]);
		Assert.Equal(0, UserData.crystalPoint);
		Assert.Equal("Evolve", TextAt("UnitDetailPopup/ButtonBuy/Text").text);
		Assert.Equal("Win stage 6 to unlock", TextAt("UnitDetailPopup/EvolveLabel").text);
		// Resetting the host and loading LocalData again shows that the hire was saved and not
		// only kept in memory.
		Host.Reset();
		new LocalData();
		Assert.Equal(1, UserData.characterLock[unit]);
	}

	[Fact]
	public void StoreHeroIsUnlockedOnlyWhenPaid()
	{
		Hero1Owner(100);
		UnitScene();
		// Show(3) opens the popup for hero 3 directly. His button reads Buy, and his purchase goes
		// through the store instead of spending crystals.
		UnitDetailPopup.Show(3);
		Assert.Equal("Buy", TextAt("UnitDetailPopup/ButtonBuy/Text").text);
		Host.Click(At("UnitDetailPopup/ButtonBuy"));
		// With no purchase recorded, the store reports failure, and neither the lock nor the 100
		// crystals change.
		Assert.True(Host.RunUntil(() => At("ShopListener/Alert/Text") != null && TextAt("ShopListener/Alert/Text").text.StartsWith("-Purchase Failed-"), 30));
		Assert.Equal(0, UserData.characterLock[3]);
		Assert.Equal(100, UserData.crystalPoint);

		// Recording a purchase for the SKU makes the next attempt succeed. The alert is confirmed
		// away first so the popup's button can be clicked.
		OnePF.OpenIAB.RecordPurchaseForTest(StoreWrapper.SKU_CHARA_3);
		Host.Click(At("ShopListener/Alert/ButtonConfirm"));
		Host.Click(At("UnitDetailPopup/ButtonBuy"));
		Assert.True(Host.RunUntil(() => UserData.characterLock[3] == 1, 30));
		// UNIT_SKILL[3][0] is hero 3's first skill, and its level is stored at the index that
		// SKILL_LEVEL_SEQUENCE gives for it.
		int skill = PresetDefault.UNIT_SKILL[3][0];
		Assert.Equal(1, UserData.characterLock[PresetDefault.CHARA_HERO_MEMBER[2][0]]); // his first unit and skill, as a hero bought with crystals
		Assert.Equal(1, UserData.characterSkillLock[skill]);
		Assert.Equal(1, UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[skill]]);
	}

	[Fact]
	public void BuyingAHeroWithCrystalsUnlocksHimOnceAndRefreshesTheBox()
	{
		// 65 crystals are enough for hero 2, and the check below subtracts his price from them.
		Hero1Owner(65);
		UnitScene();
		// ArrowNext moves to hero 2, who is locked, and Tab2 shows the units the purchase must
		// unlock.
		Host.Click(At("ArrowNext"));
		Host.RunFrames(15);
		Host.Click(At("Tab/Tab2"));
		// The buy button opens AlertBuy, and the purchase happens only when Yes is clicked.
		Host.Click(At("LockedHero/ButtonBuy"));
		Host.Click(At("AlertBuy/ButtonYes"));
		Assert.Equal(1, UserData.characterLock[2]);
		Assert.Equal(1, UserData.characterLock[PresetDefault.CHARA_HERO_MEMBER[1][0]]);
		Assert.Equal(65 - PresetData.characters[2].price, UserData.crystalPoint);
		Assert.Null(At("LockedHero/Text"));
		Assert.Null(At("LockedHero/ButtonBuy")); // no second charge
		Assert.Null(At("UnitArea/UnitArea2/Unit1/BorderUnlock"));
	}

	[Fact]
	public void LearningASkillNeedsItsLevelAndCrystals()
	{
		Hero1Owner(5);
		UnitScene();
		// Clicking a skill slot selects it. At the stored level 2 the second skill offers no learn
		// button.
		Host.Click(At("StatArea/StatArea2/Unit2"));
		Assert.Null(At("StatArea/ButtonBuy/ButtonLearn")); // the second skill needs level 5
		// Stored level 4 is shown as level 5, the level the second skill needs.
		UserData.SetUserCharacter(new PresetCharacter { id = 1, level = 4 });
		Host.Click(At("StatArea/StatArea2/Unit2"));
		Assert.Equal("10", TextAt("StatArea/ButtonBuy/TextPrice").text);
		Host.Click(At("StatArea/ButtonBuy"));
		Assert.NotNull(At("AlertMoney")); // 5 crystals are not enough
		Host.Click(At("AlertMoney/ButtonNoMoney"));
		Assert.Null(At("AlertMoney"));

		// With 15 crystals the price of 10 leaves 5, and the alert closes after Yes.
		UserData.crystalPoint = 15;
		Host.Click(At("StatArea/ButtonBuy"));
		Host.Click(At("AlertBuy/ButtonYes"));
		int skill = PresetDefault.UNIT_SKILL[1][1];
		Assert.Equal(1, UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[skill]]);
		Assert.Equal(1, UserData.characterSkillLock[skill]);
		Assert.Equal(5, UserData.crystalPoint);
		Assert.Null(At("AlertBuy"));
	}

	/// <summary>Lays the item slots out on the screen, each with its hit box: equipped left, inventory right, trash below.</summary>
	static void LayOutItems()
	{
		// The camera is tagged MainCamera so Camera.main can return it when mouse positions are
		// turned into world points.
		Tree("Main Camera:Camera").tag = "MainCamera";
		// box reuses an existing object and collider when there is one, so for a slot UnitScene
		// already made it only moves the slot and sizes its hit box.
		System.Action<string, Vector3, Vector2> box = (path, at, size) =>
		{
			var g = At(path) ?? Tree(path);
			g.transform.position = at;
			(g.GetComponent<BoxCollider2D>() ?? g.AddComponent<BoxCollider2D>()).size = size;
		};
		box("ItemArea/ItemArea1", new Vector3(-5, 0, 0), new Vector2(2, 10));
		box("ItemArea/ItemArea2", new Vector3(4, 0, 0), new Vector2(8, 8));
		box("ItemArea/ItemTrash", new Vector3(0, -4, 0), new Vector2(1, 1));
		for (int i = 1; i <= 5; i++)
		{
			// Equipped slots stack down the left side at y = 4 - 2i: Item1 is at y 2, Item3 at -2
			// and Item4 at -4, which are the drop points the equipment test uses.
			box("ItemArea/ItemArea1/Item" + i, new Vector3(-5, 4 - 2 * i, 0), new Vector2(1, 1));
			Add<UnitItemMain>(Tree("ItemArea/ItemArea1/Item" + i + "/Border:BoxCollider2D"));
		}
		for (int i = 1; i <= 16; i++)
		{
			// Inventory slots form a 4 by 4 grid starting at (1, 3) in steps of 2. Item6, for
			// example, has (6-1)%4 = 1 and (6-1)/4 = 1, so it sits at (3, 1).
			box("ItemArea/ItemArea2/Item" + i, new Vector3(1 + (i - 1) % 4 * 2, 3 - (i - 1) / 4 * 2, 0), new Vector2(1, 1));
			Add<UnitItemMain>(Tree("ItemArea/ItemArea2/Item" + i + "/Border:BoxCollider2D"));
		}
		// The craft areas are moved far above the other slots so they cannot catch a drop.
		foreach (var area in new[] { "ItemArea/ItemArea3", "ItemArea/ItemArea4" }) box(area, new Vector3(0, 20, 0), new Vector2(1, 1));
	}

	/// <summary>
	/// Presses the mouse on an item, moves the pointer over the target, runs one frame and
	/// releases. The target's world position is scaled by 72 and offset by half the screen size, so
	/// (-5, 2) ends up 360 pixels left of the centre and 144 above it.
	/// </summary>
	static void Drag(string item, Vector3 to)
	{
		var g = At(item);
		Host.Mouse(g, "OnMouseDown");
		Input.mousePosition = new Vector3(to.x * 72 + Screen.width / 2f, to.y * 72 + Screen.height / 2f, 0);
		Host.RunFrames(1);
		Host.Mouse(g, "OnMouseUp");
	}

	[Fact]
	public void EquipmentIsDraggedOntoTheHeroAndSoldInTheTrash()
	{
		Hero1Owner(0);
		UserData.characterLock[2] = 1; // the second hero, Brynhild (slots 5-9)
		UserData.mainInventory[0] = 4; // an iron weapon
		UserData.mainInventory[1] = 7; // iron armor
		UserData.mainInventory[2] = 1; // an iron helmet
		UnitScene();
		Host.Build(LayOutItems);
		Host.RunFrames(1);
		// Hero 2 is shown before Tab3. The assertions then link left Item1 to equippedInventory
		// entry 5, Item3 to entry 7 and Item4 to entry 8.
		Host.Click(At("ArrowNext"));
		Host.RunFrames(15);
		Host.Click(At("Tab/Tab3"));
		Assert.Equal("Icon Equipment/4", At("ItemArea/ItemArea2/Item1/Border/BorderContent").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Null(At("ItemArea/ItemArea1/Item1/Border"));

		// A drop that fails leaves both the equipped entry and the bag entry unchanged.
		Drag("ItemArea/ItemArea2/Item2/Border", new Vector3(-5, 2, 0)); // armor does not fit the weapon slot
		Assert.Equal(0, UserData.equippedInventory[5]);
		Assert.Equal(7, UserData.mainInventory[1]);

		Drag("ItemArea/ItemArea2/Item1/Border", new Vector3(-5, 2, 0));
		Assert.Equal(4, UserData.equippedInventory[5]);
		Assert.Equal(0, UserData.mainInventory[0]);
		Assert.NotNull(At("ItemArea/ItemArea1/Item1/Border"));

		// Moving the helmet from slot 3 to slot 4 clears entry 7 and fills entry 8.
		Drag("ItemArea/ItemArea2/Item3/Border", new Vector3(-5, -2, 0)); // the helmet in slot 3, then moved to slot 4
		Drag("ItemArea/ItemArea1/Item3/Border", new Vector3(-5, -4, 0));
		Assert.Equal(0, UserData.equippedInventory[7]);
		Assert.Equal(1, UserData.equippedInventory[8]);

		int gold = UserData.goldPoint;
		// Dropping on the trash at (0, -4) sells the weapon for half of its first level-up price
		// and refreshes the coin text.
		Drag("ItemArea/ItemArea1/Item1/Border", new Vector3(0, -4, 0));
		Assert.Equal(0, UserData.equippedInventory[5]);
		Assert.Equal(gold + PresetData.equipments[4].levelUpPrice[0] / 2, UserData.goldPoint);
		Assert.Equal("" + UserData.goldPoint, TextAt("CoinValue/Text").text);
	}

	[Fact]
	public void CraftingJoinsTwoLikeItemsForGoldAndTheBagShowsSpares()
	{
		Hero1Owner(0);
		// 150 gold pays for one join of two plain items at 100 and leaves 50, which is short of
		// the 200 the next join needs.
		UserData.goldPoint = 150;
		UserData.secondaryInventory[0] = 3;
		UnitScene();
		GameObject upgrade = null, money = null;
		// The craft view needs its own slots, cost text, sound prefabs, GameData and buttons, and
		// each UnitButtonItem shares the AlertMoney box to report a shortfall.
		Host.Build(() =>
		{
			BootScenes.SoundPrefabs();
			Tree("GameData:GameData");
			foreach (var item in new[] { "Item1", "Item2" })
				Tree("ItemArea/ItemArea4/" + item + "/Border/BorderContent:SpriteRenderer", "ItemArea/ItemArea4/" + item + "/Border/Text:TextMesh");
			Tree("ItemArea/ItemArea4/TextCost:TextMesh");
			for (int i = 1; i <= 16; i++) Tree("ItemArea/ItemArea3/Item" + i + "/Border/BorderContent:SpriteRenderer", "ItemArea/ItemArea3/Item" + i + "/Border/Text:TextMesh");
			money = Tree("AlertMoney");
			foreach (var button in new[] { "ItemArea/ButtonCraft", "ItemArea/ButtonTemp", "ItemArea/ItemArea4/ButtonUpgrade" })
				Tree(button + ":BoxCollider2D,UnitButtonItem").GetComponent<UnitButtonItem>().alert2 = money;
			upgrade = Tree("ItemArea/ItemArea4/ButtonUpgrade");
		});
		Host.RunFrames(1);
		Host.Click(At("Tab/Tab3"));
		Host.RunFrames(1);
		// ButtonTemp fills ItemArea3 from secondaryInventory, so item 3 appears in its first slot.
		Host.Click(At("ItemArea/ButtonTemp"));
		Assert.Equal("Icon Equipment/3", At("ItemArea/ItemArea3/Item1/Border/BorderContent").GetComponent<SpriteRenderer>().sprite.name);
		// ButtonCraft replaces the equipped area with the crafting area.
		Host.Click(At("ItemArea/ButtonCraft"));
		Assert.NotNull(At("ItemArea/ItemArea4"));
		Assert.Null(At("ItemArea/ItemArea1"));

		// With a plain item in each of the two craft slots, joining them puts +1 in the first
		// slot, empties the second and costs 100.
		UserData.upgradedInventory[0] = 1;
		UserData.upgradedInventory[1] = 1;
		Host.Click(upgrade);
		Assert.Equal(50, UserData.goldPoint);
		Assert.Equal(1, UserData.upgradedInventoryContent[0]);
		Assert.Equal(0, UserData.upgradedInventory[1]);
		Assert.Equal("+1", Tree("ItemArea/ItemArea4/Item1/Border/Text").GetComponent<TextMesh>().text);

		UserData.upgradedInventory[1] = 1; // +1 and a plain one: 200 gold needed
		Host.Click(upgrade);
		// With too little gold, AlertMoney appears and the gold stays at 50.
		Assert.Equal(50, UserData.goldPoint);
		Assert.NotNull(At("AlertMoney"));

		UserData.goldPoint = 5000;
		UserData.upgradedInventoryContent[0] = 9; // +10: the next tier of the same kind
		// At this level the join gives the next equipment id, 2, and the last check shows by its
		// position that it is the same kind of item.
		Host.Click(upgrade);
		Assert.Equal(2, UserData.upgradedInventory[0]);
		Assert.Equal(PresetData.equipments[1].position, PresetData.equipments[2].position);
	}
}
