/*
 * Drives the Main scene through scripted taps, drags, pinches and button presses, then checks the
 * map view, the city panel and army orders against the database. The constructor starts a game,
 * gives the capital a fixed garrison and the country fixed levels, removes the country's armies
 * and loads Main so the scene reads those rows. Tests then change rows with Sql and call Reload,
 * because the scene only picks up edits when it loads. Foreign picks an enemy city on the
 * capital's 2048-unit map tile, so it is close enough to reach and attack.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Map, city and army jobs, playing Austria (ID 15) from its capital at the middle of the screen.</summary>
public class MapTests : GameTest
{
    /// <summary>
    /// Replaced on every load, so assertions always read the GOR of the scene that is currently
    /// loaded.
    /// </summary>
    GOR gor;
    readonly long capital;
    readonly float x, y;

    public MapTests()
    {
        NewGame(4);
        // The capital and its coordinates anchor every screen position below: the scene opens
        // centred on it, at screen point 960,540.
        capital = Long("SELECT CityID FROM Map WHERE Capital=1 AND CountryID=15");
        x = Float("SELECT x_axis FROM Map WHERE CityID=" + capital);
        y = Float("SELECT y_axis FROM Map WHERE CityID=" + capital);
        // Fixed numbers that the assertions rely on: 5000 army and 300 armour to deploy and
        // transport, no recruiting, so the city pays tax, and no other troops.
        Sql("UPDATE Map SET Army=5000,Armor=300,Forces=0,Navy=0,Submarine=0,Business=100,Recruit=0 WHERE CityID=" + capital);
        // Levels and tax shares fixed so unit names, income and transport rules are the same in
        // every run; deleting the country's armies leaves the map free of its units until a test
        // adds them with Army.
        Sql("UPDATE Country SET ALevel=1,RLevel=2,SLevel=0,LGDP=10,AGDP=20,IGDP=20,BGDP=10 WHERE CountryID=15; DELETE FROM MapArmy WHERE CountryID=15");
        // The game was started before the rows were edited, so Main is loaded again to read them.
        Run("press SYS.LoadMain");
        gor = Scenes.Get<GOR>();
    }

    /// <summary>
    /// Any steps passed in run after the load, on the newly fetched GOR.
    /// </summary>
    void Reload(params string[] then)
    {
        Run("press SYS.LoadMain");
        gor = Scenes.Get<GOR>();
        Run(then);
    }

    string Message => gor.text_msg.text;

    /// <summary>A foreign city on the capital's map tile.</summary>
    long Foreign() => Long("SELECT CityID FROM Map WHERE CountryID!=15 AND CAST(x_axis/2048 AS INT)=" + (int)(x / 2048) + " AND CAST(y_axis/2048 AS INT)=" + (int)(y / 2048));

    [Fact]
    public void MapMovesZoomsWrapsAndStops()
    {
        // A drag of 540 pixels to the left moves the view 540/1.08/3, about 166.7 map units, at
        // the opening scale of 3: pixels are divided by 1.08 and by the scale.
        MAP map = gor.MAP;
        Run("drag 960 540 420 540");
        Assert.Equal(x + 540 / 1.08f / 3, map.fMapX, 1);
        Assert.Contains("at (420.0, 540.0)", Shown("/" + capital).Split('\n').First(l => l.StartsWith("MAP/") && l.Contains("/" + capital + ":")));
        // The value 999 marks an empty tile slot, so this takes the first slot that shows a tile.
        int slot = map.iMapUnit.ToList().FindIndex(t => t != 999);
        GameObject land = map.MapLand[map.iMapUnit[slot]];
        Assert.True(land.activeSelf && land.transform.parent == map.go_mapUnit[slot].transform);
        Assert.Contains(land.transform.GetChild(0).GetComponent<SpriteRenderer>().color.a, new[] { 0.21f, 0.14f });
        // Three zoom-in presses from 3 end at x5, which is the top; the later five zoom-out
        // presses end at x1, the bottom.
        Run("press MAP.MapScale 1", "press MAP.MapScale 1", "press MAP.MapScale 1");
        Assert.Equal("x5", map.textScale.text);
        Run("pinch in");
        // A pinch changes the scale by a tenth, not by a whole step.
        Assert.Equal(4.9f, map.iScale, 3);
        Run("pinch out", "press MAP.MapScale 0", "press MAP.MapScale 0", "press MAP.MapScale 0", "press MAP.MapScale 0", "press MAP.MapScale 0");
        Assert.Equal("x1", map.textScale.text);
        // The country has no armies, so finding the player's army only resets the scale to 1.
        Run("press MAP.IniArmyPosPlayer");
        Assert.Equal(1, map.iScale);
        Run("press MAP.IniMapPosPlayer");
        Assert.Equal(new[] { x, y, 3 }, new[] { map.fMapX, map.fMapY, map.iScale });

        // Puts the capital near the top edge, so the upward drag runs into the limit.
        Sql("UPDATE Map SET y_axis=12000 WHERE CityID=" + capital);
        foreach (string zoomOut in new[] { "press MAP.MapScale 0", "pinch in" })
        {
            Run("press SYS.LoadMain", "drag 960 1000 960 100", zoomOut);
            map = Scenes.Get<MAP>();
            // The view's y stops at 12288 less 501/iScale, so a zoom out after the drag has to
            // clamp again: from x3 the button gives scale 2 and a y of 12037.5, while a pinch
            // gives 2.9. The tile slots are checked at the matching offset.
            Assert.Equal(12288 - 501 / map.iScale, map.fMapY, 3);
            Assert.All(Enumerable.Range(0, 4).Where(i => map.iMapUnit[i] != 999), i => Assert.Equal(-(1024 * map.iScale - 501) / 100, map.go_mapUnit[i].transform.position.y, 3));
        }

        // The capital goes next to the x=0 seam and the bottom edge, and the army is placed far
        // from it so that finding it moves the view away.
        Sql("UPDATE Map SET x_axis=50,y_axis=200 WHERE CityID=" + capital);
        long army = Army(15, "A", 100, 9000, 9000);
        Run("press SYS.LoadMain", "drag 960 540 1260 840");
        map = Scenes.Get<MAP>();
        // A drag of 300 pixels to the right moves the view 300/1.08/3, about 92.6 units, to the
        // left of x=50. That wraps to 16384+50-92.6, about 16341.4, while y stops at the bottom
        // limit of 501/3.
        Assert.Equal(16384 + 50 - 300 / 1.08f / 3, map.fMapX, 1);
        Assert.Equal(501 / 3f, map.fMapY);
        // Tile numbers run eight to a row, so a tile with a remainder of 7 is in the last column,
        // across the seam from the capital's column.
        Assert.Contains(map.iMapUnit, t => t % 8 == 7);
        Run("drag 1900 540 100 540", "drag 1900 540 100 540", "drag 1900 540 100 540", "drag 1900 540 100 540");
        // After more scrolling across the seam, exactly two slots still hold tiles, and those
        // tiles sit in one row.
        Assert.Equal(2, map.iMapUnit.Count(t => t != 999));
        Assert.Single(Enumerable.Range(0, 4).Where(i => map.iMapUnit[i] != 999).Select(i => System.Math.Round(map.go_mapUnit[i].transform.position.y, 3)).Distinct());
        Run("press MAP.IniArmyPosPlayer");
        Assert.Equal(new[] { 9000f, 9000f }, new[] { map.fMapX, map.fMapY });
    }

    [Fact]
    public void CityInfoDiffersForOwnAndForeignCities()
    {
        // The foreign city is made a port metropolis with a known business value, so its panel
        // text can be checked.
        long foreign = Foreign();
        Sql("UPDATE Map SET Business=100,Place=2,Type=3,Navy=7 WHERE CityID=" + foreign);
        Run("click city " + capital, "press GUIMapBuild.MenuSwitch 1");
        GUIMapBuild panel = gor.GUIMapBuild;
        Assert.True(panel.ui_cityInfo.activeSelf);
        Assert.Equal(Sql("SELECT CityName0 FROM Map WHERE CityID=" + capital), panel.text_cityName.text);
        // Income, the order buttons and the armament block all differ between an own city and a
        // foreign one. Menu 1 shows the capital's 300 armour, named by the country's RLevel of 2.
        Assert.Equal("Income: +800", panel.text_cityIncome.text);
        Assert.Equal(new[] { false, true, true, true }, panel.ui_cityOrder.Select(o => o.activeSelf));
        Assert.Equal(new[] { "Medium Tank", "Lv2", "Number：300" }, new[] { panel.text_cityArmamentName.text, panel.text_cityArmamentLevel.text, panel.text_cityArmamentNumber.text });

        Run("click city " + foreign);
        // A foreign city hides every order but the first, and its Place value shows the port logo.
        Assert.Equal("Income: +600", panel.text_cityIncome.text);
        Assert.StartsWith("Port Metropolis ", panel.text_cityType.text);
        Assert.Equal(new[] { true, false, false, false }, panel.ui_cityOrder.Select(o => o.activeSelf));
        Assert.True(panel.goLogoPort.activeSelf);
    }

    [Fact]
    public void ConscriptionFlipsOnOwnCitiesOnly()
    {
        // Conscription toggles Recruit between 0 and 1, and a recruiting city shows no income.
        Run("click city " + capital, "press GUIMapBuild.CityArmyRecruit");
        Assert.Equal(1, Long("SELECT Recruit FROM Map WHERE CityID=" + capital));
        Assert.Equal("Income: 0", gor.GUIMapBuild.text_cityIncome.text);
        Run("press GUIMapBuild.CityArmyRecruit");
        Assert.Equal(0, Long("SELECT Recruit FROM Map WHERE CityID=" + capital));
        Assert.Equal("Income: +800", gor.GUIMapBuild.text_cityIncome.text);
        long foreign = Foreign(), recruit = Long("SELECT Recruit FROM Map WHERE CityID=" + foreign);
        Run("click city " + foreign, "press GUIMapBuild.CityArmyRecruit");
        // Pressing the button on a foreign city leaves its Recruit value as it was.
        Assert.Equal(recruit, Long("SELECT Recruit FROM Map WHERE CityID=" + foreign));
    }

    [Fact]
    public void DeployChecksTheChoiceTheRangeAndTheRoom()
    {
        // Runs under a culture that writes decimals with a comma, so any number the deploy path
        // formats or parses with the current culture is tested in that form.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // A slider set to 0 counts as no troops chosen.
        Reload("click city " + capital, "press GUIMapBuild.CityArmyMoveChoice", "set GUIMapBuild.slider_cityArmyMoveChoiceNumber 0", "press GUIMapBuild.CityArmyMoveRangeRaderShow");
        Assert.Equal("No troops chosen.", Message);
        // The double-clicks lie 440, 5 and 140 pixels right of the capital: the first is out of
        // range, the second too close to the capital and the third is accepted.
        Run("set GUIMapBuild.slider_cityArmyMoveChoiceNumber 2000", "press GUIMapBuild.CityArmyMoveRangeRaderShow", "dblclick 1400 540");
        Assert.Equal("Out of range.", Message);
        Run("dblclick 965 540");
        Assert.Equal("Too close to a city or another army.", Message);
        Run("dblclick 1100 540");
        Assert.True(gor.btn_actEditDBlclickTrue.activeSelf);
        Run("press GUIArmyAct.ExeDblclick");
        // Deploying 2000 takes them from the capital's 5000. The new army gets the country's
        // ALevel, Action 1 and the capital as its city, at 140/1.08/3, about 43.2 units right of
        // it.
        Assert.Equal(3000, Long("SELECT Army FROM Map WHERE CityID=" + capital));
        Assert.Equal("A|1|2000|1|" + capital, Sql("SELECT Services||'|'||Level||'|'||Number||'|'||Action||'|'||CityID FROM MapArmy WHERE CountryID=15"));
        Assert.Equal(x + 140 / 1.08f / 3, Float("SELECT x_axis FROM MapArmy WHERE CountryID=15"), 0);
    }

    [Fact]
    public void TransportLoadsServicesOfALevel()
    {
        Run("click city " + capital, "press GUIMapBuild.CityArmyTransportChoice", "press GUIMapBuild.CityArmyTransportRangeRaderShow");
        Assert.Equal("No troops chosen.", Message);
        // Menu 4 is a service at SLevel 0 here, which cannot be loaded.
        Run("press GUIMapBuild.MenuSwitch 4", "press GUIMapBuild.ToggleArmyTransportAdd");
        Assert.Equal("Level 0 troops cannot be transported.", Message);
        Run("press GUIMapBuild.MenuSwitch 0", "press GUIMapBuild.ToggleArmyTransportAdd", "set GUIMapBuild.slider_TransportArmamet 1500",
            "press GUIMapBuild.MenuSwitch 1", "press GUIMapBuild.ToggleArmyTransportAdd");
        // The total is the 1500 chosen from menu 0 plus all 300 of menu 1, which has no slider
        // set.
        Assert.Equal("Total：1800", gor.GUIMapBuild.text_TransportTotalNumber.text);
        Run("press GUIMapBuild.CityArmyTransportRangeRaderShow", "dblclick 960 700", "press GUIArmyAct.ExeDblclick");
        // The transport row records each load as a pair of type id and number, in the order the
        // loads were added; the capital keeps 5000-1500 and no armour.
        Assert.Equal("T|1800|1|1500|7|300", Sql("SELECT Services||'|'||Number||'|'||TID0||'|'||TNum0||'|'||TID1||'|'||TNum1 FROM MapArmy WHERE CountryID=15"));
        Assert.Equal("3500|0", Sql("SELECT Army||'|'||Armor FROM Map WHERE CityID=" + capital));
    }

    [Fact]
    public void IdleArmiesMoveStandByOrCancel()
    {
        // Three armies 40 units from the capital on each side and below, so each can be clicked at
        // its own spot.
        long a = Army(15, "A", 1000, x + 40, y), b = Army(15, "A", 500, x - 40, y), t = Army(15, "T", 300, x, y + 40);
        Reload("click army " + a);
        Assert.Equal(2, gor.iMapMode);
        Run("dblclick 1200 600", "press GUIArmyAct.ExeDblclick");
        // The move lands 240 pixels right of centre, which is 240/3.24 map units at scale 3, where
        // 3.24 is 1.08 times 3.
        Assert.Equal(x + 240 / 3.24f, Float("SELECT x_axis FROM MapArmy WHERE ID=" + a), 0);
        Run("click army " + b, "press GUIArmyAct.AmryStandby");
        // Moving and standing by both set Action to 1, so the sum over the two armies is 2.
        Assert.Equal(2, Long("SELECT sum(Action) FROM MapArmy WHERE ID IN (" + a + "," + b + ")"));
        Run("click army " + t, "dblclick 960 650");
        Assert.Equal("These troops cannot stand on that ground.", Message);
        // Quitting the order returns to mode 0, hides the range circle and leaves the transport's
        // Action at 0.
        Run("press MAP.ActEditQuit");
        Assert.Equal(0, gor.iMapMode);
        Assert.False(gor.sp_rangeRader.activeSelf);
        Assert.Equal(0, Long("SELECT Action FROM MapArmy WHERE ID=" + t));
    }

    [Fact]
    public void ArmiesGarrisonTheirCityUnlessItIsFull()
    {
        long a = Army(15, "A", 1000, x + 40, y), t = Army(15, "T", 500, x - 40, y);
        // The transport carries two loads besides its own number, so garrisoning must add both
        // loads to the capital.
        Sql("UPDATE MapArmy SET TID0=1,TNum0=600,TID1=7,TNum1=400 WHERE ID=" + t);
        Reload("click army " + a, "click city " + capital, "press GUIArmyAct.ExeClick", "click army " + t, "click city " + capital, "press GUIArmyAct.ExeClick");
        // Both armies are taken into the capital and their rows are deleted.
        Assert.Equal("6300|500", Sql("SELECT Army||'|'||Armor FROM Map WHERE CityID=" + capital));
        Assert.Equal(0, Long("SELECT count(*) FROM MapArmy WHERE CountryID=15"));
        long full = Army(15, "A", 1000, x + 40, y);
        // The army would push the city's total past what it can hold, so the order is refused and
        // the army row stays.
        Sql("UPDATE Map SET Army=999999500 WHERE CityID=" + capital);
        Reload("click army " + full, "click city " + capital, "press GUIArmyAct.ExeClick");
        Assert.Equal("The city has no room for these troops.", Message);
        Assert.Equal(1, Long("SELECT count(*) FROM MapArmy WHERE ID=" + full));
    }

    [Fact]
    public void ArmyOrdersTakeTheArmysIconNotTheCityOfItsNumber()
    {
        long a = Army(15, "A", 1000, x + 40, y);
        // Gives the army the same number as the capital's CityID, after deleting any army that
        // already had it, so a mix-up between army ids and city ids would show.
        Sql("DELETE FROM MapArmy WHERE ID=" + capital + "; UPDATE MapArmy SET ID=" + capital + " WHERE ID=" + a);
        Reload("click army " + capital, "press GUIArmyAct.AmryStandby", "click city " + capital);
        // After standing by, the army's icon shows Over, even though the city with the same number
        // was clicked afterwards.
        Assert.Contains(gor.POL.poolArmyIcon, icon => icon.name == "Over" && icon.activeInHierarchy);
        Sql("UPDATE MapArmy SET Action=0");
        Reload("click army " + capital, "click city " + capital, "press GUIArmyAct.ExeClick", "click city " + capital);
        // After garrisoning, no army icon with that number stays active.
        Assert.DoesNotContain(gor.POL.poolArmyIcon, icon => icon.name == capital.ToString() && icon.activeInHierarchy);
    }

    [Fact]
    public void AttackedCitiesLoseTroopsAndFall()
    {
        long city = Foreign();
        long owner = Long("SELECT CountryID FROM Map WHERE CityID=" + city);
        float cx = Float("SELECT x_axis FROM Map WHERE CityID=" + city), cy = Float("SELECT y_axis FROM Map WHERE CityID=" + city);
        // The target's other cities are handed to another country, so this city is the owner's
        // last one.
        Sql("UPDATE Map SET CountryID=(SELECT min(CountryID) FROM Country WHERE CountryID NOT IN (15," + owner + ")) WHERE CountryID=" + owner + " AND CityID!=" + city);
        foreach (string column in new[] { "Armor", "Submarine" })
        {
            // Each round fills the city with 5000 of one kind of unit and no others; a 100-strong
            // army must not take it.
            Sql("UPDATE Map SET Army=0,Armor=0,Submarine=0,Forces=0,Navy=0," + column + "=5000 WHERE CityID=" + city + "; DELETE FROM MapArmy");
            long weak = Army(15, "A", 100, cx + 40, cy);
            Reload("press MAP.IniArmyPosPlayer", "click army " + weak, "click city " + city, "press GUIArmyAct.ExeClick");
            Assert.Equal(owner, Long("SELECT CountryID FROM Map WHERE CityID=" + city));
        }
        Sql("UPDATE Map SET Army=40000,Armor=0,Forces=0,Navy=0,Submarine=10 WHERE CityID=" + city + "; DELETE FROM MapArmy");
        // The owner's levels are fixed so that the target power below follows a known formula.
        Sql("UPDATE Country SET ALevel=1,NLevel=3,SLevel=3,Policy=1 WHERE CountryID=" + owner);
        long a = Army(15, "A", 100000, cx + 40, cy);
        bool war = false;
        int tries = 0;
        while (Long("SELECT CountryID FROM Map WHERE CityID=" + city) != 15)
        {
            Assert.True(++tries < 30);
            // Action is cleared every round, so the same army may attack again after the reload.
            Sql("UPDATE MapArmy SET Action=0 WHERE ID=" + a);
            Reload("press MAP.IniArmyPosPlayer", "click army " + a, "click city " + city);
            // At these levels the shown target power is Army*10+Submarine*100, so a city with
            // 40000 army and 10 submarines reads 401000.
            Assert.Equal(Long("SELECT Army*10+Submarine*100 FROM Map WHERE CityID=" + city), gor.iBeSelectArmyPower);
            Run("press GUIArmyAct.ExeClick");
            // Records whether the owner ever turns to Policy 5 during the siege; the assertion
            // after the loop requires that it did.
            war |= Long("SELECT count(*) FROM Country WHERE Policy=5 AND CountryID=" + owner) == 1;
        }
        Assert.True(war, "tries " + tries);
        Assert.Equal("The city is taken!", Message);
        // Losing its last city removes the owner's Country row, and the taken city keeps no army
        // or submarines.
        Assert.Equal(0, Long("SELECT count(*) FROM Country WHERE CountryID=" + owner));
        Assert.Equal(0, Long("SELECT Army+Submarine FROM Map WHERE CityID=" + city));

        // The city, now empty, goes back to another country; against an empty city a single order
        // takes it and the army's Action is set to 1.
        Sql("UPDATE MapArmy SET Action=0; UPDATE Country SET Alliance=0 WHERE CountryID=15; UPDATE Map SET CountryID=(SELECT min(CountryID) FROM Country WHERE CountryID!=15) WHERE CityID=" + city);
        Reload("press MAP.IniArmyPosPlayer", "click army " + a, "click city " + city, "press GUIArmyAct.ExeClick");
        Assert.Equal("The city is taken!", Message);
        Assert.Equal(1, Long("SELECT Action FROM MapArmy WHERE ID=" + a));
    }

    [Fact]
    public void ArmiesReachCitiesAndArmiesAcrossTheMapSeam()
    {
        long city = Foreign(), enemy = Long("SELECT CountryID FROM Map WHERE CityID=" + city);
        // The city at x=30 and the army at 16340 are 74 units apart across the seam, and far apart
        // if the seam is ignored; Alliance 0 keeps the enemy out of the player's alliance.
        Sql("UPDATE Map SET x_axis=30,y_axis=3000 WHERE CityID=" + city + "; UPDATE Country SET Alliance=0 WHERE CountryID=15");
        long a = Army(15, "A", 1000, 16340, 3000), e = Army((int)enemy, "A", 300, 20, 3050);
        Reload("press MAP.IniArmyPosPlayer", "click army " + a, "click city " + city);
        // The confirm button appears only if the city counts as within reach.
        Assert.True(gor.btn_actEditClickTrue.activeSelf);
        Run("click army " + a, "click army " + e);
        // The enemy army at x=20 is across the seam too and must still be picked as the target.
        Assert.Equal(e, gor.iBeSelectArmyID);
    }

    [Fact]
    public void AttackedArmiesShrinkAndGo()
    {
        long enemy = Long("SELECT CountryID FROM Map WHERE CityID=" + Foreign());
        long a = Army(15, "A", 20000, x + 40, y), e = Army((int)enemy, "A", 3000, x + 80, y);
        int tries = 0;
        // Attacks are repeated until the enemy's row is gone, with Action cleared before each
        // attack so the army can act again.
        while (Long("SELECT count(*) FROM MapArmy WHERE ID=" + e) == 1)
        {
            Assert.True(++tries < 30);
            Sql("UPDATE MapArmy SET Action=0");
            Reload("click army " + a, "click army " + e);
            // An army's shown power is its Number times 10.
            Assert.Equal(Long("SELECT Number FROM MapArmy WHERE ID=" + e) * 10, gor.iBeSelectArmyPower);
            Run("press GUIArmyAct.ExeClick");
        }
        // The attacker's number may only fall during the fighting, never rise.
        Assert.True(Long("SELECT Number FROM MapArmy WHERE ID=" + a) <= 20000);
    }
}
