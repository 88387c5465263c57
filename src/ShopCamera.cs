/*
 * Displays a shop character for touch inspection. Rendering builds the character, and Reposition
 * waits for it to load before scaling it and clamping the camera. Update turns one-finger drags
 * into rotation or vertical camera moves, and two-finger pinches into field-of-view zoom. The
 * camera height limits depend on the zoom, the character's height and whether the character is a
 * kid.
 */
using System.Collections;
using UnityEngine;

public class ShopCamera : MonoBehaviour
{
	/// <summary>
	/// These are field-of-view bounds: 22 is the closest zoom and 38 the widest. The exact equality
	/// checks work because the clamps assign these constants.
	/// </summary>
	protected const float m_MaxZoom = 22;
	protected const float m_MinZoom = 38;
	
	private const float CamPosY_Nomal = 0.95f;
	private const float CamPosY_Kid = 0.65f;
	
	protected Transform m_Char;
	public Transform m_Cam;
    public Camera m_CamScript;
	protected bool m_isTouch;
	protected bool m_isKid;
	private float m_FaceY;
	
	protected Vector2 m_Touch;
	protected float m_touchDist;
	
	protected CharInfo m_CharInfo;
	private float m_AddMaxY;
	
	private Quaternion m_InitRotation = Quaternion.Euler(new Vector3(0, -172, 0));
	
	/// <summary>
	/// False before Rendering has created a CharInfo.
	/// </summary>
	public bool NowLoading
	{
		get
		{
			if( m_CharInfo != null && m_CharInfo.NowLoading == true )
				return true;
			
			return false;
		}
	}
	
	protected virtual void Awake()
	{		
		// MoveChar scales vertical drags by this size.
		m_CamScript.orthographicSize = 1.0f;
	}
	
    public void AddPreview()
    {
        m_Char.gameObject.AddComponent<Preview>();
    }
	
	public void Rendering()
	{		
		GameObject charObj = new GameObject("Shop_Char");
		m_Char = charObj.transform;
		m_Char.localPosition = new Vector3(0, 0.05f, 0);
		m_Char.localRotation = m_InitRotation;	
		
		m_CharInfo = charObj.AddComponent<CharInfo>();
		charObj.AddComponent<CharCtrl>();
		// In the SHOP scene, the player's data is not copied into the CharInfo here.
		if( SceneManager.NowScene != SCENE.SHOP )
			CustomFunction.InputCharInfo(m_CharInfo, PlayerInfo.Inst.GetUserInfo(), false, false);
		Reposition();
	}
	
	/// <summary>
	/// The character is a separate root object, so it must be destroyed explicitly.
	/// </summary>
	void OnDestroy()
	{	
		if( m_Char != null )
		{
			Destroy(m_Char.gameObject);
		}
	}

	void OnPress(bool pressed)
	{
		if (pressed)
		{
			int TouchCnt = Input.touches.Length;
			
			// A press with no active touch leaves m_isTouch false, so Update ignores it.
			if( TouchCnt > 0 )
			{
				m_isTouch = true;
				m_Touch = Input.touches[0].position;
			}
		}
		else
		{
			m_isTouch = false;
		}
	}
	
	void Update ()
	{
		if( m_isTouch )
		{
			if( Input.touchCount == 1 )
			{
				// This is the previous position minus the current one; a 30-pixel drag right gives
				// x = -30, a -30 degree turn.
				Vector2 Move = ( m_Touch - Input.touches[0].position );
				m_Touch = Input.touches[0].position;
				
				MoveChar(Move);
			}
			else if( Input.touchCount == 2 )
			{	
				// Resetting the baseline when the second finger lands gives the first pinch frame
				// a zero delta.
				if( Input.touches[1].phase == TouchPhase.Began )
				{
					m_touchDist = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
				}
				
				float dist = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
				
				CamZoom((m_touchDist - dist));
				
				m_touchDist = dist;
			}
		} 
	}
	
	void CharacterPos()
	{
		if( m_CharInfo.Gender == GENDER.FEMALE )
		{
			m_Char.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		}
		else
		{
			m_Char.localScale = new Vector3(0.67f, 0.67f, 0.67f );
		}
		
		m_Char.localPosition = new Vector3(0, 0.05f, 0);
		
		if( m_CharInfo.IsKid == true )
		{
			m_isKid = true;
		}
		else
		{
			m_isKid = false;
		}
		
		m_AddMaxY = m_CharInfo.MaxHeight * m_Char.localScale.x;
	}
	
