/*
 * Manages chat macros grouped into tabs of six. Each macro is stored Base64-encoded in PlayerPrefs
 * under "Macro" plus a global index, and the active tab number is stored under MACRO_TAP_INDEX.
 * Awake restores the tab, fills the six labels, hides locked tabs and places the add button on the
 * first locked tab. EditMacro opens the touch keyboard, and Update saves its text once input is
 * done. AddTap asks for confirmation and uses the extension item; the OnRefreshMacroPopup event
 * then runs iRefreshCash, which raises MacroLevel and switches to the new tab.
 */
using System.Collections;

using System.Text;
using UnityEngine;
public class MacroPopup : MonoBehaviour {
   
    /// <summary>
    /// Macros per tab: the global index is (tab - 1) * 6 + slot, so tab 2 slot 3 is stored as
    /// Macro9.
    /// </summary>
    private const int MAXSIZE = 6;

    public UILabel[] MacroLabelArray;
    public UISprite[] MacroTap;
    public UISprite AddMacroButton;

    private int m_currentMacroIndex;
    /// <summary>
    /// Tab number is one-based, so every array lookup uses m_currentTap - 1.
    /// </summary>
    private int m_currentTap = 1;
    private bool m_isOpen;
    private bool m_isHideLayer;

    private const string MACROTAP_INDEX = "MACRO_TAP_INDEX";

    /// <summary>
    /// Set while iRefreshCash holds the net loading overlay, so that OnDestroy can end the overlay
    /// if the popup goes away first.
    /// </summary>
    private bool m_waitingForLoading;
    private ItemInfo m_macroExtendItem;
    private UIButton[] m_macroTapButton;
    private TouchScreenKeyboard m_currentKeyBoard;

    private MacroWindowButton_InGame m_macroButton;
    private WaitingRoomShortCut m_shortCut;


    void Awake() {
        // 현재 저장된 매크로 탭 로드
        if (PlayerPrefs.HasKey(MACROTAP_INDEX)) {
            m_currentTap = PlayerPrefs.GetInt(MACROTAP_INDEX);
        }
        // 매크로 라벨 load
        LoadMacroLabel();

        // 매크로 확장 여부에 따른 매크로 탭 숨기기
        for (int i = PlayerInfo.Inst.MacroLevel + 1; i < 3; ++i) {
            // With MacroLevel 0, tabs at indices 1 and 2 are hidden; at level 1 only index 2 is
            // hidden.
            NGUITools.SetActive(MacroTap[i].gameObject, false);
        }

        // 매크로 확장 버튼 위치조정
        if (MacroTap.Length > PlayerInfo.Inst.MacroLevel + 1) {
            // The add button takes the position of the first locked tab, and is hidden when no
            // such tab exists.
            AddMacroButton.transform.localPosition = MacroTap[PlayerInfo.Inst.MacroLevel + 1].transform.localPosition;
        }
        else {
            NGUITools.SetActive(AddMacroButton.gameObject, false);
        }

        // 랭킹 탭 UIButton 컴포넌트 캐싱
        m_macroTapButton = new UIButton[MacroTap.Length];
        for (int i = 0; i < MacroTap.Length; ++i) {
            m_macroTapButton[i] = MacroTap[i].GetComponent<UIButton>();
        }
        // 기본 선택된 탭 on으로 변경
        m_macroTapButton[m_currentTap - 1].normalSprite = m_macroTapButton[m_currentTap - 1].normalSprite + "_on";

        m_isOpen = false;
        // The child UIInput is removed; text entry goes through TouchScreenKeyboard in EditMacro.
        Destroy(GetComponentInChildren<UIInput>());

        EventHub.Inst.OnRefreshMacroPopup += RefreshMacroTap;
    }
    void OnDestroy() {
        EventHub.Inst.OnRefreshMacroPopup -= RefreshMacroTap;
        // The overlay is ended only if this popup started it and the loading count is still above
        // zero.
        if (m_waitingForLoading && NetLoading.Inst.GetLoadingCount() > 0) {
            NetLoading.Inst.EndLoadingImmediately(false);
        }
    }

