/*
 * Moves a character's x and z toward a target transform, either in fifty small coroutine steps or
 * all at once, and keeps its own height. While dance time is set, stepped moves are ignored, but
 * immediate moves still apply.
 */
using UnityEngine;
using System.Collections;

public class CharCtrl_Bubble_SMTB : CharCtrl_Ingame
{
	public TEAM TEAM;
	Transform m_TR;
	Transform m_TagetTR;

	bool m_isDanceTime;

	public override void Init(string animatorName,GAMEMODE mode)
	{
		base.Init(animatorName,mode);
		Yielders.GetSecond(0.01f);
		m_TR = transform;
	}

	public void SetDanceTime(bool isDanceTime)
	{
		m_isDanceTime = isDanceTime;
	}

	public void SetPos(Transform _tr)
	{
		if(m_isDanceTime)
			return;

		// Cancels any earlier Move, so two coroutines never add steps at the same time.
		StopAllCoroutines();
		m_TagetTR = _tr;
		// This is one fiftieth of the gap, so that Move's 50 steps cover it. For example, a 5-unit
		// gap gives 0.1 per step.
		Vector3 tmpVec= ( _tr.position - m_TR.position) / 50;

		m_TR.rotation = _tr.rotation;

		if(tmpVec != Vector3.zero)
		{
			StartCoroutine(Move(new Vector3(tmpVec.x, 0, tmpVec.z )));
		}
	}

	public void SetPosImmediately(Transform _tr, bool noneRotate = false)
	{
		StopAllCoroutines();
		m_TagetTR = _tr;
		if(!noneRotate)
			m_TR.rotation = _tr.rotation;
		m_TR.position = new Vector3 (m_TagetTR.position.x, m_TR.position.y, m_TagetTR.position.z);
	}

	IEnumerator Move(Vector3 _pos)
	{
		for(int i=0 ; i<50 ; ++i)
		{
			m_TR.position += _pos;
			yield return Yielders.GetSecond(0.01f);
		}

		// Snapping to the target's x and z after stepping stops accumulated float error from
		// leaving an offset.
		m_TR.position = new Vector3 (m_TagetTR.position.x, m_TR.position.y, m_TagetTR.position.z);
	}
}
