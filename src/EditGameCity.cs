/*
 * Editor screen for placing new cities and adding countries to the database. A double-click in
 * OnGUI drops a marker sprite on the map and stores its wrapped map coordinates in mux and muy.
 * DataBuildAdd later writes those coordinates together with the form fields. Text fields are
 * quoted through SqlText and numeric fields pass through SqlNumber before being joined into INSERT
 * statements. Each save opens GOR.ISE.db before its queries and closes it afterwards.
 */
using UnityEngine;
using System.Globalization;

public class EditGameCity : MonoBehaviour {
	
	public GOR GOR;
	
	public GameObject goNewCity;
	public float mux, muy;
	
	public UnityEngine.UI.InputField CityName0, CityName1, CityName2;
	public UnityEngine.UI.Dropdown CountryID;
	
	public UnityEngine.UI.Text Bld_Pos;
	public UnityEngine.UI.Dropdown BuildType, Capital, Place;
	public UnityEngine.UI.InputField Livelihood, Agriculture, Industry, Business, Army, Forces, Navy;
	public UnityEngine.UI.Dropdown Recruit;

	// for country edit
	public UnityEngine.UI.Dropdown Alliance;
	public UnityEngine.UI.InputField CountryName0, CountryName1, CountryName2;
	public UnityEngine.UI.Dropdown Policy, Enemy;
	public UnityEngine.UI.InputField Money, LGDP, AGDP, IGDP, BGDP;
	public UnityEngine.UI.InputField ALevel, FLevel, NLevel;
	

	// Use this for initialization
	void Start () {
	
	}
	
	private void OnGUI () {
		
		Event iEvent = Event.current;
		
		if (iEvent.isMouse && iEvent.clickCount == 2){
			
		// Each double-click first removes the previous unsaved marker, so only one pending city is
		// shown at a time.
		Destroy(goNewCity);
			
		Vector3 fMapPos = new Vector3(GOR.MAP.fMapX, GOR.MAP.fMapY, 0);
		Vector3 fClickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// Converts the click from world units to map units. With iScale 50, a click at x 3 becomes
		// 3*100/50 = 6, which is then added to the map offset fMapX.
		Vector3 fPos = new Vector3(fClickPos.x *100/ GOR.MAP.iScale, fClickPos.y *100/GOR.MAP.iScale, 0);
		Vector3 fArmyPos = fMapPos + fPos;
		
		// Wraps x into the 16384-wide map. For example, -100 becomes 16284 and 16500 becomes 116.
		if( fArmyPos.x < 0 ){
			fArmyPos.x = fArmyPos.x +16384;
		}else if (fArmyPos.x >16384 ){
			fArmyPos.x = fArmyPos.x - 16384f;
		}
		
		// The map is a grid of 2048-unit cells, eight per row. A point at x 5000, y 3000 gives 2 +
		// 1*8 = 10.
		int iSelectArmyMapUnit = (int)( fArmyPos.x /2048 )+ (int)( fArmyPos.y /2048 )*8;
		
		// Replaces the grid index with the slot of the loaded unit that holds it. If none of the
		// four slots matches, the grid index is kept and used directly.
		for ( int i=0; i<4 ; i++){
			if ( GOR.MAP.iMapUnit[i] == iSelectArmyMapUnit){
				iSelectArmyMapUnit = i;
				break;
			}
		}
			
		goNewCity = Instantiate(GOR.pre_spriteBuild);
   		goNewCity.transform.localRotation = Quaternion.identity;
   		// This is set before parenting, so it equals the click's world position, and assigning the
   		// parent keeps that world position.
   		goNewCity.transform.localPosition = new Vector3( fClickPos.x, fClickPos.y , 0 );
   		goNewCity.GetComponent<Transform>().parent = GOR.MAP.go_mapUnit[iSelectArmyMapUnit].transform;

		// Reparenting changes local scale to preserve world size, so the scale is reset to 1 here.
		goNewCity.transform.localScale  = new Vector3(1, 1, 1);
			
		goNewCity.name = "NewCity" ;
		
		mux = fArmyPos.x;
		muy = fArmyPos.y;
		
		// DataBuildAdd requires this label to be non-empty before it saves anything.
		Bld_Pos.text = mux + "," +  muy ;
		
		}
	}

	/// <summary>
	/// Doubles single quotes so the text stays inside its SQL literal: it's becomes it''s.
	/// </summary>
	private static string SqlText(string s){
		return s.Replace("'", "''");
	}

	/// <summary>
	/// Returns the text unchanged if it parses as an invariant-culture float, otherwise "0". For
	/// example, 2.5 and 1e3 pass, but 1,5 fails because NumberStyles.Float allows no thousands
	/// separator.
	/// </summary>
	private static string SqlNumber(string s){
		double d;
		return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? s : "0";
	}

