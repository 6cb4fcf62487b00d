using UnityEngine;
using Xunit;

public class TurnTests : GameTest
{
    [Fact]
    public void TurnsRunTheWorldAndAdvanceTheDate()
    {
        NewGame();
        GOR gor = Scenes.Get<GOR>();
        string first = (string)Sql("SELECT CountryN0 FROM Country LIMIT 1 OFFSET 1");
        long cities = Long("SELECT count(*) FROM Map WHERE Agriculture>0");
        Run("press AIOperation.Operation", "wait 0.13");
        Assert.Equal(first + " is acting...", gor.text_msgPolicyInfo.text);
        Run("wait 10");
        Assert.Equal("2050 - 02", gor.text_playerDate.text);
        Assert.True(Long("SELECT count(*) FROM Map WHERE Agriculture>0") > cities);
        Assert.Equal(Long("SELECT count(*) FROM MapArmy_update"), Long("SELECT count(*) FROM MapArmy"));
        Assert.True(Long("SELECT count(*) FROM MapArmy") > Long("SELECT count(*) FROM MapArmy_source"));
        Assert.True(gor.ui_situation.activeSelf);
        string report = "";
        for (int turn = 0; turn < 5; turn++)
        {
            Run("press AIOperation.Operation", "wait 10");
            report += Shown("SituationRow");
        }
        Assert.Equal("2050 - 07", gor.text_playerDate.text);
        Assert.Contains(",taken", report);
        Assert.NotEqual(0, Long("SELECT count(*) FROM Map m JOIN Map_source s ON m.CityID=s.CityID WHERE m.CountryID!=s.CountryID"));
    }

    [Fact]
    public void GameStatusShowsLostAndWonGames()
    {
        NewGame();
        GOR gor = Scenes.Get<GOR>();
        int player = gor.iPlayerCountryID;
        Sql("UPDATE Country SET Alliance=3; UPDATE Country SET Alliance=4 WHERE CountryID=" + player);
        Run("press AIOperation.Operation");
        Assert.False(gor.ui_gameWin.activeSelf);
        Run("wait 10");
        Sql("UPDATE Country SET Alliance=4");
        Run("press AIOperation.Operation");
        Assert.True(gor.ui_gameWin.activeSelf);
        Assert.Equal("2050 - 02", gor.text_playerDate.text);
        Sql("DELETE FROM Country WHERE CountryID=" + player);
        Run("press AIOperation.Operation");
        Assert.True(gor.ui_gameOver.activeSelf);
    }

    [Fact]
    public void HistoryEventsShowAndAugust1914LocksPolicies()
    {
        NewGame();
        Sql("UPDATE System SET Date='1914-01-01'; UPDATE Country SET Policy=1");
        Run("press SYS.LoadMain");
        GOR gor = Scenes.Get<GOR>();
        Assert.True(gor.ui_msgHistory.activeSelf);
        Assert.Equal("January 1914\nThe great powers arm themselves; the world holds its breath.", gor.text_msgHistory.text);
        Assert.Equal(0, Long("SELECT count(*) FROM Country WHERE Policy=5"));
        Sql("UPDATE System SET Date='1914-07-01'");
        Run("press AIOperation.Operation", "wait 10");
        Assert.StartsWith("August 1914\n", gor.text_msgHistory.text);
        Assert.Equal(Long("SELECT count(*) FROM Country WHERE CountryID IN (1,2,3,10,15,19,33,34) OR Alliance IN (1,2)"),
            Long("SELECT count(*) FROM Country WHERE Policy=5"));
    }

    [Fact]
    public void AdsShowEachQuarterUnlessBoughtOff()
    {
        NewGame();
        Sql("UPDATE System SET Date='2050-03-01'");
        Run("press AIOperation.Operation", "wait 10");
        Assert.Contains("Advertisement shown", output.ToString());
        output.GetStringBuilder().Clear();
        PlayerPrefs.SetInt("ADStatus", 1);
        Sql("UPDATE System SET Date='2050-06-01'");
        Run("press SYS.LoadMain", "press AIOperation.Operation", "wait 10");
        Assert.DoesNotContain("Advertisement shown", output.ToString());
    }
}
