/*
 * Listens for broadcasts that another player obtained a unique item and never sends a request. It
 * looks up the item's name by its type and ID and formats a notice with the player's nickname. The
 * notice goes to the event hub and, when IsEndIngame is set, also to the UI.
 */
using UnityEngine;

/// <summary>
/// 유니크 아이템 획득
/// </summary> 
public class NetComponent_UniqueItemTake : EventComponent_SuccessOrFailure
{
	#region System...
	public NetComponent_UniqueItemTake()
	{
		m_PacketListner.AddPacketProc( PacketType.SC_BROADCAST_ITEMTAKE, RecvUniqueItemTake );
	}

	private void RecvUniqueItemTake(Packet _pac)
	{
		string	nickName	= _pac.ReadAsString( 60 );
		eItemType itemType	= (eItemType)_pac.ReadAsUInt08();
		int		itemID		= (int)_pac.ReadAsUInt32();
		// This byte is read only to move past it.
		int		unUsed		= (int)_pac.ReadAsUInt08();

		
		string itemName = string.Empty;
		// An item type not listed here leaves the name empty, and the notice is still formatted
		// and sent.
		switch( itemType )
		{
		case eItemType.Item_Parts :
			PartsInfo partsInfo = ItemManager.Item.GetPartsItem( itemID );
			itemName = partsInfo.ItemName;
			break;
		case eItemType.Item_Acce :
			AccessoryInfo accInfo = ItemManager.Item.GetAccItem(itemID);
			itemName = accInfo.ItemName;
			break;
		case eItemType.Item_Set :
			SetInfo setInfo = ItemManager.Item.GetSetItem(itemID);
			itemName = setInfo.ItemName;
			break;
		case eItemType.Item_Material :
			MaterialInfo mateInfo = ItemManager.Item.GetMaterialInfo(itemID);
			itemName = mateInfo.ItemName;
			break;
		case eItemType.Item_Blueprint :
			BlueprintInfo bluePrintInfo = ItemManager.Item.GetBlueprintInfo(itemID);
			itemName = bluePrintInfo.ItemName;
			break;
		case eItemType.Item_Gene :
			GeneralInfo genInfo = ItemManager.Item.GetGeneralItem(itemID);
			itemName = genInfo.ItemName;
			break;
		}

		string itemTakeString = string.Format( TextManager.Inst.GetText( TextEnum.Notice_ItemTake ), nickName, itemName );
		// The UI notice appears only when IsEndIngame is set, but the event hub always gets the
		// notice.
		if( SceneManager.Inst.IsEndIngame )
			UIManager.Inst.ItemNotice( itemTakeString );
		EventHub.ItemNotice( itemTakeString );
	}
	#endregion
}
