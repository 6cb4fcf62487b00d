/*
 * Runs the national policy screen. Four spending ratios (livelihood, agriculture, industry,
 * business) are read from the player's Country row and shown with their bonus; whatever is left of
 * 100 percent becomes the tax rate. IniCount loads these figures and the resulting income.
 * MenuSwitch selects one ratio, shows its text and top cities, and ticks the toggle for its value.
 * GDPToggleSelect saves a new value for that ratio and calls IniCount again. The column name in
 * sSer and the cached ratios carry state between calls, so MenuSwitch must run before
 * GDPToggleSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GUIPolicy : MonoBehaviour
{
    public GOR GOR;

    public RawImage[] imgMenu;
    public RawImage imgInsert;
    public Texture[] imgInsertGroup;

    public Toggle[] toggle_playerRatio;

    public Text text_playerPopular;

    public Text text_playerLRatio;
    public Text text_playerARatio;
    public Text text_playerIRatio;
    public Text text_playerBRatio;

    public Text text_playerLivelihoodAdd;
    public Text text_playerAgricultureAdd;
    public Text text_playerIndustryAdd;
    public Text text_playerBusinessAdd;

    public Text text_playerRemainRatio;
    public Text text_playerNotReCity;
    public Text text_playerIncome;

    public Text text_policyTitle;
    public Text text_policy;

    public Slider slider_popular;
    public Slider[] slider_topCity;
    public Text[] text_topCity;



    public int iSerRatio;
    public string sSer, sType;
    /// <summary>
    /// Ratio of the tab picked in MenuSwitch; GDPToggleSelect compares toggle choices against it.
    /// </summary>
    public int iPlayerRatio;
    /// <summary>
    /// Cached by IniCount: iPlayerPRatio holds the LGDP column, and iPlayerRRatio holds the
    /// remainder used as the tax rate.
    /// </summary>
    public int iPlayerPRatio;
    public int iPlayerARatio;
    public int iPlayerIRatio;
    public int iPlayerBRatio;
    public int iPlayerRRatio;

    #region-國家政策-

    public void IniCount()
    {
        int iRatioSum = 0;
        GOR.ISE.db.Open();
        GOR.ISE.DBCR("SELECT LGDP,AGDP,IGDP,BGDP,Popular FROM Country where CountryID=" + GOR.iPlayerCountryID);

        while (GOR.ISE.dbReader.Read())
        {
            // Read into a float so dividing by 100 keeps the fraction: popularity 75 sets the
            // slider to 0.75.
            float iPopular = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Popular"));

            text_playerPopular.text = iPopular + "%";
            slider_popular.value = iPopular / 100;

            iPlayerPRatio = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("LGDP"));
            iPlayerARatio = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("AGDP"));
            iPlayerIRatio = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("IGDP"));
            iPlayerBRatio = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("BGDP"));

            text_playerLRatio.text = iPlayerPRatio + "%";
            text_playerARatio.text = iPlayerARatio + "%";
            text_playerIRatio.text = iPlayerIRatio + "%";
            text_playerBRatio.text = iPlayerBRatio + "%";

            text_playerLivelihoodAdd.text = RatioConvertToAdd(iPlayerPRatio);
            text_playerAgricultureAdd.text = RatioConvertToAdd(iPlayerARatio);
            text_playerIndustryAdd.text = RatioConvertToAdd(iPlayerIRatio);
            text_playerBusinessAdd.text = RatioConvertToAdd(iPlayerBRatio);

            // The remainder is what the four ratios leave of 100: 20 + 10 + 10 + 20 leaves 40%.
            iRatioSum = iPlayerPRatio + iPlayerARatio + iPlayerIRatio + iPlayerBRatio;
            text_playerRemainRatio.text = (100 - iRatioSum) + "%";

        }

        GOR.ISE.DBCS("SELECT count(*) FROM Map where Recruit=0 and CountryID=" + GOR.iPlayerCountryID);

        // Convert.ToString gives an empty string for a null result, which is shown as 0.
        string s = Convert.ToString(GOR.ISE.sqlObj);
        if (s != String.Empty)
        {
            text_playerNotReCity.text = s;
        }
        else
        {
            text_playerNotReCity.text = "0";

        }

        int iMapBusiness = 0;
        // Only cities with Recruit = 0 add their Business, matching CityArmyRecruit, which shows 0
        // income for a recruiting city.
        GOR.ISE.DBCS("SELECT sum(Business) FROM Map where Recruit=0 and CountryID=" + GOR.iPlayerCountryID);
        s = Convert.ToString(GOR.ISE.sqlObj);
        if (s != String.Empty)
        {
            iMapBusiness = Convert.ToInt32(s);
        }

        //收入公式: 商業勢力 x 20(常數) x 全國稅率(0%~40%)
        double iTax = 0;

        // iRatioSum stays 0 if the country row is missing, which would make the tax 100%.
        iPlayerRRatio = 100 - iRatioSum;
        // For example, a remainder of 40 gives iTax 0.4, and a Business sum of 120 yields 120 × 20
        // × 0.4 = 960.
        iTax = iPlayerRRatio * 0.01;
        text_playerIncome.text = "+" + (iMapBusiness * 20 * iTax);

        GOR.ISE.db.Close();
    }

    /// <summary>
    /// Selects policy tab s: 0 livelihood, 1 agriculture, 2 industry, 3 business. Four tab images
    /// are tinted, and another s leaves sSer and sType from the previous call.
    /// </summary>
    public void MenuSwitch(int s)
    {
        imgInsert.texture = imgInsertGroup[s];
        GOR.GUIMsgSelect.iBuyServices = s;
        switch (s)
        {
            case 0:
                sSer = "LGDP";
                sType = "Livelihood";
                iPlayerRatio = iPlayerPRatio;
                text_policyTitle.text = GOR.LangSystem.PolicyLTitle[GOR.iL];
                text_policy.text = GOR.LangSystem.PolicyL[GOR.iL];
                break;
            case 1:
                sSer = "AGDP";
                sType = "Agriculture";
                iPlayerRatio = iPlayerARatio;
                text_policyTitle.text = GOR.LangSystem.PolicyATitle[GOR.iL];
                text_policy.text = GOR.LangSystem.PolicyA[GOR.iL];
                break;

            case 2:
                sSer = "IGDP";
                sType = "Industry";
                iPlayerRatio = iPlayerIRatio;
                text_policyTitle.text = GOR.LangSystem.PolicyITitle[GOR.iL];
                text_policy.text = GOR.LangSystem.PolicyI[GOR.iL];
                break;

            case 3:
                sSer = "BGDP";
                sType = "Business";
                iPlayerRatio = iPlayerBRatio;
                text_policyTitle.text = GOR.LangSystem.PolicyBTitle[GOR.iL];
                text_policy.text = GOR.LangSystem.PolicyB[GOR.iL];
                break;

            default:
                break;
        }

        //因XML無法讀取(/n)，改成用迴圈再轉換
        text_policyTitle.text = text_policyTitle.text.Replace("\\n", "\n");
        text_policy.text = text_policy.text.Replace("\\n", "\n");

        for (int i = 0; i < 4; i++)
        {
            imgMenu[i].color = new Color(0, 0, 0, 0.41f);
        }
        imgMenu[s].color = new Color(0, 0.2f, 0.6f, 1);


        GOR.ISE.db.Open();

        // The ratio is read from the database, not the cache; its value divided by 10 picks the
        // toggle at the end, so 30 ticks toggle_playerRatio[3].
        GOR.ISE.DBCS("SELECT " + sSer + " FROM Country where CountryID =" + GOR.iPlayerCountryID);
        iSerRatio = Convert.ToInt16(GOR.ISE.sqlObj);

        // All five rows are blanked first, so a country with fewer than five cities shows empty
        // rows after its last.
        for (int i = 0; i < 5; i++)
        {
            text_topCity[i].text = " ";
            slider_topCity[i].value = 0;
        }

        if (sType == "Science")
        {
            for (int i = 0; i < 5; i++)
            {
                text_topCity[i].text = " ";
                slider_topCity[i].value = 0;
            }
        }
        else
        {
            // Lists up to five of the player's cities by the tab's Map column, highest first, with
            // names from the column for language index GOR.iL. Each bar is the value over 1000, so
            // 450 fills 0.45.
            GOR.ISE.DBCR("SELECT CityName" + GOR.iL + "," + sType + " FROM Map where CountryID =" + GOR.iPlayerCountryID + " order by " + sType + " DESC limit 5");

            int i = 0;
            while (GOR.ISE.dbReader.Read())
            {
                float iUse = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal(sType));
                text_topCity[i].text = GOR.ISE.dbReader["CityName" + GOR.iL].ToString() + " : " + iUse;
                slider_topCity[i].value = iUse / 1000;
                i += 1;
            }
        }

        GOR.ISE.db.Close();

        // GDPToggleSelect does nothing for a toggle equal to iPlayerRatio, so ticking the current
        // value here saves nothing.
        toggle_playerRatio[iSerRatio / 10].isOn = true;

    }
    /// <summary>
    /// Applies toggle i as a new ratio of i × 10 percent for the column in sSer. It uses
    /// iPlayerRatio from MenuSwitch and iPlayerRRatio from the last IniCount.
    /// </summary>
    public void GDPToggleSelect(int i)
    {

        if (toggle_playerRatio[i].isOn && i * 10 != iPlayerRatio)
        {
            int iNewRat = i * 10;
            int iSub = 0;

            switch (i)
            {
                case 0:
                    iSub = iNewRat - iPlayerRatio;
                    break;
                case 1:
                    iSub = iNewRat - iPlayerRatio;
                    break;
                case 2:
                    iSub = iNewRat - iPlayerRatio;
                    break;
                case 3:
                    iSub = iNewRat - iPlayerRatio;
                    break;
                case 4:
                    iSub = iNewRat - iPlayerRatio;
                    break;
                default:
                    break;
            }

            //要求變更稅率不得高於剩餘稅率數
            if (iSub > iPlayerRRatio)
            {
                // A raise may use only the remaining percentage: with the current ratio at 10 and
                // 20 left, choosing 40 (a raise of 30) is refused and the old toggle is ticked
                // again, while 30 (a raise of 20) is accepted. Lowering gives a negative
                // difference and always passes.
                GOR.text_msg.text = GOR.LangSystem.MsgGDP1[GOR.iL] + iPlayerRRatio + GOR.LangSystem.MsgGDP2[GOR.iL];

                GOR.ui_msg.SetActive(true);
                GOR.goColFullScreen.SetActive(true);

                toggle_playerRatio[iPlayerRatio / 10].isOn = true;
            }
            else
            {
                GOR.ISE.db.Open();

                GOR.ISE.DBCN("UPDATE Country SET " + sSer + "=" + iNewRat + " where CountryID = " + GOR.iPlayerCountryID);

                GOR.ISE.db.Close();

                iPlayerRatio = iNewRat;
            }

            // Reloading recomputes the remainder, the tax and the income shown.
            IniCount();
        }
    }

    /// <summary>
    /// Maps a ratio to its displayed bonus, one step per 10 percent, starting at -1 for 0: 0 gives
    /// -1, 20 gives +1 and 40 gives +3. Any other value returns an empty string.
    /// </summary>
    public string RatioConvertToAdd(int g)
    {
        string s = String.Empty;

        switch (g)
        {
            case 0:
                s = "-1";
                break;
            case 10:
                s = "+0";
                break;
            case 20:
                s = "+1";
                break;
            case 30:
                s = "+2";
                break;
            case 40:
                s = "+3";
                break;
            default:
                break;
        }

        return s;
    }

    #endregion
}