		public void DataBuildAdd(){
		
		// Nothing is saved unless every field is filled and a country other than dropdown index 0
		// is chosen.
		if (Bld_Pos.text != string.Empty &&
				CountryID.value != 0    				&&
				CityName0.text != string.Empty 			&&
				CityName1.text != string.Empty 			&&
				CityName2.text != string.Empty  		&&
				Livelihood.text != string.Empty 		&&
				Agriculture.text != string.Empty 		&&
				Industry.text != string.Empty 			&&
				Business.text != string.Empty 			&&
				Army.text != string.Empty 				&&
				Forces.text != string.Empty				&&
				Navy.text != string.Empty 				){
		
		GOR.ISE.db.Open();
		
		// BuildType and Place are stored as dropdown index plus one, while Capital and Recruit are
		// stored as raw indexes.
		GOR.ISE.DBCN("INSERT INTO Map_Source (x_axis,y_axis,CountryID,CityName0,CityName1,CityName2,Capital,Type,Place,Livelihood,Agriculture,Industry,Business,Army,Forces,Navy,Recruit) " +
			"VALUES (" + mux
			+ "," + muy 
			+ "," + CountryID.value
			+ ",'" + SqlText(CityName0.text)
			+"','" + SqlText(CityName1.text)
			+"','" + SqlText(CityName2.text)
			+"'," + Capital.value
			+"," + (BuildType.value + 1)
			+"," + (Place.value + 1)
			+"," + SqlNumber(Livelihood.text)
			+"," + SqlNumber(Agriculture.text)
			+"," + SqlNumber(Industry.text)
			+"," + SqlNumber(Business.text)
			+"," + SqlNumber(Army.text)
			+"," + SqlNumber(Forces.text)
			+"," + SqlNumber(Navy.text)
			+"," + Recruit.value
			+")" );		
		
		
		// The same row is written to Map as well as to Map_Source.
		GOR.ISE.DBCN("INSERT INTO Map (x_axis,y_axis,CountryID,CityName0,CityName1,CityName2,Capital,Type,Place,Livelihood,Agriculture,Industry,Business,Army,Forces,Navy,Recruit) " +
			"VALUES (" + mux
			+ "," + muy 
			+ "," + CountryID.value
			+ ",'" + SqlText(CityName0.text)
			+"','" + SqlText(CityName1.text)
			+"','" + SqlText(CityName2.text)
			+"'," + Capital.value
			+"," + (BuildType.value + 1)
			+"," + (Place.value + 1)
			+"," + SqlNumber(Livelihood.text)
			+"," + SqlNumber(Agriculture.text)
			+"," + SqlNumber(Industry.text)
			+"," + SqlNumber(Business.text)
			+"," + SqlNumber(Army.text)
			+"," + SqlNumber(Forces.text)
			+"," + SqlNumber(Navy.text)
			+"," + Recruit.value
			+")" );

		GOR.ISE.db.Close();
		
		// Clearing the reference keeps the saved city's marker on screen, because the next double
		// click has nothing to destroy.
		goNewCity = null;

		}

		}
		


	public void DataCountryAdd(){
		
		if (
				CountryName0.text != string.Empty 		&&
				CountryName1.text != string.Empty 		&&
				CountryName2.text != string.Empty  		&&
				Money.text != string.Empty 				&&
				LGDP.text != string.Empty 				&&
				AGDP.text != string.Empty 				&&
				IGDP.text != string.Empty 				&&
				BGDP.text != string.Empty 				&&
				ALevel.text != string.Empty 			&&
				FLevel.text != string.Empty 			&&
				NLevel.text != string.Empty 			){
		
		GOR.ISE.db.Open();
		
		// Only Country_Source is written here. Policy is stored as index plus one, Alliance and
		// Enemy as raw indexes, and Enemy fills the Enemy1 column.
		GOR.ISE.DBCN("INSERT INTO Country_Source (Alliance,CountryN0,CountryN1,CountryN2,Policy,Money,LGDP,AGDP,IGDP,BGDP,ALevel,FLevel,NLevel,Enemy1) " +
			"VALUES (" + Alliance.value
			+",'" + SqlText(CountryName0.text)
			+"','" + SqlText(CountryName1.text)
			+"','" + SqlText(CountryName2.text)
			+"'," + (Policy.value +1)
			+"," + SqlNumber(Money.text)
			+"," + SqlNumber(LGDP.text)
			+"," + SqlNumber(AGDP.text)
			+"," + SqlNumber(IGDP.text)
			+"," + SqlNumber(BGDP.text)
			+"," + SqlNumber(ALevel.text)
			+"," + SqlNumber(FLevel.text)
			+"," + SqlNumber(NLevel.text)
			+"," + Enemy.value
			+")" );		

		GOR.ISE.db.Close();
		
		}
	}
}
