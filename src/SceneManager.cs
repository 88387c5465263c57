/*
 * Keeps one scene controller per active SCENE value and switches between them. A full load records
 * the previous and current scene, tears down the old controllers, creates a GameObject carrying
 * the matching SceneCtrl subclass, sets the background and starts the controller. UIManager's
 * loading screen is shown first and hidden later by a coroutine that polls the controller's
 * Complete flag, and StopScene cancels such coroutines before the next switch. Static properties
 * classify the current and previous scene for other code, and pass-through methods forward UI and
 * popup requests to the controller of NowScene. A popup given to SetPopup is held and handed to
 * the next controller created.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SceneManager : MonoBehaviour
{
#region /* COMPONENTS */
    /// <summary>
    /// Assigned in Awake, so Inst returns null until this component has woken.
    /// </summary>
    private static SceneManager	m_instance;
    public static SceneManager Inst
    {
        get { return m_instance; }
    }
#endregion /* COMPONENTS */

#region /* MEMBER VARIABLES */
    [HideInInspector]
    public bool IsEndIngame = true;
    /// <summary>
    /// Filled through AddObject; its objects are destroyed only by DestroyAllTempList, while
    /// ClearAllTempList just forgets them.
    /// </summary>
    private List<GameObject>						m_TempList = new List<GameObject>();
    /// <summary>
    /// Live controllers keyed by scene. LoadScene empties it before each Load, but AddScene keeps
    /// the earlier entries, so several can coexist. The Dictionary.Add calls in Load throw if the
    /// key is already present.
    /// </summary>
    private Dictionary<SCENE, SceneCtrl>			m_SceneCtrl = new Dictionary<SCENE, SceneCtrl>();
    /// <summary>
    /// Static, so they are shared and readable through the static properties without going through
    /// Inst.
    /// </summary>
    private static SCENE							m_PreScene = SCENE.NONE;
    private static SCENE							m_NowScene = SCENE.NONE;
    public static bool								IsFirstMenu = true;
    private UITexture								m_BG;
    private GameObject								m_BGCam;
    public static bool								InTutorial = false;
    public bool IsDisconneted = false;
    public LogTracer m_LogTracer = null;

    /// <summary>
    /// Pending popup written by SetPopup and applied to the next controller that Load or
    /// WaitingForLoadingUI starts; the flag is cleared only by LoadingCheck or CloseLoading.
    /// </summary>
    private bool									m_isSetPopup;
    private POPUPTYPE								m_PopupType;
    private TextEnum								m_PopupText;
#endregion /* MEMBER VARIABLES */

