/*
 * Carries out the player's map orders for a selected army: placing or moving it on double click,
 * and on single click garrisoning it into a city, attacking a city or attacking another army. Each
 * order reads the selection that GOR holds (army ID, count, power, service, city and coordinates).
 * It writes the outcome to the Map, MapArmy and Country tables while the shared GOR.ISE connection
 * is open, updates the army's pooled map icon, and ends with GOR.MAP.ActEditQuit. Attacks show an
 * explosion between the two units, and an Invoke call clears it and the loss labels two seconds
 * later. An icon renamed "Over" has acted this turn and is skipped by later lookups.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Data; // ADO.Net - 引用
using Mono.Data.Sqlite;
using UnityEngine.Networking;
using UnityEngine.Advertisements;
using Random = UnityEngine.Random;

public class GUIArmyAct : MonoBehaviour
{
    public GOR GOR;

    /// <summary>
    /// Icon of the acting army, found by the lookups in the attack and standby methods and kept so
    /// StopAttackParticle can clear its loss label later.
    /// </summary>
    public GameObject goSelectArmy;

    /// <summary>
    /// GOR.iMapMode picks the action: 1 places a new army drawn from the selected city, 2 moves the
    /// existing army GOR.iSelectArmyID; other modes write nothing but still close the editor.
    /// </summary>
    public void ExeDblclick()
    {
        GOR.ISE.db.Open();
        switch (GOR.iMapMode)
        {
            case 1:
                {
                    // Maps the army's service to the Map column that holds the city's troops of
                    // the same kind.
                    string sBuildServices = GOR.SYS.sGetServices(0, GOR.sSelectArmyServices);
                    if (sBuildServices != "Transport")
                    {
                        // Deducts the deployed troops from the city, then inserts the field army
                        // with Action = 1 so it counts as having acted this turn.
                        GOR.ISE.DBCN("UPDATE Map SET " + sBuildServices + " = " + sBuildServices + " -" + GOR.iSelectArmyNum + " where CityID = " + GOR.iSelectCityID);

                        GOR.ISE.DBCN("INSERT INTO MapArmy (x_axis,y_axis,CountryID,CityID,Services,Level,Number,Action) VALUES (" + GOR.fSelectXaxis + "," + GOR.fSelectYaxis + "," + GOR.iPlayerCountryID + "," + GOR.iSelectCityID + ",'" + GOR.sSelectArmyServices + "'," + GOR.iSelectArmyLv + "," + GOR.iSelectArmyNum + ",1" + " )");
                    }
                    else
                    {
                        // A transport carries up to five cargo slots. Each nonzero armament ID is
                        // deducted from its own city column, and all five ID and count pairs are
                        // stored on the new row so garrisoning can unload them later.
                        for (int i = 0; i < 5; i++)
                        {
                            if (GOR.GUIMapBuild.iTransportArmamentID[i] != 0)
                            {
                                sBuildServices = GOR.SYS.sGetServices(GOR.GUIMapBuild.iTransportArmamentID[i], " ");

                                GOR.ISE.DBCN("UPDATE Map SET " + sBuildServices + " = " + sBuildServices + " -" + GOR.GUIMapBuild.iTransportNumber[i] + " where CityID = " + GOR.iSelectCityID);
                            }
                        }

                        GOR.ISE.DBCN("INSERT INTO MapArmy (x_axis,y_axis,CountryID,CityID,Services,Level,Number,Action,TID0,TNum0,TID1,TNum1,TID2,TNum2,TID3,TNum3,TID4,TNum4) VALUES (" + GOR.fSelectXaxis + "," + GOR.fSelectYaxis + "," + GOR.iPlayerCountryID + "," + GOR.iSelectCityID + ",'" + GOR.sSelectArmyServices + "'," + GOR.iSelectArmyLv + "," + GOR.iSelectArmyNum + ",1"
                            + " ," + GOR.GUIMapBuild.iTransportArmamentID[0] + "," + GOR.GUIMapBuild.iTransportNumber[0]
                            + "," + GOR.GUIMapBuild.iTransportArmamentID[1] + "," + GOR.GUIMapBuild.iTransportNumber[1]
                            + "," + GOR.GUIMapBuild.iTransportArmamentID[2] + "," + GOR.GUIMapBuild.iTransportNumber[2]
                            + "," + GOR.GUIMapBuild.iTransportArmamentID[3] + "," + GOR.GUIMapBuild.iTransportNumber[3]
                            + "," + GOR.GUIMapBuild.iTransportArmamentID[4] + "," + GOR.GUIMapBuild.iTransportNumber[4]
                            + ")");
                    }

                    break;
                }

            case 2:
                {
                    float fX = GOR.fSelectXaxis;

                    // X beyond 16384 is shifted back by 16384, so 16500 is saved as 116.
                    if (fX > 1024 * 16)
                    {
                        fX = GOR.fSelectXaxis - 1024 * 16;
                    }

                    GOR.ISE.DBCN("UPDATE MapArmy SET x_axis = " + fX + ",y_axis = " + GOR.fSelectYaxis + ",Action = 1 where ID = " + GOR.iSelectArmyID);

                    if (GOR.goSelectObject != null)
                    {
                        GOR.goSelectObject.SetActive(false);
                    }

                    break;
                }
        }

        GOR.ISE.db.Close();

        GOR.goNewArmy = null;

        GOR.MAP.ActEditQuit();
    }

    /// <summary>
    /// Dispatches on GOR.iArmyActType: 1 garrison, 2 attack city, 3 attack army; other values do
    /// nothing but the Close below.
    /// </summary>
    public void ExeClick()
    {
        switch (GOR.iArmyActType)
        {
            case 1:
                //驻防
                ArmyGarrisonCity();
                break;
            case 2:
                //攻击城市
                ArmyAttackCity();
                break;
            case 3:
                //攻击部队
                ArmyAttackArmy();
                break;
        }

        GOR.ISE.db.Close();
    }

    public void ArmyGarrisonCity()
    {
        GOR.ISE.db.Open();

        // Capacity is counted per service. Three amounts must together stay within 1000 * 1000000:
        // field armies of the same service in this city other than the moving one, the city's own
        // column, and the moving army.
        string sCityEmptyServices = GOR.SYS.sGetServices(0, GOR.sSelectArmyServices);

        int iStationedArmyNum = 0;

        GOR.ISE.DBCS("SELECT sum(Number) FROM MapArmy WHERE ID!=" + GOR.iSelectArmyID + " and Services = '" + sCityEmptyServices + "' and CityID = " + GOR.iSelectCityID);
        string s = Convert.ToString(GOR.ISE.sqlObj);
        // An empty string means the sum had no value, and the count stays 0.
        if (s != string.Empty)
        {
            iStationedArmyNum = Convert.ToInt32(s);
        }

        int iCityEmptyMax = 1000 * 1000000;
        int iCityEmptyOther = 0;

        // Transports have no Map column of their own, so nothing in the city counts against them.
        if (sCityEmptyServices != "Transport")
        {
            GOR.ISE.DBCS("SELECT " + sCityEmptyServices + " FROM Map WHERE CityID = " + GOR.iSelectCityID);

            iCityEmptyOther = Convert.ToInt32(GOR.ISE.sqlObj);
        }
        else
        {
            iCityEmptyOther = 0;
        }

        if (iStationedArmyNum + iCityEmptyOther + GOR.iSelectArmyNum > iCityEmptyMax)
        {
            //无法驻防，因为城市里面已经没有位置了
            GOR.text_msg.text = GOR.LangSystem.CityArmyFull[GOR.iL];

            GOR.ui_msg.SetActive(true);

            GOR.goColFullScreen.SetActive(true);
        }
        else
        {
            // A combat army merges its count into the city column; a transport instead unloads its
            // cargo.
            if (sCityEmptyServices != "Transport")
            {
                GOR.ISE.DBCN("UPDATE Map SET " + sCityEmptyServices + "=" + sCityEmptyServices + "+" + GOR.iSelectArmyNum + " where CityID = " + GOR.iSelectCityID);
            }
            else
            {
                GOR.ISE.DBCR("SELECT TID0,TNum0,TID1,TNum1,TID2,TNum2,TID3,TNum3,TID4,TNum4 FROM MapArmy WHERE ID = " + GOR.iSelectArmyID);

                GOR.ISE.dbReader.Read();

                int[] iTID = new int[5];
                int[] iTNum = new int[5];

                iTID[0] = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal("TID0"));
                iTID[1] = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal("TID1"));
                iTID[2] = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal("TID2"));
                iTID[3] = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal("TID3"));
                iTID[4] = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal("TID4"));

                iTNum[0] = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal("TNum0"));
                iTNum[1] = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal("TNum1"));
                iTNum[2] = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal("TNum2"));
                iTNum[3] = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal("TNum3"));
                iTNum[4] = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal("TNum4"));

                // If the transport's count no longer matches its cargo total, each cargo count is
                // scaled by the same ratio and truncated. For example, cargo of 60 and 40 on a
                // transport now numbering 50 gives rate 0.5 and adds 30 and 20.
                float fRate = 1;
                int iTSum = iTNum[0] + iTNum[1] + iTNum[2] + iTNum[3] + iTNum[4];
                if (GOR.iSelectArmyNum != iTSum)
                {
                    fRate = (float)GOR.iSelectArmyNum / iTSum;
                }

                for (int i = 0; i < 5; i++)
                {
                    if (iTID[i] != 0)
                    {
                        GOR.ISE.DBCN("UPDATE Map SET " + GOR.SYS.sGetServices(iTID[i], string.Empty) + "=" + GOR.SYS.sGetServices(iTID[i], string.Empty) + "+" + (int)(iTNum[i] * fRate) + " where CityID = " + GOR.iSelectCityID);
                    }
                }
            }

            // The field row is removed once its troops are in the city.
            GOR.ISE.DBCN(" DELETE FROM MapArmy Where ID =" + GOR.iSelectArmyID);
        }

        GOR.ISE.db.Close();

        // Hides the army's icon by scanning the children of every loaded map unit; iFor ends the
        // outer loop once the inner one has found it.
        int iFor = 0;
        for (int i = 0; i < 4; i++)
        {
            if (GOR.MAP.go_mapUnit[i] != null)
            {
                for (int j = 0; j < GOR.MAP.go_mapUnit[i].transform.childCount; j++)
                {
                    GameObject go = GOR.MAP.go_mapUnit[i].transform.GetChild(j).gameObject;

                    // The "Over" test comes first so Convert.ToInt32 never runs on that name; only
                    // pooled icons named after the army ID match.
                    if (go.name != "Over" && Convert.ToInt32(go.name) == GOR.iSelectArmyID && GOR.POL.poolArmyIcon.Contains(go))
                    {
                        go.SetActive(false);

                        iFor = 1;

                        break;
                    }
                }
            }

            if (iFor == 1)
            {
                break;
            }
        }

        GOR.MAP.ActEditQuit();
    }

    public void ArmyAttackCity()
    {
        int iCity = 0;

        // The explosion goes between the army and the selected city.
        StartAttackParticle(GOR.vSelectCity, GOR.goSelectObject.transform.parent.transform);

        // Random.Range with int arguments excludes 4, so the multiplier is 0 to 3; 0 means no
        // loss, and the army has still acted this turn.
        double dArmyLoss = (GOR.iSelectArmyNum * ((double)GOR.iBeSelectArmyPower / GOR.iSelectArmyPower) / 10) * Random.Range(0, 4);

        long iCityAll = GOR.iCityArmysNum + GOR.iCityArmorNum + GOR.iCityForcesNum + GOR.iCityNavyNum + GOR.iCitySubmarineNum;

        // dEnemyLoss starts at 1, so an empty city (iCityAll 0) is always captured, since 1 >= 0
        // below. Otherwise each side's loss is its count times the power ratio over 10: 1000
        // troops at power 100 against power 200 lose 200 times a roll of 0 to 3.
        double dEnemyLoss = 1;

        if (iCityAll != 0)
        {
            dEnemyLoss = (iCityAll * ((double)GOR.iSelectArmyPower / GOR.iBeSelectArmyPower) / 10) * Random.Range(0, 4);
        }

        // Finds the attacker's icon in the map unit whose iMapUnit equals GOR.iSelectArmyMapUnit;
        // child 0 shows the loss and child 3 the service, remaining count and level name.
        for (int i = 0; i < 4; i++)
        {
            if (GOR.MAP.iMapUnit[i] == GOR.iSelectArmyMapUnit)
            {
                for (int j = 0; j < GOR.MAP.go_mapUnit[i].transform.childCount; j++)
                {
                    goSelectArmy = GOR.MAP.go_mapUnit[i].transform.GetChild(j).gameObject;

                    if (goSelectArmy.name != "Over" && Convert.ToInt32(goSelectArmy.name) == GOR.iSelectArmyID && GOR.POL.poolArmyIcon.Contains(goSelectArmy))
                    {
                        goSelectArmy.transform.GetChild(0).GetComponent<TextMesh>().text = "-" + (long)dArmyLoss;

                        goSelectArmy.transform.GetChild(3).GetComponent<TextMesh>().text = GOR.sSelectArmyServices + (GOR.iSelectArmyNum - (long)dArmyLoss) + "\n" + GOR.g_sArmyLevel[GOR.iSelectArmyLv];

                        break;
                    }
                }

                break;
            }
        }

        GOR.textBeSelectArmyLoass.text = "-" + (long)dEnemyLoss;

        // Invoke looks the method up by name, so renaming StopAttackParticle breaks the two-second
        // cleanup.
        Invoke("StopAttackParticle", 2);

        GOR.ISE.db.Open();

        // An army whose loss reaches its count is deleted and its icon hidden. Otherwise it is
        // reduced and marked as acted, its child 1 sprite is set to opaque white, and the icon is
        // renamed "Over".
        if (dArmyLoss >= GOR.iSelectArmyNum)
        {
            GOR.ISE.DBCN(" DELETE FROM MapArmy Where ID =" + GOR.iSelectArmyID);

            goSelectArmy.SetActive(false);
        }
        else
        {
            GOR.ISE.DBCN("UPDATE MapArmy SET Action = 1, Number = Number-" + (long)dArmyLoss + " Where ID =" + GOR.iSelectArmyID);

            goSelectArmy.transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

            goSelectArmy.name = "Over";
        }

        // A roll of 0 leaves the defenders untouched; any loss sets fixed values in the defending
        // country's Policy and GDP columns.
        if (dEnemyLoss != 0)
        {
            GOR.ISE.DBCN("UPDATE Country SET Policy=5,LGDP=10,AGDP=20,IGDP=20,BGDP=20  Where CountryID =" + GOR.iSelectCountryID);

            // Capture: the city takes the player's country and alliance, loses capital status, and
            // has all troop and Recruit columns set to 0.
            if (dEnemyLoss >= iCityAll)
            {
                GOR.ISE.DBCS("SELECT Alliance FROM Country where CountryID =" + GOR.iPlayerCountryID);
                int iNewAlliance = Convert.ToInt16(GOR.ISE.sqlObj);
                GOR.ISE.DBCN("UPDATE Map SET Alliance=" + iNewAlliance + ",Capital=0,CountryID = " + GOR.iPlayerCountryID + ",Army = 0,Armor = 0,Forces = 0,Navy = 0,Submarine=0,Recruit=0 Where CityID = " + GOR.iSelectCityID);

                GOR.text_msg.text = GOR.LangSystem.AttackCityWin[GOR.iL];

                GOR.ui_msg.SetActive(true);

                GOR.imageBeSelectCityFlag.sprite = GOR.img_allFlag[GOR.iPlayerCountryID];

                GOR.goColFullScreen.SetActive(true);

                // If the defender now owns no city, its country row and all its field armies are
                // deleted, and iCity requests a map rebuild after ActEditQuit.
                GOR.ISE.DBCR("SELECT CountryID FROM Map where  CountryID = " + GOR.iSelectCountryID);
                if (!GOR.ISE.dbReader.Read())
                {
                    GOR.ISE.DBCN(" DELETE FROM Country Where CountryID =" + GOR.iSelectCountryID);
                    GOR.ISE.DBCN(" DELETE FROM MapArmy Where CountryID =" + GOR.iSelectCountryID);

                    iCity = 1;
                }
            }
            else
            {
                // Each service loses the full dEnemyLoss separately, so the total loss can be up to
                // five times dEnemyLoss.
                if (dEnemyLoss >= GOR.iCityArmysNum)
                {
                    GOR.ISE.DBCN("UPDATE Map SET Army = 0 Where  CityID = " + GOR.iSelectCityID);
                }
                else
                {
                    GOR.ISE.DBCN("UPDATE Map SET Army = Army-" + ((long)dEnemyLoss).ToString() + " Where  CityID = " + GOR.iSelectCityID);
                }

                if (dEnemyLoss >= GOR.iCityArmorNum)
                {
                    GOR.ISE.DBCN("UPDATE Map SET Armor = 0 Where  CityID = " + GOR.iSelectCityID);
                }
                else
                {
                    GOR.ISE.DBCN("UPDATE Map SET Armor = Armor-" + ((long)dEnemyLoss).ToString() + " Where  CityID = " + GOR.iSelectCityID);
                }

                if (dEnemyLoss >= GOR.iCityForcesNum)
                {
                    GOR.ISE.DBCN("UPDATE Map SET Forces = 0 Where  CityID = " + GOR.iSelectCityID);
                }
                else
                {
                    GOR.ISE.DBCN("UPDATE Map SET Forces = Forces-" + ((long)dEnemyLoss).ToString() + " Where  CityID = " + GOR.iSelectCityID);
                }

                if (dEnemyLoss >= GOR.iCityNavyNum)
                {
                    GOR.ISE.DBCN("UPDATE Map SET Navy = 0 Where  CityID = " + GOR.iSelectCityID);
                }
                else
                {
                    GOR.ISE.DBCN("UPDATE Map SET Navy = Navy-" + ((long)dEnemyLoss).ToString() + " Where  CityID = " + GOR.iSelectCityID);
                }

                if (dEnemyLoss >= GOR.iCitySubmarineNum)
                {
                    GOR.ISE.DBCN("UPDATE Map SET Submarine = 0 Where  CityID = " + GOR.iSelectCityID);
                }
                else
                {
                    GOR.ISE.DBCN("UPDATE Map SET Submarine = Submarine-" + ((long)dEnemyLoss).ToString() + " Where  CityID = " + GOR.iSelectCityID);
                }
            }
        }

        GOR.ISE.db.Close();

        GOR.MAP.ActEditQuit();

        if (iCity == 1)
        {
            GOR.MAP.ReBuildMap();
        }
    }

    /// <summary>
    /// Same flow as ArmyAttackCity, but the defender is the army GOR.iBeSelectArmyID and the
    /// defender count comes from GOR.iCityArmysNum.
    /// </summary>
    public void ArmyAttackArmy()
    {
        StartAttackParticle(GOR.vBeSelectArmy, GOR.goSelectObject.transform.parent.transform);

        double dArmyLoss = (GOR.iSelectArmyNum * ((double)GOR.iBeSelectArmyPower / GOR.iSelectArmyPower) / 10) * Random.Range(0, 4);

        // A zero count is raised to 1 so the defender's loss is not always 0.
        if (GOR.iCityArmysNum == 0)
        {
            GOR.iCityArmysNum = 1;
        }

        double dEnemyLoss = (GOR.iCityArmysNum * ((double)GOR.iSelectArmyPower / GOR.iBeSelectArmyPower) / 10) * Random.Range(0, 4);

        for (int i = 0; i < 4; i++)
        {
            if (GOR.MAP.iMapUnit[i] == GOR.iSelectArmyMapUnit)
            {
                for (int j = 0; j < GOR.MAP.go_mapUnit[i].transform.childCount; j++)
                {
                    goSelectArmy = GOR.MAP.go_mapUnit[i].transform.GetChild(j).gameObject;

                    if (goSelectArmy.name != "Over" && Convert.ToInt32(goSelectArmy.name) == GOR.iSelectArmyID && GOR.POL.poolArmyIcon.Contains(goSelectArmy))
                    {
                        goSelectArmy.transform.GetChild(0).GetComponent<TextMesh>().text = "-" + (long)dArmyLoss;

                        goSelectArmy.transform.GetChild(3).GetComponent<TextMesh>().text = GOR.sSelectArmyServices + (GOR.iSelectArmyNum - (long)dArmyLoss) + "\n" + GOR.g_sArmyLevel[GOR.iSelectArmyLv];

                        break;
                    }
                }

                break;
            }
        }

        GOR.textBeSelectArmyLoass.text = "-" + (long)dEnemyLoss;

        // Updates the defender's label with its remaining count and level name.
        GOR.textBeSelectArmyNum.text = GOR.sBeSelectArmyServices + (GOR.iBeSelectArmyNum - (long)dEnemyLoss) + "\n" + GOR.g_sArmyLevel[GOR.iBeSelectArmyLv];

        Invoke("StopAttackParticle", 2);

        GOR.ISE.db.Open();

        if (dArmyLoss >= GOR.iSelectArmyNum)
        {
            GOR.ISE.DBCN(" DELETE FROM MapArmy Where ID =" + GOR.iSelectArmyID);

            goSelectArmy.SetActive(false);
        }
        else
        {
            GOR.ISE.DBCN("UPDATE MapArmy SET Action = 1, Number = Number-" + (long)dArmyLoss + " Where ID =" + GOR.iSelectArmyID);

            goSelectArmy.transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

            goSelectArmy.name = "Over";
        }

        if (dEnemyLoss != 0)
        {
            // The defender's row is deleted and the selected object hidden when the loss reaches
            // its count. Otherwise only Number is reduced, and the defender's Action is left as it
            // was.
            if (dEnemyLoss >= GOR.iCityArmysNum)
            {
                GOR.ISE.DBCN(" DELETE FROM MapArmy Where ID =" + GOR.iBeSelectArmyID);

                GOR.goSelectObject.SetActive(false);
            }
            else
            {
                GOR.ISE.DBCN("UPDATE MapArmy SET Number = Number-" + (long)dEnemyLoss + " Where ID =" + GOR.iBeSelectArmyID);
            }
        }

        GOR.ISE.db.Close();

        GOR.MAP.ActEditQuit();
    }

    /// <summary>
    /// Ends the army's turn without fighting by setting Action = 1. Outside map mode 1 it also
    /// marks the icon as done, with the child 1 sprite set to opaque white and the name "Over".
    /// </summary>
    public void AmryStandby()
    {
        // The loops break on a match, leaving goSelectArmy on the army's icon.
        for (int i = 0; i < 4; i++)
        {
            if (GOR.MAP.iMapUnit[i] == GOR.iSelectArmyMapUnit)
            {
                for (int j = 0; j < GOR.MAP.go_mapUnit[i].transform.childCount; j++)
                {
                    goSelectArmy = GOR.MAP.go_mapUnit[i].transform.GetChild(j).gameObject;

                    if (goSelectArmy.name != "Over" && Convert.ToInt32(goSelectArmy.name) == GOR.iSelectArmyID && GOR.POL.poolArmyIcon.Contains(goSelectArmy))
                    {
                        break;
                    }
                }

                break;
            }
        }

        GOR.ISE.db.Open();

        GOR.ISE.DBCN("UPDATE MapArmy SET Action = 1 where ID = " + GOR.iSelectArmyID);

        GOR.ISE.db.Close();

        if (GOR.iMapMode != 1)
        {
            goSelectArmy.transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

            goSelectArmy.name = "Over";
        }

        GOR.MAP.ActEditQuit();
    }

    /// <summary>
    /// Places the explosion at the midpoint between the attacker and vSelectObject. Both are scaled
    /// by GOR.MAP.iScale, offset by the scaled map origin and divided by 100 for world units. With
    /// the attacker at (100, 100), the target at (300, 100), scale 1 and origin 0, it lands at (2,
    /// 1).
    /// </summary>
    public void StartAttackParticle(Vector3 vSelectObject, Transform vSelectMapUnit)
    {
        float x = GOR.vSelectArmy.x + (vSelectObject.x - GOR.vSelectArmy.x) / 2;
        float y = GOR.vSelectArmy.y + (vSelectObject.y - GOR.vSelectArmy.y) / 2;

        Vector3 v1 = new Vector3(GOR.MAP.fMapX * GOR.MAP.iScale, GOR.MAP.fMapY * GOR.MAP.iScale, 0);

        Vector3 v2 = new Vector3(x * GOR.MAP.iScale, y * GOR.MAP.iScale, 0);

        Vector3 v3 = v2 - v1;

        GOR.goPtc_explode_01.transform.position = new Vector3(v3.x / 100, v3.y / 100, 0);

        GOR.goPtc_explode_01.SetActive(true);

        GOR.audio_explode.Play();
    }

    /// <summary>
    /// Called by Invoke two seconds after an attack; hides the effect and blanks both loss labels,
    /// each only if still present.
    /// </summary>
    public void StopAttackParticle()
    {
        GOR.goPtc_explode_01.SetActive(false);

        if (GOR.textBeSelectArmyLoass != null)
        {
            GOR.textBeSelectArmyLoass.text = null;
        }

        if (goSelectArmy != null)
        {
            goSelectArmy.transform.GetChild(0).GetComponent<TextMesh>().text = null;
        }
    }
}
