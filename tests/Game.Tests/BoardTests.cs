using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>Board levels: playing, modes, the end of a level, the tutorial, the drag board, energy.</summary>
public class BoardTests
{
    /// <summary>
    /// Read anew on each use, so after a second StartLevel it gives the new level's mode rather
    /// than one kept from before.
    /// </summary>
    static GameModeBase Mode { get { return GameModeManager.Singleton.CurrGameMode; } }

    /// <summary>Starts a level as the map or a tower floor does and waits for the mode window to go.</summary>
    static void StartLevel(World world, InformationExchanger.ContestTypes tpe, int level)
    {
        // Set before the load so the board is the one the fixed cell coordinates in these tests
        // expect.
        UnityEngine.Random.seed = 0;
        InformationExchanger.Singleton.LoadGameScene(1, tpe, level, 0);
        // In the first test the mode window is still showing at 1.5 s and a further 1.5 s lets it
        // go, so three seconds clears it before any tap.
        world.Run("wait 3");
    }

    /// <summary>A finger on the ball in that cell, then time for the board to settle.</summary>
    internal static void TapCell(World world, int x, int z, float wait = 3f)
    {
        // OrderedBalls is indexed [x, z]; the ball's world position goes through the main camera
        // to give the screen pixel a finger would press.
        Vector3 pos = Camera.main.WorldToScreenPoint(GameBoard.Singleton.OrderedBalls[x, z].transform.position);
        // Press and release with no Move in between; the drag test moves the finger between the
        // two to swap balls instead.
        Touchscreen.Release(Touchscreen.Press(new Vector2(pos.x, pos.y)));
        world.Run("wait " + wait);
    }

    [Fact]
    public void ALevelFromTheTowerPlaysByTapsEndsSavesItsResultAndGoesBack()
    {
        using (World world = new World(Program.c_firstScene))
        {
            // StartLevel done by hand, split into two 1.5 s waits so the mode window can be read
            // while it is open.
            UnityEngine.Random.seed = 0;
            InformationExchanger.Singleton.LoadGameScene(1, InformationExchanger.ContestTypes.FreePlay, 0, 0);
            world.Run("wait 1.5");
            Assert.Contains("Every colour gives points.", world.Run("show Windows/ModeDescWindow"));
            world.Run("wait 1.5");

            // The first red is the corner of a group of five: 50 points and a 20 bonus.
            world.Run("tap Board/GameBoard/Red(Clone)", "wait 4");
            // The HUD shows one move fewer after the single scoring tap.
            Assert.Contains("Moves \"4\"", world.Run("show HUD/Moves"));
            Assert.Contains("Points \"70\"", world.Run("show HUD/Total"));

            string[] colours = { "Blue", "Yellow", "Green", "Red" };
            // The loop stops as soon as LevelFinished is set, so how many taps run depends on the
            // board; twelve is only a cap.
            for (int i = 0; i < 12 && !TDLevelManager.m_Singleton.LevelFinished; i++)
                world.Run("tap Board/GameBoard/" + colours[i % 4] + "(Clone)", "wait 4");
            world.Run("wait 4");
            // A level that ran out of moves can open the second-chance window first; giving up
            // there leads on to the result window.
            if (world.Run("show Windows").Contains("SecondChance"))
                world.Run("tap Windows/SecondChance/GiveUp");

            CampaignLvl lvl = CampaignManager.Singleton.GetLevel(0);
            int score = Mode.TotalScore;
            // A win means reaching the first star score; e.g. with StarScores[0] at 300, a score
            // of 299 is a loss and the title is "Out of moves".
            bool won = score >= lvl.StarScores[0];
            string result = world.Run("show Windows/Result");
            Assert.Contains(won ? "Level complete!" : "Out of moves", result);
            Assert.Contains("Score \"" + score + "\"", result);
            Assert.Equal(score, HUDTotalScoreCounter.Singleton.DisplayedScore);
            int stars = TDLevelManager.m_Singleton.AchievedStars;
            // A lost level earns 0 stars whatever the score.
            Assert.Equal(won ? lvl.GetStarsForScore(score) : 0, stars);

            // Started from the tower, the level leaves its reward for the minigame floor.
            ResourceManager.ResourcesTypes reward;
            int amount;
            MinigameFloor.GetResourceAchievedOnLastMinigame(out reward, out amount);
            Assert.Equal(ResourceManager.ResourcesTypes.Carrdogs, reward);
            // Integer division: 300 gives 2, 399 gives 3 (133 × 3), and 400 or more is capped at
            // 4.
            Assert.Equal(score >= 400 ? 4 : score / 133, amount);

            world.Run("tap Windows/Result/Continue", "wait 0.1");
            Assert.Equal(Program.c_firstScene, Player.ActiveSceneName);
            world.NoErrors();

            // Reloads the scene so the level record below comes from saved data and not from the
            // objects of the session that just ran.
            world.Restart(Program.c_firstScene);
            lvl = CampaignManager.Singleton.GetLevel(0);
            Assert.True(lvl.WasEverPlayed);
            Assert.Equal(won, lvl.IsWon);
            // The next level opens only when this one was won.
            Assert.Equal(won, CampaignManager.Singleton.GetLevel(1).CanBePlayed);
            Assert.Equal(stars, lvl.AchievedStars);
        }
    }

