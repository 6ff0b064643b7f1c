/*
 * Checks that TimeManagerTD stays unsynced while nothing answers at its address and syncs within a
 * few seconds once a server starts on a free port. The synced time then stays within five seconds
 * of UTC, stands still while paused, and advances by the waited time after resuming.
 */
using System;
using Xunit;

public class ClockTests
{
    [Fact]
    public void ClockSyncsFromTheServerOnceItAnswersAndStandsStillWhilePaused()
    {
        int port = World.FreePort();
        TimeManagerTD.ServerAddress = "http://127.0.0.1:" + port + "/";
        GameServer server = new GameServer();
        using (World world = new World(Program.c_firstScene))
        {
            TimeManagerTD clock = TimeManagerTD.Singleton;
            world.Run("wait 1");
            Assert.False(clock.IsTimeSyncedWithServer);

            // The server starts only after the first wait, so the first check sees no answer.
            server.Start(port);
            try
            {
                world.Run("wait 3");
                Assert.True(clock.IsTimeSyncedWithServer);
                Assert.InRange((clock.GetCurrDateTime() - DateTime.UtcNow).TotalSeconds, -5, 5);

                clock.PauseGame();
                DateTime paused = clock.GetCurrDateTime();
                world.Run("wait 2");
                Assert.True(clock.IsGamePaused());
                Assert.Equal(paused, clock.GetCurrDateTime());

                clock.ResumeGame();
                world.Run("wait 2");
                Assert.Equal(2.0, (clock.GetCurrDateTime() - paused).TotalSeconds, 1);
                world.NoErrors();
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
