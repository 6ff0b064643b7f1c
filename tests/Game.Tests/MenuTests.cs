/*
 * Drives the menu scene through World.Run commands: "tap" presses a node by its path, "wait"
 * advances seconds, "show" returns a text dump of a node that the asserts search, and "key" sends
 * a key. Each test has its own World and a port; the game's clock asks that port for the time, and
 * a GameServer answers there only once StartServer runs. Most tests enter through OnTheMap, which
 * starts the server, loads the first scene, goes to the map and closes the daily message. Campaign
 * state such as played levels or spent charges is set on the singletons before the map loads, so
 * the map shows it. Every test ends with NoErrors.
 */
using System;
using System.Reflection;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The menu scene: from the tower to the map, its levels and barriers, the shop, the ad offer, options, the message, the time window.</summary>
public class MenuTests : IDisposable
{
    /// <summary>
    /// Found free when the test instance is built; the clock's server address and any server
    /// started later both use it.
    /// </summary>
    readonly int m_port;
    readonly World m_world = new World();
    GameServer m_server;

    public MenuTests()
    {
        m_port = World.FreePort();
        // Until StartServer runs nothing answers at this address, which the sync tests rely on to
        // hold the map in its waiting state.
        TimeManagerTD.ServerAddress = "http://127.0.0.1:" + m_port + "/";
        // Written to the save before any scene loads, so the scenes read an assistant already
        // chosen.
        GameSaveManager.Singleton.SetInt("AssistantSavePrefix", (int)RabbitAssistant.AssistantType.Assistant1);
    }

    public void Dispose()
    {
        // The world is disposed first, then the server, which exists only in tests that called
        // StartServer.
        m_world.Dispose();
        if (m_server != null)
            m_server.Stop();
    }

    /// <summary>
    /// Started on demand rather than in the constructor, so a test can leave the clock unanswered
    /// and start the server late.
    /// </summary>
    void StartServer()
    {
        m_server = new GameServer();
        m_server.Start(m_port);
    }

    /// <summary>A player past the first run, in the tower with the server's time, goes to the map and reads its message.</summary>
    World OnTheMap()
    {
        StartServer();
        m_world.Load(Program.c_firstScene);
        // The waits let the scene change and the message come up; the message appears on entering
        // the map, so it is closed before the test goes on.
        m_world.Run("wait 1", "tap HUD/Buttons/Map", "wait 2", "tap Windows/ClientMessage/Panel/Close");
        return m_world;
    }

    /// <summary>
    /// Returns the dump of the energy counter on the free play bar; callers look for the quoted
    /// count in it.
    /// </summary>
    static string Energy(World world)
    {
        return world.Run("show Screens/FreePlay/Bar/Energy/Count");
    }

    [Fact]
    public void FromTheTowerTheMapPlaysALevelForEnergyThenShowsItsStarsAndLeadsBack()
    {
        World world = OnTheMap();
        Assert.Equal("MenuScene", Player.ActiveSceneName);
        // A fresh player has only L0 open; L1 shows locked until L0 is won.
        Assert.Contains("Locked", world.Run("show L1/LevelBtn(Clone)"));
        world.Run("tap L0/LevelBtn(Clone)/Unlocked");
        Assert.Contains("First steps", world.Run("show Windows/Level"));
        world.Run("tap Windows/Level/Window/Play");
        // Play takes a charge at once: the 5 a player starts with read 4 before the game scene has
        // loaded.
        Assert.Contains("\"4\"", Energy(world));
        world.Run("wait 4");
        Assert.Equal("GameScene", Player.ActiveSceneName);

        BoardTests.TapCell(world, 3, 1);   // three blues: 30
        BoardTests.TapCell(world, 0, 0);   // five reds: 70, one star
        string[] colours = { "Blue", "Yellow", "Green", "Red" };
        // Taps the colours in turn, at most 12 taps, each followed by a wait for the board to
        // settle, and stops as soon as the level reports finished; the stars reached can vary,
        // hence the range check below.
        for (int i = 0; i < 12 && !TDLevelManager.m_Singleton.LevelFinished; i++)
            world.Run("tap Board/GameBoard/" + colours[i % 4] + "(Clone)", "wait 4");
        // Continue on the result window brings the player back to the menu scene.
        world.Run("wait 4", "tap Windows/Result/Continue", "wait 2");

        Assert.Equal("MenuScene", Player.ActiveSceneName);
        // The map shows the stars earned on L0 on its button, and winning L0 has unlocked L1.
        int stars = CampaignManager.Singleton.GetLevel(0).AchievedStars;
        Assert.InRange(stars, 1, 3);
        Assert.Contains("Star" + stars, world.Run("show L0/LevelBtn(Clone)"));
        Assert.Contains("Unlocked", world.Run("show L1/LevelBtn(Clone)"));
        // The Tower button on the bar returns to the first scene.
        world.Run("tap Screens/FreePlay/Bar/Tower", "wait 1");
        Assert.Equal(Program.c_firstScene, Player.ActiveSceneName);
        world.NoErrors();
    }

