/*
 * Handles a mouse release on a city object on the map. The city ID comes from the parent object's
 * name and is stored as the selected city in the shared GOR state, and the map mode decides what
 * happens next. In mode 0, CityInfoShow reads the city's Map row and then its country's Country
 * row through GOR.ISE, and fills the city panel, stat sliders, income text, unit counts and unit
 * levels. In mode 2, CityOrderShow checks whether the selected army is in range and sets up a
 * garrison or attack action. Both show methods open the database on entry and close it once at the
 * end.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using System.Data;

public class EvenBuild : MonoBehaviour {
	//引入參數
	public GOR GOR;

	//城池點擊
	public void OnMouseUp(){
		// The clicked sprite's parent is named after the city ID, so its name is parsed as the ID.
		// A parent named NewCity is skipped, which keeps Convert.ToInt16 from seeing that name.
		String cityName = transform.parent.name;
		if (cityName!="NewCity") {
			// The show methods below dereference GOR, so they rely on this lookup, or on an
			// earlier assignment of the field, having happened.
			GOR = GameObject.FindWithTag ("GameSCR").GetComponent<GOR> ();
			GameObject.FindWithTag ("Aud_Click").GetComponent<AudioSource> ().Play ();
			GOR.iSelectCityID = Convert.ToInt16 (cityName);
			GOR.SYS.MainButtomMenuChildGroup (GOR.goNull);
			// Mode 1 and any unknown mode take no action on a city click; only modes 0 and 2 open
			// anything.
			switch (GOR.iMapMode) {
			case 0:
				CityInfoShow ();
				break;
			case 1:
				break;
			case 2:
				CityOrderShow ();
				break;
			default:
				break;
			}
		}
	}

	//城市情報
	public void CityInfoShow(){
		// The connection stays open for the whole method so the Map reader and the DBCS lookups
		// can run against it. It is closed once at the end, even when no row matched.
		GOR.ISE.db.Open ();
		// The alliance flag and name are cleared first and only filled below when the city has a
		// nonzero Alliance, so a city without one never shows the previous city's alliance.
		GOR.GUIMapBuild.img_allianceFlag.color=new Color(0f,0f,0f,0f);
		GOR.GUIMapBuild.text_allaince.text=string.Empty;
		GOR.goColFullScreen.SetActive (true);
		GOR.ISE.DBCR ("SELECT * FROM Map where CityID ="+Convert.ToInt16(transform.parent.name));
		if (GOR.ISE.dbReader.Read ()) {
			GOR.iSelectCountryID = GOR.ISE.dbReader.GetInt32 (GOR.ISE.dbReader.GetOrdinal ("CountryID"));
			GOR.GUIMapBuild.img_cityFlag.sprite = GOR.img_allFlag [GOR.iSelectCountryID];
			// Localised columns are chosen by appending the language index GOR.iL to the column
			// name; with iL 1 the name is read from CityName1.
			GOR.GUIMapBuild.text_cityName.text = GOR.ISE.dbReader ["CityName"+GOR.iL].ToString();
			int iLivelihood=GOR.ISE.dbReader.GetInt16 (GOR.ISE.dbReader.GetOrdinal ("Livelihood"));
			GOR.GUIMapBuild.text_cityLivelihood.text = GOR.LangSystem.Livelihood [GOR.iL]+iLivelihood;
			// Stats are shown on sliders scaled by 1000, so a Livelihood of 250 sets the slider to
			// 0.25, and a value above 1000 gives more than 1.
			GOR.GUIMapBuild.slider_cityData [0].value=iLivelihood/1000f;
			int iAgriculture=GOR.ISE.dbReader.GetInt16 (GOR.ISE.dbReader.GetOrdinal ("Agriculture"));
			GOR.GUIMapBuild.ia=iAgriculture;
			GOR.GUIMapBuild.text_cityAgriculture.text = GOR.LangSystem.Agriculture [GOR.iL]+iAgriculture;
			GOR.GUIMapBuild.slider_cityData [1].value=iAgriculture/1000f;
			int iIndustry=GOR.ISE.dbReader.GetInt16 (GOR.ISE.dbReader.GetOrdinal ("Industry"));
			GOR.GUIMapBuild.ii=iIndustry;
			GOR.GUIMapBuild.text_cityIndustry.text = GOR.LangSystem.Industry [GOR.iL]+iIndustry;
			GOR.GUIMapBuild.slider_cityData [2].value=iIndustry/1000f;
			int iBusiness=GOR.ISE.dbReader.GetInt16 (GOR.ISE.dbReader.GetOrdinal ("Business"));
			GOR.GUIMapBuild.text_cityBusiness.text = GOR.LangSystem.Business [GOR.iL]+iBusiness;
			GOR.GUIMapBuild.slider_cityData [3].value=iBusiness/1000f;
			int iRecruit=GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal ("Recruit"));
			int iAlliance=GOR.ISE.dbReader.GetInt16 (GOR.ISE.dbReader.GetOrdinal ("Alliance"));
			// An Alliance of 0 is treated as none. A nonzero ID makes the flag opaque, picks its
			// sprite from img_allianceFlag by that ID and fetches the localised alliance name.
			if(iAlliance!=0){
				GOR.GUIMapBuild.img_allianceFlag.color=new Color(1f,1f,1f,1f);
				GOR.GUIMapBuild.img_allianceFlag.sprite= GOR.img_allianceFlag[iAlliance];
				GOR.ISE.DBCS ("SELECT Name"+GOR.iL+" FROM Alliance where ID ="+iAlliance);
				GOR.GUIMapBuild.text_allaince.text=Convert.ToString(GOR.ISE.sqlObj);
			}
			// Own cities show the recruit toggle and order buttons 1 to 3, while foreign cities
			// show only order button 0; the income formula also differs between the two.
			if (GOR.iSelectCountryID == GOR.iPlayerCountryID) {
				if (iRecruit == 0) {
					// Income is Business × 20 × iPlayerRRatio × 0.01, so Business 300 with a ratio
					// of 50 gives +3000. While Recruit is nonzero the city shows 0 income and the
					// toggle is on.
					GOR.GUIMapBuild.text_cityIncome.text = GOR.LangSystem.Income [GOR.iL] +"+"+(iBusiness *20*GOR.GUIPolicy.iPlayerRRatio*0.01);
					GOR.GUIMapBuild.toggle_cityRecruit.isOn = false;
				} else {
					GOR.GUIMapBuild.text_cityIncome.text = GOR.LangSystem.Income [GOR.iL]+0;
					GOR.GUIMapBuild.toggle_cityRecruit.isOn = true;
				}
				GOR.GUIMapBuild.ui_cityRecruit.SetActive (true);
				GOR.GUIMapBuild.ui_cityOrder[0].SetActive (false);
				GOR.GUIMapBuild.ui_cityOrder[1].SetActive (true);
				GOR.GUIMapBuild.ui_cityOrder[2].SetActive (true);
				GOR.GUIMapBuild.ui_cityOrder[3].SetActive (true);
			} else {
				// Foreign cities use a fixed 0.3 factor: Business 300 gives 300 × 20 × 0.3 =
				// +1800.
				GOR.GUIMapBuild.text_cityIncome.text = GOR.LangSystem.Income [GOR.iL] +"+"+(iBusiness *20*0.3);
				GOR.GUIMapBuild.ui_cityRecruit.SetActive (false);
				GOR.GUIMapBuild.ui_cityOrder[0].SetActive (true);
				GOR.GUIMapBuild.ui_cityOrder[1].SetActive (false);
				GOR.GUIMapBuild.ui_cityOrder[2].SetActive (false);
				GOR.GUIMapBuild.ui_cityOrder[3].SetActive (false);
			}
			// The unit counts are stored in GOR, not only displayed; CityOrderShow reads the same
			// Map columns for its power sum.
			GOR.iCityArmysNum = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal ("Army"));
			GOR.iCityArmorNum = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal ("Armor"));
			GOR.iCityForcesNum = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal ("Forces"));
			GOR.iCityNavyNum = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal ("Navy"));
			GOR.iCitySubmarineNum= GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal ("Submarine"));

			GOR.iSelectArmyCityID = Convert.ToInt16(transform.parent.name);
			String sPlace = GOR.ISE.dbReader ["Place"].ToString ();
			// Place "1" with no navy and no submarines hides the port logo and both service menus.
			// Any other Place value, or any naval unit present, shows them.
			if (sPlace == "1" && GOR.iCityNavyNum == 0 && GOR.iCitySubmarineNum == 0) {
				GOR.GUIMapBuild.goLogoPort.SetActive (false);
				GOR.GUIMapBuild.goServicesMenu[0].SetActive (false);
				GOR.GUIMapBuild.goServicesMenu[1].SetActive (false);
			} else {
				GOR.GUIMapBuild.goLogoPort.SetActive (true);
				GOR.GUIMapBuild.goServicesMenu[0].SetActive (true);
				GOR.GUIMapBuild.goServicesMenu[1].SetActive (true);
			}
			// The type label is built from three space-separated parts: the localised Place text,
			// the localised Type text, and then the country name appended once the Country row is
			// read.
			GOR.ISE.DBCS ("SELECT L" + GOR.iL + " FROM TraText where Name = 'Place" +sPlace +"'");
			GOR.GUIMapBuild.text_cityType.text=Convert.ToString(GOR.ISE.sqlObj);
			// Type is still read from the Map row here, so this code relies on the Map reader
			// staying current across the DBCS call above.
			GOR.ISE.DBCS ("SELECT L" + GOR.iL + " FROM TraText where Name = 'CityType" + GOR.ISE.dbReader ["Type"].ToString() +"'");
			GOR.GUIMapBuild.text_cityType.text+=" "+Convert.ToString(GOR.ISE.sqlObj);
			float fx=GOR.ISE.dbReader.GetFloat(GOR.ISE.dbReader.GetOrdinal ("x_axis"));
			float fy=GOR.ISE.dbReader.GetFloat(GOR.ISE.dbReader.GetOrdinal ("y_axis"));
			GOR.vSelectCity = new Vector3(fx,fy,0f);
			// The reader now holds the Country row, so every Map column has to be read before this
			// point.
			GOR.ISE.DBCR ("SELECT * FROM Country where CountryID ="+GOR.iSelectCountryID);
			if (GOR.ISE.dbReader.Read ()) {
				GOR.GUIMapBuild.text_cityType.text+=" "+GOR.ISE.dbReader ["CountryN"+GOR.iL].ToString();
				// The selected country's level for each of the five unit types is kept as the
				// selected city's levels.
				GOR.iSelectCityArmyLv=GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal ("ALevel"));
				GOR.iSelectCityArmorLv=GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal ("RLevel"));
				GOR.iSelectCityForcesLv=GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal ("FLevel"));
				GOR.iSelectCityNavyLv=GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal ("NLevel"));
				GOR.iSelectCitySubmarineLv=GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal ("SLevel"));
			}
		} 
		GOR.ISE.db.Close ();
		// The info panel opens even when no Map row matched; the alliance fields are then cleared
		// and the other fields keep their earlier values.
		GOR.GUIMapBuild.MenuSwitch (0);
		GOR.GUIMapBuild.ui_cityInfo.SetActive (true);
	}

	//城市命令
	public void CityOrderShow(){
		GOR.ISE.db.Open ();
		// This query uses GOR.iSelectCityID, which OnMouseUp set from the same parent name.
		GOR.ISE.DBCR ("SELECT * FROM Map where CityID =" + GOR.iSelectCityID);
		GOR.ISE.dbReader.Read ();
		float fmx = GOR.ISE.dbReader.GetFloat (GOR.ISE.dbReader.GetOrdinal ("x_axis"));
		float fmy = GOR.ISE.dbReader.GetFloat (GOR.ISE.dbReader.GetOrdinal ("y_axis"));
		GOR.vSelectCity=new Vector3 (fmx, fmy, 0f);
		// The map wraps horizontally every 16384 units, so the distance is also measured to the
		// city's copies one map-width to the left and to the right.
		Vector3 vfix = new Vector3 (fmx-16384, fmy, 0f);
		Vector3 vfix2 = new Vector3 (fmx+16384, fmy, 0f);
		// Each distance is divided by 100 before it is compared with g_fRadeRange. The army is in
		// range if any one of the three copies lies within it.
		float fdiss = Vector3.Distance (GOR.vSelectCity, GOR.vSelectArmy)/100;
		float fdis2 = Vector3.Distance (vfix, GOR.vSelectArmy)/100;
		float fdis3 = Vector3.Distance (vfix2, GOR.vSelectArmy)/100;
		// When the city is out of range, the confirm button is hidden and the no-way message is
		// shown, and no action type is set.
		if (fdiss> GOR.g_fRadeRange&&fdis2> GOR.g_fRadeRange&&fdis3> GOR.g_fRadeRange) {
			GOR.btn_actEditDBlclickTrue.SetActive (false);
			GOR.text_msg.text = GOR.LangSystem.ArmyMNoWay [GOR.iL];
			GOR.ui_msg.SetActive (true);
		} else {
			GOR.iSelectCityID = Convert.ToInt16(transform.parent.name);
			GOR.ISE.DBCS ("SELECT CountryID FROM Map where CityID =" + GOR.iSelectCityID);
			GOR.iSelectCountryID= Convert.ToInt16(GOR.ISE.sqlObj);
			// Both alliance IDs are read to classify the target. The player's own country gets a
			// garrison (type 1), a country when the player has no alliance or a different one gets
			// an attack (type 2), and a country in the same nonzero alliance gets no action.
			GOR.ISE.DBCS ("SELECT Alliance FROM Country where CountryID=" + GOR.iPlayerCountryID);
			int iPlayerAlliance=Convert.ToInt16(GOR.ISE.sqlObj);
			GOR.ISE.DBCS ("SELECT Alliance FROM Country where CountryID=" + GOR.iSelectCountryID);
			int iBCountryAlliance=Convert.ToInt16(GOR.ISE.sqlObj);
			if (GOR.iSelectCountryID == GOR.iPlayerCountryID) {
				GOR.btn_actEditClickTrue.SetActive (true);
				GOR.goColFullScreen.SetActive (true);
				GOR.text_actEditClickTrue.text = GOR.LangSystem.Garrisoned [GOR.iL];
				GOR.iArmyActType = 1;
			} else if (iPlayerAlliance==0 || (iPlayerAlliance!=iBCountryAlliance)) {
				GOR.btn_actEditClickTrue.SetActive (true);
				GOR.goColFullScreen.SetActive (true);
				GOR.text_actEditClickTrue.text = GOR.LangSystem.Attack [GOR.iL];
				GOR.iArmyActType = 2;

				GOR.iCityArmysNum = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal ("Army"));
				GOR.iCityArmorNum = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal ("Armor"));
				GOR.iCityForcesNum = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal ("Forces"));
				GOR.iCityNavyNum = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal ("Navy"));
				GOR.iCitySubmarineNum= GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal ("Submarine"));
				GOR.ISE.DBCR ("SELECT * FROM Country where CountryID = "+GOR.iSelectCountryID);
				GOR.ISE.dbReader.Read ();
				// Each country level indexes a per-level power table, and the table's string entry
				// is converted to int.
				int iacp=Convert.ToInt32(GOR.g_sArmyAPower[GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal ("ALevel"))]);
				int irdp=Convert.ToInt32(GOR.g_sArmyRPower[GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal ("RLevel"))]);
				int ifcp=Convert.ToInt32(GOR.g_sArmyFPower[GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal ("FLevel"))]);
				int incp=Convert.ToInt32(GOR.g_sArmyNPower[GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal ("NLevel"))]);
				int iscp=Convert.ToInt32(GOR.g_sArmySPower[GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal ("SLevel"))]);
				// Target power is the sum of unit count × power over the five unit types; for
				// example, 10 Army at power 5 plus 2 Navy at power 20 gives 90.
				GOR.iBeSelectArmyPower=GOR.iCityArmysNum*iacp+GOR.iCityArmorNum*irdp+GOR.iCityForcesNum*ifcp+GOR.iCityNavyNum *incp+GOR.iCitySubmarineNum*iscp;
				// The city object's first two children, a TextMesh and the flag SpriteRenderer,
				// are kept in GOR with the attack target.
				GOR.textBeSelectArmyLoass =transform.parent.GetChild (0).GetComponent<TextMesh> ();
				GOR.imageBeSelectCityFlag =transform.parent.GetChild (1).GetComponent<SpriteRenderer> ();
			}
		} 
		GOR.ISE.db.Close ();
	}
}
