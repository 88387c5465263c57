/*
 * Drives the waiting-room info bar. It shows the room's mode and stage icons and the chosen song
 * or random-selection text, and it switches between the plain bar, the VIP bar and the event bar.
 * Room options arrive through the EventHub event subscribed in Awake, and ShowRoomOption forwards
 * them to SetMode, SetStageSprite and the music setters. Stage and mode icons load from asset
 * bundles: a load ID is kept while a load is pending, and LoadedTexture then swaps in the new
 * bundle info and releases the old one. The layout methods share the bIsVIPRoom and isEventRoom
 * flags, which decide what the next layout call and ChangeBar show.
 */
using UnityEngine;
using System.Collections;




public class GameInfoBar : MonoBehaviour
{
	private bool _isVisible = true;
    public GameObject _bar;
    public VIPBar _VIPbar;
    public EventBar _EventBar;
    public GameObject _MusicSelect;
    public GameObject _SwitchButton_vip;
    public GameObject _SwitchButton;
    public GameObject _VIPReward;
    
	public UILabel _singleLabel;
	public UILabel _titleLabel;
	public UISprite _levelSprite;

    public UITexture StageTexture;
    public UITexture ModeTexture;

    public GameObject MusicInfoObject;

	public GameObject QuizMusicControllerObject;
	
    /// <summary>
    /// Bundle info of the stage icon on screen; it is released when replaced in LoadedTexture or in
    /// OnDestroy.
    /// </summary>
    ABInfo m_StageABInfo;
    /// <summary>
    /// Mode bundle info whose load is still pending; LoadedTexture moves it into m_LoadedModeABInfo
    /// once the texture arrives.
    /// </summary>
    ABInfo m_LoadingModeABInfo;
    ABInfo m_LoadedModeABInfo;

    /// <summary>
    /// -1 means no load is pending; otherwise it holds the ID handed to AssetBundleLoader, so the
    /// load can be passed to SetUnload when replaced or destroyed.
    /// </summary>
    int m_StageLoadingID = -1;
    int m_ModeLoadingID = -1;

    /// <summary>
    /// Last mode requested; SetMode compares against it to skip repeated requests.
    /// </summary>
    GAMEMODE m_Mode;

    ModeSetting m_SettingWindow;

	string m_randomText;

    /// <summary>
    /// True after SetVIPWaitingRoom or after SetEventWaitingRoom with a nonzero ID; it decides
    /// whether a later VIP or event setup keeps the VIP bar state.
    /// </summary>
    bool bIsVIPRoom = false;
	/// <summary>
	/// Found lazily with FindObjectOfType the first time a layout method needs it, then cached.
	/// </summary>
	TagetCamera targetCamera;

	bool isEventRoom = false;

	/// <summary>
	/// Subscribes here and unsubscribes in OnDestroy, so the handler is not left on EventHub after
	/// this object is gone.
	/// </summary>
	void Awake()
	{
		m_randomText = TextManager.Inst.GetText (TextEnum.Text_Random);
		EventHub.Inst.OnUpdateGameRoomOption += ShowRoomOption;

			if( Server.Inst.currentServer == ServerType.Quiz )
			{
				ChangeQuizMusicInfo ();
			}
	}



    void Start()
    {
        // Fills the VIP reward panel with defaults: +50% exp, +50% beat, +0pt for the other two.
        SetVIPReward(50, 50, 0, 0);
    }

    int m_NowStageIndex = -1;