	void CheckLimit()
	{	
		//줌 계산으로 레인지 판단	
		if( m_CamScript.fieldOfView == m_MinZoom )
		{
			m_Cam.position = new Vector3(m_Cam.position.x, 0.955f, m_Cam.position.z);
			return;
		}
		
		//관련 식
		float RangeMaxY = 0.955f + ( m_AddMaxY - 1 ) / 24 * (m_MinZoom - m_CamScript.fieldOfView);
		// Example at fov 22 with m_AddMaxY 1.6: the maximum is 0.955 + 0.6/24*16 = 1.355, the
		// minimum is 0.95 - 16*0.02 = 0.63, and the head limit is 2.2 - 0.66 - 0.1 = 1.44. The
		// camera therefore stays within 0.63 to 1.355.
		float RangeMinY = ( m_MinZoom - m_CamScript.fieldOfView ) * 0.02f;
		
		//캐릭터 최대치 도달하면 조정
		if( m_Cam.position.y > RangeMaxY )
			m_Cam.position = new Vector3(m_Cam.position.x, RangeMaxY, m_Cam.position.z);
		
		//캐릭터 최소치 도달하면 조정
		if( m_Cam.position.y < ( CamPosY_Nomal - RangeMinY ) )
			m_Cam.position = new Vector3(m_Cam.position.x, CamPosY_Nomal - RangeMinY, m_Cam.position.z);
	
		float HeadYLimit = 2.2f - 0.03f * m_CamScript.fieldOfView;
		
		HeadYLimit -= 0.1f;
		
		if( m_Cam.position.y > HeadYLimit )
			m_Cam.position = new Vector3(m_Cam.position.x, HeadYLimit, m_Cam.position.z);
	}
	
	public void ResetCamera()
	{
		m_Cam.position = new Vector3( 0, CamPosY_Nomal, -2.75f );
		m_CamScript.fieldOfView = m_MinZoom;
	
		Reposition();
	}
	
	public void Reposition()
	{
		if( m_Char == null )
		{
			return;
		}
		StartCoroutine(CheckChar());
	}

	private IEnumerator CheckChar()
	{
		while (m_CharInfo.NowLoading)
		{
			yield return null;
		}

		// Waits one more end of frame after loading before reading face height.
		yield return Yielders.EndOfFrame;
		
		m_FaceY = m_CharInfo.FaceHeight;
		CharacterPos();
		CheckLimit();
	}
	
	void CamZoom(float delta)
	{
		// Does nothing when already clamped in the requested direction.
		if( delta < 0 && m_CamScript.fieldOfView == m_MaxZoom )
			return;
		
		if( delta > 0 && m_CamScript.fieldOfView == m_MinZoom )
			return;		
		
		//줌 적용
		m_CamScript.fieldOfView += delta * 0.005f * 10;
		
		//최대치 체크
		if( m_CamScript.fieldOfView < m_MaxZoom )
		{
			m_CamScript.fieldOfView = m_MaxZoom;
		}
		//최소치 체크
		else if( m_CamScript.fieldOfView > m_MinZoom )
		{			
			m_CamScript.fieldOfView = m_MinZoom;
		}
		
		//범위로 일정 높이 이하로 잡으면 위로 이동
		if( delta < 0 )
		{
			// Zooming in moves the height toward limitY. For example, delta -40 changes fov by -2
			// and steps the height by 0.2 (0.05 for a kid), never past limitY. Zooming out leaves
			// the height to CheckLimit.
			float limitY = m_FaceY + ( -0.005f * m_CamScript.fieldOfView );
				
			if( m_Cam.position.y <= limitY )
			{
				if( m_isKid == true )
				{
					m_Cam.position = new Vector3(m_Cam.position.x, m_Cam.position.y - delta * 0.005f * 0.25f, m_Cam.position.z);
				}
				else
				{
					m_Cam.position = new Vector3(m_Cam.position.x, m_Cam.position.y - delta * 0.005f, m_Cam.position.z);
				}
				if( m_Cam.position.y > limitY )
				{
					m_Cam.position = new Vector3(m_Cam.position.x,limitY, m_Cam.position.z);
				}

			}
			else
			{
				if( m_isKid == true )
				{
					m_Cam.position = new Vector3(m_Cam.position.x, m_Cam.position.y + delta * 0.005f * 0.25f, m_Cam.position.z);
				}
				else
				{
					m_Cam.position = new Vector3(m_Cam.position.x, m_Cam.position.y + delta * 0.005f, m_Cam.position.z);
				}
				if( m_Cam.position.y < limitY )
				{
					m_Cam.position = new Vector3(m_Cam.position.x, limitY, m_Cam.position.z);					
				}
			}			
		}
		
		CheckLimit();
	}
	
	void MoveChar(Vector2 _pos)
	{	
		// The dominant axis wins. A horizontal drag spins the character by x degrees; a vertical
		// drag shifts the camera, where y = -50 lowers it by 0.1, and then re-clamps.
		if( Mathf.Abs(_pos.x) >= Mathf.Abs(_pos.y) )
			m_Char.Rotate(new Vector3(0, _pos.x, 0));
		else
		{
			m_Cam.position = new Vector3(m_Cam.position.x, m_Cam.position.y + _pos.y * 0.002f * m_CamScript.orthographicSize, m_Cam.position.z);
			CheckLimit();
		}
	}
}
