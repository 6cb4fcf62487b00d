/*
 * Click handler on an army sprite, whose parent object is named after the army's MapArmy ID and
 * whose grandparent is named after its map unit. In map mode 0, clicking one of the player's
 * armies loads it into GOR's selection fields, shows the range radar and switches to mode 2. In
 * mode 2, a later click on another army checks range and alliance, and if the army can be attacked
 * it becomes the target. ArmyOrderShow therefore depends on vSelectArmy having been set by an
 * earlier RangeRaderShow.
 */
using UnityEngine;

public class EvenArmy : MonoBehaviour {

	public GOR GOR;
	
	public virtual void OnMouseUp () {
		
		GameObject.FindWithTag("Aud_Click").GetComponent<AudioSource> ().Play ();

		// GOR is looked up by tag on every click, replacing whatever the field held before.
		GOR = GameObject.FindWithTag ("GameSCR").GetComponent<GOR> ();

		GOR.goSelectObject = transform.parent.gameObject;

		// The parent's name is used as the army ID in the SQL queries, and the name "Over" marks
		// an object that is skipped.
		string BeSAID = transform.parent.name;
		
		GOR.SYS.MainButtomMenuChildGroup (GOR.goNull);

		// Mode 1 does nothing on an army click.
		switch ( GOR.iMapMode ){

		case 0:
			
			RangeRaderShow( BeSAID );
			
			break;
		case 1:

			break;
			
		case 2:
			
			if ( BeSAID != "Over"  ){
			ArmyOrderShow();
			}
			
			break;
			
		default:
			
			break;
		}
	}
	
