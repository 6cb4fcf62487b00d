/*
 * Shows historical event messages when the game reaches certain months. ExeEven matches the "YYYY
 * - MM" date text and puts that event's text, in the current language GOR.iL, into the history
 * message. ShowMsg then opens the panel and the full-screen blocker. One event also rewrites
 * country policies in the database through UpdataPolicy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
using System;
using UnityEngine.SceneManagement;
using Mono.Data.Sqlite;

/// <summary>
/// History Main.
/// 历史事件,国家相关
/// </summary>
public class HistoryMain : MonoBehaviour
{
	public GOR GOR;

	public HistoryMain()
    {
	}

	/// <summary>
	/// Exes the even.
	/// 历史事件
	/// </summary>
	public void ExeEven(string iDate)
    {
		int Even = 1;

		switch (iDate) {
		case "1914 - 01":
			GOR.text_msgHistory.text = GOR.LangHistory.HS191401 [GOR.iL];
			break;
		case "1914 - 03":
			GOR.text_msgHistory.text = GOR.LangHistory.HS191403 [GOR.iL];
			break;
		case "1914 - 06":
			GOR.text_msgHistory.text = GOR.LangHistory.HS191406 [GOR.iL];
			break;
		case "1914 - 08":
			UpdataPolicy ();
			GOR.text_msgHistory.text = GOR.LangHistory.HS191408 [GOR.iL];
			break;

		// Any other date clears the text and leaves the panel closed, so ShowMsg and iColActive
		// are skipped.
		default:
			GOR.text_msgHistory.text = string.Empty;
			Even = 0;
			break;
		}

		if (Even == 1) {
			ShowMsg ();
			GOR.SYS.iColActive = 1;
		}
	}

	public void ShowMsg(){
		// Turns the literal backslash-n sequences in the localized text into real line breaks.
		GOR.text_msgHistory.text = GOR.text_msgHistory.text.Replace ("\\n", "\n");
		GOR.ui_msgHistory.SetActive (true);
		GOR.goColFullScreen.SetActive (true);
	}

	/// <summary>
	/// Updatas the policy.
	/// 锁定国家制度 1914-8-1
	/// </summary>
	public void UpdataPolicy()
    {
		int iAIOptExeStatus = PlayerPrefs.GetInt ("AIOptExeStatus", 1);
		// Runs only while the AIOptExeStatus preference is 1, which is also its default. The
		// listed countries and every member of alliances 1 and 2 get Policy 5.
		if (iAIOptExeStatus == 1) {
			GOR.ISE.db.Open ();
			GOR.ISE.DBCN ("UPDATE Country SET Policy=5 where  CountryID = 1 or CountryID = 2 or CountryID = 3 or CountryID = 10 or CountryID = 15  or CountryID = 19  or CountryID = 33  or CountryID = 34  "); 
			GOR.ISE.DBCN ("UPDATE Country SET Policy=5 where  Alliance = 1 or Alliance = 2 "); 
			GOR.ISE.db.Close ();
		}
	}

}