    #region 매크로 로드 관련

    /// <summary>
    /// 우측 하단에 출력되는 스크롤 뷰의 매크로 버튼 라벨 로드.
    /// </summary>
    void LoadMacroLabel() {
        // Tab 2 covers global indices 6 to 11, which are written to labels 0 to 5.
        int startIndex = (m_currentTap - 1) * MAXSIZE;
        int maxIndex = m_currentTap * MAXSIZE;
        for (int i = startIndex; i < maxIndex; ++i) {
            string macro = LoadMacro(i);
            MacroLabelArray[i % MAXSIZE].text = macro;
        }
    }
    void Update() {
        if (m_currentKeyBoard != null) {
            // The keyboard is polled each frame. Its text is saved once input is done, and the
            // reference is then dropped so the save happens only once.
            if (m_currentKeyBoard.done) {
                SaveMacro(m_currentMacroIndex, m_currentKeyBoard.text);
                m_currentKeyBoard = null;
            }
            // 최대 20자 제한
            else if (m_currentKeyBoard.text.Length > 20) {
                // Text longer than 20 characters is cut back while the player is still typing.
                m_currentKeyBoard.text = m_currentKeyBoard.text.Remove(20);
            }
        }
    }

    /// <summary>
    /// 대기방, 게임 내에서 채팅 메시지 입력 창에 매크로를 등록시킨다.
    /// </summary>
    /// <param name="index"> 매크로 버튼 인덱스 </param>
    public void ChatMacro(int index) {
        string message = Helper.GetLimitedChatMessage(MacroLabelArray[index].text);
        ChattingManager.Inst.InputChatting(message);
    }

    /// <summary>
    /// 매크로를 key는 인덱스, value는 입력된 내용으로 Prefab에 저장 한다.
    /// </summary>
    /// <param name="index"> 매크로 버튼 인덱스 </param>
    /// <param name="msg"> 저장할 메시지 </param>
    public void SaveMacro(int index, string msg) {
        // 아무 내용도 없는 경우
        if (msg.Trim() == string.Empty) {
            UIManager.Inst.Popup_Message(TextEnum.Shout_Error_NoneMsg);
            return;
        }

        // 차단 필터 내용이 있는지 확인
        if (TextManager.Inst.CheckFiltering(msg)) {
            UIManager.Inst.Popup_Message(TextEnum.Filtering_Error1);
            return;
        }

        // 저장할 키.
        string key = string.Format("Macro{0}", index);

        // 특수 문자 체크
        string saveMsg = TextManager.Inst.CheckSpecialCharacter(msg);

        // BASE64 변환
        PlayerPrefs.SetString(key, Helper.EncodingBase64(saveMsg));
        // index % 6 picks the label slot within the tab, so index 13 writes label 1.
        MacroLabelArray[index % MAXSIZE].text = saveMsg;
    }

    /// <summary>
    /// 매크로를 key는 인덱스, value는 입력된 내용으로 Prefab에서 불러오기
    /// </summary>
    /// <param name="index"> 저장할 인덱스 </param>
    /// <returns> 매크로 버튼 라벨 </returns>
    public string LoadMacro(int index) {

        string loadKey = string.Format("Macro{0}", index);
        string loadValue = string.Empty;
        if (PlayerPrefs.HasKey(loadKey) == true) {
            loadValue = Helper.DecodingBase64(PlayerPrefs.GetString(loadKey));
        }
        else {
            // A missing key gets a default chosen by slot position, so slot 0 of each of the three
            // tabs gets Macro_Default1. Indices above 17 match no case and stay empty.
            switch (index) {
                case 0:
                case 6:
                case 12:
                    loadValue = TextManager .Inst .GetText (TextEnum.Macro_Default1);
                    break;
                case 1:
                case 7:
                case 13:
                    loadValue = TextManager.Inst.GetText(TextEnum.Macro_Default2);
                    break;
                case 2:
                case 8:
                case 14:
                    loadValue = TextManager.Inst.GetText(TextEnum.Macro_Default3);
                    break;
                case 3:
                case 9:
                case 15:
                    loadValue = TextManager.Inst.GetText(TextEnum.Macro_Default4);
                    break;
                case 4:
                case 10:
                case 16:
                    loadValue = TextManager.Inst.GetText(TextEnum.Macro_Default5);
                    break;
                case 5:
                case 11:
                case 17:
                    loadValue = TextManager.Inst.GetText(TextEnum.Macro_Default6);
                    break;
            }
            // The default is written back, so later loads of this index read it from PlayerPrefs.
            PlayerPrefs.SetString(loadKey, Helper.EncodingBase64(loadValue));
        }

        // 특수 문자 체크
        loadValue = TextManager.Inst.CheckSpecialCharacter(loadValue);

        return loadValue;
    }

