using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Creates, finds and closes every window and popup by UITYPE. A window is built from its prefab
/// "UI/" + type name, parented under "UI Root" (independent UIs stay at the scene root), named after
/// its type and given the script the callers expect of it. Also drives the loading screen
/// (LoadingProcess) and the common message, OK, yes/no, notice and exit popups.
/// </summary>
public class UIManager : MonoBehaviour
{
    #region /* COMPONENTS */
    private static UIManager m_instance;
    public static UIManager Inst
    {
        get { return m_instance; }
    }
    #endregion

    /// <summary> Kinds of OK popup (the second argument of Popup_OK). </summary>
    public enum _PopupType
    {
        Normal = 0,
        Commit = 1,
        /// <summary> Disconnection notice: survives AllPopupClose and confirms with the commit button. </summary>
        Network_DisconntPopup = 4,
    }

    #region /* MEMBER VARIABLES */
    /// <summary> True from the start of a match until it ends (IngameStarter, NetComponent_IngameEnd). </summary>
    public static bool IngamePlaying = false;

    public MenuState m_State = MenuState.NONE;
    /// <summary> Button being pressed now; touches on the world are ignored while set. </summary>
    [HideInInspector]
    public GameObject ClickButton;
    public ChallengePopupType ChallengePopupType = ChallengePopupType.Retry;
    public TextEnum ChallengePopupText;

    private const string UI_PATH = "UI/";
    private const string LOADING_PATH = "Prefab/Loading_UI";
    private const string RANKING_ROOM_LOADING_PATH = "Prefab/RankingMatchRoomLoading";
    private const string EXIT_PATH = "Prefab/ExitPopup";
    private const string INFO_TEXTURE_PATH = "Prefab/WaitingRoomInfoTexture";

    private Dictionary<UITYPE, GameObject> m_UI = new Dictionary<UITYPE, GameObject>();
    /// <summary> Types opened through PopupUI (closed by AllPopupClose). </summary>
    private List<UITYPE> m_Popup = new List<UITYPE>();
    /// <summary> Types built ahead by PreLoad and kept hidden until asked for. </summary>
    private List<UITYPE> m_Prearranged = new List<UITYPE>();
    private bool m_StickyOk;

    private Transform m_UIRoot;
    private LoadingProcess m_Loading;
    /// <summary> The ranking room's loading view (its group ranking, grade and today's plays), on the loading screen while a ranking room loads. </summary>
    private GameObject m_RankingRoomLoading;
    private GameObject m_ExitPopup;
    private GameObject m_InfoTexture;
    private EmotionUI m_Emotion;
    private bool m_MailNotifyOn;
    private bool m_FullSizeMenu;
    private bool m_HalfSizeMenu;
    private bool m_Subscribed;

