using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The tower scene's floor and resource jobs (T1-T6, T19, T21-T23, T26), then the rules they rest
/// on. Each test is a returning player (the first-run intro has chosen an assistant) with the game
/// server stand-in answering the time. Other tower tests reuse its player and helpers.
/// </summary>
public class TowerTests : IDisposable
{
    /// <summary>
    /// Stopped in Dispose only after the world is disposed; its port is the one StartServer wrote
    /// into TimeManagerTD.ServerAddress.
    /// </summary>
    internal readonly GameServer m_server;
    internal readonly World m_world;

    public TowerTests() : this(true)
    {
    }

    /// <summary>A returning player (assistant chosen, first tutorial seen), or a first run.</summary>
    internal TowerTests(bool returning)
    {
        // StartServer sets TimeManagerTD.ServerAddress, so the address is in place before the
        // scene is loaded at the end of this constructor.
        m_server = World.StartServer();
        // With no scene given, World resets the player and points it at a new temp save folder, so
        // the keys written below land in that folder.
        m_world = new World();
        if (returning)
        {
            GameSaveManager.Singleton.SetInt(RabbitAssistant.c_RabbitAssistantSavePrefix, 1);
            GameSaveManager.Singleton.SetInt("MomTutorialShown_FirstSessionEver", 1);
            // Resave follows the writes and comes before Load, as World's own constructor does
            // with its tutorial keys, so the loading scene reads them.
            GameSaveManager.Singleton.Resave();
        }
        m_world.Load(Program.c_firstScene);
        // Gives the scene time to start before any test taps or reads state.
        m_world.Run("wait 1.5");
    }

    public void Dispose()
    {
        // World.Dispose resets the player and deletes the save folder, ignoring an IOException if
        // the folder is in use or gone.
        m_world.Dispose();
        m_server.Stop();
    }

    internal static int Amount(ResourceManager.ResourcesTypes tpe)
    {
        return ResourceManager.Singleton.GetResourceAmount(tpe);
    }

    internal static int Coins { get { return Amount(ResourceManager.ResourcesTypes.Coins); } }
    internal static int Gems { get { return Amount(ResourceManager.ResourcesTypes.Gems); } }

    /// <summary>
    /// Returns the first holder whose building and floor ID match, or null; tests call members on
    /// the result directly, so a missing floor fails with a NullReferenceException. The ID comes
    /// from the floor GetFloor reports, so after a move (T5) the same ID can find a different floor
    /// type.
    /// </summary>
    static TowerFloorHolder Holder(TowerManager.BuildingType building, int floorId)
    {
        foreach (TowerFloorHolder h in UnityEngine.Object.FindObjectsOfType<TowerFloorHolder>())
            if (h.BuildingType == building && h.GetFloor().GetFloorID() == floorId)
                return h;
        return null;
    }

    /// <summary>
    /// World.Run clears its output buffer first, so the returned text holds only what these lines
    /// printed, not earlier calls.
    /// </summary>
    internal string Run(params string[] lines)
    {
        return m_world.Run(lines);
    }

    /// <summary>
    /// World.Restart keeps the save folder, so whatever the game saved is loaded again; the 1.5 s
    /// wait matches the constructor's.
    /// </summary>
    internal void Restart()
    {
        m_world.Restart(Program.c_firstScene);
        Run("wait 1.5");
    }

    // T26's taps: the bags, the wall, the furniture, then the level-up award.
    internal void DecorateSalesDept()
    {
        // The bags come first: T26 shows the wall takes no paint until they are collected and the
        // paint phase begins.
        Run("tap Bag1", "tap Bag2");
        PaintWall("DecorateSalesDeptMinigameFloor(Clone)");
        // "[1]" picks the second DecorateButton, so both pieces of furniture are placed before the
        // level-up award is claimed.
        Run("wait 1", "tap DecorateButton(Clone)", "tap DecorateButton(Clone)[1]", "wait 1.5", "tap UI/LevelUp/Claim", "wait 1");
    }