    /// <summary>1 when a set of that colour gives its points, -1 when it takes them, 0 when it gives nothing.</summary>
    static int Sign(GameModeBase mode, GameBall.Tpe tpe)
    {
        // Modes are checked one type at a time; a mode that is none of these gives 1, so all
        // colours score.
        if (mode is GameModeOneColorGivePoints)
            return ((GameModeOneColorGivePoints)mode).ColorThatGivePoints == tpe ? 1 : 0;
        if (mode is GameModeSomeColorsGivePoints)
            return ((GameModeSomeColorsGivePoints)mode).ColorsThatGivePoints.Contains(tpe) ? 1 : 0;
        if (mode is GameModeColorsChangeEachTap)
            return ((GameModeColorsChangeEachTap)mode).ColorsThatGivePoints.Contains(tpe) ? 1 : 0;
        // A give-take mode gives -1 for a taking colour, so that colour's points count against the
        // total.
        GameModeSomeBallsGiveSomeTake giveTake = mode as GameModeSomeBallsGiveSomeTake;
        if (giveTake != null)
            return giveTake.GivingBalls.Contains(tpe) ? 1 : giveTake.TakingBalls.Contains(tpe) ? -1 : 0;
        // No multiplier is on either group.
        return mode is GameModeHighCombosGivePoints ? 0 : 1;
    }

    [Fact]
    public void EachModeScoresTheSameTwoGroupsByItsRule()
    {
        using (World world = new World(Program.c_firstScene))
        {
            // The levels of the modes that score taps, all on the Start board.
            foreach (int level in new[] { 0, 3, 4, 5, 6, 7, 8 })
            {
                CampaignManager.Singleton.GetLevel(level).OnLevelPlayed(0, false);   // past its tutorial
                StartLevel(world, InformationExchanger.ContestTypes.FreePlay, level);
                GameModeBase mode = Mode;
                GameModeColorsChangeEachTap colorsChange = mode as GameModeColorsChangeEachTap;
                // Captured before the first tap, because after it the mode's current list must be
                // this same object: each tap moves the upcoming colours in.
                System.Collections.Generic.List<GameBall.Tpe> next = colorsChange != null ? colorsChange.NextColorsThatGivePoints : null;

                // Math.Max keeps the running expectation at zero or above. In a give-take mode
                // with blue giving and red taking, this gives 30, then 30 − 70 = −40, floored to
                // 0.
                int expected = Math.Max(0, 30 * Sign(mode, GameBall.Tpe.Blue));
                TapCell(world, 3, 1);   // three blues
                if (colorsChange != null)
                    Assert.Same(next, colorsChange.ColorsThatGivePoints);
                expected = Math.Max(0, expected + 70 * Sign(mode, GameBall.Tpe.Red));
                TapCell(world, 0, 0);   // five reds: 50 and a bonus of 20

                // This mode keeps its move scores largest first, and its total is 70 + 30 = 100
                // whatever the colours.
                if (mode is GameModeOnlyBestMovesGivePoints)
                {
                    Assert.Equal(new[] { 70, 30 }, ((GameModeOnlyBestMovesGivePoints)mode).BestMovesScores);
                    Assert.Equal(1f, ModeDescWindow.Singleton.m_descVisPlace.GetChild(0).localScale.z);
                }
                Assert.Equal(mode is GameModeOnlyBestMovesGivePoints ? 100 : expected, mode.TotalScore);
                // Sign gives 0 here for both groups, so the expected total is 0; the third tap on
                // the universal ball is what must score.
                if (mode is GameModeHighCombosGivePoints)
                {
                    // The five made a x2 universal ball in the corner, which joins its neighbour's group.
                    TapCell(world, 1, 0);
                    Assert.True(mode.TotalScore > 0);
                }
                // Three seconds lets the HUD counter reach the mode's total before the two are
                // compared.
                world.Run("wait 3");
                Assert.Equal(mode.TotalScore, HUDTotalScoreCounter.Singleton.DisplayedScore);
            }
            world.NoErrors();
        }
    }

