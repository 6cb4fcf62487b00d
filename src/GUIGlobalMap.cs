/*
 * Draws the world map's domain tiles and a five-slot leaderboard from the SQLite tables, reading
 * results through GOR.ISE.dbReader after DBCR and GOR.ISE.sqlObj after DBCS. ShowGlobalDomain
 * clears the five leaderboard slots and calls ToShow one second later. DomainTypeChange switches
 * between country view and alliance view and swaps the map for its background until ToShow runs
 * again. ToShow first writes each country's alliance onto its Map rows and refreshes each
 * country's CityNum. It then tints every domain tile, fills the leaderboard and puts the map back
 * on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Data;
using Mono.Data.Sqlite;

public class GUIGlobalMap : MonoBehaviour
{
    public GOR GOR;
    public GameObject goGlobalDomain;
    public GameObject goGlobalMapBG;
    public GameObject[] goTopColor;
    public Image[] img_countryFlag;
    public Text[] text_countryName;
    public Text text_countryTotal;
    /// <summary>
    /// 0 colours tiles and ranks slots by country; any other value uses alliances.
    /// </summary>
    public int iDomainType = 0;
    /// <summary>
    /// Indexed directly by alliance number, so the alliance view reads entries 1 to 8.
    /// </summary>
    public Color[] colorAlliance;

    public void ShowGlobalDomain()
    {
        // Five slots, so img_countryFlag and text_countryName need at least five entries each.
        for (int i = 0; i < 5; i++)
        {
            img_countryFlag[i].sprite = null;
            text_countryName[i].text = null;
        }
        // Unity's Invoke calls ToShow by name after one second.
        Invoke("ToShow", 1);
    }

    public void DomainTypeChange(int t)
    {
        iDomainType = t;
        // Hides the tiles and shows the background; ToShow reverses this once the tiles are
        // recoloured.
        goGlobalDomain.SetActive(false);
        goGlobalMapBG.SetActive(true);
    }

    public void ToShow()
    {
        GOR.ISE.db.Open();
        // Copies each country's alliance onto its Map rows so the alliance view can test Map
        // alone.
        GOR.ISE.DBCR("SELECT Alliance,CountryID FROM Country");
        while (GOR.ISE.dbReader.Read())
        {
            int iTAlliance = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Alliance"));
            int CountryID = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("CountryID"));
            GOR.ISE.DBCN("UPDATE Map SET Alliance=" + iTAlliance + " where  CountryID =" + CountryID);
        }
        // Recounts Map rows per country and stores the count in CityNum; the leaderboard below
        // orders by it.
        GOR.ISE.DBCR("SELECT * FROM Country where  Status = '正常'");
        while (GOR.ISE.dbReader.Read())
        {
            int iTCountryID = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("CountryID"));
            GOR.ISE.DBCS("SELECT count(*) FROM Map where CountryID=" + iTCountryID);
            if (System.Convert.ToString(GOR.ISE.sqlObj) != string.Empty)
            {
                int iCityNum = System.Convert.ToInt16(GOR.ISE.sqlObj);
                GOR.ISE.DBCN("UPDATE Country SET CityNum = " + iCityNum + " Where CountryID =" + iTCountryID);
            }
        }
        // Each child's name is pasted into the SQL unquoted, so it must be the Domain value as
        // written in the Map table.
        for (int i=0;i< goGlobalDomain.transform.childCount;i++)
        {
            string sDomainName = goGlobalDomain.transform.GetChild(i).name;
            string sCountryID = string.Empty;
            if (iDomainType == 0)
            {
                // A domain is mixed when any city in it belongs to a country other than the first
                // one found; mixed tiles turn translucent white.
                GOR.ISE.DBCS("SELECT CountryID FROM Map where Domain =" + sDomainName + " limit 1 ");
                sCountryID = System.Convert.ToString(GOR.ISE.sqlObj);
                GOR.ISE.DBCR("SELECT CityID FROM Map where Domain =" + sDomainName + " and CountryID !=" + sCountryID + " limit 1");
                if (GOR.ISE.dbReader.Read())
                {
                    goGlobalDomain.transform.GetChild(i).GetComponent<Image>().color = new Color(1f,1f,1f,0.5f);
                }
                else
                {
                    GOR.ISE.DBCR("SELECT ColorR,ColorG,ColorB FROM Country where CountryID =" + sCountryID);
                    GOR.ISE.dbReader.Read();
                    // Colours are stored as 0 to 255, for example ColorR 255 gives 1.0 and 128
                    // gives about 0.502; alpha stays at 0.5.
                    float fCC1 = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ColorR")) / 255f;
                    float fCC2 = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ColorG")) / 255f;
                    float fCC3 = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ColorB")) / 255f;
                    goGlobalDomain.transform.GetChild(i).GetComponent<Image>().color = new Color(fCC1, fCC2, fCC3, 0.5f);
                }
            }
            else
            {
                GOR.ISE.DBCS("SELECT Alliance FROM Map where Domain =" + sDomainName + " limit 1 ");
                int iAlliance = System.Convert.ToInt16(GOR.ISE.sqlObj);
                // Same mixed test by alliance: any city in another alliance gives a pale cyan
                // tile, otherwise the tile takes colorAlliance[iAlliance].
                GOR.ISE.DBCR("SELECT CityID FROM Map where Domain =" + sDomainName + " and Alliance !=" + iAlliance + " limit 1");
                if(sCountryID == "0" || GOR.ISE.dbReader.Read())
                {
                    goGlobalDomain.transform.GetChild(i).GetComponent<Image>().color = new Color(0.8f, 1f, 1f, 0.5f);
                }
                else
                {
                    goGlobalDomain.transform.GetChild(i).GetComponent<Image>().color = colorAlliance[iAlliance];
                }
            }
        }
        goGlobalDomain.SetActive(true);
        goGlobalMapBG.SetActive(false);
        // Counts every Country row, whatever its status.
        GOR.ISE.DBCS("SELECT count(*) FROM Country");
        if (System.Convert.ToString(GOR.ISE.sqlObj) != string.Empty)
        {
            text_countryTotal.text = "Surviving region ："+ System.Convert.ToString(GOR.ISE.sqlObj);
        }
        if (iDomainType == 0)
        {
            // The five countries that match the status filter and hold the most cities, with the
            // name column picked by GOR.iL. If fewer than five come back, the later slots keep the
            // name and flag that ShowGlobalDomain cleared.
            GOR.ISE.DBCR("SELECT CountryID,CountryN" + GOR.iL + ",ColorR,ColorG,ColorB FROM Country where  Status = '正常' order by CityNum DESC limit 5");
            int i = 0;
            while (GOR.ISE.dbReader.Read())
            {
                text_countryName[i].text = GOR.ISE.dbReader["CountryN" + GOR.iL].ToString();
                int CountryID = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("CountryID"));
                img_countryFlag[i].sprite = GOR.img_allFlag[CountryID];
                float fCC1 = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ColorR")) / 255f;
                float fCC2 = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ColorG")) / 255f;
                float fCC3 = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ColorB")) / 255f;
                goTopColor[i].transform.GetComponent<RawImage>().color = new Color(fCC1, fCC2, fCC3, 0.5f);
                i++;
            }
        }
        else
        {
            int iCountrys = 0;
            // Alliances are numbered 1 to 8. Only those that still have a member nation take a
            // slot, in ID order, up to the five slots.
            for (int i = 1; i < 9 && iCountrys < 5; i++)
            {
                GOR.ISE.DBCR("SELECT Alliance FROM Country where Alliance="+i+" limit 1");
                if (GOR.ISE.dbReader.Read())
                {
                    GOR.ISE.DBCS("SELECT Name"+ GOR.iL + " FROM Alliance where ID=" + i);
                    text_countryName[iCountrys].text = System.Convert.ToString(GOR.ISE.sqlObj);
                    img_countryFlag[iCountrys].sprite = GOR.img_allianceFlag[i];
                    goTopColor[iCountrys].transform.GetComponent<RawImage>().color = colorAlliance[i];
                    iCountrys++;
                }
            }
            // Unfilled slots get translucent white bars.
            for (int i = iCountrys; i < 5; i++)
            {
                goTopColor[i].transform.GetComponent<RawImage>().color = new Color(1f,1f,1f,0.5f);
            }
        }
        GOR.ISE.db.Close();
    }
}