    [Fact]
    public void PlayingCostsEnergyAndWithoutItTheShopIsOfferedAndTheLevelWindowComesBack()
    {
        World world = OnTheMap();
        // Five charges taken from the starting 5 leave none, so Play is refused.
        for (int i = 0; i < 5; i++)
            CampaignManager.Singleton.SubtractStaminaCharge();
        world.Run("tap L0/LevelBtn(Clone)/Unlocked", "tap Windows/Level/Window/Play");
        Assert.Contains("Not enough energy", world.Run("show Windows/Confirmation"));
        world.Run("tap Windows/Confirmation/OK");
        // OK on the refusal opens the shop, showing its Energy5 product.
        Assert.Contains("Energy5", world.Run("show Windows/Shop"));
        world.Run("tap Windows/Shop/Window/Close", "wait 2");
        // Closing the shop brings the level window back with Play enabled, and the scene has not
        // changed.
        Assert.Contains("Play [button]", world.Run("show Windows/Level"));
        Assert.Equal("MenuScene", Player.ActiveSceneName);
        world.NoErrors();
    }

    /// <summary>
    /// Records levels 0 to count - 1 as played with the given stars, straight on the campaign,
    /// before any scene shows them.
    /// </summary>
    static void WinLevels(int count, int stars)
    {
        for (int i = 0; i < count; i++)
            CampaignManager.Singleton.GetLevel(i).OnLevelPlayed(stars, true);
    }

    [Fact]
    public void TheStarBarrierPaysItsCrystalsOnceTheStarsAreGatheredAndOpensTheNextNode()
    {
        // Levels 0 to 8 give one star each and level 9 none: 9 stars, one short of the barrier's
        // 10.
        WinLevels(9, 1);
        CampaignManager.Singleton.GetLevel(9).OnLevelPlayed(0, true);
        World world = OnTheMap();
        int crystals = CompanionManager.Singleton.NumCrystals;
        world.Run("tap L10/StarsBarrier(Clone)/Unlocked");
        string window = world.Run("show Windows/Stars");
        Assert.Contains("Gather 10 stars to pass", window);
        Assert.Contains("Progress \"9/10\"", window);
        Assert.Contains("Finish [button disabled]", window);

        world.Run("tap Windows/Stars/Window/Close");
        // Level 9 played again for one star brings the total to 10, so Finish is enabled when the
        // window opens next.
        CampaignManager.Singleton.GetLevel(9).OnLevelPlayed(1, true);
        world.Run("tap L10/StarsBarrier(Clone)/Unlocked", "tap Windows/Stars/Window/Finish", "wait 1");
        // Passing the star barrier pays 10 crystals, marks it done and opens the next node, the
        // collect barrier.
        Assert.Equal(crystals + 10, CompanionManager.Singleton.NumCrystals);
        Assert.Contains("Done", world.Run("show L10/StarsBarrier(Clone)"));
        Assert.Contains("Unlocked", world.Run("show L11/CollectBarrier(Clone)"));
        world.NoErrors();
    }

    /// <summary>Finish stays disabled until the condition is met; then the barrier pays and is done.</summary>
    static void PassBarrier(World world, string node, string window, Action condition)
    {
        world.Run("tap " + node + "/Unlocked");
        Assert.Contains("Finish [button disabled]", world.Run("show " + window));
        world.Run("tap " + window + "/Window/Close");
        // The condition is met with the window closed; the reopen below shows Finish enabled.
        condition();
        world.Run("tap " + node + "/Unlocked", "tap " + window + "/Window/Finish", "wait 1");
        Assert.Contains("Done", world.Run("show " + node));
    }