    [Fact]
    public void AnIceLevelShowsItsGoalAndALostLevelGetsOneSecondChance()
    {
        using (World world = new World(Program.c_firstScene))
        {
            UnityEngine.Random.seed = 0;
            InformationExchanger.Singleton.LoadGameScene(1, InformationExchanger.ContestTypes.FreePlay, 1, 0);
            // Four seconds covers the goal window for this level; the assert reads it while it is
            // open.
            world.Run("wait 4");
            Assert.Contains("Free every frozen ball.", world.Run("show Windows/ConditionDescWindow"));
            world.Run("wait 3");
            Assert.Equal(GameConditionBase.EConditionTpe.DestroyIce, GameModeManager.Singleton.GameCondition.Tpe);

            // Taps far from the frozen ball in the corner leave it frozen.
            for (int i = 0; i < 5; i++)
                TapCell(world, 6, 6);
            // Five taps use all the level's moves, after which the second-chance window is
            // showing.
            world.Run("wait 2");
            // The frozen ball at [0, 1] is far enough from (6, 6) that no group formed there
            // reaches it.
            Assert.True(GameBoard.Singleton.OrderedBalls[0, 1].IsFrozen());
            // The stone beside those taps stays: it has no lives to lose.
            Assert.Equal(GameBall.Tpe.PermanentBrick, GameBoard.Singleton.OrderedBalls[6, 2].m_tpe);
            Assert.DoesNotContain(world.Log, l => l.Contains("should not have 0 lifes"));
            // Without an extra-moves powerup, playing on opens the shop and gives nothing.
            PowerupsManager.Singleton.AddPowerup(2, -PowerupsManager.Singleton.GetPowerupAmount(2));
            // With powerup 2 at zero, PlayOn opens the shop, leaves moves at 0 and takes no
            // crystals.
            world.Run("tap Windows/SecondChance/PlayOn", "wait 1");
            Assert.Contains("Window", world.Run("show Windows/Shop"));
            Assert.Contains("Moves \"0\"", world.Run("show HUD/Moves"));
            Assert.Equal(0, CompanionManager.Singleton.NumCrystals);
            PowerupsManager.Singleton.AddPowerup(2, 1);
            // Once the shop is closed, a second PlayOn spends the single powerup 2 just added.
            world.Run("tap Windows/Shop/Window/Close", "wait 1", "tap Windows/SecondChance/PlayOn");
            // One extra-moves powerup gives five moves, enough for the next five taps.
            Assert.Contains("Moves \"5\"", world.Run("show HUD/Moves"));
            Assert.Equal(0, PowerupsManager.Singleton.GetPowerupAmount(2));
            Assert.False(TDLevelManager.m_Singleton.LevelFinished);

            for (int i = 0; i < 5; i++)
                TapCell(world, 6, 6);
            world.Run("wait 2");
            // The second loss goes straight to the result: no second chance is offered again, and
            // there are no stars.
            string windows = world.Run("show Windows");
            Assert.DoesNotContain("SecondChance", windows);
            Assert.Contains("Title \"Out of moves\"", windows);
            Assert.DoesNotContain("Star1", windows);
            CampaignLvl lvl = CampaignManager.Singleton.GetLevel(1);
            Assert.True(lvl.WasEverPlayed);
            Assert.False(lvl.IsWon);
            world.NoErrors();
        }
    }

