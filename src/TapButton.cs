/*
 * Sends a click to the scene's ModeSetting, together with this button's TAPTYPE.
 */
using UnityEngine;

public class TapButton : MonoBehaviour
{
	public TAPTYPE				m_Type;
	private ModeSetting			m_setting;

	void Start()
	{
		m_setting = FindObjectOfType( typeof( ModeSetting ) ) as ModeSetting;
	}

	void OnClick()
	{
		m_setting.TapButton( m_Type );
	}
}
