/*
 * Starts a world on the first scene and checks that its camera shows without errors.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsTheFirstSceneAndShowsIt()
    {
        using (World world = new World(Program.c_firstScene))
        {
            Assert.Contains("Main Camera", world.Run("show"));
            world.NoErrors();
        }
    }
}