#region /* PROPERTIES */
    public static GAMEMODE GameMode
    {
        get
        {
            // PlayerPrefs.GetInt returns 0 when the key is missing, so the result is then the
            // GAMEMODE value 0.
            GAMEMODE gameMode = (GAMEMODE)PlayerPrefs.GetInt("GameMode");
            return gameMode;
        }
    }
    public static SCENE NowScene
    {
        get { return m_NowScene; }
        set { m_NowScene = value; }
    }
    public static SCENE PreScene
    {
        get { return m_PreScene; }
    }
    public static bool IsPreScene_Ingame
    {
        // PreScene is the scene that was current before the last Load call.
        get { return CheckIngame(m_PreScene); }
    }
    public static bool IsIngame
    {
        get { return CheckIngame(m_NowScene); }
    }
    /// <summary>
    /// Covers exactly the four quiz scenes that CheckIngame treats as not in-game.
    /// </summary>
    public static bool IsIngameQuiz
    {
        get
        {
            switch (m_NowScene)
            {
                case SCENE.INGAME_QUIZ_KING:
                case SCENE.INGAME_QUIZ_TEAM:
                case SCENE.QUIZ_IQTOWER:
                case SCENE.QUIZ_SURVIVAL:
                    return true;
                default: return false;
            }
        }
    }
    /// <summary>
    /// false : [로고 ~ 샵]
    /// true : [로고, 로비, 대기실, 샵을 제외한 모든 씬]
    /// </summary>
    public static bool InGameMode
    {
        // Unlike IsIngame, the four quiz scenes return true here.
        get
        {
            switch (m_NowScene)
            {
                case SCENE.LOGO:
                case SCENE.LOGIN:
                case SCENE.SELECTGENDER:
                case SCENE.LOBBY:
                case SCENE.WAITINGROOM:
                case SCENE.SHOP:
                case SCENE.SERVER_SELECT:
                    return false;
                default: return true;
            }
        }
    }
    /// <summary>
    /// Any scene not listed returns true, NONE included. For example, INGAME_CLASSIC gives true,
    /// QUIZ_SURVIVAL gives false, and NONE (the value before the first Load) gives true.
    /// </summary>
    private static bool CheckIngame(SCENE _scene)
    {
        switch (_scene)
        {
            case SCENE.LOGO:
            case SCENE.LOGIN:
            case SCENE.SELECTGENDER:
            case SCENE.LOBBY:
            case SCENE.WAITINGROOM:
            case SCENE.SHOP:
            case SCENE.SERVER_SELECT:
            //퀴즈 게임도 추가
            case SCENE.INGAME_QUIZ_KING:
            case SCENE.INGAME_QUIZ_TEAM:
            case SCENE.QUIZ_IQTOWER:
            case SCENE.QUIZ_SURVIVAL:
                return false;
            default: return true;
        }
    }
    public bool Loading
    {
        // The indexer throws KeyNotFoundException when NowScene has no controller, as after
        // loading LOGO.
        get { return m_SceneCtrl[NowScene].Complete ? false : true; }
    }
    /// <summary>
    /// 각 씬에서 추가할경우, 씬이 바뀌면 destroy시켜주는 리스트에 저장합니다
    /// </summary>
    public GameObject AddObject
    {
        set
        {
            m_TempList.Add(value);
        }
    }
#endregion /* PROPERTIES */