    [Fact]
    public void AUniversalBallCollectedInAGroupFreesAFrozenNeighbourOfTheGroupsColour()
    {
        using (World world = new World(Program.c_firstScene))
        {
            StartLevel(world, InformationExchanger.ContestTypes.FreePlay, 0);
            // A green and a universal ball among blues, a frozen green touching only the universal one.
            GameBall.Tpe[,] cells = { { GameBall.Tpe.Universal, GameBall.Tpe.Green }, { GameBall.Tpe.Green, GameBall.Tpe.Blue }, { GameBall.Tpe.Blue, GameBall.Tpe.Blue } };
            // Cells x 0..2, z 0..1 are rebuilt from cells[x, z]: universal at (0,0), greens at
            // (0,1) and (1,0), blues at (1,1), (2,0) and (2,1).
            for (int x = 0; x < 3; x++)
                for (int z = 0; z < 2; z++)
                {
                    GameBoard.Singleton.OrderedBalls[x, z].DestroySelf();
                    GameBoard.Singleton.CreateBall(x, z, cells[x, z], 0);
                }
            // (0,1) touches (0,0), the universal ball, and (1,1), a blue; the green (1,0) is only
            // diagonal to it.
            GameBall frozen = GameBoard.Singleton.OrderedBalls[0, 1];
            frozen.Freez();
            // Tapping green (1,0) collects it with the universal ball (0,0), whose neighbour (0,1)
            // is the frozen green.
            TapCell(world, 1, 0);
            Assert.False(frozen.IsFrozen());
            world.NoErrors();
        }
    }

    [Fact]
    public void B6ANewPlayersFirstLevelIsTheTutorialLevelWhoseScreensFollowThePlayer()
    {
        using (World world = new World(Program.c_firstScene))
        {
            // A zero flag makes the game treat the player as new, so the tutorial can start.
            GameSaveManager.Singleton.SetInt("tut_ever_shown", 0);
            // A tower minigame floor's play is the level it chose; the map's is the tutorial.
            StartLevel(world, InformationExchanger.ContestTypes.FreePlay, 0);
            // Started from the first scene, the level keeps the contest type it was given.
            Assert.Equal(InformationExchanger.ContestTypes.FreePlay, InformationExchanger.Singleton.m_nextContestTpe);
            world.Load("MenuScene");
            // The same call started from MenuScene is turned into the tutorial.
            StartLevel(world, InformationExchanger.ContestTypes.FreePlay, 0);
            world.Run("wait 1.5");
            Assert.Equal(InformationExchanger.ContestTypes.Tutorial, InformationExchanger.Singleton.m_nextContestTpe);
            Assert.True(TutorialManager.WasTutorialEverShown());
            Assert.Contains("Tap the blue balls!", world.Run("show Tutorial"));
            TapCell(world, 0, 0);   // a green outside the tutorial's group
            // A tap outside the group the tutorial points at is not counted: moves stay at 5.
            Assert.Contains("Moves \"5\"", world.Run("show HUD/Moves"));
            TapCell(world, 0, 2);   // the ten blues it points at
            Assert.Contains("Moves \"4\"", world.Run("show HUD/Moves"));
            Assert.Contains("CreateUniversal", world.Run("show Tutorial"));
            TapCell(world, 1, 0);   // the greens leave a universal ball
            Assert.Equal(GameBall.Tpe.Universal, GameBoard.Singleton.OrderedBalls[1, 0].m_tpe);
            TapCell(world, 2, 0);   // the yellows beside it
            Assert.Contains("ModeDesc", world.Run("show Tutorial"));
            world.Run("tap HUD/ModeSign", "tap Windows/ModeDescWindow/Window/Close");
            Assert.Contains("Moves \"Each tap", world.Run("show Tutorial"));
            world.Run("tap Tutorial/First/Moves", "wait 2.5", "tap Tutorial/First/Done", "wait 0.5");
            Assert.False(TutorialManager.Singleton.TutorialOngoing);
            // Three counted taps since the blues: 4, then 3, then 2, then 1 after this one.
            TapCell(world, 3, 3);
            Assert.Contains("Moves \"1\"", world.Run("show HUD/Moves"));
            world.NoErrors();
        }
    }

