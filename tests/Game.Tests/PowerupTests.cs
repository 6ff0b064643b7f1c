/*
 * Checks powerups inside a World started at the first scene. StartLevel enters level 3 with a
 * fixed random seed so the board comes out the same each run; dragging a globe on the top HUD down
 * onto the board spends stock and pays crystals, and Restart reloads a scene to read the saved
 * values back. The daily grants are tested against a GameServer whose Now the test sets, so days
 * can be stepped; each such test stops the server and clears the clock's server address in
 * finally, even when an assert fails.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Powerups: dragged from the globes onto the board, their crystals, and the ones a player receives.</summary>
public class PowerupTests
{
    static PowerupsManager Powerups { get { return PowerupsManager.Singleton; } }

    /// <summary>Starts level 3, where powerups come in; played before, so it gives none free.</summary>
    static void StartLevel(World world, bool playedBefore = true)
    {
        if (playedBefore)
            CampaignManager.Singleton.GetLevel(3).OnLevelPlayed(0, false);
        // Seed 0 keeps the board layout the same, so counts of universal balls and the balls
        // tapped stay stable.
        UnityEngine.Random.seed = 0;
        InformationExchanger.Singleton.LoadGameScene(1, InformationExchanger.ContestTypes.FreePlay, 3, 0);
        // Four seconds let the game scene load and the board settle before the test acts.
        world.Run("wait 4");
    }

    /// <summary>
    /// Counts Universal balls among the board's ordered balls, skipping empty slots.
    /// </summary>
    static int CountUniversals()
    {
        int n = 0;
        foreach (GameBall b in GameBoard.Singleton.OrderedBalls)
            if (b != null && b.m_tpe == GameBall.Tpe.Universal)
                n++;
        return n;
    }

    [Fact]
    public void B4APowerupDroppedOnTheBoardTurnsBallsUniversalSpendsItsStockAndPaysCrystals()
    {
        using (World world = new World(Program.c_firstScene))
        {
            StartLevel(world);
            int universals = CountUniversals();
            // The top HUD has to be opened before the globes show; globe 0 holds one powerup at
            // the start.
            Assert.Contains("Amount \"1\"", world.Run("tap TopHUD/Open/Button", "show TopHUD/Globe0"));

            // A drag 1000 units down drops the powerup on the board; the animation shows 5
            // crystals paid and, 3 seconds later, three more balls are universal.
            world.Run("drag TopHUD/Globe0 0 -1000");
            Assert.Contains("Crystals \"+5\"", world.Run("show TopHUD/PowerupAnimation"));
            world.Run("wait 3");
            Assert.Equal(universals + 3, CountUniversals());
            Assert.Contains("Amount \"0\"", world.Run("show TopHUD/Globe0"));
            world.NoErrors();

            // After the restart the spent stock, the untouched second powerup and the 5 crystals
            // come back from the save.
            world.Restart(Program.c_firstScene);
            Assert.Equal(0, Powerups.GetPowerupAmount(0));
            Assert.Equal(1, Powerups.GetPowerupAmount(1));
            Assert.Equal(5, CompanionManager.Singleton.NumCrystals);
        }
    }

    [Fact]
    public void EachUseOfALevelPaysTheNextCrystalsOfTheTableAndTheLevelThatIntroducesPowerupsGivesTheFirstFree()
    {
        using (World world = new World(Program.c_firstScene))
        {
            // The starting 1 plus 3 makes 4. The first drop on a level not played before is free,
            // so stock stays 4, then falls by one per drop to 1, while crystals go 5, 8, 9, 10,
            // that is +5, +3, +1, +1 for successive uses on the same level.
            Powerups.AddPowerup(0, 3);
            StartLevel(world, false);
            Assert.Contains("Free", world.Run("tap TopHUD/Open/Button", "show TopHUD/Open"));
            int[] crystals = { 5, 8, 9, 10 };
            int[] stock = { 4, 3, 2, 1 };
            for (int i = 0; i < 4; i++)
            {
                world.Run("drag TopHUD/Globe0 0 -1000", "wait 3");
                Assert.Equal(crystals[i], CompanionManager.Singleton.NumCrystals);
                Assert.Equal(stock[i], Powerups.GetPowerupAmount(0));
                // The HUD closes after each drop, so it is opened again for the next one.
                world.Run("tap TopHUD/Open/Button");
            }
            world.NoErrors();
        }
    }

    [Fact]
    public void ADropWhileTheBoardIsBusySpendsNothingAndAnEmptyGlobeOpensTheShop()
    {
        using (World world = new World(Program.c_firstScene))
        {
            StartLevel(world);
            // A tap on a red ball sets the board moving, and while it moves the board reports
            // busy.
            world.Run("tap TopHUD/Open/Button", "tap Board/GameBoard/Red(Clone)");
            Assert.True(GameBoard.Singleton.IsBoardBusy());
            // The drop during the move is refused: stock stays 1 and no crystals are paid.
            world.Run("drag TopHUD/Globe0 0 -1000", "wait 3");
            Assert.Equal(1, Powerups.GetPowerupAmount(0));
            Assert.Equal(0, CompanionManager.Singleton.NumCrystals);

            // Once the board settles, the first drag spends the last powerup for 5 crystals; with
            // the HUD opened again, a drag from the empty globe opens the shop instead.
            world.Run("drag TopHUD/Globe0 0 -1000", "wait 5", "tap TopHUD/Open/Button", "drag TopHUD/Globe0 0 -1000");
            Assert.Contains("Window", world.Run("show Windows/Shop"));
            Assert.Equal(0, Powerups.GetPowerupAmount(0));
            Assert.Equal(5, CompanionManager.Singleton.NumCrystals);
            world.NoErrors();
        }
    }

    /// <summary>The game server stand-in on a free port, the game's clock set to ask it.</summary>
    [Fact]
    public void M4ASubscriptionGivesItsPowerupsOnTheMapOnceADayUntilItsDaysRunOut()
    {
        // The server's Now reads this local through the lambda, so each AddDays below moves the
        // server's time on by a day.
        DateTime day = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
        GameServer server = World.StartServer();
        server.Now = () => day;
        try
        {
            using (World world = new World(Program.c_firstScene))
            {
                // As a bought subscription would: two powerups a day for two days.
                Powerups.AddPowerupSubscription(2, 2);
                int total = Powerups.GetTotalPowerupsNum();
                // Three days: the first two grant two powerups each, and the third grants nothing
                // since the subscription's two days are used.
                for (int d = 0; d < 3; d++)
                {
                    // Each day starts with a restart at the menu; the server's message is closed
                    // first so the grant window can be read.
                    world.Restart("MenuScene");
                    world.Run("wait 2", "tap Windows/ClientMessage/Panel/Close", "wait 1");
                    string window = world.Run("show ContestWindows/PowerupRecieved");
                    if (d < 2)
                    {
                        total += 2;
                        Assert.Contains("Message \"Your daily purchase bonus\"", window);
                        Assert.Contains("Amount \"x2\"", window);
                        Assert.Contains("image=powerup_", window);
                        world.Run("tap ContestWindows/PowerupRecieved/Window/Close");
                        // A closed grant window is told by its dump having no Window line.
                        Assert.DoesNotContain("  Window", world.Run("show ContestWindows/PowerupRecieved"));
                    }
                    else
                        Assert.DoesNotContain("  Window", window);
                    Assert.Equal(total, Powerups.GetTotalPowerupsNum());

                    // The same day again grants nothing more.
                    world.Restart("MenuScene");
                    world.Run("wait 2");
                    Assert.DoesNotContain("  Window", world.Run("show ContestWindows/PowerupRecieved"));
                    Assert.Equal(total, Powerups.GetTotalPowerupsNum());
                    // The day moves on only after the same-day restart has been checked.
                    day = day.AddDays(1);
                }
                world.NoErrors();
            }
        }
        finally
        {
            server.Stop();
            TimeManagerTD.ServerAddress = null;
        }
    }

    /// <summary>Plays the first contest of the list and comes back to the map.</summary>
    static void EnterContest(World world)
    {
        world.Run("tap Screens/FreePlay/Bar/Contests", "wait 1", "tap ContestWindows/Main/List/Content/ContestRow(Clone)/Play", "wait 3");
        Assert.Equal("GameScene", UnityEngine.StandIn.Player.ActiveSceneName);
        // Ends the contest level at once through the level manager, without play, then continues
        // from the result window back to the map.
        TDLevelManager.m_Singleton.OnLevelFinished(100, true);
        world.Run("wait 3", "tap Windows/Result/Continue", "wait 1");
    }

    [Fact]
    public void M4EnteringAContestGivesOnePowerupADayCollectedFromTheRewards()
    {
        int days = 0;
        GameServer server = World.StartServer();
        // Server time is the real time shifted by days, read again at each request.
        server.Now = () => DateTime.UtcNow.AddDays(days);
        try
        {
            using (World world = new World("MenuScene"))
            {
                world.Run("wait 2", "tap Windows/ClientMessage/Panel/Close", "tap Screens/FreePlay/Bar/Contests", "wait 1");
                // The first visit to contests asks for a name; it is typed and accepted before any
                // contest is played.
                world.Run("type ContestWindows/ChooseName/Name Bunny", "tap ContestWindows/ChooseName/OK", "wait 1", "tap ContestWindows/Main/Close");
                EnterContest(world);
                // Two contests on one day leave a single unclaimed reward: one a day.
                Assert.Single(Powerups.UnclaimedRewards);
                EnterContest(world);
                Assert.Single(Powerups.UnclaimedRewards);

                // A day later, after a restart, a third contest adds a second reward.
                days = 1;
                world.Restart("MenuScene");
                world.Run("wait 2", "tap Windows/ClientMessage/Panel/Close");
                EnterContest(world);
                Assert.Equal(2, Powerups.UnclaimedRewards.Count);

                // Collecting from the Rewards window grants one of the first reward's powerup,
                // shown as x1.
                int powerup = Powerups.UnclaimedRewards[0].PowerupId;
                int before = Powerups.GetPowerupAmount(powerup);
                world.Run("tap Screens/FreePlay/Bar/Rewards", "wait 1");
                Assert.Contains("For taking part in a contest", world.Run("show ContestWindows/Rewards"));
                world.Run("tap ContestWindows/Rewards/Collect", "wait 1");
                Assert.Contains("Amount \"x1\"", world.Run("show ContestWindows/PowerupRecieved"));
                Assert.Equal(before + 1, Powerups.GetPowerupAmount(powerup));
                world.NoErrors();

                // After a restart one reward is still unclaimed and the granted powerup is kept,
                // so the collection was saved.
                world.Restart("MenuScene");
                Assert.Single(Powerups.UnclaimedRewards);
                Assert.Equal(before + 1, Powerups.GetPowerupAmount(powerup));
            }
        }
        finally
        {
            server.Stop();
            TimeManagerTD.ServerAddress = null;
        }
    }
}
