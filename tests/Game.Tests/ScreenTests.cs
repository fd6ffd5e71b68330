/*
 * Tests for the Tactic formation screen, the Titan store, the Alchemy temple, Achievements, the
 * crystal Shop and the Black Market. Each screen has a helper that loads its level, builds just
 * the objects its scripts use, and runs a frame or two. The tests then click, drag or press keys
 * and assert on UserData and labels. Place and Drag turn world positions into mouse positions at
 * 72 pixels per unit around the screen centre. Paid items succeed only after
 * OpenIAB.RecordPurchaseForTest records the product; otherwise the store reports a failed purchase
 * and grants nothing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
	static TextMesh TextAt(string path) { return At(path).GetComponent<TextMesh>(); }
	static bool Loaded(string level) { return Application.loadedLevelName == level; }

	/// <summary>
	/// Puts an object at a world position with a 1 by 1 box collider, reusing a collider it already
	/// has, so slots and pool units can be hit by a drag.
	/// </summary>
	static void Place(GameObject g, float x, float y)
	{
		g.transform.position = new Vector3(x, y, 0);
		(g.GetComponent<BoxCollider2D>() ?? g.AddComponent<BoxCollider2D>()).size = new Vector2(1, 1);
	}

	/// <summary>
	/// Presses on the object, moves the mouse to the world point (x, y) and releases one frame
	/// later, so the drag code can see the new position. For example, (-2, 2) becomes (width/2 -
	/// 144, height/2 + 144) pixels.
	/// </summary>
	static void Drag(GameObject g, float x, float y)
	{
		Host.Mouse(g, "OnMouseDown");
		Input.mousePosition = new Vector3(x * 72 + Screen.width / 2f, y * 72 + Screen.height / 2f, 0);
		Host.RunFrames(1);
		Host.Mouse(g, "OnMouseUp");
	}

	/// <summary>The Tactic scene: the current hero and its six unit kinds below, the three squads (hero + two units) above.</summary>
	static void TacticScene()
	{
		Host.LoadLevel("Tactic");
		Host.Build(() =>
		{
			MapTests.Tutorial();
			BootScenes.Curtain();
			Tree("Main Camera:Camera").tag = "MainCamera";
			foreach (var text in new[] { "TextHero", "TextInfoLevel", "TextInfoName", "TextInfoHealth", "TextInfoAttack", "TextInfoDefense", "TextInfoPopulation", "TextInfoCooldown" }) Tree(text + ":TextMesh");
			// The slot order is hero, unit, unit for each of three squads, which is the index
			// order of UserData.characterFormation.
			var slots = new[] { "TacticHero1", "TacticUnit1", "TacticUnit2", "TacticHero2", "TacticUnit3", "TacticUnit4", "TacticHero3", "TacticUnit5", "TacticUnit6" };
			for (int i = 0; i < slots.Length; i++)
			{
				var slot = Tree(slots[i] + ":TacticTactics", slots[i] + "/Cross", slots[i] + "/BorderActive!", slots[i] + "/ButtonBorder/BorderContent:SpriteRenderer");
				// Slots sit at x = -8 + 2i on y 2: TacticHero2 at -2, TacticUnit3 at 0 and
				// TacticUnit4 at 2, the targets the test drags onto.
				Place(slot, -8 + 2 * i, 2);
				Tree(slots[i] + "/ButtonBorder:BoxCollider2D,TacticUnitsTactics");
			}
			var pool = new[] { "Hero", "Unit1", "Unit2", "Unit3", "Unit4", "Unit5", "Unit6" };
			for (int i = 0; i < pool.Length; i++)
			{
				var unit = Tree(pool[i] + "/BorderContent:SpriteRenderer", pool[i] + "/Cross");
				// The object Tree returns is replaced by the pool object itself, so Place and
				// TacticUnits go on the parent and not on a child.
				unit = At(pool[i]);
				Place(unit, -6 + 2 * i, -3);
				Add<TacticUnits>(unit);
			}
			Tree("_Module:TacticModule", "ArrowNext:BoxCollider2D,TacticNextPrev", "ButtonReset:BoxCollider2D,TacticReset", "ButtonSave:BoxCollider2D,TacticSave");
		});
		Host.RunFrames(1);
	}

	[Fact]
	public void FormationPlacesHeroesAndUnitsSavesAndResets()
	{
		MapTests.Player();
		TutorialScript.nowTutorial = 45;
		// Unlocks character 2 and the first unit of the second hero's list, so both can be placed.
		UserData.characterLock[2] = 1;
		UserData.characterLock[PresetDefault.CHARA_HERO_MEMBER[1][0]] = 1;
		TacticScene();
		// The first hero slot holds hero 1 from the start.
		Assert.Equal(1, At("TacticHero1").GetComponent<TacticTactics>().objectValue);
		Assert.Equal(PresetDefault.CHARACTER_NAME_STRING[1], TextAt("TextHero").text);

		Host.Click(At("ArrowNext"));
		Assert.Equal(PresetDefault.CHARACTER_NAME_STRING[2], TextAt("TextHero").text);
		Assert.NotNull(At("Unit2/Cross")); // not hired yet: cannot be placed
		Drag(At("Hero"), -2, 2); // onto TacticHero2
		Assert.Equal(2, At("TacticHero2").GetComponent<TacticTactics>().objectValue);
		Drag(At("Unit1"), 0, 2); // onto TacticUnit3, in the second hero's squad
		Drag(At("Unit2"), 2, 2); // crossed out: stays
		Assert.Equal(0, At("TacticUnit4").GetComponent<TacticTactics>().objectValue);
		Host.Click(At("ButtonSave"));
		int unit = PresetDefault.CHARA_HERO_MEMBER[1][0];
		// After saving: hero 1 with its first unit, an empty slot, hero 2 with the placed unit,
		// and an empty third squad.
		Assert.Equal(new[] { 1, PresetDefault.CHARA_HERO_MEMBER[0][0], 0, 2, unit, 0, 0, 0, 0 }, UserData.characterFormation);
		UserData.SaveUserData();
		Host.Reset();
		// Reloading LocalData shows that the formation survived the save.
		new LocalData();
		Assert.Equal(unit, UserData.characterFormation[4]);

		TacticScene();
		Assert.Equal(unit, At("TacticUnit3").GetComponent<TacticTactics>().objectValue);
		Host.Click(At("ButtonReset"));
		// Reset clears every placed hero and unit.
		Assert.True(new[] { "TacticHero1", "TacticHero2", "TacticUnit3" }.All(s => At(s).GetComponent<TacticTactics>().objectValue == 0));
		Host.PressKey(KeyCode.Escape); // leaving with no hero keeps the first one, alone
		Host.RunFrames(2);
		Assert.Equal(new[] { 1, 0, 0, 0, 0, 0, 0, 0, 0 }, UserData.characterFormation);
		Assert.True(Host.RunUntil(() => Loaded("MapPlay"), 60));
	}

	static void TitanScene()
	{
		Host.LoadLevel("Titan");
		Host.Build(() =>
		{
			BootScenes.Curtain();
			Tree("StoreWrapper:StoreWrapper", "ShopListener:ShopListener", "ShopListener/Alert!/Text:TextMesh", "ShopListener/Alert/ButtonConfirm",
				"CoinValue/Text:TextMesh", "CrystalValue/Text:TextMesh", "WarPoint/Text:TextMesh",
				"Item/Item1/Icon:SpriteRenderer", "Item/Item2/Icon:SpriteRenderer", "Item/Item3/Icon:SpriteRenderer",
				"Description/ButtonStock/CrystalIcon", "Description/ButtonStock/CoinIcon", "Description/ButtonStock/WarIcon", "Description/ButtonStock/TextPrice:TextMesh",
				"Description/ButtonStock/ButtonBuy/Text:TextMesh", "Description/TextReq:TextMesh");
			foreach (var text in new[] { "TextName", "TextDesc", "TextHealth", "TextAttack", "TextDefense", "TextStock" }) Tree("Description/" + text + ":TextMesh");
			foreach (var item in new[] { "Item1", "Item3" }) Tree("Item/" + item + ":BoxCollider2D,TitanItem");
			foreach (var alert in new[] { "Alert1", "Alert2", "Alert3" }) Tree("Description/" + alert + "/ButtonYes:BoxCollider2D,TitanButton", "Description/" + alert + "/ButtonNo:BoxCollider2D,TitanButton");
			Tree("Description/ButtonStock/ButtonBuy:BoxCollider2D,TitanButton", "ArrowNext:BoxCollider2D,TitanNextPrev");
			var constants = Tree("Constants:TitanConstants").GetComponent<TitanConstants>();
			// Ten named icons stand in for the titans' sprites.
			constants.icon = Enumerable.Range(1, 10).Select(i => new Sprite { name = "titan" + i }).ToList();
		});
		Host.RunFrames(2);
		// The alerts are hidden after start-up, so a test sees one only when a click opens it.
		foreach (var alert in new[] { "Alert1", "Alert2", "Alert3" }) At("Description/" + alert).SetActive(false);
	}

	[Fact]
	public void TitansUnlockWithWarPointsAndStockWithGold()
	{
		MapTests.Player();
		TitanScene();
		// Without the fifth stage cleared, the requirement is shown and the stock button is
		// absent.
		Assert.Equal("*You must clear stage 5 (normal)", TextAt("Description/TextReq").text);
		Assert.Null(At("Description/ButtonStock"));

		// Index 4 is stage 5, as the requirement text shows; the 5 war points are fewer than the
		// 10 needed.
		UserData.gameScoreEasy[4] = 2;
		UserData.karmaPoint = 5;
		TitanScene();
		Assert.Equal("Unlock", TextAt("Description/ButtonStock/ButtonBuy/Text").text);
		Host.Click(At("Description/ButtonStock/ButtonBuy"));
		Assert.NotNull(At("Description/Alert2")); // 10 war points needed
		UserData.karmaPoint = 15;
		Host.Click(At("Description/ButtonStock/ButtonBuy"));
		Host.Click(At("Description/Alert1/ButtonYes"));
		Assert.Equal(1, UserData.titanLocked[0]);
		// Unlocking costs 10 war points: 15 - 10 = 5.
		Assert.Equal(5, UserData.karmaPoint);

		// The first titan is character 7, and the next one, shown after ArrowNext, is character 8.
		int gold = UserData.goldPoint, price = PresetData.characters[7].price;
		Assert.Equal("Buy", TextAt("Description/ButtonStock/ButtonBuy/Text").text);
		Host.Click(At("Description/ButtonStock/ButtonBuy"));
		Host.Click(At("Description/Alert1/ButtonYes"));
		Assert.Equal(1, UserData.titanStock[0]);
		Assert.Equal(gold - price, UserData.goldPoint);
		Assert.Equal("Stock: 1", TextAt("Description/TextStock").text);

		Host.Click(At("ArrowNext"));
		Assert.Equal(PresetDefault.CHARACTER_NAME_STRING[8], TextAt("Description/TextName").text);
		Assert.Equal("*You must clear stage 10 (normal)", TextAt("Description/TextReq").text);
	}

	[Fact]
	public void StoreTitansAreUnlockedOnlyByAPaidPurchase()
	{
		MapTests.Player();
		UserData.gameScoreEasy[14] = 2;
		// xNow is static, so it is reset before the scene; two clicks on Item3 then select titan
		// index 2.
		TitanConstants.xNow = 0;
		TitanScene();
		Host.Click(At("Item/Item3"));
		Host.Click(At("Item/Item3"));
		Assert.Equal(2, TitanConstants.xNow);
		Host.Click(At("Description/ButtonStock/ButtonBuy"));
		Host.Click(At("Description/Alert1/ButtonYes"));
		// With no recorded purchase the store reports a failure and titan 2 stays locked.
		Assert.True(Host.RunUntil(() => At("ShopListener/Alert/Text") != null && TextAt("ShopListener/Alert/Text").text.StartsWith("-Purchase Failed-\nSomething wrong"), 30));
		Assert.Equal(0, UserData.titanLocked[2]);

		// Recording the titan's product makes the next purchase succeed.
		OnePF.OpenIAB.RecordPurchaseForTest(StoreWrapper.GetProductID(7));
		Host.Click(At("Description/ButtonStock/ButtonBuy"));
		Host.Click(At("Description/Alert1/ButtonYes"));
		Assert.True(Host.RunUntil(() => TextAt("ShopListener/Alert/Text").text.StartsWith("-Purchase Success-"), 30));
		Assert.Equal(1, UserData.titanLocked[2]);
		// Once unlocked, the button offers stocking instead of unlocking.
		Assert.Equal("Buy", TextAt("Description/ButtonStock/ButtonBuy/Text").text);
	}

	static void AlchemyScene()
	{
		Host.LoadLevel("Alchemy");
		Host.Build(() =>
		{
			BootScenes.Curtain();
			Tree("CoinValue/Text:TextMesh", "CrystalValue/Text:TextMesh", "TempleArea/TempleArea1/TextName:TextMesh");
			for (int i = 1; i <= 4; i++)
			{
				Tree("TempleArea/TempleArea1/Upgrade" + i + "/TextName:TextMesh", "TempleArea/TempleArea1/Upgrade" + i + "/TextDesc:TextMesh");
				Tree("TempleArea/TempleArea2/Unit" + i + "/BorderActive", "TempleArea/TempleArea2/Unit" + i + "/Unit:BoxCollider2D,AlchemyButton",
					"TempleArea/TempleArea2/Unit" + i + "/ButtonBuy/TextPrice:TextMesh", "TempleArea/TempleArea2/Unit" + i + "/ButtonBuy/ButtonBuy:BoxCollider2D,AlchemyButton");
			}
			Tree("Alert/Alert1/ButtonYes:BoxCollider2D,AlchemyButtonAlert", "Alert/Alert1/ButtonNo:BoxCollider2D,AlchemyButtonAlert", "Alert/Alert2/ButtonNo:BoxCollider2D,AlchemyButtonAlert");
			Tree("Constants:AlchemyConstants");
		});
		Host.RunFrames(1);
		// Both alerts start hidden, so their presence later shows which one a click opened.
		At("Alert/Alert1").SetActive(false);
		At("Alert/Alert2").SetActive(false);
	}

	[Fact]
	public void AlchemyTempleUpgradesForCrystals()
	{
		MapTests.Player();
		UserData.crystalPoint = 12;
		AlchemyScene();
		Assert.Equal("Gold Digger", TextAt("TempleArea/TempleArea1/TextName").text);
		// Selecting the second unit shows its upgrade, Exp. Boost, at a price of 5 crystals.
		Host.Click(At("TempleArea/TempleArea2/Unit2/Unit"));
		Assert.Equal("Exp. Boost", TextAt("TempleArea/TempleArea1/TextName").text);
		Assert.Equal("5", TextAt("TempleArea/TempleArea2/Unit2/ButtonBuy/TextPrice").text);

		Host.Click(At("TempleArea/TempleArea2/Unit2/ButtonBuy/ButtonBuy"));
		Host.Click(At("Alert/Alert1/ButtonYes"));
		Assert.Equal(1, UserData.templeLevel[1]);
		// 12 - 5 = 7 crystals are left, the price rises to 10, and the crystal label follows.
		Assert.Equal(7, UserData.crystalPoint);
		Assert.Equal("10", TextAt("TempleArea/TempleArea2/Unit2/ButtonBuy/TextPrice").text);
		Assert.Equal("7", TextAt("CrystalValue/Text").text);

		Host.Click(At("TempleArea/TempleArea2/Unit2/ButtonBuy/ButtonBuy")); // 10 needed
		// With 7 of 10 crystals, the refusal alert opens, the confirmation does not, and the level
		// stays at 1.
		Assert.NotNull(At("Alert/Alert2"));
		Assert.Null(At("Alert/Alert1"));
		Assert.Equal(1, UserData.templeLevel[1]);
	}

	static void AchievementScene()
	{
		Host.LoadLevel("Achievement");
		Host.Build(() =>
		{
			BootScenes.Curtain();
			// Eight achievement rows, each with a progress label, a cross and a reward button.
			for (int i = 1; i <= 8; i++)
				Tree("Achievements/Unit" + i + "/TextProgress:TextMesh", "Achievements/Unit" + i + "/Cross!", "Achievements/Unit" + i + "/Unlock/Crystal",
					"Achievements/Unit" + i + "/Unlock/ButtonBuy!:BoxCollider2D,AchievementButton");
			Tree("Achievements/Alert!/ButtonNo:BoxCollider2D,AchievementButton");
			Add<AchievementConstants>(At("Achievements"));
		});
		Host.RunFrames(1);
	}

	[Fact]
	public void AchievementsShowProgressAndPayOnce()
	{
		MapTests.Player();
		// Unlocks the first ten units of hero 0's list, meeting the "Recruited 10" row.
		foreach (int unit in PresetDefault.CHARA_HERO_MEMBER[0].Take(10)) UserData.characterLock[unit] = 1;
		// Stages 1 and 2 are cleared, giving "2 of 30."
		UserData.gameScoreEasy[0] = UserData.gameScoreEasy[1] = 2;
		UserData.gamePlayKills = 42;
		UserData.titanLocked[0] = UserData.titanLocked[1] = UserData.titanLocked[4] = 1; // as the Titan screen unlocks them
		AchievementScene();
		Assert.Equal("Recruited 10 Unit.", TextAt("Achievements/Unit1/TextProgress").text);
		Assert.Equal("2 of 30.", TextAt("Achievements/Unit2/TextProgress").text);
		Assert.Equal("3 of 3.", TextAt("Achievements/Unit3/TextProgress").text);
		Assert.Equal("42 unit killed.", TextAt("Achievements/Unit4/TextProgress").text);
		Assert.Null(At("Achievements/Unit2/Unlock/ButtonBuy")); // not earned yet

		int crystals = UserData.crystalPoint;
		Host.Click(At("Achievements/Unit1/Unlock/ButtonBuy"));
		// The first achievement pays 5 crystals, is marked in UserData and crosses out its row.
		Assert.Equal(crystals + 5, UserData.crystalPoint);
		Assert.Equal(1, UserData.achievement[0]);
		Assert.NotNull(At("Achievements/Unit1/Cross"));
		Host.Click(At("Achievements/Alert/ButtonNo"));
		Assert.Null(At("Achievements/Alert"));

		// Rebuilding the scene shows that the paid row stays crossed and offers no button.
		AchievementScene();
		Assert.Null(At("Achievements/Unit1/Unlock/ButtonBuy"));
		Assert.NotNull(At("Achievements/Unit1/Cross"));
	}

	static void ShopScene()
	{
		Host.LoadLevel("Shop");
		Host.Build(() =>
		{
			BootScenes.Curtain();
			Tree("StoreWrapper:StoreWrapper", "Item/Alert!/Text:TextMesh", "Item/Alert/ButtonConfirm:BoxCollider2D,ShopConfirm",
				"ArrowNext:BoxCollider2D,ShopNextPrev", "ButtonClose:BoxCollider2D,ShopClose");
			var shop = Add<ShopItem>(At("Item") ?? Tree("Item"));
			// Six packs: index 0 is the titan pack with no crystal value, and only index 3 is
			// marked best.
			shop.price = new System.Collections.Generic.List<float> { 9.99f, 0.99f, 4.99f, 9.99f, 19.99f, 49.99f };
			shop.value = new System.Collections.Generic.List<int> { 0, 10, 60, 130, 280, 750 };
			shop.best = new System.Collections.Generic.List<int> { 0, 0, 0, 1, 0, 0 };
			shop.iconImage = Enumerable.Range(0, 6).Select(i => new Sprite { name = "pack" + i }).ToList();
			shop.bestImage = new System.Collections.Generic.List<Sprite> { new Sprite { name = "none" }, new Sprite { name = "best" } };
			shop.items = new System.Collections.Generic.List<GameObject>();
			// Three visible cards; each entry is the parent of the object Tree returns, that is
			// the ItemN card itself.
			for (int i = 1; i <= 3; i++)
				shop.items.Add(Tree("Item/Item" + i + "/Icon:SpriteRenderer", "Item/Item" + i + "/Best:SpriteRenderer", "Item/Item" + i + "/TextPrice:TextMesh", "Item/Item" + i + "/TextValue:TextMesh",
					"Item/Item" + i + "/ButtonBuy:BoxCollider2D,ShopPurchase").transform.parent.gameObject);
		});
		Host.RunFrames(2);
	}

	[Fact]
	public void ShopShowsPricesAndOnlyAPaidPurchaseAddsCrystals()
	{
		MapTests.Player();
		ShopScene();
		Assert.Equal("Unlock\nTitans", TextAt("Item/Item1/TextValue").text);
		Assert.Equal("10\nCrystals", TextAt("Item/Item2/TextValue").text);
		Assert.Equal(StoreWrapper.GetFormattedPrice(0), TextAt("Item/Item2/TextPrice").text);
		// ArrowNext shifts the page by one pack, so Item1 shows pack 1 and Item3 shows pack 3, the
		// best one.
		Host.Click(At("ArrowNext"));
		Assert.Equal("10\nCrystals", TextAt("Item/Item1/TextValue").text);
		Assert.Equal("best", At("Item/Item3/Best").GetComponent<SpriteRenderer>().sprite.name);

		int crystals = UserData.crystalPoint;
		Host.Click(At("Item/Item1/ButtonBuy"));
		Assert.Equal("-Please Wait-\nYour purchase is being processed.", TextAt("Item/Alert/Text").text);
		// With no recorded purchase the wait message turns into a failure and no crystals are
		// added.
		Assert.True(Host.RunUntil(() => TextAt("Item/Alert/Text").text.StartsWith("-Purchase Failed-"), 30));
		Assert.Equal(crystals, UserData.crystalPoint);
		Host.Click(At("Item/Alert/ButtonConfirm"));
		Assert.Null(At("Item/Alert"));

		OnePF.OpenIAB.RecordPurchaseForTest(StoreWrapper.GetProductID(0));
		Host.Click(At("Item/Item1/ButtonBuy"));
		Assert.True(Host.RunUntil(() => TextAt("Item/Alert/Text").text.StartsWith("-Purchase Success-"), 30));
		// The 10-crystal pack adds exactly 10.
		Assert.Equal(crystals + 10, UserData.crystalPoint);

		Host.Click(At("ButtonClose"));
		Assert.True(Host.RunUntil(() => Loaded("MapPlay"), 60));
		ShopScene(); // a second visit: billing still answers; the titan pack unlocks every titan and leaves the shop
		// The titan pack is recorded by its SKU at index 10 of ProductSKUString.
		OnePF.OpenIAB.RecordPurchaseForTest(StoreWrapper.ProductSKUString[10]);
		Host.Click(At("Item/Item1/ButtonBuy"));
		Assert.True(Host.RunUntil(() => TextAt("Item/Alert/Text").text.StartsWith("-Purchase Success-"), 30));
		Assert.True(UserData.IsAllTitanUnlocked());
		// With every titan unlocked, the titan pack is no longer shown, so the first card offers
		// 10 crystals.
		Assert.Equal("10\nCrystals", TextAt("Item/Item1/TextValue").text);
	}

	[Fact]
	public void BlackMarketTradesCrystalsForGoldAndWarPointsForCrystals()
	{
		// 12 crystals and 150 war points: enough for the gold trade but not for the war point
		// trade.
		MapTests.Player();
		UserData.crystalPoint = 12;
		UserData.karmaPoint = 150;
		Host.LoadLevel("BlackMarket");
		Host.Build(() =>
		{
			Tree("Inventory/goldText:TextMesh", "Inventory/crystalText:TextMesh", "Inventory/warpointText:TextMesh", "Item:MarketItem");
			for (int i = 1; i <= 4; i++) Tree("Market/Item" + i + "/ButtonBuy:BoxCollider2D,MarketButton");
			Tree("Market/Alert1!/ButtonYes:BoxCollider2D,MarketButton", "Market/Alert1/ButtonNo:BoxCollider2D,MarketButton", "Market/Alert2!/ButtonNo:BoxCollider2D,MarketButton");
		});
		Host.RunFrames(1);
		int gold = UserData.goldPoint;
		Host.Click(At("Market/Item1/ButtonBuy"));
		Host.Click(At("Market/Alert1/ButtonYes"));
		// Item1 trades 10 crystals for 10000 gold: 12 - 10 = 2, and the gold label is updated.
		Assert.Equal(2, UserData.crystalPoint);
		Assert.Equal(gold + 10000, UserData.goldPoint);
		Assert.Equal("" + (gold + 10000), TextAt("Inventory/goldText").text);

		// 150 war points is fewer than the 200 needed, so the refusal alert opens.
		Host.Click(At("Market/Item4/ButtonBuy")); // 200 war points needed
		Assert.NotNull(At("Market/Alert2"));
		Host.Click(At("Market/Alert2/ButtonNo"));
		UserData.karmaPoint = 200;
		Host.Click(At("Market/Item4/ButtonBuy"));
		Host.Click(At("Market/Alert1/ButtonYes"));
		// Item4 trades 200 war points for 10 crystals: 2 + 10 = 12, leaving 0 war points.
		Assert.Equal(12, UserData.crystalPoint);
		Assert.Equal(0, UserData.karmaPoint);
	}
}
