/*
 * Shows and buys armament upgrades for one of the player's five services. MenuSwitch records the
 * chosen service and maps it to two values: a name matched in the Armament table, and a one-letter
 * prefix that picks the Country level column. It then highlights the tab and calls
 * ShowArmamentData, which reads the player's level and fills the current and next-level panels
 * from the database. ArmamentUpgrade relies on the price that ShowArmamentData wrote into the
 * upgrade panel. It hands a prepared UPDATE to the confirm dialog instead of running it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Data; // ADO.Net - 引用
using Mono.Data.Sqlite;
using UnityEngine.Networking;
using UnityEngine.Advertisements;

public class GUIArmament : MonoBehaviour
{
    public GOR GOR;

    public RawImage[] goMenu;
    public Image img_activeIMG;
    public Text text_activeTypeName;
    public Text text_activeLevel;
    public Text text_activePrice;
    public Text text_activeInfo;
    public Image img_upgradeIMG;
    public Text text_upgradeTypeName;
    public Text text_upgradeLevel;
    public Text text_upgradePrice;
    public Text text_upgradeInfo;

    /// <summary>
    /// Player's current level in the selected service, read by ShowArmamentData and checked again
    /// by ArmamentUpgrade; 5 is the top level.
    /// </summary>
    public int iSerLevel;

    /// <summary>
    /// Service name matched against Armament.Services0; sSer is put before "Level" to pick the
    /// Country column, so case 1 reads RLevel.
    /// </summary>
    public string sServices;
    public string sSer;

    public void MenuSwitch(int s)
    {
        // Both panels are cleared first, so at level 0 or 5 the unused panel shows "None" with a
        // transparent image.
        img_activeIMG.sprite = null;
        img_activeIMG.color = new Color(0, 0, 0, 0);
        text_activeTypeName.text = "None";
        text_activeLevel.text = null;
        text_activePrice.text = null;
        text_activeInfo.text = null;

        img_upgradeIMG.sprite = null;
        img_upgradeIMG.color = new Color(0, 0, 0, 0);
        text_upgradeTypeName.text = "None";
        text_upgradeLevel.text = null;
        text_upgradePrice.text = null;
        text_upgradeInfo.text = null;

        GOR.GUIMsgSelect.iBuyServices = s;

        // An index outside 0 to 4 leaves sServices and sSer as they were, and goMenu[s] below then
        // throws.
        switch (s)
        {
            case 0:
                {
                    sServices = "Army";
                    sSer = "A";
                }
                break;
            case 1:
                {
                    sServices = "Armor";
                    sSer = "R";
                }
                break;
            case 2:
                {
                    sServices = "Air Force";
                    sSer = "F";
                }
                break;
            case 3:
                {
                    sServices = "Warship";
                    sSer = "N";
                }
                break;
            case 4:
                {
                    sServices = "Submarine";
                    sSer = "S";
                }
                break;
        }

        // Dims all five tabs, then highlights the chosen one.
        for (int i = 0; i < 5; i++)
        {
            goMenu[i].color = new Color(0, 0, 0, 0.41f);
        }

        goMenu[s].color = new Color(0, 0.2f, 0.6f, 1);

        ShowArmamentData();
    }

    public void ShowArmamentData()
    {
        GOR.ISE.db.Open();

        GOR.ISE.DBCS("SELECT " + sSer + "Level FROM Country where CountryID =" + GOR.iPlayerCountryID);
        // A level outside 0 to 5 would index past the level names when the next level is shown.
        iSerLevel = Convert.ToInt16(GOR.ISE.sqlObj);

        // Level 0 means nothing is owned yet, so the current panel stays cleared.
        if (iSerLevel != 0)
        {
            img_activeIMG.color = new Color(1, 1, 1, 1);

            GOR.ISE.DBCR("SELECT * FROM Armament where Services0 = '" + sServices + "' and Level = " + iSerLevel);
            if (GOR.ISE.dbReader.Read())
            {
                // The row's ID column is also the index into GOR.img_armament.
                img_activeIMG.sprite = GOR.img_armament[GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ID"))];
                text_activeTypeName.text = GOR.ISE.dbReader["Type0"].ToString();
                text_activeLevel.text = GOR.g_sArmyLevel[iSerLevel];
                text_activePrice.text = GOR.ISE.dbReader["Price"].ToString();
                text_activeInfo.text = GOR.ISE.dbReader["Info0"].ToString();
            }
        }

        // At level 5 there is no next tier, so the upgrade panel stays at "None".
        if (iSerLevel < 5)
        {
            img_upgradeIMG.color = new Color(1, 1, 1, 1);

            GOR.ISE.DBCR("SELECT * FROM Armament where Services0 = '" + sServices + "' and Level = " + (iSerLevel+1));
            if (GOR.ISE.dbReader.Read())
            {
                img_upgradeIMG.sprite = GOR.img_armament[GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ID"))];
                text_upgradeTypeName.text = GOR.ISE.dbReader["Type0"].ToString();
                text_upgradeLevel.text = GOR.g_sArmyLevel[iSerLevel+1];
                text_upgradePrice.text = GOR.ISE.dbReader["Price"].ToString();
                text_upgradeInfo.text = GOR.ISE.dbReader["Info0"].ToString();
            }
        }

        GOR.ISE.db.Close();
    }

    public void ArmamentUpgrade()
    {
        if (iSerLevel < 5)
        {
            GOR.SYS.iMsgColActive = 1;

            // The price is parsed back from the upgrade panel text, so ShowArmamentData must have
            // filled it for the same service; the money check likewise reads the displayed
            // balance.
            int iPrice = Convert.ToInt32(text_upgradePrice.text);
            if (iPrice > Convert.ToInt32(GOR.text_playerMoney.text))
            {
                //升级没有足够的资金
                GOR.text_msg.text = GOR.LangSystem.ArmyBuyNoMoney[GOR.iL];

                GOR.ui_msg.SetActive(true);

                GOR.goColFullScreen.SetActive(true);
            }
            else
            {
                // Nothing is written here. The UPDATE charges iPrice and sets the level to
                // iSerLevel + 1 in one statement, and it waits in GUIMsgSelect for the player to
                // confirm. At ALevel 2 with price 500 it reads Money = Money-500,ALevel=3.
                GOR.GUIMsgSelect.e = 1;
                GOR.GUIMsgSelect.str = "UPDATE Country SET Money = Money-" + iPrice + "," + sSer + "Level=" + (iSerLevel + 1) + " where CountryID = " + GOR.iPlayerCountryID;

                //购买金额需要？
                GOR.text_msgSelect.text = GOR.LangSystem.ArmyBuy1[GOR.iL] + iPrice + GOR.LangSystem.ArmyBuy2[GOR.iL];

                GOR.ui_msgSelect.SetActive(true);

                GOR.goColFullScreen.SetActive(true);
            }
        }
    }
}
