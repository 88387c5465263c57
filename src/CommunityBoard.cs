/*
 * Runs a bulletin board screen with a post list, a post view, a write and edit popup, a costume
 * preview and an add-to-cart path into the shop. Awake creates the network component, and SetInit
 * picks the board type, subscribes to EventHub and asks for the first page. Server results arrive
 * through SetFreeBBSTextData and SetFreeBBSCommentData, which merge them into UID-keyed
 * dictionaries and index-aligned lists. Each request attaches its own success and failure handlers
 * to m_net, and whichever handler runs detaches both. m_selectedTextUID and m_currentData carry
 * the chosen post between the handlers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Selects which board is requested; SetTab maps each value to the NetPacket.FreeBBSType byte that
/// is sent with requests.
/// </summary>
public enum CommunityBoardTab
{
    Style,
    Free,
}
public class CommunityBoard : MonoBehaviour
{
    /// <summary>
    /// Resource path passed to SlideCharacterUI.SetStage before a writer's costume is rendered in
    /// ShowPreview.
    /// </summary>
    private const string STAGE_NAME = "Prefab/BG/M_Ranking_bg";

    public UIPanel MainPanel;
    public TweenPosition MainContainerTween;

    public UIButton StyleTab;
    public UIButton WriteButton;
    public UIButton RefreshButton;
    public UIButton ModifyButton;
    public UIButton CommentButton;
    public UIButton LikeButton;
    public UIButton ReturnButton;

    public UIPanel WritePopup;
    public UILabel WriteTypeLabel;
    public UIInput TitleInput;
    public UIInput ContextInput;

    public UITextList ContextTextList;

    public UIPanel TextListPanel;
    public UIGrid TextGrid;
    public GameObject TextItem;

    public UIPanel CommentListPanel;
    public UIGrid CommentListGrid;

    public UIPanel SubMenu;

    //2가지 레이어에서 보여질 캐릭터 창
    public UIPanel CharacterWindow;

    //슬라이드 이름표
    public TweenPosition SlideNameTween;
    public UILabel SlideNameLabel;

    //슬라이드 캐릭터창
    public CharacterWindowUI_Slide SlideCharacterUI;

    /// <summary>
    /// Set only at the end of SetInit, so OnDestroy detaches the EventHub handlers only when
    /// SetInit has attached them.
    /// </summary>
    private bool m_isInited = false;
    public bool IsInited { get { return m_isInited; } }

    private CommunityBoardTab m_tab = CommunityBoardTab.Style;
    private NetComponent_FreeBBS m_net;

    /// <summary>
    /// Post last opened or previewed; AddCart and OpenUserTooltip read it, so one of OpenContent or
    /// ShowPreview must run first.
    /// </summary>
    private FreeBBSTextData m_currentData;

    /// <summary>
    /// Posts keyed by TextUID; each entry's UniqueIndex is its position in m_textDataList, and both
    /// collections are changed together so that this stays true.
    /// </summary>
    private Dictionary<UInt64, FreeBBSTextData> m_textDataDictionary = new Dictionary<UInt64, FreeBBSTextData>();
    private List<FreeBBSTextData> m_textDataList = new List<FreeBBSTextData>();
    /// <summary>
    /// One slot object per post held in the dictionaries, used to refresh, highlight, like or
    /// destroy that post's row.
    /// </summary>
    private Dictionary<UInt64, FreeBBSTextSlot> m_textSlotDictionary = new Dictionary<UInt64, FreeBBSTextSlot>();

    /// <summary>
    /// Same dictionary and list pairing as for posts, keyed by CommentUID; comments get no slot
    /// objects here.
    /// </summary>
    private Dictionary<UInt64, FreeBBSCommentData> m_commentDataDictionary = new Dictionary<UInt64, FreeBBSCommentData>();
    private List<FreeBBSCommentData> m_commentDataList = new List<FreeBBSCommentData>();

    /// <summary>
    /// 0 means no post is selected; SelectTextSlot skips the unselect call in that case.
    /// </summary>
    private UInt64 m_selectedTextUID = 0;
    /// <summary>
    /// UID of the most recently added new post, sent by Next as the cursor for the following page.
    /// </summary>
    private UInt64 m_lastTextUID = 0;

    private UInt32 m_textCount = 0;
    /// <summary>
    /// Counts new comments; as a Byte it wraps to 0 after 255 additions.
    /// </summary>
    private Byte m_commentCount = 0;

    /// <summary>
    /// Board type byte sent with every request, set by SetTab.
    /// </summary>
    private Byte m_bbsType = 0;
    /// <summary>
    /// True for a new post and false for editing the selected one; read by both OpenWritePopup and
    /// OnCommitButton.
    /// </summary>
    private bool m_isWrite = true;

    /// <summary>
    /// Static, so it is shared by all boards and raised once per Awake; after the third board is
    /// created, UniqueNumber reads 3.
    /// </summary>
    private static UInt64 m_reqUniqueNumber = 0;
    public static UInt64 UniqueNumber { get { return m_reqUniqueNumber; } }

    /// <summary>
    /// Both panels stay invisible until Open or InitSubMenu sets their alpha to 1.
    /// </summary>
    void Awake()
    {
        MainPanel.alpha = 0;
        SubMenu.alpha = 0;

        m_net = new NetComponent_FreeBBS();
        // This failure handler stays attached for the component's lifetime and is removed in
        // OnDestroy.
        m_net.FailureCallbackResult += FailureResult;

        m_reqUniqueNumber++;
    }

    void OnDestroy()
    {
        m_net.FailureCallbackResult -= FailureResult;
        m_net.Dispose();

        if (m_isInited == true)
        {
            EventHub.Inst.OnSetFreeBBSTextData -= SetFreeBBSTextData;
            EventHub.Inst.OnSetFreeBBSCommentData -= SetFreeBBSCommentData;
        }
    }

    /// <summary>
    /// Only int.MinValue raises a popup; every other result code is ignored here.
    /// </summary>
    private void FailureResult(int result)
    {
        switch(result)
        {
            case int.MinValue:
                {
                    UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error);
                }
                break;
        }
    }

    /// <summary>
    /// SetTab runs first so m_bbsType is set before Refresh sends the request, and the EventHub
    /// handlers are attached before it so the reply is received.
    /// </summary>
    public void SetInit(CommunityBoardTab tab = CommunityBoardTab.Style)
    {        
        SetTab(tab);

        EventHub.Inst.OnSetFreeBBSTextData += SetFreeBBSTextData;
        EventHub.Inst.OnSetFreeBBSCommentData += SetFreeBBSCommentData;

        Refresh();

        m_isInited = true;
    }

    /// <summary>
    /// Wrap-content style callback: rows below the post count show posts, the row equal to the
    /// count shows the more button, and later rows are hidden. With 3 posts, rows 0 to 2 show
    /// posts, row 3 shows the more button and row 4 is hidden.
    /// </summary>
    private void UpdateTextList(GameObject go, int wrapIndex, int realIndex)
    {
        if (m_textDataList.Count == 0)
        {
            NGUITools.SetActive(go, false);
            return;
        }

        if(realIndex > m_textDataList.Count)
        {
            NGUITools.SetActive(go, false);
            return;
        }
        else if (realIndex == m_textDataList.Count)
        {
            go.GetComponent<FreeBBSTextSlot>().SetMoreButton();
        }
        else if (realIndex < m_textDataList.Count)
        {
            go.GetComponent<FreeBBSTextSlot>().Init(m_textDataList[realIndex], (m_textDataList[realIndex].TextUID == m_selectedTextUID));
        }
    }

    /// <summary>
    /// Replaces any earlier finish handler with EndOpen, then enables the tween so it plays
    /// forward.
    /// </summary>
    public void Open()
    {
        MainPanel.alpha = 1;
        MainContainerTween.onFinished.Clear();
        MainContainerTween.onFinished.Add(new EventDelegate(EndOpen));
        MainContainerTween.enabled = true;
    }

    void EndOpen()
    {
        // The preview camera is enabled only once the opening tween has finished.
        SlideCharacterUI.SetCam(true);
        NetLoading.Inst.EndLoadingImmediately();
    }

    /// <summary>
    /// EndClose is attached before PlayReverse, so the board UI is removed only after the reverse
    /// tween finishes; the preview camera is disabled at once.
    /// </summary>
    public void Close()
    {
        SlideCharacterUI.m_CamScript.enabled = false;
        MainContainerTween.onFinished.Clear();
        MainContainerTween.onFinished.Add(new EventDelegate(EndClose));
        MainContainerTween.enabled = true;
        UIManager.Inst.m_State = MenuState.NONE;
        MainContainerTween.PlayReverse();

        EventHub.FullSlideMenu(false);
    }

    void EndClose()
    {
        SceneManager.Inst.RemoveUI_AddScene(UITYPE.COMMUNITY_BOARD);
    }

    public void InitSubMenu()
    {
        SubMenu.alpha = 1;
    }

    public void OnStyleTab()
    {
        if (m_tab == CommunityBoardTab.Style)
            return;

        SetTab(CommunityBoardTab.Style);
    }

    /// <summary>
    /// The first switch reads the old tab before m_tab is overwritten, turning the style tab sprite
    /// off; Free has no tab button here, so choosing it only changes m_bbsType. The toolbar is
    /// reset to list mode and the write popup is hidden, but the panel alphas are left as they are.
    /// </summary>
    private void SetTab(CommunityBoardTab tab)
    {
        switch (m_tab)
        {
            case CommunityBoardTab.Style:
                {
                    StyleTab.normalSprite = "board_tab_01style_off";
                }
                break;
        }

        switch (tab)
        {
            case CommunityBoardTab.Style:
                {
                    StyleTab.normalSprite = "board_tab_01style_on";
                    m_bbsType = (Byte)NetPacket.FreeBBSType.Style;
                }
                break;
            case CommunityBoardTab.Free:
                {
                    m_bbsType = (Byte)NetPacket.FreeBBSType.Free;
                }
                break;
        }

        m_tab = tab;

        WritePopup.alpha = 0;

        NGUITools.SetActive(WriteButton.gameObject, true);
        NGUITools.SetActive(RefreshButton.gameObject, true);
        NGUITools.SetActive(ModifyButton.gameObject, false);
        NGUITools.SetActive(CommentButton.gameObject, false);
        NGUITools.SetActive(LikeButton.gameObject, false);
        NGUITools.SetActive(ReturnButton.gameObject, false);
    }

    /// <summary>
    /// Switches the toolbar to post-view mode, the reverse of Return, and shows the comment panel
    /// in place of the list.
    /// </summary>
    public void OpenContent(FreeBBSTextData data)
    {
        NGUITools.SetActive(WriteButton.gameObject, false);
        NGUITools.SetActive(RefreshButton.gameObject, false);
        NGUITools.SetActive(ModifyButton.gameObject, true);
        NGUITools.SetActive(CommentButton.gameObject, true);
        NGUITools.SetActive(LikeButton.gameObject, true);
        NGUITools.SetActive(ReturnButton.gameObject, true);

        TextListPanel.alpha = 0;
        CommentListPanel.alpha = 1;

        m_currentData = data;
    }

    /// <summary>
    /// UniqueIndex는 서버에서 받아오는 TextUniqueIndex와 다릅니다.
    /// </summary>
    private void SetFreeBBSTextData(FreeBBSTextData data)
    {
        // A known UID keeps its stored UniqueIndex, so the list entry is replaced in place and its
        // slot is re-initialised with the current selection highlight.
        if(m_textDataDictionary.ContainsKey(data.TextUID) == true)
        {
            int uniqueIndex = m_textDataDictionary[data.TextUID].UniqueIndex;
            data.UniqueIndex = uniqueIndex;

            m_textDataDictionary[data.TextUID] = data;
            m_textDataList[uniqueIndex] = data;
            m_textSlotDictionary[data.TextUID].Init(data, (data.TextUID == m_selectedTextUID));
        }
        else
        {
            // The dictionary count equals the list length while both grow together; with 3 posts
            // the new one gets index 3 and lands at m_textDataList[3].
            int uniqueIndex = m_textDataDictionary.Count;
            data.UniqueIndex = uniqueIndex;

            m_textDataDictionary.Add(data.TextUID, data);
            m_textDataList.Add(data);
            m_textCount++;

            // Every new post gets a slot object, keyed by its TextUID in m_textSlotDictionary.
            {
                GameObject item = (GameObject)Instantiate(TextItem);
                FreeBBSTextSlot itemScript = item.GetComponent<FreeBBSTextSlot>();

                // The layer is copied from the grid, and scale and position are reset after
                // parenting, so the grid lays the row out like its siblings; Reposition runs after
                // each addition.
                item.transform.parent = TextGrid.transform;
                item.layer = TextGrid.gameObject.layer;

                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                TextGrid.Reposition();

                itemScript.Init(data, false);

                m_textSlotDictionary.Add(data.TextUID, itemScript);
            }

            // Only new posts move the paging cursor, so re-sent posts do not change what Next
            // requests.
            m_lastTextUID = data.TextUID;
        }
    }

    private void SetFreeBBSCommentData(FreeBBSCommentData data)
    {
        // Keyed by the comment's own UID, so a comment already known is replaced in place and
        // each other comment on the same post is added.
        if (m_commentDataDictionary.ContainsKey(data.CommentUID) == true)
        {
            // Re-sent comments keep their list position, mirroring the post handling.
            int uniqueIndex = m_commentDataDictionary[data.CommentUID].UniqueIndex;
            data.UniqueIndex = uniqueIndex;

            m_commentDataDictionary[data.CommentUID] = data;
            m_commentDataList[uniqueIndex] = data;
        }
        else
        {
            // New index equals the current count, for example index 2 for the third comment.
            int uniqueIndex = m_commentDataDictionary.Count;
            data.UniqueIndex = uniqueIndex;

            m_commentDataDictionary.Add(data.CommentUID, data);
            m_commentDataList.Add(data);
            m_commentCount++;
        }
    }

    public void Write()
    {
        // The flag must be set before OpenWritePopup, which reads it to choose blank or prefilled
        // fields.
        m_isWrite = true;
        OpenWritePopup();
    }

    public void Refresh()
    {
        // Cursor 0 asks for the first page; existing entries are not cleared, so posts that come
        // back again are matched by UID and replaced.
        m_net.ShowTextList(m_bbsType, 0);
        StartCoroutine(iWaitForRefreshTime());
    }

    /// <summary>
    /// Disables the button's collider and swaps its sprite for five seconds so Refresh cannot be
    /// repeated sooner.
    /// </summary>
    IEnumerator iWaitForRefreshTime()
    {
        RefreshButton.GetComponent<BoxCollider>().enabled = false;
        RefreshButton.normalSprite = "board_top_btn_refresh_disable";
        yield return new WaitForSeconds(5.0f);
        RefreshButton.normalSprite = "board_top_btn_refresh";
        RefreshButton.GetComponent<BoxCollider>().enabled = true;
    }

    public void Next()
    {
        m_net.ShowTextList(m_bbsType, m_lastTextUID);
    }

    public void RefreshContext(UInt64 uid)
    {

    }

    public void Modify()
    {
        m_isWrite = false;
        OpenWritePopup();
    }

    public void Comment()
    {

    }

    /// <summary>
    /// Sends a like as a comment of type Like with empty text on the selected post.
    /// </summary>
    public void Like()
    {
        NetLoading.Inst.StartLoading();
        m_net.SuccessCallback += SuccessLike;
        m_net.FailureCallback += FailureLike;

        m_net.WriteComment(m_bbsType, m_selectedTextUID, 0, (Byte)NetPacket.FreeBBSWriteCommentType.Like, string.Empty);
    }

    private void SuccessLike()
    {
        // Both handlers are detached first so a later request on m_net does not call them again.
        m_net.SuccessCallback -= SuccessLike;
        m_net.FailureCallback -= FailureLike;

        NetLoading.Inst.EndLoadingImmediately();

        // Throws if the selected post has no slot object, for example with no post selected (UID 0).
        m_textSlotDictionary[m_selectedTextUID].LikeUp();
    }

    private void FailureLike()
    {
        m_net.SuccessCallback -= SuccessLike;
        m_net.FailureCallback -= FailureLike;

        NetLoading.Inst.EndLoadingImmediately();

        UIManager.Inst.Popup_Message(TextEnum.FreeBBS_Error_Like);
    }

    /// <summary>
    /// Restores list mode: shows the post list, hides comments and resets the toolbar.
    /// </summary>
    public void Return()
    {
        TextListPanel.alpha = 1;
        CommentListPanel.alpha = 0;

        NGUITools.SetActive(WriteButton.gameObject, true);
        NGUITools.SetActive(RefreshButton.gameObject, true);
        NGUITools.SetActive(ModifyButton.gameObject, false);
        NGUITools.SetActive(CommentButton.gameObject, false);
        NGUITools.SetActive(LikeButton.gameObject, false);
        NGUITools.SetActive(ReturnButton.gameObject, false);
    }

    /// <summary>
    /// The yes-or-no handler is attached before the popup opens and detaches itself on either
    /// answer.
    /// </summary>
    public void DeleteText()
    {
        EventHub.Inst.OnYesOrNoSquence += DeleteTextYesOrNo;
        UIManager.Inst.Popup_YesOrNo(TextEnum.FreeBBS_Msg_DeleteText, null);
    }

    private void DeleteTextYesOrNo(bool isYes)
    {
        EventHub.Inst.OnYesOrNoSquence -= DeleteTextYesOrNo;

        // Nothing is sent when the answer is No.
        if (isYes == true)
        {
            NetLoading.Inst.StartLoading();
            m_net.SuccessCallback += SuccessDeleteText;
            m_net.FailureCallback += FailureDeleteText;

            m_net.DeleteText(m_bbsType, m_selectedTextUID);
        }
    }

    private void SuccessDeleteText()
    {
        m_net.SuccessCallback -= SuccessDeleteText;
        m_net.FailureCallback -= FailureDeleteText;

        NetLoading.Inst.EndLoadingImmediately();

        UInt64 deletedUID = m_selectedTextUID;
        if (m_textDataDictionary.ContainsKey(deletedUID) == true)
        {
            // Removes the post at its stored index, then renumbers every remaining entry so
            // UniqueIndex matches list position again. With A, B, C at 0, 1, 2, deleting B leaves
            // A at 0 and C moved from 2 to 1. Each item is written back to both collections so
            // both hold the updated index.
            m_textDataList.RemoveAt(m_textDataDictionary[deletedUID].UniqueIndex);
            m_textDataDictionary.Remove(deletedUID);
            for (int i = 0; i < m_textDataList.Count; i++)
            {
                FreeBBSTextData item = m_textDataList[i];
                item.UniqueIndex = i;
                m_textDataList[i] = item;
                m_textDataDictionary[item.TextUID] = item;
            }
        }
        // The row object is destroyed and the grid re-laid out; the selection is then cleared and
        // the toolbar returned to list mode.
        if (m_textSlotDictionary.ContainsKey(deletedUID) == true)
        {
            NGUITools.Destroy(m_textSlotDictionary[deletedUID].gameObject);
            m_textSlotDictionary.Remove(deletedUID);
            TextGrid.Reposition();
        }
        m_selectedTextUID = 0;

        Return();
    }

    private void FailureDeleteText()
    {
        m_net.SuccessCallback -= SuccessDeleteText;
        m_net.FailureCallback -= FailureDeleteText;

        NetLoading.Inst.EndLoadingImmediately();

        UIManager.Inst.Popup_Message(TextEnum.FreeBBS_Error_DeleteText);
    }

    /// <summary>
    /// Choosing the same UID again does nothing; otherwise the previous slot, if any, is looked up
    /// in the slot dictionary and unselected.
    /// </summary>
    public void SelectTextSlot(UInt64 selectedTextUID)
    {
        if (m_selectedTextUID != selectedTextUID)
        {
            if (m_selectedTextUID != 0)
            {
                m_textSlotDictionary[m_selectedTextUID].UnselectSlot();
            }

            m_selectedTextUID = selectedTextUID;
        }
    }

    public void ShowPreview(FreeBBSTextData data)
    {     
        // The sub menu is shown only for posts written by someone other than the local player.
        if(data.WriterUID != PlayerInfo.Inst.m_UID)
        {
            SubMenu.alpha = 1;
        }
        else
        {
            SubMenu.alpha = 0;
        }
       

        SlideCharacterUI.SetStage(STAGE_NAME);
        SlideCharacterUI.Rendering(data.Costume, true);

        m_currentData = data;
    }

    /// <summary>
    /// On success the screen returns to list mode; the comment is not removed from the local
    /// comment collections here.
    /// </summary>
    public void DeleteComment(UInt64 commentUID)
    {
        NetLoading.Inst.StartLoading();
        m_net.SuccessCallback += SuccessDeleteComment;
        m_net.FailureCallback += FailureDeleteComment;

        m_net.DeleteComment(m_bbsType, commentUID);
    }

    private void SuccessDeleteComment()
    {
        m_net.SuccessCallback -= SuccessDeleteComment;
        m_net.FailureCallback -= FailureDeleteComment;

        NetLoading.Inst.EndLoadingImmediately();

        Return();
    }

    private void FailureDeleteComment()
    {
        m_net.SuccessCallback -= SuccessDeleteComment;
        m_net.FailureCallback -= FailureDeleteComment;

        NetLoading.Inst.EndLoadingImmediately();

        UIManager.Inst.Popup_Message(TextEnum.FreeBBS_Error_DeleteText);
    }

    /// <summary>
    /// Gender is checked first. Items that cannot be bought lead to the shop cart if the cart check
    /// passes, otherwise to a message. Buyable costumes are wrapped in a Coordinate object
    /// registered with SceneManager.AddObject and handed to the shop. Scenes other than the three
    /// cases below do nothing.
    /// </summary>
    public void AddCart()
    {
        if (CustomFunction.GetGender(m_currentData.Costume.m_Figure) != PlayerInfo.Inst.Gender)
        {
            UIManager.Inst.Popup_Message(TextEnum.Ranking_Error_Gender);
            return;
        }

        if (CustomFunction.CheckBuyableItem(m_currentData.Costume) == false)
        {
            if(CustomFunction.CheckCartItem(m_currentData.Costume) == true)
            {
                if (SceneManager.NowScene == SCENE.SHOP)
                {
                    MenuBar_Shop shopCategoryMenu = FindObjectOfType<MenuBar_Shop>();
                    if(shopCategoryMenu != null)
                        shopCategoryMenu.Cart();

                    ShopBG shopBG = FindObjectOfType<ShopBG>();
                    if(shopBG != null)
                        shopBG.OnShop();
                }
                else
                {
                    // The shop scene is opened in coordinate mode through the ShopState value
                    // saved in PlayerPrefs.
                    PlayerPrefs.SetInt("ShopState", (int)ShopState.MAKE_COORDI);
                    SceneManager.Inst.LoadScene(SCENE.SHOP);
                }
            }
            else
            {
                UIManager.Inst.Popup_Message(TextEnum.Coordi_NoneBuyableItem);
            }

            return;
        }

        switch (SceneManager.NowScene)
        {
            case SCENE.WAITINGROOM:
                {
                    // In the waiting room, only the room master or a player who is not ready may
                    // leave for the shop.
                    if(Waitingroom_State.Inst.IsMaster == true || Waitingroom_State.Inst.IsPlayerReady == false)
                    {
                        GameObject obj = new GameObject("Coordinate");
                        SceneManager.Inst.AddObject = obj;
                        CoordinateObject coordi = obj.AddComponent<CoordinateObject>();
                        coordi.SetFigure(m_currentData.Costume);

                        MenuBar_Shop.InitNowGenger();
                        PlayerPrefs.SetInt("ShopState", (int)ShopState.MAKE_COORDI);
                        SceneManager.Inst.LoadScene(SCENE.SHOP);
                    }  
                    else
                    {
                        UIManager.Inst.Popup_Message(TextEnum.Popup_Error_ReadyToShop);
                    }
                }
                break;
            case SCENE.SHOP:
                {
                    GameObject obj = new GameObject("Coordinate");
                    SceneManager.Inst.AddObject = obj;
                    CoordinateObject coordi = obj.AddComponent<CoordinateObject>();
                    coordi.SetFigure(m_currentData.Costume);
                    // Already in the shop, the board closes and the coordinate goes straight to
                    // ShopUI instead of reloading the scene.
                    Close();
                    transform.root.FindChild("Shop").GetComponent<ShopUI>().CoordiAddCart(coordi);
                }
                break;
            case SCENE.LOBBY:
                {
                    GameObject obj = new GameObject("Coordinate");
                    SceneManager.Inst.AddObject = obj;
                    CoordinateObject coordi = obj.AddComponent<CoordinateObject>();
                    coordi.SetFigure(m_currentData.Costume);
                    MenuBar_Shop.InitNowGenger();
                    PlayerPrefs.SetInt("ShopState", (int)ShopState.MAKE_COORDI);
                    SceneManager.Inst.LoadScene(SCENE.SHOP);
                }
                break;
        }
    }

    /// <summary>
    /// The popup loads asynchronously, so the coroutine polls once per frame until it is ready,
    /// then fills it with the current post's writer and ends the loading overlay.
    /// </summary>
    public void OpenUserTooltip()
    {
        NetLoading.Inst.StartLoading();
        UIManager.Inst.PopupUI(UITYPE.POPUP_USERTOOLTIP);
        StartCoroutine(InitUserTooltip());
    }

    IEnumerator InitUserTooltip()
    {
        while (!UIManager.Inst.Loaded(UITYPE.POPUP_USERTOOLTIP))
        {
            yield return Yielders.EndOfFrame;
        }

        UserTooltipPopup userTooltip = UIManager.Inst.UIObj(UITYPE.POPUP_USERTOOLTIP).GetComponent<UserTooltipPopup>();
        userTooltip.Init(m_currentData.WriterName, m_currentData.WriterUID);
        NetLoading.Inst.EndLoadingImmediately();
    }

    /// <summary>
    /// Modify mode prefills the fields from the selected post, so a post that is in the dictionary
    /// must be selected.
    /// </summary>
    private void OpenWritePopup()
    {
        if (m_isWrite == true)
        {
            WriteTypeLabel.text = TextManager.Inst.GetText(TextEnum.FreeBBS_Msg_PopupTitle_Write);
            TitleInput.value = string.Empty;
            ContextInput.value = string.Empty;
        }
        else
        {
            WriteTypeLabel.text = TextManager.Inst.GetText(TextEnum.FreeBBS_Msg_PopupTitle_Modify);
            TitleInput.value = m_textDataDictionary[m_selectedTextUID].Title;
            ContextInput.value = m_textDataDictionary[m_selectedTextUID].Context;
        }

        WritePopup.alpha = 1;
    }

    public void CloseWritePopup()
    {
        WritePopup.alpha = 0;
    }

    /// <summary>
    /// Checks run in order: empty title, empty content, then filtering, which is applied to the
    /// content only. Text UID 0 creates a post, and the selected UID edits that post.
    /// </summary>
    public void OnCommitButton()
    {
        if(TitleInput.value == null || TitleInput.value == string.Empty)
        {
            UIManager.Inst.Popup_Message(TextEnum.FreeBBS_Error_EmpyTitle);
            return;
        }

        if (ContextInput.value == null || ContextInput.value == string.Empty)
        {
            UIManager.Inst.Popup_Message(TextEnum.FreeBBS_Error_EmpyContext);
            return;
        }

        if(TextManager.Inst.CheckFiltering(ContextInput.value) == true)
        {
            UIManager.Inst.Popup_Message(TextEnum.FreeBBS_Error_ContainSlang);
            return;
        }

        NetLoading.Inst.StartLoading();
        m_net.SuccessCallback += SuccessWrite;
        m_net.FailureCallback += FailureWrite;

        if(m_isWrite == true)
        {
            m_net.WriteText(m_bbsType, 0, TitleInput.value, ContextInput.value);
        }
        else
        {
            m_net.WriteText(m_bbsType, m_selectedTextUID, TitleInput.value, ContextInput.value);
        }
    }

    private void SuccessWrite()
    {
        m_net.SuccessCallback -= SuccessWrite;
        m_net.FailureCallback -= FailureWrite;

        NetLoading.Inst.EndLoadingImmediately();

        // On success the popup is hidden and Refresh reloads the first page, which also starts the
        // five-second refresh cooldown.
        WritePopup.alpha = 0;
        Refresh();
    }

    private void FailureWrite()
    {
        m_net.SuccessCallback -= SuccessWrite;
        m_net.FailureCallback -= FailureWrite;

        NetLoading.Inst.EndLoadingImmediately();

        UIManager.Inst.Popup_Message(TextEnum.FreeBBS_Error_WriteText);
    }
}