    /// <summary>
    /// Looks up children of _VIPReward by name, so children named exp, beat, fam, couple and their
    /// _value twins must exist. Each label gets a bracketed NGUI colour prefix; for example, exp 50
    /// gives "[ffea00] +50%".
    /// </summary>
    public void SetVIPReward(int exp, int beat, int fam, int couple)
    {
        _VIPReward.transform.FindChild("exp").GetComponent<UILabel>().text = string.Format("[80ff00]{0}", TextManager.Inst.GetText(TextEnum.Exp));
        _VIPReward.transform.FindChild("beat").GetComponent<UILabel>().text = string.Format("[ffea00]{0}", TextManager.Inst.GetText(TextEnum.Beat));
        _VIPReward.transform.FindChild("fam").GetComponent<UILabel>().text = string.Format("[4ce1ff]{0}",TextManager.Inst.GetText(TextEnum.Collection_Bonus_4));
        _VIPReward.transform.FindChild("couple").GetComponent<UILabel>().text = string.Format("[ff7fd4]{0}", TextManager.Inst.GetText(TextEnum.Collection_Bonus_3));
        _VIPReward.transform.FindChild("exp_value").GetComponent<UILabel>().text = string.Format("[ffea00] +{0}%", exp);
        _VIPReward.transform.FindChild("beat_value").GetComponent<UILabel>().text = string.Format("[ffea00]+{0}%", beat);
        _VIPReward.transform.FindChild("fam_value").GetComponent<UILabel>().text = string.Format("[ffea00] + {0}pt", fam);
        _VIPReward.transform.FindChild("couple_value").GetComponent<UILabel>().text = string.Format("[ffea00] + {0}pt", couple);
    }

    /// <summary>
    /// Releases the stage and mode bundles still held, then passes any pending load IDs to
    /// SetUnload.
    /// </summary>
    void OnDestroy()
    {
        EventHub.Inst.OnUpdateGameRoomOption -= ShowRoomOption;
        if (m_StageABInfo != null)
        { AssetBundleLoader.Inst.UnloadAsset(m_StageABInfo); m_StageABInfo = null; }

        if (m_LoadedModeABInfo != null)
        { AssetBundleLoader.Inst.UnloadAsset(m_LoadedModeABInfo); m_LoadedModeABInfo = null; }

        if (m_ModeLoadingID != -1)
        { AssetBundleLoader.Inst.SetUnload(m_ModeLoadingID); }

        if (m_StageLoadingID != -1)
        { AssetBundleLoader.Inst.SetUnload(m_StageLoadingID); }
    }

    /// <summary>
    /// Shows the room's options as the server last told them: mode, stage, and the song (or the random sections).
    /// </summary>
    void ShowRoomOption()
    {
        Waitingroom_State room = Waitingroom_State.Inst;
        if (room == null || room.m_RoomOption == null)
            return;
        SetMode(room.m_SelectMode);
        SetStageSprite(room.m_SelectStage);
        // The quiz server's bar has the quiz music controller in place of the song.
        if (Server.Inst.currentServer == ServerType.Quiz)
            return;
        // The random flag wins even when a song is set, and a null song also falls back to the
        // random sections.
        MusicInfo music = room.m_isRandomMusic ? null : room.m_SelectMusic;
        if (music == null)
            SetMusicRandom(room.m_RandomBPMSection, room.m_RandomLevelSection);
        else
            SetMusicInfo(music.Singer, music.Title, music.Level);
    }

    public void SetModeSetting(ModeSetting _setting)
    {
        m_SettingWindow = _setting;
    }

    /// <summary>
    /// Plain bar and song selection shown, every VIP and event piece hidden, both flags cleared,
    /// and the VIP slot camera turned off.
    /// </summary>
    public void SetNormalWaitingRoom()
    {
        _VIPReward.SetActive(false);
        _bar.SetActive(true);
        _VIPbar.gameObject.SetActive(false);
        _VIPbar.UpdateUI();
        _SwitchButton.SetActive(false);
        _SwitchButton_vip.SetActive(false);
        _MusicSelect.SetActive(true);
        _EventBar.gameObject.SetActive(false);
        bIsVIPRoom = false;
        isEventRoom = false;

		if (targetCamera == null)
			targetCamera = GameObject.FindObjectOfType<TagetCamera> ();
		if (targetCamera != null)
			targetCamera.SetVIPSlotCamera (false);
    }
    /// <summary>
    /// Coming from a normal or event room shows the plain bar and turns the VIP slot camera off;
    /// staying in a VIP room keeps whichever bar ChangeBar left open and only refreshes the VIP bar
    /// if it is showing.
    /// </summary>
    public void SetVIPWaitingRoom()
    {
        _VIPReward.SetActive(true);
        if (bIsVIPRoom == false || isEventRoom == true)
        {
            _bar.SetActive(true);
            _VIPbar.gameObject.SetActive(false);

			if (targetCamera == null)
				targetCamera = GameObject.FindObjectOfType<TagetCamera> ();
			if (targetCamera != null)
				targetCamera.SetVIPSlotCamera (false);
        }
        else
        {
            if (_VIPbar.gameObject.activeSelf == true)
            {
                _VIPbar.UpdateUI();
            }

        }
        _SwitchButton.SetActive(false);
        // The VIP switch button is shown so ChangeBar can bring up the VIP bar.
        _SwitchButton_vip.SetActive(true);
        _MusicSelect.SetActive(false);
        _EventBar.gameObject.SetActive(false);
        bIsVIPRoom = true;
        isEventRoom = false;
    }

