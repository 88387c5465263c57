/*
 * Keeps the slot grid for one emotion tab, keyed by emotion ID so each emotion gets at most one
 * slot. Awake subscribes to emotion count changes and builds the initial slots, where only the
 * shop and special tabs fill anything; OnEnable then reconciles the grid with the current emotion
 * lists, adding, updating or removing slots. Count events update a slot's label and drop it from
 * non-shop tabs once the count falls below one.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmotionTap : MonoBehaviour
{
	public GameObject m_Sample;
	public UIGrid m_Grid;
	public EMOTION_TYPE m_EmotionType;

	private UIPanel m_Panel;
	/// <summary>
	/// Maps emotion ID to its slot; additions check this map first, which is what blocks duplicate
	/// slots.
	/// </summary>
	private Dictionary<int, EmotionSlot> m_EmotionList = new Dictionary<int, EmotionSlot>();
	private List<EmotionInfo> m_RideEmotion = new List<EmotionInfo>();

	void Awake()
	{
		m_Panel = GetComponent<UIPanel>();
		EventHub.Inst.OnChangeEmotionCount += ChangeCount;
		Init();
	}

	void OnEnable()
	{
		UpdateList();
	}

	void OnDestroy()
	{
		EventHub.Inst.OnChangeEmotionCount -= ChangeCount;
	}

	void Init()
	{
		// A special tab with no special animation name set builds no slots.
		if( m_EmotionType == EMOTION_TYPE.SPECIAL )
		{
			if( PlayerInfo.Inst.m_SpecialAnimationName == string.Empty )
				return;
		}

		if( m_EmotionType == EMOTION_TYPE.SHOP )
		{
			AddEmotion( EmotionManager.Inst.GetEmotionInfoList( EMOTION_TYPE.GENERAL ) );
			AddEmotion( EmotionManager.Inst.GetEmotionInfoList( EMOTION_TYPE.GROUP ) );
			AddEmotion( EmotionManager.Inst.GetEmotionInfoList( EMOTION_TYPE.TOGETHER ) );
			AddEmotion( EmotionManager.Inst.GetEmotionInfoList( EMOTION_TYPE.FUNCTION ) );
		}
		else if( m_EmotionType == EMOTION_TYPE.SPECIAL )//상대방인터랙션
		{
			AddEmotion(EmotionManager.Inst.GetSpecialEmotionInfoList( PlayerInfo.Inst.m_SpecialAnimationName ));
		}
	}

	void AddEmotion( List<EmotionInfo> _infoList )
	{
		for( int i = 0 ; i < _infoList.Count ; ++i )
		{
			if( m_EmotionType == EMOTION_TYPE.SHOP )
			{
				// The shop lists everything except entries with ServerSendSN 0 or 29 or not marked
				// for the shop list; other tabs hide used-up emotions that are not permanent.
				if( _infoList[i].ServerSendSN == 0 || _infoList[i].ServerSendSN == 29 || _infoList[i].isShopListShow == false )
					continue;
			}
			else
			{
				if( _infoList[i].Permanent == false && _infoList[i].Count == 0)
					continue;
			}

			// Entries without an asset bundle path are skipped, since the slot loads its icon from
			// that bundle.
			if( _infoList[i].ABInfo == null || _infoList[i].ABInfo.Path == string.Empty )
				continue;

			if( m_EmotionList.ContainsKey( _infoList[i].ID ) )
				continue;

			GameObject obj = Instantiate( m_Sample );
			EmotionSlot slot = obj.GetComponent<EmotionSlot>();

			obj.transform.parent = m_Grid.transform;
			obj.transform.localScale = Vector3.one;
			m_EmotionList.Add( _infoList[i].ID, slot );

			NGUITools.SetActive( obj, true );
			slot.SetEmotion( _infoList[i], m_EmotionType );

			if( _infoList[i].Type == EMOTION_TYPE.SPECIAL )
			{
				m_RideEmotion.Add( _infoList[i] );
			}
		}
		m_Grid.GetChildList();
		m_Grid.Reposition();
	}

	public void UpdateList( )
	{
		if( m_EmotionType == EMOTION_TYPE.SPECIAL )
		{
			if( PlayerInfo.Inst.m_SpecialAnimationName == string.Empty )
			{
				if( m_RideEmotion.Count != 0 )
				{
					for( int i = 0 ; i < m_RideEmotion.Count ; ++i )
					{
						RemoveEmotion( m_RideEmotion[i] );
					}
				}
				m_RideEmotion.Clear();
			}
		}

		List<EmotionInfo> _infoList = null;
		if( m_EmotionType == EMOTION_TYPE.SPECIAL )
		{
			_infoList = EmotionManager.Inst.GetSpecialEmotionInfoList( PlayerInfo.Inst.m_SpecialAnimationName );
		}
		else
		{
			_infoList = EmotionManager.Inst.GetEmotionInfoList( m_EmotionType );
		}

		for( int i = 0 ; i < _infoList.Count ; ++i )
		{
			UpdateEmotion( _infoList[i] );
		}
	}

	/// <summary>
	/// Ignores infos whose type differs from this tab. Ordinary emotions are removed at a count of
	/// zero unless permanent, and otherwise updated or added; couple poses follow the inventory
	/// instead, whose expiration text fills the label.
	/// </summary>
	void UpdateEmotion( EmotionInfo _info )
	{
		if( m_EmotionType != _info.Type )
			return;

		if( false == _info.UseCoupleShop )
		{
			if( false == _info.Permanent && _info.Count == 0 )
			{
				RemoveEmotion( _info );
				return;
			}
			
			if( _info.ABInfo == null || _info.ABInfo.Path == string.Empty )
				return;
			
			if( m_EmotionList.ContainsKey( _info.ID ) )
			{
				if( _info.Permanent )
				{
					m_EmotionList[_info.ID].Permanent();
				}
				else
				{
					m_EmotionList[_info.ID].ChangeCount( _info.Count );
				}
			}
			else
			{
				Add( _info );
			}
		}
		else// 커플포즈인 경우
		{
			ItemTableClass itemClass = ItemManager.Inventory.GetInvenItem( TABLE_TYPE.COUPLE, _info.couplePoseId );
			
			// A missing inventory item removes the slot if one exists; otherwise nothing happens.
			if( itemClass == null ) // 이모션은 활성화 되어있는데 인벤이 null인 경우
			{
				if( m_EmotionList.ContainsKey( _info.ID ) )
				{
					RemoveEmotion( _info );
					return;
				}
			}
			else//인벤이 null이 아닌경우
			{
				if( _info.ABInfo == null || _info.ABInfo.Path == string.Empty )
					return;

				EmotionSlot _es = null;

				if( m_EmotionList.ContainsKey( _info.ID ) )
				{
					_es = m_EmotionList[_info.ID];
				}
				else
				{
					_es = Add( _info );
				}

				if( itemClass.Expiration == "무기한" )
				{
					_es.Permanent();
				}
				else
				{
					_es.SetCountLabel( TimeManager.Expiration_Str( itemClass.Expiration ) );
				}

			}
		}
	}

	/// <summary>
	/// Handler for the count-change event, ignoring IDs without a slot. Example: a count of 0 on
	/// the general tab updates the label and then removes the slot, while the shop tab keeps its
	/// slot.
	/// </summary>
	void ChangeCount( int _id, int _count )
	{
		if( m_EmotionList.ContainsKey( _id ) )
		{
			var info = m_EmotionList[_id].GetInfo();
			if( info.ABInfo == null || info.ABInfo.Path == string.Empty )
				return;


			m_EmotionList[_id].ChangeCount( _count );
			if( _count < 1 )
			{
				if( m_EmotionType != EMOTION_TYPE.SHOP )
					RemoveEmotion( info );
			}
		}
	}

	void RemoveEmotion( EmotionInfo _info )
	{
		if( m_EmotionList.ContainsKey( _info.ID ) )
		{
			Remove( _info );
		}
	}

	EmotionSlot Add( EmotionInfo _info )
	{
		GameObject obj = Instantiate( m_Sample );
		EmotionSlot slot = obj.GetComponent<EmotionSlot>();
		
		m_Grid.AddChild( obj.transform );
		obj.transform.localScale = Vector3.one;
		
		m_EmotionList.Add( _info.ID, slot );
		m_RideEmotion.Add( _info );
		
		NGUITools.SetActive( obj, true );
		slot.SetEmotion( _info, m_EmotionType );

		return slot;
	}

	/// <summary>
	/// Callers must check that the ID is in the map first, as RemoveEmotion does. After the slot is
	/// destroyed, the panel's position and clip offset go back to zero and the panel is refreshed,
	/// so the scroll view restarts at its origin for the shorter list.
	/// </summary>
	void Remove( EmotionInfo _info )
	{
		if( m_Panel == null )
			return;

		if( m_EmotionList[_info.ID].transform != null )
			m_Grid.RemoveChild( m_EmotionList[_info.ID].transform );

		if( m_EmotionList[_info.ID].gameObject != null )
			NGUITools.Destroy( m_EmotionList[_info.ID].gameObject );

		m_EmotionList.Remove( _info.ID );

		m_Panel.transform.localPosition = Vector3.zero;
		m_Panel.clipOffset = Vector2.zero;
		m_Panel.Refresh();
	}
}
