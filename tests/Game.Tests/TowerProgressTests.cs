/*
 * Each test builds a TowerTests fixture and drives the game through text commands passed to Run:
 * tap, wait, show, key and scene. It reads state back through the game's singletons and asserts on
 * both the shown text and the stored values. Balances are captured before an action so that
 * rewards can be checked as differences. t.Restart checks that progress persists. Setting
 * t.m_server.Now moves the server clock for the countdown and recharge rules. Every test ends with
 * NoErrors on the fixture's world.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The tower's progress jobs (T14-T18, T20, T24, T25) with the player and helpers of TowerTests,
/// then the rules they rest on: order rewards, unlocks per level, the launch countdown.
/// </summary>
public class TowerProgressTests
{
    /// <summary>
    /// Forwards to TowerTests.Amount, so both test classes read resource balances the same way.
    /// </summary>
    static int Amount(ResourceManager.ResourcesTypes tpe)
    {
        return TowerTests.Amount(tpe);
    }

    /// <summary>
    /// XP and Carrdogs are shorthand reads of those two balances, taken fresh on each access.
    /// </summary>
    static int XP { get { return Amount(ResourceManager.ResourcesTypes.XP); } }
    static int Carrdogs { get { return Amount(ResourceManager.ResourcesTypes.Carrdogs); } }

    /// <summary>The sales department, a home and two rocket parts: level 3, where orders open.</summary>
    static void ReachLevel3(TowerTests t)
    {
        t.DecorateSalesDept();
        t.BuildHome();
        // Claims the first level-up and builds Part0 and Part1, waiting 2 seconds after each. It
        // then claims the next level-up and taps the orders prompt it brings.
        t.Run("tap UI/LevelUp/Claim", "wait 1", "tap Part0/Build", "wait 2", "tap Part1/Build", "wait 2",
            "tap UI/LevelUp/Claim", "wait 1", "tap LevelUp/Orders", "wait 1");
        // Guards the tests that build on this, so they fail here if level 3 was not reached.
        Assert.Equal(3, XPLevelManager.Singleton.GetCurrentLevel());
    }

    [Fact]
    public void T14AnOrderIsFulfilledForItsRewardOrDiscardedForANewOne()
    {
        using (TowerTests t = new TowerTests())
        {
            ReachLevel3(t);
            // Balances are taken before the order, so the asserts below compare differences.
            int coins = TowerTests.Coins, xp = XP;
            string window = t.Run("tap SalesDeptFloor(Clone)/Orders", "show UI/Orders");
            OrderData order = OrderManager.Singleton.GetActiveOrders()[0];
            int needed = order.m_orderedProducts[0].m_amount;
            // The window must show the needed amount and the coin award of the first active order.
            Assert.Contains("Need \"/" + needed + "\"", window);
            Assert.Contains("Coins \"" + order.m_awardAmount + "\"", window);

            t.Run("tap UI/Orders/Details/Execute", "tap UI/Orders/Claim/Claim");
            Assert.Equal(coins + order.m_awardAmount, TowerTests.Coins);
            Assert.Equal(xp + order.m_awardXpAmount, XP);
            // The expected blueprint balance starts from 5, so executing the order removes exactly
            // the needed amount.
            Assert.Equal(5 - needed, Amount(ResourceManager.ResourcesTypes.Blueprints));
            Assert.Equal(1, OrderManager.Singleton.GetExecutedOrdersAmount());

            // Reopening the orders brings a different order. Deleting it replaces it with yet
            // another, still one active.
            t.Run("tap SalesDeptFloor(Clone)/Orders");
            string next = OrderManager.Singleton.GetActiveOrders()[0].name;
            Assert.NotEqual(order.name, next);
            t.Run("tap UI/Orders/Details/Delete");
            Assert.Single(OrderManager.Singleton.GetActiveOrders());
            Assert.NotEqual(next, OrderManager.Singleton.GetActiveOrders()[0].name);
            Assert.Contains("OrderItem(Clone)", t.Run("show UI/Orders/Pins"));
            t.m_world.NoErrors();
        }
    }

    [Fact]
    public void T15TheOrderQuestEndsOnADeliveryPaysItsGemsAndRandomOnesFollow()
    {
        using (TowerTests t = new TowerTests())
        {
            // A player whose quests have come to the delivery one.
            GameSaveManager.Singleton.SetInt("QuestManagercurrProID", 4);
            GameSaveManager.Singleton.Resave();
            t.Restart();
            ReachLevel3(t);
            Assert.Contains("Deliver customer orders: 0/1", t.Run("show HUD/Quest"));

            int gems = TowerTests.Gems;
            t.Run("tap SalesDeptFloor(Clone)/Orders", "tap UI/Orders/Details/Execute", "tap UI/Orders/Claim/Claim", "wait 4");
            // The first delivery pays 2 gems, and the next quest asks for 2 deliveries.
            Assert.Equal(gems + 2, TowerTests.Gems);
            Assert.Contains("Deliver customer orders: 0/2", t.Run("show HUD/Quest"));

            // After the two taps on the quest, its animator must have been triggered with
            // IdleSlow.
            t.Run("tap HUD/Quest", "tap HUD/Quest");
            Assert.True(World.Find<QuestVisualController>().GetComponentInChildren<Animator>().WasTriggered("IdleSlow"));
            // This order goes through the NotEnoughResources buy step before it is claimed.
            t.Run("tap SalesDeptFloor(Clone)/Orders", "tap UI/Orders/Details/Execute", "tap UI/NotEnoughResources/Buy",
                "tap UI/Orders/Claim/Claim", "wait 1");
            t.Restart();
            // One of the two deliveries counts and survives the restart.
            Assert.Contains("Deliver customer orders: 1/2", t.Run("show HUD/Quest"));
            t.m_world.NoErrors();
        }
    }

    [Fact]
    public void T16TheLevelUpWindowShowsTheLevelAndTheClaimPaysItsGems()
    {
        using (TowerTests t = new TowerTests())
        {
            t.DecorateSalesDept();
            t.BuildHome();
            // With the sales department decorated and a home built, the level-up window shows
            // level 2 and an award of 2.
            string window = t.Run("show UI/LevelUp");
            Assert.Contains("Level \"2\"", window);
            Assert.Contains("Award \"2\"", window);
            int gems = TowerTests.Gems;
            t.Run("tap UI/LevelUp/Claim", "wait 1.5");
            Assert.Equal(gems + 2, TowerTests.Gems);
            // The claim pays the 2 gems and moves the slider to the rocket.
            Assert.Equal(TowerSlider.SliderPlace.Rocket, TowerSlider.Singleton.CurrentPlace);
            // What level 2 unlocks is there: the warehouse.
            Assert.Contains("OfficeStorageFloor(Clone)", t.Run("show CommercialBuilding"));
            t.m_world.NoErrors();
        }
    }

    [Fact]
    public void T17ARocketPartOfTheLevelIsBuiltForItsXPAndStaysBuilt()
    {
        using (TowerTests t = new TowerTests())
        {
            t.DecorateSalesDept();
            // At level 1, Part0 offers its build button while Part1 is locked until level 2.
            Assert.Contains("Build [button]", t.Run("show Part0"));
            Assert.Contains("Requires level 2", t.Run("show Part1"));
            int xp = XP;
            t.Run("tap Part0/Build", "wait 1.5");
            // Building a part pays 2 XP and counts one of three parts.
            Assert.Equal(xp + 2, XP);
            Assert.Contains("Rocket parts built: 1/3", t.Run("show Rocket"));
            Assert.Contains("Image image=rocket_part0", t.Run("show Part0"));

            t.Restart();
            Assert.Contains("Rocket parts built: 1/3", t.Run("show Rocket"));
            // After the restart, Part0 shows only its built image and no build button; \r is
            // stripped so line endings do not matter.
            Assert.Equal("Part0\n  Image image=rocket_part0", t.Run("show Part0").Trim().Replace("\r", ""));
            t.m_world.NoErrors();
        }
    }

    [Fact]
    public void T18TheRocketLaunchesOnceItsCountdownHasRunOut()
    {
        using (TowerTests t = new TowerTests())
        {
            ReachLevel3(t);
            t.Run("tap Part2/Build", "wait 2");
            string panel = t.Run("show Rocket/LaunchPanel");
            // Once the third part is built, the countdown starts near 24 hours and the launch
            // button stays disabled.
            Assert.Contains("Time \"23 : 59", panel);
            Assert.Contains("Launch image=rocket_locked [button disabled]", panel);

            // The server clock is moved 25 hours ahead, and the restart reads the countdown
            // against it.
            t.m_server.Now = () => DateTime.UtcNow.AddHours(25);
            t.Restart();
            Assert.Contains("Launch image=rocket_ready [button]", t.Run("show Rocket/LaunchPanel"));
            t.Run("tap Rocket/LaunchPanel/Launch", "wait 4");
            Assert.Contains("Infoboard image=rocket_in_space", t.Run("show Rocket"));
            // After launching, the infoboard shows the rocket in space and the rocket body is no
            // longer active. Both survive the restart.
            Assert.Contains("no active object", t.Run("show Rocket/Body"));

            t.Restart();
            Assert.Contains("Infoboard image=rocket_in_space", t.Run("show Rocket"));
            t.m_world.NoErrors();
        }
    }

    [Fact]
    public void T20TheFirstRunShowsTheIntroLetsTheAssistantBeChosenAndItsTutorialFollows()
    {
        // With false passed, the fixture starts where the intro cutscene plays, as the asserts
        // below require.
        using (TowerTests t = new TowerTests(false))
        {
            Assert.Equal(TowerSlider.SliderPlace.Rocket, TowerSlider.Singleton.CurrentPlace);
            string intro = t.Run("wait 0.5", "show UI/CutScene");
            Assert.Contains("image=intro", intro);
            Assert.DoesNotContain("intro2", intro);
            // The first intro image gets its continue hint after 5 seconds, and a tap moves the
            // cutscene on to intro3.
            Assert.Contains("Tap to continue", t.Run("wait 5", "show UI/CutScene"));
            Assert.Contains("image=intro3", t.Run("tap UI/CutScene/Background", "show UI/CutScene"));

            // A tap during the fade starts no second one: the background fades on as the first.
            t.Run("tap UI/CutScene/Background", "wait 0.5", "tap UI/CutScene/Background", "wait 0.2");
            // An alpha of at most 0.5 shows that the fade started by the first tap went on through
            // the second tap.
            Assert.InRange(GameObject.Find("UI/CutScene/Background").GetComponent<UnityEngine.UI.Image>().color.a, 0f, 0.5f);
            // Escape leaves the cutscene, and the assistant choice lists Assistant3 while the HUD
            // still hides resources.
            string choice = t.Run("wait 1.5", "key Escape", "show UI/ChooseRabbit");
            Assert.Contains("Assistant3(Clone)", choice);
            Assert.DoesNotContain("Resources", t.Run("show HUD"));

            t.Run("tap UI/ChooseRabbit/Assistant2");
            // The chosen assistant is saved under the prefix key as its number, here 2, and the
            // HUD then shows resources.
            Assert.Equal(2, GameSaveManager.Singleton.GetInt(RabbitAssistant.c_RabbitAssistantSavePrefix, 0));
            Assert.Contains("Resources", t.Run("show HUD"));
            // The camera comes down to the offices, and drags move it, before the tutorial starts.
            t.Run("wait 2.5");
            Assert.Equal(TowerSlider.SliderPlace.Commercial, TowerSlider.Singleton.CurrentPlace);
            Assert.False(TowerSlider.Singleton.InputBlocked);
            // \r is stripped so the nested layout compares the same on any line ending.
            Assert.Contains("Welcome image=tutorial_welcome [button]\n      Assistant\n        Assistant2(Clone)",
                t.Run("show MomTutorialManager").Replace("\r", ""));
            Assert.Contains("SalesDept image=tutorial_clean_sales_dept", t.Run("tap FirstSessionEver/Welcome", "show MomTutorialManager"));
            t.Run("tap FirstSessionEver/SalesDept");
            // Tapping the welcome and sales-department steps ends the first-session tutorial.
            Assert.False(MomTutorialManager.Singleton.IsTutorialInProgress);

            t.Restart();
            // After the restart, neither the cutscene nor the first-session tutorial comes back.
            Assert.Equal("no active object 'UI/CutScene'", t.Run("show UI/CutScene").Trim());
            Assert.DoesNotContain("FirstSessionEver", t.Run("show MomTutorialManager"));
            t.m_world.NoErrors();
        }
    }

    [Fact]
    public void T24TheCheatPanelOpensOnlyWhereTheVersionEnablesIt()
    {
        using (TowerTests t = new TowerTests())
        {
            // Without the cheats option, BackQuote opens no cheat panel.
            Assert.Contains("no active object 'Cheats'", t.Run("key BackQuote", "show Cheats"));

            // Reflection puts CHEATS_PANEL_ENABLED into the private debug-option list. The scene
            // is then reloaded so the panel is built with it, and it stays closed until BackQuote.
            typeof(GameVersionManager).GetField("m_enabledDebugOptions", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(GameVersionManager.Singleton, new[] { GameVersionManager.EDebugOptions.CHEATS_PANEL_ENABLED });
            t.Run("scene " + Program.c_firstScene, "wait 1.5");
            Assert.DoesNotContain("Panel", t.Run("show Cheats"));
            Assert.Contains("Amount [input \"100\"]", t.Run("key BackQuote", "show Cheats"));
            int carrdogs = Carrdogs;
            // Add grants the input's default of 100 Carrdogs, and SkipTutorial marks the level-up
            // tutorial as shown with 1.
            t.Run("tap Cheats/Panel/Add", "tap Cheats/Panel/SkipTutorial");
            Assert.Equal(carrdogs + 100, Carrdogs);
            Assert.Equal(1, GameSaveManager.Singleton.GetInt("MomTutorialShown_LevelUp", 0));
            // A second BackQuote closes the panel again.
            Assert.DoesNotContain("Panel", t.Run("key BackQuote", "show Cheats"));
            t.m_world.NoErrors();
        }
    }

    [Fact]
    public void T25TheMinigameFloorSpendsAChargeAndPaysItsLevelsRewardAsACollectable()
    {
        using (TowerTests t = new TowerTests())
        {
            ReachLevel3(t);
            // At level 3 the minigame floor holds two charges, and the play window lists prices of
            // 2 and 4.
            Assert.Contains("Charges \"2\"", t.Run("show CarrdogsMinigameFloor(Clone)"));
            int gems = TowerTests.Gems;
            string window = t.Run("tap CarrdogsMinigameFloor(Clone)/Play", "show UI/PlayMinigame");
            Assert.Contains("Price \"2\"", window);
            Assert.Contains("Price \"4\"", window);
            t.Run("tap UI/PlayMinigame/Medium", "wait 2.5");
            Assert.Equal("GameScene", Player.ActiveSceneName);
            // Starting Medium moves to GameScene and costs 2 gems.
            Assert.Equal(gems - 2, TowerTests.Gems);

            // Finishes the minigame level directly with 400 and true instead of playing it.
            TDLevelManager.m_Singleton.OnLevelFinished(400, true);
            t.Run("wait 3");
            ResourceManager.ResourcesTypes reward;
            int amount;
            // Reads back the reward kind and amount of the finished level, which the collectable
            // must then carry.
            MinigameFloor.GetResourceAchievedOnLastMinigame(out reward, out amount);
            Assert.Equal(ResourceManager.ResourcesTypes.Carrdogs, reward);
            t.Run("tap Windows/Result/Continue", "wait 1.5");
            Assert.Contains("Amount \"" + amount + "\"", t.Run("show CollectablesManager"));
            // Play stays hidden until the collectable is tapped. Tapping it adds the amount and
            // leaves one charge.
            Assert.DoesNotContain("Play", t.Run("show CarrdogsMinigameFloor(Clone)"));
            int carrdogs = Carrdogs;
            t.Run("tap CollectableResource(Clone)");
            Assert.Equal(carrdogs + amount, Carrdogs);
            string floor = t.Run("show CarrdogsMinigameFloor(Clone)");
            Assert.Contains("Play [button]", floor);
            Assert.Contains("Charges \"1\"", floor);

            // The last charge goes on a level left unplayed; none left, the window sells a refill.
            t.Run("tap CarrdogsMinigameFloor(Clone)/Play", "tap UI/PlayMinigame/Easy", "wait 2.5", "scene " + Program.c_firstScene, "wait 1.5");
            Assert.Contains("Charges \"0\"", t.Run("show CarrdogsMinigameFloor(Clone)"));
            gems = TowerTests.Gems;
            t.Run("tap CarrdogsMinigameFloor(Clone)/Play", "tap UI/PlayMinigame/Easy");
            // With no charges left, the refill costs 10 gems, restores two charges and is kept
            // over the restart.
            Assert.Contains("Price \"10\"", t.Run("show UI/NoCharges"));
            t.Run("tap UI/NoCharges/Buy");
            Assert.Equal(gems - 10, TowerTests.Gems);
            Assert.Contains("Charges \"2\"", t.Run("show UI/PlayMinigame"));
            t.Restart();
            Assert.Contains("Charges \"2\"", t.Run("show CarrdogsMinigameFloor(Clone)"));
            t.m_world.NoErrors();
        }
    }

    [Fact]
    public void AChargeComesBackAfterItsRechargeTime()
    {
        using (TowerTests t = new TowerTests())
        {
            ReachLevel3(t);
            t.Run("tap CarrdogsMinigameFloor(Clone)/Play", "tap UI/PlayMinigame/Easy", "wait 2.5", "scene " + Program.c_firstScene, "wait 1");
            Assert.Contains("Charges \"1\"", t.Run("show CarrdogsMinigameFloor(Clone)"));
            // One spent charge shows a timer under a minute, and after 60 seconds both charges are
            // back with the timer at MAX.
            Assert.Contains("Timer \"00:5", t.Run("show CarrdogsMinigameFloor(Clone)"));
            string floor = t.Run("wait 60", "show CarrdogsMinigameFloor(Clone)");
            Assert.Contains("Charges \"2\"", floor);
            Assert.Contains("Timer \"MAX\"", floor);
            t.m_world.NoErrors();
        }
    }

    [Fact]
    public void AShortOrderIsBoughtWithGemsAndOrdersAskOnlyUnlockedGoodsForRewardsWithinTheirEffort()
    {
        using (TowerTests t = new TowerTests())
        {
            ReachLevel3(t);
            // Removing the 5 blueprints leaves the order unaffordable, so executing it asks for a
            // 5-gem buy.
            ResourceManager.Singleton.AddResourceNoAnalytics(-5, ResourceManager.ResourcesTypes.Blueprints);
            int gems = TowerTests.Gems, coins = TowerTests.Coins;
            t.Run("tap SalesDeptFloor(Clone)/Orders", "tap UI/Orders/Details/Execute");
            OrderData order = OrderManager.Singleton.GetActiveOrders()[0];
            Assert.Contains("Price \"5\"", t.Run("show UI/NotEnoughResources"));
            t.Run("tap UI/NotEnoughResources/Buy", "tap UI/Orders/Claim/Claim");
            Assert.Equal(gems - 5, TowerTests.Gems);
            Assert.Equal(coins + order.m_awardAmount, TowerTests.Coins);
            // The buy covers the order without leaving blueprints over, and the coin award is
            // still paid.
            Assert.Equal(0, Amount(ResourceManager.ResourcesTypes.Blueprints));

            // Level 3 asks 2 to 3 points of effort; a blueprint is one point.
            for (int i = 0; i < 20; i++)
                OrderManager.Singleton.AddNewOrder();
            // Every active order asks for blueprints alone, 2 to 3 of them. Coins come in
            // multiples of 5, XP is at least 1, and each 5 coins plus each XP point fit within the
            // amount. For example, 3 blueprints allow 10 coins and 1 XP, since 2 + 1 = 3.
            foreach (OrderData o in OrderManager.Singleton.GetActiveOrders())
            {
                OrderData.OrderItem item = Assert.Single(o.m_orderedProducts);
                Assert.Equal(ResourceManager.ResourcesTypes.Blueprints, item.m_orderResourceType);
                Assert.InRange(item.m_amount, 2, 3);
                Assert.Equal(0, o.m_awardAmount % 5);
                Assert.True(o.m_awardXpAmount >= 1 && o.m_awardAmount / 5 + o.m_awardXpAmount <= item.m_amount);
            }
            t.m_world.NoErrors();
        }
    }

    [Fact]
    public void EachLevelGainedUnlocksItsFloorsAndResourcesAndTheLevelTutorialWaitsForItsLevel()
    {
        using (TowerTests t = new TowerTests())
        {
            // One gain over two levels unlocks what both give.
            ResourceManager.Singleton.AddResource(3, ResourceManager.ResourcesTypes.XP, ResourceSourceCategory.Awards, "Test");
            XPLevelManager levels = XPLevelManager.Singleton;
            Assert.Equal(2, levels.GetCurrentLevel());
            Assert.Equal(FloorTypes.SalesDeptFloor, levels.GetFloor(0));
            Assert.Equal(FloorTypes.OfficeStorageFloor, levels.GetFloor(1));
            Assert.Equal(2, levels.HowManyResidentialFloorsAreUnlocked());
            Assert.False(levels.CheckIfResourceIsUnlocked(ResourceManager.ResourcesTypes.Blueprints));
            t.Run("wait 1.5", "tap UI/LevelUp/Claim", "wait 1.5");
            // Claiming level 2 starts no level tutorial.
            Assert.False(MomTutorialManager.Singleton.IsTutorialInProgress);

            // 4 more XP unlocks the minigame floor at index 5, leaves index 6 empty and unlocks
            // blueprints.
            ResourceManager.Singleton.AddResource(4, ResourceManager.ResourcesTypes.XP, ResourceSourceCategory.Awards, "Test");
            Assert.Equal(FloorTypes.CarrdogsMinigameFloor, levels.GetFloor(5));
            Assert.Equal(FloorTypes.None, levels.GetFloor(6));
            Assert.True(levels.CheckIfResourceIsUnlocked(ResourceManager.ResourcesTypes.Blueprints));
            t.Run("wait 1.5", "tap UI/LevelUp/Claim", "wait 1.5");
            // After this claim the orders tutorial is in progress. The restart still keeps the
            // minigame floor at index 5.
            Assert.True(MomTutorialManager.Singleton.IsTutorialInProgress);
            Assert.Contains("Orders image=tutorial_orders", t.Run("show MomTutorialManager"));

            t.Restart();
            Assert.Equal(FloorTypes.CarrdogsMinigameFloor, XPLevelManager.Singleton.GetFloor(5));
            t.m_world.NoErrors();
        }
    }

    [Fact]
    public void TheCountdownStartsFromTheLastPartEvenIfTheGameClosedDuringItsBuildAndRunsOnServerTime()
    {
        using (TowerTests t = new TowerTests())
        {
            ReachLevel3(t);
            // The restart comes right after the build tap with no wait, yet all three parts count
            // and the countdown is near 24 hours.
            t.Run("tap Part2/Build");
            t.Restart();
            string panel = t.Run("show Rocket/LaunchPanel");
            Assert.Contains("Rocket parts built: 3/3", t.Run("show Rocket/Progress"));
            Assert.Contains("Time \"23 : 59", panel);

            // At 23 hours ahead the launch is still locked, and at 24 hours and 1 minute it is
            // ready, so the countdown runs on server time.
            t.m_server.Now = () => DateTime.UtcNow.AddHours(23);
            t.Restart();
            Assert.Contains("Launch image=rocket_locked [button disabled]", t.Run("show Rocket/LaunchPanel"));
            t.m_server.Now = () => DateTime.UtcNow.AddHours(24).AddMinutes(1);
            t.Restart();
            Assert.Contains("Launch image=rocket_ready [button]", t.Run("show Rocket/LaunchPanel"));
            t.m_world.NoErrors();
        }
    }
}
