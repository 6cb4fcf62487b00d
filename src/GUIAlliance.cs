/*
 * Drives the alliance and split-country panels. It lists alliances and split-country candidates
 * from the database into fixed UI slots and records the alliance ID behind each slot in iAlliance.
 * A slot click becomes a confirmation request handed to GUIMsgSelect. CountryList fills a dropdown
 * with countries absent from the Country table whose source cities the player now holds;
 * CountryListSelect maps the chosen name back to iSelectCountryID, and ColoniesRenew recreates
 * that country and gives it those cities. Each method opens and closes the database itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIAlliance : MonoBehaviour
{
    public GOR GOR;
    public GameObject goCountrySelect;

    //可以选择的同盟组
    public GameObject[] goAlliances;
    public Text[] text_allianceName;
    public Text[] text_allianceInfo;
    public Image[] img_allianceFlag;

    //可以选择的分裂国
    public GameObject[] goCAlliances;
    public Text[] text_cAllianceName;
    public Text[] text_cAllianceInfo;
    public Image[] img_cAllianceFlag;

    public Dropdown dropdown_country;

    /// <summary>
    /// Alliance ID behind each UI slot, written by ShowAlliance and ShowCAlliance and read by
    /// AllianceJoin using the slot index; whichever panel filled it last decides what a slot joins.
    /// </summary>
    public int[] iAlliance;
    /// <summary>
    /// Candidate alliance IDs for split countries; ShowCAlliance reads the first three entries.
    /// </summary>
    public int[] iCAlliance;
    /// <summary>
    /// 0 means no country is chosen; CountryListSelect sets it and ColoniesRenew checks it.
    /// </summary>
    public int iSelectCountryID;

    /// <summary>
    /// Lists alliance IDs 1 to 8 that have at least one member country, packing them into the first
    /// free UI slots. Only five slots exist, so the first five such alliances are listed.
    /// </summary>
    public void ShowAlliance()
    {
        int iNum = 0;
        //關閉所有同盟
        for (int i = iNum; i < 5; i++)
        {
            goAlliances[i].SetActive(false);
        }
        // One Country row with Alliance = i is enough to count the alliance. For example, if only
        // alliances 2 and 7 have members, slot 0 shows 2, slot 1 shows 7, and slots 2 to 4 stay
        // hidden. The connection is opened and closed on each pass.
        for (int i = 1; i < 9 && iNum < 5; i++)
        {
            GOR.ISE.db.Open();
            GOR.ISE.DBCR("SELECT Alliance FROM Country where Alliance=" + i + " limit 1");
            if (GOR.ISE.dbReader.Read())
            {
                GOR.ISE.DBCR("SELECT Name" + GOR.iL + ",Info" + GOR.iL + " FROM Alliance where ID=" + i);
                GOR.ISE.dbReader.Read();
                text_allianceName[iNum].text = GOR.ISE.dbReader["Name" + GOR.iL].ToString();
                text_allianceInfo[iNum].text = GOR.ISE.dbReader["Info" + GOR.iL].ToString();
                img_allianceFlag[iNum].sprite = GOR.img_allianceFlag[i];
                goAlliances[iNum].SetActive(true);
                iAlliance[iNum] = i;
                iNum += 1;
            }
            GOR.ISE.db.Close();
        }
    }
    /// <summary>
    /// Lists the first three iCAlliance entries that no country belongs to, packed into the
    /// split-country slots. Their IDs go into iAlliance at the same slot index, so AllianceJoin
    /// called with that index targets the shown candidate.
    /// </summary>
    public void ShowCAlliance()
    {
        int iNum = 0;
        //關閉所有分裂國
        for (int i = iNum; i < 3; i++)
        {
            goCAlliances[i].SetActive(false);
        }
        for (int i = 0; i < 3; i++)
        {
            GOR.ISE.db.Open();
            GOR.ISE.DBCR("SELECT Alliance FROM Country where Alliance=" + iCAlliance[i] + " limit 1");
            // Negated: an alliance qualifies here only when no Country row uses it.
            if (!GOR.ISE.dbReader.Read())
            {
                GOR.ISE.DBCR("SELECT Name" + GOR.iL + ",Info" + GOR.iL + " FROM Alliance where ID=" + iCAlliance[i]);
                GOR.ISE.dbReader.Read();
                text_cAllianceName[iNum].text = GOR.ISE.dbReader["Name" + GOR.iL].ToString();
                text_cAllianceInfo[iNum].text = GOR.ISE.dbReader["Info" + GOR.iL].ToString();
                img_cAllianceFlag[iNum].sprite = GOR.img_allianceFlag[iCAlliance[i]];
                goCAlliances[iNum].SetActive(true);
                iAlliance[iNum] = iCAlliance[i];
                iNum += 1;
            }
            GOR.ISE.db.Close();
        }
    }
    /// <summary>
    /// Joining is offered only when the player's Alliance is 0 and the PlayerCredit preference,
    /// which is 2 when unset, is positive. No update runs here: the SQL and the target ID are
    /// stored on GUIMsgSelect with e = 2, and a confirmation message is shown.
    /// </summary>
    public void AllianceJoin(int a)
    {
        GOR.ISE.db.Open();
        GOR.ISE.DBCS("SELECT Alliance FROM Country where CountryID=" + GOR.iPlayerCountryID);
        if (System.Convert.ToInt16(GOR.ISE.sqlObj) == 0)
        {
            // The connection is closed on each branch before any message UI is shown.
            GOR.ISE.db.Close();
            int iCredit = PlayerPrefs.GetInt("PlayerCredit", 2);
            if (iCredit > 0)
            {
                GOR.GUIMsgSelect.iAlliance = iAlliance[a];
                GOR.GUIMsgSelect.e = 2;
                GOR.GUIMsgSelect.str = "UPDATE Country SET Alliance = " + iAlliance[a] + " where CountryID = " + GOR.iPlayerCountryID;
                GOR.text_msgSelect.text = GOR.LangSystem.AllianceJoinWarring[GOR.iL];
                GOR.ui_msgSelect.SetActive(true);
            }
            else
            {
                GOR.text_msg.text = GOR.LangSystem.AllianceJoinFail[GOR.iL];
                GOR.ui_msg.SetActive(true);
            }
        }
        else
        {
            GOR.ISE.db.Close();
            GOR.text_msg.text = GOR.LangSystem.HaveAlliance[GOR.iL];
            GOR.ui_msg.SetActive(true);
        }
    }
    /// <summary>
    /// Refused when the player's Alliance is already 0. Otherwise it queues an update setting
    /// Alliance to 0 through the same confirmation dialog, reusing the join warning text.
    /// </summary>
    public void AllianceOut()
    {
        GOR.ISE.db.Open();
        GOR.ISE.DBCS("SELECT Alliance FROM Country where CountryID=" + GOR.iPlayerCountryID);
        if (System.Convert.ToInt16(GOR.ISE.sqlObj) == 0)
        {
            GOR.ISE.db.Close();
            GOR.text_msg.text = GOR.LangSystem.NoAlliance[GOR.iL];
            GOR.ui_msg.SetActive(true);

        }
        else
        {
            GOR.ISE.db.Close();
            GOR.GUIMsgSelect.iAlliance = 0;
            GOR.GUIMsgSelect.e = 2;
            GOR.GUIMsgSelect.str = "UPDATE Country SET Alliance = 0 where CountryID = " + GOR.iPlayerCountryID;
            GOR.text_msgSelect.text = GOR.LangSystem.AllianceJoinWarring[GOR.iL];
            GOR.ui_msgSelect.SetActive(true);
        }
    }
    public void CountryList()
    {
        dropdown_country.options.Clear();
        // A blank first option at index 0 keeps the caption empty until the player picks a
        // country.
        Dropdown.OptionData tOptionData = new Dropdown.OptionData();
        tOptionData.text = string.Empty;
        dropdown_country.options.Add(tOptionData);
        dropdown_country.value = 0;
        dropdown_country.captionText.text = string.Empty;

        //打开数据库
        GOR.ISE.db.Open();
        iSelectCountryID = 0;
        int iL = PlayerPrefs.GetInt("Language", 0);
        GOR.ISE.DBCR("SELECT CountryID,CountryN" + iL + " FROM Country_Source where Status ='正常' order by CountryN" + iL);
        while (GOR.ISE.dbReader.Read())
        {
            int tCountryID = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("CountryID"));
            // Only countries with no row in the Country table qualify.
            GOR.ISE.DBCS("SELECT CountryID FROM Country where CountryID=" + tCountryID);
            if (System.Convert.ToInt16(GOR.ISE.sqlObj) == 0)
            {
                // Cities are read through dbReader2 while dbReader still holds the current country
                // row, whose name is used below. The first city found in the player's hands adds
                // the country once, and the loop then breaks.
                GOR.ISE.DBCR2("SELECT CityID FROM Map_Source where CountryID=" + tCountryID);
                while (GOR.ISE.dbReader2.Read())
                {
                    int tCityID = GOR.ISE.dbReader2.GetInt16(GOR.ISE.dbReader2.GetOrdinal("CityID"));
                    GOR.ISE.DBCS("SELECT CityID FROM Map where CityID=" + tCityID + " and CountryID=" + GOR.iPlayerCountryID);
                    if (System.Convert.ToInt16(GOR.ISE.sqlObj) != 0)
                    {
                        tOptionData = new Dropdown.OptionData();
                        tOptionData.text = GOR.ISE.dbReader["CountryN" + iL].ToString();
                        dropdown_country.options.Add(tOptionData);
                        break;
                    }
                }
            }
        }
        GOR.ISE.db.Close();
    }

    /// <summary>
    /// Maps the dropdown caption back to a CountryID by matching the localized name. Single quotes
    /// are doubled so a name containing one stays a valid SQL literal. With no match,
    /// iSelectCountryID falls back to 0.
    /// </summary>
    public void CountryListSelect()
    {
        GOR.ISE.db.Open();
        int iL = PlayerPrefs.GetInt("Language", 0);
        GOR.ISE.DBCR("SELECT CountryID FROM Country_Source where CountryN" + iL + "= '" + dropdown_country.captionText.text.Replace("'", "''") + "'");
        if (GOR.ISE.dbReader.Read())
        {
            int tCountryID = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("CountryID"));
            iSelectCountryID = tCountryID;
        }
        else
        {
            iSelectCountryID = 0;
        }
        GOR.ISE.db.Close();
    }

    /// <summary>
    /// Does nothing unless a country was selected. It inserts a Country row for the selected
    /// country, moves the player's cities that originally belonged to it over to it, and then
    /// refreshes the map, the play data and the dropdown.
    /// </summary>
    public void ColoniesRenew()
    {
        if (iSelectCountryID != 0)
        {
            GOR.ISE.db.Open();
            GOR.ISE.DBCR("SELECT * FROM Country where CountryID=" + GOR.iPlayerCountryID);
            GOR.ISE.dbReader.Read();
            int tALevel = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ALevel"));
            int tRLevel = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("RLevel"));
            int tFLevel = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("FLevel"));
            int tNLevel = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("NLevel"));
            int tSLevel = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("SLevel"));
            // Each new level is one below the player's, floored. For example, ALevel 3 becomes 2
            // and 0 stays 0, while NLevel drops only when above 1, so 1 stays 1.
            if (tALevel > 0)
                tALevel--;
            if (tRLevel > 0)
                tRLevel--;
            if (tFLevel > 0)
                tFLevel--;
            if (tNLevel > 1)
                tNLevel--;
            if (tSLevel > 0)
                tSLevel--;
            int tAlliance = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Alliance"));
            GOR.ISE.DBCR("SELECT * FROM Country_Source where CountryID=" + iSelectCountryID);
            GOR.ISE.dbReader.Read();
            string n0 = GOR.ISE.dbReader["CountryN0"].ToString();
            string n1 = GOR.ISE.dbReader["CountryN1"].ToString().Replace("'", "''");
            string n2 = GOR.ISE.dbReader["CountryN2"].ToString().Replace("'", "''");
            string n3 = GOR.ISE.dbReader["CountryN3"].ToString().Replace("'", "''");
            string n4 = GOR.ISE.dbReader["CountryN4"].ToString().Replace("'", "''");
            string n5 = GOR.ISE.dbReader["CountryN5"].ToString().Replace("'", "''");
            string n6 = GOR.ISE.dbReader["CountryN6"].ToString().Replace("'", "''");
            string n7 = GOR.ISE.dbReader["CountryN7"].ToString().Replace("'", "''");
            string n8 = GOR.ISE.dbReader["CountryN8"].ToString().Replace("'", "''");
            string n9 = GOR.ISE.dbReader["CountryN9"].ToString().Replace("'", "''");
            string n10 = GOR.ISE.dbReader["CountryN10"].ToString().Replace("'", "''");
            string n11 = GOR.ISE.dbReader["CountryN11"].ToString().Replace("'", "''");
            string n12 = GOR.ISE.dbReader["CountryN12"].ToString().Replace("'", "''");
            n0 = n0.Replace("'", "''");
            int rR = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ColorR"));
            int rG = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ColorG"));
            int rB = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ColorB"));
            // The new country takes its thirteen names and its colour from Country_Source, the
            // player's alliance, the reduced levels, and fixed starting values for Policy, Money
            // and the four GDP columns.
            GOR.ISE.DBCN("INSERT INTO Country(CountryID,CountryN0,CountryN1,CountryN2,CountryN3,CountryN4,CountryN5,CountryN6,CountryN7,CountryN8,CountryN9,CountryN10,CountryN11,CountryN12,Policy,Money,LGDP,AGDP,IGDP,BGDP,ALevel,RLevel,FLevel,NLevel,SLevel,ColorR,ColorG,ColorB,Alliance) VALUES ("+iSelectCountryID+",'" + n0 + "','" + n1 + "','" + n2 + "','" + n3 + "','" + n4 + "','" + n5 + "','" + n6 + "','" + n7 + "','" + n8 + "','" + n9 + "','" + n10 + "','" + n11 + "','" + n12 + "',5,0,10,20,20,10," + tALevel + "," + tRLevel + "," + tFLevel + "," + tNLevel + "," + tSLevel + "," + rR + "," + rG + "," + rB + "," + tAlliance + ")");
            // Every source city of the chosen country that the player now owns is handed to it,
            // with Capital cleared and Recruit set to 1.
            GOR.ISE.DBCR2("SELECT CityID FROM Map_Source where CountryID=" + iSelectCountryID);
            while (GOR.ISE.dbReader2.Read())
            {
                int tCityID = GOR.ISE.dbReader2.GetInt16(GOR.ISE.dbReader2.GetOrdinal("CityID"));
                GOR.ISE.DBCS("SELECT CityID FROM Map where CityID=" + tCityID + " and CountryID=" + GOR.iPlayerCountryID);
                if (System.Convert.ToInt16(GOR.ISE.sqlObj) != 0)
                {
                    GOR.ISE.DBCN("UPDATE Map SET CountryID = " + iSelectCountryID + ",Capital=0,Recruit=1 where CityID=" + tCityID);
                }
            }
            GOR.ISE.db.Close();
            // Rebuilding runs after the connection closes. Because the restored country now has a
            // Country row, the refilled dropdown no longer offers it.
            GOR.MAP.ReBuildMap();
            GOR.IniMain.IniDataPlay();
            CountryList();
            // Makes the next MsgBtnFullColActive call leave the full-screen collider up and only
            // reset the flag.
            GOR.SYS.iMsgColActive = 1;
            GOR.text_msg.text = GOR.LangSystem.ColonysResumeSuccess[GOR.iL];
            GOR.ui_msg.SetActive(true);


        }
    }
}
