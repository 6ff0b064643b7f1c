/*
 * Drives companions through World commands and direct singleton calls. StartLevelWith loads a
 * seeded FreePlay level with only the chosen kinds in play. Charges come from ChargeTo or from
 * OnMovePerformed, and the Button under Companions/Spawn selects the companion. TapCell then taps
 * a ball's screen position to send the companion to it. Find and Count scan the 7 by 7
 * OrderedBalls grid. The last test goes through the menu's companions window against a server,
 * checking crystals, unlocks and the chosen state across a restart.
 */
using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>Companions: unlocked and chosen in the companions window; in a level, charges per move, selecting one, and what each kind does.</summary>
public class CompanionTests
{
    /// <summary>
    /// Re-reads GameBoard.Singleton on every access, so each use sees the board as it is after the
    /// latest tap.
    /// </summary>
    static GameBall[,] Balls { get { return GameBoard.Singleton.OrderedBalls; } }

    /// <summary>Starts a level as the map does, with only these companions unlocked and chosen.</summary>
    static void StartLevelWith(World world, int level, params CompanionBase.Tpe[] kinds)
    {
        // Every kind that is already unlocked is marked unused, so kinds left over from an earlier
        // SendTo in the same World don't come along. The loop runs over the enum values from 0 up
        // to Count.
        for (CompanionBase.Tpe t = 0; t < CompanionBase.Tpe.Count; t++)
            if (CompanionManager.Singleton.IsCompanionUnlocked(t))
                CompanionManager.Singleton.SetCompanionUsed(t, false);
        // Only the requested kinds are unlocked here; kinds unlocked earlier stay unlocked but
        // were just marked unused.
        foreach (CompanionBase.Tpe tpe in kinds)
            CompanionManager.Singleton.UnlockCompanion(tpe);
        // A fixed seed gives the same board on every run, so Find picks the same balls each time.
        UnityEngine.Random.seed = 0;
        // Of these arguments, the tests vary only the level: 0, 1 and 4.
        InformationExchanger.Singleton.LoadGameScene(1, InformationExchanger.ContestTypes.FreePlay, level, 0);
        // Gives the game scene time to load and the board to fill before any tap.
        world.Run("wait 4");
    }

    /// <summary>Taps groups far from the corner the tests aim at until the companion has that many charges.</summary>
    static void ChargeTo(World world, int charges)
    {
        // Taps a clone of each colour in turn and stops at the wanted charge count or after 12
        // taps, so a level that never charges cannot loop forever.
        string[] colours = { "Blue", "Yellow", "Green", "Red" };
        for (int i = 0; GameCompanionManager.Singleton.CompanionCharges < charges && i < 12; i++)
            world.Run("tap Board/GameBoard/" + colours[i % 4] + "(Clone)", "wait 3");
    }

    /// <summary>
    /// Scans x, then z, skipping empty cells, and returns the first match. If nothing matches it
    /// throws, which fails the test.
    /// </summary>
    static Point2 Find(Func<GameBall, bool> match)
    {
        for (int x = 0; x < 7; x++)
            for (int z = 0; z < 7; z++)
                if (Balls[x, z] != null && match(Balls[x, z]))
                    return new Point2(x, z);
        throw new InvalidOperationException("no such ball");
    }

    static void TapCell(World world, Point2 p)
    {
        // The ball's world position is converted to screen pixels so the press goes through the
        // same click path as a finger. Pressing and releasing at once makes a tap.
        Vector3 pos = Camera.main.WorldToScreenPoint(Balls[p.x, p.z].transform.position);
        Touchscreen.Release(Touchscreen.Press(new Vector2(pos.x, pos.y)));
        world.Run("wait 2");
    }

    [Fact]
    public void B3ACompanionChargesWithMovesThenRaisesTheMultiplierOfTheTappedBall()
    {
        using (World world = new World(Program.c_firstScene))
        {
            StartLevelWith(world, 0, CompanionBase.Tpe.IncMul);
            // Before any move, the companion is shown with its button disabled and its charge
            // display empty.
            string hud = world.Run("show Companions");
            Assert.Contains("IncMul(Clone)", hud);
            Assert.Contains("Button [button disabled]", hud);
            Assert.Contains("Empty3", hud);

            // Three charges fill the display, enable the button and mark the companion charged.
            ChargeTo(world, 3);
            hud = world.Run("show Companions");
            Assert.Contains("Full3", hud);
            Assert.Contains("Button [button]", hud);
            Assert.Contains("Charged", hud);

            world.Run("tap Companions/Spawn/IncMul(Clone)/Button");
            Assert.Contains("Selected", world.Run("show Companions"));
            // The ball must still be at multiplier 1 so the rise to 2 can be seen.
            Point2 target = Find(b => GameBall.IsNormalColorBall(b) && b.ComboMul == 1);
            TapCell(world, target);
            Assert.Equal(2, Balls[target.x, target.z].ComboMul);
            hud = world.Run("show Companions");
            // After use, both the companion and its charge display are gone from the HUD.
            Assert.DoesNotContain("IncMul(Clone)", hud);
            Assert.DoesNotContain("Full1", hud);
            world.NoErrors();
        }
    }

