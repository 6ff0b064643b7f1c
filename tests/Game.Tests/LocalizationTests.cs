/*
 * Looks up texts in the localization table inside a fresh World and fills in a parameter, once by
 * a named placeholder and once by index.
 */
using Xunit;

public class LocalizationTests
{
    [Fact]
    public void TextsComeFromTheTableWithTheirParameters()
    {
        using (World world = new World())
        {
            LocalizationSystem loc = LocalizationSystem.m_Singleton;
            Assert.Equal("Gather 3 stars to pass", loc.AddParamToText(loc.GetLocalizedString("gather_stars_oder"), "%num", "3"));
            Assert.Equal("The name can't contain any of #/", loc.AddParamToText(loc.GetLocalizedString("NameBadCharacter_id"), 0, "#/"));
            // An unknown id comes back as the id itself, while the existence check reports false
            // for it.
            Assert.Equal("no_such_id", loc.GetLocalizedString("no_such_id"));
            string str;
            Assert.False(loc.GetLocalizedStringIfExists("no_such_id", out str));
            world.NoErrors();
        }
    }
}