    /// <summary>
    /// An ID of 0 is set up as a non-VIP event room; a nonzero ID also gets the reward panel and
    /// VIP switch and sets bIsVIPRoom.
    /// </summary>
    public void SetEventWaitingRoom(uint waitingRoomID)
    {
        if (waitingRoomID == 0)
        {
            _VIPReward.SetActive(false);
            _VIPbar.gameObject.SetActive(false);

			_VIPbar.UpdateUI();
            _SwitchButton.SetActive(false);
            _SwitchButton_vip.SetActive(false);
            _MusicSelect.SetActive(false);
            bIsVIPRoom = false;

			if (targetCamera == null)
				targetCamera = GameObject.FindObjectOfType<TagetCamera> ();
			if (targetCamera != null)
				targetCamera.SetVIPSlotCamera (false);
        }
        else
        {
            _VIPReward.SetActive(true);
            if (bIsVIPRoom == false)
            {
                _VIPbar.gameObject.SetActive(false);

				if (targetCamera == null)
					targetCamera = GameObject.FindObjectOfType<TagetCamera> ();
				if (targetCamera != null)
					targetCamera.SetVIPSlotCamera (false);
            }
            else
            {
                if (_VIPbar.gameObject.activeSelf == true)
                {
                    _VIPbar.UpdateUI();
                }
            }
            _SwitchButton.SetActive(false);
            _SwitchButton_vip.SetActive(true);
            _MusicSelect.SetActive(false);
            bIsVIPRoom = true;
        }
        // In both cases the plain bar gives way to the event bar. The block below only runs when a
        // VIP room had its VIP bar open; it refreshes and hides that bar so the event bar takes
        // its place.
        _bar.SetActive(false);
		if (_VIPbar.gameObject.activeSelf == true) {
			_VIPbar.UpdateUI ();
			_VIPbar.gameObject.SetActive (false);
			_SwitchButton.SetActive (false);
			_SwitchButton_vip.SetActive (true);
		}
        _EventBar.gameObject.SetActive(true);
        isEventRoom = true;
        
    }

    /// <summary>
    /// In an event room, it toggles between the event bar and the VIP bar; otherwise it toggles
    /// between the plain bar and the VIP bar. _SwitchButton shows while the VIP bar is open and
    /// _SwitchButton_vip while it is closed. Song selection is shown only when WaitingRoomBGItemID
    /// is 0.
    /// </summary>
    public void ChangeBar()
    {
        if (isEventRoom == true)
        {
            if (_EventBar.gameObject.activeSelf == true)
            {
                _EventBar.gameObject.SetActive(false);
                _VIPbar.gameObject.SetActive(true);
                _SwitchButton.SetActive(true);
                _SwitchButton_vip.SetActive(false);
                if (Singleton<WaitingRoomState>.Inst.WaitingRoomBGItemID != 0)
                {
                    _MusicSelect.SetActive(false);
                }
                else
                {
                    _MusicSelect.SetActive(true);
                }
            }
            else
            {
                _EventBar.gameObject.SetActive(true);
                _VIPbar.gameObject.SetActive(false);
                _SwitchButton.SetActive(false);
                _SwitchButton_vip.SetActive(true);
                if (Singleton<WaitingRoomState>.Inst.WaitingRoomBGItemID != 0)
                {
                    _MusicSelect.SetActive(false);
                }
                else
                {
                    _MusicSelect.SetActive(true);
                }
            }
        }
        else
        {
            if (_bar.activeSelf == true)
            {
                _bar.SetActive(false);
                _VIPbar.gameObject.SetActive(true);
                _SwitchButton.SetActive(true);
                _SwitchButton_vip.SetActive(false);
                if (Singleton<WaitingRoomState>.Inst.WaitingRoomBGItemID != 0)
                {
                    _MusicSelect.SetActive(false);
                }
                else
                {
                    _MusicSelect.SetActive(true);
                }
            }
            else
            {
                _bar.SetActive(true);
                _VIPbar.gameObject.SetActive(false);
                _SwitchButton.SetActive(false);
                _SwitchButton_vip.SetActive(true);
                if (Singleton<WaitingRoomState>.Inst.WaitingRoomBGItemID != 0)
                {
                    _MusicSelect.SetActive(false);
                }
                else
                {
                    _MusicSelect.SetActive(true);
                }
            }
        }
    }

