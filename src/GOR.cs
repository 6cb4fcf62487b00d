/*
 * Holds the scene-wide references and the shared selection state that other components reach
 * through their GOR field, and builds the unit power tables at start. GORInitialize opens the
 * database through ISE and fills the per-service power strings for levels 0 to 5. It then closes
 * the connection and reads the player's country and language from PlayerPrefs. It must run before
 * any code that indexes the power arrays or uses iPlayerCountryID or iL. The many public selection
 * fields carry no logic here; they are state shared through this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GOR : MonoBehaviour
{
    /// <summary>
    /// Database helper used throughout: its db connection is opened and closed around each job,
    /// DBCS is followed by reading sqlObj, and DBCR by reading rows from dbReader.
    /// </summary>
    public ISE ISE;
    public SYS SYS;
    public MAP MAP;
    public POL POL;
    public HistoryMain HistoryMain;
    public IniMain IniMain;
    public GUIPolicy GUIPolicy;
    public LangSystem LangSystem;
    public LangHistory LangHistory;
    public LangHelp LangHelp;
    public AIWar AI_War;
    public ADUnity ADU;
    public GUIMsgSelect GUIMsgSelect;
    public GUIMapBuild GUIMapBuild;

    public AudioSource BGM;
    public AudioSource audio_explode;

    public Texture2D mapTopographic;
    public GameObject pre_spriteMapUnit;
    public GameObject pre_spriteArmy;
    public GameObject pre_spriteBuild;
    public Sprite[] img_map_worldX6;
    //未選中時範囲表示
    public GameObject sp_rangeRader;
    //爆炸特效
    public GameObject goPtc_explode_01;
    //同盟旗子
    public Sprite[] img_allianceFlag;
    //所有哨卡旗子
    public Sprite[] img_allFlag;
    //空对象
    public GameObject goNull;

    //全屏触控避免误点击
    public GameObject goColFullScreen;
    //帮助点
    public GameObject[] btnHelpPoint;

    //消息窗口
    public GameObject ui_msg;
    public Text text_msg;

    public GameObject ui_msgSelect;
    public Text text_msgSelect;
    public GameObject ui_msgHistory;
    public Text text_msgHistory;

    public GameObject ui_gameWin;
    public GameObject ui_gameOver;

    public GameObject ui_msgPolicyInfo;
    public Text text_msgPolicyInfo;

    //玩家基本资料介面
    public Image img_playerFlag;
    public Image img_playerAllianceFlag;
    public Text text_playerDate;
    public Text text_playerMoney;

    //地图编辑器
    public GameObject ui_actEdit;
    public GameObject btn_actEditDBlclickTrue;
    public GameObject ui_actEditClick;
    public GameObject btn_actEditClickTrue;
    public Text text_actEditClickTrue;

    //局势介面
    public GameObject ui_situation;
    public GameObject ui_situation_main;
    public GameObject pre_situation_con;

    //军队武装配置
    public Sprite[] img_armament;
    //军队等级
    public string[] g_sArmyLevel;
    //各兵种威力
    public string[] g_sArmyAPower;
    public string[] g_sArmyRPower;
    public string[] g_sArmyFPower;
    public string[] g_sArmyNPower;
    public string[] g_sArmySPower;
    public string[] g_sArmyTPower;
    /// <summary>
    /// Current range radius, kept in step with the scale of sp_rangeRader by SYS.IniRangeRader.
    /// </summary>
    public float g_fRadeRange;

    //玩家选择的国家id
    public int iPlayerCountryID;
    /// <summary>
    /// Language index appended to column names such as Name, Info and CountryN to pick the
    /// localized column; for example, 2 selects Name2.
    /// </summary>
    public int iL;

    public int iMapMode;   //0战争模式 1出兵模式 2外交模式, 3军队行进路线 4军队行进中
    //玩家选择
    public int iSelectCountryID;
    //地图界面 玩家选择军队
    public int iSelectArmyLv;
    public int iSelectArmyID;
    public int iSelectArmamentID;
    public int iSelectArmyCityID;
    public long iSelectArmyPower;
    public int iSelectArmyNum;
    public int iSelectArmyMapUnit;
    public string sSelectArmyServices;
    public Vector3 vSelectArmy;
    //地图界面 玩家被选择 军队
    public int iBeSelectArmyID;
    public int iBeSelectArmyLv;
    public long iBeSelectArmyPower;
    public int iBeSelectArmyNum;
    public string sBeSelectArmyServices;
    public Vector3 vBeSelectArmy;
    public TextMesh textBeSelectArmyNum;
    public TextMesh textBeSelectArmyLoass;
    //地图界面 玩家选择的城市
    public int iSelectCityID;
    public int iCityArmysNum;
    public int iCityArmorNum;
    public int iCityForcesNum;
    public int iCityNavyNum;
    public int iCitySubmarineNum;
    public int iSelectCityArmyLv;
    public int iSelectCityArmorLv;
    public int iSelectCityForcesLv;
    public int iSelectCityNavyLv;
    public int iSelectCitySubmarineLv;
    public Vector3 vSelectCity;
    public int iCityArmyPower;
    public SpriteRenderer imageBeSelectCityFlag;
    public GameObject goSelectObject;
    public GameObject goNewArmy;
    public float fSelectXaxis;
    public float fSelectYaxis;

    public int iArmyActType;
    //玩家当前可用军队数量(主要檢測伞兵)
    public int iPlayerFreeArmy;


    public void GORInitialize()
    {
        //打开数据库
        ISE.db.Open();
        //创建玩家国家相关设置
        for (int i = 0; i < 6; i++)
        {
            // Level 0 gets power "1" in every service, transport included, without a query, so
            // each power array needs at least six entries.
            if (i == 0)
            {
                g_sArmyAPower[i] = "1";
                g_sArmyRPower[i] = "1";
                g_sArmyFPower[i] = "1";
                g_sArmyNPower[i] = "1";
                g_sArmySPower[i] = "1";
                g_sArmyTPower[i] = "1";
            }
            else
            {
                // Each query reads one Power value for a service and level, with the level
                // concatenated into the SQL; the result is stored as text.
                ISE.DBCS("SELECT Power FROM Armament where Services0='Army' and Level=" + i);
                g_sArmyAPower[i] = Convert.ToString(ISE.sqlObj);
                ISE.DBCS("SELECT Power FROM Armament where Services0='Armor' and Level=" + i);
                g_sArmyRPower[i] = Convert.ToString(ISE.sqlObj);
                ISE.DBCS("SELECT Power FROM Armament where Services0='Air Force' and Level=" + i);
                g_sArmyFPower[i] = Convert.ToString(ISE.sqlObj);
                ISE.DBCS("SELECT Power FROM Armament where Services0='Warship' and Level=" + i);
                g_sArmyNPower[i] = Convert.ToString(ISE.sqlObj);
                ISE.DBCS("SELECT Power FROM Armament where Services0='Submarine' and Level=" + i);
                g_sArmySPower[i] = Convert.ToString(ISE.sqlObj);
            }
        }
        // Transport power is not read from the table. Only levels 1 and 2 are set here, to 2 and
        // 5, so entries 3 to 5 keep whatever the inspector gave them.
        g_sArmyTPower[1] = "2";
        g_sArmyTPower[2] = "5";
        //关闭数据库
        ISE.db.Close();

        //读取玩家国家代号
        iPlayerCountryID = PlayerPrefs.GetInt("PlayerCountryID", 0);
        //读取语言
        iL = PlayerPrefs.GetInt("Language", 0);
        // Replaces the inspector-assigned prefab with the one under Resources; the as-cast yields
        // null if nothing of that type loads there.
        pre_spriteMapUnit = Resources.Load("Prefabs/SpriteMapUnit", typeof(GameObject)) as GameObject;
    }
}
