using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>Board levels: playing, modes, the end of a level, the tutorial, the drag board, energy.</summary>
public class BoardTests
{
    static GameModeBase Mode { get { return GameModeManager.Singleton.CurrGameMode; } }

    /// <summary>Starts a level as the map or a tower floor does and waits for the mode window to go.</summary>
    static void StartLevel(World world, InformationExchanger.ContestTypes tpe, int level)
    {
        UnityEngine.Random.seed = 0;
        InformationExchanger.Singleton.LoadGameScene(1, tpe, level, 0);
        world.Run("wait 3");
    }

    /// <summary>A finger on the ball in that cell, then time for the board to settle.</summary>
    static void TapCell(World world, int x, int z, float wait = 3f)
    {
        Vector3 pos = Camera.main.WorldToScreenPoint(GameBoard.Singleton.OrderedBalls[x, z].transform.position);
        Touchscreen.Release(Touchscreen.Press(new Vector2(pos.x, pos.y)));
        world.Run("wait " + wait);
    }

    [Fact]
    public void ALevelFromTheTowerPlaysByTapsEndsSavesItsResultAndGoesBack()
    {
        using (World world = new World(Program.c_firstScene))
        {
            UnityEngine.Random.seed = 0;
            InformationExchanger.Singleton.LoadGameScene(1, InformationExchanger.ContestTypes.FreePlay, 0, 0);
            world.Run("wait 1.5");
            Assert.Contains("Every colour gives points.", world.Run("show Windows/ModeDescWindow"));
            world.Run("wait 1.5");

            // The first red is the corner of a group of five: 50 points and a 20 bonus.
            world.Run("tap Board/GameBoard/Red(Clone)", "wait 4");
            Assert.Contains("Moves \"4\"", world.Run("show HUD/Moves"));
            Assert.Contains("Points \"70\"", world.Run("show HUD/Total"));

            string[] colours = { "Blue", "Yellow", "Green", "Red" };
            for (int i = 0; i < 12 && !TDLevelManager.m_Singleton.LevelFinished; i++)
                world.Run("tap Board/GameBoard/" + colours[i % 4] + "(Clone)", "wait 4");
            world.Run("wait 4");
            if (world.Run("show Windows").Contains("SecondChance"))
                world.Run("tap Windows/SecondChance/GiveUp");

            CampaignLvl lvl = CampaignManager.Singleton.GetLevel(0);
            int score = Mode.TotalScore;
            bool won = score >= lvl.StarScores[0];
            string result = world.Run("show Windows/Result");
            Assert.Contains(won ? "Level complete!" : "Out of moves", result);
            Assert.Contains("Score \"" + score + "\"", result);
            Assert.Equal(score, HUDTotalScoreCounter.Singleton.DisplayedScore);
            int stars = TDLevelManager.m_Singleton.AchievedStars;
            Assert.Equal(won ? lvl.GetStarsForScore(score) : 0, stars);

            world.Run("tap Windows/Result/Continue", "wait 0.1");
            Assert.Equal(Program.c_firstScene, Player.ActiveSceneName);
            world.NoErrors();

            world.Restart(Program.c_firstScene);
            lvl = CampaignManager.Singleton.GetLevel(0);
            Assert.True(lvl.WasEverPlayed);
            Assert.Equal(won, lvl.IsWon);
            Assert.Equal(won, CampaignManager.Singleton.GetLevel(1).CanBePlayed);
            Assert.Equal(stars, lvl.AchievedStars);
        }
    }
}
