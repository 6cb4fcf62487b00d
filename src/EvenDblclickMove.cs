/*
 * Handles a double click on the map ground. In mode 1 the click is measured against the selected
 * city and in mode 2 against the selected army; if it is in range, a pooled army icon is placed at
 * the click point. LandCheck then samples the topographic texture there to decide whether the
 * selected service may stand on it, switching T units between terrain forms outside mode 2.
 * ReCheck then refuses points near any Map or MapArmy row. Each refusal hides the new icon and the
 * confirm button and shows a localised message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;

public class EvenDblclickMove : MonoBehaviour {
	//引入參數
	public GOR GOR;
	/// <summary>
	/// Index of the pooled icon taken in ArmyShow; LandCheck uses it to redraw that same icon.
	/// </summary>
	public int ipool; 

	//地圖地面雙擊觸發
	void OnGUI(){
		Event e = Event.current;  
		if(e.isMouse && e.clickCount == 2){ 
			// An earlier preview icon is hidden before anything else, so a refused click leaves no
			// stale icon behind.
			if (GOR.goNewArmy != null) {
				GOR.goNewArmy.SetActive (false);
			}
			switch (GOR.iMapMode) {
			case 0:
				break;
			case 1:
				ArmyShow (GOR.vSelectCity);
				break;
			case 2:
				ArmyShow (GOR.vSelectArmy);
				break;
			default:
				break;
			}
		}
	}

	public void ArmyShow(Vector3 vSelectObject){	//指標位置偵測

		//引入地理參數
		Vector3 vMapMove = new Vector3(GOR.MAP.fMapX,GOR.MAP.fMapY,0f);
		Vector3 vmouse = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		// The mouse point becomes map units by scaling by 100 / iScale and adding the fMapX/fMapY
		// offset; a world x of 5 at scale 50 gives 10 units past the offset.
		Vector3 vclick = new Vector3 (vmouse.x * 100 /GOR.MAP.iScale, vmouse.y * 100 /GOR.MAP.iScale, 0f);
		Vector3 vclickW = vMapMove + vclick;
		Vector3 vground = new Vector3 (vclickW.x - 16384, vclickW.y, 0f);
		Vector3 vground2 = new Vector3 (vclickW.x + 16384, vclickW.y, 0f);
		float fdiss = Vector3.Distance (vclickW, vSelectObject) / 100;
		float fdis2 = Vector3.Distance (vground, vSelectObject) / 100;
		float fdis3 = Vector3.Distance (vground2, vSelectObject) / 100;
		if (fdiss > GOR.g_fRadeRange && fdis2 > GOR.g_fRadeRange && fdis3 > GOR.g_fRadeRange) {
			GOR.btn_actEditDBlclickTrue.SetActive (false);
			GOR.text_msg.text = GOR.LangSystem.ArmyMNoWay [GOR.iL];
			GOR.ui_msg.SetActive (true);
			GOR.goColFullScreen.SetActive (false);
		} else {
			// After the range check, x is folded back into 0 to 16384; a value of exactly 0 or
			// 16384 is left as it is.
			if (vclickW.x < 0) {
				vclickW.x = vclickW.x + 16384;
			} else if (vclickW.x > 16384) {
				vclickW.x = vclickW.x - 16384;
			}
			//陸地偵測
			int iMapID = (int)(vclickW.x / 2048) + (int)(vclickW.y / 2048) * 8;
			for(int i = 0;i<4;i++){
				if (GOR.MAP.iMapUnit [i] == iMapID) {
					iMapID = i;
					break;
				}
			}
			int iY = GOR.MAP.iMapUnit [iMapID] / 8;
			// vFold is the centre of the slot's tile; tile 10 has its centre at (5120, 3072). The
			// icon's local position is the click's offset from that centre divided by 100.
			Vector3 vFold=new Vector3((GOR.MAP.iMapUnit [iMapID]-iY*8)*2048+1024,iY*2048+1024,0f); //計算地圖偵測位置
			Vector3 vPosIn = (vclickW-vFold);	//修正顯示部隊位置偏差

			//顯示部隊
			ipool=GOR.POL.iGetPoolNum (GOR.POL.poolArmyIcon,GOR.pre_spriteArmy);
			GOR.POL.poolArmyIcon [ipool].transform.GetChild (2).GetComponent<SpriteRenderer> ().sprite = GOR.img_allFlag[GOR.iPlayerCountryID];
			GOR.POL.poolArmyIcon [ipool].transform.GetChild (1).GetComponent<SpriteRenderer> ().color =new Color(1f,1f,1f,1f);
			GOR.POL.poolArmyIcon [ipool].transform.GetChild (3).GetComponent<TextMesh> ().text = GOR.sSelectArmyServices+GOR.iSelectArmyNum + "\n"+GOR.g_sArmyLevel[GOR.iSelectArmyLv];
			GOR.POL.poolArmyIcon [ipool].transform.GetChild (5).GetComponent<SpriteRenderer> ().sprite = GOR.img_armament[GOR.iSelectArmamentID];
			GOR.goNewArmy = GOR.POL.poolArmyIcon [ipool];
			GOR.goNewArmy.GetComponent<Transform> ().SetParent(GOR.MAP.go_mapUnit[iMapID].transform);
			GOR.goNewArmy.transform.localRotation=Quaternion.identity;
			GOR.goNewArmy.transform.localPosition=new Vector3(vPosIn.x/100,vPosIn.y/100,0f);
			GOR.goNewArmy.transform.localScale=new Vector3 (1f, 1f, 1f);
			GOR.goNewArmy.name="Over";
			// The folded click coordinates are kept for ReCheck's proximity query.
			GOR.fSelectXaxis = vclickW.x;
			GOR.fSelectYaxis = vclickW.y;

			GOR.btn_actEditClickTrue.SetActive(false);
			LandCheck(vclickW);
		}
	}

	//陸軍海軍選擇偵測
	public void LandCheck(Vector3 vArmyPos){	//陸地與海軍出發偵測
		// The texture is sampled at 1/20 of map scale, so map x 16384 maps to pixel 819.
		int iGroundWidth = (int)(vArmyPos.x *0.05);
		int iGroundHeight = (int)(vArmyPos.y *0.05);
		Color carmy = GOR.mapTopographic.GetPixel (iGroundWidth, iGroundHeight);
		// A rounded blue channel of 1 lets services T, F, N and S stand; a rounded green of 1 lets
		// T, F, A and R stand. Blue is tested first, and anything else is refused.
		if (Math.Round(carmy.b)==1 && (GOR.sSelectArmyServices == "T" ||GOR.sSelectArmyServices == "F" || GOR.sSelectArmyServices == "N" || GOR.sSelectArmyServices == "S")) {
				// Outside mode 2, a T unit is converted to fit the terrain, using armament 27 and
				// level 2 on blue, and the icon is redrawn.
				if (GOR.iMapMode != 2) {
					if (GOR.sSelectArmyServices == "T") {
					GOR.iSelectArmamentID=27;
					GOR.iSelectArmyLv=2;
					GOR.POL.poolArmyIcon [ipool].transform.GetChild (5).GetComponent<SpriteRenderer> ().sprite = GOR.img_armament[27];
					GOR.POL.poolArmyIcon [ipool].transform.GetChild (3).GetComponent<TextMesh> ().text = GOR.sSelectArmyServices+GOR.iSelectArmyNum + "\n"+GOR.g_sArmyLevel[GOR.iSelectArmyLv];
					}
					ReCheck ();
				} else {
					// In mode 2 nothing is converted: a level 1 T unit is refused on blue, and
					// every other case goes on to ReCheck.
					if (GOR.iSelectArmyLv == 1 && GOR.sSelectArmyServices == "T") {
						if (GOR.goNewArmy != null) {
							GOR.goNewArmy.SetActive (false);
						}
						GOR.btn_actEditDBlclickTrue.SetActive (false);
						GOR.goColFullScreen.SetActive (false);
						GOR.text_msg.text = GOR.LangSystem.ArmysMoveNoLand [GOR.iL];
						GOR.ui_msg.SetActive (true);
					}else
						ReCheck();
				}
		} else if (Math.Round(carmy.g)==1 && (GOR.sSelectArmyServices == "T" ||GOR.sSelectArmyServices == "F" || GOR.sSelectArmyServices == "A" || GOR.sSelectArmyServices == "R")) {
				if (GOR.iMapMode != 2) {
					if (GOR.sSelectArmyServices == "T") {
					// Green terrain gives a T unit armament 26 and level 1.
					GOR.iSelectArmamentID=26;
					GOR.iSelectArmyLv=1;
					GOR.POL.poolArmyIcon [ipool].transform.GetChild (5).GetComponent<SpriteRenderer> ().sprite = GOR.img_armament[26];
					GOR.POL.poolArmyIcon [ipool].transform.GetChild (3).GetComponent<TextMesh> ().text = GOR.sSelectArmyServices+GOR.iSelectArmyNum + "\n"+GOR.g_sArmyLevel[GOR.iSelectArmyLv];
					}
					ReCheck ();
				} else {
					// This mirrors the blue case: a level 2 T unit is refused on green.
					if (GOR.iSelectArmyLv == 2 && GOR.sSelectArmyServices == "T") {
						if (GOR.goNewArmy != null) {
							GOR.goNewArmy.SetActive (false);
						}
						GOR.btn_actEditDBlclickTrue.SetActive (false);
						GOR.goColFullScreen.SetActive (false);
						GOR.text_msg.text = GOR.LangSystem.ArmysMoveNoLand [GOR.iL];
						GOR.ui_msg.SetActive (true);
					}else
						ReCheck();
				}
		} else {
			if (GOR.goNewArmy != null) {
				GOR.goNewArmy.SetActive (false);
			}
			GOR.btn_actEditDBlclickTrue.SetActive (false);
			GOR.goColFullScreen.SetActive (false);
			GOR.text_msg.text = GOR.LangSystem.ArmysMoveNoLand [GOR.iL];
			GOR.ui_msg.SetActive (true);
		}
	}

	//城市部隊領土偵測
	public void ReCheck(){
		// The query box reaches 20 units either side of the stored point on both axes, with strict
		// bounds: fLeft and fUp are the upper limits, fRight and fDown the lower.
		float fLeft =GOR.fSelectXaxis+20;
		float fRight = GOR.fSelectXaxis-20;
		float fUp = GOR.fSelectYaxis+20;
		float fDown = GOR.fSelectYaxis-20;
		GOR.ISE.db.Open ();
		GOR.ISE.DBCR ("SELECT x_axis FROM Map Where "+fLeft+">x_axis and x_axis>"+fRight+" and "+fUp+">y_axis and y_axis>"+fDown+" limit 1");
		GOR.ISE.DBCR2 ("SELECT x_axis FROM MapArmy Where "+fLeft+">x_axis and x_axis>"+fRight+" and "+fUp+">y_axis and y_axis>"+fDown+" limit 1");
		// A hit in either Map or MapArmy refuses the move; otherwise the confirm button and
		// goColFullScreen are shown.
		if (GOR.ISE.dbReader.Read () ||GOR. ISE.dbReader2.Read()) {
			if (GOR.goNewArmy != null) {
				GOR.goNewArmy.SetActive (false);	
			}
			GOR.btn_actEditDBlclickTrue.SetActive (false);
			GOR.goColFullScreen.SetActive (false);
			GOR.text_msg.text = GOR.LangSystem.ArmyMToClose [GOR.iL];
			GOR.ui_msg.SetActive (true);
		} else {
			GOR.btn_actEditDBlclickTrue.SetActive (true);
			GOR.goColFullScreen.SetActive (true);
		}
		GOR.ISE.db.Close ();

	}
}
