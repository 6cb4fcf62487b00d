/*
 * Drives the start scene through GameTest's scene, SQL and input helpers. A first start copies the
 * database, shows default settings and hides Continue, and the UI culture picks the language.
 * NewData needs a chosen country before it builds anything. A new game fills Map and Country and
 * opens the main scene on the player's capital. Continue reloads the saved database.
 */
using System.Globalization;
using System.Linq;
using System.IO;
using System.Threading;
using I2.Loc;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartCopiesTheDataAndShowsTheSettings()
    {
        IniStart start = Scenes.Get<IniStart>();
        Assert.True(File.Exists(folder + "/Data2.db"));
        Assert.Equal(new[] { "Off", "On" }, new[] { start.dropdown_gameHelp.captionText.text, start.dropdown_gameMusic.captionText.text });
        Assert.True(start.BGM.isPlaying);
        Assert.False(start.goBtn_continuance.activeSelf);
        Assert.False(start.ui_ADBuyedPermanent1.activeSelf);

        // The UI culture is changed only around this one start and restored at once, so the rest
        // of the run keeps the culture it had. The French start uses a separate folder.
        CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
        Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
        Scenes.Start(folder + "/fr");
        Thread.CurrentThread.CurrentUICulture = culture;
        Assert.Equal(3, Scenes.Get<IniStart>().dropdown_language.value);
        Assert.Equal("French", LocalizationManager.CurrentLanguage);

        // Continue stays hidden on a bare first start and appears only once a game exists in the
        // same folder.
        Scenes.Start(folder);
        NewGame();
        Scenes.Start(folder);
        Assert.True(Scenes.Get<IniStart>().goBtn_continuance.activeSelf);
    }

    [Fact]
    public void NewDataWithoutACountryDoesNothing()
    {
        // Pressing NewData with no country chosen keeps the start scene open, leaves GameVersion
        // unset and writes no Country rows.
        Run("press IniStart.NewGame", "press IniStart.NewData");
        Assert.NotNull(Scenes.Get<IniStart>());
        Assert.Equal(0, PlayerPrefs.GetInt("GameVersion", 0));
        Assert.Equal(0, Long("SELECT count(*) FROM Country"));
    }

    [Fact]
    public void NewGameDrawsTheWorldAndOpensMain()
    {
        NewGame();
        int player = PlayerPrefs.GetInt("PlayerCountryID", 0);
        Assert.Equal("Australia", Sql("SELECT CountryN0 FROM Country WHERE CountryID=" + player));
        Assert.NotEqual(0, Long("SELECT count(*) FROM Map WHERE CountryID=" + player));
        // Every country must own at least one Map row after world generation.
        Assert.Equal(0, Long("SELECT count(*) FROM Country c WHERE NOT EXISTS (SELECT 1 FROM Map m WHERE m.CountryID=c.CountryID)"));
        // Countries with ids below 15 begin outside any alliance.
        Assert.Equal(0, Long("SELECT count(*) FROM Country WHERE CountryID<15 AND Alliance!=0"));
        Assert.Equal("2050-01-01", Sql("SELECT Date FROM System"));
        Assert.NotNull(Scenes.Get<GOR>());
    }

    [Fact]
    public void ContinueOpensTheSavedGame()
    {
        NewGame();
        // Money is edited directly in the database after the game is made, so 4321 on screen
        // proves Continue read the saved file.
        Sql("UPDATE Country SET Money=4321 WHERE CountryID=" + PlayerPrefs.GetInt("PlayerCountryID", 0));
        Scenes.Start(folder);
        Run("press SYS.LoadMain");
        Assert.Equal("4321", Scenes.Get<GOR>().text_playerMoney.text);
    }

    [Fact]
    public void MainStartsOnTheCapital()
    {
        NewGame();
        GOR gor = Scenes.Get<GOR>();
        int player = gor.iPlayerCountryID;
        // The capital is the player's Map row with Capital=1.
        long capital = Long("SELECT CityID FROM Map WHERE Capital=1 AND CountryID=" + player);
        Assert.Equal("2050 - 01", gor.text_playerDate.text);
        Assert.Equal(Sql("SELECT Money FROM Country WHERE CountryID=" + player).ToString(), gor.text_playerMoney.text);
        Assert.Equal("img_allFlag[" + player + "]", gor.img_playerFlag.sprite.name);
        Assert.Equal("x3", gor.MAP.textScale.text);
        // The id is matched with a slash before it and a colon after it, so capital 12 cannot
        // match a line for city 120. Only lines under MAP/ count.
        string icon = Shown("/" + capital).Split('\n').First(l => l.StartsWith("MAP/") && l.Contains("/" + capital + ":"));
        Assert.Contains("img_allFlag[" + player + "]", icon);
        Assert.Contains("\"" + Sql("SELECT CityName0 FROM Map WHERE CityID=" + capital) + "\"", icon);
        // The main scene opens with the capital's icon drawn at (960, 540) and a zoom label of x3.
        Assert.Contains("at (960.0, 540.0)", icon);
    }
}
