/*
 * Fills a grid with stage buttons in Awake. One sample copy is made for each table stage that
 * isSelectStage accepts; each copy gets its ID, loads its icon and is placed in two columns. Focus
 * maps a stage ID to its shown button by counting the accepted stages before its table index, and
 * parents the focus marker there.
 */
using System;

using UnityEngine;

public class StageTap : MonoBehaviour
{
	public Transform			m_Focus;
	public ModeSetting			m_Setting;
	public GameObject			StageSample;

	private Transform			m_UIGridTR;
	private Transform[]			m_IconTR;

	private UIGrid				m_UIGrid;

	#region " Private Func "
	void Awake()
	{
		m_Setting = FindObjectOfType( typeof( ModeSetting ) ) as ModeSetting;

		m_UIGrid = GetComponentInChildren<UIGrid>();
		m_UIGridTR = m_UIGrid.transform;

		Init();
	}

	void Init()
	{
		int numStage = StageLoader.Inst.IngameStageCount;

		int stagePositionY = 0;

		for( int i = 0; i < numStage; i++ )
		{
			if (StageLoader.Inst.isSelectStage(StageLoader.Inst.GetStageID(i)))
			{
				GameObject go = Instantiate(StageSample);
				NGUITools.SetActive(go, true);

				Transform myTr = go.transform;
				StageButton stageBtn = go.GetComponent<StageButton>();

				stageBtn.SetInfo(StageLoader.Inst.GetStageID(i));
				stageBtn.LoadIcon();

				myTr.parent = m_UIGridTR;

				// Uses the table index i, not the count of buttons already shown, to choose the
				// column. A new row starts 207 units lower.
				if (i % 2 == 0)
				{
					if (i != 0)
					{
						stagePositionY -= 207;
					}
					myTr.localPosition = new Vector3(515f, stagePositionY);
				}
				else
				{
					myTr.localPosition = new Vector3(0, stagePositionY);
				}

				m_UIGrid.AddChild(myTr);
			}

			

			FindIcon();
			Focus(Waitingroom_State.Inst.m_SelectStage);
		}
	}

	/// <summary>
	/// Moves the focus to ModeSetting's pending stage each time the grid is shown.
	/// </summary>
	void OnEnable()
	{
		Focus( m_Setting.m_TempSelectStage );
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
	public void Select( int _id )
	{
		m_Setting.SelectStage( _id );
		Focus(_id);
	}

	public void Focus( int _stage )
	{
		if (m_IconTR == null || m_IconTR.Length == 0)
		{
			return;
		}

		// Counts the accepted stages before this stage's table index. If stages 0, 2 and 3 are
		// accepted and the stage is at index 5, the focus goes to the fourth icon.
		int tableIndex = StageLoader.Inst.GetStageIndex(_stage);
		int index = 0;
		for (int i = 0; i < tableIndex; i++)
		{
			if (StageLoader.Inst.isSelectStage(StageLoader.Inst.GetStageID(i)))
			{
				index++;
			}
		}

		// A random stage always puts the focus on the first icon.
		if( Waitingroom_State.Inst.m_isRandomStage )
		{
			m_Focus.parent = m_IconTR[0];
		}
		else if (index < m_IconTR.Length)
		{
			m_Focus.parent = m_IconTR[index];
		}
		else
		{
			m_Focus.parent = m_IconTR[0];
		}

		m_Focus.localPosition = Vector3.zero;
		// Turning the marker off and on restarts it under its new parent.
		NGUITools.SetActive(m_Focus.gameObject, false);
		NGUITools.SetActive(m_Focus.gameObject, true);
	}
	#endregion
}
