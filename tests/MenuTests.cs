/*
 * Checks the start scene's settings, links and purchases, mostly through presses on IniStart and
 * IAPConfig. Settings are read back from PlayerPrefs and from the Main scene after NewGame.
 * Purchase tests either go through the store, where every buy fails, or call IAPConfig's paid
 * handlers directly and restart the scenes to see what they unlocked.
 */
using System.Linq;
using I2.Loc;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void SettingsAreSavedAndApplied()
    {
        IniStart start = Scenes.Get<IniStart>();
        Run("set IniStart.dropdown_gameMusic 0", "press IniStart.GameMusicSwitch");
        Assert.False(start.BGM.isPlaying);
        Run("set IniStart.dropdown_gameMusic 1", "press IniStart.GameMusicSwitch", "set IniStart.dropdown_gameHelp 1", "press IniStart.GameHelpSwitch");
        Assert.True(start.BGM.isPlaying);
        Run("set IniStart.dropdown_language 1");
        // Choosing a language switches the localisation at once; LanguageSwitch is what stores the
        // choice in PlayerPrefs.
        Assert.Equal("Chinese (Simplified)", LocalizationManager.CurrentLanguage);
        Run("press IniStart.LanguageSwitch");
        Assert.Equal(1, PlayerPrefs.GetInt("Language", 0));
        Assert.Equal(13, start.dropdown_language.options.Count);

        NewGame();
        GOR gor = Scenes.Get<GOR>();
        // With language 1 chosen, the country caption and the capital's map label come from the
        // columns ending in 1.
        Assert.Equal(start.dropdown_country.captionText.text, Sql("SELECT CountryN1 FROM Country WHERE CountryID=" + gor.iPlayerCountryID));
        Assert.Contains("\"" + Sql("SELECT CityName1 FROM Map WHERE Capital=1 AND CountryID=" + gor.iPlayerCountryID) + "\"", Shown("MAP/"));
        Assert.All(gor.btnHelpPoint, b => Assert.True(b.activeSelf));
        Assert.True(gor.BGM.isPlaying);
        Run("press GUIHelpPoint.ShowHelpPointMsg HelpDate");
        Assert.Equal("日期：每回合为一个月。", gor.text_msg.text);
    }

    [Fact]
    public void LinksAreOpened()
    {
        Run("press IniStart.BtnURLOpen", "press IniStart.BtnURLMoreGame 0", "press IniStart.BtnURLMoreGame 2");
        // Each link press writes one OpenURL line to output, in the order of the presses.
        Assert.Equal(new[] { "OpenURL https://twitter.example/GameStudio2080", "OpenURL https://play.google.com/store/apps/details?id=com.example.ww",
            "OpenURL https://play.google.com/store/apps/details?id=com.example.gps" }, output.ToString().Trim().Split('\n').Select(l => l.Trim()));
    }

    [Fact]
    public void PurchasesComeBackUnpaid()
    {
        IAPConfig iap = Scenes.Get<IAPConfig>();
        foreach (string product in new[] { "v1.0 Series Close AD Permanent", "Close AD A Week", "Conch International Union" })
        {
            // Cleared first, so a message left from an earlier buy cannot pass the check.
            iap.text_BuyError.text = null;
            Run("buy " + product);
            Assert.Equal("Purchase failure", iap.text_BuyError.text);
        }
        Player.Run("press IAPConfig.CloseADPermanent");
        // Pressing the button leaves ADStatus at 0 and every bought panel hidden.
        Assert.Equal(0, PlayerPrefs.GetInt("ADStatus", 0));
        Assert.False(iap.ui_ADBuyedPermanent1.activeSelf || iap.ui_ADBuyedWeek.activeSelf || iap.ui_ConchStatus.activeSelf);
    }

    [Fact]
    public void PaidHandlersUnlockTheirPanels()
    {
        Scenes.Get<IAPConfig>().CloseADAWeek();
        Scenes.Start(folder);
        Assert.True(Scenes.Get<IniStart>().ui_ADBuyedWeek.activeSelf);
        // Moving the week's purchase time 8 days into the past makes it lapse on the next start:
        // the panel hides and ADStatus drops back to 0.
        PlayerPrefs.SetString("ADBuyeDateTime", System.DateTime.Now.AddDays(-8).ToString());
        Scenes.Start(folder);
        Assert.False(Scenes.Get<IniStart>().ui_ADBuyedWeek.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("ADStatus", 0));

        Scenes.Get<IAPConfig>().CloseADPermanent();
        Scenes.Get<IAPConfig>().ConchUnion();
        Scenes.Start(folder);
        Assert.True(Scenes.Get<IniStart>().ui_ADBuyedPermanent1.activeSelf);
        Assert.True(Scenes.Get<IniStart>().ui_ConchStatus.activeSelf);
        Run("press IniStart.NewGame");
        // The union bought this way is offered as a country on the start screen.
        Assert.Contains("Conch International Union", Scenes.Get<IniStart>().dropdown_country.options.Select(o => o.text));
    }
}