    #endregion

    #region 매크로 팝업 탭 및 추가 관련

    /// <summary>
    /// 매크로 탭을 선택하면 해당 탭의 목록이 출력 된다.
    /// </summary>
    /// <param name="buttonName"> 탭의 인덱스 문자열 (리소스 구조에 맞춰서 "1" ~ ) </param>
    public void OpenTap(string buttonName) {
        // buttonName must be an integer string; otherwise int.Parse throws. Reselecting the
        // current tab does nothing.
        int buttonIndex = int.Parse(buttonName);
        if (m_currentTap == buttonIndex) {
            return;
        }
        // 선택된 버튼 비활성화 시키기
        m_macroTapButton[m_currentTap - 1].normalSprite = m_macroTapButton[m_currentTap - 1].normalSprite.Remove(m_macroTapButton[m_currentTap - 1].normalSprite.Length - 3);

        m_currentTap = buttonIndex;
        m_macroTapButton[m_currentTap - 1].normalSprite = m_macroTapButton[m_currentTap - 1].normalSprite + "_on";
        LoadMacroLabel();
        PlayerPrefs.SetInt(MACROTAP_INDEX, m_currentTap);
    }

    /// <summary>
    /// 매크로 탭을 해금 시킨다.
    /// </summary>
    public void AddTap() {
        // 인게임 진입 불가능
        if (SceneManager.IsIngame) {
            UIManager.Inst.Popup_Message(TextEnum.MacroExtendCannotUseIngame);
            return;
        }

        int needMoney = ItemManager.Item.GetGeneralItem(GameDefine.MacroExtendItemID).PriceDay;
        // Levels 0 and 1 show a confirmation with the extension item's day price; any higher level
        // only logs an error. m_macroExtendItem is set in OpenMacroPopup.
        switch (PlayerInfo.Inst.MacroLevel) {
            case 0:
                UIManager.Inst.Popup_YesOrNo(TextEnum.MacroExtendItemUse, m_macroExtendItem.PriceDay.ToString(), ExtendMacro);
                break;
            case 1:
                UIManager.Inst.Popup_YesOrNo(TextEnum.MacroExtendItemUse, m_macroExtendItem.PriceDay.ToString(), ExtendMacro);
                break;
            default:
                Debug.LogError("MacroPopup.AddTap(), 접근 불가능 레벨 : " + PlayerInfo.Inst.MacroLevel);
                break;
        }
    }