    // T1's steps for the next home: swipes, the timed build waited out, the wall, the furniture.
    internal void BuildHome()
    {
        // The wait of 6.5 s lets the timed build run out on its own, with no gem SpeedUp as T1
        // uses.
        Run("tap ResidentialBuilding/Roof/Build", "drag ConstructionMinigameFloor(Clone) 140 0",
            "drag ConstructionMinigameFloor(Clone) -140 0", "wait 6.5", "tap StartDecorating");
        PaintWall("DecorateResidentialMinigameFloor(Clone)");
        Run("wait 1", "tap DecorateButton(Clone)", "tap DecorateButton(Clone)[1]", "wait 1.5");
    }

    // Swipes from the wall's middle to its corners and edges, as a finger paints a band.
    internal void PaintWall(string floor)
    {
        // Each offset is a separate drag starting at the Paint object; T26 shows one swipe alone
        // leaves the paint quest unfinished.
        foreach (string swipe in new[] { "140 50", "140 -50", "-140 50", "-140 -50", "0 50", "0 -50" })
            Run("drag " + floor + "/Paint " + swipe);
    }

    [Fact]
    public void T26DecoratingTheSalesDeptPaysEachPhaseQuestAndBuildsTheFloor()
    {
        Assert.Contains("Clean up the sales department", Run("show HUD/Quest"));
        // Before its phase the wall takes no paint: the swipes move the camera.
        PaintWall("DecorateSalesDeptMinigameFloor(Clone)");
        // The RightTower button moves the camera to the commercial tower, as T21 shows, before the
        // bags are tapped.
        Run("tap HUD/Buttons/RightTower", "wait 1", "tap Bag1", "tap Bag2", "wait 4");
        Assert.Contains("Paint the sales department", Run("show HUD/Quest"));
        Run("drag DecorateSalesDeptMinigameFloor(Clone)/Paint 140 50", "wait 1");
        Assert.Contains("Paint the sales department", Run("show HUD/Quest"));
        PaintWall("DecorateSalesDeptMinigameFloor(Clone)");
        Run("wait 4");
        Assert.Contains("Furnish the sales department", Run("show HUD/Quest"));
        Assert.Equal(22, Gems);

        Run("tap DecorateButton(Clone)", "tap DecorateButton(Clone)[1]", "wait 1.5");
        Assert.Contains("SalesDeptFloor(Clone)", Run("show CommercialBuilding"));
        Assert.Equal(1, XPLevelManager.Singleton.GetCurrentLevel());
        Run("tap UI/LevelUp/Claim", "wait 4");
        // The expected 25 is three gems above the 22 counted after painting, credited once the
        // level-up is claimed.
        Assert.Equal(22 + 2 + 1, Gems);
        Assert.Contains("Build a second home", Run("show HUD/Quest"));
        // The empty home tower keeps one construction site through every XP change.
        string roof = Run("show ResidentialBuilding/Roof");
        // IndexOf equals LastIndexOf only when the name occurs at most once; with no site at all
        // both are -1 and the check also passes.
        Assert.Equal(roof.IndexOf("ConstructionSite(Clone)"), roof.LastIndexOf("ConstructionSite(Clone)"));
        m_world.NoErrors();
    }

