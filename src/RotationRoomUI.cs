/*
 * Runs the waiting-room interface for rotation, meeting and zombie rooms, which start by
 * themselves once full. Awake looks up its child widgets by name, picks the title art from the
 * game mode stored in player prefs and subscribes to the room user events. Each frame, Update
 * switches the download indicator between its looping and finished animations. Once m_startButton
 * is set, Update also presses it: the master does so when six users are all ready, any other user
 * once its own download is complete. The chat and macro buttons create their windows on first use
 * and reuse them afterwards.
 */
using UnityEngine;
using System.Collections;
using System;

public class RotationRoomUI : MonoBehaviour
{
    /// <summary>
    /// Both are assigned from outside; Update does nothing past the download indicator until
    /// m_startButton is set, and SetTeam and the exit button call into m_menuBar.
    /// </summary>
    [HideInInspector] public StartButtonUI m_startButton;
    [HideInInspector] public MenuBar_Waitingroom m_menuBar;

    protected UISprite m_roomTitleSprte;
    protected UISprite m_downloadSprite;
    protected UIButton m_chattingToggleButton;
    protected UIButton m_macroToggleButton;
    protected UIButton m_exitButton;

    protected UILabel m_leftCountLabel;
    protected UILabel m_rightCountLabel;

    protected RoomTimeWatchUI m_timeWatchUI;

    /// <summary>
    /// These latches stop Update from pressing the start button every frame: m_sendStart is set
    /// once and not cleared in this class, while m_sendReady is cleared again whenever this client
    /// is master.
    /// </summary>
    protected bool m_sendReady = false;
    protected bool m_sendStart = false;
    protected bool m_macroWindowOpened = false;
    /// <summary>
    /// True while the looping download animation is running; Update reads it so that each animation
    /// starts only once per change of state.
    /// </summary>
    protected bool m_nowDownloading = false;
    protected bool m_isDownloading = false;
    /// <summary>
    /// Current frame of the looping download animation, from 1 to 8; it is kept between runs, so a
    /// restart continues from the last frame shown.
    /// </summary>
    protected int m_index = 1;

    /// <summary>
    /// The download-indicator animation currently running; both starters stop it first, so only one
    /// of them drives the sprite.
    /// </summary>
    protected Coroutine m_currentCoroutine = null;

    /// <summary>
    /// Counts add events minus remove events since Awake; it is not read from Waitingroom_State.
    /// </summary>
    private int m_userCount = 0;