    [Fact]
    public void TheFirstCompanionAndThePowerupsLevelBringTheirTutorials()
    {
        using (World world = new World(Program.c_firstScene))
        {
            // Reset so the first-companion tutorial shows once the companion is unlocked.
            GameSaveManager.Singleton.SetInt("tut_gift_showed", 0);
            CompanionManager.Singleton.UnlockCompanion(CompanionBase.Tpe.IncMul);
            StartLevel(world, InformationExchanger.ContestTypes.FreePlay, 0);
            world.Run("wait 2");
            Assert.Contains("A companion came to help!", world.Run("show Tutorial"));
            world.Run("tap Tutorial/FirstGift/NewCompanion", "wait 0.5");
            string[] colours = { "Blue", "Yellow", "Green", "Red" };
            // Taps colours in turn until the companion holds three charges, with twelve taps at
            // most.
            for (int i = 0; GameCompanionManager.Singleton.CompanionCharges < 3 && i < 12; i++)
                world.Run("tap Board/GameBoard/" + colours[i % 4] + "(Clone)", "wait 3");
            Assert.Contains("Your companion is charged", world.Run("show Tutorial"));
            world.Run("tap Companions/Spawn/IncMul(Clone)/Button");
            Assert.Contains("Now tap a ball", world.Run("show Tutorial"));
            world.Run("tap Board/GameBoard/Green(Clone)", "wait 2");
            Assert.False(TutorialManager.Singleton.TutorialOngoing);
            Assert.Equal(1, GameSaveManager.Singleton.GetInt("tut_gift_showed"));

            // Level 3 is the one that brings the powerups tutorial.
            StartLevel(world, InformationExchanger.ContestTypes.FreePlay, 3);
            world.Run("wait 2");
            Assert.Contains("Tap the globes", world.Run("show Tutorial"));
            world.Run("tap TopHUD/Open/Button", "wait 1.5");
            Assert.Contains("Drag a powerup", world.Run("show Tutorial"));
            // Drags the first globe 1000 pixels down, onto the board.
            world.Run("drag TopHUD/Globe0 0 -1000", "wait 3");
            Assert.False(TutorialManager.Singleton.TutorialOngoing);
            Assert.Equal(1, PowerupsManager.Singleton.GetPowerupAmount(0));
            world.NoErrors();
        }
    }

    /// <summary>
    /// Counts same-type cells in an unbroken line through (x, y) along each axis. A row A A [A] B
    /// gives run 3, which is true; A [A] B gives 2, which is false unless the column reaches 3.
    /// </summary>
    static bool MakesRun(GameBallPad.Tpe[,] t, int x, int y)
    {
        int w = t.GetLength(0), h = t.GetLength(1), run = 1, col = 1;
        for (int i = x - 1; i >= 0 && t[i, y] == t[x, y]; i--) run++;
        for (int i = x + 1; i < w && t[i, y] == t[x, y]; i++) run++;
        for (int i = y - 1; i >= 0 && t[x, i] == t[x, y]; i--) col++;
        for (int i = y + 1; i < h && t[x, i] == t[x, y]; i++) col++;
        return run >= 3 || col >= 3;
    }