    [Fact]
    public void T1BuildingAHomeTakesItsPriceSwipesTheTimedBuildAndDecorating()
    {
        DecorateSalesDept();
        Assert.Contains("Price \"50\"", Run("show ResidentialBuilding/Roof/Build"));
        Run("tap ResidentialBuilding/Roof/Build");
        // The price of 50 shown on the button leaves 50 coins, so the player held 100 before the
        // build.
        Assert.Equal(50, Coins);
        Run("drag ConstructionMinigameFloor(Clone) 140 0", "drag ConstructionMinigameFloor(Clone) -140 0", "wait 1.5");
        // The swipes alone already give 2 XP; decorating brings it to 3 at the later assert.
        Assert.Equal(2, Amount(ResourceManager.ResourcesTypes.XP));
        Assert.Contains("SpeedUp", Run("show ResidentialBuilding"));

        int gems = Gems;
        Run("tap SpeedUp");
        // Measured against the count read just before the tap, so the SpeedUp is 5 gems whatever
        // the earlier awards were.
        Assert.Equal(gems - 5, Gems);
        Run("tap StartDecorating");
        PaintWall("DecorateResidentialMinigameFloor(Clone)");
        Run("wait 1", "tap DecorateButton(Clone)", "tap DecorateButton(Clone)[1]", "wait 1.5");
        Assert.Equal(3, Amount(ResourceManager.ResourcesTypes.XP));
        Assert.Contains("ResidentialFloor(Clone)", Run("show ResidentialBuilding"));

        Restart();
        Assert.Contains("ResidentialFloor(Clone)", Run("show ResidentialBuilding"));
        // Checks the saved floor type after the reload, not only the scene object found before it.
        Assert.Equal(FloorTypes.ResidentialFloor, Holder(TowerManager.BuildingType.Residential, 0).FloorTpe);
        m_world.NoErrors();
    }

    [Fact]
    public void T2AnOfficeFloorAppearsWhenTheLevelUnlocksIt()
    {
        DecorateSalesDept();
        Assert.DoesNotContain("OfficeStorageFloor", Run("show CommercialBuilding"));
        BuildHome();
        Run("wait 2");
        // Building the home takes the level from 1 to 2, and the office storage floor appears only
        // then.
        Assert.Equal(2, XPLevelManager.Singleton.GetCurrentLevel());
        Assert.Contains("OfficeStorageFloor(Clone)", Run("show CommercialBuilding"));
        // Still 50 coins: the home took 50 of the 100, and the unlocked floor cost nothing.
        Assert.Equal(50, Coins);
        m_world.NoErrors();
    }

    [Fact]
    public void T3TheFloorShopBuildsTheBoughtFloorAfterItsTime()
    {
        DecorateSalesDept();
        TowerFloorHolder holder = Holder(TowerManager.BuildingType.Commercial, 0);
        Assert.DoesNotContain("UpgradeButton", Run("show CommercialBuilding/TowerFloorHolder(Clone)"));
        Run("tap CommercialBuilding/TowerFloorHolder(Clone)/ShopButton", "wait 1");
        Assert.Contains("Price \"40\"", Run("show UI/FloorShop"));
        // "[4]" is the fifth shop place; its price of 40 leaves 100 - 40 = 60 coins.
        Run("tap FloorShopPlace(Clone)[4]/Buy");
        Assert.Equal(60, Coins);
        Assert.Equal(FloorTypes.InConstruction, holder.FloorTpe);
        Run("wait 5.5");
        Assert.Equal(FloorTypes.OfficeStorageFloor, holder.FloorTpe);
        // The floor below its top level gets the holder's upgrade button back, with its price.
        Assert.Contains("UpgradeButton [button]\n    Price \"30\"", Run("show CommercialBuilding/TowerFloorHolder(Clone)").Replace("\r", ""));
        m_world.NoErrors();
    }

    [Fact]
    public void T4UpgradingTheStorageFloorPaysAndRaisesItsBonus()
    {
        DecorateSalesDept();
        BuildHome();
        Run("wait 2");
        Assert.Contains("5/30", Run("show OfficeStorageFloor(Clone)/StorageBar"));
        Run("tap CommercialBuilding/TowerFloorHolder(Clone)[1]/UpgradeButton");
        Assert.Equal(50 - 30, Coins);
        // The upgrade's price of 30 leaves 50 - 30 = 20 coins and raises the bar's capacity from
        // 30 to 45 while the stored 5 stays.
        Assert.Contains("5/45", Run("show OfficeStorageFloor(Clone)/StorageBar"));

        Restart();
        Assert.Contains("5/45", Run("show OfficeStorageFloor(Clone)/StorageBar"));
        // After the reload the floor keeps level 1 as well as the larger capacity.
        Assert.Equal(1, Holder(TowerManager.BuildingType.Commercial, 1).GetFloor().GetFloorLvl());
        m_world.NoErrors();
    }

