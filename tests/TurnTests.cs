/*
 * Plays turns by pressing AIOperation.Operation and waiting, then checks the database and the
 * shown text. Turns advance the date by one month, grow cities, spawn armies and change city
 * owners. They also raise the win or game-over panels, history messages and quarterly ads. Most
 * tests first edit Country, Map and MapArmy so that one outcome is forced. Siege sets up a single
 * attack that ends a turn.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TurnTests : GameTest
{
    [Fact]
    public void TurnsRunTheWorldAndAdvanceTheDate()
    {
        NewGame();
        GOR gor = Scenes.Get<GOR>();
        // The country at OFFSET 1 is read before the turn, because 0.13 seconds in, the status
        // line must name it as acting.
        string first = (string)Sql("SELECT CountryN0 FROM Country LIMIT 1 OFFSET 1");
        long cities = Long("SELECT count(*) FROM Map WHERE Agriculture>0");
        Run("press AIOperation.Operation", "wait 0.13");
        Assert.Equal(first + " is acting...", gor.text_msgPolicyInfo.text);
        // Ten seconds is enough for a whole turn, which moves the date from 2050-01 to 2050-02.
        Run("wait 10");
        Assert.Equal("2050 - 02", gor.text_playerDate.text);
        Assert.True(Long("SELECT count(*) FROM Map WHERE Agriculture>0") > cities);
        // After a turn, MapArmy has as many rows as MapArmy_update and more rows than
        // MapArmy_source.
        Assert.Equal(Long("SELECT count(*) FROM MapArmy_update"), Long("SELECT count(*) FROM MapArmy"));
        Assert.True(Long("SELECT count(*) FROM MapArmy") > Long("SELECT count(*) FROM MapArmy_source"));
        Assert.True(gor.ui_situation.activeSelf);
        string report = "";
        // Five more turns take 2050-02 to 2050-07. Each turn's SituationRow text is appended, and
        // at least one row must report a city taken.
        for (int turn = 0; turn < 5; turn++)
        {
            Run("press AIOperation.Operation", "wait 10");
            report += Shown("SituationRow");
        }
        Assert.Equal("2050 - 07", gor.text_playerDate.text);
        Assert.Contains(",taken", report);
        // At least one city's owner must now differ from its owner in Map_source.
        Assert.NotEqual(0, Long("SELECT count(*) FROM Map m JOIN Map_source s ON m.CityID=s.CityID WHERE m.CountryID!=s.CountryID"));
    }

    [Fact]
    public void GameStatusShowsLostAndWonGames()
    {
        NewGame();
        GOR gor = Scenes.Get<GOR>();
        int player = gor.iPlayerCountryID;
        // With the player alone in alliance 4, the turn must not show the win panel.
        Sql("UPDATE Country SET Alliance=3; UPDATE Country SET Alliance=4 WHERE CountryID=" + player);
        Run("press AIOperation.Operation");
        Assert.False(gor.ui_gameWin.activeSelf);
        Run("wait 10");
        // Once every country shares one alliance, the press alone shows the win panel. The date
        // still reads 2050-02, so that turn does not advance it.
        Sql("UPDATE Country SET Alliance=4");
        Run("press AIOperation.Operation");
        Assert.True(gor.ui_gameWin.activeSelf);
        Assert.Equal("2050 - 02", gor.text_playerDate.text);
        // Deleting the player's Country row makes the next turn show game over.
        Sql("DELETE FROM Country WHERE CountryID=" + player);
        Run("press AIOperation.Operation");
        Assert.True(gor.ui_gameOver.activeSelf);
    }

    [Fact]
    public void ATurnThatLosesOrWinsTheGameEndsOnItsPanel()
    {
        NewGame();
        int player = Scenes.Get<GOR>().iPlayerCountryID;
        // The fresh database is copied so the win case below starts from the same world.
        File.Copy(folder + "/Data2.db", folder + "/new.db");
        long city = Long("SELECT CityID FROM Map WHERE CountryID=" + player + " LIMIT 1");
        // The player keeps one city. Country 1 owns every other city and is set to Alliance 0, so
        // it is hostile.
        Sql("UPDATE Map SET CountryID=1 WHERE CityID!=" + city + "; UPDATE Country SET Alliance=0 WHERE CountryID=1");
        Siege(1, city);
        Assert.True(Scenes.Get<GOR>().ui_gameOver.activeSelf);
        Run("press AIOperation.Operation", "wait 10");

        File.Copy(folder + "/new.db", folder + "/Data2.db", true);
        city = Long("SELECT CityID FROM Map WHERE CountryID=2 LIMIT 1");
        // Everyone joins alliance 1 with Policy 0, and country 2 is left with one city. Country 2
        // is then set to Alliance 0, so taking that city leaves a single alliance and wins the
        // game. That turn does not advance the date.
        Sql("UPDATE Country SET Alliance=1,Policy=0; UPDATE Map SET Alliance=1; UPDATE Map SET CountryID=1 WHERE CountryID=2 AND CityID!=" + city);
        Sql("UPDATE Country SET Alliance=0 WHERE CountryID=2; UPDATE Country SET Policy=5 WHERE CountryID=3");
        Siege(1, city);
        Assert.True(Scenes.Get<GOR>().ui_gameWin.activeSelf);
        Assert.Equal("2050 - 02", Scenes.Get<GOR>().text_playerDate.text);
    }

    /// <summary>Empties the city, sets the country at war with it beside it with an army, and ends a turn.</summary>
    void Siege(int country, long city)
    {
        // The city loses its garrison, capital flag and recruits, so the 5000 attackers face
        // nothing.
        Sql("UPDATE Map SET Alliance=0,Capital=0,Recruit=0,Army=0,Armor=0,Forces=0,Navy=0,Submarine=0 WHERE CityID=" + city);
        // Policy 5 with Enemy1 set to the city id makes it the target. All other armies are
        // deleted, so only the army inserted next can move.
        Sql("UPDATE Country SET Policy=5,Enemy1=" + city + ",Enemy2=0 WHERE CountryID=" + country + "; DELETE FROM MapArmy");
        // The attacking army is placed 30 units to the right of the city on the x axis.
        Sql("INSERT INTO MapArmy(CountryID,Services,Level,Number,x_axis,y_axis) SELECT " + country + ",'A',1,5000,x_axis+30,y_axis FROM Map WHERE CityID=" + city);
        // LoadMain reloads the main scene from the edited database before the turn runs.
        Run("press SYS.LoadMain", "press AIOperation.Operation", "wait 10");
        Assert.Contains(",taken", Shown("SituationRow"));
    }

    [Fact]
    public void AComputerArmyTakesACityWithWhatIsLeftOfIt()
    {
        NewGame();
        // The city and the port are the first two Map rows owned by country 2.
        long city = Long("SELECT CityID FROM Map WHERE CountryID=2 LIMIT 1"), port = Long("SELECT CityID FROM Map WHERE CountryID=2 LIMIT 1 OFFSET 1");
        // Country 2 is stripped of defence except 20 Armor in the city and 1000 Submarine in the
        // port.
        Sql("UPDATE Map SET Capital=0,Recruit=0,Army=0,Armor=0,Forces=0,Navy=0,Submarine=0 WHERE CountryID=2; UPDATE Map SET Armor=20 WHERE CityID=" + city);
        Sql("UPDATE Map SET Submarine=1000 WHERE CityID=" + port + "; UPDATE Country SET Policy=5,Enemy2=0,Alliance=0 WHERE CountryID IN (1,3); DELETE FROM MapArmy");
        Sql("UPDATE Country SET Enemy1=" + city + " WHERE CountryID=1; UPDATE Country SET Enemy1=" + port + " WHERE CountryID=3");
        // Country 1 sends 1000 Army at the city and country 3 sends 100 at the port. Both are set
        // to Policy 5 with no second enemy.
        Sql("INSERT INTO MapArmy(CountryID,Services,Level,Number,x_axis,y_axis) SELECT 1,'A',1,1000,x_axis+30,y_axis FROM Map WHERE CityID=" + city);
        Sql("INSERT INTO MapArmy(CountryID,Services,Level,Number,x_axis,y_axis) SELECT 3,'A',1,100,x_axis+30,y_axis FROM Map WHERE CityID=" + port);
        Army(1, "A", 10, 9000, 9000);
        Army(3, "A", 10, 9000, 9100);
        Run("press SYS.LoadMain", "press AIOperation.Operation", "wait 10");
        Assert.Contains(",taken", Shown("SituationRow"));
        // The city passes to country 1 with its Armor gone. Its new Army of 1 to 999 is what
        // survives of the 1000 attackers.
        Assert.Equal("1|0", Sql("SELECT CountryID||'|'||Armor FROM Map WHERE CityID=" + city));
        Assert.InRange(Long("SELECT Army FROM Map WHERE CityID=" + city), 1, 999);
        // The 100 attackers against the port's 1000 Submarine do not take it, so it stays with
        // country 2.
        Assert.Equal(2, Long("SELECT CountryID FROM Map WHERE CityID=" + port));
    }

    [Fact]
    public void HistoryEventsShowAndAugust1914LocksPolicies()
    {
        NewGame();
        // With all policies at 1 on 1914-01-01, loading shows the January message and no country
        // is at Policy 5.
        Sql("UPDATE System SET Date='1914-01-01'; UPDATE Country SET Policy=1");
        Run("press SYS.LoadMain");
        GOR gor = Scenes.Get<GOR>();
        Assert.True(gor.ui_msgHistory.activeSelf);
        Assert.Equal("January 1914\nThe great powers arm themselves; the world holds its breath.", gor.text_msgHistory.text);
        Assert.Equal(0, Long("SELECT count(*) FROM Country WHERE Policy=5"));
        // A turn from 1914-07-01 reaches August. Afterwards exactly the listed ids and the members
        // of alliances 1 and 2 are at Policy 5.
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
        // A turn from March ends the quarter and writes the ad line to the captured output.
        Sql("UPDATE System SET Date='2050-03-01'");
        Run("press AIOperation.Operation", "wait 10");
        Assert.Contains("Advertisement shown", output.ToString());
        output.GetStringBuilder().Clear();
        // With ADStatus set to 1, the June quarter produces no ad line.
        PlayerPrefs.SetInt("ADStatus", 1);
        Sql("UPDATE System SET Date='2050-06-01'");
        Run("press SYS.LoadMain", "press AIOperation.Operation", "wait 10");
        Assert.DoesNotContain("Advertisement shown", output.ToString());
    }
}
