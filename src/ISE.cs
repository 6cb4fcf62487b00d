/*
 * Holds one SQLite connection to Data2.db in the app's persistent data folder and runs SQL text on
 * it. Results are left in public fields: four command/reader pairs, so up to four result sets can
 * be read at once, and sqlObj for scalar results. DBConnection must run first, and apart from
 * SqlCopy, callers open and close db around their calls.
 */
using UnityEngine;
using Mono.Data.Sqlite;

public class ISE : MonoBehaviour{
	public SqliteConnection db;
	public SqliteCommand dbCmd,dbCmd2,dbCmd3,dbCmd4;					
	public SqliteDataReader dbReader,dbReader2,dbReader3,dbReader4;		
	public string sqlStr;
	public System.Object sqlObj;
	
	public void DBConnection(){		
		// Floats are written into the SQL text, so they take a decimal point whatever the device's locale.
		System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		db = new SqliteConnection("Data Source="+Application.persistentDataPath+"/Data2.db");	
	}
	
	public void SqlCopy(string d, string f){ 
		db.Open();
		sqlStr= " DELETE FROM " +d;
		dbCmd = new SqliteCommand(sqlStr, db);
		dbCmd.ExecuteNonQuery();
		// SELECT * copies by column position, so both tables need the same column count and order.
		sqlStr= " INSERT INTO " +d +	" SELECT * FROM " +f;
	    dbCmd = new SqliteCommand(sqlStr, db);
		dbCmd.ExecuteNonQuery();
		db.Close();
	}
	/// <summary>
	/// Replaces dbCmd and dbReader; DBCN and DBCS also reuse dbCmd but leave dbReader as it was.
	/// </summary>
	public void DBCR(string s){        							
        dbCmd = new SqliteCommand(s, db); 
        dbReader = dbCmd.ExecuteReader();              
	}
	public void DBCR2(string s){         							
        dbCmd2 = new SqliteCommand(s, db); 
        dbReader2 = dbCmd2.ExecuteReader();              
	}
	public void DBCR3(string s){         							
        dbCmd3 = new SqliteCommand(s, db); 
        dbReader3 = dbCmd3.ExecuteReader();              
	}
	public void DBCR4(string s){         							
        dbCmd4 = new SqliteCommand(s, db); 
        dbReader4 = dbCmd4.ExecuteReader();              
	}
	public void DBCN(string s){         							
        dbCmd = new SqliteCommand(s, db); 
        dbCmd.ExecuteNonQuery();              
	}
	public void DBCS(string s){         							
        dbCmd = new SqliteCommand(s, db); 
        // sqlObj gets the first column of the first row, or null when the query returns no rows.
        sqlObj = dbCmd.ExecuteScalar();             
	}
	public void DBCS(string s, string pName, System.Object pValue){
        dbCmd = new SqliteCommand(s, db);
        dbCmd.Parameters.AddWithValue(pName, pValue);
        sqlObj = dbCmd.ExecuteScalar();
	}
}