#region /* FUNCTIONS : IEnumerator */
    /// <summary>
    /// Deferred path of the private LoadScene overload: it waits frame by frame for the loading
    /// screen's notice texture, then does the teardown that the public LoadScene does inline, and
    /// loads with the loading screen on.
    /// </summary>
    IEnumerator WaitingForPreLoadedUI(SCENE scene)
    {
        while (!UIManager.Inst.LoadingProgress.CompleteNoticeTexture) yield return Yielders.EndOfFrame;

        if (m_SceneCtrl.Count != 0)
        {
            // Keys are copied into an array first because DestroyScene removes entries, and
            // removing from a Dictionary while enumerating its Keys throws.
            SCENE[] temp = new SCENE[m_SceneCtrl.Count];
            m_SceneCtrl.Keys.CopyTo(temp, 0);
            for (int i = 0; i < temp.Length; i++)
            {
                DestroyScene(temp[i]);
            }
        }
        UIDrawCall.ReleaseInactive();
        Resources.UnloadUnusedAssets();
        GC.Collect();

        if (UIManager.Inst != null)
            UIManager.Inst.ClickButton = null;

        // Passing true makes Load start LoadingCheck, which hides the loading screen once the new
        // controller completes.
        Load(scene, true);
    }
    /// <summary>
    /// Used only for LOBBY, whose controller is not started in Load; StartScene waits here until
    /// the notice texture is ready.
    /// </summary>
    IEnumerator WaitingForLoadingUI(SceneCtrl ctrl)
    {
        while (!UIManager.Inst.LoadingProgress.CompleteNoticeTexture) yield return Yielders.EndOfFrame;

        ctrl.StartScene();

        // Popups are closed after StartScene, so the pending popup applied next is the only one
        // left open.
        UIManager.Inst.AllPopupClose();
        if (m_isSetPopup) ctrl.SetPopup(m_PopupType, m_PopupText);

        StartCoroutine(LoadingCheck(ctrl));
    }
    /// <summary>
    /// Polls once per frame. Afterwards it clears the pending popup, frees unused assets and hides
    /// the loading screen.
    /// </summary>
    IEnumerator LoadingCheck(SceneCtrl _ctrl)
    {
        while (_ctrl.Complete == false)
        {
            yield return null;
        }
        m_isSetPopup = false;
        Resources.UnloadUnusedAssets();
        GC.Collect();
        UIManager.Inst.Loading(false);
    }
    /// <summary>
    /// Same wait as LoadingCheck, but it neither hides the loading screen nor clears the pending
    /// popup; Load uses it when no loading screen was requested.
    /// </summary>
    IEnumerator LoadingCheck2(SceneCtrl _ctrl)
    {
        while (_ctrl.Complete == false)
        {
            yield return null;
        }
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
#endregion /* FUNCTIONS : IEnumerator */

#region /* FUNCTIONS : UNITY */
    void Awake()
    {
        Application.runInBackground = true;
        Application.targetFrameRate = 60;

        // Set before the first LoadScene because Load itself goes through SceneManager.Inst.
        m_instance = this;

        // The scene must contain objects named BG (with a UITexture) and BGCam. GameObject.Find
        // returns null otherwise, and the next member access then throws.
        m_BG = GameObject.Find("BG").GetComponent<UITexture>();
        m_BGCam = GameObject.Find("BGCam").gameObject;

        // The first scene is LOGIN, loaded without a loading screen. NowScene is still NONE here,
        // so StopScene only logs.
        LoadScene(SCENE.LOGIN, false);
    }
#endregion /* FUNCTIONS : UNITY */

#region /* FUNCTIONS : PUBLIC */
    /// <summary> 해당 scene Destroy </summary>
    public void DestroyScene( SCENE _scene )
    {
        // An unregistered scene is ignored. The controller's own DestroyScene runs before its
        // GameObject is destroyed, and removing the key makes later lookups for that scene fail.
        if (m_SceneCtrl.ContainsKey(_scene))
        {
            m_SceneCtrl[_scene].DestroyScene();
            Destroy(m_SceneCtrl[_scene].gameObject);
            m_SceneCtrl.Remove(_scene);
            Yielders.ClearSecond();
        }
    }
    /// <summary>
    /// 각 씬에서 오브젝트 파괴시 관리해줌.
    /// </summary>
    public void GameObject_AddScene( GameObject _obj )
    {
        // This and the following UI and popup helpers all forward to the controller registered
        // under NowScene and only log when there is none.
        if (m_SceneCtrl.ContainsKey(NowScene) == true)
        {
            m_SceneCtrl[NowScene].AddObj(_obj);
        }
        else
        {
            DEBUG.Log("현재씬의 컨트롤을 찾을수 없습니다");
        }
    }
    /// <summary>
    /// 각 씬에서 UI작업 하기 위함.
    /// </summary>
    public void CreateUI_AddScene( UITYPE _type )
    {
        if (m_SceneCtrl.ContainsKey(NowScene) == true)
        {
            m_SceneCtrl[NowScene].LoadUI(_type);
        }
        else
        {
            DEBUG.Log("현재씬의 컨트롤을 찾을수 없습니다");
        }
    }
    /// <summary>
    /// 각 씬에서 UI작업 하기 위함.
    /// </summary>
    public void RemoveUI_AddScene( UITYPE _type )
    {
        if (m_SceneCtrl.ContainsKey(NowScene) == true)
        {
            m_SceneCtrl[NowScene].RemoveUI(_type);
        }
        else
        {
            DEBUG.Log("현재씬의 컨트롤을 찾을수 없습니다");
        }
    }
    /// if 강제로 팝업 만듬
    public void CreatePopup_AddScene(UITYPE _type)
    {
        if (m_SceneCtrl.ContainsKey(NowScene) == true)
        {
            m_SceneCtrl[NowScene].LoadPopup(_type);
        }
        else
        {
            DEBUG.Log("현재씬의 컨트롤을 찾을수 없습니다");
        }
    }
    /// <summary> if(_Type == NULL) All_Popup_Destroy </summary>
    public void RemovePopup_AddScene(UITYPE _type)
    {
        if (m_SceneCtrl.ContainsKey(NowScene) == true)
        {
            m_SceneCtrl[NowScene].RemovePopup(_type);
        }
        else
        {
            DEBUG.Log("현재씬의 컨트롤을 찾을수 없습니다");
        }
    }
    /// <summary>
    /// 로딩중인 UI를 UIrooms의 child로 변경
    /// </summary>
    public void LoadedUI_AddScene(UITYPE _type)
    {
        if(m_SceneCtrl.ContainsKey(NowScene) == true)
        {
            m_SceneCtrl[NowScene].AddUI(_type);
        }
        else
        {
            DEBUG.Log("현재씬의 컨트롤을 찾을수 없습니다");
        }
    }
    /// <summary> if(_text != NULL) Notice Text </summary>
    public void SetPopup(POPUPTYPE _type, TextEnum _text)
    {
        // Only stores the request; nothing is shown until the next controller is created.
        m_isSetPopup = true;
        m_PopupType = _type;
        m_PopupText = _text;
    }
    /// <summary> 로딩을 동시에 하거나 / 로딩만 하거나</summary>
    public void LoadScene(SCENE _scene, bool _isLoading = true, bool Duplication = false)
    {
        // IsIngame is read before Load changes NowScene, so it describes the scene being left.
        // Going from INGAME_CLASSIC or a quiz scene to WAITINGROOM sets IsBundleUnload false;
        // going from LOBBY sets it true. Scenes other than LOGO, LOBBY and WAITINGROOM leave the
        // flag unchanged.
        switch (_scene)
        {
            case SCENE.LOGO:
            case SCENE.LOBBY:
                Singleton<BundleLoader>.Inst.IsBundleUnload = true;
                break;
            case SCENE.WAITINGROOM:
                if (IsIngame || IsIngameQuiz)
                {
                    Singleton<BundleLoader>.Inst.IsBundleUnload = false; 
                }
                else
                {
                    Singleton<BundleLoader>.Inst.IsBundleUnload = true; 
                }
                break;
        }

        if (m_LogTracer != null)
        {
            m_LogTracer.IsSended = false;
        }

        // Runs while NowScene is still the old scene. It stops that controller and every coroutine
        // on this component, including a LoadingCheck left over from an earlier load.
        StopScene();
        // On leaving the waiting room, a menu bar whose UI is hidden gets it restored.
        if (NowScene == SCENE.WAITINGROOM)
        {
            MenuBar_Waitingroom menu = GameObject.FindObjectOfType<MenuBar_Waitingroom>();
            if (menu != null && menu.GetHideUI() == true)
            {
                menu.RestoreUI();
            }
        }

        if( _isLoading == true )
        {
            if (UIManager.Inst.LoadingProgress == null)
            {
                // With one argument, this call resolves to the private overload, because C#
                // prefers the candidate that needs no default parameters. That overload shows the
                // loading screen and defers teardown and Load until the notice texture is
                // complete; Duplication is not passed on.
                LoadScene(_scene);
                return;
            }
            else
            {
                // Duplication true skips showing the loading screen, but LoadingCheck still hides
                // it when the new controller completes.
                if(Duplication == false)
                {
                    UIManager.Inst.Loading(true);
                }
            }
        }
        
        if ( m_SceneCtrl.Count != 0 )
        {
            SCENE[] temp = new SCENE[m_SceneCtrl.Count];
            m_SceneCtrl.Keys.CopyTo(temp, 0);
            for ( int i = 0; i < temp.Length; i++ )
            {
                DestroyScene(temp[i]);
            }
        }
        // Teardown happens before Load, so the new controller is the only entry in m_SceneCtrl
        // afterwards.
        UIDrawCall.ReleaseInactive();
        if (UIManager.Inst != null)
            UIManager.Inst.ClickButton = null;

        Load(_scene, _isLoading);
    }
    /// <summary>
    /// Applies the same bundle-unload rule as the public overload, but skips StopScene and the
    /// waiting-room menu restore.
    /// </summary>
    private void LoadScene(SCENE _scene)
    {
        switch (_scene)
        {
            case SCENE.LOGO:
            case SCENE.LOBBY:
                Singleton<BundleLoader>.Inst.IsBundleUnload = true;
                break;
            case SCENE.WAITINGROOM:
                if (IsIngame || IsIngameQuiz)
                {
                    Singleton<BundleLoader>.Inst.IsBundleUnload = false; 
                }
                else
                {
                    Singleton<BundleLoader>.Inst.IsBundleUnload = true; 
                }
                break;
        }

        UIManager.Inst.Loading(true);

        StartCoroutine(WaitingForPreLoadedUI(_scene));
    }

    /// <summary> 씬만 바뀌고, UI는 그대로 있는 느낌</summary>
    public void AddScene(SCENE _scene)
    {
        // Unlike LoadScene, neither overload stops or destroys the current controller. The
        // previous controller stays registered and running while the new scene becomes NowScene
        // and PreScene shifts.
        Load(_scene, false);
    }
    /// <summary> 씬을 따로 구해서 만들어서, addscene 사용해야됨.</summary>
    public void AddScene( SCENE _scene, bool _isLoading )
    {
        Load(_scene, _isLoading);
    }
    /// <summary> 해당씬의 Stop함수 실행 </summary>
    public void StopScene()
    {
        // StopAllCoroutines is reached only when a controller exists for the current scene, so
        // with none, pending coroutines keep running.
        if ( m_SceneCtrl.ContainsKey(m_NowScene) == true )
        {
            m_SceneCtrl[m_NowScene].StopScene();
            StopAllCoroutines();
        }
        else
        {
            DEBUG.Log("해당하는 씬이 존재하지 않음 : " + m_NowScene.ToString());
        }
    }

    public void DestroyAllTempList()
    {
        // Unity's overloaded null check skips entries whose objects were already destroyed
        // elsewhere.
        for (int i = 0; i < m_TempList.Count; i++)
        {
            if (m_TempList[i] != null)
                Destroy(m_TempList[i]);
        }
        m_TempList.Clear();
    }
    public void ClearAllTempList()
    {
        // Drops the references without destroying the objects.
        m_TempList.Clear();
    }
#endregion /* FUNCTIONS : PUBLIC */

#region /* FUNCTIONS : PRIVATE */
    private void Load( SCENE _scene, bool _isLoading )
    {
        if (MyAssetBundleManager.Inst != null)
            MyAssetBundleManager.Inst.SaveFile();

        // PreScene becomes the scene being left. Controllers can read it during their teardown
        // only before this line runs.
        m_PreScene = m_NowScene;
        m_NowScene = _scene;
        // An object is created even for LOGO, which adds no controller; SceneCtrl then stays null
        // and the popup and loading-check steps below are skipped, closing any loading screen.
        GameObject SceneCtrl_obj = new GameObject();
        SceneCtrl SceneCtrl = null;
        // BGM volume is reset to full on every load.
        if (SoundManager.Inst != null)
            SoundManager.Inst.BGMVolume = 1.0f;

        // Only the LOBBY case sets this, sending it through WaitingForLoadingUI instead of the
        // direct start.
        bool IsLoadingUI = false;
        switch ( _scene )
        {
            case SCENE.LOGO:
                break;
            case SCENE.LOGIN:
                // Each case adds the controller component, names the object, sets the background,
                // registers the controller under its scene and starts it. Scenes outside the
                // switch, such as NONE, behave like LOGO.
                SceneCtrl = SceneCtrl_obj.AddComponent<LoginSceneCtrl>(); SceneCtrl_obj.name = "LoginSceneCtrl";
                SetUIBG("BGTexture/intro_genius");
                m_SceneCtrl.Add(SCENE.LOGIN, SceneCtrl);
                SceneCtrl.StartScene();
                break;
            case SCENE.SERVER_SELECT:
                SceneCtrl = SceneCtrl_obj.AddComponent<ServerSelectSceneCtrl>(); SceneCtrl_obj.name = "ServerSelectSceneCtrl";
                SetUIBG("BGTexture/default_background");
                m_SceneCtrl.Add( SCENE.SERVER_SELECT, SceneCtrl );
                SceneCtrl.StartScene();
                break;
            case SCENE.SELECTGENDER:
                SceneCtrl = SceneCtrl_obj.AddComponent<SelectGenderSceneCtrl>(); SceneCtrl_obj.name = "SelectGenderSceneCtrl";
                SetUIBG("BGTexture/default_background");
                m_SceneCtrl.Add( SCENE.SELECTGENDER, SceneCtrl );
                SceneCtrl.StartScene();
                break;
            case SCENE.LOBBY:
                SceneCtrl = SceneCtrl_obj.AddComponent<LobbySceneCtrl>(); SceneCtrl_obj.name = "LobbySceneCtrl";
                string bgPath = "BGTexture/default_background";
                // On the quiz server, the path becomes "BGTexture/default_background_q".
                if (Server.Inst.currentServer == ServerType.Quiz)
                    bgPath += "_q";
                SetUIBG(bgPath);
                m_SceneCtrl.Add( SCENE.LOBBY, SceneCtrl );
                // StartScene is not called here; WaitingForLoadingUI calls it later.
                IsLoadingUI = true;
                break;
            case SCENE.WAITINGROOM:
                SceneCtrl = SceneCtrl_obj.AddComponent<WaitingRoomSceneCtrl>(); SceneCtrl_obj.name = "WaitingRoomSceneCtrl";
                // Passing null hides the background camera; the waiting room and all game scenes
                // use this.
                SetUIBG(null);
                m_SceneCtrl.Add( SCENE.WAITINGROOM, SceneCtrl );
                SceneCtrl.StartScene();
                break;
            case SCENE.SHOP:
                SceneCtrl = SceneCtrl_obj.AddComponent<ShopSceneCtrl>(); SceneCtrl_obj.name = "ShopSceneCtrl";
                SetUIBG("BGTexture/default_background");
                m_SceneCtrl.Add( SCENE.SHOP, SceneCtrl );
                SceneCtrl.StartScene();
                break;
			case SCENE.INGAME_CLASSIC:
                SceneCtrl = SceneCtrl_obj.AddComponent<InGame_ClassicSceneCtrl>(); SceneCtrl_obj.name = "InGame_ClassicSceneCtrl";
                SetUIBG(null);
				m_SceneCtrl.Add( SCENE.INGAME_CLASSIC, SceneCtrl );
                SceneCtrl.StartScene();
				break;
            case SCENE.INGAME_BUBBLE:
                SceneCtrl = SceneCtrl_obj.AddComponent<InGame_BubbleSceneCtrl>(); SceneCtrl_obj.name = "InGame_BubbleSceneCtrl";
                SetUIBG( null );
                m_SceneCtrl.Add( SCENE.INGAME_BUBBLE, SceneCtrl );
                SceneCtrl.StartScene();
                break;
            case SCENE.INGAME_TS_CLASSIC:
                SceneCtrl = SceneCtrl_obj.AddComponent<InGame_TS_ClassicSceneCtrl>(); SceneCtrl_obj.name = "InGame_TS_ClassicSceneCtrl";
                SetUIBG( null );
                m_SceneCtrl.Add( SCENE.INGAME_TS_CLASSIC, SceneCtrl );
                SceneCtrl.StartScene();
                break;
            case SCENE.INGAME_TS_BUBBLE:
                SceneCtrl = SceneCtrl_obj.AddComponent<InGame_TS_BubbleSceneCtrl>(); SceneCtrl_obj.name = "InGame_TS_BubbleSceneCtrl";
                SetUIBG( null );
                m_SceneCtrl.Add( SCENE.INGAME_TS_BUBBLE, SceneCtrl );
                SceneCtrl.StartScene();
                break;
            case SCENE.INGAME_TITLE_CLASSIC:
                SceneCtrl = SceneCtrl_obj.AddComponent<InGame_TitleClassicSceneCtrl>(); SceneCtrl_obj.name = "InGame_TitleClassicSceneCtrl";
                SetUIBG( null );
                m_SceneCtrl.Add( SCENE.INGAME_TITLE_CLASSIC, SceneCtrl );
                SceneCtrl.StartScene();
                break;            
            case SCENE.INGAME_TITLE_BUBBLE:
                SceneCtrl = SceneCtrl_obj.AddComponent<InGame_TitleBubbleSceneCtrl>(); SceneCtrl_obj.name = "InGame_TitleBubbleSceneCtrl";
                SetUIBG( null );
                m_SceneCtrl.Add( SCENE.INGAME_TITLE_BUBBLE, SceneCtrl );
                SceneCtrl.StartScene();
                break;
            
            case SCENE.INGAME_SMTB_CLASSIC:
                SceneCtrl = SceneCtrl_obj.AddComponent<InGame_SMTB_ClassicSceneCtrl>(); SceneCtrl_obj.name = "InGame_SMTB_ClassicSceneCtrl";
                SetUIBG( null );
                m_SceneCtrl.Add( SCENE.INGAME_SMTB_CLASSIC, SceneCtrl );
                SceneCtrl.StartScene();
                break;
            case SCENE.INGAME_SMTB_BUBBLE:
                SceneCtrl = SceneCtrl_obj.AddComponent<InGame_SMTB_BubbleSceneCtrl>(); SceneCtrl_obj.name = "InGame_SMTB_BubbleSceneCtrl";
                SetUIBG( null );
                m_SceneCtrl.Add( SCENE.INGAME_SMTB_BUBBLE, SceneCtrl );
                SceneCtrl.StartScene();
                break;
            
            case SCENE.INGAME_RANKINGMATCH_CLASSIC:
                SceneCtrl = SceneCtrl_obj.AddComponent<InGame_RankingMatchClassicSceneCtrl>(); SceneCtrl_obj.name = "InGame_RankingMatchClassicSceneCtrl";
                SetUIBG( null );
                m_SceneCtrl.Add( SCENE.INGAME_RANKINGMATCH_CLASSIC, SceneCtrl );
                SceneCtrl.StartScene();
                break;
            case SCENE.INGAME_BOMB_CLASSIC:
                SceneCtrl = SceneCtrl_obj.AddComponent<InGame_Bomb_ClassicSceneCtrl>(); SceneCtrl_obj.name = "InGame_Bomb_ClassicSceneCtrl";
                SetUIBG(null);
                m_SceneCtrl.Add(SCENE.INGAME_BOMB_CLASSIC, SceneCtrl);
                SceneCtrl.StartScene();
                break;
            case SCENE.INGAME_BOMB_BUBBLE:
                SceneCtrl = SceneCtrl_obj.AddComponent<InGame_Bomb_BubbleSceneCtrl>(); SceneCtrl_obj.name = "InGame_Bomb_BubbleSceneCtrl";
                SetUIBG(null);
                m_SceneCtrl.Add(SCENE.INGAME_BOMB_BUBBLE, SceneCtrl);
                SceneCtrl.StartScene();
                break;

            case SCENE.INGAME_MEETING_CLASSIC:
                SceneCtrl = SceneCtrl_obj.AddComponent<InGame_Meeting_ClassicSceneCtrl>(); SceneCtrl_obj.name = "InGame_Meeting_ClassicSceneCtrl";
                SetUIBG( null );
                m_SceneCtrl.Add( SCENE.INGAME_MEETING_CLASSIC, SceneCtrl );
                SceneCtrl.StartScene();
                break;
            case SCENE.INGAME_MEETING_BUBBLE:
                SceneCtrl = SceneCtrl_obj.AddComponent<Ingame_Meeting_BubbleScenectrl>(); SceneCtrl_obj.name = "InGame_Meeting_BubbleSceneCtrl";
                SetUIBG( null );
                m_SceneCtrl.Add( SCENE.INGAME_MEETING_BUBBLE, SceneCtrl );
                SceneCtrl.StartScene();
                break;
            case SCENE.INGAME_ZOMBIE_CLASSIC:
                SceneCtrl = SceneCtrl_obj.AddComponent<InGame_Zombie_ClassicSceneCtrl>(); SceneCtrl_obj.name = "InGame_Zombie_ClassicSceneCtrl";
                SetUIBG( null );
                m_SceneCtrl.Add( SCENE.INGAME_ZOMBIE_CLASSIC, SceneCtrl );
                SceneCtrl.StartScene();
                break;
            case SCENE.INGAME_ZOMBIE_BUBBLE:
                SceneCtrl = SceneCtrl_obj.AddComponent<InGame_Zombie_BubbleSceneCtrl>(); SceneCtrl_obj.name = "InGame_Zombie_BubbleSceneCtrl";
                SetUIBG( null );
                m_SceneCtrl.Add( SCENE.INGAME_ZOMBIE_BUBBLE, SceneCtrl );
                SceneCtrl.StartScene();
                break;

            case SCENE.QUIZ_IQTOWER:
                SceneCtrl = SceneCtrl_obj.AddComponent<Quiz_IQTowerSceneCtrl>(); SceneCtrl_obj.name = "Quiz_IQTowerSceneCtrl";
                SetUIBG(null);
                m_SceneCtrl.Add(_scene, SceneCtrl);
                SceneCtrl.StartScene();
                break;
            case SCENE.INGAME_QUIZ_KING:
            case SCENE.INGAME_QUIZ_TEAM:
                // KING and TEAM share one controller type, but each is registered under its own
                // key through _scene.
                SceneCtrl = SceneCtrl_obj.AddComponent<Ingame_QuizSceneCtrl>(); SceneCtrl_obj.name = "Ingame_QuizSceneCtrl";
                SetUIBG(null);
                m_SceneCtrl.Add(_scene, SceneCtrl);
                SceneCtrl.StartScene();
                break;
            case SCENE.QUIZ_SURVIVAL:
                SceneCtrl = SceneCtrl_obj.AddComponent<InGame_QuizSurvivalSceneCtrl>(); SceneCtrl_obj.name = "Ingame_QuizSurvivalSceneCtrl";
                SetUIBG(null);
                m_SceneCtrl.Add(_scene, SceneCtrl);
                SceneCtrl.StartScene();
                break;
        }

        if (IsLoadingUI == true)
        {
            StartCoroutine(WaitingForLoadingUI(SceneCtrl));
        }
        else
        {
            if(UIManager.Inst != null)
                UIManager.Inst.AllPopupClose();

            // SceneCtrl is null for LOGO and unlisted scenes, so no popup is applied and the
            // pending flag stays set.
            if (m_isSetPopup == true && SceneCtrl != null)
                SceneCtrl.SetPopup(m_PopupType, m_PopupText);

            // Without a loading screen, only asset cleanup waits for completion. With one, it is
            // closed at once when there is no controller, or else closed when the controller
            // completes.
            if(_isLoading == false)
            {
                if (SceneCtrl != null)
                    StartCoroutine(LoadingCheck2(SceneCtrl)); 
            }
            else if (SceneCtrl == null)
            {
                CloseLoading();
            }
            else
            {
                StartCoroutine(LoadingCheck(SceneCtrl));
            }
        }

        // NowScene already holds the new scene, so IsIngame refers to it; observers get the
        // keynote button UI through the new controller.
        if( IsIngame == true && PlayerInfo.Inst.IsObserver == true )
        {
            SceneManager.Inst.CreateUI_AddScene( UITYPE.SET_VISIBLE_KEYNOTEBUTTON );
        }
    }
    private void SetUIBG(string _path)
    {
        // Null hides the background camera and drops the texture. A path loads the texture from
        // Resources, draws it at 1280 by 720 and shows the camera.
        if ( _path == null )
        {
            m_BGCam.SetActive(false);
            m_BG.mainTexture = null;
        }
        else
        {
            // The result is a null texture if nothing exists at the path or the asset is not a
            // Texture.
            m_BG.mainTexture = Resources.Load(_path) as Texture;
            m_BG.width = 1280;
            m_BG.height = 720;
            m_BGCam.SetActive(true);
        }
    }
#endregion /* FUNCTIONS : PRIVATE */

#region /* FUNCTIONS : CLICK EVENT */
    public void CloseLoading()
    {
        // Clears the pending popup as well, so it does not carry over to a later scene.
        m_isSetPopup = false;
        UIManager.Inst.Loading(false);
    }
#endregion /* FUNCTIONS : CLICK EVENT */
}
