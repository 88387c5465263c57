/*
 * Shows a character's profile window with three tabs: profile, guest book and collection.
 * Open(uid) asks the server for couple data and character info and starts a loading spinner. The
 * reply arrives through EventHub as RecvCharInfo, which cleans up the profile item ids, activates
 * the object and runs the Open coroutine. That coroutine waits for the decoration shop, selects
 * the profile tab and plays m_Tween forward. TweenFinish then runs SlideIn while m_isOpen is true,
 * or deactivates the object after Close. m_Info, m_GuestBookUID, m_State and m_isLoading are
 * shared across these steps, and replies to profile item, introduction and guest book requests
 * come back through callbacks and one-shot event subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterInfo_UI : MonoBehaviour
{
    private readonly string STATE_NAME = "Prefab/BG/M_Diary_bg";

    /// <summary>
    /// The values start at 1, so the default m_State of 0 matches no tab. Because of this, the
    /// first Profile() call does not return early.
    /// </summary>
    private enum State
    {
        Profile = 1,
        Guest,
        Collection
    }

    private NetScenario_CharacterInfo m_Net;

    [HideInInspector]
    public static CharacterInfo_UI Inst;

    [HideInInspector]
    public CharacterInfomation m_Info;
    /// <summary>
    /// Sent by ReadOldTalk as the second argument to m_Net.Read, to fetch guest book entries older
    /// than this talk.
    /// </summary>
    public ulong LastTalkUID;

    //캐릭터 정보 보여질 플레이어 UID
    public uint m_GuestBookUID;

    public UIWidget ProfilePanel;
    public UIWidget GuestBookPanel;
    public UIWidget CollectionPanel;
    public UIButton m_ProfileButton;
    public UIButton m_GuestButton;
    public UIButton m_CollectionButton;

    public UIButton m_DecorationButton;
    private readonly string strDecorationBT_On = "cha_top_btn_skin_on";
    private readonly string strDecorationBT_Off = "cha_top_btn_skin";

    public BoxCollider m_OptionColiider;
    public BoxCollider m_FamCollider;
    public BoxCollider m_CoupleCollider;
    public TweenPosition m_Tween;
    public Profile_UI m_ProfileScript;
    public GuestBook_UI m_GuestBookScript;
    public GameObject m_SubMenu;
    public GameObject m_CollectionMenu;
    public GameObject m_CordiButton;
    public GameObject m_DeleteAllButtonObject;
    public TweenPosition m_NameTween;
    public UILabel m_NameLabel;
    public CharacterWindowUI_Slide m_CharWin;
    public Collection_UI m_CollectionUI;
    public UITexture m_Background;
    public UITexture m_BackMask;
    private bool m_isChangeRendering;
    private UISprite VipSprite;

    private UILabel VipExpirationDayLabel;

    //Decoration
    public ProfileItemShop decorationShop;

    /// <summary>
    /// True from Open(uid) until the first of the in-game branch of RecvCharInfo, SlideIn or Close,
    /// each of which ends the NetLoading spinner once and clears the flag.
    /// </summary>
    private bool m_isLoading;
    private bool isDecorationOn;

    // Temp
    private bool isExpirationCheckItem;
    /// <summary>
    /// Hold the user's pending slot change from ChangeProfileItem until the server reply commits it
    /// in RecvChangeProfileItem.
    /// </summary>
    private COUPLE_TYPE changeTempType;
    private uint changeTempId;

    private State m_State;

    /// <summary>
    /// Keeps the filtered introduction until ChangeIntroduceResult learns whether the server
    /// accepted it.
    /// </summary>
    private string m_TempIntroduce;

    /// <summary>
    /// Set at the end of the Open coroutine and cleared in Close. TweenFinish uses it to choose
    /// between sliding in and fading out, and ChangeNickName ignores events while it is false.
    /// </summary>
    private bool m_isOpen;

    /// <summary>
    /// Returns a new array copied from the guest book's talk collection, in the order that
    /// collection's Values enumerate. Changing the array does not change the guest book.
    /// </summary>
    public TalkInfo[] TalkList
    {
        get
        {
            TalkInfo[] talkInfoList = new TalkInfo[m_GuestBookScript.m_TalkInfoList.Count];
            m_GuestBookScript.m_TalkInfoList.Values.CopyTo(talkInfoList, 0);
            return talkInfoList;
        }
    }

    /// <summary>
    /// Uses m_GuestBookUID, so it gives the right answer right after Open(uid), before m_Info is
    /// filled.
    /// </summary>
    public bool IsPlayer
    {
        get
        {
            if (PlayerInfo.Inst.m_UID == m_GuestBookUID)
            {
                return true;
            }
            return false;
        }
    }

    #region Init

    /// <summary>
    /// The sub-menu and collection menu are hidden and moved under the upper UI root, which takes
    /// them out of this window's hierarchy. For that reason OnDestroy destroys them explicitly.
    /// Sampling the tween at 0 puts the window at its start position before the first open.
    /// </summary>
    private void Awake()
    {
        NGUITools.SetActive(m_SubMenu, false);
        CustomFunction.MoveUpperUIRoot(m_SubMenu.transform, true, Vector3.zero);

        NGUITools.SetActive(m_CollectionMenu, false);
        CustomFunction.MoveUpperUIRoot(m_CollectionMenu.transform, true, m_CollectionMenu.transform.localPosition);

        m_Tween.Sample(0f, false);
        m_Tween.tweenFactor = 0f;
    }

    /// <summary>
    /// Inst is assigned here, not in Awake. FadeOut then deactivates the object right away, so the
    /// window stays hidden until RecvCharInfo activates it again.
    /// </summary>
    private void Start()
    {
        Inst = this;
        Init();
        FadeOut();
    }

    public void Init()
    {
        // The network component is added at runtime. The EventHub handlers subscribed here stay
        // attached while the object is inactive, which lets RecvCharInfo bring the window back.
        m_Net = gameObject.AddComponent<NetScenario_CharacterInfo>();

        GuestBookPanel.alpha = 0f;
        ProfilePanel.alpha = 1f;

        // Routes the server's reply to SendChangeProfileItem back into this window.
        m_Net.m_NetCharInfo.deletageChangeProfileItem = RecvChangeProfileItem;

        EventHub.Inst.OnRecvCharInfo += RecvCharInfo;
        EventHub.Inst.OnChangeNickName += ChangeNickName;
    }

    public void SceneLoadInit()
    {
        decorationShop.Initialize();
    }

    #endregion Init

    #region Deco

    /// <summary>
    /// ChangeProfileItemList
    /// 슬롯에서 Skin/Pose/Background 중 1종류씩 변경
    /// COUPLE_TYPE으로 구분 - 변경한 타입에 ID값을 전달
    /// </summary>
    public void ChangeProfileItem(COUPLE_TYPE type, uint id)
    {
        // The server takes all three slots at once, so the current triple is copied from m_Info
        // and only the chosen slot is replaced. For example, with Skin 12, Pose 1 and Background
        // 2, ChangeProfileItem(Skin, 20) sends (20, 1, 2), which SendChangeProfileItem turns into
        // (20, 0, 0). A type outside the three cases re-sends the current triple unchanged. m_Info
        // itself is only updated when the reply arrives.
        changeTempType = type;
        changeTempId = id;

        uint tempSkinId = m_Info.Skin;
        uint tempPoseId = m_Info.Pose;
        uint tempBackgroundId = m_Info.Background;

        switch (changeTempType)
        {
            case COUPLE_TYPE.Skin:
                tempSkinId = id;
                break;
            case COUPLE_TYPE.Pose:
                tempPoseId = id;
                break;
            case COUPLE_TYPE.Background:
                tempBackgroundId = id;
                break;
        }

        SendChangeProfileItem(tempSkinId, tempPoseId, tempBackgroundId);
    }

    /// <summary>
    /// SendChangeProfileItem
    /// UI의 색상/애니메이션 변경 - RecvChangeProfileItem((NetComponent_CharacterInfo))으로 완료(비동기 방식)
    /// </summary>
    private void SendChangeProfileItem(uint skin, uint pose, uint bg)
    {
        // Skin 3, pose 1 and background 2 are sent as 0. These are the same defaults that
        // ExpirationCheckItem and CheckDefaultItem write, so a default slot always goes out as 0
        // and skips the item lookup below.
        var skinId = skin == 3 ? 0 : skin;
        var poseId = pose == 1 ? 0 : pose;
        var bgId = bg == 2 ? 0 : bg;

        // Each nonzero id must exist in the profile item table and be of the matching type. All
        // three are checked and logged before the decision, so one bad id blocks the whole send.
        var isChangeAvailable = true;

        if(skinId != 0)
        {
            var itemData = ItemManager.Item.GetProfileItemInfo((int)skinId);
            if(itemData == null || itemData.Type != COUPLE_TYPE.Skin)
            {
                isChangeAvailable = false;
                Debug.LogError("Error SendChange Profile Item Skin ID : " + skinId);
            }
        }

        if(poseId != 0)
        {
            var itemData = ItemManager.Item.GetProfileItemInfo((int)poseId);
            if (itemData == null || itemData.Type != COUPLE_TYPE.Pose)
            {
                isChangeAvailable = false;
                Debug.LogError("Error SendChange Profile Item Pose ID : " + poseId);
            }
        }

        if(bgId != 0)
        {
            var itemData = ItemManager.Item.GetProfileItemInfo((int)bgId);
            if (itemData == null || itemData.Type != COUPLE_TYPE.Background)
            {
                isChangeAvailable = false;
                Debug.LogError("Error SendChange Profile Item Background ID : " + bgId);
            }
        }

        if (isChangeAvailable)
        {
            m_Net.m_NetCharInfo.SendChangeProfileItem(skinId, poseId, bgId);
        }
        else
        {
            // Nothing is sent on failure, so no RecvChangeProfileItem follows.
            UIManager.Inst.Popup_OK("Error - Change Profile Item", 0, 150, null);
        }
    }

    /// <summary>
    /// The first reply after RecvCharInfo clears isExpirationCheckItem is swallowed, because that
    /// send only re-stored values m_Info already holds. Later replies write the pending id into the
    /// matching m_Info field and refresh the shop slots. m_Info keeps the unmapped id, for example
    /// 3, not the 0 that was sent.
    /// </summary>
    private void RecvChangeProfileItem()
    {
        if (!isExpirationCheckItem)
        {
            isExpirationCheckItem = true;
            return;
        }

        switch (changeTempType)
        {
            case COUPLE_TYPE.Skin:
                m_Info.Skin = changeTempId;
                break;
            case COUPLE_TYPE.Pose:
                m_Info.Pose = changeTempId;
                break;
            case COUPLE_TYPE.Background:
                m_Info.Background = changeTempId;
                break;
        }

        decorationShop.RefreshSlot();
    }

    #endregion Deco

    #region End

    private void OnDestroy()
    {
        EventHub.Inst.OnRecvCharInfo -= RecvCharInfo;
        EventHub.Inst.OnChangeNickName -= ChangeNickName;

        Destroy(m_SubMenu);
        Destroy(m_CollectionMenu);
    }

    #endregion End

    #region Open

    private void RecvCharInfo(CharacterInfomation _infomation)
    {
        // An empty name is treated as a failed lookup, so the window closes. Close also ends the
        // loading spinner.
        if (_infomation.Name == string.Empty)
        {
            // '정보 확인 실패'
            UIManager.Inst.Popup_OK(TextEnum.CharacterInfo_Error01);
            Close();
            return;
        }

        // While a game is being played, the reply only stops the spinner and the window is not
        // shown.
        if (UIManager.IngamePlaying)
        {
            if (m_isLoading)
            {
                NetLoading.Inst.EndLoadingImmediately(false);
                m_isLoading = false;
            }
            return;
        }

        m_Info = _infomation;

        m_ProfileScript.SetInfo(_infomation);

        // The family button can only be clicked when the character belongs to a family, meaning
        // FamUID is nonzero.
        if (m_Info.FamUID == 0)
        {
            m_FamCollider.enabled = false;
        }
        else
        {
            m_FamCollider.enabled = true;
        }

        // For the local player, ids of the wrong type are zeroed, and ids that are zero or missing
        // from the inventory fall back to defaults. The result is then sent back to the server.
        // For example, a Skin 15 that is no longer in the inventory becomes 3 here and is sent as
        // 0.
        if (m_Info.UID == PlayerInfo.Inst.m_UID)
        {
            TempChangeID(ref m_Info.Skin, ref m_Info.Pose);

            ExpirationCheckItem(ref m_Info.Skin, 3);
            ExpirationCheckItem(ref m_Info.Pose, 1);
            ExpirationCheckItem(ref m_Info.Background, 2);

            isExpirationCheckItem = false;
            SendChangeProfileItem(m_Info.Skin, m_Info.Pose, m_Info.Background);
        }
        else
        {
            // Other players' items are not checked against the local inventory. Only ids of the
            // wrong type are zeroed, and zero ids are replaced with defaults for display.
            TempChangeID(ref m_Info.Skin, ref m_Info.Pose);

            CheckDefaultItem(ref m_Info.Skin, 3);
            CheckDefaultItem(ref m_Info.Pose, 1);
            CheckDefaultItem(ref m_Info.Background, 2);
        }

        // The object must be active before StartCoroutine, because Unity cannot start a coroutine
        // on an inactive GameObject.
        NGUITools.SetActive(gameObject, true);
        StartCoroutine(Open());
    }

    /// <summary>
    /// Sets a skin or pose id to 0 when it names an existing item of another type. An unknown skin
    /// id shows a popup and returns before the pose is checked. Background is not checked here.
    /// </summary>
    private void TempChangeID(ref uint skinId, ref uint poseId)
    {
        if(skinId != 0)
        {
            var item = ItemManager.Item.GetProfileItemInfo((int)skinId);
            if(item != null)
            {
                if (item.Type != COUPLE_TYPE.Skin)
                {
                    skinId = 0;
                }
            }
            else
            {
                UIManager.Inst.Popup_OK("Error - Profile ChangeID", 0, 150, null);
                Debug.LogError(string.Format("Error TempChange - CheckID : {0}, CheckType : {1}", skinId, COUPLE_TYPE.Skin.ToString()));
                return;
            }
        }

        if (poseId != 0)
        {
            var item = ItemManager.Item.GetProfileItemInfo((int)poseId);
            if (item != null)
            {
                if (item.Type != COUPLE_TYPE.Pose)
                {
                    poseId = 0;
                }
            }
            else
            {
                UIManager.Inst.Popup_OK("Error - Profile ChangeID", 0, 150, null);
                Debug.LogError(string.Format("Error TempChange - CheckID : {0}, CheckType : {1}", poseId, COUPLE_TYPE.Pose.ToString()));
                return;
            }
        }
    }

    /// <summary>
    /// Replaces an id with defaultId when it is 0 or not found in the PROFILEITEM inventory. For
    /// example, id 15 with no inventory entry and defaultId 1 becomes 1.
    /// </summary>
    private void ExpirationCheckItem(ref uint id, int defaultId)
    {
        if (id != 0)
        {
            var item = ItemManager.Inventory.GetInvenItem(TABLE_TYPE.PROFILEITEM, (int)id);
            if (item == null)
            {
                id = (uint)defaultId;
            }
        }
        else
        {
            id = (uint)defaultId;
        }
    }

    private void CheckDefaultItem(ref uint id, int defaultId)
    {
        if (id == 0)
        {
            id = (uint)defaultId;
        }
    }

    /// <summary>
    /// Updates the name only when the window is open and showing the renamed player.
    /// </summary>
    private void ChangeNickName(uint _uid, string _newName)
    {
        if (m_isOpen && m_Info != null && m_Info.UID == _uid)
        {
            m_Info.Name = _newName;
            m_ProfileScript.SetInfo(m_Info);
            m_NameLabel.text = _newName;
        }
    }

    //패밀리 최초 방문
    public void VisitFam()
    {
        // Does nothing when the character has no family name.
        if (m_Info.FamName != string.Empty)
        {
            FamManager.Inst.OpenFamWindow(m_Info.FamName, m_Info);
        }
    }

    //커플 가구 상점으로
    public void OpenCoupleUI()
    {
        // Without couple data there is nothing to open, so a popup is shown and the inventory is
        // not refreshed.
        if (CoupleManager.Inst.GetCoupleData() == null)
        {
            UIManager.Inst.Popup_OK(TextEnum.Couple_NotCouple);
            return;
        }

        CoupleManager.Inst.RefreshInventory();
        // Run by the couple hub, which stays active: this window is inactive while closed (the menu bar opens it from the lobby).
        CoupleManager.Inst.StartCoroutine(Co_LoadCoupleInventory());
    }

    /// <summary>
    /// Toggles the decoration shop and swaps the button sprite to match. It only works on the local
    /// player's own profile. Each Open coroutine resets it to off.
    /// </summary>
    public void OpenDecorationShop()
    {
        if (IsPlayer == false)
        {
            return;
        }

        isDecorationOn = !isDecorationOn;
        if (isDecorationOn)
        {
            m_DecorationButton.normalSprite = strDecorationBT_On;
            decorationShop.Show();
        }
        else
        {
            m_DecorationButton.normalSprite = strDecorationBT_Off;
            decorationShop.Hide();
        }
    }

    /// <summary>
    /// Checks once per end of frame until the couple inventory is no longer pending, then adds the
    /// couple UI scene.
    /// </summary>
    private IEnumerator Co_LoadCoupleInventory()
    {
        while (CoupleManager.Inst.GetWaitForInventory())
        {
            yield return Yielders.EndOfFrame;
        }

        SceneManager.Inst.CreateUI_AddScene(UITYPE.COUPLE_UI);
    }

    //소개글 변경
    public void ChangeIntroduce(UIInput _introduce)
    {
        // Only the owner can edit the introduction. Text that fails the filter is rejected before
        // anything is sent.
        if (!IsPlayer)
        {
            return;
        }

        string intro = _introduce.value;

        //필터링 체크
        if (TextManager.Inst.CheckFiltering(intro))
        {
            UIManager.Inst.Popup_Message(TextEnum.Filtering_Error1);
            return;
        }

        //특수문자 체크
        intro = TextManager.Inst.CheckSpecialCharacter(intro);

        // The result handler is subscribed before the request and removes itself when called. The
        // text is kept in m_TempIntroduce so it can be applied only on success.
        EventHub.Inst.OnSuccessSquence_Popup += ChangeIntroduceResult;
        m_Net.ChangeIntroduce(intro);
        m_TempIntroduce = intro;
    }

    private void ChangeIntroduceResult(bool _isSuccess)
    {
        // Unsubscribing first makes this a one-shot handler for a single request.
        EventHub.Inst.OnSuccessSquence_Popup -= ChangeIntroduceResult;

        if (_isSuccess)
        {
            m_Info.Introduce = m_TempIntroduce;
            m_ProfileScript.ChangeIntroduce(m_TempIntroduce);
        }
    }

    /// <summary>
    /// The delete-all button is shown only on the local player's own page. Couple data and
    /// character info are requested in parallel. Couple data finishes in LoadedCoupleData through
    /// NextEvent, and character info finishes in RecvCharInfo.
    /// </summary>
    public void Open(uint _uid)
    {
        if (PlayerInfo.Inst.m_UID == _uid)
        {
            m_DeleteAllButtonObject.SetActive(true);
        }
        else
        {
            m_DeleteAllButtonObject.SetActive(false);
        }

        UIManager.Inst.CloseSlideMenu();

        m_GuestBookUID = _uid;

        CoupleManager.Inst.NextEvent = new EventDelegate(LoadedCoupleData);
        CoupleManager.Inst.ReqCoupleData(_uid);

        m_Net.ReqInfo(_uid);
        m_isLoading = true;
        NetLoading.Inst.StartLoading();
    }

    private void LoadedCoupleData()
    {
        // Clearing NextEvent keeps this handler from running on a later couple-data request. The
        // couple button can only be clicked when couple data exists.
        CoupleManager.Inst.NextEvent = null;

        if (CoupleManager.Inst.GetCoupleData() == null)
        {
            m_CoupleCollider.enabled = false;
        }
        else
        {
            m_CoupleCollider.enabled = true;
        }
    }

    /// <summary>
    /// Checks each frame until the decoration shop finishes refreshing, then cancels any pending
    /// FadeOut invoke so the window is not deactivated while opening.
    /// </summary>
    private IEnumerator Open()
    {
        // Decoration Data
        decorationShop.RefreshUI();

        while (!decorationShop.isDone)
        {
            yield return null;
        }

        CancelInvoke("FadeOut");

        m_NameLabel.text = m_Info.Name;

        EventHub.OpenHalfPopup(true);

        // m_State is set to Collection so that Profile() does not return early and always applies
        // the profile tab layout.
        m_State = State.Collection;
        Profile();

        m_Tween.PlayForward();
        UIManager.Inst.m_State = MenuState.CHACRATER_INFO;
        m_CharWin.SetCam(true, false, false);

        // Set after PlayForward. TweenFinish reads this flag when the tween ends to decide whether
        // to slide in.
        m_isOpen = true;

        EventHub.FullSlideMenu(true);

        // The decoration button appears only on the local player's own profile and always starts
        // in the off state.
        if (IsPlayer)
        {
            m_DecorationButton.gameObject.SetActive(true);
            m_DecorationButton.normalSprite = strDecorationBT_Off;
            isDecorationOn = false;
        }
        else
        {
            m_DecorationButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reversing the tween with m_isOpen false makes TweenFinish deactivate the object at the end.
    /// Profile, guest book and rendered character are cleared so the next open starts empty. The
    /// spinner is ended here in case Close runs before SlideIn, for example from the empty-name
    /// error path.
    /// </summary>
    public void Close()
    {
        m_isChangeRendering = false;
        CancelInvoke("SlideIn");
        EventHub.OpenHalfPopup(false);

        m_Tween.PlayReverse();
        UIManager.Inst.m_State = MenuState.NONE;
        m_CharWin.SetCam(false, false, false);
        m_ProfileScript.Reset();
        Reset();
        m_isOpen = false;

        EventHub.FullSlideMenu(false);

        SlideOut();

        if (m_isLoading)
        {
            NetLoading.Inst.EndLoadingImmediately(false);
            m_isLoading = false;
        }
    }

    /// <summary>
    /// Runs at both ends of the window tween. After opening it slides content in, and after closing
    /// it deactivates the window.
    /// </summary>
    public void TweenFinish()
    {
        if (m_isOpen)
        {
            StartCoroutine(SlideIn());
        }
        else
        {
            FadeOut();
        }
    }

    public void Option()
    {
        UIManager.Inst.CreateUI(UITYPE.CHARACTERINFO_OPTOIN);
    }

    /// <summary>
    /// Ends the spinner, then waits each frame until the decoration background is ready. After that
    /// it renders the character and slides the pose in through the load callback.
    /// </summary>
    private IEnumerator SlideIn()
    {
        if (m_isLoading)
        {
            NetLoading.Inst.EndLoadingImmediately(false);
            m_isLoading = false;
        }

        CancelInvoke("EndNameSlide");

        decorationShop.SlideInBackground();
        while (!decorationShop.isInitBackground)
        {
            yield return null;
        }

        m_CharWin.Rendering(m_Info.Char, true);
        m_CharWin.loadingSuccessCallback = ()=>
        {
            decorationShop.SlideInPose();
        };

        NGUITools.SetActive(m_SubMenu, true);
        m_NameTween.ResetToBeginning();
        m_NameTween.PlayForward();
        m_GuestBookScript.Init();

        // The name tween is replayed from its start. EndNameSlide runs 0.1 seconds after the
        // tween's duration and places the name at its final position. Cancelling it earlier keeps
        // an older invoke from firing mid-slide.
        Invoke("EndNameSlide", m_NameTween.duration + 0.1f);
    }

    /// <summary>
    /// Hides both menus and puts the name label back at the tween start, so the next SlideIn begins
    /// from there.
    /// </summary>
    private void SlideOut()
    {
        CancelInvoke("EndNameSlide");
        NGUITools.SetActive(m_SubMenu, false);
        NGUITools.SetActive(m_CollectionMenu, false);
        m_NameTween.transform.localPosition = m_NameTween.from;
    }

    private void EndNameSlide()
    {
        m_NameTween.transform.localPosition = m_NameTween.to;
    }

    private void FadeOut()
    {
        NGUITools.SetActive(gameObject, false);
    }

    /// <summary>
    /// Clears profile and guest book content, scrolls the guest book to the top and removes the
    /// rendered character.
    /// </summary>
    private void Reset()
    {
        m_ProfileScript.RemoveAll();
        m_GuestBookScript.RemoveAll();
        m_GuestBookScript.MoveTop();
        m_CharWin.Remove(true);
    }

    #endregion Open

    #region Tap

    /// <summary>
    /// Does nothing if the profile tab is already showing. If a collection preview replaced the
    /// rendered character, m_Info.Char is rendered again. The coordinate button is offered only on
    /// other players' pages, and the option collider is enabled only on the local player's own
    /// page.
    /// </summary>
    public void Profile()
    {
        if (m_State == State.Profile)
        {
            return;
        }

        m_BackMask.enabled = false;
        if (m_isChangeRendering)
        {
            m_isChangeRendering = false;
            m_CharWin.Rendering(m_Info.Char, true);
        }

        ProfilePanel.alpha = 1f;
        GuestBookPanel.alpha = 0f;
        CollectionPanel.alpha = 0f;

        m_State = State.Profile;

        m_ProfileButton.normalSprite = "cha_tab_01profile_on";
        m_GuestButton.normalSprite = "cha_tab_02guest_off";
        m_CollectionButton.normalSprite = "cha_tab_03collection_off";

        if (PlayerInfo.Inst.m_UID == m_GuestBookUID)
        {
            NGUITools.SetActive(m_CordiButton, false);
            m_OptionColiider.enabled = true;
        }
        else
        {
            NGUITools.SetActive(m_CordiButton, true);
            m_OptionColiider.enabled = false;
        }
        NGUITools.SetActive(m_CollectionMenu, false);
    }

    /// <summary>
    /// Same flow as Profile, but the background mask is enabled and the guest book spring is reset
    /// before the guest book panel is shown.
    /// </summary>
    public void Guest()
    {
        if (m_State == State.Guest)
        {
            return;
        }
        m_BackMask.enabled = true;
        if (m_isChangeRendering)
        {
            m_isChangeRendering = false;
            m_CharWin.Rendering(m_Info.Char, true);
        }
        m_GuestBookScript.ResetSpring();

        ProfilePanel.alpha = 0f;
        GuestBookPanel.alpha = 1f;
        CollectionPanel.alpha = 0f;

        m_State = State.Guest;

        m_ProfileButton.normalSprite = "cha_tab_01profile_off";
        m_GuestButton.normalSprite = "cha_tab_02guest_on";
        m_CollectionButton.normalSprite = "cha_tab_03collection_off";

        if (PlayerInfo.Inst.m_UID == m_GuestBookUID)
        {
            NGUITools.SetActive(m_CordiButton, false);
            m_OptionColiider.enabled = true;
        }
        else
        {
            NGUITools.SetActive(m_CordiButton, true);
            m_OptionColiider.enabled = false;
        }
        NGUITools.SetActive(m_CollectionMenu, false);
    }

    public void Collection()
    {
        if (m_State == State.Collection)
        {
            return;
        }
        m_BackMask.enabled = true;
        // The local player's collection is read straight from CollectionManager. For other players
        // the data is requested first, and touch input stays off until GetCollection finishes.
        if (m_Info.UID == PlayerInfo.Inst.m_UID)
        {
            m_GuestBookScript.ResetSpring();

            ProfilePanel.alpha = 0f;
            GuestBookPanel.alpha = 0f;
            CollectionPanel.alpha = 1f;

            m_State = State.Collection;

            m_ProfileButton.normalSprite = "cha_tab_01profile_off";
            m_GuestButton.normalSprite = "cha_tab_02guest_off";
            m_CollectionButton.normalSprite = "cha_tab_03collection_on";

            m_CollectionUI.SetCollection(CollectionManager.Inst.GetColletionData(), PlayerInfo.Inst.m_UID);

            NGUITools.SetActive(m_CordiButton, false);
            m_OptionColiider.enabled = true;
            NGUITools.SetActive(m_CollectionMenu, true);
        }
        else
        {
            TouchCtrl.setTouchUI(false);
            CollectionManager.Inst.LoadCollectionData(m_Info.UID, CustomFunction.GetGender(m_Info.Char.m_Figure));
            StartCoroutine(GetCollection());
        }
    }

    /// <summary>
    /// Checks once per end of frame until CollectionManager finishes loading. It then shows that
    /// player's collection and turns touch input back on.
    /// </summary>
    private IEnumerator GetCollection()
    {
        while (CollectionManager.Inst.m_isLoading)
        {
            yield return Yielders.EndOfFrame;
        }

        m_GuestBookScript.ResetSpring();

        ProfilePanel.alpha = 0f;
        GuestBookPanel.alpha = 0f;
        CollectionPanel.alpha = 1f;

        m_State = State.Collection;

        m_ProfileButton.normalSprite = "cha_tab_01profile_off";
        m_GuestButton.normalSprite = "cha_tab_02guest_off";
        m_CollectionButton.normalSprite = "cha_tab_03collection_on";

        m_CollectionUI.SetCollection(CollectionManager.Inst.GetColletionData(m_Info.UID), m_Info.UID);
        NGUITools.SetActive(m_CollectionMenu, true);

        NGUITools.SetActive(m_CordiButton, false);
        m_OptionColiider.enabled = true;
        TouchCtrl.setTouchUI(true);
    }
    #endregion Tap

    #region Collection

    /// <summary>
    /// Renders a preview figure from the collection and sets m_isChangeRendering. Switching to the
    /// profile or guest tab later re-renders m_Info.Char.
    /// </summary>
    public void CollectionRenderingChar(FigureChar _figureChar)
    {
        m_CharWin.Rendering(_figureChar, true);
        m_CollectionUI.SetFigureChar(_figureChar);
        m_isChangeRendering = true;
    }

    /// <summary>
    /// Keeps the previewed figure as the character's own by storing it in m_Info.Char. Clearing the
    /// flag stops a tab switch from reverting it.
    /// </summary>
    public void ChangeRenderingChar(FigureChar _figureChar)
    {
        m_Info.Char = _figureChar;
        m_isChangeRendering = false;
    }

    #endregion Collection

    #region GuestBook

    //글쓰기
    public void AddComment(UIInput _commment)
    {
        // Posting is refused when chatting is blocked or the message is only whitespace. Line
        // breaks are then removed and the text is filtered and cleaned. The input is cleared right
        // after the send, without waiting for the result.
        if (PlayerInfo.Inst.m_isBlockChatting)
        {
            UIManager.Inst.Popup_Message(TextEnum.BlockChatting);
            return;
        }

        string msg = _commment.value;

        if (msg.Trim() == string.Empty)
        {
            UIManager.Inst.Popup_Message(TextEnum.Shout_Error_NoneMsg);
            return;
        }
        msg = msg.Replace("\n", string.Empty);
        msg = msg.Replace("\r", string.Empty);

        //필터링 체크
        if (TextManager.Inst.CheckFiltering(msg))
        {
            UIManager.Inst.Popup_Message(TextEnum.Filtering_Error1);
            return;
        }

        //특수문자 체크
        msg = TextManager.Inst.CheckSpecialCharacter(msg);

        // WaitWirte removes itself on the first result and reloads the guest book on success.
        EventHub.Inst.OnSuccessSquence_Popup += WaitWirte;

        m_Net.Write(msg);
        _commment.value = string.Empty;

        // Posting on someone else's page, judged by name, also mails them the comment. The mail
        // text is the guest book prefix text followed directly by the message, with no separator
        // added.
        if (m_Info.Name != PlayerInfo.Inst.NickName)
        {
            var contentMessage = string.Format("{0}{1}", TextManager.Inst.GetText(TextEnum.GuestBook_Comment), msg);
            MailManager.Inst.SendMail(eMailType.Mail_Letter, m_Info.Name, string.Empty, contentMessage, eItemType.Item_Beat, 0, DAY.NONE, PRICE_TYPE.NONE);
        }

        m_GuestBookScript.MoveTop();
    }

    //이전글 읽기
    public void ReadOldTalk()
    {
        // Asks for entries before LastTalkUID from the guest book being shown.
        m_Net.Read(m_GuestBookUID, LastTalkUID);
    }

    //삭제
    public void Delete(ulong _talkUID)
    {
        m_Net.Del(_talkUID);
    }

    #endregion GuestBook

    #region Option

    // 코디 
    public void Cordi()
    {
        // Copying an outfit is refused for the local player's own character, for a character of
        // the other gender, or while the player is ready in the waiting room.
        if (m_Info.Name == PlayerInfo.Inst.NickName)
        {
            return;
        }

        if (CustomFunction.GetGender(m_Info.Char.m_Figure) != PlayerInfo.Inst.Gender)
        {
            UIManager.Inst.Popup_Message(TextEnum.Ranking_Error_Gender);
            return;
        }

        if (SceneManager.NowScene == SCENE.WAITINGROOM && Waitingroom_State.Inst.IsPlayerReady)
        {
            UIManager.Inst.Popup_Message(TextEnum.Popup_Error_ReadyToShop);
            return;
        }

        // If the outfit cannot be bought, the player is sent to the cart when the outfit has cart
        // items. In the shop this opens the cart directly, and elsewhere a ShopState preference is
        // saved before the shop scene loads. Otherwise a popup explains that nothing can be
        // bought.
        if (CustomFunction.CheckBuyableItem(m_Info.Char) == false)
        {
            if (CustomFunction.CheckCartItem(m_Info.Char))
            {
                if (SceneManager.NowScene == SCENE.SHOP)
                {
                    var menuBar = FindObjectOfType<MenuBar_Shop>();
                    if (menuBar != null)
                    {
                        menuBar.Cart();
                    }
                    var shopBg = FindObjectOfType<ShopBG>();
                    if (shopBg != null)
                    {
                        shopBg.OnShop();
                    }
                }
                else
                {
                    PlayerPrefs.SetInt("ShopState", 2);
                    SceneManager.Inst.LoadScene(SCENE.SHOP);
                }
            }
            else
            {
                UIManager.Inst.Popup_Message(TextEnum.Coordi_NoneBuyableItem);
            }
            return;
        }

        // A Coordinate object carrying the figure is created before leaving for the shop. In the
        // waiting room this needs the room master or a player who is not ready. In the shop it
        // closes this window and adds the figure to the cart. Scenes not listed do nothing.
        switch (SceneManager.NowScene)
        {
            case SCENE.WAITINGROOM:
                if (Waitingroom_State.Inst.IsMaster || Waitingroom_State.Inst.IsPlayerReady == false)
                {
                    CoordinateObject coordinate = new GameObject("Coordinate").AddComponent<CoordinateObject>();
                    coordinate.SetFigure(m_Info.Char);
                    MenuBar_Shop.InitNowGenger();
                    PlayerPrefs.SetInt("ShopState", 2);
                    SceneManager.Inst.LoadScene(SCENE.SHOP);
                }
                else
                {
                    UIManager.Inst.Popup_Message(TextEnum.Popup_Error_ReadyToShop);
                }
                break;
            case SCENE.SHOP:
                CoordinateObject myCoordi = new GameObject("Coordinate").AddComponent<CoordinateObject>();
                myCoordi.SetFigure(m_Info.Char);
                Close();

                var shopUi = transform.root.FindChild("Shop").GetComponent<ShopUI>();
                shopUi.CoordiAddCart(myCoordi);
                break;
            case SCENE.LOBBY:
                CoordinateObject parells = new GameObject("Coordinate").AddComponent<CoordinateObject>();
                parells.SetFigure(m_Info.Char);
                MenuBar_Shop.InitNowGenger();
                PlayerPrefs.SetInt("ShopState", 2);
                SceneManager.Inst.LoadScene(SCENE.SHOP);
                break;
        }
    }

    /// <summary>
    /// One-shot result handler for AddComment. On success the guest book is read again for the page
    /// being shown.
    /// </summary>
    private void WaitWirte(bool _isSuccess)
    {
        EventHub.Inst.OnSuccessSquence_Popup -= WaitWirte;

        if (_isSuccess)
        {
            m_Net.Read(Inst.m_GuestBookUID);
        }
    }

    private void RefreshVipSprite(VIP_Grade grade, string expirationDay)
    {
        // None clears the label and returns before formatting. Each other listed grade sets the
        // sprite name and then fills the label with the expiration day.
        switch (grade)
        {
            case VIP_Grade.None:
                VipSprite.spriteName = string.Empty;
                VipExpirationDayLabel.text = string.Empty;
                return;
            case VIP_Grade.Bronze:
                VipSprite.spriteName = string.Empty;
                break;
            case VIP_Grade.Silver:
                VipSprite.spriteName = string.Empty;
                break;
            case VIP_Grade.Gold:
                VipSprite.spriteName = string.Empty;
                break;
            case VIP_Grade.VIP:
                VipSprite.spriteName = string.Empty;
                break;
            case VIP_Grade.VVIP:
                VipSprite.spriteName = string.Empty;
                break;
        }
        VipExpirationDayLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.FamEvent_Contribution_DayText), expirationDay);
    }

    /// <summary>
    /// Passes the callback to the network layer, which reports whether deleting all entries
    /// succeeded.
    /// </summary>
    public void DeleteAll(Action<bool> func)
    {
        m_Net.DeleteAll(func);
    }

    #endregion Option
}
