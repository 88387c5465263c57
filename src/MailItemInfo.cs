/// <summary>
/// Holds one mail's received data and, in the constructor, works out how the mail list presents it.
/// That means choosing a slot button and, for gift items, looking up the item name, icon, price
/// type, price and figure through ItemManager. The item type picks a first button and the display
/// data, and the mail type then overrides the button for letters, pester mails and breakup mails.
/// MailItem reads these fields to build a row and choose its button sprite.
/// </summary>
public class MailItemInfo
{
	public long           MailUniqueID;
	public eMailType      MailType;
	public string         Sender;       
	public string         Reciver;
	public string         Title;        
	public string         Context;      
	public bool           IsOpened;

	public eItemType      ItemType;    
	public int            ItemID;     
	public DAY            DayType;                     
	public long           CoupleUID; 
	/// <summary>
	/// Whether the attached item has been received; MailItem uses it for reward slot sprites, while
	/// letter, pester and breakup slots use IsOpened.
	/// </summary>
	public bool           IsGot;       

	public string         RegistDay;   
	/// <summary>
	/// MailItem passes this to TimeManager.Expiration to compute the remaining time.
	/// </summary>
	public string         DeleteDay;  

	/// <summary>
	/// Derived in the constructor rather than passed in; it keeps the enum's default value when
	/// neither switch matches.
	/// </summary>
	public eMailMenuButtons ButtonType;  
	/// <summary>
	/// ItemName, PriceType, Price and Figure are filled only for gift item types.
	/// </summary>
	public string         ItemName;     
	public ABInfo         IconABInfo;  

	// add target item info
	public PRICE_TYPE     PriceType;
	public int            Price;
	public FIGURE         Figure;