    #region Music
    /// <summary>
    /// Requires SetModeSetting to have been called first; the same holds for the stage and mode
    /// windows.
    /// </summary>
    public void ShowMusicWindow()
    {
        m_SettingWindow.Popup(TAPTYPE.Music);
    }

    /// <summary>
    /// The level is appended to "wait_option_star0": level 3 gives "wait_option_star03". Level 10
    /// is special-cased to "wait_option_star10". MakePixelPerfect resizes the sprite to the new
    /// image.
    /// </summary>
    public void SetMusicInfo(string singer, string title, int level)
    {
        _singleLabel.text = singer;
        _titleLabel.text = title;
        string t_LevelSprite = "wait_option_star0";
        if (level == 10)
        {
            t_LevelSprite = "wait_option_star10";
        }
        else
        {
            t_LevelSprite = t_LevelSprite + level;
        }
        _levelSprite.spriteName = t_LevelSprite;

        _levelSprite.MakePixelPerfect();
    }

	/// <summary>
	/// The level sprite is hidden through alpha rather than deactivated; the song info is swapped
	/// for the quiz music controller.
	/// </summary>
	public void ChangeQuizMusicInfo()
	{
		_levelSprite.alpha = 0f;
		MusicInfoObject.SetActive (false);
		QuizMusicControllerObject.SetActive (true);
	}

    /// <summary>
    /// The singer label always shows the random text, and the title shows the BPM range. A BPM
    /// value not listed below leaves the title unchanged.
    /// </summary>
    public void SetMusicRandom(MusicBPMSection _bpm, LevelSection _level)
    {
        _singleLabel.text = m_randomText;

        switch (_bpm)
        {
            case MusicBPMSection.RANDOM:
                _titleLabel.text = m_randomText;
                break;
            case MusicBPMSection.BPM60_90:
                _titleLabel.text = "BPM 60~90";
                break;
            case MusicBPMSection.BPM90_110:
                _titleLabel.text = "BPM 90~110";
                break;
            case MusicBPMSection.BPM110_130:
                _titleLabel.text = "BPM 110~130";
                break;
            case MusicBPMSection.BPM130_150:
                _titleLabel.text = "BPM 130~150";
                break;
            case MusicBPMSection.BPM150_170:
                _titleLabel.text = "BPM 150~170";
                break;
            case MusicBPMSection.BPM170_200:
                _titleLabel.text = "BPM 170~200";
                break;
            case MusicBPMSection.BPM200_:
                _titleLabel.text = "BPM 200~";
                break;
        }

        string t_LevelSprite = "wait_option_star0";
        // Single levels build the name from the enum's integer value, with Level10 special-cased;
        // ranges and RANDOM use fixed sprite names.
        switch (_level)
        {
            case LevelSection.RANDOM:
                _levelSprite.spriteName = "wait_option_star00";
                break;
            case LevelSection.Level1:
            case LevelSection.Level2:
            case LevelSection.Level3:
            case LevelSection.Level4:
            case LevelSection.Level5:
            case LevelSection.Level6:
            case LevelSection.Level7:
            case LevelSection.Level8:
            case LevelSection.Level9:
            case LevelSection.Level10:
                t_LevelSprite = "wait_option_star0";
                if (_level == LevelSection.Level10)
                {
                    t_LevelSprite = "wait_option_star10";
                }
                else
                {
                    t_LevelSprite = t_LevelSprite + (int)_level;
                }
				_levelSprite.spriteName = t_LevelSprite;
                break;
            case LevelSection.Level3_4:
                _levelSprite.spriteName = "wait_option_star34";
                break;
            case LevelSection.Level5_6:
                _levelSprite.spriteName = "wait_option_star56";
                break;
            case LevelSection.Level7_8:
                _levelSprite.spriteName = "wait_option_star78";
                break;
            case LevelSection.Level9_10:
                _levelSprite.spriteName = "wait_option_star910";
                break;
        }

        _levelSprite.MakePixelPerfect();
    }
    #endregion

