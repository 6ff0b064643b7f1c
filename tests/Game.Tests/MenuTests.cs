using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The menu scene: from the tower to the map, its levels and barriers, the shop, the ad offer, options, the message, the time window.</summary>
public class MenuTests : IDisposable
{
    readonly GameServer m_server = new GameServer();
    readonly int m_port;
    readonly World m_world = new World();

    public MenuTests()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        m_port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        TimeManagerTD.ServerAddress = "http://127.0.0.1:" + m_port + "/";
    }

    public void Dispose()
    {
        m_world.Dispose();
        m_server.Stop();
    }

    /// <summary>A player past the first run, in the tower, with the server's time; then on the map, its message read.</summary>
    World OnTheMap()
    {
        m_server.Start(m_port);
        GameSaveManager.Singleton.SetInt("AssistantSavePrefix", (int)RabbitAssistant.AssistantType.Assistant1);
        m_world.Load(Program.c_firstScene);
        m_world.Run("wait 1", "tap HUD/Buttons/Map", "wait 2", "tap Windows/ClientMessage/Panel/Close");
        return m_world;
    }

    static string Energy(World world)
    {
        return world.Run("show Screens/FreePlay/Bar/Energy/Count");
    }

    [Fact]
    public void FromTheTowerTheMapPlaysALevelForEnergyThenShowsItsStarsAndLeadsBack()
    {
        World world = OnTheMap();
        Assert.Equal("MenuScene", Player.ActiveSceneName);
        Assert.Contains("Locked", world.Run("show L1/LevelBtn(Clone)"));
        world.Run("tap L0/LevelBtn(Clone)/Unlocked");
        Assert.Contains("First steps", world.Run("show Windows/Level"));
        world.Run("tap Windows/Level/Window/Play");
        Assert.Contains("\"4\"", Energy(world));
        world.Run("wait 4");
        Assert.Equal("GameScene", Player.ActiveSceneName);

        BoardTests.TapCell(world, 3, 1);   // three blues: 30
        BoardTests.TapCell(world, 0, 0);   // five reds: 70, one star
        string[] colours = { "Blue", "Yellow", "Green", "Red" };
        for (int i = 0; i < 12 && !TDLevelManager.m_Singleton.LevelFinished; i++)
            world.Run("tap Board/GameBoard/" + colours[i % 4] + "(Clone)", "wait 4");
        world.Run("wait 4", "tap Windows/Result/Continue", "wait 2");

        Assert.Equal("MenuScene", Player.ActiveSceneName);
        int stars = CampaignManager.Singleton.GetLevel(0).AchievedStars;
        Assert.InRange(stars, 1, 3);
        Assert.Contains("Star" + stars, world.Run("show L0/LevelBtn(Clone)"));
        Assert.Contains("Unlocked", world.Run("show L1/LevelBtn(Clone)"));
        world.Run("tap Screens/FreePlay/Bar/Tower", "wait 1");
        Assert.Equal(Program.c_firstScene, Player.ActiveSceneName);
        world.NoErrors();
    }

    [Fact]
    public void PlayingCostsEnergyAndWithoutItTheShopIsOfferedAndTheLevelWindowComesBack()
    {
        World world = OnTheMap();
        for (int i = 0; i < 5; i++)
            CampaignManager.Singleton.SubtractStaminaCharge();
        world.Run("tap L0/LevelBtn(Clone)/Unlocked", "tap Windows/Level/Window/Play");
        Assert.Contains("Not enough energy", world.Run("show Windows/Confirmation"));
        world.Run("tap Windows/Confirmation/OK");
        Assert.Contains("Energy5", world.Run("show Windows/Shop"));
        world.Run("tap Windows/Shop/Window/Close", "wait 2");
        Assert.Contains("Play [button]", world.Run("show Windows/Level"));
        Assert.Equal("MenuScene", Player.ActiveSceneName);
        world.NoErrors();
    }

    static void WinLevels(int count, int stars)
    {
        for (int i = 0; i < count; i++)
            CampaignManager.Singleton.GetLevel(i).OnLevelPlayed(stars, true);
    }

    [Fact]
    public void TheStarBarrierPaysItsCrystalsOnceTheStarsAreGatheredAndOpensTheNextNode()
    {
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
        CampaignManager.Singleton.GetLevel(9).OnLevelPlayed(1, true);
        world.Run("tap L10/StarsBarrier(Clone)/Unlocked", "tap Windows/Stars/Window/Finish", "wait 1");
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
        condition();
        world.Run("tap " + node + "/Unlocked", "tap " + window + "/Window/Finish", "wait 1");
        Assert.Contains("Done", world.Run("show " + node));
    }

    [Fact]
    public void EachBarrierWaitsForItsConditionAndPaysItsRewardOnce()
    {
        WinLevels(11, 0);
        World world = OnTheMap();
        CampaignManager campaign = CampaignManager.Singleton;
        CompanionManager companions = CompanionManager.Singleton;
        int crystals = companions.NumCrystals;

        PassBarrier(world, "L11/CollectBarrier(Clone)", "Windows/CollectReward", () => PlayerAnalyticsManager.Singleton.OnContestRewardCollected(false));
        PassBarrier(world, "L12/ContestsBarrier(Clone)", "Windows/ContestsBarrier", PlayerAnalyticsManager.Singleton.OnContestLevelEnded);
        world.Run("tap L13/LinkBarrier(Clone)/Unlocked", "tap Windows/Link/Open", "wait 1.5");
        Assert.Contains("Application.OpenURL http://www.example.com/rabbit-tower", world.Log);
        world.Run("tap L14/RateBarrier(Clone)/Unlocked", "tap Windows/Rate/Window/No", "wait 1");
        PassBarrier(world, "L15/CompanionBarrier(Clone)", "Windows/UnlockCompanion", () => companions.UnlockCompanion(CompanionBase.Tpe.IncMul));
        Assert.Equal(crystals + 10 + 10, companions.NumCrystals);
        Assert.Equal(5 + 3 + 3 + 3, campaign.NumStaminaCharges);

        // Done, a barrier opens again and pays nothing.
        world.Run("tap L13/LinkBarrier(Clone)/Done", "tap Windows/Link/Open", "wait 1");
        world.Run("tap L11/CollectBarrier(Clone)/Done");
        Assert.Contains("Reward \"+0\"", world.Run("show Windows/CollectReward"));
        world.Run("tap Windows/CollectReward/Window/Finish", "wait 1");
        Assert.Equal(crystals + 20, companions.NumCrystals);
        Assert.Equal(14, campaign.NumStaminaCharges);
        world.NoErrors();
    }
}