    protected virtual void Awake()
    {
        // Each lookup needs a child with this exact name; a missing one gives a null Transform,
        // and GetComponent then throws.
        m_roomTitleSprte = transform.Find("RoomTitle").GetComponent<UISprite>();
        m_downloadSprite = transform.Find("Downloading").GetComponent<UISprite>();
        m_chattingToggleButton = transform.Find("Chatting Toggle").GetComponent<UIButton>();
        m_macroToggleButton = transform.Find("Macro Toggle").GetComponent<UIButton>();
        m_exitButton = transform.Find("Exit Button").GetComponent<UIButton>();
        m_timeWatchUI = transform.Find("TimeWatch").GetComponent<RoomTimeWatchUI>();

        if (!PlayerInfo.Inst.InRankingMatchRoom)
        {
            m_timeWatchUI.DisableTimeWatch();
        }

        m_chattingToggleButton.onClick.Add(new EventDelegate(OnChattingToggleButton));
        m_macroToggleButton.onClick.Add(new EventDelegate(OnMacroToggleButton));
        m_exitButton.onClick.Add(new EventDelegate(OnExitButton));

        m_leftCountLabel = transform.Find("LeftCount").GetComponent<UILabel>();
        m_rightCountLabel = transform.Find("RightCount").GetComponent<UILabel>();

        m_downloadSprite.alpha = 0.0f;

        // Meeting titles use a different position from the other modes; a mode not listed keeps
        // the sprite as it was set in the scene.
        switch (PlayerPrefsManager.GetRotationRoomGameMode())
        {
            case GAMEMODE.ROTATION_INDIVIDUAL_BUBBLE:
                m_roomTitleSprte.spriteName = "wait_week_board_mode_solo_bubble";
                m_roomTitleSprte.transform.localPosition = new Vector3(-510, 313, 0);
                break;
            case GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC:
                m_roomTitleSprte.spriteName = "wait_week_board_mode_solo_classic";
                m_roomTitleSprte.transform.localPosition = new Vector3(-510, 313, 0);
                break;
            case GAMEMODE.ROTATION_TEAM_BUBBLE:
                m_roomTitleSprte.spriteName = "wait_week_board_mode_survival_bubble";
                m_roomTitleSprte.transform.localPosition = new Vector3(-510, 313, 0);
                break;
            case GAMEMODE.ROTATION_TEAM_CLASSIC:
                m_roomTitleSprte.spriteName = "wait_week_board_mode_survival_classic";
                m_roomTitleSprte.transform.localPosition = new Vector3(-510, 313, 0);
                break;
            case GAMEMODE.ROTATION_SMTB_BUBBLE:
                m_roomTitleSprte.spriteName = "wait_week_board_mode_smtb_bubble";
                m_roomTitleSprte.transform.localPosition = new Vector3(-510, 313, 0);
                break;
            case GAMEMODE.ROTATION_SMTB_CLASSIC:
                m_roomTitleSprte.spriteName = "wait_week_board_mode_smtb_classic";
                m_roomTitleSprte.transform.localPosition = new Vector3(-510, 313, 0);
                break;
            case GAMEMODE.ROTATION_BOMB_BUBBLE:
                m_roomTitleSprte.spriteName = "wait_week_board_mode_bomb_bubble";
                m_roomTitleSprte.transform.localPosition = new Vector3(-510, 313, 0);
                break;
            case GAMEMODE.ROTATION_BOMB_CLASSIC:
                m_roomTitleSprte.spriteName = "wait_week_board_mode_bomb_classic";
                m_roomTitleSprte.transform.localPosition = new Vector3(-510, 313, 0);
                break;
            case GAMEMODE.MEETING_BUBBLE:
                m_roomTitleSprte.spriteName = "wait_meeting_board_mode_bubble";
                m_roomTitleSprte.transform.localPosition = new Vector3(-538, 312, 0);
                break;
            case GAMEMODE.MEETING_CLASSIC:
                m_roomTitleSprte.spriteName = "wait_meeting_board_mode_classic";
                m_roomTitleSprte.transform.localPosition = new Vector3(-538, 312, 0);
                break;
            case GAMEMODE.ZOMBIE_BUBBLE:
                m_roomTitleSprte.spriteName = "wait_week_board_mode_zombie_bubble";
                m_roomTitleSprte.transform.localPosition = new Vector3(-510, 313, 0);
                break;
            case GAMEMODE.ZOMBIE_CLASSIC:
                m_roomTitleSprte.spriteName = "wait_week_board_mode_zombie_classic";
                m_roomTitleSprte.transform.localPosition = new Vector3(-510, 313, 0);
                break;
        }

        // Resizes the title widget to the native size of the sprite chosen above.
        m_roomTitleSprte.MakePixelPerfect();

        EventHub.Inst.OnAddRotationRoomUser += OnAddUser;
        EventHub.Inst.OnRemoveRotationRoomUser += OnRemoveUser;
    }

    protected virtual void OnDestroy()
    {
        EventHub.Inst.OnAddRotationRoomUser -= OnAddUser;
        EventHub.Inst.OnRemoveRotationRoomUser -= OnRemoveUser;
    }
    