    private void ExtendMacro(bool isYes) {
        if (isYes) {
            // On yes, the price is checked against the same item before the item is used. The tab
            // itself is unlocked only later, in iRefreshCash.
            if (CustomFunction.EnoughMoney(m_macroExtendItem, DAY.NONE)) {
                ItemManager.Func.UseItem(GameDefine.MacroExtendItemID, ItemUseType.Macro);
            }
            else {
                UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_Money);
            }
        }
    }

    /// <summary>
    /// 매크로 확장권 사용시 하트가 줄었기 때문에 매크로 모두 갱신
    /// </summary>
    void RefreshMacroTap() {
        StartCoroutine(iRefreshCash());
    }

    IEnumerator iRefreshCash() {
        m_waitingForLoading = true;
        NetLoading.Inst.StartLoading();
        ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);
        // Polls every frame until ItemManager finishes the cash info update, before the level
        // changes.
        while (ItemManager.m_isNowUpdating) {
            yield return null;
        }
        
        // 확장 성공 이펙트
        SoundManager.Inst.PlaySE(eSoundEffect.SE_ItemBuy_02);

        // The local level is raised here, after the refreshed cash info has arrived.
        PlayerInfo.Inst.MacroLevel++;
        // 선택된 버튼 비활성화 시키기
        m_macroTapButton[m_currentTap - 1].normalSprite = m_macroTapButton[m_currentTap - 1].normalSprite.Remove(m_macroTapButton[m_currentTap - 1].normalSprite.Length - 3);

        // 새로 추가된 탭 갱신
        m_currentTap = PlayerInfo.Inst.MacroLevel + 1;
        PlayerPrefs.SetInt(MACROTAP_INDEX, m_currentTap);
        LoadMacroLabel();
        NGUITools.SetActive(MacroTap[m_currentTap - 1].gameObject, true);
        // 버튼 위치 갱신
        m_macroTapButton[m_currentTap - 1].normalSprite = m_macroTapButton[m_currentTap - 1].normalSprite + "_on";
        // The add button moves to the next tab position, or is hidden when MacroTap has no entry
        // past the current tab.
        if (MacroTap.Length > m_currentTap) {
            AddMacroButton.transform.localPosition = MacroTap[m_currentTap].transform.localPosition;
        }
        else {
            NGUITools.SetActive(AddMacroButton.gameObject, false);
        }
        NetLoading.Inst.EndLoadingImmediately(false);
        m_waitingForLoading = false;
    }

    /// <summary>
    /// 매크로 창의 가시화 여부를 설정한다.
    /// </summary>
    public void OpenMacroPopup() {
        if (SceneManager.IsIngame) {
            m_macroButton = FindObjectOfType<MacroWindowButton_InGame>();
            if (m_macroButton != null) {
                m_macroButton.ToggleButtonImage();
            }
        }
        m_isOpen = true;
        m_macroExtendItem = ItemManager.Item.GetGeneralItem(GameDefine.MacroExtendItemID);

        // 마우스 이벤트 차단.
        if (UICamera.mainCamera.cullingMask == LayerMask.GetMask("UpperUI")) {
            m_shortCut = FindObjectOfType<WaitingRoomShortCut>();
            if (m_shortCut != null) {
                m_shortCut.IsWindowOpened = true;
            }

            m_isHideLayer = true;

            CustomFunction.MoveUpperUIRoot(gameObject.transform, true, Vector3.zero);
        }
    }

    /// <summary>
    /// 매크로 창을 닫는다.
    /// </summary>
    public void CloseMacroPopup() {
        if (SceneManager.IsIngame) {
            MacroWindowButton_InGame macroButton = FindObjectOfType<MacroWindowButton_InGame>();
            if (macroButton != null) {
                macroButton.ToggleButtonImage();
            }
        }
        else if (SceneManager.NowScene == SCENE.WAITINGROOM) {
            // In the waiting room, the shortcut found during OpenMacroPopup is told to close its
            // macro window.
            if (m_shortCut != null) {
                m_shortCut.CloseMacroWindow();
            }
        }
        m_isOpen = false;

        // 마우스 이벤트 차단.
        if (m_isHideLayer) {
            // Reverts the shortcut flag that OpenMacroPopup set when it moved the popup to the
            // upper layer.
            m_isHideLayer = false;
            if (m_shortCut != null) {
                m_shortCut.IsWindowOpened = false;
            }
        }
        SceneManager.Inst.RemoveUI_AddScene(UITYPE.MACRO_WINDOW);
    }

    public bool IsOpen() {
        return m_isOpen;
    }

    public void EditMacro(int index) {
        // Converts a slot within the current tab to the global index used by SaveMacro: tab 3 slot
        // 1 gives 13.
        m_currentMacroIndex = (m_currentTap - 1) * MAXSIZE + index;
        string beforeText = LoadMacro(m_currentMacroIndex);

        // Update watches this keyboard and saves the finished text under m_currentMacroIndex.
        m_currentKeyBoard = TouchScreenKeyboard.Open(beforeText, TouchScreenKeyboardType.Default, false, false);
    }

    #endregion
}