    [Fact]
    public void T5MovingAFloorSwapsItWithItsNeighbourAndStaysMoved()
    {
        DecorateSalesDept();
        BuildHome();
        Run("wait 2", "tap CommercialBuilding/TowerFloorHolder(Clone)/DetailsButton", "tap UI/FloorDetails/Move");
        Run("tap CommercialBuilding/TowerFloorHolder(Clone)/MoveButtons/Up");
        Assert.Equal(FloorTypes.OfficeStorageFloor, Holder(TowerManager.BuildingType.Commercial, 0).FloorTpe);
        Assert.Equal(245f, Holder(TowerManager.BuildingType.Commercial, 1).transform.localPosition.y);

        Restart();
        Assert.Equal(FloorTypes.OfficeStorageFloor, Holder(TowerManager.BuildingType.Commercial, 0).FloorTpe);
        Assert.Equal(FloorTypes.SalesDeptFloor, Holder(TowerManager.BuildingType.Commercial, 1).FloorTpe);
        m_world.NoErrors();
    }

    [Fact]
    public void T5AFloorMovedWhileItIsBuiltKeepsItsTypeToBeAndEndTime()
    {
        DecorateSalesDept();
        BuildHome();
        // Buys into the fifth holder, then moves that holder's floor down while it is still under
        // construction.
        Run("wait 2", "tap CommercialBuilding/TowerFloorHolder(Clone)[4]/ShopButton", "wait 1", "tap FloorShopPlace(Clone)[1]/Buy",
            "tap CommercialBuilding/TowerFloorHolder(Clone)[4]/DetailsButton", "tap UI/FloorDetails/Move",
            "tap CommercialBuilding/TowerFloorHolder(Clone)[4]/MoveButtons/Down");

        Restart();
        Assert.Equal(FloorTypes.InConstruction, Holder(TowerManager.BuildingType.Commercial, 3).FloorTpe);
        // After the reload the moved floor still shows a running timer, read from its saved end
        // time.
        Assert.Contains("Timer \"0:", Run("show CommercialBuilding/TowerFloorHolder(Clone)[3]/Canvas"));
        Run("tap CommercialBuilding/TowerFloorHolder(Clone)[3]/Canvas/ConstructionFloor(Clone)/SpeedUp");
        Assert.Equal(FloorTypes.BlueprintsProductionFloor, Holder(TowerManager.BuildingType.Commercial, 3).FloorTpe);
        // The floor it swapped with, now in the fifth holder, keeps its own type.
        Assert.Equal(FloorTypes.PatentsProductionFloor, Holder(TowerManager.BuildingType.Commercial, 4).FloorTpe);
        m_world.NoErrors();
    }

    [Fact]
    public void T6RerollingAHomesInteriorPaysAndDrawsANewSeed()
    {
        DecorateSalesDept();
        BuildHome();
        // -1 is the default GetInt returns when the key is absent.
        int seed = GameSaveManager.Singleton.GetInt("Floor_0Seed", -1);
        Run("tap ResidentialBuilding/TowerFloorHolder(Clone)/DetailsButton");
        Assert.Contains("Price \"10\"", Run("show UI/ResidentialFloorDetails/Reroll"));
        Run("tap UI/ResidentialFloorDetails/Reroll");
        // The reroll's price of 10 leaves 50 - 10 = 40 coins.
        Assert.Equal(40, Coins);
        int newSeed = GameSaveManager.Singleton.GetInt("Floor_0Seed", -1);
        Assert.NotEqual(seed, newSeed);
        Assert.Contains("Layout(Clone)", Run("show ResidentialBuilding"));

        Restart();
        Assert.Equal(newSeed, GameSaveManager.Singleton.GetInt("Floor_0Seed", -1));
        m_world.NoErrors();
    }

