/*
 * Runs contest flows in the menu against a game server. The constructor starts the server with
 * World.StartServer and keeps TimeManagerTD.ServerAddress. xUnit builds a new instance for each
 * test and calls Dispose afterwards, which stops the server and clears the address. Ask sends
 * requests as another player straight over HTTP, while the World drives this player's UI. The
 * tests cover choosing a name, the contests list and score sending, the paged leaderboard and
 * prize layout, and collecting a finished contest's prize only once.
 */
using System;
using System.Net.Http;
using Xunit;

/// <summary>Contests against the game server stand-in, started here on a free port.</summary>
public class ContestTests : IDisposable
{
    const string c_menu = "MenuScene";
    /// <summary>
    /// The path of the first contest row; adding "[1]" after it picks the second row.
    /// </summary>
    const string c_row = "ContestWindows/Main/List/Content/ContestRow(Clone)";

    readonly GameServer m_server;
    readonly string m_address;

    public ContestTests()
    {
        m_server = World.StartServer();
        // Ask puts this address in front of every request.
        m_address = TimeManagerTD.ServerAddress;
    }

    public void Dispose()
    {
        m_server.Stop();
        TimeManagerTD.ServerAddress = null;
    }

    /// <summary>Another player's request, straight to the server.</summary>
    string Ask(string request)
    {
        // This blocks on Result, so a failed request surfaces as an AggregateException, which one
        // test expects.
        using (HttpClient client = new HttpClient())
            return client.GetStringAsync(m_address + request).Result;
    }

    /// <summary>The menu with the news read and a named player at the contests list.</summary>
    static void OpenContests(World world, bool named)
    {
        // Closes the news window, then opens contests. When named is false, the choose-name window
        // appears and a name is entered.
        world.Run("wait 2", "tap Windows/ClientMessage/Panel/Close", "tap Screens/FreePlay/Bar/Contests", "wait 1");
        if (!named)
            world.Run("type ContestWindows/ChooseName/Name Bunny", "tap ContestWindows/ChooseName/OK", "wait 1");
    }

    [Fact]
    public void ANameIsCheckedAndTakenOnceTheServerAgreesAndTheNewsShowsOnceADay()
    {
        using (World world = new World(c_menu))
        {
            world.Run("wait 2");
            Assert.Contains("The Spring Cup is on", world.Run("show Windows/ClientMessage"));
            world.Run("tap Windows/ClientMessage/Panel/Close", "tap Screens/FreePlay/Bar/Contests", "wait 1");

            world.Run("type ContestWindows/ChooseName/Name Bob", "tap ContestWindows/ChooseName/OK");
            // The first two name errors appear without waiting.
            Assert.Contains("The name is too short.", world.Run("show ContestWindows/ChooseName/Error"));
            world.Run("type ContestWindows/ChooseName/Name Bob.by", "tap ContestWindows/ChooseName/OK");
            Assert.Contains("can't contain any of", world.Run("show ContestWindows/ChooseName/Error"));
            world.Run("type ContestWindows/ChooseName/Name hopper", "tap ContestWindows/ChooseName/OK", "wait 0.5");
            // The taken-name error appears only after a 0.5 s wait for the server's reply.
            Assert.Contains("Someone else has this name already.", world.Run("show ContestWindows/ChooseName/Error"));

            world.Run("tap ContestWindows/ChooseName/NextAvatar", "type ContestWindows/ChooseName/Name Bunny", "tap ContestWindows/ChooseName/OK", "wait 1");
            // The accepted name is stored with a "#1" suffix.
            Assert.Equal("Bunny#1", ServerDataCacher.Singleton.UserName);
            Assert.Contains("Contests", world.Run("show ContestWindows/Main/Header"));

            // The server keeps it: another player may not show it.
            Assert.Throws<AggregateException>(() => Ask("name?user=other&name=BUNNY%230"));

            // After a restart the news is not shown again and the name is kept, so contests open
            // straight to the main list.
            world.Restart(c_menu);
            world.Run("wait 2");
            Assert.DoesNotContain("Spring Cup", world.Run("show Windows/ClientMessage"));
            world.Run("tap Screens/FreePlay/Bar/Contests", "wait 1");
            Assert.Contains("Contests", world.Run("show ContestWindows/Main/Header"));
            world.NoErrors();
        }
    }

