/*
 * Requests one category of the player's account data from the server and loads the reply into the
 * shared singletons: PlayerInfo, ItemManager, QuestManager and SoundManager. SetType picks the
 * category and whether a loading spinner is shown, and it must be called before the component
 * runs. OnComponent then clears the local copy of that inventory and sends the request.
 * RecvUserInfo reads the category and result from the reply and passes the packet to one parser
 * per category. A failed reply resends the same request until the third failure, which reports
 * Failure. m_isLoading stays true from the send until Success or one of the handlers clears it.
 */
using UnityEngine;

public class NetComponent_ReqUserinfo : EventComponent_SuccessOrFailure
{
	#region Members...
	/// <summary>
	/// Category sent in the request; it decides which local inventory is cleared before sending.
	/// </summary>
	private USERINFO_TYPE	m_Type;
	/// <summary>
	/// Set on every send and cleared by Success, by TitleInven, or by an unknown category in the
	/// reply.
	/// </summary>
	public bool				m_isLoading;
	/// <summary>
	/// Defaults to true, so the spinner is shown unless SetType turns it off.
	/// </summary>
	private bool			m_isLoadingIcon = true;
	/// <summary>
	/// Counts failed replies for this component and is checked against 2 in RecvUserInfo.
	/// </summary>
	private int				m_FailureCount;

	#endregion

	#region System...
	public NetComponent_ReqUserinfo()
	{
		// Every SC_ANS_USERINFO reply reaching this listener goes to RecvUserInfo, whatever
		// category it carries.
		m_PacketListner.AddPacketProc( PacketType.SC_ANS_USERINFO, RecvUserInfo );

		m_FailureCount = 0;
	}

	protected override void OnComponent()
	{
		base.OnComponent();

		m_isLoading = true;

		// Item categories empty their local table before the request goes out, so the reply
		// rebuilds it from scratch instead of adding to stale entries. Categories not listed here,
		// such as BASE_INFO and CASH_INFO, show no spinner.
		switch( m_Type )
		{
		case USERINFO_TYPE.PARTS_INVEN :		// 의상 정보
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.StartLoading();
			}
			ItemManager.Inventory.RemoveInven( TABLE_TYPE.PARTS );
			break;

		case USERINFO_TYPE.ACC_INVEN :		// 악세서리 정보
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.StartLoading();
			}					
			ItemManager.Inventory.RemoveInven( TABLE_TYPE.ACCESSORY );			
			break;

