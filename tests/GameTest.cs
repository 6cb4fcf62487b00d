using System;
using System.Globalization;
using System.IO;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the player's Start scene on a new persistent folder and runs the player's commands.</summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly CultureInfo culture = CultureInfo.CurrentCulture;
    protected readonly StringWriter output = new StringWriter();
    protected readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

    protected GameTest()
    {
        Console.SetOut(output);
        UnityEngine.Random.InitState(7);
        Scenes.Start(folder);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        CultureInfo.CurrentCulture = culture;
        Directory.Delete(folder, true);
    }

    protected void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Player.Run(line);
            Assert.DoesNotContain("error:", output.ToString());
        }
    }

    protected string Shown(string name)
    {
        output.GetStringBuilder().Clear();
        Run("show " + name);
        return output.ToString();
    }

    /// <summary>Starts a new game as the country at that place of the sorted list; Main opens.</summary>
    protected void NewGame(int place = 3) =>
        Run("press IniStart.NewGame", "set IniStart.dropdown_country " + place, "press IniStart.CountryListSelect", "press IniStart.NewData");

    protected object Sql(string sql)
    {
        using (var db = new SqliteConnection("Data Source=" + folder + "/Data2.db"))
        {
            db.Open();
            return new SqliteCommand(sql, db).ExecuteScalar();
        }
    }

    protected long Long(string sql) => Convert.ToInt64(Sql(sql));

    protected float Float(string sql) => Convert.ToSingle(Sql(sql));

    /// <summary>Puts an army on the map (as a turn would leave it) and returns its ID.</summary>
    protected long Army(int country, string services, int number, float x, float y, int level = 1)
    {
        Sql("INSERT INTO MapArmy(CountryID,Services,Level,Number,x_axis,y_axis) VALUES (" + country + ",'" + services + "'," + level + "," + number + "," + x + "," + y + ")");
        return Long("SELECT max(ID) FROM MapArmy");
    }
}
