/*
 * Drives the city panel's armament screens: picking a service tab, choosing how many troops to
 * move, and filling up to five transport slots. When the move or transport is confirmed, it hands
 * the chosen unit and count to GOR and shows the range radar. MenuSwitch is the hub: the move and
 * transport entry points open their panel with UIChange and then call MenuSwitch(0), and the
 * slider and toggle handlers read the labels and sliders it fills. State is shared through GOR
 * fields (selected city, service levels and counts, selected armament) and through parallel
 * per-slot arrays here. Each database query runs between GOR.ISE.db.Open and Close.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;

public class GUIMapBuild : MonoBehaviour
{
    public GOR GOR;
    
    public GameObject ui_cityInfo;
    public GameObject ui_cityRecruit;
    /// <summary>
    /// 陸空海三軍政令
    /// </summary>
    public GameObject[] ui_cityOrder;
    /// <summary>
    /// Five transport slots; a slot's activeSelf marks it as holding an armament, and every loop
    /// here treats indexes 0 to 4 as the full set.
    /// </summary>
    public GameObject[] ui_ArmyTransportChoiced;
    public GameObject ui_cityArmyMoveChoice;
    public GameObject ui_cityArmyTransport;
    public GameObject[] goServicesMenu;
    public Image[] imgMenu;
    public GameObject goLogoPort;

    public Image img_armament;
    public Image img_cityFlag;
    public Text text_cityName;
    public Text text_cityType;
    public Text text_cityLivelihood;
    public Text text_cityAgriculture;
    public Text text_cityIndustry;
    public Slider[] slider_cityData;
    public Text text_cityBusiness;
    public Text text_cityIncome;
    public Toggle toggle_cityRecruit;
    public Text text_cityArmamentLevel;
    public Text text_cityArmamentName;
    public Text text_cityArmamentProduction;
    public Text text_cityArmamentNumber;

    public Slider slider_cityArmyMoveChoiceNumber;
    public Text text_cityArmyMoveChoiceNumber;
    public Text text_cityArmyChoeceName;
    public Text text_cityArmyChoeceLevel;
    public Text text_cityArmyChoecePower;
    public Image img_choiceArmament;

    /// <summary>
    /// Each slot's sprite doubles as its identity: the slot belonging to the current tab is found
    /// by comparing this sprite with img_armament.sprite.
    /// </summary>
    public Image[] img_TransportArmamet;
    public Text[] text_TransportName;
    public Text[] text_TransportLevel;
    public Text[] text_TransportNumber;
    public Text text_TransportTotalNumber;

    public Image img_allianceFlag;
    public Text text_allaince;

    //選擇要搬運軍隊數量
    public int iSelectArmyNum;
    /// <summary>
    /// In MenuSwitch, ia is multiplied by 10 for the army production figure, and ii is scaled by
    /// 0.05, 0.1 or 0.01 for the other services.
    /// </summary>
    public int ia, ii;
    public string sArmamentName;
    public string sServices;
    public string sSer;
    public int iSerLevel;
    /// <summary>
    /// Armament row ID for the current tab and level, 0 when the level is 0; it is also the index
    /// into GOR.img_armament.
    /// </summary>
    public int iArmamentID;

    /// <summary>
    /// Set to 1 while MenuSwitch moves slider_TransportArmamet in code;
    /// CityArmyTransportSliderNumber only acts while this is 0, so that value is not written back
    /// into a slot.
    /// </summary>
    public int sliderTChange;
    /// <summary>
    /// Per-slot armament ID, reset to 0 when a slot is freed.
    /// </summary>
    public int[] iTransportArmamentID;
    public int iTransportTotalNumber;
    /// <summary>
    /// Per-slot unit count; UpdateTransportTotal sums only active slots, so a stale count left in a
    /// free slot is ignored.
    /// </summary>
    public int[] iTransportNumber;
    public Slider slider_TransportArmamet;
    public Toggle toggle_cityArmament;



    #region -城市- Armament(軍力介面)

    /// <summary>
    /// Shows service tab s and records its unit, level and city count as the current selection.
    /// Only 0 to 4 pick a service (army, armor, air force, warship, submarine); any other value
    /// leaves q at 0, and s must still be a valid index into imgMenu.
    /// </summary>
    public void MenuSwitch(int s)
    {
        GOR.GUIMsgSelect.iBuyServices = s;

        // These defaults stay on screen when the database lookup below finds no row.
        text_cityArmamentName.text = "Army";
        iSerLevel = 0;

        img_armament.sprite = GOR.img_armament[1];
        text_cityArmyChoecePower.text = "Power：0";

        int q = 0;
        switch (s)
        {
            case 0:
                sServices = "Army";
                sSer = "A";
                iSerLevel = GOR.iSelectCityArmyLv;
                q = GOR.iCityArmysNum;
                text_cityArmamentProduction.text = GOR.LangSystem.Production[GOR.iL] + "：+" + ia * 10;//每個城市每回合生產10
                break;
            case 1:
                sServices = "Armor";
                sSer = "R";
                iSerLevel = GOR.iSelectCityArmorLv;
                q = GOR.iCityArmorNum;
                // Math.Floor drops fractions: with ii = 250 this shows +12 for armor, and the air
                // force and naval cases below show +25 and +2.
                text_cityArmamentProduction.text = GOR.LangSystem.Production[GOR.iL] + "：+" + Math.Floor(ii * 0.05);
                break;

            case 2:
                sServices = "Air Force";
                sSer = "F";
                iSerLevel = GOR.iSelectCityForcesLv;
                q = GOR.iCityForcesNum;
                text_cityArmamentProduction.text = GOR.LangSystem.Production[GOR.iL] + "：+" + Math.Floor(ii * 0.1);
                break;

            case 3:
                sServices = "Warship";
                sSer = "N";
                iSerLevel = GOR.iSelectCityNavyLv;
                q = GOR.iCityNavyNum;
                text_cityArmamentProduction.text = GOR.LangSystem.Production[GOR.iL] + "：+" + Math.Floor(ii * 0.01);
                break;
            case 4:
                sServices = "Submarine";
                sSer = "S";
                iSerLevel = GOR.iSelectCitySubmarineLv;
                q = GOR.iCitySubmarineNum;
                text_cityArmamentProduction.text = GOR.LangSystem.Production[GOR.iL] + "：+" + Math.Floor(ii * 0.01);
                break;

            default:
                break;
        }

        text_cityArmamentNumber.text = GOR.LangSystem.Number[GOR.iL] + "：" + q;

        // maxValue is set before value because a Slider clamps value to its current range; in the
        // other order a larger count would be cut to the old maximum.
        slider_cityArmyMoveChoiceNumber.maxValue = q;
        slider_cityArmyMoveChoiceNumber.value = q;
        iSelectArmyNum = q;
        text_cityArmyMoveChoiceNumber.text = GOR.LangSystem.Number[GOR.iL] + "：" + q;

        // Dims all five tab images, then highlights the chosen one.
        for (int i = 0; i < 5; i++)
        {
            imgMenu[i].color = new Color(1, 1, 1, 0.2f);
        }
        imgMenu[s].color = new Color(0, 0.45f, 0.51f, 1);


        GOR.ISE.db.Open();

        // A level of 0 skips the lookup; the ID becomes 0 and power shows 1.
        if (iSerLevel != 0)
        {
            GOR.ISE.DBCR("SELECT ID,Type0,Power FROM Armament where Services0 = '" + sServices + "' and Level = " + iSerLevel);
            // With no matching row, iArmamentID keeps its previous value while the name stays
            // "Army" and power "0".
            if (GOR.ISE.dbReader.Read())
            {
                iArmamentID = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ID"));
                text_cityArmamentName.text = GOR.ISE.dbReader["Type0"].ToString();
                text_cityArmyChoecePower.text = "Power：" + GOR.ISE.dbReader["Power"].ToString();
            }
        }
        else
        {
            iArmamentID = 0;
            text_cityArmyChoecePower.text = "Power：1";
        }

        // The armament ID indexes the sprite array, so GOR.img_armament needs an entry for every
        // ID the table returns.
        img_armament.sprite = GOR.img_armament[iArmamentID];
        GOR.ISE.db.Close();

        //現有兵種
        text_cityArmamentLevel.text = GOR.g_sArmyLevel[iSerLevel];

        //記錄選擇兵種
        GOR.sSelectArmyServices = sSer;
        GOR.iSelectArmyLv = iSerLevel;
        // The choice panel mirrors the tab's name, level and sprite, so the move screen shows what
        // will be sent.
        text_cityArmyChoeceName.text = text_cityArmamentName.text;
        text_cityArmyChoeceLevel.text = text_cityArmamentLevel.text;
        img_choiceArmament.sprite = img_armament.sprite;

        // The armament toggle is visible only in transport mode (UIChange(2)). There, the toggle
        // and slider are synced to whichever active slot already shows this tab's sprite.
        if (toggle_cityArmament.gameObject.activeSelf == true)
        {
            int t = 0;

            for (int i = 0; i < 5; i++)
            {
                if (ui_ArmyTransportChoiced[i].activeSelf == true && img_TransportArmamet[i].sprite == img_armament.sprite)
                {
                    toggle_cityArmament.isOn = true;
                    t = 1;
                    // Raising the guard before moving the slider keeps
                    // CityArmyTransportSliderNumber from copying the value into the slot; it is
                    // lowered right after.
                    sliderTChange = 1;
                    slider_TransportArmamet.gameObject.SetActive(true);
                    slider_TransportArmamet.maxValue = slider_cityArmyMoveChoiceNumber.maxValue;
                    slider_TransportArmamet.value = iTransportNumber[i];
                    sliderTChange = 0;
                    break;
                }
            }
            // No slot holds this armament, so the toggle is cleared and the per-slot slider
            // hidden.
            if (t == 0)
            {
                toggle_cityArmament.isOn = false;
                slider_TransportArmamet.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// -城市- 徵召
    /// </summary>
    public void CityArmyRecruit()
    {
        // Only the player's own country may change recruiting. The toggle is flipped here, so its
        // state before the call decides the direction: off turns recruiting on, on turns it off.
        if (GOR.iSelectCountryID == GOR.iPlayerCountryID)
        {
            //開啟資料集
            GOR.ISE.db.Open();

            if (GOR.GUIMapBuild.toggle_cityRecruit.isOn == false)
            {
                GOR.GUIMapBuild.toggle_cityRecruit.isOn = true;

                GOR.ISE.DBCN("UPDATE Map SET Recruit=1 where CityID=" + GOR.iSelectCityID);
                GOR.GUIMapBuild.text_cityIncome.text = GOR.LangSystem.Income[GOR.iL] + 0;//開啟徵召後收入為0
            }
            else
            {
                GOR.GUIMapBuild.toggle_cityRecruit.isOn = false;

                GOR.ISE.DBCN("UPDATE Map SET Recruit=0 where CityID=" + GOR.iSelectCityID);

                //顯示此地區商業勢力，重新計算年利潤
                //讀取此地區資料
                GOR.ISE.DBCR("SELECT * FROM Map where CityID =" + GOR.iSelectCityID);
                // The selected city is expected to have a Map row; the first row read is used.
                GOR.ISE.dbReader.Read();

                // Turning recruiting off restores income from this city's Business value. For
                // example, Business 50 with iPlayerRRatio 30 gives 50 × 20 × 30 × 0.01 = 300;
                // iPlayerRRatio is whatever GUIPolicy.IniCount last stored.
                int iMapBusiness = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal("Business"));

                //收入公式: 商業勢力 x 20(常數) x 全國稅率(0%~40%)
                GOR.GUIMapBuild.text_cityIncome.text = GOR.LangSystem.Income[GOR.iL] + "+" + (iMapBusiness * 20 * GOR.GUIPolicy.iPlayerRRatio * 0.01);

            }
            GOR.ISE.db.Close();

            GOR.IniMain.IniDataPlay();
        }
    }
    /// <summary>
    /// Opens the move panel with the army tab selected. MenuSwitch(0) at the end rewrites these
    /// labels and leaves the slider at the city's full army count.
    /// </summary>
    public void CityArmyMoveChoice()
    {
        UIChange(1);

        slider_cityArmyMoveChoiceNumber.maxValue = GOR.iCityArmysNum;
        slider_cityArmyMoveChoiceNumber.value = GOR.iCityArmysNum;
        iSelectArmyNum = GOR.iCityArmysNum;
        text_cityArmyMoveChoiceNumber.text = GOR.LangSystem.Number[GOR.iL] + "：" + GOR.iCityArmysNum;

        text_cityArmyChoeceName.text = text_cityArmamentName.text;
        text_cityArmyChoeceLevel.text = text_cityArmamentLevel.text;
        img_choiceArmament.sprite = img_armament.sprite;
        text_cityArmyChoecePower.text = "Power：0";
        text_cityArmyMoveChoiceNumber.text = GOR.LangSystem.Number[GOR.iL] + "：0";

        MenuSwitch(0);
    }
    /// <summary>
    /// Opens the transport panel: UIChange(2) hides all five slots, the total label starts at 0,
    /// and MenuSwitch(0) selects the army tab with its toggle cleared.
    /// </summary>
    public void CityArmyTransportChoice()
    {
        UIChange(2);

        text_TransportTotalNumber.text = GOR.LangSystem.Total[GOR.iL] + "：0";
        MenuSwitch(0);

        // Free slots drop their stored armament ID; counts in iTransportNumber stay, but are not
        // summed while a slot is inactive.
        for (int i = 0; i < 5; i++)
        {
            if (ui_ArmyTransportChoiced[i].activeSelf == false)
            {
                iTransportArmamentID[i] = 0;
            }
        }
    }

    /// <summary>
    /// Slider callback for the move panel; GOR.iSelectArmyNum is set here, while MenuSwitch updates
    /// only the local field.
    /// </summary>
    public void CityArmyMoveSliderNumber()
    {
        iSelectArmyNum = Convert.ToInt32(slider_cityArmyMoveChoiceNumber.value);
        text_cityArmyMoveChoiceNumber.text = GOR.LangSystem.Number[GOR.iL] + "：" + iSelectArmyNum;
        GOR.iSelectArmyNum = iSelectArmyNum;

    }
    /// <summary>
    /// Slider callback for transport mode: writes the slider value into the active slot matching
    /// the current tab, then recomputes the total. It does nothing while sliderTChange is 1.
    /// </summary>
    public void CityArmyTransportSliderNumber()
    {
        if (sliderTChange == 0)
        {
            for (int i = 0; i < 5; i++)
            {
                if (ui_ArmyTransportChoiced[i].activeSelf == true && img_TransportArmamet[i].sprite == img_armament.sprite)
                {
                    iTransportNumber[i] = (int)slider_TransportArmamet.value;
                    text_TransportNumber[i].text = GOR.LangSystem.Number[GOR.iL] + "：" + iTransportNumber[i];

                    // Dragging a slot down to 0 removes it: with the toggle on, as it is while
                    // this tab owns a slot, ToggleArmyTransportAdd takes its removal branch.
                    if (text_TransportNumber[i].text == GOR.LangSystem.Number[GOR.iL] + "：0")
                    {
                        ToggleArmyTransportAdd();
                    }
                    break;
                }
            }
            UpdateTransportTotal();
        }

    }
    /// <summary>
    /// Sums the counts of active slots only. With slots 0 and 2 active holding 30 and 15, and a
    /// stale 40 in inactive slot 1, the total is 45.
    /// </summary>
    public void UpdateTransportTotal()
    {
        int total = 0;

        for (int i = 0; i < 5; i++)
        {
            if (ui_ArmyTransportChoiced[i].activeSelf)
            {
                total += iTransportNumber[i];
            }
        }

        iTransportTotalNumber = total;
        text_TransportTotalNumber.text = GOR.LangSystem.Total[GOR.iL] + "：" + total;
    }
    /// <summary>
    /// Adds or removes the current tab's armament as a transport slot. It flips toggle_cityArmament
    /// itself, so the toggle's state before the call picks the branch; an armament ID of 0 shows a
    /// message instead.
    /// </summary>
    public void ToggleArmyTransportAdd()
    {
        if (iArmamentID != 0)
        {
            // Adding needs a nonzero city count, checked through the number label, and takes the
            // first free slot. If all five are taken, nothing is added and the toggle stays off.
            if (toggle_cityArmament.isOn == false && text_cityArmamentNumber.text != GOR.LangSystem.Number[GOR.iL] + "：0")
            {
                for (int i = 0; i < 5; i++)
                {
                    if (ui_ArmyTransportChoiced[i].activeSelf == false)
                    {
                        toggle_cityArmament.isOn = true;
                        ui_ArmyTransportChoiced[i].SetActive(true);

                        slider_TransportArmamet.gameObject.SetActive(true);

                        iTransportArmamentID[i] = iArmamentID;

                        img_TransportArmamet[i].sprite = img_armament.sprite;
                        text_TransportName[i].text = text_cityArmamentName.text;
                        text_TransportLevel[i].text = GOR.g_sArmyLevel[iSerLevel];

                        // The new slot starts with the city's whole count, with maxValue set first
                        // so the value is not clamped; 120 units give a slider at 120 and a slot
                        // count of 120.
                        slider_TransportArmamet.maxValue = slider_cityArmyMoveChoiceNumber.maxValue;
                        slider_TransportArmamet.value = slider_cityArmyMoveChoiceNumber.maxValue;
                        iTransportNumber[i] = (int)slider_TransportArmamet.maxValue;
                        text_TransportNumber[i].text = GOR.LangSystem.Number[GOR.iL] + "：" + iTransportNumber[i];
                        break;
                    }
                }
            }
            else if (toggle_cityArmament.isOn == true)
            {
                toggle_cityArmament.isOn = false;
                for (int i = 0; i < 5; i++)
                {
                    if (ui_ArmyTransportChoiced[i].activeSelf == true && img_TransportArmamet[i].sprite == img_armament.sprite)
                    {
                        iTransportArmamentID[i] = 0;

                        ui_ArmyTransportChoiced[i].SetActive(false);

                        slider_TransportArmamet.gameObject.SetActive(false);

                        break;
                    }
                }
            }

            UpdateTransportTotal();
        }
        else
        {
            GOR.SYS.iMsgColActive = 1;
            GOR.text_msg.text = GOR.LangSystem.ArmyTransportNoZeroLv[GOR.iL];
            GOR.ui_msg.SetActive(true);
        }


    }

    /// <summary>
    /// Switches the city sub-panels: 0 hides both army panels, 1 shows the move panel, and 2 shows
    /// the transport panel with the toggle off and every slot hidden. Other values change nothing.
    /// </summary>
    public void UIChange(int c)
    {
        switch (c)
        {
            case 0:
                ui_cityArmyMoveChoice.SetActive(false);
                ui_cityArmyTransport.SetActive(false);
                toggle_cityArmament.gameObject.SetActive(false);
                slider_TransportArmamet.gameObject.SetActive(false);
                break;
            case 1:
                ui_cityArmyMoveChoice.SetActive(true);
                ui_cityArmyTransport.SetActive(false);
                toggle_cityArmament.gameObject.SetActive(false);
                slider_TransportArmamet.gameObject.SetActive(false);
                break;
            case 2:
                ui_cityArmyMoveChoice.SetActive(false);
                ui_cityArmyTransport.SetActive(true);
                toggle_cityArmament.gameObject.SetActive(true);
                toggle_cityArmament.isOn = false;

                for (int i = 0; i < 5; i++)
                {
                    ui_ArmyTransportChoiced[i].SetActive(false);
                }

                break;
        }
    }


    /// <summary>
    /// -城市- 軍隊移動顯示雷達視距
    /// </summary>
    public void CityArmyMoveRangeRaderShow()
    {
        if (text_cityArmyMoveChoiceNumber.text == GOR.LangSystem.Number[GOR.iL] + "：0")
        {
            GOR.SYS.iMsgColActive = 1;
            GOR.text_msg.text = GOR.LangSystem.ArmysMoveNo[GOR.iL];
            GOR.ui_msg.SetActive(true);
        }
        else
        {

            string sSearchServices = GOR.SYS.sGetServices(0, GOR.sSelectArmyServices);

            // A returned "Forces" or "Navy" is renamed to the "Air Force" or "Warship" spelling
            // that MenuSwitch uses for Services0 in the Armament table.
            if (sSearchServices == "Forces")     { sSearchServices = "Air Force";  }
            else if (sSearchServices == "Navy")  { sSearchServices = "Warship";}

            
            GOR.ISE.db.Open();
            GOR.ISE.DBCS("SELECT ID FROM Armament where Services0='" + sSearchServices + "' and Level=" + GOR.iSelectArmyLv);
            // Convert.ToInt16 turns a null scalar into 0, so if sqlObj is null the selected
            // armament ID becomes 0.
            GOR.iSelectArmamentID = Convert.ToInt16(GOR.ISE.sqlObj);
            GOR.ISE.db.Close();

            // The radar sits at the city's offset from the map origin divided by 100: a city at
            // (500, 300) with the map at (100, 100) gives local position (4, 2).
            Vector3 vMap = new Vector3(GOR.MAP.fMapX, GOR.MAP.fMapY, 0f);
            Vector3 vOffset = GOR.vSelectCity - vMap;
            GOR.sp_rangeRader.SetActive(true);
            GOR.sp_rangeRader.transform.localPosition = new Vector3(vOffset.x / 100f, vOffset.y / 100f, 0f);

            GOR.SYS.IniRangeRader(sSearchServices);

            ui_cityArmyMoveChoice.SetActive(false);
            GOR.GUIMapBuild.ui_cityInfo.SetActive(false);

            GOR.goColFullScreen.SetActive(false);
            GOR.ui_actEdit.SetActive(true);

            GOR.iMapMode = 1;
        }
        
    }
    
    /// <summary>
    /// -城市- 軍事物資搬運
    /// </summary>
    public void CityArmyTransportRangeRaderShow()
    {

        if (text_TransportTotalNumber.text == GOR.LangSystem.Total[GOR.iL] + "：0")
        {
            GOR.SYS.iMsgColActive = 1;
            GOR.text_msg.text = GOR.LangSystem.ArmysMoveNo[GOR.iL];
            GOR.ui_msg.SetActive(true);
        }
        else
        {
            GOR.iSelectArmamentID = 26;
            GOR.sSelectArmyServices = "T";
            GOR.iSelectArmyLv = 1;
            GOR.iSelectArmyNum = iTransportTotalNumber;

            Vector3 vMap = new Vector3(GOR.MAP.fMapX, GOR.MAP.fMapY, 0f);
            Vector3 vOffset = GOR.vSelectCity - vMap;
            GOR.sp_rangeRader.SetActive(true);
            GOR.sp_rangeRader.transform.localPosition = new Vector3(vOffset.x / 100f, vOffset.y / 100f, 0f);

            GOR.SYS.IniRangeRader("Transport");

            ui_cityArmyMoveChoice.SetActive(false);
            GOR.GUIMapBuild.ui_cityInfo.SetActive(false);

            GOR.goColFullScreen.SetActive(false);
            GOR.ui_actEdit.SetActive(true);

            GOR.iMapMode = 1;
        }
    }


    #endregion
}
