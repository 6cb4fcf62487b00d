/*
 * Streams a world map of 2048-pixel tiles, 8 per row and clamped vertically to 6 rows, that wraps
 * horizontally at 16384 pixels, keeping at most four tiles loaded around the view centre.
 * MapRefresh wraps and clamps the centre, finds the tiles under the view's corners, releases slots
 * whose tile is no longer wanted and fills free slots through CheckRepeatToAdd and MapUnitAdd.
 * MapUnitAdd places the tile, fills it with pooled city and army icons from the database and tints
 * its land regions by owner. The jump helpers reset the scale to 3 and rebuild every slot.
 */
using UnityEngine;
using Mono.Data.Sqlite;
using System.Data;
using UnityEngine.UI;
public class MAP : MonoBehaviour{
    public GOR GOR;                             
    public GameObject[] go_mapUnit;             
    public Text textScale;                      
    public GameObject goPlayerFreeArmy;         
    public GameObject[] MapLand;                
    /// <summary>
    /// Slot i of go_mapUnit shows tile iMapUnit[i], or nothing when it is 999; iMapNewU holds the
    /// four tile indices the current view needs, which may repeat.
    /// </summary>
    public int[] iMapUnit,iMapNewU;             
    /// <summary>
    /// iW is half the view width in scaled map pixels; iLSide and iRSide correct the left or right
    /// corner indices when the view crosses the horizontal seam.
    /// </summary>
    public int iW,iLSide,iRSide;                
    public float iScale;                        
    public int iScaleVar,iScaleMax,iScaleMin;   
    /// <summary>
    /// View centre in unscaled map pixels; world units are scaled pixels divided by 100 throughout.
    /// </summary>
    public float fMapX,fMapY;                   
    public void MapRefresh(){                           
        // Half-height is fixed at 500 scaled pixels, so this is the matching half-width: 1920x1080
        // gives 1920*500/1080 = 888 after integer division.
        iW = Screen.width * 500 / Screen.height;        
        // Wraps by one map width, e.g. -100 becomes 16284; one step only covers moves of less than
        // 16384 since the last refresh.
        if(fMapX < 0){                                  
            fMapX = fMapX + 16384;                      
        }else if(fMapX > 16384){                        
            fMapX = fMapX - 16384;
        }                                        
        // Vertical pan does not wrap: after a drag or a zoom, fMapY is held 501 scaled pixels inside
        // the map's bottom and top edges and the tiles are snapped so the edge row stays put.
        if(fMapY < 500/iScale){                                  
            fMapY=501/iScale;                                  
            for(int i=0;i<4;i++){
                if(iMapUnit[i] != 999){
                    // Puts each loaded tile's centre (1024*iScale-501)/100 world units above the
                    // view centre, where MapUnitAdd places a row-0 tile when fMapY*iScale is 501;
                    // at iScale 3 that is 25.71.
                    go_mapUnit[i].transform.position = new Vector3(go_mapUnit[i].transform.position.x,(1024 * iScale - 501) / 100 ,0);
                }
            } 
        }else if(fMapY > 12288-500/iScale){
            fMapY=12288-501/iScale;                                   
            for(int i=0;i<4;i++){
                if(iMapUnit[i] != 999){
                    // The top-row counterpart: with fMapY at 12288-501/iScale, a row-5 tile centre
                    // at 11264 lies (1024*iScale-501) scaled pixels below the view centre.
                    go_mapUnit[i].transform.position = new Vector3(go_mapUnit[i].transform.position.x, - ((1024 * iScale - 501)) / 100 ,0);
                }
            }                    
        }
        // Near the left seam the left corners fall just below zero. Int truncation turns that into
        // column 0, and adding 7 makes it column 7 of the same row, e.g. fMapX 100, iScale 3, iW
        // 888: (300-888)/6144 ≈ -0.1 → 0 → 7.
        if(fMapX*iScale < iW ){                         
            iLSide=1;
            iRSide=0;                                    
        }else if( fMapX*iScale >(16384*iScale-iW)){     
            iLSide=0;
            iRSide=-1;                                  
        }else{
            iLSide=0;
            iRSide=0;
        }                                               
        // Indices 0 and 1 are the corners at +500 in y, 2 and 3 those at -500; each index is
        // column + row*8. When the view lies inside one tile away from the seam, all four are
        // equal.
        iMapNewU[0]=(int)((fMapX*iScale-iW)/(2048*iScale))+(int)((fMapY*iScale+500)/(2048*iScale))* 8  + iLSide*7;
        iMapNewU[1]=(int)((fMapX*iScale+iW)/(2048*iScale))+(int)((fMapY*iScale+500)/(2048*iScale))* 8  + iRSide*8;
        iMapNewU[2]=(int)((fMapX*iScale-iW)/(2048*iScale))+(int)((fMapY*iScale-500)/(2048*iScale))* 8  + iLSide*7;   
        iMapNewU[3]=(int)((fMapX*iScale+iW)/(2048*iScale))+(int)((fMapY*iScale-500)/(2048*iScale))* 8  + iRSide*8;
        // Release comes before adding because CheckRepeatToAdd only fills slots marked 999; kept
        // slots hold distinct wanted indices, so enough slots are always free for the rest.
        for(int i=0;i<4;i++){                                       
            int iFlag=1;
            if(iMapUnit[i] != 999){                                 
                for(int j=0;j<4;j++){
                    if(iMapUnit[i]==iMapNewU[j]) { iFlag=0;  }
                }
                if(iFlag==1){
                    GOR.SYS.GSetFalseALL(go_mapUnit[i]);
                    go_mapUnit[i].GetComponent<Transform>().position=new Vector3((10240+iW)/100f,0,0); 
                    iMapUnit[i] = 999;
                }
            }
        }
        // Each corner passes its own side correction, which MapUnitAdd uses to place a wrapped
        // tile on the correct side of the seam.
        CheckRepeatToAdd(iMapNewU[0],iLSide);
        CheckRepeatToAdd(iMapNewU[1],iRSide);
        CheckRepeatToAdd(iMapNewU[2],iLSide);
        CheckRepeatToAdd(iMapNewU[3],iRSide);
    }
    /// <summary>
    /// Loads tile iM into the first empty slot unless a slot already holds it; a tile already
    /// loaded keeps the side it was first placed on.
    /// </summary>
    public void CheckRepeatToAdd(int iM,int iSide){         
        int iFlag=0;
        for(int i=0;i<4;i++){                              
            if(iMapUnit[i]==iM){
                iFlag=1;
                break;
            }
        }
        if(iFlag==0){
            for(int i=0;i<4;i++){
                if(iMapUnit[i] == 999){
                    iMapUnit[i]=iM;
                    MapUnitAdd(i,iSide);                                                
                    break;
                }
            }
        }
    }
    public void MapUnitAdd(int g,int iSide){                    
        go_mapUnit[g].GetComponent<SpriteRenderer>().sprite=GOR.img_map_worldX6[iMapUnit[g]];   
        go_mapUnit[g].name=System.Convert.ToString(iMapUnit[g]);                  
        // Row n and column iMapUnit-n*8, e.g. tile 13 is row 1, column 5, so at iScale 3 its
        // centre is (5*6144+3072, 6144+3072) = (33792, 9216) scaled pixels.
        int n = iMapUnit[g]/8;                                  
        // iSide 1 shifts the tile one map width left and -1 one width right, so a column-7 tile
        // can show left of column 0 and a column-0 tile right of column 7.
        Vector3 vG =new Vector3((iMapUnit[g] - n*8)*2048*iScale+1024*iScale-iSide*(16384*iScale),n*2048*iScale+1024*iScale,0);     
        Vector3 vM =new Vector3(fMapX*iScale,fMapY*iScale,0);                                                          
        // Tile centre minus view centre in scaled pixels, then divided by 100, so the view centre
        // sits at the world origin.
        Vector3 vMO=vG-vM;                                      
        go_mapUnit[g].GetComponent<Transform>().position=new Vector3(vMO.x/100,vMO.y/100,0);    
        IniMapChildUnit(g);
        LoadMapLand(g);
    }
    public void IniMapChildUnit(int u){                               
        int n = iMapUnit[u]/8;
        // Bounds are the tile's unscaled extent; the comparisons are strict, so a point exactly on
        // a tile edge appears on neither tile.
        Vector3 vO =new Vector3((iMapUnit[u] - n*8)*2048+1024,n*2048+1024,0);
        float upperX = vO.x+1024;      
        float lowerX = vO.x-1024;
        float upperY = vO.y+1024;      
        float lowerY = vO.y-1024;
        GOR.ISE.db.Open();
        // The GOR.iL suffix picks which CityName column is read, and the same suffix is used when
        // reading it below.
        GOR.ISE.DBCR("SELECT x_axis,y_axis,Place,CountryID,CityID,CityName"+GOR.iL+" FROM Map where "+ upperX + ">x_axis and x_axis>"+ lowerX + " and " + upperY +">y_axis and y_axis>"+ lowerY);		                    
        while(GOR.ISE.dbReader.Read()){
            int iPlace=GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Place"));
            float x_axis=GOR.ISE.dbReader.GetFloat(GOR.ISE.dbReader.GetOrdinal("x_axis"));
            float y_axis=GOR.ISE.dbReader.GetFloat(GOR.ISE.dbReader.GetOrdinal("y_axis"));
            int CountryID=GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("CountryID"));
            string CityID=GOR.ISE.dbReader["CityID"].ToString();   
            string CityName=GOR.ISE.dbReader["CityName"+GOR.iL].ToString();   
            Vector3 vIcon=new Vector3(x_axis,y_axis,0);                   
            Vector3 vIconOffset=vIcon-vO;                          
            // Gets a free pooled city icon or a new clone of GOR.pre_spriteBuild.
            int ipool=GOR.POL.iGetPoolNum(GOR.POL.poolCityIcon,GOR.pre_spriteBuild);
            // Child 4 is hidden for Place 1 and shown otherwise; both branches are needed because
            // a reused icon keeps its old state.
            if(iPlace==1){
				GOR.POL.poolCityIcon[ipool].transform.GetChild(4).gameObject.SetActive(false);
			}else{
				GOR.POL.poolCityIcon[ipool].transform.GetChild(4).gameObject.SetActive(true);
			}
            GOR.POL.poolCityIcon[ipool].transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = GOR.img_allFlag[CountryID]; 
            GOR.POL.poolCityIcon[ipool].transform.GetChild(3).GetComponent<TextMesh>().text = CityName;            
            GOR.POL.poolCityIcon[ipool].GetComponent<Transform>().SetParent(go_mapUnit[u].transform);
            // Rotation and scale are reset because a reused icon may keep values from an earlier
            // parent.
            GOR.POL.poolCityIcon[ipool].transform.localRotation = Quaternion.identity;                         
            GOR.POL.poolCityIcon[ipool].transform.localPosition = new Vector3(vIconOffset.x/100,vIconOffset.y/100,0);
            GOR.POL.poolCityIcon[ipool].transform.localScale=new Vector3(1,1,1);
            GOR.POL.poolCityIcon[ipool].name=CityID;
        }           
        // Armies inside the same bounds; DBCS in this loop replaces dbCmd and sqlObj but not
        // dbReader, so this loop keeps reading its rows.
        GOR.ISE.DBCR("SELECT * FROM MapArmy where " + upperX + ">x_axis and x_axis>"+ lowerX + " and " + upperY +">y_axis and y_axis>"+ lowerY);		                    
        while(GOR.ISE.dbReader.Read()){
            float x_axis=GOR.ISE.dbReader.GetFloat(GOR.ISE.dbReader.GetOrdinal("x_axis"));
            float y_axis=GOR.ISE.dbReader.GetFloat(GOR.ISE.dbReader.GetOrdinal("y_axis"));
            int CountryID=GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal("CountryID"));
            string strArmyN = GOR.ISE.dbReader["ID"].ToString();                  
            string strArmyS = GOR.ISE.dbReader["Services"].ToString();            
            string strArmyNumber = GOR.ISE.dbReader["Number"].ToString();           
            int iArmyLevel = GOR.ISE.dbReader.GetInt32(GOR.ISE.dbReader.GetOrdinal("Level"));
            string strAction = GOR.ISE.dbReader["Action"].ToString();             
            int iAction = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("Action"));       
            string sSearchServices=GOR.SYS.sGetServices(0,strArmyS);                      
            // Translates the service name into the Services0 wording of the Armament table; other
            // names pass unchanged.
            if(sSearchServices=="Forces"){
                sSearchServices="Air Force";
            }else if(sSearchServices=="Navy"){
                sSearchServices="Warship";
            } 
            GOR.ISE.DBCS("SELECT ID FROM Armament where Services0=@services and Level="+iArmyLevel,"@services",sSearchServices);		  
            // Convert.ToInt16 turns a null result (no matching armament) into 0, so
            // img_armament[0] is used then.
            int iArmament=System.Convert.ToInt16(GOR.ISE.sqlObj);
            Vector3 vIcon=new Vector3(x_axis,y_axis,0);                   
            Vector3 vIconOffset=vIcon-vO;                          
            int ipool=GOR.POL.iGetPoolNum(GOR.POL.poolArmyIcon,GOR.pre_spriteArmy);
            GOR.POL.poolArmyIcon[ipool].transform.GetChild(3).GetComponent<TextMesh>().text = (strArmyS+strArmyNumber+"\n"+GOR.g_sArmyLevel[iArmyLevel]);            
            GOR.POL.poolArmyIcon[ipool].transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = GOR.img_allFlag[CountryID];         
            GOR.POL.poolArmyIcon[ipool].transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = GOR.img_armament[iArmament];         
            // Action 1 leaves child 1 white; any other value tints it green.
            if(iAction==1){
                GOR.POL.poolArmyIcon[ipool].transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
            }else{
                GOR.POL.poolArmyIcon[ipool].transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(0,1,0,1);
            }
            GOR.POL.poolArmyIcon[ipool].GetComponent<Transform>().SetParent(go_mapUnit[u].transform);
            GOR.POL.poolArmyIcon[ipool].transform.localRotation = Quaternion.identity;                         
            GOR.POL.poolArmyIcon[ipool].transform.localPosition = new Vector3(vIconOffset.x/100,vIconOffset.y/100,0);
            GOR.POL.poolArmyIcon[ipool].transform.localScale=new Vector3(1,1,1);
            // The icon is named after the army ID only when Action reads "0", otherwise "Over".
            if(strAction=="0"){
                GOR.POL.poolArmyIcon[ipool].name=strArmyN;
            }else{
                GOR.POL.poolArmyIcon[ipool].name="Over";
            }
        }
        GOR.ISE.db.Close();         
    }
    /// <summary>
    /// Empties all four slots first so MapRefresh re-adds and repositions every tile; MapRefresh
    /// alone keeps tiles whose index is still wanted at their old positions.
    /// </summary>
    public void ReBuildMap(){                                   
        for(int i=0;i<4;i++){                                   
            GOR.SYS.GSetFalseALL(go_mapUnit[i]);                
            go_mapUnit[i].GetComponent<Transform>().position=new Vector3((10240+iW)/100f,0,0);  
            iMapUnit[i] = 999;
        }
        MapRefresh();
    }
    /// <summary>
    /// s 0 zooms out and s 1 zooms in by iScaleVar; the guards make presses at a limit do nothing,
    /// and other values of s are ignored.
    /// </summary>
    public void MapScale(int s){                                
        if(s==0 && iScaleMin < iScale){                         
            iScale = iScale - iScaleVar;
            iScale = Mathf.Clamp(iScale, iScaleMin, iScaleMax);
            transform.localScale = new Vector3(iScale, iScale, 1);
            textScale.text=("x" + iScale);
            MapRefresh();
        }else if(s==1 && iScale < iScaleMax){  
            iScale = iScale + iScaleVar;
            iScale = Mathf.Clamp(iScale, iScaleMin, iScaleMax);
            transform.localScale = new Vector3(iScale, iScale, 1);
            textScale.text=("x" + iScale);
            MapRefresh();          
        }
    }
    public void IniMapPosPlayer(){                                   
        GOR.ISE.db.Open();        
        // Centres on the city marked as capital of the player's country, if there is one.
        GOR.ISE.DBCR("SELECT x_axis,y_axis FROM Map where CountryID="+GOR.iPlayerCountryID +" and Capital=1 ");    
        if(GOR.ISE.dbReader.Read()){                                                                                
            fMapX=GOR.ISE.dbReader.GetFloat(GOR.ISE.dbReader.GetOrdinal("x_axis"));
            fMapY=GOR.ISE.dbReader.GetFloat(GOR.ISE.dbReader.GetOrdinal("y_axis"));
        }else{                                                                             
            // With no capital marked, takes one city of the country, centres on it and marks it
            // Capital=1 so later calls find it directly.
            GOR.ISE.DBCR("SELECT CityID,x_axis,y_axis FROM Map where CountryID="+GOR.iPlayerCountryID +" order by CountryID DESC limit 1 ");    
            GOR.ISE.dbReader.Read();
            fMapX=GOR.ISE.dbReader.GetFloat(GOR.ISE.dbReader.GetOrdinal("x_axis"));
            fMapY=GOR.ISE.dbReader.GetFloat(GOR.ISE.dbReader.GetOrdinal("y_axis"));
            string CityID=GOR.ISE.dbReader["CityID"].ToString();                                                  
            GOR.ISE.DBCN("UPDATE Map SET Capital=1 Where CityID="+CityID); 
        }
        GOR.ISE.db.Close();
        // Jumps end at scale 3, set before ReBuildMap so that tiles are placed at that scale.
        if(iScale!=3){
            iScale = 3;
            textScale.text="x3";
            transform.localScale = new Vector3(3, 3, 1);
        }        
        ReBuildMap();
        ActEditQuit();
    }
    /// <summary>
    /// A free army is any army of the player's country with Action 0; the flag and button set here
    /// gate IniArmyPosPlayer.
    /// </summary>
    public void ChkPlayerFreeArmy(){                                   
        GOR.ISE.db.Open();        
        GOR.ISE.DBCR("SELECT x_axis FROM MapArmy where CountryID="+GOR.iPlayerCountryID +" and Action = 0 limit 1");    
        if(GOR.ISE.dbReader.Read()){                                                          
            GOR.iPlayerFreeArmy=1;                                        
            goPlayerFreeArmy.SetActive(true);                             
        }else{                                                            
            GOR.iPlayerFreeArmy=0;                                        
            goPlayerFreeArmy.SetActive(false);                            
        }
        GOR.ISE.db.Close();
    }
    public void IniArmyPosPlayer(){                                   
        if(GOR.iPlayerFreeArmy==1){                                   
            GOR.ISE.db.Open();                                        
            GOR.ISE.DBCR("SELECT x_axis,y_axis FROM MapArmy where CountryID="+GOR.iPlayerCountryID +" and Action = 0 limit 1");      
            GOR.ISE.dbReader.Read();                                                                                    
            fMapX=GOR.ISE.dbReader.GetFloat(GOR.ISE.dbReader.GetOrdinal("x_axis"));
            fMapY=GOR.ISE.dbReader.GetFloat(GOR.ISE.dbReader.GetOrdinal("y_axis"));
            GOR.ISE.db.Close();
            if(iScale!=3){
                iScale = 3;
                textScale.text="x3";
                transform.localScale = new Vector3(3, 3, 1);
            }        
            ReBuildMap();
            ActEditQuit();
        }
    }
    public void LoadMapLand(int g){                                                            
        // MapLand is indexed by tile index and may hold null for tiles without land regions.
        int n=iMapUnit[g];
        if(MapLand[n]!=null){                                                                         
            MapLand[n].transform.gameObject.SetActive(true);                                          
            MapLand[n].transform.SetParent(go_mapUnit[g].transform);                                  
            MapLand[n].transform.localPosition=new Vector3(0,0,0);                                    
            GOR.ISE.db.Open();                                                                        
            for(int i=0;i<MapLand[n].transform.childCount;i++){                                      
                // Child names are Domain values, written straight into the SQL.
                string child = MapLand[n].transform.GetChild(i).name;                                 
                GOR.ISE.DBCS("SELECT CountryID FROM Map where Domain ="+ child +" limit 1 ");          
                string CountryID=System.Convert.ToString(GOR.ISE.sqlObj);                             
                // If any city of the domain belongs to a country other than the one found first,
                // the domain is shared and gets a faint white tint.
                GOR.ISE.DBCR("SELECT CityID FROM Map where Domain ="+ child +" and CountryID !="+CountryID+" limit 1");
                if(GOR.ISE.dbReader.Read()){                                                          
                    MapLand[n].transform.GetChild(i).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.14f); 
                }else{                                                                              
                    GOR.ISE.DBCR("SELECT ColorR,ColorG,ColorB FROM Country where CountryID ="+CountryID);          
                    GOR.ISE.dbReader.Read();                                                                
                    // Country colours are stored as 0–255 integers, e.g. ColorR 255 becomes 1.0
                    // and 51 becomes 0.2.
                    float CR = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ColorR"))/255f;   
                    float CG = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ColorG"))/255f; 
                    float CB = GOR.ISE.dbReader.GetInt16(GOR.ISE.dbReader.GetOrdinal("ColorB"))/255f;  
                    MapLand[n].transform.GetChild(i).GetComponent<SpriteRenderer>().color = new Color(CR, CG, CB, 0.21f);                                          
                }                                                                                   
            }                                                                                       
            GOR.ISE.db.Close();
        }                                                                                             
    }
    public void ActEditQuit(){                                   
        GOR.sp_rangeRader.SetActive(false);                                
        if(GOR.iMapMode!=0 && GOR.goNewArmy!=null){                 
          GOR.goNewArmy.SetActive(false);
        }
        GOR.ui_actEdit.SetActive(false);                            
        GOR.btn_actEditDBlclickTrue.SetActive(false);               
        GOR.btn_actEditClickTrue.SetActive(false);                  
        GOR.goColFullScreen.SetActive(false);                   
        // Mode 0 is set before the recheck; EvenMapUnit moves the range sprite only when the mode
        // is not 0.
        GOR.iMapMode=0;                                             
        GOR.MAP.ChkPlayerFreeArmy();
    }
}
