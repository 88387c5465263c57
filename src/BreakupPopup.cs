/*
 * Drives the popup for ending a couple relationship, with two paths: notify, which needs an owned
 * item, and suggest. Awake hides the panel, sets the notify button's sprites from the item count,
 * registers OnGoing with CoupleManager and requests the player's couple data. OnGoing then either
 * closes the popup with a message when there is no couple data, or sets the suggest button's state
 * and shows the panel. Each path subscribes a one-shot yes/no handler before opening the
 * confirmation. Process records which handler is attached so OnDestroy can detach it.
 */
using UnityEngine;
using System.Collections;

public class BreakupPopup : Popup_Base
{
    private const string BuyingNormalSprite = "farewell_btn_buying";
    private const string BuyingPressSprite = "farewell_btn_buying_click";
    private const string BreakupNormalSprite = "farewell_btn_farewell";
    private const string BreakupPressSprite = "farewell_btn_farewell_click";
    private const string BreakupDisableSprite = "farewell_btn_farewell_closed";
    /// <summary>
    /// Item ID whose count in the general inventory decides whether notify confirms directly or
    /// opens the buying option UI.
    /// </summary>
    private const int BreakupItemID = 48;

    public UILabel MessageLabel;
    public UIButton NotifyButton;
    public UIButton SuggestButton;

    /// <summary>
    /// Also records which yes/no handler is attached, so OnDestroy removes only that one; each
    /// result handler sets it back to 0.
    /// </summary>
    private int Process = 0; // 0-대기 1-통보 2-제안

    /// <summary>
    /// Queried from the inventory on every read, so each check sees the current count rather than
    /// the count at Awake.
    /// </summary>
    private int BreakupItemCount { get { return ItemManager.Inventory.GetItemCount(TABLE_TYPE.GENERAL, BreakupItemID); } }
    
    void Awake()
    {
        EventHub.Inst.OnClosePopup += Close;

        MessageLabel.text = TextManager.Inst.GetText(TextEnum.Couple_BreakUp);

        // With the item the notify button shows the breakup sprites, without it the buying
        // sprites.
        if (BreakupItemCount > 0)
        {
            NotifyButton.normalSprite = BreakupNormalSprite;
            NotifyButton.pressedSprite = BreakupPressSprite;
        }
        else
        {
            NotifyButton.normalSprite = BuyingNormalSprite;
            NotifyButton.pressedSprite = BuyingPressSprite;
        }

        // OnGoing is registered before the request goes out; OnDestroy clears NextEvent again.
        CoupleManager.Inst.NextEvent = new EventDelegate(OnGoing);
        CoupleManager.Inst.ReqCoupleData(PlayerInfo.Inst.m_UID);
        // The panel stays invisible until OnGoing has the couple data and decides whether the
        // popup should appear at all.
        GetComponent<UIPanel>().alpha = 0f;
    }

    void OnGoing()
    {
        if (CoupleManager.Inst.GetCoupleData() == null)
        {
            UIManager.Inst.PopupClose(UITYPE.BREAKUP_POPUP);
            UIManager.Inst.Popup_OK(TextEnum.Couple_NotCouple, 0, 150);
        }
        else
        {
            // A non-zero suggester UID means a suggestion already exists, so the suggest button
            // gets the closed sprite and its collider is switched off to block further clicks.
            bool sugg = CoupleManager.Inst.GetCoupleData().BreakupSuggesterUID == 0 ? false : true;
            if (sugg)
            {
                SuggestButton.normalSprite = BreakupDisableSprite;
                SuggestButton.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                SuggestButton.normalSprite = BreakupNormalSprite;
            }
            
            GetComponent<UIPanel>().alpha = 1f;
        }
    }

