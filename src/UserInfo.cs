/*
 * Holds one user's room and appearance data. NickName picks a meeting or rotation-room name based
 * on the local PlayerInfo's current room, while the setter and OriginalNickName always use the
 * base name. The appearance properties read and write an owned FigureChar.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserInfo {
	public int m_SlotNum;
	public bool m_isReady;
	public ENTER_TYPE m_EnterType;
	public bool m_isLeft;
	public bool m_isMaster;
	public uint m_UID;
	public bool m_isDone;
	public TEAM m_Team;
	public bool m_isConnected = true;
	public bool m_isDownComplete = true;

	public GENDER Gender;

	public int Level = 1;

	/// <summary>
	/// 1 is the balloon style for which SpeechBalloonType loads no bundles.
	/// </summary>
	public int SpeechBalloonID = 1;

	public uint FamUID;
	public string FamName;

	public int LadderGrade;

	public bool TitlePinned;
	public int TitleID1;
	public int TitleID2;
	public int TitleID3;

	/// <summary>
	/// The meeting room name takes precedence when both room flags are set.
	/// </summary>
	public string NickName {
		get {
			if(PlayerInfo.Inst.InMeetingRoom) {
				return MeetingNickName;
			}
			else if(PlayerInfo.Inst.InRotationRoom) {
				return RotationRoomNickName;
			}
			else {
				return m_nickName;
			}
		}
		set {
			m_nickName = value;
		}
	}

	public string OriginalNickName {
		get {
			return m_nickName;
		}
	}

	public string m_DualRideName {
		get {
			if(m_FigureChar == null) {
				return string.Empty;
			}else {
				return m_FigureChar.GetDualRideName();
			}
		}
	}

	public FIGURE Figure {
		get {
			return m_FigureChar.m_Figure;
		}
		set {
			m_FigureChar.m_Figure = value;
		}
	}

	public int Set {
		get {
			return m_FigureChar.m_Set;
		}
		set {
			m_FigureChar.m_Set = value;
		}
	}

	public int Face {
		get {
			return m_FigureChar.m_Face;
		}
		set {
			m_FigureChar.m_Face = value;
		}
	}

	public int Hair {
		get {
			return m_FigureChar.m_Hair;
		}
		set {
			m_FigureChar.m_Hair = value;
		}
	}

	public int Pants {
		get {
			return m_FigureChar.m_Pants;
		}
		set {
			m_FigureChar.m_Pants = value;
		}
	}

	public int Shoes {
		get {
			return m_FigureChar.m_Shoes;
		}
		set {
			m_FigureChar.m_Shoes = value;
		}
	}

	public int Tunic {
		get {
			return m_FigureChar.m_Tunic;
		}
		set {
			m_FigureChar.m_Tunic = value;
		}
	}
	
	/// <summary>
	/// Write-only; each value is passed to the figure's AddAcc setter instead of replacing the
	/// list.
	/// </summary>
	public int AccesoryID {
		set {
			m_FigureChar.AddAcc = value;
		}
	}
	/// <summary>
	/// The getter returns the figure's list itself, so edits made through it change the figure.
	/// </summary>
	public List<int> m_Acc {
		get {
			return m_FigureChar.m_AccList;
		}
		set {
			m_FigureChar.m_AccList = value;
		}
	}

	/// <summary>
	/// Returns the same figure instance that every appearance property above reads and writes.
	/// </summary>
	public FigureChar GetFigureChar () {
		return m_FigureChar;
	}

	private FigureChar m_FigureChar = new FigureChar();
	private string m_nickName = "테스트";

	public bool IsPlayer {
		get {
			// True when this UID equals the local player's UID from PlayerInfo.
			if(m_UID == PlayerInfo.Inst.m_UID) {
				return true;
			}
			return false;
		}
	}

	public int IQ = 1;

	public string MeetingNickName = string.Empty;
	public string RotationRoomNickName = string.Empty;

	public int m_positionNumber = -1;
	private MeetingGenderType m_MeetingSlotType = MeetingGenderType.None;

	public int MeetingGender;
	public int EventBalloonID;

	public bool m_partnerIsAdult;

	public int SelectedTitle;

	public bool m_isObserver;
}
