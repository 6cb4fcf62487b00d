/*
 * Checks the Main scene's panels: tax policy, armament upgrades, alliances, colonies, rankings,
 * the global map, help text, the menu buttons and the city editor. The constructor sets fixed tax
 * shares of 10, 10, 20 and 20, money of 20000 and no alliance, then loads Main so every test
 * starts from those rows. Reload fetches GOR again after each load. ShapesTests, at the end,
 * checks the polygon button on its own, with no game started.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Main scene's panels, playing Austria (ID 15).</summary>
public class PanelTests : GameTest
{
    GOR gor;

    public PanelTests()
    {
        NewGame(4);
        Sql("UPDATE Country SET LGDP=10,AGDP=10,IGDP=20,BGDP=20,Money=20000,ALevel=1,SLevel=0,Alliance=0 WHERE CountryID=15");
        Reload();
    }

    void Reload()
    {
        Run("press SYS.LoadMain");
        gor = Scenes.Get<GOR>();
    }

    string Message => gor.text_msg.text;

    [Fact]
    public void PolicySharesAreKeptWithinTheTax()
    {
        GUIPolicy policy = gor.GUIPolicy;
        Run("press GUIPolicy.MenuSwitch 2");
        Assert.Equal("Industry policy", policy.text_policyTitle.text);
        Assert.True(policy.toggle_playerRatio[2].isOn);
        // The industry page selects toggle 2 for the 20% share, so each toggle stands for 10%.
        Assert.Equal(Sql("SELECT CityName0 FROM Map WHERE CountryID=15 ORDER BY Industry DESC LIMIT 1") + " : 0", policy.text_topCity[0].text);
        Run("set GUIPolicy.toggle_playerRatio[4] on", "press GUIPolicy.GDPToggleSelect 4");
        Assert.Equal(40, Long("SELECT IGDP FROM Country WHERE CountryID=15"));
        // Raising industry to 40 leaves 100-10-10-40-20, that is 20% of tax free.
        Assert.Equal(new[] { "20%", "+3" }, new[] { policy.text_playerRemainRatio.text, policy.text_playerIndustryAdd.text });
        Run("press GUIPolicy.MenuSwitch 0", "set GUIPolicy.toggle_playerRatio[4] on", "press GUIPolicy.GDPToggleSelect 4");
        // Livelihood at 40 would need 30 more when only 20 are free, so the change is refused:
        // LGDP stays 10 and its toggle, 1, is selected again.
        Assert.Equal("Only 20% of tax is left: lower another share first.", Message);
        Assert.Equal(10, Long("SELECT LGDP FROM Country WHERE CountryID=15"));
        Assert.Equal(new[] { false, true, false, false, false }, policy.toggle_playerRatio.Select(t => t.isOn));
        Sql("UPDATE Map SET Business=50,Recruit=0 WHERE CountryID=15");
        Run("press GUIPolicy.IniCount");
        // With every city at business 50 and none recruiting, the income is cities*50*20*0.2; 10
        // cities, for example, give +2000.
        Assert.Equal("+" + Long("SELECT count(*) FROM Map WHERE CountryID=15") * 50 * 20 * 0.2, policy.text_playerIncome.text);
    }

    [Fact]
    public void ArmamentUpgradesWhenPaidFor()
    {
        GUIArmament armament = Scenes.Get<GUIArmament>();
        Run("press GUIArmament.MenuSwitch 4");
        // Menu 4 is the submarine line, at SLevel 0, so nothing is active yet.
        Assert.Equal(new[] { "None", "Coastal Submarine", "6000" }, new[] { armament.text_activeTypeName.text, armament.text_upgradeTypeName.text, armament.text_upgradePrice.text });
        Run("press GUIArmament.MenuSwitch 0", "press GUIArmament.ArmamentUpgrade");
        Assert.Equal("The upgrade costs 6000. Buy it?", gor.text_msgSelect.text);
        Run("press GUIMsgSelect.ButtonTrue");
        Assert.Equal("Upgrade complete.", Message);
        // The confirmed upgrade takes 6000 from the 20000 and raises ALevel from 1 to 2.
        Assert.Equal("14000|2", Sql("SELECT Money||'|'||ALevel FROM Country WHERE CountryID=15"));
        Assert.Equal(new[] { "Infantry", "Mechanized Infantry", "14000" }, new[] { armament.text_activeTypeName.text, armament.text_upgradeTypeName.text, gor.text_playerMoney.text });
        Run("press GUIArmament.ArmamentUpgrade");
        // The next level costs more than the 14000 that is left.
        Assert.Equal("Not enough money for this upgrade.", Message);
    }

    [Fact]
    public void AlliancesAreJoinedAndLeftForCredit()
    {
        GUIAlliance alliance = Scenes.Get<GUIAlliance>();
        Run("press GUIAlliance.ShowAlliance");
        Assert.Equal(Long("SELECT count(DISTINCT Alliance) FROM Country WHERE Alliance>0"), alliance.goAlliances.Count(g => g.activeSelf));
        Run("press GUIAlliance.ShowCAlliance");
        // The candidate alliances are always these three, in this order.
        Assert.Equal(new[] { "Pacific Union", "Northern League", "Free Trade Bloc" }, alliance.text_cAllianceName.Select(t => t.text));
        Run("press GUIAlliance.AllianceJoin 1", "press GUIMsgSelect.ButtonTrue");
        Assert.Equal("You joined the alliance.", Message);
        // Joining the candidate at index 1 puts the country in alliance 4 and writes 4 onto all
        // its cities.
        Assert.Equal("img_allianceFlag[4]", gor.img_playerAllianceFlag.sprite.name);
        Assert.Equal(0, Long("SELECT count(*) FROM Map WHERE CountryID=15 AND Alliance!=4"));
        Run("press GUIAlliance.AllianceJoin 0");
        Assert.Equal("You are already in an alliance.", Message);
        Run("press GUIAlliance.AllianceOut", "press GUIMsgSelect.ButtonTrue");
        Assert.Equal("You left the alliance.", Message);
        // Leaving an alliance costs credit and leaves 1.
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerCredit", 0));
        Assert.False(gor.img_playerAllianceFlag.gameObject.activeSelf);
        Run("press GUIAlliance.AllianceOut");
        Assert.Equal("You are in no alliance.", Message);
        PlayerPrefs.SetInt("PlayerCredit", 0);
        Run("press GUIAlliance.AllianceJoin 0");
        // With no credit, no alliance can be joined.
        Assert.Equal("No credit left: no alliance will take you.", Message);
        // Spreads the countries over alliances 1 to 8, yet iAlliance holds only 1 to 5.
        Sql("UPDATE Country SET Alliance=CountryID%8+1");
        Run("press GUIAlliance.ShowAlliance");
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, alliance.iAlliance);
    }

    [Fact]
    public void LostCountriesComeBackAsColonies()
    {
        long lost = Long("SELECT CountryID FROM Map_source WHERE CountryID NOT IN (15) LIMIT 1");
        // Removes a country and hands its cities to the player, so it shows as a lost country.
        Sql("DELETE FROM Country WHERE CountryID=" + lost + "; UPDATE Map SET CountryID=15 WHERE CountryID=" + lost);
        Run("press GUIAlliance.CountryList", "press GUIAlliance.CountryListSelect", "press GUIAlliance.ColoniesRenew");
        // Renewing with the blank entry selected does nothing.
        Assert.Equal(0, Long("SELECT count(*) FROM Country WHERE CountryID=" + lost));
        GUIAlliance alliance = Scenes.Get<GUIAlliance>();
        Assert.Equal(new[] { "", (string)Sql("SELECT CountryN0 FROM Country_source WHERE CountryID=" + lost) }, alliance.dropdown_country.options.Select(o => o.text));
        Run("set GUIAlliance.dropdown_country 1", "press GUIAlliance.CountryListSelect", "press GUIAlliance.ColoniesRenew");
        Assert.Equal("The country is restored as your colony.", Message);
        // The restored country gets back as many cities as the source table gives it, all of them
        // recruiting.
        Assert.Equal(Long("SELECT count(*) FROM Map_source WHERE CountryID=" + lost), Long("SELECT count(*) FROM Map WHERE Recruit=1 AND CountryID=" + lost));
        Assert.Single(alliance.dropdown_country.options);
    }

    [Fact]
    public void RankingPagesTenCountries()
    {
        GUIListItem list = Scenes.Get<GUIListItem>();
        // Rounds up to whole pages: 45 countries, for example, give (45+9)/10 = 5.
        long pages = (Long("SELECT count(*) FROM Country") + 9) / 10;
        Run("press GUIListItem.ReadListContent");
        Assert.Equal("1/" + pages, list.text_page.text);
        Assert.Equal(10, list.ui_goCountryList_main.transform.GetChildren().Count(c => c.gameObject.activeSelf));
        long top = Long("SELECT count(*) FROM Map GROUP BY CountryID ORDER BY count(*) DESC LIMIT 1");
        Assert.Equal(top.ToString(), list.ui_goCountryList_main.transform.GetChild(0).GetChild(11).GetComponent<Text>().text);
        // Pressing next as many times as there are pages stops on the last page.
        for (int i = 0; i < pages; i++) Run("press GUIListItem.PagaChange 2");
        Assert.Equal(pages + "/" + pages, list.text_page.text);
        Run("press GUIListItem.PagaChange 1");
        Assert.Equal(pages - 1 + "/" + pages, list.text_page.text);
    }

    [Fact]
    public void GlobalMapColoursRegionsByOwnerOrAlliance()
    {
        GUIGlobalMap global = Scenes.Get<GUIGlobalMap>();
        Sql("UPDATE Map SET CountryID=15 WHERE Domain=1; UPDATE Country SET Alliance=2 WHERE CountryID=15");
        // The regions are coloured over time, so the test waits a second before reading them.
        Run("press GUIGlobalMap.ShowGlobalDomain", "wait 1");
        Image region = global.goGlobalDomain.transform.GetChild(0).GetComponent<Image>();
        Assert.Equal("1", region.name);
        // By owner, region 1 takes the green of its owner's ColorG, scaled from 0 to 255 down to 0
        // to 1.
        Assert.Equal(Long("SELECT ColorG FROM Country WHERE CountryID=15") / 255f, region.color.g, 3);
        Assert.Equal("Surviving region ：" + Long("SELECT count(*) FROM Country"), global.text_countryTotal.text);
        Assert.Equal(Sql("SELECT CountryN0 FROM Country ORDER BY CityNum DESC LIMIT 1"), global.text_countryName[0].text);
        Run("press GUIGlobalMap.DomainTypeChange 1", "press GUIGlobalMap.ShowGlobalDomain", "wait 1");
        // By alliance, the region takes the colour of alliance 2 and the top name is the
        // alliance's.
        Assert.Equal(global.colorAlliance[2], region.color);
        Assert.Equal("Allied Powers", global.text_countryName[0].text);
        Sql("UPDATE Country SET Alliance=CountryID%8+1");
        Run("press GUIGlobalMap.ShowGlobalDomain", "wait 1");
        Assert.Equal("Free Trade Bloc", global.text_countryName[4].text);
    }

    [Fact]
    public void HelpPointsShowTheirText()
    {
        foreach (string[] help in new[] { new[] { "HelpDate", "The date: each turn is one month." }, new[] { "HelpIncome", "Your money. Cities without conscription pay tax each turn." },
            new[] { "HelpMap", "Drag to move the map, pinch or use the buttons to zoom." }, new[] { "HelpNoActArmy", "This button finds an army that has not acted yet." },
            new[] { "HelpMapSacle", "The map zoom, from x1 to x5." }, new[] { "Unknown", "The map zoom, from x1 to x5." } })
        {
            // An unknown key leaves the message as it was, so it still shows the zoom text from
            // the key before it.
            Run("press GUIHelpPoint.ShowHelpPointMsg " + help[0]);
            Assert.Equal(help[1], Message);
        }
        Assert.True(gor.ui_msg.activeSelf);
    }

    [Fact]
    public void MenuButtonsSwitchPanelsAndScenes()
    {
        SYS sys = gor.SYS;
        Run("press SYS.MainButtomMenuGroup ui_mainButtomMenuGroup[1]", "press SYS.MainButtomMenuChildGroup ui_mainButtomMenuChildGroup[2]", "press SYS.GSetTrue ui_msg");
        // Only the chosen group and child are shown, and GSetTrue shows the message.
        Assert.Equal(new[] { false, true, false, false, false, true, true }, sys.ui_mainButtomMenuGroup.Concat(sys.ui_mainButtomMenuChildGroup).Append(gor.ui_msg).Select(g => g.activeSelf));
        Run("press SYS.GSetActive ui_msg", "press SYS.GSetFalseALL MAP", "press SYS.GSetTrue goColFullScreen");
        Assert.False(gor.ui_msg.activeSelf || gor.MAP.go_mapUnit[0].activeSelf);
        // With this flag at 1 the message button shows the full-screen collider; BtnFullColActive
        // hides it again.
        sys.iMsgColActive = 1;
        Run("press SYS.MsgBtnFullColActive");
        Assert.True(gor.goColFullScreen.activeSelf);
        Run("press SYS.MsgBtnFullColActive", "press SYS.GSetTrue goColFullScreen", "press SYS.BtnFullColActive");
        Assert.False(gor.goColFullScreen.activeSelf);
        bool quit = false;
        Application.quitting += () => quit = true;
        Run("press SYS.LoadMenu");
        Assert.NotNull(Scenes.Get<IniStart>());
        Run("press SYS.Quit");
        Assert.True(quit);
    }

    [Fact]
    public void EditorAddsCitiesAndCountries()
    {
        // Runs under a culture that writes decimals with a comma, so the position typed into the
        // editor is checked under it.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Reload();
        Run("press SYS.GSetTrue EditGameCity", "dblclick 1000 600");
        EditGameCity editor = Scenes.Get<EditGameCity>();
        Assert.Equal(editor.mux + "," + editor.muy, editor.Bld_Pos.text);
        Assert.Contains("NewCity: ", Shown("NewCity"));
        long cities = Long("SELECT count(*) FROM Map_Source");
        Run("set EditGameCity.CityName0 Testville", "set EditGameCity.CityName1 Testville", "set EditGameCity.CityName2 Testville", "set EditGameCity.CountryID 15",
            "set EditGameCity.Livelihood 1", "set EditGameCity.Agriculture 2", "set EditGameCity.Industry 3", "set EditGameCity.Business 4", "set EditGameCity.Army 5",
            "set EditGameCity.Forces 6", "press EditGameCity.DataBuildAdd");
        // Without a Navy value the city is not added to either table.
        Assert.Equal(cities, Long("SELECT count(*) FROM Map_Source"));
        Run("set EditGameCity.Navy 7", "press EditGameCity.DataBuildAdd");
        // Once added, the city goes into both Map_Source and Map with the same position and army.
        Assert.Equal(Sql("SELECT x_axis||'|'||Army FROM Map_Source WHERE CityName0='Testville'"), Sql("SELECT x_axis||'|'||Army FROM Map WHERE CityName0='Testville'"));
        Assert.Equal(editor.mux, Float("SELECT x_axis FROM Map WHERE CityName0='Testville'"), 1);
        foreach (string field in new[] { "CountryName0", "CountryName1", "CountryName2", "Money", "LGDP", "AGDP", "IGDP", "BGDP", "ALevel", "FLevel", "NLevel" })
            Run("set EditGameCity." + field + " 1");
        Run("press EditGameCity.DataCountryAdd");
        // The new country is written with the status value the code gives it.
        Assert.Equal(1, Long("SELECT count(*) FROM Country_Source WHERE CountryN0='1' AND Status='正常'"));
    }

    [Fact]
    public void LandTapIsLogged()
    {
        // Cleared so that only what the tap writes is compared.
        output.GetStringBuilder().Clear();
        Run("click land " + Long("SELECT Domain FROM Map WHERE Capital=1 AND CountryID=15"));
        Assert.Equal("test", output.ToString().Trim());
    }
}

public class ShapesTests
{
    [Fact]
    public void ShapedButtonsTakeTapsInsideTheirPolygonOnly()
    {
        GameObject go = new GameObject();
        // A right triangle with legs of 4, so (1,1) is inside and (3,3), where x+y=6, is outside.
        go.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(0, 0), new Vector2(4, 0), new Vector2(0, 4) };
        GUIButtonImage button = go.AddComponent<GUIButtonImage>();
        // Awake runs by hand before the checks, as the button's setup.
        button.Awake();
        Assert.True(button.IsRaycastLocationValid(new Vector2(1, 1), Camera.main));
        Assert.False(button.IsRaycastLocationValid(new Vector2(3, 3), Camera.main));
    }
}
