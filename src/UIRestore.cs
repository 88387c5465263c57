/*
 * Turns a long press into a floating joystick and exposes that joystick through the static inst,
 * which Awake sets and OnDestroy clears. Update waits 0.3 seconds after a single touch begins
 * outside the UI before popping the joystick. The joystick then follows the touch and is hidden
 * when the touch ends or a second finger lands.
 */
using UnityEngine;
using System.Collections;

public class UIRestore : MonoBehaviour {
	
	public static UIRestore inst{ get; private set; }

	public Vector3 GetStickPos(){
		return m_Joystic.StickPos;
	}

	public void LockJoystick(bool block){
		m_Joystic.Lock = block;
	}

	private MenuBar_Waitingroom m_Bar;
	private PopJoystic m_Joystic;
	private Camera m_Cam;
	
	private WaitingRoomShortCut m_ShortCut;

	private Coroutine m_coroutine;
	private bool m_isTouch;

	private float Ratio_Height;
	private float Ratio_Width;
	
	void Awake () {
		
		inst = this;

		m_Bar = GetComponentInParent<MenuBar_Waitingroom>();

		m_Cam = GameObject.Find("UICamera").GetComponent<Camera>();
		
		m_Joystic = GetComponentInChildren<PopJoystic>();

		m_ShortCut = GetComponentInChildren<WaitingRoomShortCut>();

		// The joystick starts locked whenever MyVIPSlot is anything other than -1.
		if (Singleton<WaitingRoomState>.Inst.MyVIPSlot != -1)
			m_Joystic.Lock = true;
		else
			m_Joystic.Lock = false;

		// The virtual canvas keeps 1280x720 on its narrow axis. A 2560x1080 screen is wider than
		// 16:9 and gets height 720 and width about 1706.7, while 1024x768 gets width 1280 and
		// height 960.
		if(1280f/720f < (float)Screen.width/(float)Screen.height ){
			Ratio_Height = 720;
			Ratio_Width = Screen.width*720f/Screen.height;
		}
		else{
			
			Ratio_Height = Screen.height*1280f/Screen.width;
			Ratio_Width = 1280;
		}
	}
	void OnDestroy(){
		inst = null;
	}
	public void RestoreUI(bool _isRestore){
		CustomFunction.MoveUpperUIRoot( m_Joystic.transform, !_isRestore, Vector3.zero );
		CustomFunction.MoveUpperUIRoot( m_ShortCut.transform, !_isRestore, Vector3.zero );
		
		if(WaitingRoomMiniPopup.inst != null){
			CustomFunction.ChangeLayer(WaitingRoomMiniPopup.inst.gameObject, !_isRestore);
		}

		// Both objects are put back under this transform only on restore.
		if(_isRestore){
			m_Joystic.transform.parent = transform;
			m_ShortCut.transform.parent = transform;
		}
	}

	public void SetJoystickParent(GameObject obj){
		transform.parent = obj.transform;
	}

	void Update(){
		if(!TouchCtrl.EnableUI){
			return;
		}
		
		if(UIManager.Inst.ClickButton != null){
			return;
		}

		if(m_ShortCut.IsWindowOpened){
			return;
		}

		if(!UICamera.isOverUI && Input.touchCount == 1)
		{
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Began){
				Vector3 pos = ChangePos(Input.touches[0].position);
				m_coroutine = StartCoroutine(CheckTime( pos));
			}
		}
		
		if( (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended) 
			|| Input.touchCount > 1 )
		{
			if(m_isTouch){
				CancelTouch(false);
			}
			else if(m_coroutine != null){
				// With no active joystick, the pending CheckTime is stopped, so a short tap never
				// pops it.
				StopCoroutine(m_coroutine);
			}
		}

		if(m_isTouch && Input.touchCount > 0){
			Vector3 pos = ChangePos(Input.touches[0].position);
			m_Joystic.OnMovePos( pos);
		}
	}

	/// <summary>
	/// Cancels the touch and hides the joystick.
	/// </summary>
	public void CancelTouch(bool ImmediatelyStop = false){
		m_isTouch = false;
		m_Joystic.Stop(ImmediatelyStop);

		m_Joystic.Hide();
	}

	private IEnumerator CheckTime(Vector3 _pos){
		yield return new WaitForSeconds(0.3f);
		m_isTouch = true;
		m_Joystic.OnPop( _pos);
	}

	private Vector3 ChangePos(Vector3 _TouchPos){
		// Viewport coordinates are centred so the screen middle maps to (0, 0), then scaled to the
		// virtual canvas. A touch at the right edge gives x = Ratio_Width / 2.
		Vector3 vPos = m_Cam.ScreenToViewportPoint(_TouchPos) - new Vector3(0.5f, 0.5f);
		return new Vector3(vPos.x*Ratio_Width, vPos.y*Ratio_Height, 0f);
	}
}
