using System;

using UnityEngine;

public class PremiumTap : MonoBehaviour
{
	public Transform			m_Focus;
	public UISprite				m_FocusSprite;
	public ModeSetting			m_Setting;
	public GameObject			PremiumSample;

	private Transform			m_UIGridTR;
	private Transform[]			m_IconTR;

	private UIGrid				m_UIGrid;

	#region " Private Func "

	void Awake()
	{
		m_Setting = FindObjectOfType( typeof( ModeSetting ) ) as ModeSetting;

		m_UIGrid = GetComponentInChildren<UIGrid>();
		m_UIGridTR = m_UIGrid.transform;
		m_FocusSprite = m_Focus.GetComponent<UISprite>();

		Init();
	}

	/// <summary>
	/// Clears any old buttons first, then adds room ID 0 always and other rooms only when the
	/// player owns the matching VIP item.
	/// </summary>
	void Init()
	{
		int numStage = StageLoader.Inst.WaitingRoomCount;

		int stagePositionY = 0;

		while( m_UIGridTR.childCount > 0 )
		{
			NGUITools.Destroy(m_UIGridTR.GetChild(0).gameObject);
		}

		int i2 = 0;
		for( int i = 0; i < numStage; i++ )
		{
			if (StageLoader.Inst.GetWaitingRoomID(i) != 0 && StageLoader.Inst.CheckInvenVIPItem(StageLoader.Inst.GetWaitingRoomID(i)) == false)
				continue;

			GameObject go = Instantiate( PremiumSample );
			NGUITools.SetActive( go, true );

			Transform myTr = go.transform;
			PremiumButton stageBtn = go.GetComponent<PremiumButton>();

			// The button shows the room at table index i; i2, the count of rooms shown so far, sets
			// its place.
			stageBtn.SetInfo(StageLoader.Inst.GetWaitingRoomID(i));
			stageBtn.LoadIcon();

			myTr.parent = m_UIGridTR;

			// Two columns: even slots at x 0, odd slots at x 515.
			if( i2 % 2 == 0 )
			{
				if( i2 != 0 )
				{
					stagePositionY -= 207;
				}
				myTr.localPosition = new Vector3(0f, stagePositionY);
			}
			else
			{
				myTr.localPosition = new Vector3(515, stagePositionY);
			}

			myTr.localScale = Vector3.one;

			m_UIGrid.AddChild( myTr );

			i2++;
		}

		FindIcon();

		m_FocusSprite.enabled = true;
		Focus( (int)m_Setting.m_TempSelectPremium );
	}

	void FindIcon()
	{
		m_IconTR = new Transform[m_UIGridTR.childCount];
		
		for( int i = 0; i < m_IconTR.Length; i++ )
		{
			m_IconTR[i] = m_UIGrid.GetChild(i);
		}
	}
	#endregion

	#region " Public Func "
	public void Select( uint _id )
	{
		m_Setting.SelectWaitingRoom( _id );
		Focus((int)_id);
	}

	/// <summary>
	/// Falls back to the first icon when the room is not among the shown icons. The focus object
	/// is turned off and on again so it restarts on its new parent.
	/// </summary>
	public void Focus( int _stage )
	{
		if (m_IconTR == null)
		{
			return;
		}

		int waitingRoomIndex = m_IconTR.Length;
		for( int i = 0; i < m_IconTR.Length; i++ )
		{
			if( m_IconTR[i].GetComponent<PremiumButton>().m_WaitingRoom == _stage )
				waitingRoomIndex = i;
		}

		if( waitingRoomIndex < m_IconTR.Length )
			m_Focus.parent = m_IconTR[waitingRoomIndex];
		else
			m_Focus.parent = m_IconTR[0];

		m_Focus.localPosition = Vector3.zero;
		NGUITools.SetActive(m_Focus.gameObject, false);
		NGUITools.SetActive(m_Focus.gameObject, true);
	}
	#endregion
}