    [Fact]
    public void ChargesFillOneAMoveUpToTheIntervalAndTheNextCompanionStartsEmpty()
    {
        using (World world = new World(Program.c_firstScene))
        {
            StartLevelWith(world, 0, CompanionBase.Tpe.IncMul, CompanionBase.Tpe.Freez);
            // Which of the two kinds spawns first is read from the HUD rather than assumed; the
            // other kind is expected next.
            bool incMulFirst = world.Run("show Companions/Spawn").Contains("IncMul(Clone)");
            GameCompanionManager companions = GameCompanionManager.Singleton;
            Assert.Equal(3, companions.NeededCompanionCharges);
            // Moves 1, 2, 3 and 4 give charges 1, 2, 3 and 3, so charges stop at the interval. The
            // button is enabled from move 3 onward.
            for (int move = 1; move <= 4; move++)
            {
                companions.OnMovePerformed();
                world.Run("wait 0.1");
                Assert.Equal(Math.Min(move, 3), companions.CompanionCharges);
                Assert.Equal(move >= 3, world.Run("show Companions").Contains("Button [button]"));
            }
            world.Run("tap Companions/Spawn/" + (incMulFirst ? "IncMul" : "Freez") + "(Clone)/Button");
            // The target is not frozen, so the tap works for either kind.
            TapCell(world, Find(b => GameBall.IsNormalColorBall(b) && !b.IsFrozen()));
            Assert.Equal(0, companions.CompanionCharges);
            // Using the companion resets charges to 0 and brings in the other chosen kind.
            Assert.Contains((incMulFirst ? "Freez" : "IncMul") + "(Clone)", world.Run("show Companions/Spawn"));
            world.NoErrors();
        }
    }

    /// <summary>Charges the companion, selects it and sends it to the first ball that matches; returns that cell.</summary>
    static Point2 SendTo(World world, CompanionBase.Tpe tpe, int level, Func<GameBall, bool> target)
    {
        // Each call reloads the level, so every kind acts on a fresh board. Three moves reach the
        // three charges needed.
        StartLevelWith(world, level, tpe);
        for (int i = 0; i < 3; i++)
            GameCompanionManager.Singleton.OnMovePerformed();
        // The short wait lets the button become enabled before it is tapped.
        world.Run("wait 0.1", "tap Companions/Spawn/" + tpe + "(Clone)/Button");
        Point2 p = Find(target);
        TapCell(world, p);
        return p;
    }

    static int Count(Func<GameBall, bool> match)
    {
        int n = 0;
        foreach (GameBall b in Balls)
            if (b != null && match(b))
                n++;
        return n;
    }

    [Fact]
    public void EachCompanionKindChangesTheBallItIsSentTo()
    {
        using (World world = new World(Program.c_firstScene))
        {
            // Every kind except the last runs on level 1, which the comments below call the ice
            // level.
            Point2 p = SendTo(world, CompanionBase.Tpe.Freez, 1, b => GameBall.IsNormalColorBall(b) && !b.IsFrozen());
            Assert.True(Balls[p.x, p.z].IsFrozen());

            p = SendTo(world, CompanionBase.Tpe.Unfreez, 1, b => b.IsFrozen());
            Assert.False(Balls[p.x, p.z].IsFrozen());

            p = SendTo(world, CompanionBase.Tpe.ChangeColorB, 1, b => b.m_tpe == GameBall.Tpe.Red && !b.IsFrozen());
            Assert.Equal(GameBall.Tpe.Blue, Balls[p.x, p.z].m_tpe);

            p = SendTo(world, CompanionBase.Tpe.ChangeColorR, 1, b => b.m_tpe == GameBall.Tpe.Green);
            Assert.Equal(GameBall.Tpe.Red, Balls[p.x, p.z].m_tpe);

            // The ice companion passes over ordinary balls and breaks the brick.
            p = SendTo(world, CompanionBase.Tpe.DestroyIce, 1, b => b.m_tpe == GameBall.Tpe.Yellow);
            // Tapping a yellow ball does not use this companion; it stays selected until the brick
            // is tapped.
            Assert.True(GameCompanionManager.Singleton.IsSelected);
            TapCell(world, Find(b => b.m_tpe == GameBall.Tpe.DestroyableBrick));
            world.Run("wait 2");
            Assert.Equal(0, Count(b => b.m_tpe == GameBall.Tpe.DestroyableBrick));

            // Taps never collect the ice level's stone; the stone companion does.
            SendTo(world, CompanionBase.Tpe.DestroyStone, 1, b => b.m_tpe == GameBall.Tpe.PermanentBrick);
            // The wait gives the removal time to finish before counting.
            world.Run("wait 2");
            Assert.Equal(0, Count(b => b.m_tpe == GameBall.Tpe.PermanentBrick));

            // In the one-colour level every other colour gives nothing: the companion turns a whole group of one into it.
            p = SendTo(world, CompanionBase.Tpe.ChangeNegativeColor, 4, b => GameBall.IsNormalColorBall(b)
                && !GameModeManager.Singleton.CurrGameMode.IsPositiveColor(b.m_tpe));
            Assert.True(GameModeManager.Singleton.CurrGameMode.IsPositiveColor(Balls[p.x, p.z].m_tpe));
            world.NoErrors();
        }
    }