    [Fact]
    public void TheListShowsTheServersContestsAndAnEnteredContestSendsABetterScoreOnly()
    {
        using (World world = new World(c_menu))
        {
            OpenContests(world, named: false);
            string list = world.Run("show ContestWindows/Main/List");
            Assert.Contains("Name \"Sprint\"", list);
            // Sprint ends in about two minutes and the Spring Cup in about 143 hours; the first
            // row's score starts at 0.
            Assert.Contains("Time \"0h 02m", list);
            Assert.Contains("Name \"Spring Cup\"", list);
            Assert.Contains("Time \"143h", list);
            Assert.Contains("image=<picture 256x256>", list);
            Assert.Contains("Score \"0 pts\"", list);

            world.Run("tap " + c_row + "/Play", "wait 3");
            Assert.Equal("GameScene", UnityEngine.StandIn.Player.ActiveSceneName);
            string me = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            // Play loads GameScene. The server's tab-separated line for this device then holds
            // contest 2000, the best score, and a third field that is 1 here and 2 after a second
            // attempt.
            Assert.Equal("2000\t0\t1", Ask("scores?user=" + me));
            string[] colours = { "Red", "Blue", "Yellow", "Green" };
            // Taps colours until the level finishes, with at most 14 taps.
            for (int i = 0; i < 14 && !TDLevelManager.m_Singleton.LevelFinished; i++)
                world.Run("tap Board/GameBoard/" + colours[i % 4] + "(Clone)", "wait 4");
            world.Run("wait 4");
            int score = GameModeManager.Singleton.CurrGameMode.TotalScore;
            Assert.Contains("Your best score counts in the contest.", world.Run("show Windows/Result"));
            Assert.Equal("2000\t" + score + "\t1", Ask("scores?user=" + me));

            // A lower score is not sent; a higher one is, and the server keeps the best. Sent
            // while an attempt is under way, each answers its own caller.
            bool answered = false, entered = false;
            // A score below the best still answers the listener at once, so answered is true
            // without any wait.
            ServerDataCacher.Singleton.ScoresDataHandler.UpdateContestScore(2000, score - 1, new Listener(() => answered = true));
            Assert.True(answered);
            answered = false;
            ServerDataCacher.Singleton.ScoresDataHandler.OnNewContestAttempt(2000, new Listener(() => entered = true));
            ServerDataCacher.Singleton.ScoresDataHandler.UpdateContestScore(2000, score + 5, new Listener(() => answered = true));
            world.Run("wait 0.5");
            // An attempt and a higher score are sent back to back, and after 0.5 s both listeners
            // have answered.
            Assert.True(entered && answered);
            Assert.Equal("2000\t" + (score + 5) + "\t2", Ask("scores?user=" + me));
            // Sending a score of 1 returns the kept best, score + 5.
            Assert.Equal((score + 5).ToString(), Ask("score?user=" + me + "&contest=2000&score=1"));

            world.Run("tap Windows/Result/Continue", "wait 0.1");
            world.Run("tap Screens/FreePlay/Bar/Contests", "wait 1");
            // The reopened list shows the new best in the first row.
            Assert.Contains("Score \"" + (score + 5) + " pts\"", world.Run("show " + c_row));
            world.NoErrors();
        }
    }

