/*
 * Starts the main game scene. Start connects the database, initializes the shared GOR references
 * and reads the game status. Only when GOR.SYS.iGameStatus is 0 does it restore help points and
 * music from PlayerPrefs, start ads, and load the player's data, map position and free armies.
 * IniDataPlay must run before ExeEven, because it fills text_playerDate with the date that ExeEven
 * matches.
 */
using UnityEngine;
using Mono.Data.Sqlite;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Ini main.
/// Initialize 初始化主界面
/// </summary>
public class IniMain : MonoBehaviour
{
	public GOR GOR;

	public IniMain()
	{
	}

	private void Start ()
	{
		GOR.ISE.DBConnection();
		GOR.goPtc_explode_01.SetActive(false);
		GOR.GORInitialize();
		GOR.SYS.GameStatus ();
		if (GOR.SYS.iGameStatus == 0) {
			//登陆界面按钮
			int iGameHelp=PlayerPrefs.GetInt("GameHelp", 0);
			if (iGameHelp == 1) {
				for (int i = 0; i< GOR.btnHelpPoint.Length; i++)
				{
					GOR.btnHelpPoint[i].SetActive(true);
				}
			}

			int iGameMusic = PlayerPrefs.GetInt("GameMusic", 1);
			if (iGameMusic == 1) {
				GOR.BGM.Play ();
			}

			//Ad
			GOR.ADU.StartAD();

			GOR.img_playerFlag.sprite = GOR.img_allFlag [GOR.iPlayerCountryID];
			GOR.GUIPolicy.IniCount ();
			IniDataPlay ();
			GOR.MAP.IniMapPosPlayer ();
			GOR.MAP.ChkPlayerFreeArmy ();
			GOR.HistoryMain.ExeEven (GOR.text_playerDate.text);
		}
	}



	/// <summary>
	/// Inis the data play.
	/// 初始化数据玩家及游戏
	/// </summary>
	public void IniDataPlay()
    {
		GOR.ISE.db.Open ();

		GOR.ISE.DBCR ("SELECT CountryID FROM Country limit 1");
		GOR.ISE.DBCR2 ("SELECT CityID FROM Map limit 1");
		// If Country or Map has no rows, the connection is closed first and both tables are filled
		// again from their _update tables.
		if (!GOR.ISE.dbReader.Read () || !GOR.ISE.dbReader2.Read ()) {
			GOR.ISE.db.Close ();
			GOR.ISE.SqlCopy ("Country", "Country_update");
			GOR.ISE.SqlCopy ("Map", "Map_update");
		} else {
			GOR.ISE.db.Close ();
		}

		#region //日期
		GOR.ISE.db.Open ();
		// strftime gives year, " - ", then month; a date in August 1914 becomes "1914 - 08", the
		// exact form HistoryMain.ExeEven switches on.
		GOR.ISE.DBCS ("SELECT strftime('%Y - %m',Date) as DD FROM System where Type='游戏时间'");
		GOR.text_playerDate.text = System.Convert.ToString (GOR.ISE.sqlObj);
		#endregion

		#region //玩家资料 Player Data
		GOR.ISE.DBCR ("SELECT Money,Alliance FROM Country where CountryID=" + GOR.iPlayerCountryID);
		GOR.ISE.dbReader.Read ();
		GOR.text_playerMoney.text = GOR.ISE.dbReader ["Money"].ToString ();

		//联盟
		int nAlliance = GOR.ISE.dbReader.GetInt16 (GOR.ISE.dbReader.GetOrdinal ("Alliance"));
		// Alliance 0 hides the alliance flag. Any other value shows it and is used as the index
		// into img_allianceFlag.
		if (nAlliance == 0) {
			GOR.img_playerAllianceFlag.gameObject.SetActive (false);
		} else {
			GOR.img_playerAllianceFlag.gameObject.SetActive (true);
			GOR.img_playerAllianceFlag.sprite = GOR.img_allianceFlag [nAlliance];
		}

		GOR.img_playerAllianceFlag.sprite = GOR.img_allianceFlag[nAlliance];
		#endregion

		GOR.ISE.db.Close ();
	}
}