    [Fact]
    public void EachBarrierWaitsForItsConditionAndPaysItsRewardOnce()
    {
        // Levels 0 to 10 are recorded as played, with no stars.
        WinLevels(11, 0);
        World world = OnTheMap();
        CampaignManager campaign = CampaignManager.Singleton;
        CompanionManager companions = CompanionManager.Singleton;
        int crystals = companions.NumCrystals;

        // A collected contest reward is the collect barrier's condition, an ended contest level
        // the contests barrier's.
        PassBarrier(world, "L11/CollectBarrier(Clone)", "Windows/CollectReward", () => PlayerAnalyticsManager.Singleton.OnContestRewardCollected(false));
        PassBarrier(world, "L12/ContestsBarrier(Clone)", "Windows/ContestsBarrier", PlayerAnalyticsManager.Singleton.OnContestLevelEnded);
        // The link and rate barriers have no Finish step here: their buttons open a page, which
        // the world's log records.
        world.Run("tap L13/LinkBarrier(Clone)/Unlocked", "tap Windows/Link/Open", "wait 1.5");
        Assert.Contains("Application.OpenURL http://www.example.com/rabbit-tower", world.Log);
        world.Run("tap L14/RateBarrier(Clone)/Unlocked", "tap Windows/Rate/Window/Rate", "wait 1");
        Assert.Contains("Application.OpenURL http://www.example.com/rabbit-tower/rate", world.Log);
        PassBarrier(world, "L15/CompanionBarrier(Clone)", "Windows/UnlockCompanion", () => companions.UnlockCompanion(CompanionBase.Tpe.IncMul));
        // Over these barriers crystals rose by 20, and stamina rose from the starting 5 by three
        // payments of 3, to 14.
        Assert.Equal(crystals + 10 + 10, companions.NumCrystals);
        Assert.Equal(5 + 3 + 3 + 3, campaign.NumStaminaCharges);

        // Done, a barrier opens again and pays nothing.
        world.Run("tap L13/LinkBarrier(Clone)/Done", "tap Windows/Link/Open", "wait 1");
        world.Run("tap L11/CollectBarrier(Clone)/Done");
        // A done barrier's reward window reads +0.
        Assert.Contains("Reward \"+0\"", world.Run("show Windows/CollectReward"));
        world.Run("tap Windows/CollectReward/Window/Finish", "wait 1");
        // Totals are unchanged by the second visits: still 20 crystals more and 14 charges.
        Assert.Equal(crystals + 20, companions.NumCrystals);
        Assert.Equal(14, campaign.NumStaminaCharges);
        world.NoErrors();
    }

    [Fact]
    public void AnUnpaidPurchaseGrantsNothingAndAPaidOneGrantsItsProduct()
    {
        World world = OnTheMap();
        // No purchase is paid yet, so this one is declined and energy stays at 5.
        world.Run("tap Screens/FreePlay/Bar/Shop", "tap Windows/Shop/Window/Energy5");
        Assert.Contains("The payment was declined.", world.Run("show Windows/Confirmation"));
        world.Run("tap Windows/Confirmation/OKOnly");
        Assert.Contains("\"5\"", Energy(world));

        // PayNextPurchase lets one purchase through; after it and a second Energy5 tap, energy
        // reads 10, five above the start.
        StandInStore.PayNextPurchase();
        world.Run("tap Windows/Shop/Window/Energy5");
        Assert.Contains("Thank you", world.Run("show Windows/Confirmation"));
        world.Run("tap Windows/Confirmation/OKOnly", "tap Windows/Shop/Window/Energy5", "tap Windows/Confirmation/OKOnly");
        Assert.Contains("\"10\"", Energy(world));

        // A week of powerups: the map grants the first day's as the purchase bonus when it shows next.
        StandInStore.PayNextPurchase();
        world.Run("tap Windows/Shop/Window/PowerupsWeek", "tap Windows/Confirmation/OKOnly", "tap Windows/Shop/Window/Close");
        // Going to the tower and back enters the map again, where the bonus window now shows.
        world.Run("tap Screens/FreePlay/Bar/Tower", "wait 1", "tap HUD/Buttons/Map", "wait 2");
        Assert.Contains("Your daily purchase bonus", world.Run("show ContestWindows/PowerupRecieved"));
        world.NoErrors();
    }

    [Fact]
    public void TheAdOfferGrantsItsEnergyOnceTheAdIsWatched()
    {
        // One level won and one charge spent leave 4 charges before the map loads.
        WinLevels(1, 1);
        CampaignManager.Singleton.SubtractStaminaCharge();
        World world = OnTheMap();
        world.Run("wait 2");
        Assert.Contains("Watch [button]", world.Run("show Screens/FreePlay/Ad"));
        // Watch is tapped twice, yet the count becomes 4 + 2 = 6, a single grant of two charges,
        // and the offer's Watch button is gone.
        world.Run("tap Screens/FreePlay/Ad/Offer/Watch", "tap Screens/FreePlay/Ad/Offer/Watch", "wait 3");
        Assert.Equal(4 + 2, CampaignManager.Singleton.NumStaminaCharges);
        Assert.DoesNotContain("Watch", world.Run("show Screens/FreePlay/Ad"));
        world.NoErrors();
    }