    [Fact]
    public void M3TheCompanionsWindowUnlocksForItsPriceInCrystalsAsksWhenTooFewAndChoosesWhoComes()
    {
        // The menu flow runs against a server. The finally block stops it and clears the address
        // so later tests start without one.
        GameServer server = World.StartServer();
        try
        {
            using (World world = new World("MenuScene"))
            {
                // The news window is closed first, then the companions window is opened from the
                // bar.
                string window = world.Run("wait 2", "tap Windows/ClientMessage/Panel/Close", "tap Screens/FreePlay/Bar/Companions", "wait 0.5", "show Windows/Companions");
                Assert.Contains("Crystals \"0\"", window);
                Assert.Contains("Description \"Raises the combo multiplier of a ball.\"", window);
                Assert.Contains("Price \"5\"", window);
                // With 0 crystals and a price of 5, Buy opens a confirmation saying there are too
                // few.
                Assert.Contains("Not enough crystals.", world.Run("tap Windows/Companions/Window/Details/Buy", "show Windows/Confirmation"));
                world.Run("tap Windows/Confirmation/OKOnly", "tap Windows/Companions/Window/Close");

                // Eight crystals, as two powerups in a level give: one companion, not a second.
                CompanionManager.Singleton.AddCrystals(8);
                world.Run("tap Screens/FreePlay/Bar/Companions", "wait 0.5", "tap Windows/Companions/Window/List/Scroll/Content/Freez", "wait 1");
                Assert.Contains("Description \"Freezes a ball.\"", world.Run("show Windows/Companions/Window/Details"));
                world.Run("tap Windows/Companions/Window/Details/Buy", "wait 1.5");
                window = world.Run("show Windows/Companions");
                // Buying Freez with 8 crystals leaves 3, which fits a price of 5, and the bought
                // kind is chosen at once.
                Assert.Contains("Crystals \"3\"", window);
                Assert.Contains("WantIt [on]", window);
                Assert.True(CompanionManager.Singleton.IsCompanionUsed(CompanionBase.Tpe.Freez));

                world.Run("tap Windows/Companions/Window/List/Scroll/Content/IncMul", "wait 1");
                // Three crystals are too few for IncMul.
                Assert.Contains("Not enough crystals.", world.Run("tap Windows/Companions/Window/Details/Buy", "show Windows/Confirmation"));
                world.Run("tap Windows/Confirmation/OKOnly", "tap Windows/Companions/Window/List/Scroll/Content/Freez", "wait 1");
                // Turning WantIt off makes Freez no longer chosen but leaves it unlocked, as the
                // restart below confirms.
                Assert.Contains("WantIt [off]", world.Run("tap Windows/Companions/Window/Details/Owned/WantIt", "show Windows/Companions/Window/Details"));
                // A card tapped while the list still scrolls to another is where it stops.
                world.Run("tap Windows/Companions/Window/List/Scroll/Content/Unfreez", "tap Windows/Companions/Window/List/Scroll/Content/IncMul", "wait 1");
                Assert.Contains("Raises the combo multiplier", world.Run("show Windows/Companions/Window/Details"));
                world.NoErrors();

                // After the restart, the crystal count, the unlock and the unchosen state read
                // back as they were left, so they persist.
                world.Restart("MenuScene");
                Assert.Equal(3, CompanionManager.Singleton.NumCrystals);
                Assert.True(CompanionManager.Singleton.IsCompanionUnlocked(CompanionBase.Tpe.Freez));
                Assert.False(CompanionManager.Singleton.IsCompanionUsed(CompanionBase.Tpe.Freez));
                Assert.False(CompanionManager.Singleton.IsCompanionUnlocked(CompanionBase.Tpe.IncMul));
            }
        }
        finally
        {
            server.Stop();
            TimeManagerTD.ServerAddress = null;
        }
    }
}