    /// <summary>
    /// Script each window carries, by class name (looked up when the window is built, so the
    /// manager does not depend on every window's class); the prefab's own copy is used when it has
    /// one.
    /// </summary>
    private static readonly Dictionary<UITYPE, string> s_Script = new Dictionary<UITYPE, string>
    {
        { UITYPE.POPUP_MESSAGE, "PopupMessage" },
        { UITYPE.POPUP_OK, "OkPopup" },
        { UITYPE.POPUP_YESORNO, "YesOrNoPopup" },
        { UITYPE.NOTICE, "NoticePopup" },
        { UITYPE.ITEM_NOTICE_POPUP, "ItemNoticePopup" },
        { UITYPE.POPUP_LEVELUP, "LevelUp_Popup" },
        { UITYPE.POPUP_USERTOOLTIP, "UserTooltipPopup" },
        { UITYPE.POPUP_ITEMSELECT, "PopupItemSelect" },
        { UITYPE.POPUP_PASSWORD, "Popup_Password" },
        { UITYPE.POPUP_CHPTCHA, "Popup_Captcha" },
        { UITYPE.POPUP_ADDFRIEND, "AddFirendPopup" },
        { UITYPE.POPUP_ADDBLOCK, "AddBlockPopup" },
        { UITYPE.FRIEND_WINDOW, "FriendWindow" },
        { UITYPE.FAM_WINDOW, "FamWindow" },
        { UITYPE.POPUP_INVITE, "InvitePopup" },
        { UITYPE.POPUP_NUMBERJOIN, "NumberJoinPopup" },
        { UITYPE.POPUP_DAILY_CHALLENGE_RETRY, "Popup_DailyChallengeRetry" },
        { UITYPE.BREAKUP_POPUP, "BreakupPopup" },
        { UITYPE.SHOUT_POPUP, "ShoutPopup" },
        { UITYPE.BOAST_POPUP, "BoastPopup" },
        { UITYPE.MEDIA_POPUP, "MediaManager" },
        { UITYPE.MAIL_SYSTEM, "MailSystem" },
        { UITYPE.MAIL_POPUP, "MailPopup" },
        { UITYPE.COUPLE_MAIL_POPUP, "CoupleMailPopup" },
        { UITYPE.MAIL_ALERT, "MailAlert" },
        { UITYPE.CHARACTERINFO, "CharacterInfo_UI" },
        { UITYPE.CHARACTER_WINDOW, "CharacterWindowUI" },
        { UITYPE.CHARACTER_WINDOW_LOADING, "CharacterWindowLoading" },
        { UITYPE.FULLCHAT_WINDOW, "FullChatWindow" },
        { UITYPE.CHAT_WINDOW, "ChatWindow" },
        { UITYPE.CHATTING_SHOP, "Chat_Shop" },
        { UITYPE.MENU_BAR_LOBBY, "MenuBar_Lobby" },
        { UITYPE.MENU_BAR_WAITINGROOM, "MenuBar_Waitingroom" },
        { UITYPE.MENUBAR_SHOP, "MenuBar_Shop" },
        { UITYPE.SERVER_LIST, "ServerListUI" },
        { UITYPE.CREATE_CHARACTER, "CreateCharacterUI" },
        { UITYPE.ROOM_LIST, "RoomListUI" },
        { UITYPE.LOBBY_TAG, "LobbyTag" },
        { UITYPE.ATTENDANCE_REWORD, "AttendanceRewardUI" },
        { UITYPE.PING, "PingRendering" },
        { UITYPE.SHOP, "ShopUI" },
        { UITYPE.SHOP_TAG, "ShopTag" },
        { UITYPE.SHOP_CAMERA, "ShopCamera" },
        { UITYPE.CART, "CartUI" },
        { UITYPE.BUYINGOPTION, "BuyingOption" },
        { UITYPE.BUYINGOPTION_COMMON, "BuyingOptionCommon" },
        { UITYPE.INVENTORY, "InventoryUI" },
        { UITYPE.ITEM_WINDOW, "ItemWindow" },
        { UITYPE.COORDINATION, "CoordinationUI" },
        { UITYPE.COUPLE_UI, "CoupleUI" },
        { UITYPE.COMMUNITY_BOARD, "CommunityBoard" },
        { UITYPE.EVENTUI, "EventUI" },
        { UITYPE.EMOTION, "EmotionUI" },
        { UITYPE.MACRO_WINDOW, "MacroPopup" },
        { UITYPE.SHOUT_WINDOW, "ShoutWindow" },
        { UITYPE.CHARGE_CASH, "ChargeCashUI" },
        { UITYPE.ACCOUNT_UI, "AccountChanger" },
        { UITYPE.BLUEPRINT_POPUP, "Blueprint" },
        { UITYPE.BLUEPRINT_MANAGER, "BlueprintManager" },
        { UITYPE.RANDOMBOX, "RandomBoxUI" },
        { UITYPE.PACKAGEBOX, "PackageBoxUI" },
        { UITYPE.TRADE_BUY_WINDOW, "TradeBuyWindow" },
        { UITYPE.TRADE_SELL_WINDOW, "TradeSellWindow" },
        { UITYPE.STAFF_ROLL, "StaffRoll" },
        { UITYPE.STAFF_ROLL2, "StaffRoll2" },
        { UITYPE.ROOM_PUNCHING_GUEST, "RoomPunchingGuest" },
        { UITYPE.ROOM_PUNCHING_HOST, "RoomPunchingHost" },
        { UITYPE.OPTION_SLECET_POPUP, "OptionSelectWindow" },
        { UITYPE.PLAYLIST_UI, "PlayListWindow" },
        { UITYPE.START_BUTTON, "StartButtonUI" },
        { UITYPE.MODE_SETTING, "ModeSetting" },
        { UITYPE.JOYSTICK, "Joystick" },
        { UITYPE.POPUP_QUICKJOIN, "QuickJoinPopup" },
        { UITYPE.SLOT_SIDE, "SlotUI_Side" },
        { UITYPE.ROTATION_ROOM_UI, "RotationRoomUI" },
        { UITYPE.TUTORIAL_UI, "TutorialManager" },
        { UITYPE.RANKING_MATCH_POPUP, "RankingMatchPopup" },
        { UITYPE.RANKING_MATCH_MODE, "RankingMatch_ModeSelect" },
        { UITYPE.RANKING_MATCH_RESULT, "RankingMatchResult" },
        { UITYPE.RANKING_UI, "RankingUI" },
        { UITYPE.DAILY_CHALLENGE_RESULT, "DailyChallengeResult" },
        { UITYPE.GAMERESULT, "GameResult" },
        { UITYPE.INGAME_SHORTCUT, "Ingame_Shortcut" },
        { UITYPE.SHORTCHAT_WINDOW, "ShortChat" },
        { UITYPE.CLASSIC_MUSICINFO, "MusicInfo_Classic" },
        { UITYPE.CLASSIC_SCORE, "ScoreManager_Classic" },
        { UITYPE.CLASSIC_JUDGEEFFECT, "JudgeRnd_Classic" },
        { UITYPE.CLASSIC_KEYNOTEBAR, "KeynoteBar_Classic" },
        { UITYPE.SPOTLIGHT, "SpotlightManager" },
        { UITYPE.SPOTLIGHT_TS, "SpotlightManager_TS" },
        { UITYPE.MISSION_JUDGE_EFFECT_TS, "JudgeEffectManager" },
        { UITYPE.SOLO_RANK, "SoloRank" },
        { UITYPE.MEETING_SCORE, "ScoreManager_Meeting" },
        { UITYPE.MEETING_UI, "MeetingMode_UI" },
        { UITYPE.TITLEMATCH_WINDOW, "Ingame_TitleModeManager" },
        { UITYPE.SMTB_UI, "SMTB_UI" },
        { UITYPE.BOMB_UI, "BombManager" },
        { UITYPE.BOMB_INTRO, "BombIntro" },
        { UITYPE.ZOMBIE_INGAME_UI, "ZombieIngameUI" },
        { UITYPE.IQTOWER_UI, "IQTowerUI" },
        { UITYPE.INGAMEQUIZ_UI, "IngameQuizUI" },
        { UITYPE.INGAMEQUIZSURVIVAL_UI, "QuizSurvival_UI" },
        { UITYPE.SET_VISIBLE_KEYNOTEBUTTON, "HideKeynoteButton" },
    };
    #endregion