		case USERINFO_TYPE.SET_INVEN :		// 셋트 정보
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.StartLoading();
			}					
			ItemManager.Inventory.RemoveInven( TABLE_TYPE.SET );			
			break;

		case USERINFO_TYPE.GENERAL_INVEN :	// 기본 정보
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.StartLoading();
			}					
			ItemManager.Inventory.RemoveInven( TABLE_TYPE.GENERAL );			
			break;

		case USERINFO_TYPE.QUEST_INVEN :	
			// Quest loading is marked as started here and closed by LoadComplete in Quest_Inven.
			QuestManager.Inst.LoadStart();
			if( m_isLoadingIcon )
			{				
				NetLoading.Inst.StartLoading();
			}		
			break;

		case USERINFO_TYPE.MATERIAL_INVEN :	// 재료 정보 
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.StartLoading();
			}					
			ItemManager.Inventory.RemoveInven( TABLE_TYPE.MATERIAL );			
			break;

		case USERINFO_TYPE.BLUEPRINT_INVEN :	// 직조 정보 
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.StartLoading();
			}					
			ItemManager.Inventory.RemoveInven( TABLE_TYPE.BLUEPRINT );			
			break;

		case USERINFO_TYPE.SINGLE_INVEN :		// 리듬비트
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.StartLoading();
			}			
			break;

		case USERINFO_TYPE.BUBBLE_INVEN :		// 퍼즐 미션
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.StartLoading();
			}
			break;

		case USERINFO_TYPE.LADDER_INVEN :		// 래더		
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.StartLoading();
			}

			break;
		case USERINFO_TYPE.DISCOUNT_COUPON:
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.StartLoading();
			}

			break;
		case USERINFO_TYPE.LIMITED_SALE:
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.StartLoading();
			}

			break;
		case USERINFO_TYPE.PROFILEITEM:
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.StartLoading();
			}

			break;
		}

		// Request layout: network key, then the category as one byte; only BASE_INFO appends the
		// player UID.
		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (int)( PacketType.CS_REQ_USERINFO );
		pac.Write( NetworkManager.Network_Key );
		pac.Write( (byte)m_Type );

		if( m_Type == USERINFO_TYPE.BASE_INFO )
		{
			pac.Write( PlayerInfo.Inst.m_UID );
		}				

		pac.Send();
	}

	#endregion

	#region Functions...
	/// <summary>
	/// m_Type is read by OnComponent, so this call must come before the component is triggered.
	/// </summary>
	public void		SetType( USERINFO_TYPE _type, bool _loadingIcon )
	{
		m_Type			= _type;
		m_isLoadingIcon	= _loadingIcon;
	}

	#endregion

	#region Recv Function...
	private void RecvUserInfo( Packet _pac )
	{
		// The reply starts with the category byte and then a result byte, before any category
		// data.
		USERINFO_TYPE ty = (USERINFO_TYPE)_pac.ReadAsUInt08();

		if( (eResult)_pac.ReadAsUInt08() == eResult.FAILURE )
		{
			DEBUG.Log( "정보받기 실패" );
			// The count is never reset here. Failures 1 and 2 resend the request, and the third
			// calls Failure, so the same request goes out at most three times.
			m_FailureCount++;

			if( m_isLoadingIcon )
			{
				// The spinner is stopped before a retry because OnComponent starts it again for
				// inventory categories.
				NetLoading.Inst.EndLoading();
			}
			if( m_FailureCount > 2 )
			{
				DEBUG.Log( "완전 실패" );
				Failure();
			}
			else
			{
				// A retry runs the full OnComponent again, so the local inventory for the category
				// is cleared once more before the new request.
				OnComponent();
			}
		}
		else
		{			
			// Dispatch uses the category echoed in the reply rather than m_Type. The item
			// inventories also raise the UpdateInven event after parsing.
			switch( ty )
			{
			case USERINFO_TYPE.BASE_INFO :			BaseInfo( _pac );			break;
			case USERINFO_TYPE.CASH_INFO :			CashInfo( _pac );			break;
			case USERINFO_TYPE.PARTS_INVEN :		Parts_Inven( _pac );		EventHub.UpdateInven();	break;
			case USERINFO_TYPE.ACC_INVEN :			Acc_Inven( _pac );			EventHub.UpdateInven();	break;
			case USERINFO_TYPE.SET_INVEN :			Set_Inven( _pac );			EventHub.UpdateInven();	break;
			case USERINFO_TYPE.GENERAL_INVEN :		General_Inven( _pac );		EventHub.UpdateInven();	break;
			case USERINFO_TYPE.QUEST_INVEN :		Quest_Inven( _pac );		break;
			case USERINFO_TYPE.MATERIAL_INVEN :		Material_Inven( _pac );		EventHub.UpdateInven();	break;
			case USERINFO_TYPE.BLUEPRINT_INVEN :	Blueprint_Inven( _pac );	EventHub.UpdateInven();	break;
			case USERINFO_TYPE.SINGLE_INVEN :		Single_Inven( _pac );		break;
			case USERINFO_TYPE.BUBBLE_INVEN :		Bubble_Inven( _pac );		break;
			case USERINFO_TYPE.LADDER_INVEN :		Ladder_Inven( _pac );		break;
			case USERINFO_TYPE.DAILY_INFO :			DailyInfo(_pac);			break;
			case USERINFO_TYPE.DISCOUNT_COUPON:		DicountCoupon(_pac);		break;
			case USERINFO_TYPE.TITLE_INVEN:			TitleInven(_pac);			break;
			case USERINFO_TYPE.LIMITED_SALE:		LimitedSale(_pac);			break;
			case USERINFO_TYPE.PROFILEITEM:			ProfileItem_Inven(_pac);	break;
			// An unknown category ends the loading flag without calling Success or Failure.
			default : m_isLoading = false; break;
			}
		}
	}

	// 기본 정보
	private void BaseInfo( Packet _pac )
	{
		// Fields must be read in exactly this order and width, since the packet has no field
		// markers.
		PlayerInfo.Inst.NickName				= _pac.ReadAsString( 60 );
		// Any gender byte other than MALE is treated as female.
		PlayerInfo.Inst.Gender					= _pac.ReadAsUInt08() == (byte)eGender.MALE ? GENDER.MALE : GENDER.FEMALE;
		PlayerInfo.Inst.Level					= (int)_pac.ReadAsUInt32();
		PlayerInfo.Inst.Exp						= (int)_pac.ReadAsUInt32();

		PlayerInfo.Inst.InventoryLevel			= (int)_pac.ReadAsUInt32();
		PlayerInfo.Inst.MacroLevel				= (int)_pac.ReadAsUInt32();
		PlayerInfo.Inst.CoordiSlotLevel			= _pac.ReadAsUInt32();
		PlayerInfo.Inst.MaxIQ					= (int)_pac.ReadAsUInt32();
		PlayerInfo.Inst.CurrentIQ				= (int)_pac.ReadAsUInt32();
		PlayerInfo.Inst.TodayPlayTime			= _pac.ReadAsUInt32();
		PlayerInfo.Inst.SeasonPlayTime			= _pac.ReadAsUInt32();
		PlayerInfo.Inst.CouponGauge				= _pac.ReadAsUInt32();


		Success();
	}

	// 재화
	private void CashInfo( Packet _pac )
	{
		PlayerInfo.Inst.Cash					= (int)_pac.ReadAsUInt32();
		PlayerInfo.Inst.GameMoney				= (int)_pac.ReadAsUInt32();
		PlayerInfo.Inst.Gold					= _pac.ReadAsUInt32();
		PlayerInfo.Inst.Mileage					= _pac.ReadAsUInt32();
		PlayerInfo.Inst.Stamp					= _pac.ReadAsUInt32();
		PlayerInfo.Inst.InApp					= _pac.ReadAsUInt32();

		Success();
	}

	// 의상
	private void Parts_Inven( Packet _pac )
	{
		// The item count is one byte, so a reply holds at most 255 parts. An empty inventory
		// finishes right away with the spinner stopped and Success.
		int		count = _pac.ReadAsUInt08();
		if( count == 0 )
		{
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.EndLoadingImmediately( false );
			}
			Success();
			return;
		}

		for( int i = 0; i < count; i++ )
		{
			int		inven = (int)_pac.ReadAsUInt32();
			int		id = (int)_pac.ReadAsUInt32();
			// The serial number is read only to move past its eight bytes.
			ulong	serialNum = _pac.ReadAsUInt64();
			int		equipType = _pac.ReadAsUInt08();
			int		expireType = _pac.ReadAsUInt08();
			int		dayCount = (int)_pac.ReadAsUInt32();
			string	date = _pac.ReadAsString( 60 );

			ItemTableClass newInfo = new ItemTableClass( TABLE_TYPE.PARTS, id, equipType );
			ItemManager.Inventory.AddInven( newInfo, inven );

			// Expiry codes outside these three leave Expiration at whatever ItemTableClass sets.
			switch( (EXPIRE_TYPE)expireType )
			{
			case EXPIRE_TYPE.EXPIRE_NONE :		newInfo.Expiration = "디폴트"; break;
			case EXPIRE_TYPE.EXPIRE_LIMIT :	newInfo.Expiration = "무기한"; break;
			case EXPIRE_TYPE.EXPIRE_DATE :	newInfo.Expiration = date; break;
			}

			// For an item with equipType 1, the part is put on the character only when its figure
			// matches the player's current figure. It then sets the ID for its slot (face, hair,
			// tunic, pants or shoes).
			if( equipType == 1 )
			{
				PartsInfo info = ItemManager.Item.GetPartsItem( id );

				if( info.Figure == PlayerInfo.Inst.Figure )
				{				
					switch( info.Type )
					{
					case PARTS_TYPE.PART_FACE :		PlayerInfo.Inst.ID_Face = id; break;
					case PARTS_TYPE.PART_HAIR :		PlayerInfo.Inst.ID_Hair = id; break;
					case PARTS_TYPE.PART_TUNIC :	PlayerInfo.Inst.ID_Tunic = id; break;
					case PARTS_TYPE.PART_PANTS :	PlayerInfo.Inst.ID_Pants = id; break;
					case PARTS_TYPE.PART_SHOES :	PlayerInfo.Inst.ID_Shoes = id; break;
					}
				}
			}
		}
	}

	// 악세서리
	private void Acc_Inven( Packet _pac )
	{
		int		count = _pac.ReadAsUInt08();
		if( count == 0 )
		{
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.EndLoadingImmediately( false );
			}
			Success();
			return;
		}

		for( int i = 0; i < count; i++ )
		{
			int		inven = (int)_pac.ReadAsUInt32();
			int		id = (int)_pac.ReadAsUInt32();
			ulong	serialNum = _pac.ReadAsUInt64();
			int		equipType = _pac.ReadAsUInt08();
			int		expireType = _pac.ReadAsUInt08();
			string	date = _pac.ReadAsString( 60 );

			// Accessory records carry no day count, but they do carry five ability values and an
			// enchant level after the date string.
			uint	ability1 = _pac.ReadAsUInt32();
			uint	ability2 = _pac.ReadAsUInt32();
			uint	ability3 = _pac.ReadAsUInt32();
			uint	ability4 = _pac.ReadAsUInt32();
			uint	ability5 = _pac.ReadAsUInt32();
			uint	enchantLevel = _pac.ReadAsUInt32();

			ItemTableClass newInfo = new ItemTableClass( TABLE_TYPE.ACCESSORY, id, equipType, ability1, ability2, ability3, ability4, ability5, enchantLevel );
			ItemManager.Inventory.AddInven( newInfo, inven );

			switch( (EXPIRE_TYPE)expireType )
			{
			case EXPIRE_TYPE.EXPIRE_NONE :		newInfo.Expiration = "디폴트"; break;
			case EXPIRE_TYPE.EXPIRE_LIMIT :	newInfo.Expiration = "무기한"; break;
			case EXPIRE_TYPE.EXPIRE_DATE :	newInfo.Expiration = date; break;
			}

			// Each accessory with equipType 1 is added to the player through AddAcc, with no check
			// on figure.
			if( equipType == 1 )
			{
				AccessoryInfo info = ItemManager.Item.GetAccItem( id );
				PlayerInfo.Inst.AddAcc( info );
			}
		}
	}

	// 셋트
	private void Set_Inven( Packet _pac )
	{
		int		count = _pac.ReadAsUInt08();
		if( count == 0 )
		{
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.EndLoadingImmediately( false );
			}
			Success();
			return;
		}

		for( int i = 0; i < count; i++ )
		{
			int		inven = (int)_pac.ReadAsUInt32();
			int		id = (int)_pac.ReadAsUInt32();
			ulong	serialNum = _pac.ReadAsUInt64();
			int		equipType = _pac.ReadAsUInt08();
			int		expireType = _pac.ReadAsUInt08();
			int		dayCount = (int)_pac.ReadAsUInt32();
			string	date = _pac.ReadAsString( 60 );

			ItemTableClass newInfo = new ItemTableClass( TABLE_TYPE.SET, id, equipType );
			ItemManager.Inventory.AddInven( newInfo, inven );

			switch( (EXPIRE_TYPE)expireType )
			{
			case EXPIRE_TYPE.EXPIRE_NONE :		newInfo.Expiration = "디폴트"; break;
			case EXPIRE_TYPE.EXPIRE_LIMIT :	newInfo.Expiration = "무기한"; break;
			case EXPIRE_TYPE.EXPIRE_DATE :	newInfo.Expiration = date; break;
			}

			if( equipType == 1 )
			{
				SetInfo info = ItemManager.Item.GetSetItem( id );

				// Only a set matching the player's figure becomes the worn set.
				if( info.Figure == PlayerInfo.Inst.Figure )
				{
					PlayerInfo.Inst.ID_Set = info.ID;
				}
			}
		}
	}

	// 기본 아이템
	private void General_Inven( Packet _pac )
	{
		int		count = _pac.ReadAsUInt08();
		if( count == 0 )
		{
			// With no general items and no figure yet, a default figure is chosen from gender: M1
			// for male, F2 otherwise.
			if( PlayerInfo.Inst.Figure == FIGURE.NONE )
			{
				DEBUG.Log( "체형이 없음" );
				if( PlayerInfo.Inst.Gender == GENDER.MALE )
					PlayerInfo.Inst.Figure = FIGURE.M1;
				else
					PlayerInfo.Inst.Figure = FIGURE.F2;
			}
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.EndLoadingImmediately( false );
			}
			Success();
			return;
		}

		for( int i = 0; i < count; i++ )
		{
			int		inven = (int)_pac.ReadAsUInt32();
			int		id = (int)_pac.ReadAsUInt32();
			ulong	serialNum = _pac.ReadAsUInt64();
			int		equipType = _pac.ReadAsUInt08();
			int		expireType = _pac.ReadAsUInt08();
			int		dayCount = (int)_pac.ReadAsUInt32();
			string	date = _pac.ReadAsString( 60 );

			ItemTableClass newInfo = new ItemTableClass( TABLE_TYPE.GENERAL, id, equipType );
			ItemManager.Inventory.AddInven( newInfo, inven );
			// For general items the dayCount field holds the stack count. For EXPIRE_LIMIT it is
			// also shown as the expiration text, so a count of 5 displays as "5".
			ItemManager.Inventory.SetItemCount( newInfo.TableType, newInfo.ID, dayCount );

			switch( (EXPIRE_TYPE)expireType )
			{
			case EXPIRE_TYPE.EXPIRE_NONE :		newInfo.Expiration = "디폴트"; break;
			case EXPIRE_TYPE.EXPIRE_LIMIT :	newInfo.Expiration = dayCount.ToString(); break;
			case EXPIRE_TYPE.EXPIRE_DATE :	newInfo.Expiration = date; break;
			}

			// A figure is taken only while Figure is still 0. Only an equipped general item whose
			// file name contains "Bone" supplies it, through its item ID.
			if( equipType == 1 && PlayerInfo.Inst.Figure == 0 )
			{
				GeneralInfo info = ItemManager.Item.GetGeneralItem( id );
				if( info.FileName.Contains( "Bone" ) )
					PlayerInfo.Inst.Figure = ItemManager.Item.GetFigureInfo( info.ID );
			}
		}
	}

	// 퀘스트
	private void Quest_Inven( Packet _pac )
	{
		// On an empty quest list, the quest UI event fires and QuestManager loading is closed
		// before Success.
		int		count = _pac.ReadAsUInt08();
		if( count == 0 )
		{
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.EndLoadingImmediately( false );
			}
			EventHub.UpdateQuest();
			QuestManager.Inst.LoadComplete();
			Success();
			return;
		}

		for( int i = 0; i < count; i++ )
		{
			QuestInfo		info = new QuestInfo();

			info.Slot			= (int)_pac.ReadAsUInt32();
			info.ID				= (int)_pac.ReadAsUInt32();
			ulong	serialNum	= _pac.ReadAsUInt64();

			// The completion flag reuses the result enum: only SUCCESS marks the quest complete.
			if( _pac.ReadAsUInt08() == (byte)eResult.SUCCESS )
				info.IsComplete		= true;
			else
				info.IsComplete		= false;

			// Only the YEAR code marks the quest as limited.
			if( _pac.ReadAsUInt08() == (byte)eQuestLimit.YEAR )
				info.IsLimit		= true;
			else
				info.IsLimit		= false;


			info.NowCount		= (int)_pac.ReadAsUInt32();
			info.LimitTime		= _pac.ReadAsString( 60 );
			info.CompleteTime	= _pac.ReadAsString( 60 );
			
			QuestManager.Inst.UpdateQuest( info );
		}
	}

	// 재료
	private void Material_Inven( Packet _pac )
	{
		int		count = _pac.ReadAsUInt08();
		if( count == 0 )
		{
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.EndLoadingImmediately( false );
			}
			Success();
			return;
		}

		for( int i = 0; i < count; i++ )
		{
			int		inven = (int)_pac.ReadAsUInt32();
			int		id = (int)_pac.ReadAsUInt32();
			ulong	serialNum = _pac.ReadAsUInt64();
			int		equipType = _pac.ReadAsUInt08();
			// Here the fifth field is read as purchaseType but interpreted with the same expiry
			// codes. As with general items, dayCount is both the item count and the EXPIRE_LIMIT
			// text.
			int		purchaseType = _pac.ReadAsUInt08();
			int		dayCount = (int)_pac.ReadAsUInt32();
			string	date = _pac.ReadAsString( 60 );

			ItemTableClass newInfo = new ItemTableClass( TABLE_TYPE.MATERIAL, id, equipType );
			ItemManager.Inventory.AddInven( newInfo, inven );
			ItemManager.Inventory.SetItemCount( newInfo.TableType, newInfo.ID, dayCount );

			switch( (EXPIRE_TYPE)purchaseType )
			{
			case EXPIRE_TYPE.EXPIRE_NONE :		newInfo.Expiration = "디폴트"; break;
			case EXPIRE_TYPE.EXPIRE_LIMIT :	newInfo.Expiration = dayCount.ToString(); break;
			case EXPIRE_TYPE.EXPIRE_DATE :	newInfo.Expiration = date; break;
			}
		}
	}

	// 직조 도안
	private void Blueprint_Inven( Packet _pac )
	{
		int		count = _pac.ReadAsUInt08();
		if( count == 0 )
		{
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.EndLoadingImmediately( false );
			}
			Success();
			return;
		}

		for( int i = 0; i < count; i++ )
		{
			int		inven = (int)_pac.ReadAsUInt32();
			int		id = (int)_pac.ReadAsUInt32();
			ulong	serialNum = _pac.ReadAsUInt64();
			int		equipType = _pac.ReadAsUInt08();
			int		purchaseType = _pac.ReadAsUInt08();
			string	date = _pac.ReadAsString( 60 );

			// Blueprints add a second 60-length string after the date, which is stored as the next
			// crafting finish time.
			string endTime	= _pac.ReadAsString( 60 );	// 직조 완료 시간

			ItemTableClass newInfo = new ItemTableClass( TABLE_TYPE.BLUEPRINT, id, equipType );
			ItemManager.Inventory.AddInven( newInfo, inven );

			switch( (EXPIRE_TYPE)purchaseType )
			{
			case EXPIRE_TYPE.EXPIRE_NONE :		newInfo.Expiration = "디폴트"; break;
			case EXPIRE_TYPE.EXPIRE_LIMIT :	newInfo.Expiration = "무기한"; break;
			case EXPIRE_TYPE.EXPIRE_DATE :	newInfo.Expiration = date; break;
			}
			newInfo.NextDiyTime = endTime;
		}
	}

	// 리듬비트
	private void Single_Inven( Packet _pac )
	{
		byte count = _pac.ReadAsUInt08();
		if( count == 0 )
		{
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.EndLoadingImmediately( false );
			}
			Success();
			return;
		}

		for( int i = 0; i < count; i++ )
		{
			int		ID					= (int)_pac.ReadAsUInt32();
			// The music name is read to advance the packet but is not stored. Only the ID and high
			// score go into the music table under the classic individual mode.
			string	MusicName			=_pac.ReadAsString( 60 );
			int		HighScore			= (int)_pac.ReadAsUInt32();

			SoundManager.MusicInfoTable.SetMusicInfo( GAMEMODE.INDIVIDUAL_CLASSIC, ID, HighScore );
		}
	}

	// 퍼즐 미션
	private void Bubble_Inven( Packet _pac )
	{
		byte count = _pac.ReadAsUInt08();
		if( count == 0 )
		{
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.EndLoadingImmediately( false );
			}
			Success();
			return;
		}

		for( int i = 0; i < count; i++ )
		{
			int		ID					= (int)_pac.ReadAsUInt32();
			// The record layout is the same as in Single_Inven, but scores are filed under the
			// bubble mode.
			string	MusicName			=_pac.ReadAsString( 60 );
			int		HighScore			= (int)_pac.ReadAsUInt32();

			SoundManager.MusicInfoTable.SetMusicInfo( GAMEMODE.INDIVIDUAL_BUBBLE, ID, HighScore );
		}
	}

	// 래더
	private void Ladder_Inven( Packet _pac )
	{
		// Ladder data is two fixed values with no count, so this handler always reports Success.
		PlayerInfo.Inst.LadderGrade			= (int)_pac.ReadAsUInt32();
		PlayerInfo.Inst.LadderPoint			= (int)_pac.ReadAsUInt32();

		Success();
		if( m_isLoadingIcon )
		{
			NetLoading.Inst.EndLoadingImmediately( false );
		}
	}

	// 일일 챌린지
	private void DailyInfo( Packet _pac )
	{
		int state = (int)_pac.ReadAsUInt32();
		// Only states 1, 2 and 3 are mapped. Any other value leaves NowDailyState unchanged, but
		// the stage byte is still read.
		if( state == 1 )
		{
			PlayerInfo.Inst.NowDailyState = DailyChallenge_State.PROGRESS;
		}
		else if( state == 2 )
		{
			PlayerInfo.Inst.NowDailyState = DailyChallenge_State.SUCCESS;
		}
		else if( state == 3 )
		{
			PlayerInfo.Inst.NowDailyState = DailyChallenge_State.FAILURE;
		}

		int stage = _pac.ReadAsUInt08();
		PlayerInfo.Inst.NowDailyStage = stage;

		Success();
	}

	// 할인 쿠폰
	private void DicountCoupon( Packet _pac )
	{
		int count = _pac.ReadAsUInt08();
		if( count == 0 )
		{
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.EndLoadingImmediately( false );
			}
			Success();
			return;
		}

		for( int i = 0; i < count; i++ )
		{
			CouponInfo info = new CouponInfo();
			info.Slot			= (int)_pac.ReadAsUInt32();
			info.ID				= (int)_pac.ReadAsUInt32();
			info.UID			= _pac.ReadAsUInt64();
			// Used is true when the byte equals SUCCESS. IsLimited is the reverse: a SUCCESS byte
			// means not limited.
			info.Used			= ( _pac.ReadAsUInt08() == (byte)eResult.SUCCESS ) ? true : false;
			info.IsLimited		= ( _pac.ReadAsUInt08() == (byte)eResult.SUCCESS ) ? false : true;
			info.Expiration		= _pac.ReadAsString( 60 ); 

			ItemManager.Inventory.AddDiscountCoupon( info );
		}
	}

	private void TitleInven( Packet _pac )
	{
		// Title replies carry one fixed record: a current flag and three text IDs for prefix, name
		// and suffix.
		bool isCurrent			= _pac.ReadAsUInt08() == (byte)TITLE_ISCURRENT.CURRENT;
		int prefixID			= (int)_pac.ReadAsUInt32();
		int nameID				= (int)_pac.ReadAsUInt32();
		int suffixID			= (int)_pac.ReadAsUInt32();

		PlayerInfo.Inst.SetTitleID( isCurrent, prefixID, nameID, suffixID );

		// The change is broadcast only when the shop scene was entered from the waiting room.
		if( SceneManager.NowScene == SCENE.SHOP && SceneManager.PreScene == SCENE.WAITINGROOM )
			EventHub.SendChangeTitle( PlayerInfo.Inst.m_UID, prefixID, nameID, suffixID );

		// The loading flag is cleared here without calling Success.
		m_isLoading	= false;
	}

	// 기간 한정 판매
	private void LimitedSale( Packet _pac )
	{
		// There is no early return. A count of 0 skips the loop, and the handler still stops the
		// spinner and reports Success.
		byte count = _pac.ReadAsUInt08();

		for( byte i = 0; i < count; ++i )
		{
			uint id = _pac.ReadAsUInt32();
			uint restnum = _pac.ReadAsUInt32();
			uint goldnumber = _pac.ReadAsUInt32();

			ItemManager.Item.UpdateLimitedItem( id, restnum, goldnumber );
		}

		if( m_isLoadingIcon )
		{
			NetLoading.Inst.EndLoadingImmediately( false );
		}

		Success();
	}

	private void ProfileItem_Inven( Packet _pac )
	{
		int		count = _pac.ReadAsUInt08();
		if( count == 0 )
		{
			if( m_isLoadingIcon )
			{
				NetLoading.Inst.EndLoadingImmediately( false );
			}
			Success();
			return;
		}

		for( int i = 0; i < count; i++ )
		{
			uint		id = _pac.ReadAsUInt32();
			// Profile items use a different layout: the ID comes first and the slot is eight
			// bytes, narrowed to int for AddInven. The purchase type byte goes into the
			// constructor's third argument.
			ulong		inven = _pac.ReadAsUInt64();
			byte		purchaseType = _pac.ReadAsUInt08();
			byte		dateType = _pac.ReadAsUInt08();
			uint		dayCount = _pac.ReadAsUInt32();
			string	date = _pac.ReadAsString( 60 );

			ItemTableClass newInfo = new ItemTableClass( TABLE_TYPE.PROFILEITEM, (int)id, purchaseType );
			ItemManager.Inventory.AddInven( newInfo, (int)inven );
			ItemManager.Inventory.SetItemCount( newInfo.TableType, newInfo.ID, (int)dayCount );

			// ORDINARY and TIMELIMIT dates both show the fixed label; any other date type shows
			// the date string.
			if( dateType == (byte)DATE_TYPE.ORDINARY  || dateType == (byte)DATE_TYPE.TIMELIMIT )
				newInfo.Expiration = "무기한";
			else
				newInfo.Expiration = date;
		}
	}
	#endregion

	#region Call Function...
	/// <summary>
	/// Every Success report from this component also ends the loading flag.
	/// </summary>
	public override void Success()
	{
		base.Success();
		m_isLoading = false;
	}
	#endregion
}
