/*
 * Checks that values written through the save manager outlive a world restart, and that a backup
 * file is kept. The test writes ints, a string, a float and no-profile values, then overwrites one
 * key and deletes another. It resaves, restarts and reads everything back. Next it changes a
 * value, resaves again and removes save.bin. The restart that follows must then read the value the
 * second Resave replaced.
 */
using System.IO;
using Xunit;

public class SaveTests
{
    [Fact]
    public void SaveSurvivesARestartAndKeepsThePreviousFileAsBackup()
    {
        using (World world = new World(Program.c_firstScene))
        {
            GameSaveManager save = GameSaveManager.Singleton;
            // A null key returns the default passed in, here 3.
            Assert.Equal(3, save.GetInt(null, 3));
            save.SetInt("floors", 2);
            save.SetString("name", "Bob");
            save.SetFloat("pos", 1.5f);
            save.SetIntNoProf("music_on", 0);
            save.SetIntNoProfToSave(GameSaveManager.ESavedIntsTypesNoProf.LastParticipationRewardTime, 120000);
            // This overwrites the earlier 2, so the read after the restart expects 3.
            save.SetInt("floors", 3);
            save.SetInt("gone", 1);
            // After the delete, the key reads back as the caller's default of -1, as if it had
            // never been set.
            save.DeleteKey("gone");
            // Everything is written to disk here, so the restart below reads these values back
            // from the file.
            save.Resave();

            world.Restart(Program.c_firstScene);
            save = GameSaveManager.Singleton;
            Assert.Equal(3, save.GetInt("floors"));
            Assert.Equal("Bob", save.GetString("name", ""));
            Assert.Equal(1.5f, save.GetFloat("pos", 0f));
            Assert.Equal(0, save.GetIntNoProf("music_on", 1));
            Assert.Equal(120000, save.GetIntNoProfToSave(GameSaveManager.ESavedIntsTypesNoProf.LastParticipationRewardTime));
            Assert.Equal(-1, save.GetInt("gone", -1));

            // The file a Resave replaces stays as save.bak; a start without save.bin reads it.
            save.SetInt("floors", 4);
            save.Resave();
            File.Delete(Path.Combine(world.SaveDir, "save.bin"));
            world.Restart(Program.c_firstScene);
            // The expected value is 3, not 4: with save.bin gone, the start reads the file that
            // this Resave replaced.
            Assert.Equal(3, GameSaveManager.Singleton.GetInt("floors"));
            world.NoErrors();
        }
    }
}