    #region /* PROPERTIES */
    public Transform UIRoot
    {
        get
        {
            if (m_UIRoot == null)
            {
                GameObject root = GameObject.Find("UI Root");
                if (root != null)
                    m_UIRoot = root.transform;
            }
            return m_UIRoot;
        }
    }
    /// <summary> The loading screen, null until the first Loading(true). </summary>
    public LoadingProcess LoadingProgress
    {
        get { return m_Loading; }
    }
    /// <summary> True while the loading screen is shown. </summary>
    public bool UILoading
    {
        get { return m_Loading != null && m_Loading.gameObject.activeSelf; }
    }
    public bool MailNotifyOn
    {
        get { return m_MailNotifyOn; }
        set
        {
            m_MailNotifyOn = value;
            if (MailAlert.Inst != null)
                MailAlert.Inst.ShowAlert();
        }
    }
    /// <summary> A full-screen slide menu (character info, observer list ...) is open. </summary>
    public bool FullSizeMenu
    {
        get { return m_FullSizeMenu; }
    }
    /// <summary> A half-screen slide popup is open. </summary>
    public bool HalfSizeMenu
    {
        get { return m_HalfSizeMenu; }
    }
    /// <summary> A popup opened through PopupUI is still open. </summary>
    public bool IsPopupOpen
    {
        get
        {
            for (int i = 0; i < m_Popup.Count; i++)
            {
                if (Loaded(m_Popup[i]) && m_UI[m_Popup[i]].activeSelf)
                    return true;
            }
            return m_ExitPopup != null;
        }
    }
    /// <summary> The emotion window or a waiting-room picture is open over the screen. </summary>
    public bool OtherUI
    {
        get
        {
            return (m_Emotion != null && m_Emotion.m_isOpen) || m_InfoTexture != null;
        }
    }
    #endregion