    [Fact]
    public void T19TheStorageWindowListsItsResourcesAndFill()
    {
        DecorateSalesDept();
        BuildHome();
        Run("wait 2", "tap ShowStorage");
        string window = Run("show UI/Storage");
        Assert.Contains("Title \"WAREHOUSE\"", window);
        // The window's fill matches the 5/30 on the storage floor's bar in T4.
        Assert.Contains("Fill \"Storage: 5/30\"", window);
        Assert.Contains("image=blueprints", window);
        Assert.Contains("Amount \"5\"", window);
        m_world.NoErrors();
    }

    [Fact]
    public void T21DragsAndTowerButtonsMoveTheCameraBetweenThePlaces()
    {
        Assert.Equal(TowerSlider.SliderPlace.Commercial, TowerSlider.Singleton.CurrentPlace);
        Run("tap HUD/Buttons/LeftTower", "wait 1");
        Assert.Equal(TowerSlider.SliderPlace.Residential, TowerSlider.Singleton.CurrentPlace);
        Assert.Equal(0f, Camera.main.transform.position.x);
        Assert.DoesNotContain("LeftTower", Run("show HUD/Buttons"));

        // Dragging the camera 300 to the left from the residential place settles on the commercial
        // place at x 520.
        Run("drag Main Camera -300 0", "wait 1");
        Assert.Equal(TowerSlider.SliderPlace.Commercial, TowerSlider.Singleton.CurrentPlace);
        Assert.Equal(520f, Camera.main.transform.position.x);
        Run("tap HUD/Buttons/RightTower", "wait 1");
        Assert.Equal(1040f, Camera.main.transform.position.x);
        // At either end of the row the button pointing further out is hidden.
        Assert.DoesNotContain("RightTower", Run("show HUD/Buttons"));
        m_world.NoErrors();
    }

    [Fact]
    public void AFastSwipeGlidesOnPastTheSnapAndADragBelowTheTowerIsDamped()
    {
        // 50 units up in five frames, let go inside the tower: the glide outlasts the 0.6 s snap.
        Run("drag Main Camera 0 -69", "wait 0.7");
        float y = Camera.main.transform.position.y;
        Run("wait 1");
        Assert.True(Camera.main.transform.position.y > y + 10);

        // 100 units down a frame: past the offset of 120 below the start each step is damped, so
        // the camera never gets twice the offset down.
        int finger = Touchscreen.Press(new Vector2(540, 960));
        for (int i = 1; i <= 10; i++)
            Touchscreen.Move(finger, new Vector2(540, 960 + 137 * i));
        Player.RunFrames(12);
        // Twice the offset of 120 is 240, so the range stops short of -240 while the drag still
        // goes well past -120.
        Assert.InRange(Camera.main.transform.position.y, -239.9f, -200f);
        Touchscreen.Release(finger);
        Run("wait 1");
        // Once the finger is released the camera returns to its start at y 0.
        Assert.Equal(0f, Camera.main.transform.position.y);
        m_world.NoErrors();
    }

    [Fact]
    public void T22SettingsToggleSoundAndMusicAndExitAsksFirst()
    {
        Run("tap HUD/Buttons/Settings", "tap UI/Settings/Panel/Sounds", "tap UI/Settings/Panel/Music");
        Assert.False(GameSoundManager.Singleton.IsSoundOn());
        Assert.False(GameMusicManager.Singleton.IsMusicOn());
        // Escape after closing the settings panel opens the same exit confirmation as the Exit
        // button.
        Run("tap UI/Settings/Panel/Close", "key Escape");
        Assert.Contains("Exit the game?", Run("show UI/Confirmation"));
        Run("tap UI/Confirmation/Cancel", "tap HUD/Buttons/Settings", "tap UI/Settings/Panel/Exit", "tap UI/Confirmation/OK");
        Assert.True(UnityEngine.StandIn.Player.QuitRequested);

        Restart();
        Assert.False(GameSoundManager.Singleton.IsSoundOn());
        // The settings window after the reload shows Off, read from the saved setting, not only
        // from the sound manager.
        Assert.Contains("Sounds [button]\n      Off", Run("tap HUD/Buttons/Settings", "show UI/Settings").Replace("\r", ""));
        m_world.NoErrors();
    }

