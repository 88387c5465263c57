/*
 * Moves this object to the target transform's position every frame once TargetTransform has set
 * one, leaving its rotation unchanged.
 */
using UnityEngine;

public class CharRnd_AddParticlePos : MonoBehaviour {

	Transform m_Target;
	Transform m_TR;

	void Awake() {
		m_TR = transform;
	}
	
	// Update is called once per frame
	void Update () {
		if ( m_Target != null )
		{
			m_TR.position = m_Target.position;
		}
	}
	public void TargetTransform( Transform _target )
	{
		m_Target = _target;
	}
}