    #region /* UNITY */
    void Awake()
    {
        m_instance = this;
        DontDestroyOnLoad(gameObject);
        // The messenger, the rankings and the mail live as long as the UI and answer the server from login on.
        if (GetComponent<MSNManager>() == null)
            gameObject.AddComponent<MSNManager>();
        if (GetComponent<RankingManager>() == null)
            gameObject.AddComponent<RankingManager>();
        if (GetComponent<MailManager>() == null)
            gameObject.AddComponent<MailManager>();
    }
    void Start()
    {
        Subscribe();
    }
    void OnDestroy()
    {
        if (EventHub.Inst != null && m_Subscribed)
        {
            EventHub.Inst.OnFullSlideMenu -= OnFullSlideMenu;
            EventHub.Inst.OnOpenHalfPopup -= OnOpenHalfPopup;
        }
        if (m_instance == this)
            m_instance = null;
    }
    #endregion

    #region /* WINDOWS */
    /// <summary> Builds the window (or shows it again when it exists) under UI Root. </summary>
    public void CreateUI(UITYPE _type)
    {
        Open(_type, true);
    }
    /// <summary> Builds the window as a popup: it is closed by AllPopupClose and counts for IsPopupOpen. </summary>
    public void PopupUI(UITYPE _type)
    {
        GameObject obj = Open(_type, true);
        if (!m_Popup.Contains(_type))
            m_Popup.Add(_type);
        CustomFunction.ChangeTopLayer(obj);
    }
    /// <summary>
    /// Builds a UI that lives outside UI Root (spotlights, win spots, intros). With _addScene the
    /// current scene removes it when it ends. Each call builds it anew: one an earlier game left
    /// is removed first, as its scripts were set up for that game (a spotlight holds its players).
    /// </summary>
    public void CreateIndependentUI(UITYPE _type, bool _addScene = false)
    {
        Remove(_type);
        Open(_type, false);
        if (_addScene && SceneManager.Inst != null)
            SceneManager.Inst.LoadedUI_AddScene(_type);
    }
    /// <summary> Builds the window ahead of time and keeps it hidden until CreateUI or PopupUI asks for it. </summary>
    public void PreLoad(UITYPE _type)
    {
        if (Loaded(_type))
            return;
        GameObject obj = Open(_type, true);
        obj.SetActive(false);
        m_Prearranged.Add(_type);
    }
    /// <summary> Destroys every window built by PreLoad that was never shown. </summary>
    public void RemovePrearrangedUI()
    {
        for (int i = 0; i < m_Prearranged.Count; i++)
        {
            Remove(m_Prearranged[i]);
        }
        m_Prearranged.Clear();
    }
    public void Remove(UITYPE _type)
    {
        GameObject obj;
        if (m_UI.TryGetValue(_type, out obj))
        {
            m_UI.Remove(_type);
            if (obj != null)
                Destroy(obj);
        }
        m_Popup.Remove(_type);
        m_Prearranged.Remove(_type);
        if (_type == UITYPE.EMOTION)
            m_Emotion = null;
    }
    /// <summary> Closes a popup: it is destroyed, so the next PopupUI builds it fresh. </summary>
    public void PopupClose(UITYPE _type)
    {
        if (_type == UITYPE.POPUP_OK)
            m_StickyOk = false;
        Remove(_type);
    }
    /// <summary> Closes every popup opened through PopupUI or the Popup_ calls, except a disconnection notice. </summary>
    public void AllPopupClose()
    {
        UITYPE[] popups = m_Popup.ToArray();
        for (int i = 0; i < popups.Length; i++)
        {
            if (popups[i] == UITYPE.POPUP_OK && m_StickyOk)
                continue;
            if (popups[i] == UITYPE.POPUP_YESORNO)
                EventHub.YesOrNoPopupClosed();
            Remove(popups[i]);
        }
        CloseOtherUI();
    }
    public bool Loaded(UITYPE _type)
    {
        GameObject obj;
        return m_UI.TryGetValue(_type, out obj) && obj != null;
    }
    /// <summary> The window's object; built on the spot when it does not exist yet. </summary>
    public GameObject UIObj(UITYPE _type)
    {
        if (!Loaded(_type))
            Open(_type, true);
        return m_UI[_type];
    }
    /// <summary> Same as UIObj, and logs when the window had to be built. </summary>
    public GameObject UIObj_Debug(UITYPE _type)
    {
        if (!Loaded(_type))
            DEBUG.Log("UIManager : " + _type + " is not loaded");
        return UIObj(_type);
    }

