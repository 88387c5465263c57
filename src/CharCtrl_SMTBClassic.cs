/*
 * Moves this character onto a target's X and Z at its own height, optionally taking the target's
 * rotation, after stopping its coroutines.
 */
using UnityEngine;

public class CharCtrl_SMTBClassic : CharCtrl_Ingame
{
	private Transform m_TagetTR = null;
	public void SetPosImmediately(Transform _tr, bool noneRotate = false)
	{
		StopAllCoroutines();
		m_TagetTR = _tr;
		var tr = transform;
		if(!noneRotate)
			tr.rotation = _tr.rotation;
		tr.position = new Vector3(m_TagetTR.position.x, tr.position.y, m_TagetTR.position.z);
	}
}