    [Fact]
    public void TheDragModeMovesABallOnTheDragBoardAndScoresItsRun()
    {
        using (World world = new World(Program.c_firstScene))
        {
            StartLevel(world, InformationExchanger.ContestTypes.FreePlay, 9);
            Assert.True(GameBoardPad.Singleton.gameObject.activeInHierarchy);
            GameBallPad[,] balls = GameBoardPad.Singleton.OrderedBalls;
            int w = balls.GetLength(0), h = balls.GetLength(1);
            // A copy of the types, so trial swaps never touch the live board.
            GameBallPad.Tpe[,] t = new GameBallPad.Tpe[w, h];
            for (int x = 0; x < w; x++)
                for (int y = 0; y < h; y++)
                    t[x, y] = balls[x, y].Type;

            // The first swap of neighbours that lines up three.
            int fx = 0, fy = 0, tx = 0, ty = 0;
            // Index i names cell i/2 (x = i/2 % w, y = i/2 / w), with even i trying the right
            // neighbour and odd i the one above. With w = 8, i = 5 tries (2,0) with (2,1). The
            // loop ends once a pair is found, because a found pair always has to ≠ from.
            for (int i = 0; i < w * h * 2 && tx == fx && ty == fy; i++)
            {
                int x = i / 2 % w, y = i / 2 / w, nx = x + (i % 2 == 0 ? 1 : 0), ny = y + (i % 2);
                if (nx >= w || ny >= h)
                    continue;
                GameBallPad.Tpe a = t[x, y];
                t[x, y] = t[nx, ny];
                t[nx, ny] = a;
                if (MakesRun(t, x, y) || MakesRun(t, nx, ny))
                {
                    fx = x; fy = y; tx = nx; ty = ny;
                }
                // Undoes the trial swap: the neighbour gets its own type back from (x, y), then
                // (x, y) gets a.
                t[nx, ny] = t[x, y];
                t[x, y] = a;
            }
            Assert.False(fx == tx && fy == ty);

            Vector3 from = Camera.main.WorldToScreenPoint(balls[fx, fy].transform.position);
            Vector3 to = Camera.main.WorldToScreenPoint(balls[tx, ty].transform.position);
            // Press, a halfway move, then the target cell and release: a drag from one ball onto
            // its neighbour.
            int finger = Touchscreen.Press(new Vector2(from.x, from.y));
            Touchscreen.Move(finger, new Vector2((from.x + to.x) / 2, (from.y + to.y) / 2));
            Touchscreen.Move(finger, new Vector2(to.x, to.y));
            Touchscreen.Release(finger);
            world.Run("wait 5");
            Assert.Contains("Moves \"7\"", world.Run("show HUD/Moves"));
            // A line of three scores at least the 30 that three blues give on the tap board.
            Assert.True(Mode.TotalScore >= 30);
            // Ten seconds lets any falls and further runs settle before the HUD is compared with
            // the total.
            world.Run("wait 10");
            Assert.Equal(Mode.TotalScore, HUDTotalScoreCounter.Singleton.DisplayedScore);
            world.NoErrors();
        }
    }

    [Fact]
    public void TheTimeModeClockRunsFromTheFirstTapAndEndsTheLevel()
    {
        using (World world = new World(Program.c_firstScene))
        {
            StartLevel(world, InformationExchanger.ContestTypes.FreePlay, 2);
            world.Run("wait 2");
            // The clock shows the full 0:20 before the first tap.
            Assert.Contains("Moves \"0:20\"", world.Run("show HUD/Moves"));
            TapCell(world, 3, 3, 5f);
            // Five seconds after the first tap it reads 0:15, so the clock started with that tap.
            Assert.Contains("Moves \"0:15\"", world.Run("show HUD/Moves"));
            Assert.False(TDLevelManager.m_Singleton.LevelFinished);
            // Sixteen seconds is more than the 15 left, so the level must have ended at 0:00.
            world.Run("wait 16");
            Assert.True(TDLevelManager.m_Singleton.LevelFinished);
            Assert.Contains("Moves \"0:00\"", world.Run("show HUD/Moves"));
            world.NoErrors();
        }
    }

