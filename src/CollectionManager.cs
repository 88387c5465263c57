/*
 * Keeps collection state for the local player and for one other loaded user, and registers worn
 * items into collection slots through NetComponent_Collection. Init takes the collection table,
 * builds a per-collection state for both the player and the other user, gathers every male and
 * female slot item into one lookup list, and requests the player's state. Server replies come back
 * through the net component's callbacks: SetState fills states, ChangeState records a
 * registration, and Coordi forwards an outfit to the character view. Registrations are queued and
 * sent one at a time by a coroutine that waits until the net component is idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectionManager : MonoBehaviour 
{
	private static CollectionManager m_Inst = null;
	public static CollectionManager Inst
	{
		get
		{
			if( m_Inst == null )
			{
				DEBUG.Log( "Collection 매니저가 없습니다." );	
			}

			return m_Inst;
		}
	}

	/// <summary>
	/// True while the net component is waiting for a reply.
	/// </summary>
	public bool m_isLoading
	{
		get
		{
			return m_Net.IsWaiting;
		}
	}

	//------------------------------------------------------------------------------------
	/// <summary>
	/// 변수 선언
	/// </summary>

	private bool m_IsRegist = false;
	/// <summary>
	/// This class only ever sets this to true, once SetState finds any of the player's collections
	/// complete.
	/// </summary>
	public bool HasCompleteCollection = false; // 홈에서 컬렉션 보유현황 확인

	Queue<RegistCollectionData> m_RegistQueue = new Queue<RegistCollectionData>();

	// 컬렉션 정보
	private Dictionary<uint, CollectionData> m_Collection = new Dictionary<uint, CollectionData>();
	
	// 컬렉션 아이템
	private List<ItemInfo> m_CollectionItem = new List<ItemInfo>();

	// 자신의 컬렉션 상태
	private Dictionary<uint, CollectionData_User> m_MyState = new Dictionary<uint, CollectionData_User>();
	//로드한 다른 유저의 상태
	private Dictionary<uint, CollectionData_User> m_OtherState = new Dictionary<uint, CollectionData_User>();
	/// <summary>
	/// UID of the last user requested, or the player. Other-user replies, Coordi and GetFigureData
	/// are all checked against it.
	/// </summary>
	private uint ReqUID = 0;
	private GENDER m_ReqGender = GENDER.MALE;

	private NetComponent_Collection m_Net = null;

	//------------------------------------------------------------------------------------
	
	void Awake()
	{
		m_Inst = this;

		m_Net = new NetComponent_Collection();

		m_Net.OnCallRecvState += new NetComponent_Collection._OnCallRecvState( SetState );
		m_Net.OnCallChangeState += new NetComponent_Collection._OnCallChangeState( ChangeState );
		m_Net.OnCallCoordi += new NetComponent_Collection._OnCallCoordi( Coordi );
	}

	void OnDestroy()
	{
		m_Inst = null;

		m_Net.OnCallRecvState -= new NetComponent_Collection._OnCallRecvState( SetState );
		m_Net.OnCallChangeState -= new NetComponent_Collection._OnCallChangeState( ChangeState );
		m_Net.OnCallCoordi -= new NetComponent_Collection._OnCallCoordi( Coordi );

		m_Net.Dispose();
		m_Net = null;
	}

	// 초기화
	public void Init()
	{
		// 데이터 참조
		m_Collection = BinaryDataReader.Collection;

		// 테이블 아이템 세팅
		int slotCnt = 0;
		foreach(KeyValuePair<uint, CollectionData> dic in m_Collection )
		{
			// 유저 정보 세팅
			m_MyState.Add( dic.Key, new CollectionData_User( dic.Value ) );
			// Add throws on a repeated key, so Init can run only once per instance.
			m_OtherState.Add( dic.Key, new CollectionData_User( dic.Value ) );

			// 컬렉션 아이템 세팅
			slotCnt = dic.Value.ItemCount;
			for(int i= 0; i<slotCnt; i++)
			{
				ItemInfo itemInfo = dic.Value.GetItem( i, GENDER.MALE );
				// An item shared by both genders or by several slots is stored once, so the list
				// holds each distinct item a single time.
				if( !m_CollectionItem.Contains( itemInfo ) )
					m_CollectionItem.Add( itemInfo );

				itemInfo = dic.Value.GetItem( i, GENDER.FEMALE);
				if( !m_CollectionItem.Contains( itemInfo ) )
					m_CollectionItem.Add( itemInfo );
			}
		}


		m_Net.ReqCollectionState(PlayerInfo.Inst.m_UID);
	}

	// 수집 가능한 아이템인지 확인
	public bool CheckCollectionItem( ItemTableClass _item )
	{
		return m_CollectionItem.Contains( ItemManager.Item.GetItemInfo( _item.TableType, _item.ID ) );
	}
	
	public bool CheckCollectionItem( ItemInfo _iteminfo )
	{
		return m_CollectionItem.Contains( _iteminfo );
	}

	public bool CheckCollectionItem( TABLE_TYPE _type, int _id )
	{
		ItemInfo itemInfo = ItemManager.Item.GetItemInfo( _type, _id );
		if( itemInfo == null )
			return false;

		return m_CollectionItem.Contains( itemInfo );
	}

	// 데이터 요청
	public void LoadCollectionData( uint _userUID, GENDER _gender )
	{
		ReqUID = _userUID;
		m_ReqGender = _gender;

		// Loading another user resets the other-user states first, so flags from a previously
		// loaded user do not linger while the reply is pending.
		if( ReqUID != PlayerInfo.Inst.m_UID )
			ResetOtherState();

		m_Net.ReqCollectionState( _userUID );
	}

	// 기록된 정보 초기화. 다른 유저 정보 로드 시 사용
	void ResetOtherState()
	{
		int slotCnt = 0;
		foreach( CollectionData_User user in m_OtherState.Values )
		{
			slotCnt = user.ItemCount;
			user.ResetState();	
		}
	}

	// 컬렉션 UID별 정보 참조
	public Dictionary<uint, CollectionData_User> GetColletionData( uint _uid )
	{
		if( _uid == PlayerInfo.Inst.m_UID )
		{
			ReqUID = PlayerInfo.Inst.m_UID;
			return m_MyState;
		}
		else
		{
			// Another user's data is returned only if that user was the one last requested; any
			// other UID logs and returns null.
			if( ReqUID == _uid )
				return m_OtherState;
		}

		DEBUG.Log( "현재 로드되어있지 않은 UID를 요청하였습니다." );
		return null;
	}

	public uint RequestUID{ get{ return ReqUID; } }

	public Dictionary<uint, CollectionData_User> GetColletionData()
	{
		ReqUID = PlayerInfo.Inst.m_UID;
		m_ReqGender = PlayerInfo.Inst.Gender;
		return m_MyState;
	}

	// 등록정보 확인
	public bool GetState( uint _collUID, int _slot )
	{
		if( !m_MyState.ContainsKey( _collUID ) )
		{
			DEBUG.Log( string.Format( "해당하는 UID({0})의 컬렉션이 없습니다." , _collUID ) );
			return false;
		}

		return m_MyState[ _collUID ].GetState( _slot );		
	}

	// 등록 시
	private void ChangeState( uint _collUID, uint _state, bool _chagneCoordi )
	{
		// A collection UID of 0 in the reply signals that the registration failed.
		if( _collUID == 0 )
		{
			UIManager.Inst.Popup_Message( TextEnum.Collection_RegisterFailure ); 
		}
		else
		{
			if( !m_Collection.ContainsKey( _collUID ) )
			{
				DEBUG.Log( string.Format( "해당하는 UID({0})의 컬렉션이 없습니다." , _collUID ) );
				return;
			}

			m_MyState[_collUID].ChangeState( _state );

			if( _chagneCoordi )
			{
				UIManager.Inst.Popup_Message( TextEnum.Collection_ChangeCoordi );
			}
		}
	}

	// 상시 착장정보 보기
	private void Coordi( uint _uid, uint _collUID, byte _slot, FigureChar _figureChar )
	{
		if( ReqUID == _uid )
		{
			if( CharacterInfo_UI.Inst != null )
				CharacterInfo_UI.Inst.CollectionRenderingChar( _figureChar );
		}
	}


	// 중복 등록 데이터 설정
	private void SetState( Dictionary<uint, bool[]> _state, uint _uid )
	{
		if( _uid == PlayerInfo.Inst.m_UID )
		{
			foreach( KeyValuePair<uint, bool[]> pair in _state )
			{
				// Keys that are not in the local table are skipped.
				if( m_MyState.ContainsKey( pair.Key ) )
				{
					m_MyState[pair.Key].SetState( pair.Value );				
				
					// Once the flag is true, later collections are not checked for completion.
					if( !HasCompleteCollection )
					{
						if( m_MyState[pair.Key].IsComplete )
							HasCompleteCollection = true;
					}
				}
			}
		}
		else
		{
			// Replies for a user who is neither the player nor the last requested user are
			// dropped.
			if( _uid == ReqUID )
			{
				foreach( KeyValuePair<uint, bool[]> pair in _state )
				{
					if( m_OtherState.ContainsKey( pair.Key ) )
					{
						m_OtherState[pair.Key].SetState( pair.Value );
					}
				}
			}
		}		
	}


	// 컬렉션 정보
	public CollectionData GetCollectionData( uint _collUID )
	{
		if( m_Collection.ContainsKey( _collUID) )
		{
			return m_Collection[_collUID];
		}
		
		DEBUG.Log( string.Format( "해당하는 UID({0})의 컬렉션 데이터가 없습니다. 테이블을 확인해 주세요." , _collUID ) );
		return null;
	}

	// 아이템 착장 시 컬렉션 확인
	public void RegisterItem( TABLE_TYPE _tabletype, int _itemid, bool _isChangeCoordi, FigureChar _figure = null )
	{
		ItemInfo itemInfo = ItemManager.Item.GetItemInfo( _tabletype, _itemid );
		
		RegisterItem( itemInfo, _isChangeCoordi, _figure );
	}

	public void RegisterItem( ItemInfo _info, bool _isChange, FigureChar _figure = null )
	{
		m_RegistQueue.Enqueue( new RegistCollectionData( _info, _isChange, _figure ) );

		// Only one draining coroutine runs at a time; while it runs, later calls only enqueue.
		if( !m_IsRegist )
			StartCoroutine( Co_Register_Queue() );
	}

	IEnumerator Co_Register_Queue()
	{
		m_IsRegist = true;
		int count = 0;

		while( m_RegistQueue.Count != 0 )
		{
			RegistCollectionData data = m_RegistQueue.Dequeue();
			if( m_CollectionItem.Contains( data.Info ) )
			{
				foreach( KeyValuePair<uint, CollectionData_User> coll in m_MyState )
				{
					count = coll.Value.ItemCount;
				
					for( int i=0; i<count; i++)
					{
						// 코디만 변경했으면서, 이미 등록한 상태면 넘어감
						if( data.IsChange == false && coll.Value.GetState( i ) == true )
							continue;

						// Slot items are matched by reference for the player's current gender. One
						// item can match several slots or collections, and each match is sent as
						// its own request.
						if( (object)coll.Value.GetItem( i, PlayerInfo.Inst.Gender ) == (object)data.Info )
						{
							// Polls every 0.2 s until the previous request has been answered, so
							// registration requests never overlap.
							while( m_Net.IsWaiting )
								yield return Yielders.GetSecond( 0.2f );

							Register( coll.Key, i, data.Info, data.Figure, data.IsChange );
						}
					}
				}
			}
		}

		m_IsRegist = false;
	}

	// 등록 요청
	private void Register( uint _collUID, int _slot, ItemInfo _iteminfo, FigureChar _figure, bool _changeCoordi )
	{
		int slotNum = ItemManager.Inventory.GetSlotNum( _iteminfo.TableType, _iteminfo.ID );
		
		// 착용중인 코디 정보를 기록
		FigureChar figureChar = null;
		// Without a supplied outfit, the player's current one is used when the item's figure
		// matches the player's. Otherwise the default outfit for the item's figure is used.
		if( _figure == null )
		{
			if( PlayerInfo.Inst.Figure == _iteminfo.Figure ) // 현재 내 정보의 젠더와 같으면
				figureChar = PlayerInfo.Inst.GetFigureChar();
			else // 다르면
				figureChar = ItemManager.Item.GetDefaultFigureInfo( _iteminfo.Figure );
		}
		else
			figureChar = _figure;

		// 해당 아이템만 바꾼 코디 정보기록( 갔다온 코디를 같이 보내주면 기존 가져온 코디에 덮어 씌워짐 )
		switch(_iteminfo.TableType)
		{
		// The registered item is then written into that outfit; GENERAL items leave the outfit
		// unchanged.
		case TABLE_TYPE.ACCESSORY:
			figureChar.AddAcc = _iteminfo.ID;
			break;
		case TABLE_TYPE.GENERAL:
			break;
		case TABLE_TYPE.PARTS:
			figureChar.SetPart = _iteminfo.ID;
			break;
		case TABLE_TYPE.SET:
			figureChar.SetSet = _iteminfo.ID;
			break;
		}

		m_Net.ReqCollectionRegister( _collUID, (byte)_slot, _iteminfo.TableType, slotNum, figureChar, _changeCoordi );
	}

	// 컬렉션 아이템
	public ItemInfo GetItem( uint _collUID, int _slot )
	{
		// Indexes the table directly, so an unknown collection UID throws KeyNotFoundException
		// instead of logging the way GetCollectionData does.
		return m_Collection[ _collUID ].GetItem( _slot, PlayerInfo.Inst.Gender );
	}

	public ItemInfo GetItem( uint _collUID, int _slot, GENDER _gender )
	{
		return m_Collection[ _collUID ].GetItem( _slot, _gender );
	}

	// 코디 정보 가져오기
	public void GetFigureData( uint _collUID, int _slot )
	{
		// Turns off touch input, then requests the outfit stored for that slot by the last
		// requested user.
		TouchCtrl.setTouchUI(false);
		m_Net.ReqCollectionCoordiInto( ReqUID, _collUID, (byte)_slot );
	}

	public GENDER GetNowGender()
	{
		return m_ReqGender;
	}
}
