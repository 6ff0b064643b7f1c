/*
 * Drives the tower scene through a TowerTests fixture whose Run, Restart and world every test
 * shares, checking rabbit hiring, the three work minigames, collecting, rest and floor problems.
 * The helpers build state in order: OpenShop furnishes the sales department, builds the home and
 * opens the rabbit shop; BuyRabbit buys the basic candidate; Work hires the rabbit at a floor's
 * workplace and starts its minigame; Produce plays the painting game through to the collectable
 * and returns its amount. Values that differ from run to run, such as the rabbit's name, its skill
 * bonus or the part and fruit on show, are read from UI dumps with regular expressions and fed
 * into later taps and asserts.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The tower's rabbit jobs (T7-T13) through the scene as the start loads it, then the rules they
/// rest on. Each test is TowerTests' returning player (the server stand-in answering the time),
/// with the sales department furnished and the first home built.
/// </summary>
public class RabbitTests : IDisposable
{
    /// <summary>
    /// A new TowerTests per test gives each test its own world and server; Dispose passes disposal
    /// on to it.
    /// </summary>
    readonly TowerTests m_tower = new TowerTests();

    public void Dispose()
    {
        m_tower.Dispose();
    }

    string Run(params string[] lines)
    {
        return m_tower.Run(lines);
    }

    static int Amount(ResourceManager.ResourcesTypes tpe)
    {
        return TowerTests.Amount(tpe);
    }

    /// <summary>
    /// Found again on each use, so it also returns the rabbit present after a restart.
    /// </summary>
    static RabbitController Rabbit { get { return World.Find<RabbitController>(); } }

    /// <summary>
    /// The rabbit's skill level for a product; the painting reward adds it to the points, so one
    /// level with bonus 2 totals 3.
    /// </summary>
    static int Bonus(ResourceManager.ResourcesTypes product)
    {
        return Rabbit.GetSkillsController().GetSkillLevelForReasourceType(product);
    }

    /// <summary>
    /// Returns the first capture group of the first match, or an empty string when the pattern does
    /// not match.
    /// </summary>
    static string Match(string text, string pattern)
    {
        return Regex.Match(text, pattern).Groups[1].Value;
    }

    // The level-2 office floors built and the rabbit shop open on the home.
    void OpenShop()
    {
        // The 7-second wait lets the level-up prompt come up; claiming it and tapping AddRabbit
        // opens the shop.
        m_tower.DecorateSalesDept();
        m_tower.BuildHome();
        Run("wait 7", "tap UI/LevelUp/Claim", "wait 1", "tap AddRabbit");
    }

    void BuyRabbit()
    {
        OpenShop();
        // Buys the Basic candidate through its info window.
        Run("tap UI/RabbitShop/Basic", "tap UI/RabbitInfo/Buy");
    }

    // The rabbit hired at the floor's workplace; its minigame past the start screen.
    void Work(string floor, string window)
    {
        // Presses Work at the floor's workplace, hires the rabbit, waits 1.5 seconds for it to
        // arrive and starts the named minigame.
        Run("tap " + floor + "(Clone)/Place/Workplace(Clone)/Work", "tap Rabbit/UI/Hire", "wait 1.5", "tap UI/" + window + "/Start");
    }

    // Two tiles of two colours: a tap on either clears the level. Then the game and its reward
    // sequence run out.
    void PlayPaint(int levels)
    {
        for (int i = 0; i < levels; i++)
            Run("tap PaintPart(Clone)", "wait 1.2");
        Run("wait 25");
    }

    // A painting game played to its collectable; returns the collectable's amount.
    int Produce(int levels)
    {
        Work("BlueprintsFloor", "PaintMinigame");
        PlayPaint(levels);
        // The tap on the reward screen leaves a collectable in the scene; its Amount is parsed
        // from the dump, for example 3 levels with bonus 2 give 7.
        Run("tap UI/PaintMinigame/Reward", "wait 0.5");
        return int.Parse(Match(Run("show CollectableResource(Clone)"), "Amount \"(\\d+)\""));
    }

    // Taps the part whose empty shape is the one shown on top.
    void FitNextShape(string wait = "wait 1.2")
    {
        // The target is the image name shown on top; the part to tap shows that name plus _empty
        // and is a button.
        string window = Run("show UI/FitShapesMinigame");
        string target = Match(window, "Target image=(\\w+)");
        // The optional [n] tells apart clones of the same name in the tapped path.
        Run("tap " + Match(window, "(FitShapePart\\(Clone\\)(\\[\\d\\])?) image=" + target + "_empty \\[button\\]"), wait);
    }

    // Presses the button of the fruit at the front of the belt.
    void PressFrontFruit()
    {
        // Any fruit other than apple is answered with the Orange button.
        string fruit = Match(Run("show UI/EnergyDrinksMinigame/Belt"), "Fruit\\(Clone\\) image=(\\w+)");
        Run("tap UI/EnergyDrinksMinigame/Buttons/" + (fruit == "apple" ? "Apple" : "Orange"), "wait 0.5");
    }

    void LoadWithProblem(int problemId)
    {
        // Writes one problem with the given id for floor 0 into the save, resaves and restarts, so
        // the tower loads with that problem.
        GameSaveManager.Singleton.SetInt("Floor_0_numberOfFloorProblems", 1);
        GameSaveManager.Singleton.SetInt("Floor_0_0problem", problemId);
        GameSaveManager.Singleton.Resave();
        m_tower.Restart();
    }

    [Fact]
    public void T7BuyingARabbitPaysItsPriceAndPutsTheNamedRabbitOnItsFloor()
    {
        OpenShop();
        string place = Run("show UI/RabbitShop/Basic");
        // A basic rabbit costs 20 coins; its name is kept to find it on its floor and again after
        // a restart.
        Assert.Contains("Price \"20\"", place);
        string name = Match(place, "Name \"(\\w+)\"");
        int coins = Amount(ResourceManager.ResourcesTypes.Coins);
        Run("tap UI/RabbitShop/Basic", "tap UI/RabbitInfo/Buy");
        Assert.Equal(coins - 20, Amount(ResourceManager.ResourcesTypes.Coins));
        Assert.Contains("Name \"" + name + "\"", Run("show Rabbit/Info"));
        // Once a rabbit lives in the home, its AddRabbit button is gone and the shop is closed.
        Assert.DoesNotContain("AddRabbit", Run("show ResidentialFloor(Clone)"));
        Assert.DoesNotContain("RabbitShop", Run("show UI"));

        // The rabbit is still there by name after a restart.
        m_tower.Restart();
        Assert.Contains("Name \"" + name + "\"", Run("show Rabbit/Info"));
        m_tower.m_world.NoErrors();
    }

    [Fact]
    public void T7TheShopOpenedWhileATutorialShowsOffersRabbitsAndSellsThem()
    {
        m_tower.DecorateSalesDept();
        m_tower.BuildHome();
        // Two more parts built and a second level-up claimed; after these the mom tutorial is in
        // progress.
        Run("wait 7", "tap UI/LevelUp/Claim", "wait 1", "tap Part0/Build", "wait 2", "tap Part1/Build", "wait 2",
            "tap UI/LevelUp/Claim", "wait 1");
        Assert.True(MomTutorialManager.Singleton.IsTutorialInProgress);
        // Each open during the tutorial offers the shop's tutorial kinds.
        for (int i = 0; i < 3; i++)
        {
            // Each of three opens shows Rabbit1 and Rabbit3.
            string shop = Run("tap AddRabbit", "show UI/RabbitShop", "tap UI/RabbitShop/Close");
            Assert.Contains("Rabbit1(Clone)", shop);
            Assert.Contains("Rabbit3(Clone)", shop);
        }
        Run("tap AddRabbit");
        Assert.Matches("Name \"\\w+\"", Run("show UI/RabbitShop/Basic"));
        // In a tutorial the tap buys at once.
        Run("tap UI/RabbitShop/Basic");
        Assert.DoesNotContain("AddRabbit", Run("show ResidentialFloor(Clone)"));
        m_tower.m_world.NoErrors();
    }

    [Fact]
    public void T7TheGemPriceBuysAPremiumRabbitForItsTiersGems()
    {
        OpenShop();
        Run("tap UI/RabbitShop/Premium");
        // The premium rabbit costs 15 gems; buying it takes 15 gems, leaves coins as they were,
        // and the rabbit bought is of the premium tier.
        Assert.Contains("Price \"15\"", Run("show UI/RabbitInfo/BuyPremium"));
        int gems = Amount(ResourceManager.ResourcesTypes.Gems);
        int coins = Amount(ResourceManager.ResourcesTypes.Coins);
        Run("tap UI/RabbitInfo/BuyPremium");
        Assert.Equal(gems - 15, Amount(ResourceManager.ResourcesTypes.Gems));
        Assert.Equal(coins, Amount(ResourceManager.ResourcesTypes.Coins));
        Assert.Equal(RabbitDataManager.RabbitTiers.Premium, RabbitDataManager.Singleton.GetRabbitData(Rabbit.GetRabbitType()).m_rabbitTier);
        m_tower.m_world.NoErrors();
    }

    [Fact]
    public void T8TheShopDrawsNewCandidatesForGemsAndAtItsNextRefreshHour()
    {
        OpenShop();
        int gems = Amount(ResourceManager.ResourcesTypes.Gems);
        RabbitShopPlace place = World.Find<RabbitShop>().GetComponentInChildren<RabbitShopPlace>();
        // The instance id of the shown rabbit visual tells whether a reroll replaced it.
        int shown = place.GetComponentInChildren<RabbitVisController>().GetInstanceID();
        Run("tap UI/RabbitShop/Reroll");
        // A reroll costs 5 gems and puts a new visual in the place.
        Assert.Equal(gems - 5, Amount(ResourceManager.ResourcesTypes.Gems));
        Assert.NotEqual(shown, place.GetComponentInChildren<RabbitVisController>().GetInstanceID());

        // A refresh time gone by draws new candidates when the shop opens, and the next refresh
        // is at 4:00, 12:00 or 20:00.
        PeriodicFeatureTimerCharges.SaveDateTimeNoResave("RabbitShopTimer", new DateTime(2020, 1, 1));
        GameSaveManager.Singleton.Resave();
        m_tower.Restart();
        Run("tap AddRabbit");
        DateTime next = PeriodicFeatureTimerCharges.LoadDateTime("RabbitShopTimer");
        // The next refresh is later than the game's current time and falls on one of the three
        // refresh hours.
        Assert.True(next > TimeManagerTD.Singleton.GetCurrDateTime());
        Assert.Contains(next.Hour, new[] { 4, 12, 20 });
        Assert.Contains("New candidates in", Run("show UI/RabbitShop/Timer"));
        m_tower.m_world.NoErrors();
    }

    [Fact]
    public void T9aPaintingForBlueprintsEndsInTheRewardScreenAndACollectable()
    {
        BuyRabbit();
        Work("BlueprintsFloor", "PaintMinigame");
        // The rabbit reports WorkDone as soon as the minigame starts, and its visuals are already
        // at the workplace.
        Assert.Equal(RabbitController.RabbitState.WorkDone, Rabbit.GetRabbitState);
        Assert.Contains("Visuals", Run("show BlueprintsFloor(Clone)/Place/Workplace(Clone)/RabbitPlace"));
        int bonus = Bonus(ResourceManager.ResourcesTypes.Blueprints);
        // One painting level scores 1 point; the total adds the skill bonus once, for example 1 +
        // 2 = 3 with bonus 2.
        PlayPaint(1);
        string reward = Run("show UI/PaintMinigame/Reward");
        Assert.Contains("Points \"1\"", reward);
        Assert.Contains("Total \"" + (1 + bonus) + "\"", reward);
        Assert.Contains("TapToContinue \"Tap to continue\"", reward);

        Run("tap UI/PaintMinigame/Reward", "wait 0.5");
        Assert.DoesNotContain("PaintMinigame", Run("show UI"));
        string collectable = Run("show CollectableResource(Clone)");
        Assert.Contains("image=blueprints", collectable);
        Assert.Contains("Amount \"" + (1 + bonus) + "\"", collectable);
        m_tower.m_world.NoErrors();
    }

    [Fact]
    public void T9bFittingShapesForPatentsScoresEachFilledLevelAndIgnoresTapsWhileOneSlidesIn()
    {
        BuyRabbit();
        Work("PatentsFloor", "FitShapesMinigame");
        // Level 1 comes with two parts in place: the third clears it.
        string window = Run("show UI/FitShapesMinigame");
        string target = Match(window, "Target image=(\\w+)");
        Run("tap " + Match(window, "(FitShapePart\\(Clone\\)(\\[\\d\\])?) image=" + target + "_empty \\[button\\]"));
        // A part tapped just after level 1 clears is still empty on level 2 and no Fail shows:
        // that tap changed nothing.
        string part = Match(Run("show UI/FitShapesMinigame/Parts1"), "(FitShapePart\\(Clone\\)(\\[\\d\\])?) image=\\w+_empty \\[button\\]");
        Run("tap UI/FitShapesMinigame/Parts1/" + part, "wait 1.2");
        string level2 = Run("show UI/FitShapesMinigame/Parts1");
        Assert.Matches(Regex.Escape(part) + " image=\\w+_empty \\[button\\]", level2);
        Assert.DoesNotContain("Fail", level2);

        // Level 2 comes with one part in place.
        FitNextShape();
        // The resting height of the part to fit, compared after the quick fits below.
        float rest = World.Find<FitShapeMinigamePartToFit>().transform.localPosition.y;
        FitNextShape();
        // Two levels filled give 2 points.
        Assert.Contains("Points \"2\"", Run("show UI/FitShapesMinigame/Hud"));
        // Two quick fits on level 3: the next part shown still comes to rest in its place.
        FitNextShape("wait 0.1");
        FitNextShape();
        // The shown part still ends at the recorded height, and the points stay 2 to the end,
        // level 3 not being filled.
        Assert.Equal(rest, World.Find<FitShapeMinigamePartToFit>().transform.localPosition.y);
        Run("wait 25");
        Assert.Contains("Points \"2\"", Run("show UI/FitShapesMinigame/Reward"));
        Run("tap UI/FitShapesMinigame/Reward", "wait 0.5");
        Assert.Contains("image=patents", Run("show CollectableResource(Clone)"));
        m_tower.m_world.NoErrors();
    }

    [Fact]
    public void T9cEnergyDrinksForTravelTicketsScoreEachFilledBottleAndNotAWrongFruit()
    {
        BuyRabbit();
        Work("TravelTicketsFloor", "EnergyDrinksMinigame");
        // A wrong fruit marks its button until the buttons come back.
        string front = Match(Run("show UI/EnergyDrinksMinigame/Belt"), "Fruit\\(Clone\\) image=(\\w+)");
        // Taps the button of the other fruit.
        Run("tap UI/EnergyDrinksMinigame/Buttons/" + (front == "apple" ? "Orange" : "Apple"));
        // The wrong press puts a Fail mark on the buttons, which goes after 0.6 seconds.
        Assert.Contains("Fail image=fail", Run("show UI/EnergyDrinksMinigame/Buttons"));
        Run("wait 0.6");
        Assert.DoesNotContain("Fail", Run("show UI/EnergyDrinksMinigame/Buttons"));
        // Two right presses fill one bottle: 1 point, which the reward screen repeats.
        PressFrontFruit();
        PressFrontFruit();
        Assert.Contains("Points \"1\"", Run("show UI/EnergyDrinksMinigame/Hud"));
        Run("wait 25");
        Assert.Contains("Points \"1\"", Run("show UI/EnergyDrinksMinigame/Reward"));
        Run("tap UI/EnergyDrinksMinigame/Reward", "wait 0.5");
        Assert.Contains("image=travel_tickets", Run("show CollectableResource(Clone)"));
        m_tower.m_world.NoErrors();
    }

    [Fact]
    public void T10CollectingAddsTheProductAndItsXPAndSendsTheRabbitHomeTiredWithAProblem()
    {
        BuyRabbit();
        // Collecting adds the amount to blueprints and the same amount to XP.
        int amount = Produce(1);
        int blueprints = Amount(ResourceManager.ResourcesTypes.Blueprints);
        int xp = Amount(ResourceManager.ResourcesTypes.XP);
        Run("tap CollectableResource(Clone)", "wait 0.5");
        Assert.Equal(blueprints + amount, Amount(ResourceManager.ResourcesTypes.Blueprints));
        Assert.Equal(xp + amount, Amount(ResourceManager.ResourcesTypes.XP));
        Assert.DoesNotContain("CollectableResource", Run("show CollectablesManager"));
        Assert.Equal(RabbitController.RabbitState.Tired, Rabbit.GetRabbitState);
        Assert.Contains("Work [button]", Run("show BlueprintsFloor(Clone)"));
        // Back home the tired rabbit has brought a problem, a spider or trash, to the residential
        // floor.
        Assert.Matches("Spider\\(Clone\\)|Trash\\(Clone\\)", Run("show ResidentialFloor(Clone)"));
        m_tower.m_world.NoErrors();
    }

    [Fact]
    public void T11RestingATiredRabbitAtOncePaysCarrdogs()
    {
        BuyRabbit();
        Produce(1);
        Run("tap CollectableResource(Clone)", "wait 0.5");
        int carrdogs = Amount(ResourceManager.ResourcesTypes.Carrdogs);
        Assert.Contains("RestNow [button]", Run("show Rabbit/UI/Tired"));
        // Resting at once costs 2 carrdogs and makes the rabbit ready to work with no Tired panel.
        Run("tap Rabbit/UI/Tired/RestNow");
        Assert.Equal(carrdogs - 2, Amount(ResourceManager.ResourcesTypes.Carrdogs));
        Assert.Equal(RabbitController.RabbitState.ReadyToWork, Rabbit.GetRabbitState);
        Assert.DoesNotContain("Tired", Run("show Rabbit/UI"));
        m_tower.m_world.NoErrors();
    }

    [Fact]
    public void T12ProblemsSolvedByTapsOrAHoldCarryXPToTheRabbitAndLevelItUp()
    {
        BuyRabbit();
        // The primary skill's level is read before the problem, to check the level-up later.
        int primary = Rabbit.GetSkillsController().GetRabbitSkillLevel(0);
        LoadWithProblem(0);
        int xp = Amount(ResourceManager.ResourcesTypes.XP);
        // Two taps clear the spider: 5 XP, the rabbit reaches level 2 and its info window opens
        // with the level-up.
        Run("tap Spider(Clone)", "tap Spider(Clone)", "wait 1.5");
        Assert.DoesNotContain("Spider", Run("show ResidentialFloor(Clone)"));
        Assert.Equal(xp + 5, Amount(ResourceManager.ResourcesTypes.XP));
        Assert.Equal(2, Rabbit.GetSkillsController().GetRabbitLevel());
        string window = Run("show UI/RabbitInfo");
        Assert.Contains("LevelUp image=level_up", window);
        Assert.Contains("Level \"2\"", window);
        // The pattern takes the Skill1 line and the line after it, where the primary skill's level
        // shows one higher.
        Assert.Contains("Level \"" + (primary + 1) + "\"", Match(window, "(Skill1[^\\n]*\\n[^\\n]*)"));
        Run("tap UI/RabbitInfo/Close");

        LoadWithProblem(1);
        // The trash is reached on the left tower view; a tap alone does not clear it, a 2-second
        // hold does.
        Run("tap HUD/Buttons/LeftTower", "wait 1", "tap Trash(Clone)");
        Assert.Contains("Trash", Run("show ResidentialFloor(Clone)"));
        Run("hold Trash(Clone) 2", "wait 1.5");
        Assert.DoesNotContain("Trash", Run("show ResidentialFloor(Clone)"));
        // Clearing the trash leaves the rabbit at 0.4 of the next level, and the save records no
        // problems left on floor 0.
        Assert.Equal(0.4f, Rabbit.GetSkillsController().GetRabbitLevelProgress());
        Assert.Equal(0, GameSaveManager.Singleton.GetInt("Floor_0_numberOfFloorProblems", -1));
        m_tower.m_world.NoErrors();
    }

    [Fact]
    public void T13TheRabbitsCardShowsItsNameLevelSkillsAndTheHomeItsKind()
    {
        BuyRabbit();
        RabbitSkillsController skills = Rabbit.GetSkillsController();
        Run("tap Rabbit/UI/Card");
        string card = Run("show UI/RabbitInfo");
        Assert.Contains("Name \"" + Rabbit.GetRabbitName() + "\"", card);
        Assert.Contains("Level \"1\"", card);
        // Skill1's image is the sprite of the resource the primary skill works on.
        Assert.Contains("Skill1 image=" + ResourceManager.Singleton.GetResourceSprite(skills.GetRabbitSkillType(0)).name, card);
        Assert.DoesNotContain("Buy", card);
        // The home's details name the rabbit's kind.
        Run("tap UI/RabbitInfo/Close", "tap ResidentialBuilding/TowerFloorHolder(Clone)/DetailsButton");
        // The home's details name the rabbit's kind by localizing the name id in its data.
        string kind = RabbitDataManager.Singleton.GetRabbitData(Rabbit.GetRabbitType()).m_rabbitNameLocalizedID;
        Assert.Contains("Kind \"" + LocalizationSystem.m_Singleton.GetLocalizedString(kind) + "\"", Run("show UI/ResidentialFloorDetails/Rabbit"));
        m_tower.m_world.NoErrors();
    }

    [Fact]
    public void TheRabbitsSkillAddsOnceBelowTheDoublingPointsAndTwiceAtThem()
    {
        BuyRabbit();
        // The skill bonus for blueprints, read before any play.
        int bonus = Bonus(ResourceManager.ResourcesTypes.Blueprints);
        // Three levels reach the doubling points, so the bonus adds twice: with bonus 2, 3 + 4 =
        // 7.
        Assert.Equal(3 + 2 * bonus, Produce(3));
        Run("tap CollectableResource(Clone)", "wait 0.5", "tap Rabbit/UI/Tired/RestNow");
        // After resting at once, one level adds the bonus only once: with bonus 2, 1 + 2 = 3.
        Assert.Equal(1 + bonus, Produce(1));
        m_tower.m_world.NoErrors();
    }

    [Fact]
    public void ARabbitRestsForItsWorkplacesTimeAndThenIsReady()
    {
        BuyRabbit();
        Produce(1);
        Run("tap CollectableResource(Clone)", "wait 0.5");
        // The tired timer shows under a minute; after 55 seconds the rabbit is still tired, and by
        // 62 it is ready.
        Assert.Matches("Timer \"00:5\\d\"", Run("show Rabbit/UI/Tired"));
        Run("wait 55");
        Assert.Equal(RabbitController.RabbitState.Tired, Rabbit.GetRabbitState);
        Run("wait 7");
        Assert.Equal(RabbitController.RabbitState.ReadyToWork, Rabbit.GetRabbitState);
        Assert.DoesNotContain("Tired", Run("show Rabbit/UI"));
        m_tower.m_world.NoErrors();
    }

    [Fact]
    public void AFullStorageTakesWhatFitsAndTheRabbitGoesHomeOnceAllIsCollected()
    {
        BuyRabbit();
        int amount = Produce(3);
        ResourceManager rm = ResourceManager.Singleton;
        // free is the room left in the office storage; adding that many patents leaves none.
        int free = rm.GetResourcesMax(ResourceManager.StorageTypes.Office) - rm.GetStorageFill(ResourceManager.StorageTypes.Office);
        rm.AddResourceNoAnalytics(free, ResourceManager.ResourcesTypes.Patents);
        int blueprints = Amount(ResourceManager.ResourcesTypes.Blueprints);
        int xp = Amount(ResourceManager.ResourcesTypes.XP);
        // With the office full, a tap on the collectable adds nothing and shows the full warning.
        Run("tap CollectableResource(Clone)");
        Assert.Contains("WAREHOUSE - FULL!", Run("show ResourceManagerVisual"));
        Assert.Equal(blueprints, Amount(ResourceManager.ResourcesTypes.Blueprints));

        // With room for 2, a tap takes 2 blueprints and leaves amount - 2 on the collectable, the
        // rabbit staying WorkDone; the full XP is already paid on this partial collect.
        rm.AddResourceNoAnalytics(-2, ResourceManager.ResourcesTypes.Patents);
        Run("tap CollectableResource(Clone)");
        Assert.Equal(blueprints + 2, Amount(ResourceManager.ResourcesTypes.Blueprints));
        Assert.Equal(xp + amount, Amount(ResourceManager.ResourcesTypes.XP));
        Assert.Contains("Amount \"" + (amount - 2) + "\"", Run("show CollectableResource(Clone)"));
        Assert.Equal(RabbitController.RabbitState.WorkDone, Rabbit.GetRabbitState);

        // Once there is room for the rest, a tap takes it all, XP is not added again, and the
        // rabbit goes home tired.
        rm.AddResourceNoAnalytics(-free, ResourceManager.ResourcesTypes.Patents);
        Run("tap CollectableResource(Clone)", "wait 0.5");
        Assert.Equal(blueprints + amount, Amount(ResourceManager.ResourcesTypes.Blueprints));
        Assert.Equal(xp + amount, Amount(ResourceManager.ResourcesTypes.XP));
        Assert.Equal(RabbitController.RabbitState.Tired, Rabbit.GetRabbitState);
        m_tower.m_world.NoErrors();
    }

    [Fact]
    public void AMovedProductionFloorKeepsItsWorkerAndCollectableAcrossARestart()
    {
        BuyRabbit();
        Produce(1);
        // The third floor holder is moved down before the restart.
        Run("tap TowerFloorHolder(Clone)[2]/DetailsButton", "tap UI/FloorDetails/Move", "tap TowerFloorHolder(Clone)[2]/MoveButtons/Down");
        m_tower.Restart();
        // After the restart the worker is still at the workplace, the floor is not marked New, and
        // the collectable can still be collected.
        Assert.Contains("Visuals", Run("show BlueprintsFloor(Clone)/Place/Workplace(Clone)/RabbitPlace"));
        Assert.DoesNotContain("New", Run("show BlueprintsFloor(Clone)"));
        Run("tap CollectableResource(Clone)", "wait 0.5");
        Assert.Equal(RabbitController.RabbitState.Tired, Rabbit.GetRabbitState);
        Assert.Contains("Work [button]", Run("show BlueprintsFloor(Clone)"));
        m_tower.m_world.NoErrors();
    }
}
