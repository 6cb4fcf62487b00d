/*
 * Runs the title screen and builds a new game. On first launch Start copies the bundled database
 * to persistent storage, then runs pending data updates. It also restores help, music, language,
 * ad-purchase and Conch settings from PlayerPrefs. The menu handlers save each dropdown change
 * back to PlayerPrefs. A new game goes CountryList, then CountryListSelect when a name is picked,
 * then NewData, which copies the source tables, randomizes alliances and city owners in IniRegion,
 * and loads the Main scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using System.IO;
using UnityEngine.SceneManagement;
using I2.Loc;

/// <summary>
/// Ini start.
/// new Game init
/// </summary>
public class IniStart : MonoBehaviour
{
    #region Data
    public SetLanguage IniSetLanguage;
	public ISE ISE;
	public DataVerExe DataVerExe;

	//db
	public SqliteConnection db;
	public string sqlStr;
	public SqliteCommand dbCmd;
	public SqliteDataReader dbReader;
	// BGM
	public AudioSource BGM;

	//game
	public GameObject ui_loading;
	public GameObject ui_meassage;
	public GameObject ui_countrySelect;
	public GameObject ui_ConchStatus;

	public Dropdown dropdown_country;
	public Dropdown dropdown_language;
	public Dropdown dropdown_gameHelp;
	public Dropdown dropdown_gameMusic;

	public GameObject goBtn_continuance;

	public Text text_debug;

	//IAP Ad
	public GameObject ui_ADBuyedWeek;
	public Text text_ADBuyWeekTime;
	public GameObject ui_ADBuyedPermanent1;

	//Data
	public int iSelectCountryID;
	/// <summary>
	/// NewGame opens country selection only while this is 0; any other value opens the message
	/// panel.
	/// </summary>
	public int iGameYear;
	#endregion
		
	public IniStart()
    {
	}

	// Use this for initialization
	private void Start ()
    {
		#region 绑定数据库
		// The database lives in persistentDataPath. When the file is absent it is read from the
		// assets folder inside the application package, written there, and reused on every later
		// start.
		string destinationPath = Application.persistentDataPath + "/" + "Data2.db";
		if (! File.Exists (destinationPath)) {
			WWW loadDB = new WWW ("jar:file://" + Application.dataPath + "!/assets/Data2.db");
			// Polls isDone in a tight loop, so Start does not go on until the whole file has been
			// read and the bytes for WriteAllBytes are complete.
			bool flag = true;
			while (flag) {
				if (loadDB.isDone) //如果完成读取就退出循环
					flag = false;
			}

			//写入文件
			File.WriteAllBytes (destinationPath, loadDB.bytes);
		}
		db = new SqliteConnection ("Data Source=" + destinationPath);
		#endregion 绑定数据库结束
		ISE.DBConnection();
		ISE.db.Open ();
		// Reads Text1 of the game-time row and passes it to DataVerExe.ExeUpdata before any
		// setting is restored.
		ISE.DBCS ("SELECT Text1 FROM System WHERE Type = '游戏时间'");
		string DateYMD = System.Convert.ToString (ISE.sqlObj);
		ISE.db.Close ();
		DataVerExe.ExeUpdata (DateYMD);
		// GameVersion stays 0 until NewData stores 110, so the continue button appears only after
		// a game has been created.
		int iGameVersion=PlayerPrefs.GetInt("GameVersion", 0);
		if (iGameVersion == 0) {
			goBtn_continuance.SetActive (false);
		} else {
			goBtn_continuance.SetActive (true);
		}

		#region 游戏帮助
		int iGameHelp=PlayerPrefs.GetInt("GameHelp", 0);
		// The stored values are dropdown indexes. GameMusic defaults to 1, so a fresh install
		// plays the BGM.
		dropdown_gameHelp.value = iGameHelp;
		#endregion

		#region 游戏背景音乐启动
		int iGameMusic = PlayerPrefs.GetInt("GameMusic", 1);
		dropdown_gameMusic.value = iGameMusic;
		if (iGameMusic == 1) {
			BGM.Play ();
		}
		#endregion

		#region 游戏语言
		// 555 marks that no language was saved. In that case the system language is mapped to the
		// same 0 to 12 numbering that SetLAN and the language dropdown use, anything unlisted
		// falls back to 0 (English), and the result is saved so detection runs only once.
		int iLanguage = PlayerPrefs.GetInt("Language", 555);
		if (iLanguage == 555) {
			text_debug.text = System.Convert.ToString (Application.systemLanguage);
			switch (Application.systemLanguage) {
			case SystemLanguage.ChineseSimplified: 
				iLanguage = 1;
				break;
			// Plain Chinese, with no script given, is treated like Traditional and gets index 2.
			case SystemLanguage.Chinese: 
				iLanguage = 2;
				break;
			case SystemLanguage.ChineseTraditional: 
				iLanguage = 2;
				break;
			case SystemLanguage.French: 
				iLanguage = 3;
				break;
			case SystemLanguage.Spanish: 
				iLanguage = 4;
				break;
			case SystemLanguage.Portuguese: 
				iLanguage = 5;
				break;
			case SystemLanguage.Russian: 
				iLanguage = 6;
				break;
			case SystemLanguage.Arabic: 
				iLanguage = 7;
				break;
			case SystemLanguage.German: 
				iLanguage = 8;
				break;
			case SystemLanguage.Japanese: 
				iLanguage = 9;
				break;
			case SystemLanguage.Turkish: 
				iLanguage = 10;
				break;
			case SystemLanguage.Korean: 
				iLanguage = 11;
				break;
			case SystemLanguage.Italian: 
				iLanguage = 12;
				break;					
			default: 
				iLanguage = 0;
				break;

			}
			PlayerPrefs.SetInt("Language", iLanguage);
		}
		// The dropdown option order must follow this same numbering, since LanguageSwitch stores
		// the dropdown value as the language index.
		SetLAN (iLanguage);
		dropdown_language.value = iLanguage ;
		#endregion 游戏语言

		#region AD Status
		// ADStatus 0 lets ADUnity start ads, 1 means ads are bought off for good, and 2 means
		// bought off for a week starting at ADBuyeDateTime.
		int iADStatus = PlayerPrefs.GetInt("ADStatus", 0);
		if (iADStatus == 1) {
			ui_ADBuyedPermanent1.SetActive (true);
		} else if (iADStatus == 2) {
			DateTime dtBuyDate = System.Convert.ToDateTime (PlayerPrefs.GetString ("ADBuyeDateTime", "2017-11-24"));
			// Counts whole days since purchase. Bought on the 1st, Days is 7 on the 8th and the
			// status falls back to 0; on the 7th it is 6 and the week panel shows the purchase
			// date through seven days later.
			if (DateTime.Now.Subtract (dtBuyDate).Days >= 7) {
				PlayerPrefs.SetInt ("ADStatus", 0);
			} else {
				ui_ADBuyedWeek.SetActive (true);
				text_ADBuyWeekTime.text = dtBuyDate.ToShortDateString () + " - " + dtBuyDate.AddDays (7).ToShortDateString ();
			}
		}
		#endregion

		#region 海螺状态
		// Any nonzero ConchStatus shows the Conch panel: 1 means unlocked, 2 means the rows are
		// already in the source tables.
		int iConchStatus= PlayerPrefs.GetInt("ConchStatus", 0);
		if (iConchStatus != 0) {
			ui_ConchStatus.SetActive (true);
		}
		#endregion
	}

	#region 菜单
	/// <summary>
	/// 新游戏
	/// </summary>
	public void NewGame()
    {
		// CountryList refills the dropdown first, so it is current whichever panel opens.
		CountryList ();
		if (iGameYear == 0) {
			ui_countrySelect.SetActive(true);
		}else{
			ui_meassage.SetActive(true);
		}
	}

	/// <summary>
	/// 游戏帮助开关
	/// </summary>
	public void GameHelpSwitch(){
		// IniMain reads GameHelp 1 as the setting that shows the help points.
		PlayerPrefs.SetInt ("GameHelp", dropdown_gameHelp.value);
	}

	/// <summary>
	/// 游戏背景音乐开关
	/// </summary>
	public void GameMusicSwitch(){
		PlayerPrefs.SetInt ("GameMusic", dropdown_gameMusic.value);
		// Index 1 starts the music and any other index stops it, matching how Start reads
		// GameMusic.
		if (dropdown_gameMusic.value == 1) {
			BGM.Play ();
		} else {
			BGM.Stop ();
		}
	}

	/// <summary>
	/// 游戏语言转换
	/// </summary>
	public void LanguageSwitch(){
		// The choice is saved before it is applied, so the next Start restores the same language.
		PlayerPrefs.SetInt ("Language", dropdown_language.value);
		SetLAN (dropdown_language.value);
	}

	/// <summary>
	/// SetLAN
	/// </summary>
	/// <param name="iLanguage">The language index.</param>
	public void SetLAN(int iLanguage)
	{
		// Each name here is handed to IniSetLanguage as _Language, and ApplyLanguage then switches
		// to it. The numbering must match the mapping in Start.
		var lan =""; 
		switch (iLanguage)
		{			
		case 0:
			lan="English";
			break;
		case 1:
			lan="Chinese (Simplified)";
			break;
		case 2:
			lan="Chinese (Traditional)";
			break;			
		case 3:
			lan="French";
			break;	
		case 4:
			lan="Spanish";
			break;	
		case 5:
			lan="Portuguese";
			break;	
		case 6:
			lan="Russian";
			break;	
		case 7:
			lan="Arabic";
			break;	
		case 8:
			lan="German";
			break;			
		case 9:
			lan="Japanese";
			break;	
		case 10:
			lan="Turkish";
			break;	
		case 11:
			lan="Korean";
			break;	
		case 12:
			lan="Italian";
			break;					
		}
		IniSetLanguage._Language=lan;
		IniSetLanguage.ApplyLanguage ();

	}
	/// <summary>
	/// 选择国家
	/// </summary>
	public void CountryListSelect()
    {
		ISE.db.Open ();
		#region 语言国家ID选择
		int iLanguage = PlayerPrefs.GetInt("Language", 0);
		// Looks up the shown caption in the name column for the saved language; language 3, for
		// example, queries CountryN3. Single quotes are doubled so a name with an apostrophe stays
		// inside the SQL literal.
		ISE.DBCR("SELECT CountryID FROM Country_Source where CountryN"+iLanguage+" = '"+ dropdown_country.captionText.text.Replace ("'", "''") +"'");
		if (ISE.dbReader.Read ()) {
			int nCountryID = ISE.dbReader.GetInt16 (ISE.dbReader.GetOrdinal ("CountryID"));
			iSelectCountryID = nCountryID;
		} else {
			iSelectCountryID = 0;
		}
		#endregion
		ISE.db.Close ();

	}

	/// <summary>
	/// 国家列表-新游戏 CountryList organize
	/// </summary>
	public void CountryList()
    {
		// A blank option goes first, so the dropdown starts with no country selected.
		dropdown_country.options.Clear();
		Dropdown.OptionData tempData = new Dropdown.OptionData();
		tempData.text = string.Empty;
		dropdown_country.options.Add(tempData);


		ISE.db.Open ();
		// ConchStatus 1 means country 52 is unlocked but not yet in Country_Source: its country
		// and city rows are inserted once and the status moves to 2. Status 0 removes those rows
		// if they exist. Status 2 leaves the tables as they are.
		int iConchStatus = PlayerPrefs.GetInt("ConchStatus", 0);
		//Conch
		if (iConchStatus == 1) {
			ISE.DBCR("SELECT CountryID FROM Country_Source where CountryID=52");
			if (!ISE.dbReader.Read()) {//海螺
				ISE.DBCN ("INSERT INTO Country_source(CountryID,CountryN0,CountryN1,CountryN2,CountryN3,CountryN4,CountryN5,CountryN6,CountryN7,CountryN8,CountryN9,CountryN10,CountryN11,CountryN12,Policy,Popular,Money,LGDP,AGDP,IGDP,BGDP,ALevel,RLevel,FLevel,NLevel,SLevel,ColorR,ColorG,ColorB,Alliance) VALUES (52,'Conch International Union','海螺国际联盟','海螺國際聯盟','Union internationale conque','Unión Internacional concha','Conch International Union','Раковина Международного союза','قوقع الاتحاد الدولي','Conch International Union','巻き貝国際連合','Conch Uluslararası Birliği','조가 비 국제 연합','conchiglia unione internazionale',3,60,0,10,20,20,20,2,1,1,5,5,0,102,204,0)"); 
				ISE.DBCN ("INSERT INTO Map_Source (CountryID,Alliance,Capital,Domain,x_axis,y_axis,CityName0,CityName1,CityName2,CityName3,CityName4,CityName5,CityName6,CityName7,CityName8,CityName9,CityName10,CityName11,CityName12,Place,Livelihood,Agriculture,Industry,Business,Army,Forces,Navy,Submarine,Recruit) VALUES (52,0,1,112,4417.644,5250.096,'Key West','基韦斯特','基韋斯特','Key West','Key West','Key West','Key West','Key West','Key West','Key West','Key West','Key West','Key West',2,60,70,1000,70,30000,50,10,10,0)"); 
			}
			PlayerPrefs.SetInt("ConchStatus", 2);
		} else if (iConchStatus == 0) {
			ISE.DBCR("SELECT CountryID FROM Country_Source where CountryID=52");
			if (ISE.dbReader.Read()) {
				ISE.DBCN(" DELETE FROM Country_source Where CountryN0='Conch International Union'"); 
				ISE.DBCN(" DELETE FROM Map_source Where CityName0 ='Key West'"); 
			}
		} 

		//Cou全部国家List
		int iLanguage = PlayerPrefs.GetInt("Language", 0);
		// Lists names from the saved language's column, sorted by that column, and skips the row
		// whose CountryN0 name is Walker.
		ISE.DBCR("SELECT CountryN"+iLanguage+" FROM Country_Source where CountryN0!='Walker' order by CountryN"+iLanguage);
		while (ISE.dbReader.Read ()) {
			tempData = new Dropdown.OptionData();
			// Reads the column by the same built name, so the column name and the language index
			// must stay in step.
			tempData.text = ISE.dbReader ["CountryN" + iLanguage].ToString();
			dropdown_country.options.Add(tempData);
		}
		ISE.db.Close ();

	}
	#endregion 菜单

	#region 创建新游戏数据

	/// <summary>
	/// 创建新游戏数据
	/// </summary>
	public void NewData()
    {
		// 0 means CountryListSelect found no valid pick, so nothing is created or loaded.
		if (iSelectCountryID != 0) {
			// Each play table is rebuilt from its _source table before IniRegion rewrites the
			// copies.
			ISE.SqlCopy ("Country", "Country_source");
			ISE.SqlCopy ("Map", "Map_source");
			ISE.SqlCopy ("MapArmy", "MapArmy_source");
			// Storing GameVersion 110 is what lets the continue button show on the next title
			// screen.
			PlayerPrefs.SetInt ("GameYear", 2050);
			PlayerPrefs.SetInt ("GameVersion", 110);
			PlayerPrefs.SetInt ("PlayerCredit", 2);

			PlayerPrefs.SetInt ("PlayerCountryID", iSelectCountryID);
			ISE.db.Open ();

			int iConchStatus = PlayerPrefs.GetInt("ConchStatus", 0);
			// If status is 2 and another country was picked, the Conch rows are removed from both
			// the source and play tables. The status drops back to 1, so the next CountryList
			// inserts them again.
			if (iConchStatus == 2 && iSelectCountryID != 52) {
				PlayerPrefs.SetInt ("ConchStatus",1);
				ISE.DBCN (" DELETE FROM Country_source Where CountryN0='Conch International Union'"); 
				ISE.DBCN (" DELETE FROM Map_source Where CityName0 ='Key West'"); 
				ISE.DBCN (" DELETE FROM Country Where CountryN0='Conch International Union'"); 
				ISE.DBCN (" DELETE FROM Map Where CityName0 ='Key West'"); 
			} 
			ISE.db.Close ();

			// IniRegion must run after the copies, on the new Country and Map tables, and before
			// Main loads.
			IniRegion ();
			ui_loading.SetActive (true);
			SceneManager.LoadScene ("Main");
		}
	}
	/// <summary>
	/// 国家地区
	/// </summary>
	void IniRegion()
	    {
		// Upper bound for the Random.Range call below, which excludes it. Random city owners are
		// therefore 1 to 51, and country 52 is never drawn.
		int iRanCou=52;

		ISE.db.Open ();
		#region  国家联盟地图代入
		ISE.DBCR("SELECT CountryID FROM Country");
		while (ISE.dbReader.Read ()) {

			int nCountryID = ISE.dbReader.GetInt16 (ISE.dbReader.GetOrdinal ("CountryID"));
			// Range(0,5) gives 0 to 4. IDs under 15 always get 0; other countries keep 0, 1 or 2,
			// with 3 remapped to 7 and 4 to 8.
			int iRanAll = UnityEngine.Random.Range (0, 5);
			//添加大洲
			if (nCountryID < 15) {
				iRanAll = 0;//独立国家
			} else {
				switch (iRanAll) {
				case 3:
					iRanAll = 7;//非洲联盟
					break;
				case 4:
					iRanAll = 8;//IOER安全委员会
					break;				
				}
			}
			ISE.DBCN ("UPDATE Country SET Alliance="+ iRanAll +" where CountryID="+nCountryID);
		}

		#endregion

		#region  随机创建其他国家初始城市
		ISE.DBCR("SELECT  CityName0,CityID FROM Map");
		while (ISE.dbReader.Read ()) {
			int nCityID = ISE.dbReader.GetInt16 (ISE.dbReader.GetOrdinal ("CityID"));
			string strCityName=ISE.dbReader ["CityName0"].ToString();
			// Every city gets a random owner. Owners under 15 get Capital 3 with alliance and army
			// set to zero. Other owners take their current alliance and a random army of 0 to
			// 10000.
			int iRanCity = UnityEngine.Random.Range (1, iRanCou);
			ISE.DBCS ("SELECT Alliance FROM Country where CountryID="+iRanCity);
			int iRanCouAlliance = System.Convert.ToInt16 (ISE.sqlObj);
			int iArmy = UnityEngine.Random.Range (0, 10001);
			int iCap = 0;
			if (iRanCity < 15) {
				iCap = 3;//假设拥有卫星城
				iRanCouAlliance=0;
				iArmy=0;
			}
			//海螺不删除
			if (strCityName == "Key West") {
				iRanCity = 52;
			} 
			ISE.DBCN ("UPDATE Map SET CountryID="+iRanCity+",Capital="+iCap+",Alliance="+iRanCouAlliance+",Livelihood=0,Agriculture=0,Industry=0,Business=0,Army="+iArmy+",Armor=0,Forces=0,Navy=0,Submarine=0 where CityName0 !='Key West' and CityID="+nCityID);
			ISE.DBCN ("UPDATE Map_source SET CountryID="+iRanCity+",Capital="+iCap+" where CityID="+nCityID);
		}

		//随机玩家CityID
		ISE.DBCR("SELECT CityID FROM Map where CountryID="+iSelectCountryID+" limit 1");
		// If the random pass gave the player's country no city, one random city other than the
		// Conch city is handed to it with Capital and Alliance set to 0.
		if (!ISE.dbReader.Read ()) {
			ISE.DBCR("SELECT CityID FROM Map where CityName0 !='Key West' order by random() limit 1");
			if (ISE.dbReader.Read ()) {
				int nCityID = ISE.dbReader.GetInt16 (ISE.dbReader.GetOrdinal ("CityID"));
				ISE.DBCN ("UPDATE Map SET CountryID="+ iSelectCountryID +",Capital=0,Alliance=0 where CityID="+nCityID);
			}
		}

		//城市列表为空时删除国家
		ISE.DBCR("SELECT CountryID FROM Country");
		// Countries left without any city are deleted. The inner check uses the second reader, so
		// the outer scan of countries keeps its place.
		while (ISE.dbReader.Read ()) {
			int nCountryID = ISE.dbReader.GetInt16 (ISE.dbReader.GetOrdinal ("CountryID"));
			ISE.DBCR2("SELECT CityID FROM Map where CountryID="+nCountryID +" limit 1");
			if (!ISE.dbReader2.Read ()) {
				ISE.DBCN (" DELETE FROM Country Where CountryID ="+nCountryID); 
			}
		}
		//玩家联盟
		ISE.DBCN ("UPDATE Country SET Policy=0,Alliance=0 where CountryID="+ iSelectCountryID );
		ISE.DBCN ("UPDATE Map SET Alliance=0 where CountryID="+ iSelectCountryID );
		//玩家征兵不锁定
		ISE.DBCN ("UPDATE Map SET Recruit=0 where CountryID="+ iSelectCountryID );
		// Resets the game clock to the new game's start date, which IniMain later reads back as
		// the displayed date.
		ISE.DBCN ("UPDATE System SET Date=date('2050-01-01') where Type = '游戏时间'"); 
		#endregion
		ISE.db.Close ();	
	}
	#endregion 创建新游戏数据
	#region 链接Twitter Web

	/// <summary>
	/// 链接Twitter Web
	/// </summary>
	public void BtnURLOpen()
	{
		// Picks a social page by system language: Simplified and plain Chinese get one link, and
		// every other language gets the other.
		switch (Application.systemLanguage) {		
		case SystemLanguage.ChineseSimplified: 
			Application.OpenURL ("http://weibo.example/1000000000");
			break;
		case SystemLanguage.Chinese: 
			Application.OpenURL ("http://weibo.example/1000000000");
			break;
		default:
			Application.OpenURL ("https://twitter.example/GameStudio2080");
			break;	
		}
		
	}

	/// <summary>
	/// 链接Twitter Web兄弟游戏
	/// </summary>
	public void BtnURLMoreGame(int i)
	{
		// Opens a store page for index 0, 1 or 2; any other index does nothing.
		switch (i) 
		{
		case 0:
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.ww");
			break;
		case 1:
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.sdw");
			break;
		case 2:
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.gps");
			break;
		}


	}
	#endregion

}