    private GameObject Open(UITYPE _type, bool _underRoot)
    {
        Subscribe();
        GameObject obj;
        if (m_UI.TryGetValue(_type, out obj) && obj != null)
        {
            m_Prearranged.Remove(_type);
            if (!obj.activeSelf)
                obj.SetActive(true);
            return obj;
        }

        GameObject prefab = Resources.Load<GameObject>(UI_PATH + _type.ToString());
        obj = prefab != null ? Instantiate(prefab) : new GameObject();
        obj.name = _type.ToString();
        if (_underRoot && UIRoot != null)
        {
            Transform trf = obj.transform;
            trf.parent = UIRoot;
            trf.localScale = Vector3.one;
            trf.localPosition = Vector3.zero;
        }
        m_UI[_type] = obj;

        string scriptName;
        if (s_Script.TryGetValue(_type, out scriptName))
        {
            Type script = Type.GetType(scriptName);
            if (script == null)
                DEBUG.Log("UIManager : no script " + scriptName + " for " + _type);
            else if (obj.GetComponentInChildren(script) == null)
                obj.AddComponent(script);
        }
        if (_type == UITYPE.EMOTION)
            m_Emotion = obj.GetComponent<EmotionUI>();
        return obj;
    }
    #endregion

    #region /* LOADING SCREEN */
    /// <summary> Shows or hides the loading screen; it is built on first use. </summary>
    public void Loading(bool _isShow)
    {
        if (_isShow)
        {
            if (m_Loading == null)
            {
                GameObject prefab = Resources.Load<GameObject>(LOADING_PATH);
                GameObject obj = prefab != null ? Instantiate(prefab) : new GameObject();
                obj.name = "Loading_UI";
                if (UIRoot != null)
                {
                    obj.transform.parent = UIRoot;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;
                }
                m_Loading = obj.GetComponent<LoadingProcess>();
                if (m_Loading == null)
                    m_Loading = obj.AddComponent<LoadingProcess>();
            }
            m_Loading.gameObject.SetActive(true);
            CustomFunction.ChangeTopLayer(m_Loading.gameObject);
            TouchCtrl.setTouchUI(false);
        }
        else if (m_Loading != null)
        {
            if (m_RankingRoomLoading != null)
                Destroy(m_RankingRoomLoading);
            m_Loading.gameObject.SetActive(false);
            TouchCtrl.setTouchUI(true);
        }
    }
    /// <summary> Shows the loading screen over the current picture, keeping its background. </summary>
    public void LoadingWall()
    {
        bool wasShown = UILoading;
        Loading(true);
        if (!wasShown)
            m_Loading.IsWall = true;
    }
    /// <summary> Sets the loading tips of the mode about to be played. </summary>
    public void SetLoadingBg(BGType _type)
    {
        if (m_Loading == null)
            return;
        eLoadingSceneType scene;
        if (!Enum.TryParse(_type.ToString(), out scene))
            scene = eLoadingSceneType.None;
        if (_type == BGType.RankingMatch_Room)
        {
            scene = eLoadingSceneType.RankingRoom;
            m_RankingRoomLoading = Instantiate(Resources.Load<GameObject>(RANKING_ROOM_LOADING_PATH));
            m_RankingRoomLoading.name = "RankingMatchRoomLoading";
            m_RankingRoomLoading.transform.parent = m_Loading.transform;
            m_RankingRoomLoading.transform.localScale = Vector3.one;
            m_RankingRoomLoading.transform.localPosition = Vector3.zero;
        }
        m_Loading.InitScene(scene);
        m_Loading.ResetScene();
    }
    public void SetProgressCount(int _count)
    {
        if (m_Loading != null)
            m_Loading.InitProgress(_count);
    }
    public int GetProgressCount()
    {
        return m_Loading != null ? m_Loading.GetProgressCount() : 0;
    }
    public void IncreaseProgress()
    {
        IncreaseProgress(1, string.Empty);
    }
    /// <summary> One loading step done; _log names the step in the debug log. </summary>
    public void IncreaseProgress(string _log)
    {
        IncreaseProgress(1, _log);
    }
    public void IncreaseProgress(int _count, string _log)
    {
        if (!string.IsNullOrEmpty(_log))
            DEBUG.Log(_log);
        if (m_Loading != null)
            m_Loading.IncreaseProgress(_count);
    }
    #endregion

