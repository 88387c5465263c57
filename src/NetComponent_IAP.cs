/*
 * Runs a two-step in-app purchase exchange with the server. ReqPurchaseUniqueID sets request type
 * 1 and ReqFinishedPurchase sets type 2, then both call OnComponent, which builds the packet body
 * from that field. RecvInApp handles the SC_ANS_INAPP reply: it stores the issued purchase ID on
 * success, and otherwise shows an error popup and calls FailureCallbackResult with the reply code.
 * The item ID and purchase ID are saved in PlayerPrefs and read back by the constructor, so values
 * from an earlier session are restored.
 */
using System;
using UnityEngine;

public class NetComponent_IAP : EventComponent_SuccessOrFailure
{
	private byte m_requestType;

	private uint m_osType;

	private uint m_itemID;

	private ulong m_purchaseUniqueID;

	private string m_receipt;

	public NetComponent_IAP()
	{
		this.m_PacketListner.AddPacketProc(PacketType.SC_ANS_INAPP, new PacketListener.PacketProcedure(this.RecvInApp));
		this.m_osType = 1u;
		if (PlayerPrefs.HasKey("IAP_ITEM_ID"))
		{
			// uint.Parse throws if the stored string is not a number, and ulong.Parse below does
			// the same.
			this.m_itemID = uint.Parse(PlayerPrefs.GetString("IAP_ITEM_ID"));
		}
		if (PlayerPrefs.HasKey("IAP_PURCHASE_ID"))
		{
			this.m_purchaseUniqueID = ulong.Parse(PlayerPrefs.GetString("IAP_PURCHASE_ID"));
		}
	}

	protected override void OnComponent()
	{
		base.OnComponent();
		Packet packet = new Packet();
		packet.Refresh();
		packet.Type = 415;
		packet.Write(NetworkManager.Network_Key);
		// The switch writes the body for request types 1 and 2 only; for any other value the
		// packet is never sent.
		packet.Write(this.m_requestType);
		switch (this.m_requestType)
		{
		case 1:
			packet.Write(this.m_osType);
			packet.Write(this.m_itemID);
			packet.Send();
			break;
		case 2:
			packet.Write(this.m_purchaseUniqueID);
			// The length is the receipt's character count, and the text takes two bytes per
			// character: a 10-character receipt writes 10, then 20 bytes.
			packet.Write((ushort)this.m_receipt.Length);
			packet.Write(this.m_receipt, this.m_receipt.Length * 2);
			packet.Send();
			break;
		}
	}

	public void ReqPurchaseUniqueID(int itemID)
	{
		this.m_requestType = 1;
		this.m_itemID = (uint)itemID;
		// The item ID is saved before sending, so the item check in RecvInApp also works after a
		// restart.
		PlayerPrefs.SetString("IAP_ITEM_ID", Convert.ToString(this.m_itemID));
		this.OnComponent();
	}

	public void ReqFinishedPurchase(string reciept)
	{
		this.m_requestType = 2;
		this.m_receipt = reciept;
		this.OnComponent();
	}

	public int GetItemID()
	{
		return (int)this.m_itemID;
	}

	public string GetPayload()
	{
		return Convert.ToString(this.m_purchaseUniqueID);
	}

	private void RecvInApp(Packet pac)
	{
		// The reply holds a result byte, a code byte, a purchase ID and an item ID; a result of 2
		// is followed by a status byte and an unused uint.
		int result = (int)pac.ReadAsUInt08();
		int code = (int)pac.ReadAsUInt08();
		ulong purchaseUniqueID = pac.ReadAsUInt64();
		uint itemID = pac.ReadAsUInt32();
		switch (code)
		{
		case 1:
			// The item ID in the reply must match the requested one, whatever the result.
			if (this.m_itemID != itemID)
			{
				UIManager.Inst.Popup_Message(TextEnum.IAP_Error_NotEqualItemID, new object[0]);
				this.FailureCallbackResult(code);
				return;
			}
			if (result == 1)
			{
				this.m_purchaseUniqueID = purchaseUniqueID;
				PlayerPrefs.SetString("IAP_PURCHASE_ID", Convert.ToString(this.m_purchaseUniqueID));
				this.SuccessCallback();
				return;
			}
			if (result == 2)
			{
				uint status = (uint)pac.ReadAsUInt08();
				pac.ReadAsUInt32();
				// With status 2, success also needs the stored purchase ID to match the reply; any
				// other status fails without a popup.
				if (status == 2u)
				{
					if (this.m_purchaseUniqueID == purchaseUniqueID)
					{
						this.SuccessCallback();
						return;
					}
					UIManager.Inst.Popup_Message(TextEnum.IAP_Error_NotEqualPurchaseUniqueID, new object[0]);
					this.FailureCallbackResult(code);
					return;
				}
				else
				{
					this.FailureCallbackResult(code);
				}
				return;
			}
			else
			{
				// Any other result shows a generic error and falls through to the failure callback
				// at the end.
				UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error, new object[0]);
			}
			break;
		case 2:
			UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error, new object[0]);
			break;
		case 3:
			UIManager.Inst.Popup_Message(TextEnum.IAP_Error_PurchaseUniqueIDCheck, new object[0]);
			break;
		case 4:
			UIManager.Inst.Popup_Message(TextEnum.IAP_Error_RecieptCheck, new object[0]);
			break;
		case 5:
			UIManager.Inst.Popup_Message(TextEnum.IAP_Error_SystemCheck, new object[0]);
			break;
		case 6:
			UIManager.Inst.Popup_Message(TextEnum.IAP_Error_UsedPurchaseUniqueID, new object[0]);
			break;
		case 7:
			UIManager.Inst.Popup_Message(TextEnum.IAP_Error_NotSupportApp, new object[0]);
			break;
		case 8:
			UIManager.Inst.Popup_Message(TextEnum.IAP_Error_ItemID, new object[0]);
			break;
		default:
			UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error, new object[0]);
			break;
		}
		// Every code except 1, and code 1 with an unhandled result, ends here with that code.
		this.FailureCallbackResult(code);
	}
}