	public MailItemInfo(long             _mailUniqueID,
						eMailType        _mailType,
						string           _sender,
						string           _reciver,
						string           _title,
						string           _context,
						bool             _isOpened, 
						eItemType        _itemType, 
						int              _itemID, 
						DAY              _dayType, 
						long             _coupleUID, 
						bool             _isGot,
						string           _registDay,
						string           _deleteDay)
	{
		MailUniqueID = _mailUniqueID;
		MailType     = _mailType;
		Sender       = _sender;
		Reciver      = _reciver;
		Title        = _title;
		Context      = _context;
		IsOpened     = _isOpened;
		ItemType     = _itemType;
		ItemID       = _itemID;
		DayType      = _dayType;
		CoupleUID    = _coupleUID;
		IsGot        = _isGot;
		RegistDay    = _registDay;
		DeleteDay    = _deleteDay;

		// 받은 아이템의 버튼 결정
		try 
		{
			// Currency-like items take the generic icon for their type with ID 0. Parts,
			// accessories, sets, general items, materials, blueprints and coupons look up their
			// table entry by ItemID.
			switch (ItemType)
			{
			case eItemType.Item_FamBeat:      ButtonType = eMailMenuButtons.Slot_Fam_Beat; 
											  IconABInfo = ItemManager.Item.GetIconABInfo(ItemType, 0);
											  break;
			case eItemType.Item_FamCash:      ButtonType = eMailMenuButtons.Slot_Fam_Cash; 
											  IconABInfo = ItemManager.Item.GetIconABInfo(ItemType, 0);
											  break;
			case eItemType.Item_Exp:          ButtonType = eMailMenuButtons.Slot_Exp; 
											  IconABInfo = ItemManager.Item.GetIconABInfo(ItemType, 0);
											  break;
			case eItemType.Item_Beat:         ButtonType = eMailMenuButtons.Slot_Beat; 
											  IconABInfo = ItemManager.Item.GetIconABInfo(ItemType, 0);
											  break;
			case eItemType.Item_Cash:         ButtonType = eMailMenuButtons.Slot_Cash; 
											  IconABInfo = ItemManager.Item.GetIconABInfo(ItemType, 0);
											  break;
			case eItemType.Item_Love:         ButtonType = eMailMenuButtons.Slot_Love; 
											  IconABInfo = ItemManager.Item.GetIconABInfo(ItemType, 0);
											  break;
			case eItemType.Item_LuckyCoin:    ButtonType = eMailMenuButtons.Slot_LuckyCoin; 
											  IconABInfo = ItemManager.Item.GetIconABInfo(ItemType, 0);
											  break;
			case eItemType.Item_Gold:        ButtonType = eMailMenuButtons.Slot_Gold; 
											  IconABInfo = ItemManager.Item.GetIconABInfo(ItemType, 0);
											  break;		
			case eItemType.Item_Parts:
			case eItemType.Item_Acce:
			case eItemType.Item_Set: 		  ButtonType = eMailMenuButtons.Slot_Gift;

											  EquipInfo equip = ItemManager.Item.GetEquipInfo((TABLE_TYPE)ItemType, ItemID);
											  ItemName   = equip.ItemName;
											  IconABInfo = equip.IconABInfo;
											  PriceType  = equip.PriceType;
											  // The equipment price depends on the rental length
											  // held in DayType.
											  Price      = Helper.GetRealPrice(equip, DayType);
											  Figure     = equip.Figure;
											  break;

			case eItemType.Item_Gene: 		  ButtonType = eMailMenuButtons.Slot_Gift; 	

											  GeneralInfo general = ItemManager.Item.GetGeneralItem(ItemID);
											  ItemName   = general.ItemName;
											  IconABInfo = general.IconABInfo;
											  PriceType  = general.PriceType;
                                              // General items with buy date D are priced as one
                                              // day whatever DayType holds; all other general
                                              // items use DayType.
                                              if( general.BuyDate != BUY_DATE.D )
                                              {
											      Price      = Helper.GetRealPrice(general, DayType);
                                              }
                                              else
                                              {
											      Price      = Helper.GetRealPrice(general, DAY.Day1);
                                              }
											  Figure     = general.Figure;
											  break;

			case eItemType.Item_Material: 	  ButtonType = eMailMenuButtons.Slot_Gift; 

											  ConsumeInfo comsume = ItemManager.Item.GetComsumeInfo((TABLE_TYPE)ItemType, ItemID);
											  ItemName   = comsume.ItemName;
											  IconABInfo = comsume.IconABInfo;
											  PriceType  = comsume.PriceType;
											  // Materials and blueprints are always priced as one
											  // day and have no figure.
											  Price      = Helper.GetRealPrice(comsume, DAY.Day1);
											  Figure     = FIGURE.NONE;

											  break;
			case eItemType.Item_Blueprint:	  ButtonType = eMailMenuButtons.Slot_Gift; 

											  ConsumeInfo bpComsume = ItemManager.Item.GetComsumeInfo((TABLE_TYPE)ItemType, ItemID);
											  ItemName   = bpComsume.ItemName;
											  IconABInfo = bpComsume.IconABInfo;
											  PriceType  = bpComsume.PriceType;
											  Price      = Helper.GetRealPrice(bpComsume, DAY.Day1);
											  Figure     = FIGURE.NONE;


											  break;
			case eItemType.Item_Coupon:
			case eItemType.Item_Coupon_ALL:		  ButtonType = eMailMenuButtons.Slot_Gift; 
											  CouponTableInfo couponInfo = ItemManager.Item.GetCouponInfo (ItemID);
											  ItemName   = couponInfo.ItemName;
											  // Both coupon types take their icon from the
											  // Item_Coupon entry using the coupon's own ID, and
											  // they carry no price.
											  IconABInfo = ItemManager.Item.GetIconABInfo(eItemType.Item_Coupon, couponInfo.ID);
											  PriceType  = PRICE_TYPE.NONE;
											  Price      = 0;
											  Figure     = FIGURE.NONE;
											  break;
			}
		}
		catch (System.Exception)
		{
		}

		// 우편 종류에 따른 버튼 결정
		switch (MailType)
		{
		// This switch runs even when a lookup threw, since the catch above swallows the exception
		// and keeps any fields assigned before it. Letter, pester and breakup mails take their
		// button from their mail type, replacing any item-based choice.
		case eMailType.Mail_Letter:  		ButtonType = eMailMenuButtons.Slot_Letter; 
											break;

		case eMailType.Mail_Pester:  		ButtonType = eMailMenuButtons.Slot_Pester; 
											break;

		case eMailType.Mail_NoticeBreakup:  // 이별 통보 우편
		case eMailType.Mail_SuggestBreakup:	// 협의 이혼 우편
											ButtonType = eMailMenuButtons.Slot_Breakup; 
											break;
		}
	}
}