    #region /* POPUPS */
    public void Popup_Message(string _text)
    {
        PopupUI(UITYPE.POPUP_MESSAGE);
        UIObj(UITYPE.POPUP_MESSAGE).GetComponent<PopupMessage>().SetText(_text);
    }
    /// <summary> Text of the table, filled with _args as string.Format does. </summary>
    public void Popup_Message(TextEnum _text, params object[] _args)
    {
        Popup_Message(Format(_text, _args));
    }

    public void Popup_OK(TextEnum _text, Action _okAction)
    {
        Popup_OK(TextManager.Inst.GetText(_text), 0, 150, _okAction);
    }
    public void Popup_OK(TextEnum _text, int _type = 0, int _depth = 150, Action _okAction = null)
    {
        Popup_OK(TextManager.Inst.GetText(_text), _type, _depth, _okAction);
    }
    /// <summary>
    /// OK popup drawn at panel depth _depth; a disconnection notice (_PopupType.Network_DisconntPopup)
    /// stays open through AllPopupClose. _okAction runs once when OK is pressed.
    /// </summary>
    public void Popup_OK(string _text, int _type = 0, int _depth = 150, Action _okAction = null)
    {
        PopupUI(UITYPE.POPUP_OK);
        GameObject obj = UIObj(UITYPE.POPUP_OK);
        UIPanel panel = obj.GetComponent<UIPanel>();
        if (panel != null)
            panel.depth = _depth;
        OkPopup popup = obj.GetComponent<OkPopup>();
        popup.SetText(_text);
        popup.OkAction = _okAction;
        if (_type == (int)_PopupType.Commit || _type == (int)_PopupType.Network_DisconntPopup)
            popup.SetCommitButton();
        m_StickyOk = _type == (int)_PopupType.Network_DisconntPopup;
    }

