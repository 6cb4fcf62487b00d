/*
 * Runs one AI turn, against the SQLite game database reached through GOR.ISE, for the countries
 * other than the player's. AIWarInitial resets the situation list. Arms then lets each country buy
 * at most one armament level. DispatchTroops has each country whose Policy is 5 pick a target
 * city, then march, fight or raise new armies. The public fields are scratch state shared by these
 * steps and by SitConAdd, which adds one colored entry to the situation panel and leaves its pool
 * index in ipool for the caller to label. Arms and DispatchTroops each open the database when they
 * start and close it when they finish.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using System.Data;

public class AIWar : MonoBehaviour 
{
    public GOR GOR;

    /// <summary>
    /// Pool index of the situation entry that SitConAdd last placed; DispatchTroops reads it right
    /// after the call to write the entry's text.
    /// </summary>
    public int ipool;

    /// <summary>
    /// Size and attack strength of the army row being processed; ArmyATK is Number times the power
    /// of the army's service at its level.
    /// </summary>
    public int ArmyNumber;
    public long ArmyATK;
    /// <summary>
    /// Attack strength of the target city's garrison, summed over the five services using the
    /// defending country's levels.
    /// </summary>
    public long EArmyATK;

    /// <summary>
    /// Garrison counts of the target city, read from its Army, Armor, Forces, Navy and Submarine
    /// columns in that order.
    /// </summary>
    public long ecaa;
    public long ecar;
    public long ecaf;
    public long ecan;
    public long ecas;

    /// <summary>
    /// ID of the MapArmy_update row being processed; later UPDATE and DELETE statements use it to
    /// address that row.
    /// </summary>
    public string DTID;
    public int CouID;

    /// <summary>
    /// Both are used as CityID values in Map_update queries; 0 means no target.
    /// </summary>
    public int Enemy1;
    public int Enemy2;

    public int ECouID;

    public string CouName;
    public string CouEName;
    public string ECouName;
    public string ECitName;

    /// <summary>
    /// Accumulated height of the situation panel; SitConAdd adds 26 per entry and AIWarInitial
    /// resets it to 0.
    /// </summary>
    public int ConHeight;

    public string AS;
    public int CAlliance;
    /// <summary>
    /// City chosen by the nearest-city search; 0 when no candidate lies closer than the search
    /// radius.
    /// </summary>
    public int SECity;
    public int Policy;


    /// <summary>
    /// The order is needed. ConHeight and the pool index go back to 0 before any entry is added, so
    /// this turn's list starts from the first pool item. Arms runs before DispatchTroops, so levels
    /// bought this turn already count in battles and in newly raised armies.
    /// </summary>
    public void AIWarInitial()
    {
        ConHeight = 0;
        GOR.POL.index = 0;

        CleadInfo();
        Arms();
        DispatchTroops();
    }

    /// <summary>
    /// Runs before Arms and DispatchTroops, so this UI work is done before SitConAdd adds any entry
    /// for the turn.
    /// </summary>
    public void CleadInfo()
    {
        GOR.SYS.GSetFalseALL(GOR.ui_situation_main);
        GOR.MAP.ActEditQuit();
        GOR.goColFullScreen.SetActive(true);
    }

    /// <summary>
    /// Each non-player country that is not named 'Walker' in CountryN0 buys at most one level per
    /// call. The five services are tried in a fixed order: Army, Armor, Air Force, Warship,
    /// Submarine. The first one that is below level 5 and strictly affordable is upgraded, and its
    /// price is taken from Money.
    /// </summary>
    public void Arms()
    {
        GOR.ISE.db.Open();

        GOR.ISE.DBCR("SELECT CountryID,Money,ALevel,RLevel,FLevel,NLevel,SLevel,Policy FROM Country_update where CountryN0!='Walker' and  CountryID!=" + GOR.iPlayerCountryID);

        while (GOR.ISE.dbReader.Read())
        {
            CouID = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("CountryID"));

            int iMoney = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal("Money"));

            int iALevel = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ALevel"));
            int iRLevel = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("RLevel"));
            int iFLevel = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("FLevel"));
            int iNLevel = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("NLevel"));
            int iSLevel = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("SLevel"));
            Policy = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Policy"));


            // Each lookup fetches the price of the next level up. With ALevel 2 the Army price
            // comes from the Level 3 row.
            GOR.ISE.DBCS("SELECT Price FROM Armament where Services0='Army' and Level=" + (iALevel + 1));
            int iAPrice = Convert.ToInt32(GOR.ISE.sqlObj);
            GOR.ISE.DBCS("SELECT Price FROM Armament where Services0='Armor' and Level=" + (iRLevel + 1));
            int iRPrice = Convert.ToInt32(GOR.ISE.sqlObj);
            GOR.ISE.DBCS("SELECT Price FROM Armament where Services0='Air Force' and Level=" + (iFLevel + 1));
            int iFPrice = Convert.ToInt32(GOR.ISE.sqlObj);
            GOR.ISE.DBCS("SELECT Price FROM Armament where Services0='Warship' and Level=" + (iNLevel + 1));
            int iNPrice = Convert.ToInt32(GOR.ISE.sqlObj);
            GOR.ISE.DBCS("SELECT Price FROM Armament where Services0='Submarine' and Level=" + (iSLevel + 1));
            int iSPrice = Convert.ToInt32(GOR.ISE.sqlObj);

            // The else-if chain stops at the first match. Example: Money 1000, ALevel 5, RLevel 2
            // with a price of 800. Army is skipped at the cap, Armor goes to 3 and Money drops to
            // 200. Later services are not tried, even if cheaper.
            if(iALevel!=5 && iMoney> iAPrice)
            {
                GOR.ISE.DBCN("UPDATE Country_update SET ALevel = ALevel+1,Money = Money-"+ iAPrice +" Where CountryID =" + CouID);
            }
            else if(iRLevel != 5 && iMoney > iRPrice)
            {
                GOR.ISE.DBCN("UPDATE Country_update SET RLevel = RLevel+1,Money = Money-" + iRPrice + " Where CountryID =" + CouID);

            }
            else if (iFLevel != 5 && iMoney > iFPrice)
            {
                GOR.ISE.DBCN("UPDATE Country_update SET FLevel = FLevel+1,Money = Money-" + iFPrice + " Where CountryID =" + CouID);

            }
            else if (iNLevel != 5 && iMoney > iNPrice)
            {
                GOR.ISE.DBCN("UPDATE Country_update SET NLevel = NLevel+1,Money = Money-" + iNPrice + " Where CountryID =" + CouID);

            }
            else if (iSLevel != 5 && iMoney > iSPrice)
            {
                GOR.ISE.DBCN("UPDATE Country_update SET SLevel = SLevel+1,Money = Money-" + iSPrice+ " Where CountryID =" + CouID);
            }
        }

        GOR.ISE.db.Close();
    }

    public void CPolicy()
    {

    }

    /// <summary>
    /// c equal to 1 gives an opaque dark red entry; any other value gives a translucent blue-grey
    /// one. Each call grows the panel by 26, so three entries make it 78 high.
    /// </summary>
    public void SitConAdd(int c)
    {
        ConHeight = ConHeight + 26;

        // ipool is taken before indexPoolNum runs. The item styled below is the one at the pool
        // index held before that call.
        ipool = GOR.POL.index;
        GOR.POL.indexPoolNum(GOR.POL.poolSituationItem, GOR.pre_situation_con);
        if (c==1)
        {
            GOR.POL.poolSituationItem[ipool].GetComponent<Image>().color = new Color(0.6f, 0.0f, 0.0f, 1f);
        }
        else
        {
            GOR.POL.poolSituationItem[ipool].GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.6f, 0.6f);
        }
        GOR.POL.poolSituationItem[ipool].GetComponent<RectTransform>().SetParent(GOR.ui_situation_main.GetComponent<RectTransform>());
        // The scale is reset to 1 after reparenting, so the entry takes its size from the panel
        // rather than keeping a scale from before.
        GOR.POL.poolSituationItem[ipool].transform.localScale = new Vector3(1f, 1f, 1f);
        // Only the height is driven. Width stays 0 in sizeDelta, which leaves it to the panel's
        // anchors.
        GOR.ui_situation_main.GetComponent<RectTransform>().sizeDelta = new Vector2(0, ConHeight);
        GOR.POL.poolSituationItem[ipool].transform.localPosition =new Vector3(0, 0, 0);
    }

    /// <summary>
    /// For each non-player country whose Policy is 5, this picks a target city, then handles each
    /// of its map armies. An army within 250 on both axes of the target fights there; any other
    /// army steps toward it. When the country has no armies left, new ones are raised from its city
    /// nearest the target, and part of its other garrisons is pulled into that city.
    /// </summary>
    public void DispatchTroops()
    {
        GOR.ISE.db.Open();
        GOR.ISE.DBCR("SELECT * FROM Country_update where CountryID!=" + GOR.iPlayerCountryID);

        while (GOR.ISE.dbReader.Read())
        {
            Policy = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Policy"));
            // Countries with any other Policy value are skipped entirely this turn.
            if(Policy==5)
            {
                CouID = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("CountryID"));
                Enemy1 = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Enemy1"));
                Enemy2 = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Enemy2"));



                CouEName = GOR.ISE.dbReader["CountryN0"].ToString();

                int iAlliance = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Alliance"));
                // A nonzero Enemy2 replaces Enemy1 as the target.
                if (Enemy2 != 0)
                {
                    Enemy1 = Enemy2;
                }
                CouName = GOR.ISE.dbReader["CountryN" + GOR.iL].ToString();
                CAlliance = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Alliance"));

                // The row is read only when Enemy1 is nonzero. A target that this country already
                // owns, or that is held by a country in the same nonzero alliance, is dropped.
                GOR.ISE.DBCR2("SELECT Alliance,CountryID FROM Map_update where CityID=" + Enemy1);
                if(Enemy1 != 0)
                {
                    if (GOR.ISE.dbReader2.Read())
                    {
                        int cEAlliance = GOR.ISE.dbReader2.GetInt16(GOR.ISE.dbReader2.GetOrdinal("Alliance"));
                        int cECouID = GOR.ISE.dbReader2.GetInt16(GOR.ISE.dbReader2.GetOrdinal("CountryID"));
                        if (CouID == cECouID)
                        {
                            Enemy1 = 0;
                        }
                        else if (CAlliance != 0)
                        {
                            if (CAlliance == cEAlliance)
                            {
                                Enemy1 = 0;
                            }
                        }
                        

                    }
                }
                

                // If Enemy2 is set, it is restored as the target here. Only when both are zero
                // does the search below choose a new city.
                if(Enemy1 == 0 && Enemy2 != 0)
                {
                    Enemy1 = Enemy2;
                }
                else if(Enemy1 == 0)
                {
                    // Nearest-city search. For each city this country owns, every city it does not
                    // own is checked, and the closest pair below 16500 wins. With a nonzero
                    // alliance, cities of that alliance are excluded. Example: own cities at (0,0)
                    // and (1000,0) and a foreign city at (1200,0) give a distance of 200, so that
                    // city is chosen.
                    GOR.ISE.DBCR2("SELECT CityID,x_axis,y_axis FROM Map_update where CountryID= " + CouID);
                    SECity = 0;
                    float cL = 16500;

                    while (GOR.ISE.dbReader2.Read())
                    {
                        float cx_axis = GOR.ISE.dbReader2.GetFloat(GOR.ISE.dbReader2.GetOrdinal("x_axis"));
                        float cy_axis = GOR.ISE.dbReader2.GetFloat(GOR.ISE.dbReader2.GetOrdinal("y_axis"));
                        Vector3 World_Pos1 = new Vector3(cx_axis, cy_axis, 0);
                        // The candidate query runs again for each own city, so dbReader3 starts
                        // fresh on each pass of the outer loop.
                        if (CAlliance == 0)
                        {
                            GOR.ISE.DBCR3("SELECT CityID,x_axis,y_axis FROM Map_update where CountryID != " + CouID);
                        }
                        else
                        {
                            GOR.ISE.DBCR3("SELECT CityID,x_axis,y_axis FROM Map_update where CountryID != " + CouID + " and Alliance!= " + CAlliance);
                        }
                        

                        while (GOR.ISE.dbReader3.Read())
                        {
                            int cCityID = GOR.ISE.dbReader3.GetInt16(GOR.ISE.dbReader3.GetOrdinal("CityID"));
                            float cx_axis2 = GOR.ISE.dbReader3.GetFloat(GOR.ISE.dbReader3.GetOrdinal("x_axis"));
                            float cy_axis2 = GOR.ISE.dbReader3.GetFloat(GOR.ISE.dbReader3.GetOrdinal("y_axis"));
                            Vector3 World_Pos2 = new Vector3(cx_axis2, cy_axis2, 0);
                            float distance = Vector3.Distance(World_Pos1, World_Pos2);

                            if (distance < cL)
                            {
                                cL = distance;
                                SECity = cCityID;
                            }
                        }
                    }
                    // The choice is stored in the country row, so later turns keep this target
                    // until it is cleared. A result of 0 is stored as well.
                    GOR.ISE.DBCN("UPDATE Country_update SET Enemy1 = "+ SECity +" Where CountryID ="+CouID);
                    Enemy1 = SECity;
                }
                // When no target was found, this country neither moves armies nor raises new ones
                // this turn.
                if (Enemy1 == 0)
                {
                    continue;
                }

                // The army loop walks dbReader2. The lookups inside it use DBCR3 and dbReader3
                // only, which keeps dbReader2 on the army rows.
                GOR.ISE.DBCR2("SELECT * FROM MapArmy_update where CountryID = "+CouID);
                while (GOR.ISE.dbReader2.Read())
                {
                    DTID = GOR.ISE.dbReader2["ID"].ToString();
                    ArmyNumber = GOR.ISE.dbReader2.GetInt32(GOR.ISE.dbReader2.GetOrdinal("Number"));

                    long SPower =0;
                    AS =GOR.ISE.dbReader2["Services"].ToString();
                    // The service letter selects the power table, indexed by the army's Level. Any
                    // other letter leaves SPower at 0, which gives the army no attack strength.
                    switch (AS)
                    {
                        case "A":
                            SPower = Convert.ToInt64(GOR.g_sArmyAPower[GOR.ISE.dbReader2.GetInt16(GOR.ISE.dbReader2.GetOrdinal("Level"))]);
                            break;
                        case "F":
                            SPower = Convert.ToInt64(GOR.g_sArmyFPower[GOR.ISE.dbReader2.GetInt16(GOR.ISE.dbReader2.GetOrdinal("Level"))]);
                            break;
                        case "N":
                            SPower = Convert.ToInt64(GOR.g_sArmyNPower[GOR.ISE.dbReader2.GetInt16(GOR.ISE.dbReader2.GetOrdinal("Level"))]);
                            break;
                        case "R":
                            SPower = Convert.ToInt64(GOR.g_sArmyRPower[GOR.ISE.dbReader2.GetInt16(GOR.ISE.dbReader2.GetOrdinal("Level"))]);
                            break;
                        case "S":
                            SPower = Convert.ToInt64(GOR.g_sArmySPower[GOR.ISE.dbReader2.GetInt16(GOR.ISE.dbReader2.GetOrdinal("Level"))]);
                            break;
                    }

                    ArmyATK = ArmyNumber * SPower;



                    float x_axis = GOR.ISE.dbReader2.GetFloat(GOR.ISE.dbReader2.GetOrdinal("x_axis"));
                    float y_axis = GOR.ISE.dbReader2.GetFloat(GOR.ISE.dbReader2.GetOrdinal("y_axis"));



                    // The target city row is read again for each army. It supplies the
                    // coordinates, the localized city name and the current owner.
                    GOR.ISE.DBCR3("SELECT * FROM Map_update where CityID=" + Enemy1);
                    GOR.ISE.dbReader3.Read();

                    float Ex_axis = GOR.ISE.dbReader3.GetFloat(GOR.ISE.dbReader3.GetOrdinal("x_axis"));
                    float Ey_axis = GOR.ISE.dbReader3.GetFloat(GOR.ISE.dbReader3.GetOrdinal("y_axis"));
                    ECitName = GOR.ISE.dbReader3["CityName" + GOR.iL].ToString();


                    ECouID = GOR.ISE.dbReader3.GetInt16(GOR.ISE.dbReader3.GetOrdinal("CountryID"));

                    // This is a square test, not a distance test. The army must be strictly within
                    // 250 of the city on both x and y to fight; otherwise it moves.
                    if(x_axis>Ex_axis-250 && x_axis < Ex_axis + 250 && y_axis > Ey_axis - 250 && y_axis < Ey_axis + 250)
                    {

                        ecaa = GOR.ISE.dbReader3.GetInt32(GOR.ISE.dbReader3.GetOrdinal("Army"));
                        ecar = GOR.ISE.dbReader3.GetInt32(GOR.ISE.dbReader3.GetOrdinal("Armor"));
                        ecaf = GOR.ISE.dbReader3.GetInt32(GOR.ISE.dbReader3.GetOrdinal("Forces"));
                        ecan = GOR.ISE.dbReader3.GetInt32(GOR.ISE.dbReader3.GetOrdinal("Navy"));
                        ecas = GOR.ISE.dbReader3.GetInt32(GOR.ISE.dbReader3.GetOrdinal("Submarine"));


                        // dbReader3["CountryID"] is read while building this query, before
                        // dbReader3 is re-pointed to the owner's country row.
                        GOR.ISE.DBCR3("SELECT * FROM Country_update where CountryID = " + GOR.ISE.dbReader3["CountryID"].ToString());
                        GOR.ISE.dbReader3.Read();

                        ECouName = GOR.ISE.dbReader3["CountryN" + GOR.iL].ToString();

                        // The defender's strength uses the owner country's current levels for
                        // every service, not levels stored on the garrison.
                        long EASPower = Convert.ToInt64(GOR.g_sArmyAPower[GOR.ISE.dbReader3.GetInt16(GOR.ISE.dbReader3.GetOrdinal("ALevel"))]);
                        long ERSPower = Convert.ToInt64(GOR.g_sArmyRPower[GOR.ISE.dbReader3.GetInt16(GOR.ISE.dbReader3.GetOrdinal("RLevel"))]);
                        long EFSPower = Convert.ToInt64(GOR.g_sArmyFPower[GOR.ISE.dbReader3.GetInt16(GOR.ISE.dbReader3.GetOrdinal("FLevel"))]);
                        long ENSPower = Convert.ToInt64(GOR.g_sArmyNPower[GOR.ISE.dbReader3.GetInt16(GOR.ISE.dbReader3.GetOrdinal("NLevel"))]);
                        long ESSPower = Convert.ToInt64(GOR.g_sArmySPower[GOR.ISE.dbReader3.GetInt16(GOR.ISE.dbReader3.GetOrdinal("SLevel"))]);
                        EArmyATK = (ecaa * EASPower) + (ecar * ERSPower) + (ecaf * EFSPower) + (ecan * ENSPower) + (ecas * ESSPower);


                        // Random.Range(0, 4) with int arguments yields 0 to 3, so a roll of 0
                        // means no loss. Example: ArmyNumber 100, EArmyATK 2000, ArmyATK 1000,
                        // roll 2 gives 100 × 2 / 10 × 2 = 40 lost.
                        double ArmyLoss = ArmyNumber*((double)EArmyATK / (double)ArmyATK) / 10.0 * UnityEngine.Random.Range(0, 4);
                        long Total = ecaa + ecar + ecaf + ecan + ecas;
                        // An empty garrison keeps EArmyLoss at 1.0. That always meets the capture
                        // test below, so an undefended city falls at once.
                        double EArmyLoss = 1.0;
                        if (Total != 0)
                        {
                            // This mirrors the attacker's formula with the ratio inverted.
                            // Example: Total 50, ArmyATK 1000, EArmyATK 2000, roll 3 gives 50 ×
                            // 0.5 / 10 × 3 = 7.5.
                            EArmyLoss = Total * ((double)ArmyATK / (double)EArmyATK) / 10.0 * UnityEngine.Random.Range(0, 4);
                        }


                        

                        // An attack on a city held by the player is shown in red, and any other
                        // attack in the muted color.
                        if (ECouID== GOR.iPlayerCountryID)
                        {
                            SitConAdd(1);
                        }
                        else
                        {
                            SitConAdd(0);
                        }

                        GOR.POL.poolSituationItem[ipool].transform.GetChild(0).GetComponent<Text>().text = CouName+" "+ GOR.LangSystem.Attack[GOR.iL] + " " + ECouName+ " " +ECitName+ " "+ GOR.LangSystem.City[GOR.iL];

                         if (ArmyLoss != 0)
                        {
                            // A loss as large as the army removes its row. A smaller loss is
                            // truncated before subtraction, so 40.9 removes 40.
                            if(ArmyLoss>= ArmyNumber)
                            {
                                GOR.ISE.DBCN(" DELETE FROM MapArmy_update Where ID =" + DTID);
                            }
                            else
                            {
                                GOR.ISE.DBCN("UPDATE MapArmy_update SET Number = Number-" + (long)ArmyLoss + " Where ID =" + DTID);
                            }
                            // The local count is reduced as well, so only survivors are merged
                            // into the garrison if the city is captured below.
                            ArmyNumber -= (int)Math.Min((long)ArmyLoss, ArmyNumber);
                        }

                         // The capture test compares EArmyLoss with the whole garrison.
                         if (EArmyLoss != 0)
                        {
                            // Capture happens when the loss covers the whole garrison, summed over
                            // all five services.
                            if (EArmyLoss >= Total)
                            {
                                // Ownership and alliance pass to the attacker, the garrison is
                                // emptied and Capital is set to 0.
                                GOR.ISE.DBCN("UPDATE Map_update SET Alliance="+iAlliance+",Capital=0,CountryID = " + CouID + ",Army = 0,Armor = 0,Forces = 0,Navy = 0,Submarine=0,Recruit=1 Where CityID = " + Enemy1);
                                
                                // If the attacker's CountryN0 is 'Walker', the captured city
                                // instead gets Alliance 0, Capital 3 and Recruit 0.
                                if(CouEName== "Walker")
                                {
                                    GOR.ISE.DBCN("UPDATE Map_update SET Alliance=0,Capital=3,Recruit=0 Where CityID = "+ Enemy1);
                                }

                                GOR.POL.poolSituationItem[ipool].transform.GetChild(0).GetComponent<Text>().text = GOR.POL.poolSituationItem[ipool].transform.GetChild(0).GetComponent<Text>().text + ","+ GOR.LangSystem.TakeOver[GOR.iL];
                                // A defender left with no cities loses its country row and all of
                                // its map armies.
                                GOR.ISE.DBCR3("SELECT CountryID FROM Map_update where  CountryID = " + ECouID);
                                if (!GOR.ISE.dbReader3.Read())
                                {
                                    GOR.ISE.DBCN(" DELETE FROM Country_update Where CountryID =" + ECouID);
                                    GOR.ISE.DBCN(" DELETE FROM MapArmy_update Where CountryID =" + ECouID);
                                }
                                // What is left of the attacking army joins the captured city's
                                // garrison in its own service column. Its map row is then removed.
                                switch (AS)
                                {
                                    case "A":
                                        GOR.ISE.DBCN("UPDATE Map_update SET Army = Army+" + ArmyNumber + " Where CityID = " + Enemy1);
                                        break;
                                    case "F":
                                        GOR.ISE.DBCN("UPDATE Map_update SET Forces = Forces+" + ArmyNumber + " Where CityID = " + Enemy1);
                                        break;
                                    case "N":
                                        GOR.ISE.DBCN("UPDATE Map_update SET Navy = Navy+" + ArmyNumber + " Where CityID = " + Enemy1);
                                        break;
                                    case "R":
                                        GOR.ISE.DBCN("UPDATE Map_update SET Armor = Armor+" + ArmyNumber + " Where CityID = " + Enemy1);
                                        break;
                                    case "S":
                                        GOR.ISE.DBCN("UPDATE Map_update SET Submarine = Submarine+" + ArmyNumber + " Where CityID = " + Enemy1);
                                        break;
                                }
                                GOR.ISE.DBCN(" DELETE FROM MapArmy_update Where ID =" + DTID);

                                // Every country that targeted this city, the attacker included,
                                // has Enemy1 cleared, so the next turn chooses again.
                                GOR.ISE.DBCN("UPDATE Country_update SET Enemy1=0 Where Enemy1 = "+Enemy1);

                            }
                            else
                            {
                                // Without a capture, the same EArmyLoss is taken from each service
                                // separately, and each count stops at zero. Example: EArmyLoss 7.5
                                // with Army 5 and Navy 20 leaves Army 0 and Navy 13.
                                if(EArmyLoss >= ecaa)
                                {
                                    GOR.ISE.DBCN("UPDATE Map_update SET Army = 0 Where  CityID = " + Enemy1);
                                }
                                else
                                {
                                    GOR.ISE.DBCN("UPDATE Map_update SET Army = Army-" + (long)EArmyLoss + " Where  CityID = " + Enemy1);
                                }
                                if (EArmyLoss >= ecar)
                                {
                                    GOR.ISE.DBCN("UPDATE Map_update SET Armor = 0 Where  CityID = " + Enemy1);
                                }
                                else
                                {
                                    GOR.ISE.DBCN("UPDATE Map_update SET Armor = Armor-" + (long)EArmyLoss + " Where  CityID = " + Enemy1);
                                }
                                if (EArmyLoss >= ecaf)
                                {
                                    GOR.ISE.DBCN("UPDATE Map_update SET Forces = 0 Where  CityID = " + Enemy1);
                                }
                                else
                                {
                                    GOR.ISE.DBCN("UPDATE Map_update SET Forces = Forces-" + (long)EArmyLoss + " Where  CityID = " + Enemy1);
                                }
                                if (EArmyLoss >= ecan)
                                {
                                    GOR.ISE.DBCN("UPDATE Map_update SET Navy = 0 Where  CityID = " + Enemy1);
                                }
                                else
                                {
                                    GOR.ISE.DBCN("UPDATE Map_update SET Navy = Navy-" + (long)EArmyLoss + " Where  CityID = " + Enemy1);
                                }
                                if (EArmyLoss >= ecas)
                                {
                                    GOR.ISE.DBCN("UPDATE Map_update SET Submarine = 0 Where  CityID = " + Enemy1);
                                }
                                else
                                {
                                    GOR.ISE.DBCN("UPDATE Map_update SET Submarine = Submarine-" + (long)EArmyLoss + " Where  CityID = " + Enemy1);
                                }

                                // A non-player defender that holds its city is set to Policy 5,
                                // the value this method acts on, and gets fixed GDP values. Any
                                // later pass over its row treats it as an attacker. The player's
                                // country is excluded by the WHERE clause.
                                GOR.ISE.DBCN("UPDATE Country_update SET Policy=5,LGDP=10,AGDP=20,IGDP=20,BGDP=20 where CountryID ="+ ECouID + " and CountryID!="+ GOR.iPlayerCountryID);


                            }
                        }
                    }
                    else
                    {
                        Vector3 World_Pos1 = new Vector3(x_axis, y_axis, 0);
                        Vector3 World_Pos2 = new Vector3(Ex_axis, Ey_axis, 0);
                        float distance = Vector3.Distance(World_Pos1, World_Pos2);

                        // Moves the army 250 units along the straight line to the target: new x =
                        // x + (Ex − x) × 250 / distance, and the same for y. Example: (0,0) toward
                        // (1000,0) ends at (250,0). Outside the square, distance is at least 250,
                        // so the step never passes the city.
                        GOR.ISE.DBCN("UPDATE MapArmy_update SET x_axis = ((" + Ex_axis + "-x_axis)*250+x_axis*"+ distance + ")/"+ distance + ",y_axis = ((" + Ey_axis + "-y_axis)*250+y_axis*"+ distance + ")/"+ distance + " Where ID =" + DTID);
                    }

                }

                // This runs after the army loop, so it sees any rows deleted in battle. New armies
                // are raised only when none of this country's armies remain.
                GOR.ISE.DBCR2("SELECT * FROM MapArmy_update where CountryID = " + CouID + " limit 1");
                SECity = 0;
                if (!GOR.ISE.dbReader2.Read())
                {
                    GOR.ISE.DBCR2("SELECT * FROM Map_update where CityID = " + Enemy1);
                    GOR.ISE.dbReader2.Read();
                    // Place of the target city decides which services are sent. Value 1 sends Army
                    // and Armor; value 2 sends Navy and Submarine, plus Army when the source city
                    // is close. Forces are sent in both cases.
                    int iPlaceE = GOR.ISE.dbReader2.GetInt16(GOR.ISE.dbReader2.GetOrdinal("Place"));
                    float x_axisE = GOR.ISE.dbReader2.GetFloat(GOR.ISE.dbReader2.GetOrdinal("x_axis"));
                    float y_axisE = GOR.ISE.dbReader2.GetFloat(GOR.ISE.dbReader2.GetOrdinal("y_axis"));
                    Vector3 p_axisE = new Vector3(x_axisE, y_axisE, 0);

                    // The same nearest search as before, run from the target's side. SAC ends up
                    // as the own city closest to the target, and cL holds that distance.
                    GOR.ISE.DBCR3("SELECT CityID,x_axis,y_axis FROM Map_update where CountryID= " + CouID);
                    int SAC=0;
                    float cL = 16500;
                    while (GOR.ISE.dbReader3.Read())
                    {
                        int dCityID = GOR.ISE.dbReader3.GetInt16(GOR.ISE.dbReader3.GetOrdinal("CityID"));
                        float dx_axis = GOR.ISE.dbReader3.GetFloat(GOR.ISE.dbReader3.GetOrdinal("x_axis"));
                        float dy_axis = GOR.ISE.dbReader3.GetFloat(GOR.ISE.dbReader3.GetOrdinal("y_axis"));
                        Vector3 p_axisd = new Vector3(dx_axis, dy_axis, 0);
                        float distance = Vector3.Distance(p_axisd, p_axisE);

                        if (distance < cL)
                        {
                            cL = distance;
                            SAC = dCityID;
                        }
                    }
                        GOR.ISE.DBCR2("SELECT * FROM Map_update where CityID = " + SAC);
                        GOR.ISE.dbReader2.Read();

                        int iPlace = GOR.ISE.dbReader2.GetInt16(GOR.ISE.dbReader2.GetOrdinal("Place"));
                        int tArmy = GOR.ISE.dbReader2.GetInt32(GOR.ISE.dbReader2.GetOrdinal("Army"));
                        int tArmor = GOR.ISE.dbReader2.GetInt32(GOR.ISE.dbReader2.GetOrdinal("Armor"));
                        int tForces = GOR.ISE.dbReader2.GetInt32(GOR.ISE.dbReader2.GetOrdinal("Forces"));
                        int tNavy = GOR.ISE.dbReader2.GetInt32(GOR.ISE.dbReader2.GetOrdinal("Navy"));
                        int tSubmarine = GOR.ISE.dbReader2.GetInt32(GOR.ISE.dbReader2.GetOrdinal("Submarine"));
                        float x_axis = GOR.ISE.dbReader2.GetFloat(GOR.ISE.dbReader2.GetOrdinal("x_axis"));
                        float y_axis = GOR.ISE.dbReader2.GetFloat(GOR.ISE.dbReader2.GetOrdinal("y_axis"));
                        // These levels come from the outer country row read through dbReader, so
                        // new armies are created at the country's current levels.
                        int iALevel = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ALevel"));
                        int iRLevel = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("RLevel"));
                        int iFLevel = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("FLevel"));
                        int iNLevel = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("NLevel"));
                        int iSLevel = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("SLevel"));

                        if (iPlaceE == 1)
                        {
                            if(tArmy> 2)
                            {
                                // Each new army starts at the source city, offset by a random
                                // integer from −50 to 49 on each axis. Example: Army 10 sends 6
                                // and leaves 4 in the city.
                                GOR.ISE.DBCN("INSERT INTO MapArmy_update (x_axis,y_axis,CountryID,CityID,Services,Level,Number,Action) VALUES (" + (x_axis + UnityEngine.Random.Range(-50, 50)) + "," + (y_axis + UnityEngine.Random.Range(-50, 50)) + "," + CouID + "," + SAC + ",'A'," + iALevel + "," + (int)(tArmy * 0.6) + ",0 )");
                                GOR.ISE.DBCN("UPDATE Map_update SET Army=" + (long)(tArmy * 0.4) + " Where  CityID = " + SAC);
                            }
                            if(tArmor>2)
                            {
                                GOR.ISE.DBCN("INSERT INTO MapArmy_update (x_axis,y_axis,CountryID,CityID,Services,Level,Number,Action) VALUES (" + (x_axis + UnityEngine.Random.Range(-50, 50)) + "," + (y_axis + UnityEngine.Random.Range(-50, 50)) + "," + CouID + "," + SAC + ",'R'," + iRLevel + "," + (int)(tArmor * 0.5)+ ",0 )");
                                GOR.ISE.DBCN("UPDATE Map_update SET Armor=" + (long)(tArmor * 0.5) + " Where  CityID = " + SAC);
                            }
                        }
                        else if (iPlaceE == 2)
                        {
                            if (tNavy > 2)
                            {
                                GOR.ISE.DBCN("INSERT INTO MapArmy_update (x_axis,y_axis,CountryID,CityID,Services,Level,Number,Action) VALUES (" + (x_axis + UnityEngine.Random.Range(-50, 50)) + "," + (y_axis + UnityEngine.Random.Range(-50, 50)) + "," + CouID + "," + SAC + ",'N'," + iNLevel + "," + (int)(tNavy * 0.7)+ ",0 )");
                                GOR.ISE.DBCN("UPDATE Map_update SET Navy=" + (long)(tNavy *0.3 ) + " Where  CityID = " + SAC);
                            }
                            if (tSubmarine>2)
                            {
                                GOR.ISE.DBCN("INSERT INTO MapArmy_update (x_axis,y_axis,CountryID,CityID,Services,Level,Number,Action) VALUES (" + (x_axis + UnityEngine.Random.Range(-50, 50)) + "," + (y_axis + UnityEngine.Random.Range(-50, 50)) + "," + CouID + "," + SAC + ",'S'," + iSLevel + "," + (int)(tSubmarine * 0.5)+ ",0 )");
                                GOR.ISE.DBCN("UPDATE Map_update SET Submarine=" + (long)(tSubmarine * 0.5) + " Where  CityID = " + SAC);
                            }
                            // Army units join a Place 2 attack only when the source city is within
                            // 500 of the target.
                            if(cL<500 && tArmy > 2)
                            {
                                GOR.ISE.DBCN("INSERT INTO MapArmy_update (x_axis,y_axis,CountryID,CityID,Services,Level,Number,Action) VALUES (" + (x_axis + UnityEngine.Random.Range(-50, 50)) + "," + (y_axis + UnityEngine.Random.Range(-50, 50)) + "," + CouID + "," + SAC + ",'A'," + iALevel + "," + (int)(tArmy * 0.6) + ",0 )");
                                GOR.ISE.DBCN("UPDATE Map_update SET Army=" + (long)(tArmy * 0.4) + " Where  CityID = " + SAC);
                            }
                        }
                        // Forces are raised whatever the target's Place, with 80 percent sent.
                        if (tForces>2)
                        {
                            GOR.ISE.DBCN("INSERT INTO MapArmy_update (x_axis,y_axis,CountryID,CityID,Services,Level,Number,Action) VALUES (" + (x_axis + UnityEngine.Random.Range(-50, 50)) + "," + (y_axis + UnityEngine.Random.Range(-50, 50)) + "," + CouID + "," + SAC + ",'F'," + iFLevel + "," + (int)(tForces * 0.8)+ ",0 )");
                            GOR.ISE.DBCN("UPDATE Map_update SET Forces=" + (long)(tForces * 0.2) + " Where  CityID = " + SAC);
                        }
                        // Runs after the new armies leave. Each of the country's other cities
                        // sends part of its garrison to SAC, which refills the source city for
                        // later turns.
                        GOR.ISE.DBCR3("SELECT CityID,Army,Armor,Forces,Navy,Submarine FROM Map_update where CityID != "+SAC+" and CountryID= " + CouID);
                        while (GOR.ISE.dbReader3.Read())
                        {
                            int cCityID = GOR.ISE.dbReader3.GetInt32(GOR.ISE.dbReader3.GetOrdinal("CityID"));
                            tArmy = GOR.ISE.dbReader3.GetInt32(GOR.ISE.dbReader3.GetOrdinal("Army"));
                            if(tArmy!=0)
                            {
                                // The same truncated amount is added to SAC and taken from the
                                // other city, so totals are kept. Example: Armor 10 moves 3, from
                                // 10 × 0.35 = 3.5.
                                GOR.ISE.DBCN("UPDATE Map_update SET Army = Army+" + (long)(tArmy * 0.25) + " Where  CityID = " + SAC);
                                GOR.ISE.DBCN("UPDATE Map_update SET Army = Army-" + (long)(tArmy * 0.25) + " Where  CityID = " + cCityID);
                            }
                            tArmor = GOR.ISE.dbReader3.GetInt32(GOR.ISE.dbReader3.GetOrdinal("Armor"));
                            if (tArmor != 0)
                            {
                                GOR.ISE.DBCN("UPDATE Map_update SET Armor = Armor+" + (long)(tArmor * 0.35) + " Where  CityID = " + SAC);
                                GOR.ISE.DBCN("UPDATE Map_update SET Armor = Armor-" + (long)(tArmor * 0.35) + " Where  CityID = " + cCityID);
                            }
                            tForces = GOR.ISE.dbReader3.GetInt32(GOR.ISE.dbReader3.GetOrdinal("Forces"));
                            if (tForces != 0)
                            {
                                GOR.ISE.DBCN("UPDATE Map_update SET Forces = Forces+" + (long)(tForces * 0.8) + " Where  CityID = " + SAC);
                                GOR.ISE.DBCN("UPDATE Map_update SET Forces = Forces-" + (long)(tForces * 0.8) + " Where  CityID = " + cCityID);
                            }
                            // iPlace is SAC's Place, not the sending city's. Navy and Submarine
                            // are pulled only when SAC's Place is 2.
                            if (iPlace == 2)
                            {
                                tNavy = GOR.ISE.dbReader3.GetInt32(GOR.ISE.dbReader3.GetOrdinal("Navy"));
                                if (tNavy != 0)
                                {
                                    GOR.ISE.DBCN("UPDATE Map_update SET Navy = Navy+" + (long)(tNavy * 0.5) + " Where  CityID = " + SAC);
                                    GOR.ISE.DBCN("UPDATE Map_update SET Navy = Navy-" + (long)(tNavy * 0.5) + " Where  CityID = " + cCityID);
                                }
                                tSubmarine = GOR.ISE.dbReader3.GetInt32(GOR.ISE.dbReader3.GetOrdinal("Submarine"));
                                if (tSubmarine != 0)
                                {
                                    GOR.ISE.DBCN("UPDATE Map_update SET Submarine = Submarine+" + (long)(tSubmarine * 0.5) + " Where  CityID = " + SAC);
                                    GOR.ISE.DBCN("UPDATE Map_update SET Submarine = Submarine-" + (long)(tSubmarine * 0.5) + " Where  CityID = " + cCityID);
                                }
                            }

                        }
                }

            }
        }

        GOR.ISE.db.Close();
    }

}
