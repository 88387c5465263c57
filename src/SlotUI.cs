/*
 * Drives a row of PlayerSlot children found at Awake. Callers address a slot by its index in that
 * child array to fill, empty, mark or focus it. One shared community panel is moved over one slot
 * at a time. A reduce event from EventHub shifts that panel and switches the child camera's
 * culling mask, and OnDestroy removes the handler.
 */
using UnityEngine;

public class SlotUI : MonoBehaviour {
	private PlayerSlot[] m_PlyerSlots;
	private UIWidget m_Community;
	private Transform m_Focus;
	private Camera m_Cam;

	private int m_ActiveCommunitySlot;

	void Awake(){
		m_PlyerSlots = GetComponentsInChildren<PlayerSlot>();
		m_Community = transform.FindChild("CommunityPanel").GetComponent<UIWidget>();
		EventHub.Inst.OnReduceSlot += ReduceSlot;
		// The community panel starts hidden until PopCommunityPanel makes it visible.
		m_Community.alpha = 0f;

		m_Focus = transform.FindChild("SlotFocus");

		m_Cam = GetComponentInChildren<Camera>();
	}
	void OnDestroy(){
		EventHub.Inst.OnReduceSlot -= ReduceSlot;
	}
	private void ReduceSlot(bool _isReduce){
		// When reduced, the panel is raised to y 50 and culling mask 0 makes the camera render no
		// layers; otherwise the panel sits at y 0 and mask 1 renders only layer 0.
		if(_isReduce){
			m_Community.transform.localPosition = new Vector3(m_Community.transform.localPosition.x,  50f);
			m_Cam.cullingMask = 0;
		}
		else{
			m_Community.transform.localPosition = new Vector3(m_Community.transform.localPosition.x, 0);
			m_Cam.cullingMask = 1;
		}
	}
	public void SetSlot(int _slotID, UserInfo _info){
		// An index at or beyond the slot count is ignored, and the setters below use the same
		// guard.
		if( _slotID < m_PlyerSlots.Length ){
			m_PlyerSlots[_slotID].SetData( _info );
		}
	}
	public void EmptySlot(int _slotID){
		if( _slotID < m_PlyerSlots.Length ){
			m_PlyerSlots[_slotID].SlotEmpty();
		}
	}
	public void SetMaster(int _slotID){
		if( _slotID < m_PlyerSlots.Length ){
			m_PlyerSlots[_slotID].SetMaster();
		}
	}
	public void SetReady(int _slotID, bool _isReady){
		if( _slotID < m_PlyerSlots.Length ){
			if(_isReady){
				m_PlyerSlots[_slotID].SetReadyOn();
			}
			else{
				m_PlyerSlots[_slotID].SetReadyOff();
			}
		}
	}
	public void SetPlayer(int _slotID){
		if( _slotID < m_PlyerSlots.Length ){
			// Only the chosen slot's x is used, so the focus marker always sits at y 0.
			m_Focus.localPosition = new Vector3(m_PlyerSlots[_slotID].transform.localPosition.x, 0f, 0f);
		}
	}
	public void PopCommunityPanel(int _slotID){

		// The index is kept so that CloseCommunutyPanel clears the active flag on the same slot
		// that was opened.
		m_ActiveCommunitySlot = _slotID;

		m_Community.alpha = 1f;
		m_Community.transform.localPosition = new Vector3(m_PlyerSlots[_slotID].transform.localPosition.x, m_Community.transform.localPosition.y, 0f);

		m_PlyerSlots[m_ActiveCommunitySlot].CommunityActive( true );
	}
	public void CloseCommunutyPanel(){

		m_Community.alpha = 0f;

		m_PlyerSlots[m_ActiveCommunitySlot].CommunityActive( false );
	}




}