    public void Popup_YesOrNo(TextEnum _text, Action<bool> _result = null, YesNoPopup_ButtonType _button = YesNoPopup_ButtonType.Normal)
    {
        Popup_YesOrNo(TextManager.Inst.GetText(_text), _result, _button);
    }
    /// <summary> Text of the table with _arg filled in (a price, a count, a name). </summary>
    public void Popup_YesOrNo(TextEnum _text, object _arg, Action<bool> _result = null, YesNoPopup_ButtonType _button = YesNoPopup_ButtonType.Normal)
    {
        Popup_YesOrNo(Format(_text, new object[] { _arg }), _result, _button);
    }
    /// <summary>
    /// Yes/no popup: the answer goes to _result and to EventHub.YesOrNoSquence.
    /// </summary>
    public void Popup_YesOrNo(string _text, Action<bool> _result = null, YesNoPopup_ButtonType _button = YesNoPopup_ButtonType.Normal)
    {
        PopupUI(UITYPE.POPUP_YESORNO);
        UIObj(UITYPE.POPUP_YESORNO).GetComponent<YesOrNoPopup>().Set(_text, _result, _button);
    }

    /// <summary> Scrolling notice at the top of the screen; notices queue one after another. </summary>
    public void Notice(string _text, NoticeType _type)
    {
        PopupUI(UITYPE.NOTICE);
        UIObj(UITYPE.NOTICE).GetComponent<NoticePopup>().SetText(_text, _type);
    }
    public void Notice(TextEnum _text, NoticeType _type, params object[] _args)
    {
        Notice(Format(_text, _args), _type);
    }
    /// <summary> Short notice of an item got or a record made; shown for three seconds. </summary>
    public void ItemNotice(string _text)
    {
        CreateUI(UITYPE.ITEM_NOTICE_POPUP);
        UIObj(UITYPE.ITEM_NOTICE_POPUP).GetComponent<ItemNoticePopup>().SetText(_text);
    }

    /// <summary> Asks whether to quit the game. </summary>
    public void Popup_Exit()
    {
        if (m_ExitPopup != null)
            return;
        GameObject prefab = Resources.Load<GameObject>(EXIT_PATH);
        m_ExitPopup = prefab != null ? Instantiate(prefab) : new GameObject();
        m_ExitPopup.name = "ExitPopup";
        if (UIRoot != null)
        {
            m_ExitPopup.transform.parent = UIRoot;
            m_ExitPopup.transform.localScale = Vector3.one;
            m_ExitPopup.transform.localPosition = Vector3.zero;
        }
        if (m_ExitPopup.GetComponent<ExitPopup>() == null)
            m_ExitPopup.AddComponent<ExitPopup>();
    }
    public void Close_Exit()
    {
        if (m_ExitPopup != null)
        {
            Destroy(m_ExitPopup);
            m_ExitPopup = null;
        }
    }

    /// <summary> Opens the emotion window aimed at the given user. </summary>
    public EmotionUI OpenEmotionWindow(string _name, uint _uid)
    {
        CreateUI(UITYPE.EMOTION);
        m_Emotion = UIObj(UITYPE.EMOTION).GetComponent<EmotionUI>();
        m_Emotion.Open(_name, _uid);
        return m_Emotion;
    }

