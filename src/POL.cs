/*
 * Keeps lists of reusable GameObjects. iGetPoolNum activates the first inactive one, or appends a
 * fresh prefab clone, and returns its index, while indexPoolNum hands them out in order using the
 * running counter index.
 */
using System.Collections.Generic;
using UnityEngine;

public class POL : MonoBehaviour{
    public int index;
    public List<GameObject> poolArmyIcon,poolCityIcon,poolCountryInfoItem,poolSituationItem;  
    public int iGetPoolNum(List<GameObject> poolGo,GameObject goPre){
		for(int i=0;i<poolGo.Count;i++){
            if(poolGo[i].activeInHierarchy==false){
                poolGo[i].SetActive(true);
                return i;
            }
        }
        GameObject clone=Instantiate(goPre);
        poolGo.Add(clone);
        return (poolGo.Count-1);
    }
    public void indexPoolNum(List<GameObject> poolGo,GameObject goPre){
        // Nothing here resets index, so each call moves one entry further along.
        if(index < (poolGo.Count)){
            poolGo[index].SetActive(true);
        }else{
            GameObject clone=Instantiate(goPre);
            poolGo.Add(clone);
        }
        index=index+1;
    }
}
