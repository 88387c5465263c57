using UnityEngine;

public class ItemAnimationTable {

	/// <summary>
	/// Starts false for each new instance.
	/// </summary>
	public bool IsUpdateComplete = false;
	public string TableName;	// 테이블 이름!
	public string SavePath;	// 저장 경로
	public string ObjType;		// 만들 오브젝트의 타입
	/// <summary>
	/// Starts at zero unless assigned.
	/// </summary>
	public int Version = 0;							// 테이블 버전이다.
	public string EncryptPassword = string.Empty;
}