    protected virtual void Update()
    {
        if (Waitingroom_State.Inst != null)
        {
            // This runs before the loading guard, so the indicator follows download state even
            // while a scene loads or before m_startButton is set.
            if (Waitingroom_State.Inst.AllDown && Waitingroom_State.Inst.AllReady && m_nowDownloading)
                DoneAnimation();
            else if (!Waitingroom_State.Inst.AllDown && !m_nowDownloading)
                DownloadingAnimation();

            if (SceneManager.Inst.Loading || m_startButton == null)
                return;

            if (Waitingroom_State.Inst.IsMaster && m_sendStart == false)
            {
                // Clearing the ready latch while master lets this client send ready again if it
                // later stops being master.
                m_sendReady = false;
                // Six matches the slots 0 to 5 that SetTeam maps; a room with fewer users never
                // starts from here.
                if (Waitingroom_State.Inst.UserCount == 6 && Waitingroom_State.Inst.AllReady)
                {
                    m_sendStart = true;
                    m_startButton.OnStartButton();
                }
            }
            else if(!Waitingroom_State.Inst.IsMaster && m_sendReady == false)
            {
                UserInfo info = Waitingroom_State.Inst.GetUserInfo(PlayerInfo.Inst.m_UID);
                if (info != null && info.m_isReady == false && info.m_isDownComplete)
                {
                    m_sendReady = true;
                    // The team is chosen from the slot before readying; for example, slot 4 joins
                    // team B in team and bomb modes but team C in SMTB modes.
                    SetTeam(info);
                    m_startButton.OnStartButton();
                }
            }
        }
    }

    protected void SetTeam(UserInfo userInfo)
    {
        // Modes not listed, and slots outside 0 to 5, select no team.
        switch (Waitingroom_State.Inst.m_SelectMode)
        {
            case GAMEMODE.ROTATION_TEAM_CLASSIC:
            case GAMEMODE.ROTATION_TEAM_BUBBLE:
            case GAMEMODE.ROTATION_BOMB_CLASSIC:
            case GAMEMODE.ROTATION_BOMB_BUBBLE:
                switch (userInfo.m_SlotNum)
                {
                    case 0: m_menuBar.SelectTeamA(); break;
                    case 1: m_menuBar.SelectTeamA(); break;
                    case 2: m_menuBar.SelectTeamA(); break;
                    case 3: m_menuBar.SelectTeamB(); break;
                    case 4: m_menuBar.SelectTeamB(); break;
                    case 5: m_menuBar.SelectTeamB(); break;
                }
                break;
            case GAMEMODE.ROTATION_SMTB_CLASSIC:
            case GAMEMODE.ROTATION_SMTB_BUBBLE:
                switch (userInfo.m_SlotNum)
                {
                    case 0: m_menuBar.SelectTeamA(); break;
                    case 1: m_menuBar.SelectTeamA(); break;
                    case 2: m_menuBar.SelectTeamB(); break;
                    case 3: m_menuBar.SelectTeamB(); break;
                    case 4: m_menuBar.SelectTeamC(); break;
                    case 5: m_menuBar.SelectTeamC(); break;
                }
                break;
        }
    }


    protected virtual void OnAddUser(int gender, uint uid)
    {
        ++m_userCount;
        SetUserCount();
        // A new user restarts the looping indicator; Update switches it to the finished animation
        // once AllDown and AllReady are both true.
        DownloadingAnimation();
    }

    protected virtual void OnRemoveUser(int gender)
    {
        --m_userCount;
        SetUserCount();
    }

    protected virtual void SetUserCount()
    {
        // With three users the label reads "x 3".
        m_rightCountLabel.text = String.Format("x {0}", m_userCount);
    }

    protected void DownloadingAnimation()
    {
        m_nowDownloading = true;
        if(m_currentCoroutine != null)
            StopCoroutine(m_currentCoroutine);
        m_currentCoroutine = StartCoroutine(iDownloadingAnimationSprite());
    }

    protected void DoneAnimation()
    {
        m_nowDownloading = false;
        if(m_currentCoroutine != null)
            StopCoroutine(m_currentCoroutine);
        m_currentCoroutine = StartCoroutine(iDoneAnimationSprite());
    }

    private IEnumerator iDownloadingAnimationSprite()
    {
        m_downloadSprite.alpha = 1.0f;
        while (true)
        {
            // Frame names put a 0 before the index, so indexes 1 to 8 give down01 to down08, each
            // shown for 0.1 seconds.
            m_downloadSprite.spriteName = ("wait_slot_music_down0" + m_index);
            ++m_index;
            if (m_index > 8)
                m_index = 1;
            yield return Yielders.GetSecond(0.1f);
        }
    }

