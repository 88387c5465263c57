using UnityEngine;

/// <summary>
/// The menu bar shared by the lobby, the shop and the waiting room: each button closes the open
/// slide menu and opens its window in the current scene. Subclasses add what their scene needs.
/// </summary>
public class MenuBar_Base : MonoBehaviour
{
    public UILabel m_NickName;
    public UILabel m_Level;
    public UILabel m_Gold;
    public UILabel m_Cash;

    #region monobehaviour
    protected virtual void Awake()
    {
    }
    protected virtual void Start()
    {
        Refresh();
        if (EventHub.Inst != null)
            EventHub.Inst.OnEndSceneChange += Refresh;
    }
    protected virtual void OnDestroy()
    {
        if (EventHub.Inst != null)
            EventHub.Inst.OnEndSceneChange -= Refresh;
    }
    #endregion

    #region function
    /// <summary> Shows the player's name, level and money. </summary>
    public void Refresh()
    {
        PlayerInfo info = PlayerInfo.Inst;
        if (info == null)
            return;
        m_NickName.text = info.NickName;
        m_Level.text = info.Level.ToString();
        m_Gold.text = info.Gold.ToString();
        m_Cash.text = info.Cash.ToString();
    }

    /// <summary> Closes the slide menu, then shows the window, building it for this scene when needed. </summary>
    protected GameObject OpenWindow(UITYPE _type)
    {
        if (UIManager.Inst.m_State != MenuState.NONE)
            UIManager.Inst.CloseSlideMenu();

        if (!UIManager.Inst.Loaded(_type))
            SceneManager.Inst.CreateUI_AddScene(_type);
        GameObject obj = UIManager.Inst.UIObj(_type);
        obj.SetActive(true);
        return obj;
    }
    #endregion

    #region buttons
    public virtual void ShopButton()
    {
        UIManager.Inst.CloseSlideMenu();
    }
    public virtual void InvenButton()
    {
        UIManager.Inst.CloseSlideMenu();
    }
    public virtual void CommunityButton()
    {
        CommunityBoard board = OpenWindow(UITYPE.COMMUNITY_BOARD).GetComponent<CommunityBoard>();
        if (!board.IsInited)
            board.SetInit();
        board.Open();
    }
    public virtual void EventButton()
    {
        OpenWindow(UITYPE.EVENTUI).GetComponent<EventUI>().Open();
    }
    public virtual void MailButton()
    {
        if (UIManager.Inst.m_State != MenuState.NONE)
            UIManager.Inst.CloseSlideMenu();
        MailManager.Inst.MailListScript.OpenMailSystem();
    }
    /// <summary> The messenger: friends, requests and blocked players. </summary>
    public virtual void FriendButton()
    {
        if (UIManager.Inst.m_State != MenuState.NONE)
            UIManager.Inst.CloseSlideMenu();
        UIManager.Inst.PopupUI(UITYPE.FRIEND_WINDOW);
    }
    public virtual void OptionButton()
    {
        if (UIManager.Inst.m_State != MenuState.NONE)
            UIManager.Inst.CloseSlideMenu();
        UIManager.Inst.PopupUI(UITYPE.OPTION_SLECET_POPUP);
    }
    public virtual void CoupleButton()
    {
        if (UIManager.Inst.m_State != MenuState.NONE)
            UIManager.Inst.CloseSlideMenu();
        CharacterInfo_UI.Inst.OpenCoupleUI();
    }
    public virtual void BlueprintButton()
    {
        OpenWindow(UITYPE.BLUEPRINT_MANAGER);
    }
    public virtual void RankingButton()
    {
        // The ranking window asks for the rankings again each time it shows.
        OpenWindow(UITYPE.RANKING_UI);
    }
    public virtual void FamButton()
    {
        if (UIManager.Inst.m_State != MenuState.NONE)
            UIManager.Inst.CloseSlideMenu();
        UIManager.Inst.PopupUI(UITYPE.FAM_WINDOW);
    }
    public virtual void CoordiButton()
    {
        OpenWindow(UITYPE.COORDINATION).GetComponent<CoordinationUI>().Init(CoordinationManager.Inst);
    }
    /// <summary> Closes a full-size slide menu; with none open, asks whether to quit. </summary>
    public virtual void ExitButton()
    {
        if (UIManager.Inst.FullSizeMenu)
            UIManager.Inst.CloseSlideMenu();
        else
            UIManager.Inst.Popup_Exit();
    }
    #endregion
}
