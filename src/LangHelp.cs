/*
 * Public string arrays of help text, one array for each help topic, which the Unity inspector can
 * fill and other scripts read.
 */
using UnityEngine;
/// <summary>
/// Lang help.
/// Lang 帮助生成相关
/// </summary>
using UnityEngine.UI;
using System.Runtime.CompilerServices;
using Mono.Data.Sqlite;
using UnityEngine.SceneManagement;

public class LangHelp : MonoBehaviour
{

	public string[] HelpDate;
	public string[] HelpIncome;
	public string[] HelpMap;
	public string[] HelpNoActArmy;
	public string[] HelpMapSacle;
}
