/*
 * Runs one AI turn when GOR.SYS leaves iGameStatus at 0: it reads every country name, shows them
 * one by one in a message text, and one second later starts the turn update. OptStart writes the
 * turn's changes into the Country_update, Map_update and MapArmy_update tables, with SqlCopy
 * taking each table pair in one order here and the reverse order in OptDoneUpdata. The PlayerPrefs
 * flag AIOptExeStatus marks the work as done between those two calls. AIStatus ties the display
 * coroutine to completion: it waits until OptDoneUpdata sets AIStatus to 1.
 */
#pragma warning disable CS0168, CS0219, CS0414, CS0618, CS1030
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class AIOperation : MonoBehaviour
{
    public GOR GOR;
    public GameObject MessageBtn;
    /// <summary>
    /// Sized from the Country row count in Operation and read by OptOver.
    /// </summary>
    public string[] sCountryName;
    /// <summary>
    /// 0 while a turn runs; OptDoneUpdata sets it to 1, and OptOver polls for that.
    /// </summary>
    public int AIStatus;
    public void Operation()
    {
        GOR.SYS.GameStatus();
        if (GOR.SYS.iGameStatus == 0)
        {
            AIStatus = 0;
            GOR.ISE.db.Open();
            int AINum = 1;
            GOR.ISE.DBCS("SELECT count(*) FROM Country");
            if (System.Convert.ToString(GOR.ISE.sqlObj) != string.Empty)
            {
                AINum = System.Convert.ToInt16(GOR.ISE.sqlObj);
                sCountryName = new string[AINum];
            }
            int i = 0;
            // The column name is built by appending GOR.iL, and the reader below reads the same
            // name.
            GOR.ISE.DBCR("SELECT CountryN" + GOR.iL + " FROM Country");
            while (GOR.ISE.dbReader.Read())
            {
                sCountryName[i] = GOR.ISE.dbReader["CountryN" + GOR.iL].ToString() + GOR.LangSystem.AIOperation[GOR.iL];
                i++;
            }
            GOR.ISE.db.Close();
            // The coroutine and the delayed OptStart run together, so the names scroll while the
            // update proceeds.
            StartCoroutine(OptOver());
            Invoke("OptStart", 1f);
        }
    }
    //观察显示时间
    private IEnumerator OptOver()
    {
        // Each name stays up for 0.12 s, so 50 countries take 6 s, before polling starts.
        for (int AIn = 0; AIn < sCountryName.Length; AIn++)
        {
            GOR.text_msgPolicyInfo.text = sCountryName[AIn];
            yield return new WaitForSeconds(0.12f);
        }
        // Polls every 0.2 s; if OptDoneUpdata never sees the flag, this loop never ends.
        while (AIStatus == 0)
        {
            yield return new WaitForSeconds(0.2f);
        }
        GOR.SYS.GameStatus();
        GOR.ui_situation.SetActive(true);
        GOR.ui_msgPolicyInfo.SetActive(false);
        yield break;
    }
    public void OptStart()
    {
        // All changes in NumericalUpdata target the _update tables, not the main tables.
        GOR.ISE.SqlCopy("Country_update", "Country");
        GOR.ISE.SqlCopy("Map_update", "Map");
        GOR.ISE.SqlCopy("MapArmy_update", "MapArmy");
        NumericalUpdata();
        GOR.AI_War.AIWarInitial();
        // Set only after every step above returns, so OptDoneUpdata acts only on a turn whose
        // update has finished.
        PlayerPrefs.SetInt("AIOptExeStatus", 1);
        Invoke("OptDoneUpdata", 1f);
    }
    public void OptDoneUpdata()
    {
        int OptStatus = PlayerPrefs.GetInt("AIOptExeStatus", 0);
        if (OptStatus == 1)
        {
            GOR.ISE.SqlCopy("Country", "Country_update");
            GOR.ISE.SqlCopy("Map", "Map_update");
            GOR.ISE.SqlCopy("MapArmy", "MapArmy_update");
            GOR.ISE.db.Open();
            // Moves the stored date forward one month with SQLite's date modifier.
            GOR.ISE.DBCN("UPDATE System SET Date=date(Date,'+1 month') where Type = '游戏时间'");
            GOR.ISE.db.Close();
            GOR.MAP.ReBuildMap();
            GOR.SYS.GameStatus();
            if (GOR.SYS.iGameStatus != 1)
            {
                GOR.IniMain.IniDataPlay();
            }
            GOR.HistoryMain.ExeEven(GOR.text_playerDate.text);
            // Cleared before AIStatus becomes 1, so the next turn starts with the flag at 0.
            PlayerPrefs.SetInt("AIOptExeStatus", 0);
            GOR.MAP.ChkPlayerFreeArmy();
            AIStatus = 1;
        }
    }
    /// <summary>
    /// GDP数值换元
    /// </summary>
    public int GDPadd(int g)
    {
        int gg = 0;
        switch (g)
        {
            case 0:
                gg = -1;
                break;
            case 10:
                gg = 0;
                break;
            case 20:
                gg = 1;
                break;
            case 30:
                gg = 2;
                break;
            case 40:
                gg = 3;
                break;
        }
        return gg;
    }
    public void NumericalUpdata()
    {
        GOR.ISE.db.Open();
        // strftime returns the month as text such as "03", which converts to 3.
        GOR.ISE.DBCS("SELECT strftime('%m',Date) as d FROM System WHERE Type = '游戏时间'");
        int iSD = System.Convert.ToInt32(GOR.ISE.sqlObj);
        // Months 1, 4, 7 and 10 change nothing; months 3, 6, 9 and 12 show an ad and reset every
        // Relation.
        if (iSD == 4 || iSD == 7 || iSD == 10 || iSD == 1)
        {
        }
        else if (iSD == 3 || iSD == 6 || iSD == 9 || iSD == 12)
        {
            GOR.ADU.Showad();
            GOR.ISE.DBCN("UPDATE Country_update SET Relation = 0");
        }
        GOR.ISE.DBCN("UPDATE MapArmy_update SET Action = 0");
        int Business = 0;
        GOR.ISE.DBCR("SELECT * FROM Country_update where  Status = '正常'");
        while (GOR.ISE.dbReader.Read())
        {
            int C = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("CountryID"));
            // The player's country counts only rows with Recruit = 0; other countries count all
            // their rows.
            if (C == GOR.iPlayerCountryID)
            {
                GOR.ISE.DBCS("SELECT sum(Business) FROM Map_update where Recruit = 0 and CountryID = " + C);
            }
            else
            {
                GOR.ISE.DBCS("SELECT sum(Business) FROM Map_update where CountryID = " + C);
            }
            string B = System.Convert.ToString(GOR.ISE.sqlObj);
            if (B != string.Empty)
            {
                Business = System.Convert.ToInt32(B);
                // Income is Business×20 scaled by the share not taken by the four GDP columns;
                // Business 50 with columns 10, 10, 0, 0 gives 1000×80/100 = 800.
                GOR.ISE.DBCN("UPDATE Country_update SET Money = Money+" + Business * 20 + "*(100-LGDP-AGDP-IGDP-BGDP)/100 where  CountryN0!='Walker' and CountryID = " + C);
            }
            int LGDP = GDPadd(GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("LGDP")));
            int AGDP = GDPadd(GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("AGDP")));
            int IGDP = GDPadd(GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("IGDP")));
            int BGDP = GDPadd(GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("BGDP")));
            // Only values below 1000 grow, so 999 plus 3 can reach 1002.
            GOR.ISE.DBCN("UPDATE Map_update SET Livelihood = Livelihood +" + LGDP + " where CountryID = " + C + " and Livelihood<1000");
            GOR.ISE.DBCN("UPDATE Map_update SET Agriculture = Agriculture +" + AGDP + " where CountryID = " + C + " and Agriculture<1000");
            GOR.ISE.DBCN("UPDATE Map_update SET Industry = Industry +" + IGDP + " where CountryID = " + C + " and Industry<1000");
            GOR.ISE.DBCN("UPDATE Map_update SET Business = Business +" + BGDP + " where CountryID = " + C + " and Business<1000");
            // These clamps undo a -1 step that takes a value below zero.
            GOR.ISE.DBCN("UPDATE Map_update SET Livelihood=0 where Livelihood<0");
            GOR.ISE.DBCN("UPDATE Map_update SET Agriculture=0 where Agriculture<0");
            GOR.ISE.DBCN("UPDATE Map_update SET Industry=0 where Industry<0");
            GOR.ISE.DBCN("UPDATE Map_update SET Business=0 where Business<0");
        }
        for (int C = 1; C < 249; C++)
        {
            // Random.Range with ints excludes the maximum, so each row with Capital=3 and CityID
            // 1–248 gets 0 to 499999.
            GOR.ISE.DBCN("UPDATE Map_update SET Army=" + Random.Range(0, 500000) + " where CityID=" + C + " and Capital=3 ");
        }
        // Casts truncate, so Armor 3 with Industry 10 becomes (int)3.5 = 3.
        GOR.ISE.DBCN("UPDATE Map_update SET Army=Army+Agriculture*10,Armor=Cast((Armor+Industry*0.05) as int),Forces=Cast((Forces+Industry*0.1) as int) where Recruit=1");
        GOR.ISE.DBCN("UPDATE Map_update SET Navy=Cast((Navy+Industry*0.01) as int),Submarine=Cast((Submarine+Industry*0.01) as int) where Place=2 and Recruit=1");
        GOR.ISE.DBCN("UPDATE Map_update SET Army=0 where Army<0");
        GOR.ISE.DBCN("UPDATE Map_update SET Armor=0 where Armor<0");
        GOR.ISE.DBCN("UPDATE Map_update SET Forces=0 where Forces<0");
        GOR.ISE.DBCN("UPDATE Map_update SET Navy=0 where Navy<0");
        GOR.ISE.DBCN("UPDATE Map_update SET Submarine=0 where Submarine<0");
        // Caps every unit count and Money at 1000000000; Money has no lower clamp here.
        GOR.ISE.DBCN("UPDATE Map_update SET Army=1000000000 where Army>1000000000");
        GOR.ISE.DBCN("UPDATE Map_update SET Armor=1000000000 where Armor>1000000000");
        GOR.ISE.DBCN("UPDATE Map_update SET Forces=1000000000 where Forces>1000000000");
        GOR.ISE.DBCN("UPDATE Map_update SET Navy=1000000000 where Navy>1000000000");
        GOR.ISE.DBCN("UPDATE Map_update SET Submarine=1000000000 where Submarine>1000000000");
        GOR.ISE.DBCN("UPDATE Country_update SET Money=1000000000 where Money>1000000000");
        GOR.ISE.db.Close();
    }
}