	public void RangeRaderShow( string BeSAID ){
	if ( BeSAID != "Over" ){

		GOR.ISE.db.Open ();

		GOR.ISE.DBCR ("SELECT * FROM MapArmy where ID =" + BeSAID);

		GOR.ISE.dbReader.Read ();

		int CountryID = GOR.ISE.dbReader.GetInt32 (GOR.ISE.dbReader.GetOrdinal ("CountryID"));

		// Only the player's own armies are selected; rows for other countries are read and then
		// ignored.
		if ( CountryID == GOR.iPlayerCountryID )	{
			float xAxis = GOR.ISE.dbReader.GetFloat (GOR.ISE.dbReader.GetOrdinal ("x_axis"));
			float yAxis = GOR.ISE.dbReader.GetFloat (GOR.ISE.dbReader.GetOrdinal ("y_axis"));

			GOR.vSelectArmy = new Vector3 (xAxis, yAxis, 0);

			GOR.iSelectArmyID = GOR.ISE.dbReader.GetInt32 (GOR.ISE.dbReader.GetOrdinal ("ID"));

			GOR.iSelectArmyNum = GOR.ISE.dbReader.GetInt32 (GOR.ISE.dbReader.GetOrdinal ("Number"));

			GOR.sSelectArmyServices = GOR.ISE.dbReader ["Services"].ToString ();

			GOR.fSelectXaxis =  gameObject.transform.localPosition.x;

			GOR.fSelectYaxis =  gameObject.transform.localPosition.y;

			GOR.iSelectArmyLv = GOR.ISE.dbReader.GetInt16 (GOR.ISE.dbReader.GetOrdinal ("Level"));

			GOR.iSelectArmyCityID = GOR.ISE.dbReader.GetInt32 (GOR.ISE.dbReader.GetOrdinal ("CityID"));

			string sArmyServices = "Army";

			// Power is Number times the level entry of the service's power table, so 20 units at a
			// level whose entry is "150" give 3000. An unlisted code keeps the name Army and
			// leaves iSelectArmyPower as it was.
			switch ( GOR.sSelectArmyServices ){
			case "A":
				sArmyServices = "Army";
				GOR.iSelectArmyPower = GOR.iSelectArmyNum * System.Convert.ToInt64( GOR.g_sArmyAPower[GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Level"))] );
				break;
			case "R":
				GOR.iSelectArmyPower = GOR.iSelectArmyNum * System.Convert.ToInt64( GOR.g_sArmyRPower[GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Level"))] );
				sArmyServices = "Armor";
				break;
			case "F":
				sArmyServices = "Air Force";
				GOR.iSelectArmyPower = GOR.iSelectArmyNum * System.Convert.ToInt64( GOR.g_sArmyFPower[GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Level"))] );
				break;
			case "N":
				sArmyServices = "Warship";
				GOR.iSelectArmyPower = GOR.iSelectArmyNum * System.Convert.ToInt64( GOR.g_sArmyNPower[GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Level"))] );
				break;
			case "S":
				sArmyServices = "Submarine";
				GOR.iSelectArmyPower = GOR.iSelectArmyNum * System.Convert.ToInt64( GOR.g_sArmySPower[GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Level"))] );
				break;
			case "T":
				sArmyServices = "Transport";
				GOR.iSelectArmyPower = GOR.iSelectArmyNum * System.Convert.ToInt64( GOR.g_sArmyTPower[GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Level"))] );
				break;
			}

			// The display name chosen above must match the Services0 column of Armament for this
			// lookup to find a row.
			GOR.ISE.DBCS ("SELECT ID FROM Armament where Services0='" + sArmyServices + "' and Level=" + GOR.iSelectArmyLv );

			GOR.iSelectArmamentID = System.Convert.ToInt16 (GOR.ISE.sqlObj);

			GOR.sp_rangeRader.SetActive (true);// 開啟RaderRange

			// The radar is placed at the parent's world position divided by iScale.
			GOR.sp_rangeRader.transform.localPosition = new Vector3 (transform.parent.position.x / GOR.MAP.iScale, transform.parent.position.y / GOR.MAP.iScale, 0);//設置物件位置

			GOR.iSelectArmyMapUnit = System.Convert.ToInt32 (transform.parent.parent.name);

			GOR.SYS.IniRangeRader (sArmyServices);

			GOR.SYS.MainButtomMenuGroup (GOR.goNull);

			GOR.GUIMapBuild.ui_cityInfo.SetActive (false);

			GOR.goColFullScreen.SetActive (false);
			
			GOR.ui_actEdit.SetActive (true);

			// Mode 2 routes the next army click to ArmyOrderShow.
			GOR.iMapMode = 2;

			GOR.ui_actEdit.SetActive (true);
			
			GOR.ui_actEditClick.SetActive (true);
		}
		// The close sits outside the ownership check, so the connection is closed for both own and
		// foreign armies.
		GOR.ISE.db.Close ();
		}
	}

	public void ArmyOrderShow(){

		GOR.ISE.db.Open ();

		GOR.ISE.DBCR ("SELECT * FROM MapArmy where ID = " + transform.parent.name );

		GOR.ISE.dbReader.Read ();
		
		float xAxisB = GOR.ISE.dbReader.GetFloat (GOR.ISE.dbReader.GetOrdinal ("x_axis"));
		
		float yAxisB = GOR.ISE.dbReader.GetFloat (GOR.ISE.dbReader.GetOrdinal ("y_axis"));

		GOR.vBeSelectArmy = new Vector3 (xAxisB, yAxisB, 0);

		// Copies of the target are shifted one map width left and right, so a target across the
		// wrap seam still counts as in range.
		Vector3 vBeSelectArmyLeft = new Vector3 (GOR.vBeSelectArmy.x - 16384, GOR.vBeSelectArmy.y, 0);

		Vector3 vBeSelectArmyRight = new Vector3 (GOR.vBeSelectArmy.x + 16384, GOR.vBeSelectArmy.y, 0);
		
		// Distances are divided by 100 before being compared with g_fRadeRange. With the selected
		// army at x 100 and the target at x 16200, the direct gap is 161, but the left copy at x
		// -184 is only 2.84 away. The target counts as out of range only if all three distances
		// exceed the limit.
		float fDistance = Vector3.Distance ( GOR.vSelectArmy , GOR.vBeSelectArmy ) / 100;

		float fDistanceLeft = Vector3.Distance ( GOR.vSelectArmy , vBeSelectArmyLeft ) / 100;

		float fDistanceRight = Vector3.Distance ( GOR.vSelectArmy , vBeSelectArmyRight ) / 100;

		if (fDistance > GOR.g_fRadeRange && fDistanceLeft > GOR.g_fRadeRange && fDistanceRight > GOR.g_fRadeRange) {//算距離
			
			GOR.btn_actEditDBlclickTrue.SetActive( false );
			
			GOR.text_msg.text = GOR.LangSystem.ArmyMNoWay [GOR.iL];
			
			GOR.ui_msg.SetActive( true );
			
		}else {

		// Within range, an army can be attacked only if it belongs to another country and either
		// its alliance differs from the player's or the player's alliance is 0.
		int CountryID = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal("CountryID"));

		GOR.ISE.DBCS ("SELECT Alliance FROM Country where CountryID=" + GOR.iPlayerCountryID );

		int iPlayerAlliance = System.Convert.ToInt16 (GOR.ISE.sqlObj);

		GOR.ISE.DBCS ("SELECT Alliance FROM Country where CountryID=" + CountryID );

		int iBCountryAlliance = System.Convert.ToInt16 (GOR.ISE.sqlObj);

		if ( CountryID != GOR.iPlayerCountryID )	{
			if ( iBCountryAlliance != iPlayerAlliance || iPlayerAlliance == 0 ){
			GOR.iBeSelectArmyID = System.Convert.ToInt16(transform.parent.name);
			
			GOR.sBeSelectArmyServices = GOR.ISE.dbReader["Services"].ToString();
			
			GOR.iBeSelectArmyNum = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal("Number"));
			
			GOR.iBeSelectArmyLv = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Level"));

			// Shows the confirm button labelled with the Attack text and records action type 3.
			GOR.btn_actEditClickTrue.SetActive(true);
			
			GOR.text_actEditClickTrue.text = GOR.LangSystem.Attack[ GOR.iL ];

			GOR.goColFullScreen.SetActive(true);

			GOR.iArmyActType = 3;
			
			GOR.iCityArmysNum = GOR.iBeSelectArmyNum;
			
			int iArmyPower = 0;
			
			switch ( GOR.sBeSelectArmyServices ){
			case "A":
				iArmyPower = System.Convert.ToInt32(GOR.g_sArmyAPower[GOR.iBeSelectArmyLv]);
				break;
			case "F":
				iArmyPower =  System.Convert.ToInt32(GOR.g_sArmyFPower[GOR.iBeSelectArmyLv]);
				break;
			case "N":
				iArmyPower =  System.Convert.ToInt32(GOR.g_sArmyNPower[GOR.iBeSelectArmyLv]);
				break;
			case "R":
				iArmyPower =  System.Convert.ToInt32(GOR.g_sArmyRPower[GOR.iBeSelectArmyLv]);
				break;
			case "S":
				iArmyPower =  System.Convert.ToInt32(GOR.g_sArmySPower[GOR.iBeSelectArmyLv]);
				break;
			case "T":
				iArmyPower =  System.Convert.ToInt32(GOR.g_sArmyTPower[GOR.iBeSelectArmyLv]);
				break;
			}
			
			// Target power is its Number times the level entry of its service's table; an unlisted
			// code gives 0.
			GOR.iBeSelectArmyPower = GOR.iCityArmysNum * iArmyPower ;
			}
		}
		}
		
		GOR.ISE.db.Close ();

		// These TextMesh references are cached even when the target was out of range or could not
		// be attacked. They come from children 0 and 3 of the target's parent.
		GOR.textBeSelectArmyLoass = transform.parent.GetChild (0).GetComponent<TextMesh> ();

		GOR.textBeSelectArmyNum = transform.parent.GetChild (3).GetComponent<TextMesh> ();
	}
}
