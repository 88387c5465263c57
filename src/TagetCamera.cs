/*
 * Moves the main camera along x to follow this object, clamped to the horizontal extent of the
 * Walking Zone collider. In VIP slot mode a joystick pans the camera within the same limits
 * instead. LateUpdate eases in a horizontal offset while a half popup is open and eases it back to
 * zero when the popup closes, then runs the update for the current zoom type. SmoothMovingCamera
 * switches to damped following and RoughMovingCamera to instant following, disabling and
 * re-enabling touch UI respectively.
 */
using UnityEngine;

public class TagetCamera : MonoBehaviour {

	private Camera m_Cam;
	private Transform m_CamTR;
	private Transform m_TR;
	public float Gap = -2f;
	private ZOOMTYPE m_NowType;
	private float vipCameraSpeed = 3f;

	private bool m_isOpen;

	private float m_Gap;

	private float Max_X;
	private float Min_X;

	private bool m_smoothMoving;

	private float tempVecX = 3f;
	void Start () {

		Transform tr = GameObject.FindWithTag("Walking Zone").transform;
		BoxCollider coll = tr.GetComponent<BoxCollider>();
		Vector3 size = coll.size;
		// The limits are the collider's world x extent: position 0, center 1 and size 10 give
		// Max_X 6 and Min_X -4.
		Max_X = tr.position.x + size.x / 2 + coll.center.x;
		Min_X = tr.position.x - size.x / 2 + coll.center.x;

		m_NowType = ZOOMTYPE.NORMAL;
		m_CamTR = GameObject.Find("Main Camera").transform;
		m_Cam = m_CamTR.Find("WaitingRoom_Camera").GetComponent<Camera>();

		m_TR = transform;

		if( m_Cam != null ){
			m_CamTR.localPosition = new Vector3( m_TR.position.x, m_CamTR.position.y, m_CamTR.position.z );
			m_Cam.fieldOfView = 20f;
		}

		EventHub.Inst.OnOpenHalfPopup += OpenHalfPopup;
	}
	void OnDestroy(){
		// Touch UI is turned back on if the object is destroyed during a smooth move, since
		// SmoothMovingCamera turned it off.
		if(m_smoothMoving){
			TouchCtrl.setTouchUI(true);
		}

		EventHub.Inst.OnOpenHalfPopup -= OpenHalfPopup;
	}
	private void OpenHalfPopup(bool _isOpen){
		m_isOpen = _isOpen;
	}

	void LateUpdate () {

		// At the field of view 20 set in Start this value is -2, so Gap = -2.2 - 0.218 = -2.418
		// and half_distance is about -0.25, which pulls the limits inward.
		float fieldOfView = 18.0f - m_Cam.fieldOfView;
		Gap = -2.2f + (0.109090923f*fieldOfView);
		if(m_isOpen){
			Gap += -0.1667f*m_TR.localPosition.z;
		}
		
		// With a negative Gap, the offset moves toward Gap over about 0.3 seconds while the popup
		// is open and back toward 0 when it closes, clamped so it never passes either end.
		if( m_isOpen && m_Gap != Gap ){
			m_Gap += Gap*Time.deltaTime/0.3f;
			if(m_Gap < Gap){
				m_Gap = Gap;
			}
		}
		else if( !m_isOpen && m_Gap != 0 ){
			m_Gap -= Gap*Time.deltaTime/0.3f;
			if(m_Gap > 0){
				m_Gap = 0;
			}
		}

		// CameraType.
		switch(m_NowType){
		case ZOOMTYPE.NORMAL:
			Update_NormalCamera();
			break;
		case ZOOMTYPE.VIPSLOT:
			Update_VIPSlotCamera();
			break;
		}

	}

	public void SetCameraPosition(Vector3 v)
	{
		v.y = 0f;
		v.z = 0f;
		m_CamTR.position = v;
	}
	
