/*
 * Slides the left edge of this camera's viewport between 0 and 0.6 of the screen as the
 * OnOpenHalfPopup event opens or closes a half popup. LateUpdate moves m_Gap toward the target
 * each frame and stops at the bound.
 */
using UnityEngine;

public class CamMove_Waitingroom : MonoBehaviour 
{
	Camera	m_Cam;
	
	bool	m_isOpen;
	float	m_Gap;
	
	// Use this for initialization
	void Awake () 						
	{
		m_Cam = GetComponent<Camera>();
		EventHub.Inst.OnOpenHalfPopup += OpenPopup;		
	}

	void OnDestroy()
	{
		EventHub.Inst.OnOpenHalfPopup -= OpenPopup;
	}

	void LateUpdate () 						
	{
		if ( m_isOpen && m_Gap < 0.6f )
		{
			// The step is 0.6 / 0.3 = 2.0 viewport units per second, so a full slide takes 0.3
			// seconds; at 60 fps each frame adds about 0.033.
			m_Gap += 0.6f * Time.deltaTime / 0.3f;
			if ( m_Gap > 0.6f )
			{ 
				m_Gap = 0.6f;
			}
			m_Cam.rect = new Rect( m_Gap, m_Cam.rect.y, m_Cam.rect.width, m_Cam.rect.height ); 
		}
		else if ( !m_isOpen && m_Gap > 0.0f )
		{
			m_Gap -= 0.6f * Time.deltaTime / 0.3f;
			if ( m_Gap < 0.0f )
			{ 
				m_Gap = 0.0f;
			}
			m_Cam.rect = new Rect( m_Gap, m_Cam.rect.y, m_Cam.rect.width, m_Cam.rect.height );
		}
	}
	
	void OpenPopup ( bool _isOpen )
	{
		m_isOpen = _isOpen;
	}
}
