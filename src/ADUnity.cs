/*
 * Sets up and shows ads only while the ADStatus preference is 0. StartAD must run before Showad,
 * because Showad checks the value that StartAD cached in ADStatus.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

public class ADUnity : MonoBehaviour {
	private int ADStatus = 0;
	private string gameId = "YOUR_UNITY_ADS_GAME_ID";
	public void StartAD()
		{
		ADStatus = PlayerPrefs.GetInt("ADStatus", 0);
		if (ADStatus == 0) {
			if (Advertisement.isSupported) {
				Advertisement.Initialize (gameId, true);
			}
		}
		}

	public void Showad(){

		if (ADStatus == 0 && Advertisement.isSupported) {
			StartCoroutine (LogWhenUnityAdsIsInitialized ());
		}

	}

	IEnumerator LogWhenUnityAdsIsInitialized()
		{
		// Polls every 0.1 seconds until ads finish initializing, then shows an ad only if one is
		// ready.
		do	{
			yield return new WaitForSeconds (0.1f);
			}while (!Advertisement.isInitialized);
		
		if (Advertisement.IsReady ()) {
			Advertisement.Show ();
		}
		}

}