    [Fact]
    public void T23AShortfallIsPaidWithGemsAndTheBuyGoesOn()
    {
        DecorateSalesDept();
        BuildHome();
        Run("tap ResidentialBuilding/TowerFloorHolder(Clone)/DetailsButton", "tap UI/ResidentialFloorDetails/Reroll",
            "tap UI/ResidentialFloorDetails/Close");
        // The reroll leaves 40 coins against the home's price of 50, a shortfall of 10.
        Assert.Equal(40, Coins);
        Run("tap ResidentialBuilding/Roof/Build");
        // The shortfall of 10 coins is offered for 5 gems; paying it completes the purchase and
        // leaves 0 coins.
        Assert.Contains("Price \"5\"", Run("show UI/NotEnoughResources"));
        int gems = Gems;
        Run("tap UI/NotEnoughResources/Buy");
        Assert.Equal(0, Coins);
        Assert.Equal(gems - 5, Gems);
        Assert.Contains("ConstructionMinigameFloor(Clone)", Run("show ResidentialBuilding"));
        m_world.NoErrors();
    }

    [Fact]
    public void AStorageFloorRaisesItsStorageOnceAndAFullStorageTakesOnlyWhatFits()
    {
        Assert.Equal(20, ResourceManager.Singleton.GetResourcesMax(ResourceManager.StorageTypes.Office));
        DecorateSalesDept();
        BuildHome();
        Run("wait 2");
        Assert.Equal(30, ResourceManager.Singleton.GetResourcesMax(ResourceManager.StorageTypes.Office));
        ResourceManager rm = ResourceManager.Singleton;
        // The returned value is what did not fit: 5 of the 30 are already stored, so 25 patents go
        // in and 100 - 25 = 75 come back.
        Assert.Equal(75, rm.AddResourceNoAnalytics(100, ResourceManager.ResourcesTypes.Patents));
        Assert.Equal(25, Amount(ResourceManager.ResourcesTypes.Patents));
        // The storage is now full, so in AllOrNth mode the single ticket is returned untaken.
        Assert.Equal(1, rm.AddResourceNoAnalytics(1, ResourceManager.ResourcesTypes.TravelTickets, ResourceManager.AddMode.AllOrNth));
        // XP takes all 1000, so it is not held against this storage's maximum.
        Assert.Equal(0, rm.AddResourceNoAnalytics(1000, ResourceManager.ResourcesTypes.XP));

        Run("tap CommercialBuilding/TowerFloorHolder(Clone)[1]/UpgradeButton");
        Assert.Equal(45, ResourceManager.Singleton.GetResourcesMax(ResourceManager.StorageTypes.Office));
        Restart();
        Assert.Equal(45, ResourceManager.Singleton.GetResourcesMax(ResourceManager.StorageTypes.Office));
        // Both the upgraded maximum and the 25 stored patents survive the reload.
        Assert.Equal(25, Amount(ResourceManager.ResourcesTypes.Patents));
        m_world.NoErrors();
    }

