/*
 * Turns pointer input on the map into zoom and pan. With two touches, each frame in which both
 * fingers move steps MAP.iScale by a fixed amount, rescales the parent transform and relabels the
 * zoom, and the tiles are refreshed when the second finger lifts. With one pointer, each drag
 * frame shifts the map centre, the loaded tiles and the range sprite by the movement since the
 * last frame, then calls MAP.MapRefresh. OnMouseDown must run before the first drag frame so that
 * vMouseDownPos holds a start point.
 */
using UnityEngine;
using UnityEngine.UI;
public partial class EvenMapUnit : MonoBehaviour
{
    public MAP MAP;                                 
    public GameObject go_Map;
    public Vector3 vMouseDownPos, vMousePos;        
    public float lastDis;                           
    public Text Tst;
    public float scaleDump = 0.1f;                  
    public void OnMouseDown()
    {   
        ConvertMousePos(out vMouseDownPos);
    }
    public void OnMouseDrag()
    {
        if(Input.touchCount >1){                // 兩支觸控
            Touch touchOne = Input.GetTouch(0);         
            Touch touchTwo = Input.GetTouch(1);         
            if (touchTwo.phase == TouchPhase.Began){    
                lastDis = Vector2.Distance(touchOne.position, touchTwo.position);
            }else if (touchOne.phase == TouchPhase.Moved && touchTwo.phase == TouchPhase.Moved){
                float dis = Vector2.Distance(touchOne.position, touchTwo.position);
                // Only the sign of the change counts. Any widening adds iScaleVar*scaleDump, e.g.
                // 3 + 1*0.1 = 3.1, and no change or narrowing subtracts it.
                if (dis - lastDis > 0){
                    MAP.iScale = MAP.iScale + (MAP.iScaleVar * scaleDump);
                }else{
                    MAP.iScale = MAP.iScale - (MAP.iScaleVar * scaleDump);
                }
                MAP.iScale = Mathf.Clamp(MAP.iScale, MAP.iScaleMin, MAP.iScaleMax);
                transform.parent.transform.localScale = new Vector3(MAP.iScale, MAP.iScale, 1);
                MAP.textScale.text=("x" + MAP.iScale);
                lastDis = dis;
            }else if(touchTwo.phase == TouchPhase.Ended){   // 放開時
                MAP.MapRefresh();
            }
        }else{                                      
            ConvertMousePos(out vMousePos);
            // Offset since the last frame in world units; fMapX/fMapY are in map pixels, hence *100 for
            // pixels-per-unit and /iScale to undo zoom.
            Vector3 vM =vMouseDownPos - vMousePos;
            // Moving the start point each frame makes vM the change since the previous frame
            // rather than since the press.
            vMouseDownPos = vMousePos;
            // E.g. vM.x of 0.5 at iScale 3 adds 0.5*100/3 ≈ 16.7 map pixels.
            MAP.fMapX=MAP.fMapX+vM.x*100/MAP.iScale;
            MAP.fMapY=MAP.fMapY+vM.y*100/MAP.iScale;
            for(int i=0;i<4;i++){
                if(MAP.iMapUnit[i]!=999){
                    MAP.go_mapUnit[i].transform.position = MAP.go_mapUnit[i].transform.position - vM;   
                }
            }
            if(MAP.GOR.iMapMode!=0){
                MAP.GOR.sp_rangeRader.transform.position=MAP.GOR.sp_rangeRader.transform.position - vM; 
            }
            MAP.MapRefresh();
        }
    }
    public void ConvertMousePos(out Vector3 v)
    {
        v = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
}
