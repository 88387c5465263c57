/*
 * Drives a guest screen for a room's punching event. On start it asks for the event details of the
 * room number saved in player prefs, and the result handler fills in the item, its price, the
 * title and the icon. The player turns four UICenterOnChild wheels to choose a code, and
 * ChallengeEvent sends that code. The same handler then enters the room, logs a hint with strength
 * and defence percentages, or closes with a message. Each request shows a network loading overlay
 * until WaitComplete finishes, and a cooldown read from PlayerInfo swaps the challenge button for
 * a countdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class RoomPunchingGuest : MonoBehaviour
{
	public MoveLabel		ItemNameLabel;
	public UILabel			ItemPriceLabel;
	public UISprite			ItemSlotSprite;
	public UISprite			ItemPriceTypeSprite;
	public UITexture		ItemIconTexture;
	public UICenterOnChild	Thousand;
	public UICenterOnChild	Hundred;
	public UICenterOnChild	Ten;
	public UICenterOnChild	Unit;
	public UILabel			TitleLabel;
	public UILabel			HintLabel;
	public UITextList		HintLog;
	public GameObject		ChallengeButton;
	public GameObject		CooltimeButton;
	public UILabel			ChallengeCostLabel;
	public UILabel			CooltimeCountLabel;

	private bool			m_nowLoading			= false;
	private int				m_roomNumber			= 0;
	private string			m_password				= string.Empty;
	/// <summary>
	/// Stays null until the type 3 response arrives; LoadedItemIcon later reads it to pick the slot
	/// sprite.
	/// </summary>
	private ItemInfo		m_info					= null;
	private ABInfo			m_iconABInfo			= null;
	private StringBuilder	m_builder				= new StringBuilder();
	/// <summary>
	/// A value of -1 means no icon load is pending, and OnDestroy only calls SetUnload when the
	/// value is not -1.
	/// </summary>
	private int				m_loadingIconID			= -1;
	private Vector2			m_dragDown				= new Vector2(0.0f, -1000.0f);
	/// <summary>
	/// Maps each wheel's parent object name to the child name last centered on it, so the lock
	/// sound plays only when a wheel settles on a new child.
	/// </summary>
	private Dictionary<string, string>	m_preCenterObjectName	= new Dictionary<string, string>();


	/************************************************************
	// UI Event Handler										
	************************************************************/
	public void ChallengeEvent()
	{
		// The code is the four centered child names joined in order from Thousand to Unit, so
		// children named 1, 2, 3 and 4 give "1234". It is kept in m_password so the result handler
		// can reuse it for entering the room and for the hint text.
		m_password = string.Format("{0}{1}{2}{3}", Thousand.centeredObject.name, Hundred.centeredObject.name, Ten.centeredObject.name, Unit.centeredObject.name);
		PlayerInfo.Inst.m_RoomPunching.RequestEventChallenge( (uint)m_roomNumber, m_password );

		// The same coroutine as in Start covers the wait for the challenge reply.
		StartCoroutine( Co_WaitForAnswer() );
	}


	public void Close()
	{
		SceneManager.Inst.RemoveUI_AddScene(UITYPE.ROOM_PUNCHING_GUEST);
	}


	/************************************************************
	// Initialize & Release										
	************************************************************/
	// Use this for initialization
	void Start()
	{
		var scrollView = GetComponentsInChildren<UIScrollView>();
		for( int i = 0; i < scrollView.Length; ++i )
		{
			scrollView[i].SetDragPower(1);
			scrollView[i].momentumAmount = 1.0f;
		}

		HintLog.ClearHistory();
		Thousand.onCenter	= OnCenterSoundEffect;
		Hundred.onCenter	= OnCenterSoundEffect;
		Ten.onCenter		= OnCenterSoundEffect;
		Unit.onCenter		= OnCenterSoundEffect;

		// The handler is subscribed before the information request is sent, so the reply to that
		// request reaches ReceiveResultPacket.
		PlayerInfo.Inst.m_RoomPunching.ResultCallback += ReceiveResultPacket;
		m_roomNumber = PlayerPrefsManager.GetRoomNumber();

		PlayerInfo.Inst.m_RoomPunching.RequestEventInformation( (uint)m_roomNumber );
		StartCoroutine( Co_WaitForAnswer() );
	}


	void OnDestroy()
	{
		// Unsubscribing keeps later results from reaching this component after it is destroyed.
		PlayerInfo.Inst.m_RoomPunching.ResultCallback -= ReceiveResultPacket;

		// If the screen is closed while Co_WaitForAnswer is still running, the overlay would stay
		// up because the coroutine never reaches its end.
		if( m_nowLoading == true )
			NetLoading.Inst.EndLoadingImmediately(false);

		if( m_loadingIconID != -1 )
			AssetBundleLoader.Inst.SetUnload(m_loadingIconID);

		if( m_iconABInfo != null )
			AssetBundleLoader.Inst.UnloadAsset(m_iconABInfo);
	}


	private void ReceiveResultPacket(byte type, Packet packet)
	{
		switch( type )
		{
		/////////////////////////////////////////////////////////////////////
		// 정보 요청
		case 3:
		{	// 응답 패킷
			byte bResult = packet.ReadAsUInt08();
			switch(bResult)
			{
			case 1:
				{
					uint	userNocnt				= packet.ReadAsUInt32();
					string	userNickName			= packet.ReadAsString(60);
					byte	itemShopTable			= packet.ReadAsUInt08();
					uint	itemShopIndex			= packet.ReadAsUInt32();
					byte	itemShopDate			= packet.ReadAsUInt08();
					uint	itemShopChallengePrice	= packet.ReadAsUInt32();

					// The table and index from the packet select the item, and the day byte
					// selects which real price is shown.
					m_info = ItemManager.Item.GetItemInfo((TABLE_TYPE)itemShopTable, (int)itemShopIndex);
					ItemNameLabel.SetText(m_info.ItemName);
					ItemPriceLabel.text				= Helper.GetRealPrice(m_info, (DAY)itemShopDate).ToString();
					ChallengeCostLabel.text			= itemShopChallengePrice.ToString();
					ItemPriceTypeSprite.spriteName	= CustomFunction.GetItemPriceSpriteName(m_info.PriceType);
					TitleLabel.text					= string.Format( TextManager.Inst.GetText(TextEnum.RoomPunching_Title), userNickName );

					// 아이콘 데이터 가져옴
					m_loadingIconID = AssetBundleLoader.Inst.ID;
					m_iconABInfo	= m_info.IconABInfo;
					// The ID taken from the loader just above identifies this load, so OnDestroy
					// can cancel it if the screen closes before LoadedItemIcon runs.
					AssetBundleLoader.Inst.LoadTexture(m_iconABInfo, m_iconABInfo.Path, 
															m_loadingIconID, LoadedItemIcon);

					// The cooldown is checked only after the event details arrive, so the buttons
					// are shown in the right state.
					CheckCooltime();
				}
				break;

			default:
				UIManager.Inst.Popup_Message(TextEnum.End_Event, bResult);
				Close();
				break;
			}
		}
		break;





		/////////////////////////////////////////////////////////////////////
		// 도전
		case 4:
		{	// 응답 패킷
			byte bResult = packet.ReadAsUInt08();
			switch(bResult)
			{
			case 1:
				{
					// 재화 갱신
					ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);

					// 진행중인 방으로 입장
					GameObject obj = new GameObject("Enter Room");
					SceneManager.Inst.GameObject_AddScene(obj);
					NetScenario_EnterRoom enterRoom = obj.AddComponent<NetScenario_EnterRoom>();

					enterRoom.SetRoom(m_roomNumber, m_password, ENTER_TYPE.PLAYER
											, true, true, GAMEMODE.NONE);

					// 미리 가지고 있는 재화로 갱신
					ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);
					PlayerInfo.Inst.InitRoomPunchingCount(m_roomNumber);
					Close();
				}
				break;



			case 2:
				{
					byte roomPunchingStrength	= packet.ReadAsUInt08();
					byte roomPunchingDefence	= packet.ReadAsUInt08();

					// Each raw byte is divided by 4 and then scaled by 100; for example, a
					// strength byte of 3 becomes 75 and a byte of 1 becomes 25.
					float str = (float)roomPunchingStrength / 4.0f * 100.0f;
					float def = (float)roomPunchingDefence / 4.0f * 100.0f;					

					string strStr = str.ToString();
					string strDef = def.ToString();
					
					string hint = TextManager.Inst.GetText(TextEnum.RoomPunching_Hint,
															m_password, strStr, strDef);
					
					// New hints are inserted at the front, so the newest appears first. The whole
					// history is then re-added to HintLog as one entry after clearing it.
					m_builder.Insert(0, hint +"\n");
					HintLabel.pivot = UIWidget.Pivot.Top;
					HintLog.Clear();
					HintLog.Add( m_builder.ToString() );
					// The fixed (0, -1000) offset from m_dragDown is passed to the text list's
					// drag handler after each refresh.
					HintLog.OnDrag(m_dragDown);

					// 미리 가지고 있는 재화로 갱신
					ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);

					// 펀칭머신 도전 실패 효과음
					SoundManager.Inst.PlaySE( eSoundEffect.SE_ItemBuy_02 );

					// The count for this room is raised by one and passed to SetRoomPunchingDelay,
					// so CheckCooltime just below reads the new delay.
					PlayerInfo.Inst.SetRoomPunchingDelay(m_roomNumber
						, PlayerInfo.Inst.GetRoomPunchingCount(m_roomNumber) + 1 );

					CheckCooltime();
				}
				break;



			case 3:
				{	// 비트가(재화) 부족합니다.
					UIManager.Inst.Popup_Message(TextEnum.Trade_Error_NotEnoughBeat);
					Close();
				}
				break;



			case 4:
				{	// 펀칭머신 이벤트가 종료 되었습니다.
					UIManager.Inst.Popup_Message(TextEnum.End_Event);
					PlayerInfo.Inst.InitRoomPunchingCount(m_roomNumber);
					Close();
				}
				break;



			default:
				UIManager.Inst.Popup_Message(TextEnum.End_Event, bResult);
				Close();
				break;
			}
		}
		break;
		}
	}


	/************************************************************
	// Functions											
	************************************************************/
	private void LoadedItemIcon(Texture tex, string name)
	{
		ItemIconTexture.mainTexture	= tex;
		ItemSlotSprite.spriteName	= CustomFunction.GetItemSlotSpriteName(m_info);

		// 로드가 끝나면 초기화
		m_loadingIconID				= 0;
	}


	private void OnCenterSoundEffect( GameObject obj )
	{
		string parent_name	= obj.transform.parent.name;
		string child_name	= obj.name;

		// The first time a wheel centers, its choice is only recorded and no sound plays, so the
		// initial layout stays silent.
		if( m_preCenterObjectName.ContainsKey( parent_name ) == true )
		{
			if( m_preCenterObjectName[parent_name] != child_name )
			{
				m_preCenterObjectName[parent_name] = child_name;
				SoundManager.Inst.PlaySE( eSoundEffect.Roll_Lock );
			}
		}
		else
		{
			m_preCenterObjectName.Add( parent_name, child_name );
		}
	}


	private void CheckCooltime()
	{
		float cdTime = PlayerInfo.Inst.GetRoomPunchingDelay(m_roomNumber);
		// A positive delay starts the countdown coroutine, which handles the button swap itself.
		// Zero or a negative delay shows the challenge button directly.
		if( cdTime > 0.0f )
			StartCoroutine( Co_WaitForCooltime() );
		else
		{
			CooltimeButton.SetActive(false);
			CooltimeCountLabel.gameObject.SetActive(false);

			ChallengeButton.SetActive(true);
			ChallengeCostLabel.gameObject.SetActive(true);
		}
	}

	#region Coroutine
	private IEnumerator Co_WaitForAnswer()
	{
		m_nowLoading = true;
		NetLoading.Inst.StartLoading();

		yield return PlayerInfo.Inst.m_RoomPunching.WaitComplete();

		NetLoading.Inst.EndLoadingImmediately(false);
		m_nowLoading = false;
	}


	private IEnumerator Co_WaitForCooltime()
	{
		ChallengeButton.SetActive(false);
		ChallengeCostLabel.gameObject.SetActive(false);

		CooltimeButton.SetActive(true);
		CooltimeCountLabel.gameObject.SetActive(true);

		// The do-while updates the label at least once, even if the delay runs out before the
		// first check.
		do
		{
			float delay = PlayerInfo.Inst.GetRoomPunchingDelay(m_roomNumber);
			// The remaining delay is rounded up, so 2.3 shows as 3 and the label reads 1 until the
			// delay reaches zero.
			CooltimeCountLabel.text = Mathf.Ceil(delay).ToString();
			yield return Yielders.EndOfFrame;
		} while( PlayerInfo.Inst.GetRoomPunchingDelay(m_roomNumber) > 0.0f );

		CooltimeButton.SetActive(false);
		CooltimeCountLabel.gameObject.SetActive(false);

		ChallengeButton.SetActive(true);
		ChallengeCostLabel.gameObject.SetActive(true);
	}
	#endregion
}