    [Fact]
    public void TheLeaderboardPagesThroughTheServersPagesAndThePrizesShowTheirPlaces()
    {
        // Twenty-five other players get names, attempts and scores from 1000 to 1024, so Player24
        // is first.
        for (int i = 0; i < 25; i++)
            Ask("name?user=p" + i + "&name=Player" + i + "%230");
        for (int i = 0; i < 25; i++)
            Ask("attempt?user=p" + i + "&contest=2000&register=1");
        for (int i = 0; i < 25; i++)
            Ask("score?user=p" + i + "&contest=2000&score=" + (1000 + i));
        using (World world = new World(c_menu))
        {
            OpenContests(world, named: false);
            world.Run("tap " + c_row + "/Leaderboard", "wait 1");
            string page = world.Run("show ContestWindows/Leaderboard");
            Assert.Contains("Pages \"Page 1/6\"", page);
            Assert.Contains("Place \"1\"", page);
            Assert.Contains("Name \"Player24\"", page);

            // The fourth page of six is the second page of 18 the server gives.
            world.Run("tap ContestWindows/Leaderboard/Next", "tap ContestWindows/Leaderboard/Next", "tap ContestWindows/Leaderboard/Next", "wait 2");
            page = world.Run("show ContestWindows/Leaderboard/R1");
            // Players 24 down to 6 fill places 1 to 19, so place 19 is Player6 with 1006.
            Assert.Contains("Place \"19\"", page);
            Assert.Contains("Name \"Player6\"", page);
            Assert.Contains("Score \"1006\"", page);
            Assert.Contains("Page 4/6", world.Run("show ContestWindows/Leaderboard/Pages"));

            world.Run("tap ContestWindows/Leaderboard/Close", "tap " + c_row + "/Prizes");
            string prizes = world.Run("show ContestWindows/Prizes");
            // The first contest has a place-1 prize and a places-2-to-5 prize, and no third.
            Assert.Contains("Places \"1\"", prizes);
            Assert.Contains("Places \"2 - 5\"", prizes);
            Assert.DoesNotContain("P3", prizes);
            // Two prizes centred, then the Spring Cup's three, opened over them.
            Assert.Equal(-50f, UnityEngine.StandIn.Player.FindPath("ContestWindows/Prizes/List/P1", false).localPosition.x);
            world.Run("tap " + c_row + "[1]/Prizes");
            Assert.Equal(-100f, UnityEngine.StandIn.Player.FindPath("ContestWindows/Prizes/List/P1", false).localPosition.x);
            world.NoErrors();
        }
    }

    [Fact]
    public void AFinishedContestsPrizeIsCollectedOnce()
    {
        using (World world = new World(c_menu))
        {
            OpenContests(world, named: false);
            world.Run("tap " + c_row + "/Play", "wait 3");
            // Ends the level directly with 500 points instead of playing it.
            TDLevelManager.m_Singleton.OnLevelFinished(500, true);
            world.Run("wait 3", "tap Windows/Result/Continue", "wait 0.1");
            Assert.Equal(1, PlayerAnalyticsManager.Singleton.GetNumFinishedContestAttempts());

            // The server's clock moves four minutes ahead, so the roughly two-minute Sprint has
            // ended by the restart.
            m_server.Now = () => DateTime.UtcNow.AddMinutes(4);
            world.Restart(c_menu);
            world.Run("wait 2", "tap Screens/FreePlay/Bar/Rewards", "wait 1");
            Assert.Contains("For taking part in a contest", world.Run("show ContestWindows/Rewards"));
            // The first Collect is for taking part; the screen then shows the placing prize.
            world.Run("tap ContestWindows/Rewards/Collect", "wait 1");
            string prize = world.Run("show ContestWindows/Rewards");
            Assert.Contains("Contest \"Sprint\"", prize);
            Assert.Contains("Place \"Place 2 with 500 pts\"", prize);
            Assert.Contains("Prize \"A place on the podium\"", prize);
            // The second prize of round 0 of contest 2 gives two lesser powerups.
            int powerup = PowerupsManager.Singleton.GetLesserPowerupIdxForContesName(1, 2000);
            int before = PowerupsManager.Singleton.GetPowerupAmount(powerup);
            world.Run("tap ContestWindows/Rewards/Collect", "wait 1");
            // Collecting the placing prize adds two of that powerup.
            Assert.Equal(before + 2, PowerupsManager.Singleton.GetPowerupAmount(powerup));
            Assert.Contains("Amount \"x2\"", world.Run("show ContestWindows/PowerupRecieved"));
            Assert.Contains("No rewards yet", world.Run("show ContestWindows/Rewards"));
            // Both count for the map's collect-reward barrier.
            Assert.Equal(2, PlayerAnalyticsManager.Singleton.GetNumRewardsCollected());

            // After another restart nothing is offered again, so the prize is collected only once.
            world.Restart(c_menu);
            world.Run("wait 2", "tap Screens/FreePlay/Bar/Rewards", "wait 1");
            Assert.Contains("No rewards yet", world.Run("show ContestWindows/Rewards"));
            world.NoErrors();
        }
    }

    /// <summary>
    /// Runs the given action only on success. Failure and contest end do nothing, so a test's flag
    /// stays false in those cases.
    /// </summary>
    class Listener : ServerDataCacherCurrentScoresHandler.RequestListner
    {
        readonly Action m_done;
        public Listener(Action done) { m_done = done; }
        public void OnRequestSuccessful() { m_done(); }
        public void OnRequestFailed() { }
        public void OnContestEnded() { }
    }
}