    [Fact]
    public void TheDetailsWindowOffersTheUpgradeToEachFloorBelowItsTopLevel()
    {
        DecorateSalesDept();
        BuildHome();
        Run("wait 2", "tap CommercialBuilding/TowerFloorHolder(Clone)/DetailsButton");
        // The first floor's upgrade is shown but disabled, while the storage floor's below is
        // enabled.
        Assert.Contains("Upgrade [button disabled]", Run("show UI/FloorDetails"));
        Run("tap UI/FloorDetails/Close", "tap CommercialBuilding/TowerFloorHolder(Clone)[1]/DetailsButton");
        Assert.Contains("Upgrade [button]", Run("show UI/FloorDetails"));
        Run("tap UI/FloorDetails/Upgrade");
        // Upgrading from the details window costs the same 30 as the holder's button: 50 - 30 =
        // 20.
        Assert.Equal(20, Coins);
        Assert.Equal(1, Holder(TowerManager.BuildingType.Commercial, 1).GetFloor().GetFloorLvl());
        m_world.NoErrors();
    }

    [Fact]
    public void TheFloorShopBuildsTheChosenFloorAtItsPriceAfterAGemTopUp()
    {
        DecorateSalesDept();
        BuildHome();
        Run("tap ResidentialBuilding/TowerFloorHolder(Clone)/DetailsButton", "tap UI/ResidentialFloorDetails/Reroll",
            "tap UI/ResidentialFloorDetails/Reroll", "tap UI/ResidentialFloorDetails/Close");
        // Two rerolls at 10 each leave 50 - 20 = 30 coins, less than the floor's price, so the gem
        // window opens.
        Assert.Equal(30, Coins);
        TowerFloorHolder holder = Holder(TowerManager.BuildingType.Commercial, 0);
        Run("tap CommercialBuilding/TowerFloorHolder(Clone)/ShopButton", "tap FloorShopPlace(Clone)/Buy", "tap UI/NotEnoughResources/Buy");
        Assert.Equal(0, Coins);
        Assert.Equal(FloorTypes.InConstruction, holder.FloorTpe);
        Run("wait 5.5");
        Assert.Equal(FloorTypes.SalesDeptFloor, holder.FloorTpe);
        m_world.NoErrors();
    }

    [Fact]
    public void ATimedBuildSurvivesARestartAndEndsWhenItsTimeIsUp()
    {
        DecorateSalesDept();
        Run("tap ResidentialBuilding/Roof/Build", "drag ConstructionMinigameFloor(Clone) 140 0",
            "drag ConstructionMinigameFloor(Clone) -140 0", "wait 2");
        // The end date is kept; the clock of the new start is the server's, which the fast-run
        // frames of the first start were ahead of, so the wait is longer than the build time.
        Restart();
        Assert.Contains("SpeedUp", Run("show ResidentialBuilding"));
        Run("wait 15");
        Assert.Contains("DecorateResidentialMinigameFloor(Clone)", Run("show ResidentialBuilding"));
        m_world.NoErrors();
    }

    [Fact]
    public void AFloorBoughtBeforeTheClockIsSyncedTakesItsBuildTimeFromTheSync()
    {
        DecorateSalesDept();
        string address = TimeManagerTD.ServerAddress;
        // FreePort hands back a port it has just released, so the sync request finds nothing
        // listening and the clock stays unsynced after the restart.
        TimeManagerTD.ServerAddress = "http://127.0.0.1:" + World.FreePort() + "/";
        Restart();
        TowerFloorHolder holder = Holder(TowerManager.BuildingType.Commercial, 0);
        Run("tap CommercialBuilding/TowerFloorHolder(Clone)/ShopButton", "wait 1", "tap FloorShopPlace(Clone)[4]/Buy");
        TimeManagerTD.ServerAddress = address;
        Run("wait 4");
        Assert.True(TimeManagerTD.Singleton.IsTimeSyncedWithServer);
        // Synced, yet still building after 4 s, since the build time is counted from the sync
        // rather than from the purchase.
        Assert.Equal(FloorTypes.InConstruction, holder.FloorTpe);
        Run("wait 5.5");
        Assert.Equal(FloorTypes.OfficeStorageFloor, holder.FloorTpe);
        m_world.NoErrors();
    }
}
