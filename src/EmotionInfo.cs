using UnityEngine;


using Beebyte.Obfuscator;

[System.Serializable]
[SkipRename]
public class EmotionInfo
{
	public int ID;											// 클라이언트 테이블에서 사용하는 ID
	public int ServerSendSN;
	public string EmotionName;								// 클라이언트 테이블에서 사용하는 이름
	public string EmotionStr;								// 서버에 보내는 이름

	public EMOTION_TYPE Type;								// 이모션 타입
	public ABInfo ABInfo;									// 리소스 경로

	public bool Permanent;

	// 광장, 결혼식장 이모션에 채팅 메시지를 띄움
	public string Chat_Single;
	public string Chat_Single_Taget;
	public string Chat_Together;

	public PARTICLE_TYPE ParticleType;

	public string GroupName;

	/// <summary>
	/// Owned count, looked up by ServerSendSN in the general item table.
	/// </summary>
	public int Count
	{
		get { return ItemManager.Inventory.GetItemCount(TABLE_TYPE.GENERAL, this.ServerSendSN); }
	}

	public int LimitCount
	{
		get
		{
			// Couple-shop emotions report a limit of 0 instead of a table limit.
			if (this.UseCoupleShop)
				return 0;
			else
				return ItemManager.Item.GetItemInfo(TABLE_TYPE.GENERAL, this.ServerSendSN).TotalLimit;
		}
	}

	public int ObjType = -1;

	// 커플 포즈( 쌍으로 들어주는 이모션 )
	public bool UseCoupleShop = false;
	public int couplePoseId = -1;

	public bool isShopListShow = true;

	/// <summary>
	/// Any emotion with a couplePoseId other than -1 counts as a couple pose.
	/// </summary>
	public bool isCouplePose
	{
		get
		{
			return !(couplePoseId == -1);
		}
	}
}
