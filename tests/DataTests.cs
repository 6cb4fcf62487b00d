/*
 * Checks that the game's tables and the start screen's queries hold the data the game reads. The
 * first test copies each table to and from its _source and _update forms, then compares row counts
 * and rows. The second fills the start scene's country dropdown, starts a game and checks the army
 * power arrays it loads.
 */
using System.Linq;
using Xunit;

public class DataTests : GameTest
{
    [Fact]
    public void EverySourceLiveAndUpdateTableCopies()
    {
        ISE ise = Scenes.Get<ISE>();
        foreach (string table in new[] { "Country", "Map", "MapArmy" })
        {
            ise.SqlCopy(table, table + "_source");
            ise.SqlCopy(table + "_update", table);
            ise.SqlCopy(table, table + "_update");
            // After the three copies the live table must hold rows and as many as its source, and
            // the EXCEPT query must come back empty, so every source row is also in the update
            // table.
            Assert.NotEqual(0, Long("SELECT count(*) FROM " + table));
            Assert.Equal(Long("SELECT count(*) FROM " + table + "_source"), Long("SELECT count(*) FROM " + table));
            Assert.Equal(0, Long("SELECT count(*) FROM (SELECT * FROM " + table + "_source EXCEPT SELECT * FROM " + table + "_update)"));
        }
    }

    [Fact]
    public void StartQueriesFindWhatTheScriptsRead()
    {
        IniStart start = Scenes.Get<IniStart>();
        start.CountryList();
        string[] names = start.dropdown_country.options.Select(o => o.text).ToArray();
        Assert.Equal(51, names.Length);
        Assert.Equal("", names[0]);
        Assert.DoesNotContain("Walker", names);
        // Entry 0 is the blank choice, so only the names after it must already be in ordinal
        // order.
        Assert.Equal(names.Skip(1).OrderBy(n => n, System.StringComparer.Ordinal), names.Skip(1));

        NewGame();
        GOR gor = Scenes.Get<GOR>();
        foreach (string[] powers in new[] { gor.g_sArmyAPower, gor.g_sArmyRPower, gor.g_sArmyFPower, gor.g_sArmyNPower, gor.g_sArmySPower })
            Assert.All(powers, p => Assert.True(int.Parse(p) > 0));
        Assert.Equal(new[] { "1", "2", "5" }, gor.g_sArmyTPower.Take(3));
    }
}
