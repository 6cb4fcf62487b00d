/*
 * Localized history texts; HistoryMain reads each array at index GOR.iL.
 */
using UnityEngine;

/// <summary>
/// Lang history.
/// </summary>
public class LangHistory : MonoBehaviour
{	
	public string[] HS191401;
	public string[] HS191403;
	public string[] HS191406;
	public string[] HS191408;

}
