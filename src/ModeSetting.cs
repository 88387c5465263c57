using UnityEngine;

/// <summary>
/// The waiting room's game setting window, with a tab each for the song, the mode, the stage and
/// the waiting room decoration (premium), and the room's title and password. Opening it copies the room's current options into the
/// Temp selections; the tabs change those; confirming sends them as the room's new options, and
/// closing drops them. It registers itself with the waiting room's info bar, whose buttons open it.
/// </summary>
public class ModeSetting : MonoBehaviour
{
	/// <summary> Content of the window, shown while it is open. </summary>
	public GameObject m_Window;
	public GameObject m_MusicTap;
	public GameObject m_ModeTap;
	public GameObject m_StageTap;
	public GameObject m_PremiumTap;
	/// <summary> The room's title and password, filled with the room's own on opening. </summary>
	public UIInput m_RoomNameInput;
	public UIInput m_PasswordInput;

	public bool m_isOpen;

	public GAMEMODE TempSelectMode { get; set; }
	public int m_TempSelectStage;
	public bool m_TempIsRandomStage;
	public int m_TempSelectMusic;
	public bool m_TempIsRandomMusic = true;
	public uint m_TempSelectPremium;
	public LevelSection m_TempLevelSection = LevelSection.RANDOM;
	public MusicBPMSection m_TempBPMSection = MusicBPMSection.RANDOM;

	void Awake()
	{
		SetWindow(false);
	}

	void Start()
	{
		GameInfoBar bar = FindObjectOfType<GameInfoBar>();
		if (bar != null)
			bar.SetModeSetting(this);
	}

	/// <summary>
	/// Opens the window on a tab, starting from the room's current options.
	/// </summary>
	public void Popup(TAPTYPE _tap)
	{
		Waitingroom_State room = Waitingroom_State.Inst;
		TempSelectMode = room.m_SelectMode;
		if (room.m_RoomOption != null)
		{
			m_TempSelectStage = room.m_RoomOption.m_Stage;
			m_TempIsRandomStage = room.m_RoomOption.m_isRandomStage;
			m_TempSelectMusic = room.m_RoomOption.m_MusicID;
			m_TempIsRandomMusic = room.m_RoomOption.m_isRandomMusic;
			m_TempSelectPremium = room.m_RoomOption.m_WRType;
			m_TempLevelSection = room.m_RoomOption.m_LevelSection;
			m_TempBPMSection = room.m_RoomOption.m_MusicBPMSection;
		}

		m_RoomNameInput.value = Server.Inst.m_RoomName;
		m_PasswordInput.value = Server.Inst.m_RoomPassword;
		m_isOpen = true;
		SetWindow(true);
		TapButton(_tap);
	}

	/// <summary>
	/// Shows the tab's page and hides the others.
	/// </summary>
	public void TapButton(TAPTYPE _tap)
	{
		SetActive(m_MusicTap, _tap == TAPTYPE.Music);
		SetActive(m_ModeTap, _tap == TAPTYPE.Mode);
		SetActive(m_StageTap, _tap == TAPTYPE.Stage);
		SetActive(m_PremiumTap, _tap == TAPTYPE.Premium);
	}

	/// <summary>
	/// Stage 0 stands for a random stage.
	/// </summary>
	public void SelectStage(int _id)
	{
		m_TempSelectStage = _id;
		m_TempIsRandomStage = _id == 0;
	}

	/// <summary>
	/// A song of the music tab (of the room's mode); 0 stands for a random song.
	/// </summary>
	public void SelectMusic(int _id)
	{
		m_TempSelectMusic = _id;
		m_TempIsRandomMusic = _id == 0;
	}

	public void SelectWaitingRoom(uint _id)
	{
		m_TempSelectPremium = _id;
	}

	/// <summary>
	/// Sends the chosen options with this mode as the room's new options and closes the window.
	/// The chosen song stays when the mode keeps its kind (classic or bubble); otherwise the song is
	/// left to be drawn from the chosen level and BPM sections.
	/// </summary>
	public void ChangeRoomInfo(GAMEMODE _mode)
	{
		Waitingroom_State room = Waitingroom_State.Inst;
		GameRoomOption option = room.m_RoomOption;

		int music = 0;
		bool isRandomMusic = true;
		if (option != null && CustomFunction.GetModeType(option.m_Mode) == CustomFunction.GetModeType(_mode))
		{
			music = m_TempSelectMusic;
			isRandomMusic = m_TempIsRandomMusic;
		}

		room.ChangeRoomOption(_mode, m_TempSelectStage, m_TempIsRandomStage, music, isRandomMusic,
			m_TempLevelSection, m_TempBPMSection, m_TempSelectPremium);

		Close();
	}

	/// <summary>
	/// The typed title and password become the room's; an empty password opens the room to all.
	/// </summary>
	public void ChangeRoomName()
	{
		Waitingroom_State.Inst.ChangeRoomOption(m_RoomNameInput.value, m_PasswordInput.value);
		Close();
	}

	/// <summary>
	/// The confirm button: the chosen mode and options become the room's.
	/// </summary>
	public void OnConfirm()
	{
		ChangeRoomInfo(TempSelectMode);
	}

	/// <summary>
	/// Closes the window; choices not confirmed are dropped.
	/// </summary>
	public void Close()
	{
		m_isOpen = false;
		SetWindow(false);
	}

	private void SetWindow(bool _isOpen)
	{
		if (m_Window != null)
			NGUITools.SetActive(m_Window, _isOpen);
	}

	private static void SetActive(GameObject _go, bool _active)
	{
		if (_go != null)
			NGUITools.SetActive(_go, _active);
	}
}