    private IEnumerator iDoneAnimationSprite()
    {
        m_downloadSprite.alpha = 1.0f;

        for(int i=1; i<9; i++)
        {
            m_downloadSprite.spriteName = ("wait_slot_music_end0" + i);
            yield return Yielders.GetSecond(0.1f);
        }

        // After the eight finish frames the sprite holds for two seconds, then fades by 0.05 per
        // step, and alpha is set to exactly 0 once it is at or below 0.1.
        yield return Yielders.GetSecond(2.0f);

        while (m_downloadSprite.alpha > 0.1f)
        {
            m_downloadSprite.alpha -= 0.05f;
            yield return Yielders.GetSecond(0.01f);
        }

        m_downloadSprite.alpha = 0.0f;
    }

    public void OnChattingToggleButton()
    {   
        // The first press creates the window; later presses reopen the existing one.
        if(!UIManager.Inst.Loaded(UITYPE.FULLCHAT_WINDOW))
        {
            StartCoroutine(iCreateFullChatWindow());
            return;
        }

        FullChatWindow window = UIManager.Inst.UIObj(UITYPE.FULLCHAT_WINDOW).GetComponent<FullChatWindow>();
        window.OpenFullChatWindow();
    }

    public void OnMacroToggleButton()
    {
        // Unlike chat, this button toggles: a loaded macro window is closed and the icon set to
        // off.
        if (!UIManager.Inst.Loaded(UITYPE.MACRO_WINDOW))
        {
            StartCoroutine(iCreateMacroWindow());
            return;
        }

        MacroPopup macroPopup = UIManager.Inst.UIObj(UITYPE.MACRO_WINDOW).GetComponent<MacroPopup>();
        macroPopup.CloseMacroPopup();
        m_macroToggleButton.normalSprite = "option_macro_off";
    }

    protected void OnExitButton()
    {
        m_menuBar.ExitButton();
    }

    protected IEnumerator iCreateFullChatWindow()
    {
        // Touch input stays off while the window loads, so no other UI reacts until the window is
        // open.
        TouchCtrl.setTouchUI(false);

        SceneManager.Inst.CreateUI_AddScene(UITYPE.FULLCHAT_WINDOW);
        while (!UIManager.Inst.Loaded(UITYPE.FULLCHAT_WINDOW))
        {
            yield return null;
        }
        FullChatWindow window = UIManager.Inst.UIObj(UITYPE.FULLCHAT_WINDOW).GetComponent<FullChatWindow>();
        window.OpenFullChatWindow();

        TouchCtrl.setTouchUI(true);
    }

    protected IEnumerator iCreateMacroWindow()
    {
        TouchCtrl.setTouchUI(false);

        SceneManager.Inst.CreateUI_AddScene(UITYPE.MACRO_WINDOW);
        while (!UIManager.Inst.Loaded(UITYPE.MACRO_WINDOW))
        {
            yield return null;
        }
        MacroPopup popup = UIManager.Inst.UIObj(UITYPE.MACRO_WINDOW).GetComponent<MacroPopup>();
        popup.OpenMacroPopup();
        m_macroToggleButton.normalSprite = "option_macro_on";
        m_macroWindowOpened = true;

        TouchCtrl.setTouchUI(true);

        // The coroutine then waits for the window to unload, so the icon returns to off however
        // the popup is closed.
        while (UIManager.Inst.Loaded(UITYPE.MACRO_WINDOW))
        {
            yield return null;
        }
        m_macroToggleButton.normalSprite = "option_macro_off";
    }

    protected IEnumerator iKickUser(uint uid)
    {
        // Kicking waits, checking once per frame end, until no scene is loading.
        while (SceneManager.Inst.Loading)
            yield return Yielders.EndOfFrame;

        Waitingroom_State.Inst.KickUser(uid);
    }
}
