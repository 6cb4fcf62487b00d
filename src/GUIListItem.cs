/*
 * Builds a paged country table of ten rows a page. ReadListContent works out the page count,
 * refreshes each country's CityNum and loads page one. ReadData fills pooled row objects from any
 * query and sizes the list panel to fit them. PagaChange moves one page back or forward by
 * rebuilding the offset query. Each row shows alliance flag, country flag, name, city count and
 * four force totals that merge Map sums with MapArmy units.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Data;
using Mono.Data.Sqlite;

public class GUIListItem : MonoBehaviour
{
    public GOR GOR;
    public GameObject ui_goCountryList_main;
    public GameObject pre_countryListItem;
    public Text text_page;
    /// <summary>
    /// Grows by 30 per row and becomes the list content's height.
    /// </summary>
    public int iPanelHeight;
    /// <summary>
    /// Paging state; PagaChange keeps iPageNow between 1 and iPageAll.
    /// </summary>
    public int iPageAll = 0;
    public int iPageNow = 0;

    public void ReadListContent()
    {
        string sqlstr = "SELECT * FROM Country where  Status = '正常' order by CityNum DESC limit 10";
        iPageNow = 1;
        GOR.ISE.db.Open();
        // Counts every Country row, whatever its status. Rounding up: 23 rows give 23/10+1 = 3
        // pages and 20 rows give 20/10 = 2.
        GOR.ISE.DBCS("SELECT count(*) FROM Country");
        if (System.Convert.ToString(GOR.ISE.sqlObj) != string.Empty)
        {
            int iAllNum = System.Convert.ToInt16(GOR.ISE.sqlObj);
            iPageAll = iAllNum / 10 + 1;
            int iPageModNum = iAllNum % 10;
            if (iPageModNum == 0)
            {
                iPageAll = iAllNum / 10;
            }        
        }
        // Refreshes CityNum first, because every page query orders by it.
        GOR.ISE.DBCR("SELECT * FROM Country where  Status = '正常'");
        while (GOR.ISE.dbReader.Read())
        {
            int iTCountryID = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("CountryID"));
            GOR.ISE.DBCS("SELECT count(*) FROM Map where CountryID=" + iTCountryID);
            if (System.Convert.ToString(GOR.ISE.sqlObj) != string.Empty)
            {
                int iCityNum = System.Convert.ToInt16( GOR.ISE.sqlObj);
                GOR.ISE.DBCN("UPDATE Country SET CityNum = "+iCityNum+" Where CountryID =" + iTCountryID);              
            }
        }
        // Closed here because ReadData opens the connection itself.
        GOR.ISE.db.Close();
        ReadData(sqlstr);
    }

    public void ReadData(string sqlstr)
    {
        iPanelHeight = 0;
        // Called before the rows are laid out again.
        GOR.SYS.GSetFalseALL(ui_goCountryList_main);
        GOR.ISE.db.Open();
        GOR.ISE.DBCR(sqlstr);
        while (GOR.ISE.dbReader.Read())
        {
            iPanelHeight += 30;
            // Takes an index into the pool of row objects, which come from pre_countryListItem.
            int poolCountryInfoItemNum = GOR.POL.iGetPoolNum(GOR.POL.poolCountryInfoItem, pre_countryListItem);
            GOR.POL.poolCountryInfoItem[poolCountryInfoItemNum].GetComponent<RectTransform>().SetParent(ui_goCountryList_main.GetComponent<RectTransform>());
            // SetParent keeps the world transform by default, so the local scale is reset to 1
            // under the new parent.
            GOR.POL.poolCountryInfoItem[poolCountryInfoItemNum].transform.localScale = new Vector3(1, 1, 1);
            ui_goCountryList_main.GetComponent<RectTransform>().sizeDelta = new Vector2(0, iPanelHeight);
            GOR.POL.poolCountryInfoItem[poolCountryInfoItemNum].transform.localPosition = new Vector3(0, 0, 0);
            int CountryID = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("CountryID"));
            int tAlliance = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Alliance"));
            // Alliance 0 hides the alliance flag by setting alpha to 0. Other values pick
            // img_allianceFlag by number and make it opaque.
            if (tAlliance == 0)
            {
                GOR.POL.poolCountryInfoItem[poolCountryInfoItemNum].transform.GetChild(8).GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
            }
            else
            {
                GOR.POL.poolCountryInfoItem[poolCountryInfoItemNum].transform.GetChild(8).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                GOR.POL.poolCountryInfoItem[poolCountryInfoItemNum].transform.GetChild(8).GetComponent<Image>().sprite = GOR.img_allianceFlag[tAlliance];
            }
            GOR.POL.poolCountryInfoItem[poolCountryInfoItemNum].transform.GetChild(9).GetComponent<Image>().sprite = GOR.img_allFlag[CountryID];
            GOR.POL.poolCountryInfoItem[poolCountryInfoItemNum].transform.GetChild(10).GetComponent<Text>().text = GOR.ISE.dbReader["CountryN" + GOR.iL].ToString();
            GOR.POL.poolCountryInfoItem[poolCountryInfoItemNum].transform.GetChild(11).GetComponent<Text>().text = GOR.ISE.dbReader["CityNum" ].ToString();
            // Each of the four totals adds a Map column sum to the MapArmy units of one service
            // letter: Army with A, Armor with R, Forces with F, Navy with N. For example, 1200 in
            // Map and 300 in MapArmy shows 1500.
            GOR.ISE.DBCS("SELECT sum(Army) FROM Map where CountryID=" + CountryID);
            long lT1 = 0;
            long lT2 = 0;
            // A sum over no rows comes back as NULL, which Convert.ToString turns into an empty
            // string, so the part stays 0.
            if (System.Convert.ToString(GOR.ISE.sqlObj) != string.Empty)
            {
                lT1 = System.Convert.ToInt64(GOR.ISE.sqlObj);
            }
            GOR.ISE.DBCS("SELECT sum(Number) FROM MapArmy where Services='A' and CountryID=" + CountryID);
            if (System.Convert.ToString(GOR.ISE.sqlObj) != string.Empty)
            {
                lT2 = System.Convert.ToInt64(GOR.ISE.sqlObj);
            }
            GOR.POL.poolCountryInfoItem[poolCountryInfoItemNum].transform.GetChild(12).GetComponent<Text>().text = System.Convert.ToString(lT1 + lT2);
            GOR.ISE.DBCS("SELECT sum(Armor) FROM Map where CountryID=" + CountryID);
            long lT3 = 0;
            long lT4 = 0;
            if (System.Convert.ToString(GOR.ISE.sqlObj) != string.Empty)
            {
                lT3 = System.Convert.ToInt64(GOR.ISE.sqlObj);
            }
            GOR.ISE.DBCS("SELECT sum(Number) FROM MapArmy where Services='R' and CountryID=" + CountryID);
            if (System.Convert.ToString(GOR.ISE.sqlObj) != string.Empty)
            {
                lT4 = System.Convert.ToInt64(GOR.ISE.sqlObj);
            }
            GOR.POL.poolCountryInfoItem[poolCountryInfoItemNum].transform.GetChild(13).GetComponent<Text>().text = System.Convert.ToString(lT3 + lT4);
            GOR.ISE.DBCS("SELECT sum(Forces) FROM Map where CountryID=" + CountryID);
            long lT5 = 0;
            long lT6 = 0;
            if (System.Convert.ToString(GOR.ISE.sqlObj) != string.Empty)
            {
                lT5 = System.Convert.ToInt64(GOR.ISE.sqlObj);
            }
            GOR.ISE.DBCS("SELECT sum(Number) FROM MapArmy where Services='F' and CountryID=" + CountryID);
            if (System.Convert.ToString(GOR.ISE.sqlObj) != string.Empty)
            {
                lT6 = System.Convert.ToInt64(GOR.ISE.sqlObj);
            }
            GOR.POL.poolCountryInfoItem[poolCountryInfoItemNum].transform.GetChild(14).GetComponent<Text>().text = System.Convert.ToString(lT5+lT6);
            GOR.ISE.DBCS("SELECT sum(Navy) FROM Map where CountryID=" + CountryID);
            long lT7 = 0;
            long lT8 = 0;
            if (System.Convert.ToString(GOR.ISE.sqlObj) != string.Empty)
            {
                lT7 = System.Convert.ToInt64(GOR.ISE.sqlObj);
            }
            GOR.ISE.DBCS("SELECT sum(Number) FROM MapArmy where Services='N' and CountryID=" + CountryID);
            if (System.Convert.ToString(GOR.ISE.sqlObj) != string.Empty)
            {
                lT8 = System.Convert.ToInt64(GOR.ISE.sqlObj);
            }
            GOR.POL.poolCountryInfoItem[poolCountryInfoItemNum].transform.GetChild(15).GetComponent<Text>().text = System.Convert.ToString(lT7 + lT8);
        }
        GOR.ISE.db.Close();
        // An empty table gives iPageAll 0 and shows "1/0".
        text_page.text = iPageNow + "/" + iPageAll;
    }

    public void PagaChange(int ipageType)
    {
        // 1 moves back a page and 2 moves forward; other values do nothing.
        switch (ipageType)
        {
            case 1:
                if (iPageNow != 1)
                {
                    iPageNow--;
                    // Offset is ten rows per page before this one, for example page 3 skips 20.
                    string sqlstr = "SELECT * FROM Country where  Status = '正常' order by CityNum DESC limit 10 offset " + ((iPageNow - 1) * 10);
                    ReadData(sqlstr);
                }
                break;
            case 2:
                if (iPageNow != iPageAll)
                {
                    iPageNow++;
                    string sqlstr = "SELECT * FROM Country where  Status = '正常' order by CityNum DESC limit 10 offset " + ((iPageNow - 1) * 10);
                    ReadData(sqlstr);
                }
                break;
            default:
                break;
        }
    }
}