	private void Update_VIPSlotCamera(){

		Vector3 stickPos = Vector3.zero;
		if(Joystick.inst != null){
			stickPos = Joystick.inst.StickPos;
		}
		if(UIRestore.inst != null && stickPos == Vector3.zero){
			stickPos = UIRestore.inst.GetStickPos();
		}
		
		stickPos.z = 0f;

		// The camera pans by the stick vector per second. Joystick is read first, and UIRestore's
		// stick is used when that reads zero.
		m_CamTR.position = m_CamTR.position + stickPos*Time.deltaTime;
		Vector3 camTargetPos = m_CamTR.position;
		
		float fieldOfView = 18.0f - m_Cam.fieldOfView;
		float half_distance = 0.1272727273f*fieldOfView;

		if(camTargetPos.x > Max_X+half_distance){
			camTargetPos.x = Max_X+half_distance;
		}

		if(camTargetPos.x < Min_X-half_distance){
			camTargetPos.x = Min_X-half_distance;
		}

		m_CamTR.position = camTargetPos;
	}
	private void Update_NormalCamera(){
		
		float fieldOfView = 18.0f - m_Cam.fieldOfView;
		
		float half_distance = 0.1272727273f*fieldOfView;
		
		Vector3 vChar = m_TR.position;
		
		float target_char_x = vChar.x + m_Gap;
		
		if(target_char_x != m_CamTR.position.x){
			
			Vector3 targetPos = new Vector3(target_char_x, m_CamTR.position.y, m_CamTR.position.z);
			
			if(m_smoothMoving){
				// Velocity restarts at zero every frame, so each step is a fresh SmoothDamp toward
				// the target. Within 0.01 of the target, the camera returns to instant following.
				Vector3 velo = Vector3.zero;
				m_CamTR.position = Vector3.SmoothDamp(m_CamTR.position, targetPos, ref velo, 0.2f);
				if(Mathf.Abs(target_char_x-m_CamTR.position.x) < 0.01f){
					RoughMovingCamera();
				}
			}
			else{
				m_CamTR.position = targetPos;
			}
		}
		
		
		//카메라 이동 제한.. (최우측, 최좌측)
		if(Max_X + half_distance < m_CamTR.position.x){
			
			m_CamTR.position = new Vector3(Max_X + half_distance, m_CamTR.position.y, m_CamTR.position.z);
			
			if(m_smoothMoving){
				RoughMovingCamera();
			}
		}
		else if(Min_X - half_distance > m_CamTR.position.x){
			
			// Past the left limit with no offset, the camera slides from tempVecX toward the limit
			// at 8.5 units per second and snaps to it once the next step would pass it. With an
			// offset, tempVecX is reset to the character's x.
			if(m_Gap ==0){
				
				if(Min_X-half_distance < tempVecX + 8.5f*Time.deltaTime){
					m_CamTR.position = new Vector3(Min_X-half_distance, m_CamTR.position.y, m_CamTR.position.z);
				}
				else{
					tempVecX += 8.5f*Time.deltaTime;
					
					m_CamTR.position = new Vector3(tempVecX, m_CamTR.position.y, m_CamTR.position.z);
				}
			}
			else{
				
				tempVecX = m_TR.position.x;
			}
			
			if(m_smoothMoving){
				RoughMovingCamera();
			}
		}
	}
	
	public void SetVIPSlotCamera(bool bActive)
	{
		if (bActive == false)
		{
			m_NowType = ZOOMTYPE.NORMAL;
		}
		else
		{
			m_NowType = ZOOMTYPE.VIPSLOT;
		}

	}

	public void SetDefaultVIPCamera()
	{
		m_CamTR.position = Vector3.zero;
	}

	public void SmoothMovingCamera(){
		
		m_smoothMoving = true;
		
		TouchCtrl.setTouchUI(false);
	}
	public void RoughMovingCamera(){
		
		m_smoothMoving = false;
		
		TouchCtrl.setTouchUI(true);
	}
}