    [Fact]
    public void OptionsTurnTheSoundOffAndBackOnTheMapAsksToQuit()
    {
        World world = OnTheMap();
        // One tap on Sounds turns sound off, and the button then reads Off.
        world.Run("tap Screens/FreePlay/Bar/Options", "tap Windows/Options/Window/Sounds");
        Assert.False(GameSoundManager.Singleton.IsSoundOn());
        Assert.Contains("Off", world.Run("show Windows/Options/Window/Sounds"));
        // With options closed, Escape on the map asks to quit; Cancel leaves QuitRequested false
        // and OK sets it.
        world.Run("tap Windows/Options/Window/Close", "key Escape");
        Assert.Contains("Quit the game?", world.Run("show Windows/Confirmation"));
        world.Run("tap Windows/Confirmation/Cancel");
        Assert.False(Player.QuitRequested);
        world.Run("key Escape", "tap Windows/Confirmation/OK");
        Assert.True(Player.QuitRequested);
        world.NoErrors();
    }

    [Fact]
    public void TheServersMessageShowsOnEnteringTheMapOnceADay()
    {
        // The same steps as OnTheMap, except the message is left open so its header and text can
        // be read.
        StartServer();
        m_world.Load(Program.c_firstScene);
        m_world.Run("wait 1", "tap HUD/Buttons/Map", "wait 2");
        string popup = m_world.Run("show Windows/ClientMessage");
        Assert.Contains("Header \"News\"", popup);
        Assert.Contains("The Spring Cup is on", popup);
        // Back to the tower and onto the map again on the same day: the message window has no
        // Panel, so it is not shown a second time.
        m_world.Run("tap Windows/ClientMessage/Panel/Close", "tap Screens/FreePlay/Bar/Tower", "wait 1", "tap HUD/Buttons/Map", "wait 2");
        Assert.DoesNotContain("Panel", m_world.Run("show Windows/ClientMessage"));
        m_world.NoErrors();
    }

    [Fact]
    public void WithoutTheServersTimeTheMapWaitsOffersARetryAndGoesOnOnceItAnswers()
    {
        // No server is started, so the clock gets no answer: the sync overlay shows and the game
        // is paused.
        m_world.Run("scene MenuScene", "wait 1");
        Assert.Contains("Sync in progress", m_world.Run("show TimeSynchroManager"));
        Assert.True(TimeManagerTD.Singleton.IsGamePaused());
        // Play while the time is unknown shows a waiting message and takes no charge, so the count
        // stays at 5.
        m_world.Run("tap L0/LevelBtn(Clone)/Unlocked", "tap Windows/Level/Window/Play");
        Assert.Contains("Waiting for the server time", m_world.Run("show Windows/Confirmation"));
        Assert.Equal(5, CampaignManager.Singleton.NumStaminaCharges);

        // After 5 seconds without an answer the overlay asks to check the connection and offers
        // Retry, which starts syncing again.
        m_world.Run("wait 5");
        Assert.Contains("Check Your internet connection!", m_world.Run("show TimeSynchroManager"));
        m_world.Run("tap TimeSynchroManager/Window/Retry", "wait 0.1");
        Assert.Contains("Sync in progress", m_world.Run("show TimeSynchroManager"));
        // Once the server is up, the retried sync completes within 4 seconds: the overlay window
        // goes away and the game is no longer paused.
        StartServer();
        m_world.Run("wait 4");
        Assert.DoesNotContain("Window", m_world.Run("show TimeSynchroManager"));
        Assert.False(TimeManagerTD.Singleton.IsGamePaused());
        m_world.NoErrors();
    }

    [Fact]
    public void SentToTheBackgroundBeforeTheServersTimeTheMapStaysPaused()
    {
        // OnApplicationPause is non-public, so reflection invokes it with true on the
        // TimeSynchroManager the scene load created.
        Player.LoadScene("MenuScene");
        // As the engine tells of it, before the first frame.
        typeof(TimeSynchroManager).GetMethod("OnApplicationPause", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(World.Find<TimeSynchroManager>(), new object[] { true });
        m_world.Run("wait 1");
        // Being paused before the time arrived does not let the map go on: one second later it is
        // still syncing and paused.
        Assert.Contains("Sync in progress", m_world.Run("show TimeSynchroManager"));
        Assert.True(TimeManagerTD.Singleton.IsGamePaused());
    }
}
