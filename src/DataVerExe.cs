using UnityEngine;
using System.Data.Common;
using Mono.Data.Sqlite;   // Needs to be added in plugins folder
using UnityEngine.UI;
using UnityEngine.Networking;


/// <summary>
/// Carries no state or behaviour; ExeUpdata ignores its argument.
/// </summary>
public class DataVerExe : MonoBehaviour {



	public DataVerExe(){
	}
		public void ExeUpdata(string v){
	}
}
