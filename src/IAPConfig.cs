/*
 * Records ad-removal and Conch purchases in PlayerPrefs and shows their confirmation panels.
 * ADStatus is shared with ADUnity and IniStart: 1 means ads are removed for good, and 2 means
 * removed for a week from the time stored in ADBuyeDateTime, which IniStart later expires.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPConfig : MonoBehaviour{

	public GameObject ui_ADBuyedWeek;
	public Text text_ADBuyWeekTime;
	public GameObject ui_ADBuyedPermanent1;
	public GameObject ui_BuyError;
	public GameObject ui_ConchStatus;

	public Text text_BuyError;

	/// <summary>
	/// Fulfill the specified product.
	/// </summary>
	/// <param name="product">Product.</param>
	public void Fulfill(Product product)
	{
		if (product != null) {
			switch (product.definition.id)
			{
			case "v1.0 Series Close AD Permanent":
				//永久关闭
				break;
			case "Close AD A Week":
				//周关闭
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Closes the AD a week.
	/// </summary>
	/// 一周关闭广告
	public void CloseADAWeek(){

		// A permanent purchase outranks the weekly one, so only the panel is shown. Otherwise the
		// week starts now; bought on the 3rd, the label reads the 3rd to the 10th.
		if (PlayerPrefs.GetInt("ADStatus", 0) == 1) {
			ui_ADBuyedWeek.SetActive (true);
		} else {
			DateTime dtBuyDate = DateTime.Now;//購買日期 
			PlayerPrefs.SetString("ADBuyeDateTime", dtBuyDate.ToString());
			ui_ADBuyedWeek.SetActive (true);
			text_ADBuyWeekTime.text = dtBuyDate.ToShortDateString () + " - " + dtBuyDate.AddDays (7).ToShortDateString ();
			PlayerPrefs.SetInt("ADStatus", 2);
		}
	}

	/// <summary>
	/// Closes the AD permanent.
	/// </summary>
	/// 永久关闭广告
	public void CloseADPermanent(){
		PlayerPrefs.SetInt("ADStatus", 1);
		ui_ADBuyedPermanent1.SetActive (true);
	}


	public void ConchUnion(){

		// Status 2 means the Conch rows are already in the tables. Only otherwise is the status
		// set to 1, which the next CountryList turns into inserted rows.
		if (PlayerPrefs.GetInt ("ConchStatus", 0) != 2) {
			PlayerPrefs.SetInt ("ConchStatus", 1);
			ui_ConchStatus.SetActive (true);
		}
	}

	/// <summary>
	/// Buys the failed.
	/// </summary>
	public void BuyFailed(){
		// Message is read from PlayerPrefs, with the fixed fallback text when nothing was stored.
		text_BuyError.text = PlayerPrefs.GetString ("Message", "Purchase failure");
	}
}
