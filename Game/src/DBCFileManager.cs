using UnityEngine;
using System.IO;


/// <summary>
/// 파일 읽기.
/// </summary>
public class DBCFileManager : MonoBehaviour {

	/// <summary>
	/// DBC 파일 읽기.
	/// </summary>
	/// <param name="dbcFilename"> DBC File path. </param>
	/// <returns> DBC BinaryReader. </returns>
	public static BinaryReader GetDBCFileObject(string dbcFilename) {
		// The second argument is passed as false; a null result is logged and returned as null.
		DBCFileObject DBCFile = ResourceManager.GetSingleton().CreateResource<DBCFileObject>("DBC/" + dbcFilename, false);
		if (DBCFile == null) {
			Debug.LogError("DBC read error: " + dbcFilename);
			return null;
		}

		return DBCFile.BinaryReader;
	}

	/// <summary>
	/// Same lookup as GetDBCFileObject, but hands back the object itself instead of a reader.
	/// </summary>
	public static DBCFileObject GetDBCFileObjectDbc(string dbcFilename) {
		DBCFileObject DBCFile = ResourceManager.GetSingleton().CreateResource<DBCFileObject>("DBC/" + dbcFilename, false);
		if (DBCFile == null) {
			Debug.LogError("DBC read error: " + dbcFilename);
			return null;
		}
		return DBCFile;
	}
}
