/*
 * Lays out the PlayerSlot_Side children as a vertical column. It reacts to team, team-mode,
 * slot-change and network-strength events from EventHub, and to direct calls from the room. When
 * membership or a team assignment changes, Reposition rebuilds the column, grouping slots by team
 * in team matches and keeping child order otherwise. Team mode is read from Waitingroom_State on
 * every access rather than stored. Kick and lock requests go straight to PlayerInfo.
 */
using UnityEngine;

public class SlotUI_Side : MonoBehaviour {
	private PlayerSlot_Side[] m_PlyerSlots;

	private bool m_isTeamMatch{ get { return Waitingroom_State.Inst.IsTeamMode; } }

	void Awake(){
		m_PlyerSlots = GetComponentsInChildren<PlayerSlot_Side>();
		EventHub.Inst.OnChangeTeam += ChangeTeam;
		EventHub.Inst.OnSelectTeamMode += SelectTeamMode;
		EventHub.Inst.OnChangeSlot += ChangeSlot;
		EventHub.Inst.OnRoomNotifyNetStrength += RecNetStrength;
	}
	void Start(){
		for(int i=0;i<m_PlyerSlots.Length;i++){
			// Each slot is given its index in the child array, which is the same index that every
			// slot-ID parameter here uses.
			m_PlyerSlots[i].SetSlotNumber(i);
		}
	}
	void OnDestroy(){
		EventHub.Inst.OnChangeTeam -= ChangeTeam;
		EventHub.Inst.OnSelectTeamMode -= SelectTeamMode;
		EventHub.Inst.OnChangeSlot -= ChangeSlot;
		EventHub.Inst.OnRoomNotifyNetStrength -= RecNetStrength;
	}
	public void SetSlotState(SlotState[] slotState){

		// A state array of a different length is ignored entirely. Only Close entries lock a slot,
		// and nothing here unlocks one.
		if( slotState.Length != m_PlyerSlots.Length ){
			return;
		}

		for(int i=0;i<m_PlyerSlots.Length;i++){
			if(slotState[i] == SlotState.Close){
				m_PlyerSlots[i].Lock(true);
			}
		}
	}
	public void SetSlot(int _slotID, UserInfo _info){
		if( _slotID < m_PlyerSlots.Length ){
			m_PlyerSlots[_slotID].SetData( _info );
		}

		Reposition();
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
	public void SetMaster(int _slotID){
		if( _slotID < m_PlyerSlots.Length ){
			m_PlyerSlots[_slotID].SetMaster();
		}
	}
	
	public void EmptySlot(int _slotID){
		if( _slotID < m_PlyerSlots.Length ){
			m_PlyerSlots[_slotID].SlotEmpty();
		}

		// Outside team matches the column follows index order, so emptying a slot needs no
		// re-layout there. SetSlot, by contrast, always repositions.
		if( m_isTeamMatch ){
			Reposition();
		}
	}

	public void KickUser(int slotNumber)
	{
		PlayerInfo.Inst.KickUser( slotNumber );
	}

	public void SlotLock(bool onLock,int slotNumber){
		PlayerInfo.Inst.SlotLock( onLock, slotNumber );
	}

	private void SelectTeamMode(GAMEMODE_TEAM teamMode){
		// team mode setting
		for(int i=0;i<m_PlyerSlots.Length;i++){
			m_PlyerSlots[i].SetTeamMode( teamMode );
		}

		//위치 다시잡기
		Reposition();
	}
	private void ChangeTeam(TEAM _team, int _slotID){

		m_PlyerSlots[_slotID].SetTeam(_team);
		Reposition();
	}
	private void ChangeSlot(int type, int slot, ENTER_TYPE _enterType){
			// Only player entries change a slot here; other enter types are ignored.
			if( _enterType == ENTER_TYPE.PLAYER ){
				m_PlyerSlots[slot].ChangeSlot(type);
				Reposition();
			}
	}
	private void RecNetStrength(int slotNumber, int strength){
		if( slotNumber < m_PlyerSlots.Length ){
			m_PlyerSlots[slotNumber].SetNetStrength(strength);
		}
	}
	private void Reposition(){

		// Stacking starts at (-520, 246) and each placed slot moves the next one down by 69. For
		// example, two Team A slots and one Team B slot land at y 246, 177 and 108.
		Vector3 vPos = new Vector3(-520f, 246f);

		// Teams are placed in the order A, B, C, then unassigned, and within each team the child
		// order is kept.
		if( m_isTeamMatch ){
			for(int i=0;i<m_PlyerSlots.Length;i++){
				if(m_PlyerSlots[i].Team == TEAM.TEAM_A){
					m_PlyerSlots[i].SetPos(vPos);
					vPos.y -= 69f;
				}
			}
			for(int i=0;i<m_PlyerSlots.Length;i++){
				if(m_PlyerSlots[i].Team == TEAM.TEAM_B){
					m_PlyerSlots[i].SetPos(vPos);
					vPos.y -= 69f;
				}
			}
			for(int i=0;i<m_PlyerSlots.Length;i++){
				if(m_PlyerSlots[i].Team == TEAM.TEAM_C){
					m_PlyerSlots[i].SetPos(vPos);
					vPos.y -= 69f;
				}
			}
			for(int i=0;i<m_PlyerSlots.Length;i++){
				if(m_PlyerSlots[i].Team == TEAM.TEAM_NONE){
					m_PlyerSlots[i].SetPos(vPos);
					vPos.y -= 69f;
				}
			}
		}
		else{
			for(int i=0;i<m_PlyerSlots.Length;i++){
				m_PlyerSlots[i].SetPos(vPos);
				vPos.y -= 69f;
			}
		}
	}

	public bool IsThereUseableSlot()
	{
		for(int i=0;i<m_PlyerSlots.Length;i++)
		{
			if (m_PlyerSlots[i].IsUseableSlot)
				return true;
		}

		return false;
	}
}