    [Fact]
    public void EnergyRefillsOneChargeEachPeriodOfServerTimeUpToTheMaximumAndIsSaved()
    {
        GameServer server = World.StartServer();
        try
        {
            using (World world = new World(Program.c_firstScene))
            {
                TimeManagerTD clock = TimeManagerTD.Singleton;
                world.Run("wait 1");
                Assert.True(clock.IsTimeSyncedWithServer);
                // A 10-second period makes the refills in this test: 5 − 2 = 3 charges, with 5.5 s
                // gone and about 4.5 s to the next, shown as "00:04".
                GameConfigManager.Singleton.ConfigData.staminaRechargeSeconds = 10;
                CampaignManager campaign = CampaignManager.Singleton;
                Assert.Equal(5, campaign.NumStaminaCharges);
                campaign.SubtractStaminaCharge();
                campaign.SubtractStaminaCharge();
                world.Run("wait 5.5");
                Assert.Equal(3, campaign.NumStaminaCharges);
                Assert.Equal("00:04", campaign.GetTimeTillNextStaminaRechargeString());
                world.Run("wait 5");
                // At 10.5 s one charge is back, giving 4.
                Assert.Equal(4, campaign.NumStaminaCharges);
                world.Run("wait 20");
                // At 30.5 s three periods have passed, which would give 6, but the refill stops at
                // the maximum of 5.
                Assert.Equal(5, campaign.NumStaminaCharges);
                // Added charges go past the maximum, to 7, and that count must survive the
                // restart.
                campaign.AddStaminaCharges(2, true);

                world.Restart(Program.c_firstScene);
                Assert.Equal(7, CampaignManager.Singleton.NumStaminaCharges);
                world.NoErrors();
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void TheModeSignShowsTheModeAndPauseTogglesTheSoundAndQuitsTheLevel()
    {
        using (World world = new World(Program.c_firstScene))
        {
            StartLevel(world, InformationExchanger.ContestTypes.FreePlay, 0);
            world.Run("tap HUD/ModeSign");
            Assert.Contains("Every colour gives points.", world.Run("show Windows/ModeDescWindow"));
            world.Run("tap Windows/ModeDescWindow/Window/Close");
            // After Close the window no longer lists its Close button.
            Assert.DoesNotContain("Close", world.Run("show Windows/ModeDescWindow"));

            world.Run("tap HUD/Pause");
            Assert.True(TimeManagerTD.Singleton.IsGamePaused());
            world.Run("tap Windows/PauseMenu/Canvas/Sounds");
            Assert.False(GameSoundManager.Singleton.IsSoundOn());
            // Escape closes the pause menu and unpauses the game.
            world.Run("key Escape");
            Assert.False(TimeManagerTD.Singleton.IsGamePaused());

            world.Run("tap HUD/Pause", "tap Windows/PauseMenu/Canvas/Exit");
            Assert.Contains("Leave the level?", world.Run("show Windows/ConfirmationPopup"));
            world.Run("tap Windows/ConfirmationPopup/OK");
            Assert.Equal(Program.c_firstScene, Player.ActiveSceneName);
            // Leaving the level from the pause menu does not leave the game paused.
            Assert.False(TimeManagerTD.Singleton.IsGamePaused());
            world.NoErrors();
        }
    }

    [Fact]
    public void AContestPlaysOneOfItsBoardsWithItsOwnRulesAndGoal()
    {
        using (World world = new World(Program.c_firstScene))
        {
            StartLevel(world, InformationExchanger.ContestTypes.Contest, 3);
            Assert.Equal(GameConditionBase.EConditionTpe.Contest, GameModeManager.Singleton.GameCondition.Tpe);
            Assert.Contains("Moves \"10\"", world.Run("show HUD/Moves"));
            // A contest level shows no star bar on the HUD.
            Assert.DoesNotContain("Stars", world.Run("show HUD"));
            world.NoErrors();
        }
    }
}