    void OnDestroy()
    {
        // Detaches every handler this popup attached to the hub, so later hub events do not reach
        // it after it is destroyed.
        EventHub.Inst.OnClosePopup -= Close;

        CoupleManager.Inst.NextEvent = null;
        switch (Process)
        {
            case 1: EventHub.Inst.OnYesOrNoSquence -= BreakupNotifyResult; break;
            case 2: EventHub.Inst.OnYesOrNoSquence -= BreaupSuggestResult; break;
        }
    }

    /// <summary>
    /// Same sprite choice as in Awake, for refreshing the notify button after the item count may
    /// have changed.
    /// </summary>
    private void UpdateItem()
    {
        if (BreakupItemCount > 0)
        {
            NotifyButton.normalSprite = BreakupNormalSprite;
            NotifyButton.pressedSprite = BreakupPressSprite;
        }
        else
        {
            NotifyButton.normalSprite = BuyingNormalSprite;
            NotifyButton.pressedSprite = BuyingPressSprite;
        }
    }

	public void BreakupNotify(){
        if (BreakupItemCount > 0)
        {
            // Process is set to 1 together with the subscription so OnDestroy can undo it if the
            // popup dies before an answer.
            Process = 1;
            EventHub.Inst.OnYesOrNoSquence += BreakupNotifyResult;
            UIManager.Inst.Popup_YesOrNo(TextEnum.Couple_BreakUp_Notice_Popup, null, YesNoPopup_ButtonType.Normal);
        }
        else
        {
            // Without the item, notify opens the buying option UI for that item instead of asking
            // for confirmation.
            StartCoroutine(Co_WaitForBuyingOption());
        }
	}

    #region 파혼통보
    private void BreakupNotifyResult(bool isYes)
    {
        // One-shot: the handler removes itself and resets Process whatever the answer, so a "no"
        // leaves the popup open for another try.
        Process = 0;
        EventHub.Inst.OnYesOrNoSquence -= BreakupNotifyResult;
        if (isYes)
        {
            // The notify path sends ReqBreakupNow, then closes the popup.
            CoupleManager.Inst.Net.ReqBreakupNow();
            Close();
        }
    }
    #endregion

    private IEnumerator Co_WaitForBuyingOption()
    {
        // The loading indicator covers the frames spent waiting; the UI's load state is polled
        // once per end of frame.
        NetLoading.Inst.StartLoading();
        UIManager.Inst.CreateUI(UITYPE.BUYINGOPTION_COMMON);
        while (!UIManager.Inst.Loaded(UITYPE.BUYINGOPTION_COMMON))
        {
            yield return Yielders.EndOfFrame;
        }
        NetLoading.Inst.EndLoadingImmediately();

        BuyingOptionCommon buyingOption = UIManager.Inst.UIObj(UITYPE.BUYINGOPTION_COMMON).GetComponent<BuyingOptionCommon>();
        // This popup's gameObject is given as the target, then the option UI is filled with the
        // breakup item.
        buyingOption.SetTaget(gameObject);
        buyingOption.SetInfo(new ItemTableClass(TABLE_TYPE.GENERAL, BreakupItemID), true);
    }

    public void BreakupSuggest(){
        // Suggest needs no item; the only guard is the collider OnGoing switches off.
        Process = 2;
        EventHub.Inst.OnYesOrNoSquence += BreaupSuggestResult;

        UIManager.Inst.Popup_YesOrNo(TextEnum.Couple_BreakUp_Suggestion_Popup, null, YesNoPopup_ButtonType.Normal);
    }

    #region 파혼제안
    void BreaupSuggestResult(bool isYes){
        Process = 0;
        EventHub.Inst.OnYesOrNoSquence -= BreaupSuggestResult;
        if (isYes)
        {
            // The suggest path sends ReqBreakup rather than ReqBreakupNow.
            CoupleManager.Inst.Net.ReqBreakup();
            Close();
        }
    }

    #endregion

    public void Close(){
		UIManager.Inst.PopupClose (UITYPE.BREAKUP_POPUP);
	}
}