    #region Stage
    public void ShowStageWindow()
    {
        m_SettingWindow.Popup(TAPTYPE.Stage);
    }

    /// <summary>
    /// Skips a repeat of the stage already requested. Otherwise it releases any pending stage load
    /// and starts a new one tagged "stage", under the loader's current ID.
    /// </summary>
    public void SetStageSprite(int stage)
    {
        if (m_NowStageIndex == stage)
            return;

        m_NowStageIndex = stage;

        if (m_StageLoadingID != -1)
        { 
            AssetBundleLoader.Inst.SetUnload(m_StageLoadingID);
            m_StageLoadingID = -1;
        }

        m_StageLoadingID = AssetBundleLoader.Inst.ID;

        AssetBundleLoader.Inst.LoadTexture(StageLoader.Inst.SmallIconABInfo(stage), "stage", m_StageLoadingID, LoadedTexture);
    }

    /// <summary>
    /// Dispatches on the tag given to LoadTexture; textures with any other tag are ignored.
    /// </summary>
    void LoadedTexture(Texture _texure, string _str, int _id)
    {
        if (_str == "stage")
        {
            StageTexture.mainTexture = _texure;

            if (m_StageABInfo != null)
            { AssetBundleLoader.Inst.UnloadAsset(m_StageABInfo); m_StageABInfo = null; }
            // The info is recomputed from m_NowStageIndex, the latest stage requested, rather than
            // stored when the load started.
            m_StageABInfo = StageLoader.Inst.SmallIconABInfo(m_NowStageIndex);

            m_StageLoadingID = -1;
        }
        else if (_str == "mode")
        {
            ModeTexture.mainTexture = _texure;

            if (m_LoadedModeABInfo != null)
            { AssetBundleLoader.Inst.UnloadAsset(m_LoadedModeABInfo); }

            // The pending mode info becomes the loaded one only now that its texture is on screen.
            m_LoadedModeABInfo = m_LoadingModeABInfo;
            m_LoadingModeABInfo = null;

            m_ModeLoadingID = -1;
        }
    }
    #endregion

    #region Mode
    public void ShowModeWindow()
    {
        m_SettingWindow.Popup(TAPTYPE.Mode);
    }

    /// <summary>
    /// m_Mode is updated before the table lookup. If the table has no entry, the pending load is
    /// already cancelled, the old icon stays, and repeating the same mode returns early.
    /// </summary>
    public void SetMode(GAMEMODE _mode)
    {
        if (m_Mode == _mode)
            return;

        m_Mode = _mode;

        if (m_ModeLoadingID != -1)
        { 
            AssetBundleLoader.Inst.SetUnload(m_ModeLoadingID);
            m_ModeLoadingID = -1;
        }

        MODEINFO t_info = TableManager.Inst.GetModeInfo(_mode);

        if (t_info == null)
            return;

        m_ModeLoadingID = AssetBundleLoader.Inst.ID;

        m_LoadingModeABInfo = t_info.Icon_Small;
        AssetBundleLoader.Inst.LoadTexture(m_LoadingModeABInfo, "mode", m_ModeLoadingID, LoadedTexture);
    }
    #endregion


    public void OnPlayList()
    {
        StartCoroutine(Co_PlayList());
    }

    /// <summary>
    /// Shows the loading indicator, requests the playlist UI, and checks at the end of each frame
    /// until UIManager reports it. Then it ends loading without waiting; if the UI never appears,
    /// the loop keeps running.
    /// </summary>
    IEnumerator Co_PlayList()
    {
        NetLoading.Inst.StartLoading();
        SceneManager.Inst.CreateUI_AddScene(UITYPE.PLAYLIST_UI);
		while (UIManager.Inst.UIObj (UITYPE.PLAYLIST_UI) == null) {
			yield return Yielders.EndOfFrame;
		}
		NetLoading.Inst.EndLoadingImmediately (false);
    }

}