    /// <summary> Shows the picture of a waiting room item (_itemID) beside the slot that asked; a tap closes it. </summary>
    public void Popup_WaitingRoomInfoTexture(Texture _tex, Transform _slot, int _itemID)
    {
        CloseInfoTexture();
        GameObject prefab = Resources.Load<GameObject>(INFO_TEXTURE_PATH);
        m_InfoTexture = prefab != null ? Instantiate(prefab) : new GameObject();
        m_InfoTexture.name = "WaitingRoomInfoTexture_" + _itemID;
        if (UIRoot != null)
        {
            m_InfoTexture.transform.parent = UIRoot;
            m_InfoTexture.transform.localScale = Vector3.one;
        }
        if (_slot != null)
            m_InfoTexture.transform.position = _slot.position;
        UITexture tex = m_InfoTexture.GetComponent<UITexture>();
        if (tex == null)
            tex = m_InfoTexture.AddComponent<UITexture>();
        tex.mainTexture = _tex;
        CustomFunction.ChangeTopLayer(m_InfoTexture);
        UIButton button = m_InfoTexture.GetComponent<UIButton>();
        if (button == null)
            button = m_InfoTexture.AddComponent<UIButton>();
        button.onClick.Add(new EventDelegate(CloseInfoTexture));
    }
    private void CloseInfoTexture()
    {
        if (m_InfoTexture != null)
        {
            Destroy(m_InfoTexture);
            m_InfoTexture = null;
        }
    }
    /// <summary> Closes the emotion window and the waiting-room picture. </summary>
    public void CloseOtherUI()
    {
        if (m_Emotion != null && m_Emotion.m_isOpen)
            m_Emotion.Close();
        CloseInfoTexture();
    }
    #endregion

    #region /* SLIDE MENUS */
    /// <summary> Closes the open slide menu (character info, observers, couple, events, full chat, free board, fam). </summary>
    public void CloseSlideMenu()
    {
        switch (m_State)
        {
            case MenuState.CHACRATER_INFO:
                if (CharacterInfo_UI.Inst != null)
                    CharacterInfo_UI.Inst.Close();
                break;
            case MenuState.OBSERVERUI:
                {
                    ObserverUI ui = FindObjectOfType<ObserverUI>();
                    if (ui != null)
                        ui.Close();
                }
                break;
            case MenuState.COUPLE_UI:
                if (Loaded(UITYPE.COUPLE_UI))
                    m_UI[UITYPE.COUPLE_UI].GetComponent<CoupleUI>().Close();
                break;
            case MenuState.EVENT_UI:
                if (EventUI.Inst != null)
                    EventUI.Inst.Close();
                break;
            case MenuState.FULLSCREEN_CHAT:
                if (Loaded(UITYPE.FULLCHAT_WINDOW))
                    m_UI[UITYPE.FULLCHAT_WINDOW].GetComponent<FullChatWindow>().Close();
                break;
            case MenuState.FREEBOARD:
                if (Loaded(UITYPE.COMMUNITY_BOARD))
                    m_UI[UITYPE.COMMUNITY_BOARD].GetComponent<CommunityBoard>().Close();
                break;
            case MenuState.FAM:
                EventHub.FullSlideMenu(false);
                break;
        }
        m_State = MenuState.NONE;
        m_FullSizeMenu = false;
        m_HalfSizeMenu = false;
    }
    /// <summary> Closes the slide menu without waiting for its tweens (scene change). </summary>
    public void CloseSlideMenu_Immediately()
    {
        CloseSlideMenu();
        CloseOtherUI();
    }
    private void Subscribe()
    {
        if (m_Subscribed || EventHub.Inst == null)
            return;
        EventHub.Inst.OnFullSlideMenu += OnFullSlideMenu;
        EventHub.Inst.OnOpenHalfPopup += OnOpenHalfPopup;
        m_Subscribed = true;
    }
    private void OnFullSlideMenu(bool _isOpen)
    {
        m_FullSizeMenu = _isOpen;
    }
    private void OnOpenHalfPopup(bool _isOpen)
    {
        m_HalfSizeMenu = _isOpen;
    }
    #endregion

    private static string Format(TextEnum _text, object[] _args)
    {
        string text = TextManager.Inst.GetText(_text);
        if (_args == null || _args.Length == 0)
            return text;
        return string.Format(text, _args);
    }
}
