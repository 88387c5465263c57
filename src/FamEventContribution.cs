/*
 * Form for opening a contribution-type family event: a title, a duration of 1 to 7 days, and, for
 * each rank slot, a reward type (cash or beat) and an amount. SetRewardAmount keeps running totals
 * of cash and beat promised across all slots and turns a total red when it exceeds the family's
 * holdings. OnEnable clears the form each time the panel shows. OnClickOpenCheck validates the
 * title and fills the confirmation popup, and OnClickOpen sends the event to FamManager and closes
 * the popup.
 */
using System;
using UnityEngine;

public class FamEventContribution : MonoBehaviour, IBack
{
    private FAM_EVENT_TYPE eventType = FAM_EVENT_TYPE.CONTRIBUTION;

    /// <summary>
    /// Per-slot caps on the amount. For example, typing 25,000 into a cash slot stores and displays
    /// 10,000.
    /// </summary>
    private const int limiteCash = 10000;
    private const int limiteBeat = 1000000;

    public FamEventTap famEventTap;
    public FamEventPopup famEventPopup;

    public GameObject goCheckPopup;
    public GameObject goSelectRewardItem;
    public GameObject goSelectDateItem;

    public UILabel lbComment;

    public UILabel lbCategoryTitle;
    public UILabel lbCategoryDate;
    public UILabel lbCategoryReward;
    public UILabel lbCategoryPossession;
    public UILabel lbCategoryExpense;

    public UIInput inputEventTitle;
    public UILabel lbPossessionBeat;
    public UILabel lbPossessionCash;
    public UILabel lbExpenseBeat;
    public UILabel lbExpenseCash;
    public UILabel lbDate;
    public UIPopupList plDateType;
    public RewardResource[] rewardResource;

    public UILabel lbCheckTitle;
    public UILabel lbCheckEventName;
    public UILabel lbCheckEventDuration;
    public UILabel lbCheckComment;

    /// <summary>
    /// Indexed in step with famRewardInfo.rankInfo. The confirmation shows only the male entry,
    /// which is kept equal to the female one.
    /// </summary>
    public FamEventTap.RewardRankingData[] checkPopupResource;

    private int expenseBeat;
    private int expenseCash;
    private string eventName = string.Empty;
    private int eventDuration = 1;
    /// <summary>
    /// Male and female entries of each rank slot are always written together with the same type and
    /// amount. rankInfo needs at least as many entries as rewardResource.
    /// </summary>
    private FamEvent_RewardInfo famRewardInfo = new FamEvent_RewardInfo();

    [System.Serializable]
    public class RewardResource
    {
        public UISprite spIcons;
        public UILabel spName;
        public UIInput inputAmount;
        public UIPopupList plType;
    }

    void Awake() {
        // SetText adds the popup entries, so it must run only once. Running it again would add
        // duplicate entries.
        SetText();
    }

    void OnEnable() {
        NGUITools.SetActive(goCheckPopup, false);
        Reset();
    }

    void SetText() {
        lbComment.text = TextManager.Inst.GetText(TextEnum.FamEvent_Contribution_Tip1);

        lbCategoryTitle.text = TextManager.Inst.GetText(TextEnum.FamEvent_Contribution_Title);
        lbCategoryDate.text = TextManager.Inst.GetText(TextEnum.FamEvent_Contribution_Day);
        lbCategoryReward.text = TextManager.Inst.GetText(TextEnum.FamEvent_Contribution_Prize);
        lbCategoryPossession.text = TextManager.Inst.GetText(TextEnum.FamEvent_Contribution_Money);
        lbCategoryExpense.text = TextManager.Inst.GetText(TextEnum.FamEvent_Contribution_RemainMoney);

        string info = TextManager.Inst.GetText(TextEnum.FamEvent_Contribution_DayText);
        for(int i = 1; i <= 7; i++) {
            // Each entry's data is the day count as an int, which OnClickRewardSelect_Date casts
            // back.
            plDateType.AddItem(string.Format(info, i), i);
        }
        plDateType.customItemCallBack = DateItemDraw;
        plDateType.customBackGroundCallBack = BackGroundDraw;

        for (int i = 0; i < rewardResource.Length; i++)
        {
            RewardResource res = rewardResource[i];
            // RewardItemDraw clears the visible text of these two entries and draws an icon and a
            // name from the eItemType data instead.
            res.plType.AddItem("0", eItemType.Item_Cash);
            res.plType.AddItem("1", eItemType.Item_Beat);
            res.plType.customItemCallBack = RewardItemDraw;
            res.plType.customBackGroundCallBack = BackGroundDraw;

            res.inputAmount.defaultText = "0";
            res.inputAmount.onChange.Clear();
        }

        lbCheckTitle.text = TextManager.Inst.GetText(TextEnum.FamEvent_EventTap_Type);
        lbCheckComment.text = TextManager.Inst.GetText(TextEnum.FamEvent_Open_Start);

        inputEventTitle.defaultText = TextManager.Inst.GetText(TextEnum.FamEvent_Contribution_TitleText);
    }

    public void Reset() {
        eventName = string.Empty;
        eventDuration = 1;
        inputEventTitle.value = string.Empty;
        plDateType.value = plDateType.items[0];

        for (int i = 0; i < rewardResource.Length; i++)
        {
            // Amounts are zeroed before SetRewardAmount(i, true), so its delta is 0 − 0 and the
            // totals are not disturbed. The totals are then set to zero outright below.
            FamEvent_SlotInfo info = famRewardInfo.rankInfo[i];
            info.maleInfo.itemDay = DAY.UNLIMITED;
            info.maleInfo.itemIndex = 0;
            info.femaleInfo.itemDay = DAY.UNLIMITED;
            info.femaleInfo.itemIndex = 0;

            // 보상 정하는데 있서 잘못된 UI정보를 가지고 있다면 해당 처리를 해준다. 
            SetRewardType(i, eItemType.Item_Cash);
            SetRewardAmount(i, true);
        }

        expenseBeat = 0;
        expenseCash = 0;

        lbExpenseBeat.text = expenseBeat.ToString("N0");
        lbExpenseCash.text = expenseCash.ToString("N0");

        lbExpenseBeat.color = Color.white;
        lbExpenseCash.color = Color.white;

        lbPossessionBeat.text = FamManager.Inst.m_FamInfo.FamBeat.ToString("N0");
        lbPossessionCash.text = FamManager.Inst.m_FamInfo.FamCash.ToString("N0");
    }

    void SettingCheckPopup()
    {
        lbCheckEventName.text = eventName;
        lbCheckEventDuration.text = string.Format(TextManager.Inst.GetText(TextEnum.FamEvent_Contribution_Popup), eventDuration);

        for(int i = 0; i < checkPopupResource.Length; i++)
        {
            famEventTap.SetRewardResource(checkPopupResource[i].spIcon, null, famRewardInfo.rankInfo[i].maleInfo.itemType);
            checkPopupResource[i].lbAmount.text = famRewardInfo.rankInfo[i].maleInfo.itemIndex.ToString("N0");
        }
    }

    void SetRewardType(int i, eItemType type)
    {
        RewardResource res = rewardResource[i];
        famEventTap.SetRewardResource(res.spIcons, res.spName, type);
        famRewardInfo.rankInfo[i].maleInfo.itemType = type;
        famRewardInfo.rankInfo[i].femaleInfo.itemType = type;
    }

    /// <summary>
    /// Works by deltas: the total changes by the new amount minus the amount the slot held before.
    /// Example: a cash slot holding 3,000 is changed to 5,000, so expenseCash rises by 2,000. With
    /// isReset the new amount is 0, which removes the slot's old amount from its currency's total.
    /// </summary>
    void SetRewardAmount(int i, bool isReset = false)
    {
        RewardResource res = rewardResource[i];
        FamEvent_ProductInfo productInfo = famRewardInfo.rankInfo[i].maleInfo;

        int totalExpense = 0;
        if (isReset) {
            totalExpense = 0;
        } else {
            totalExpense = CustomFunction.StringNumberToInteger(res.inputAmount.value);
        }

        /* input줄에 최대 입력 가능한 수 넘었을 때 */
        if (productInfo.itemType == eItemType.Item_Cash) {
            if (totalExpense > limiteCash) {
                totalExpense = limiteCash;
            }
            expenseCash += totalExpense - (int)productInfo.itemIndex;
            lbExpenseCash.text = expenseCash.ToString("N0");
            lbExpenseCash.color = FamManager.Inst.m_FamInfo.FamCash - expenseCash < 0 ? Color.red : Color.white;
        } else {
            if (totalExpense > limiteBeat) {
                totalExpense = limiteBeat;
            }
            expenseBeat += totalExpense - (int)productInfo.itemIndex;
            lbExpenseBeat.text = expenseBeat.ToString("N0");
            lbExpenseBeat.color = FamManager.Inst.m_FamInfo.FamBeat - expenseBeat < 0 ? Color.red : Color.white;
        }

        famRewardInfo.rankInfo[i].maleInfo.itemIndex = (uint)totalExpense;
        famRewardInfo.rankInfo[i].femaleInfo.itemIndex = (uint)totalExpense;

        // The input is rewritten in N0 format. Zero clears the text so that the default "0" is
        // shown.
        if (totalExpense != 0) {
            res.inputAmount.value = totalExpense.ToString("N0");
        } else {
            res.inputAmount.value = string.Empty;
        }
    }

    /* 각 콤보box Drawing 시 사용 */
    void DateItemDraw(UILabel label, object itemData) {
        if (goSelectDateItem != null) {
            GameObject obj = Instantiate(goSelectDateItem);
            obj.transform.SetParent(label.transform, false);
            obj.GetComponent<UIWidget>().SetAnchor(label.gameObject, 0, 0, 0, 0);
            obj.GetComponentInChildren<UILabel>().text = label.text;
            label.text = string.Empty;
        }
    }

    void RewardItemDraw(UILabel label, object itemData) {
        if (goSelectRewardItem != null) {
            GameObject obj = Instantiate(goSelectRewardItem);
            obj.transform.SetParent(label.transform, false);
            obj.GetComponent<UIWidget>().SetAnchor(label.gameObject, 0, 0, 0, 0);
            eItemType check = (eItemType)itemData;

            famEventTap.SetRewardResource(obj.GetComponentInChildren<UISprite>(), obj.GetComponentInChildren<UILabel>(), check);
            label.text = string.Empty;
        }
    }

    void BackGroundDraw(UISprite sprite) {
        // Adds the opened-combo background as a sibling at the same depth, anchored to the sprite
        // with small margins.
        UISprite back = NGUITools.AddSprite(sprite.transform.parent.gameObject, sprite.atlas, "fam_popup_event_setting_combo_open", sprite.depth);
        back.SetAnchor(sprite.gameObject, -10, 0, 10, -5);
    }

    /* 입력된 수량 체크 */
    public void OnInputAmount_First() {
        SetRewardAmount(0);
    }

    public void OnInputAmount_Second() {
        SetRewardAmount(1);
    }

    public void OnInputAmount_Third() {
        SetRewardAmount(2);
    }

    public void OnInputAmount_Fourth() {
        SetRewardAmount(3);
    }

    /* 기간 선택 */
    public void OnClickRewardSelect_Date(UIPopupList popupList) {
        lbDate.text = popupList.value;
        eventDuration = (int)popupList.data;
    }

    /* 각 등수별 리워드 타입 선택 */
    public void OnClickRewardSelect_First(UIPopupList popupList) {
        // 변경할 보상 아이템 종류가 현재 지정된 아이템 종류와 같다면 갱신하지 않는다.
        if (famRewardInfo.rankInfo[0].maleInfo.itemType == (eItemType)popupList.data) {
            return;
        }
        SetRewardAmount(0, true);
        SetRewardType(0, (eItemType)popupList.data);
    }

    public void OnClickRewardSelect_Second(UIPopupList popupList) {
        if (famRewardInfo.rankInfo[1].maleInfo.itemType == (eItemType)popupList.data) {
            return;
        }
        SetRewardAmount(1, true);
        SetRewardType(1, (eItemType)popupList.data);
    }

    public void OnClickRewardSelect_Third(UIPopupList popupList) {
        if (famRewardInfo.rankInfo[2].maleInfo.itemType == (eItemType)popupList.data) {
            return;
        }
        SetRewardAmount(2, true);
        SetRewardType(2, (eItemType)popupList.data);
    }
    public void OnClickRewardSelect_Fourth(UIPopupList popupList) {
        if (famRewardInfo.rankInfo[3].maleInfo.itemType == (eItemType)popupList.data) {
            return;
        }
        SetRewardAmount(3, true);
        SetRewardType(3, (eItemType)popupList.data);
    }

    /* 설정완료 버튼 클릭시 */
    public void OnClickOpenCheck() {
        // Only the title is checked. Reward totals that exceed the family's holdings are shown in
        // red but are not blocked here.
        if (inputEventTitle.value == string.Empty) {
            UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.FamEvent_Contribution_NoTitle));
            return;
        }

        if (TextManager.Inst.CheckFiltering(inputEventTitle.value)) {
            UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.FamEvent_Open_UnavailableWord));
            return;
        }

        eventName = inputEventTitle.value;
        famEventPopup.OptionHide();
        NGUITools.SetActive(goCheckPopup, true);
        SettingCheckPopup();
    }

    /* 개최 버튼 클릭시 */
    public void OnClickOpen() {
        // Sends the title captured by OnClickOpenCheck, not the live input value.
        FamManager.Inst.EventOpen(eventType, eventName, (uint)eventDuration, famRewardInfo);
        NGUITools.SetActive(goCheckPopup, false);
        famEventPopup.Close();
    }

    public void BackClose() {
        // When the confirmation popup is open, hides the option object. Otherwise it does nothing.
        if (goCheckPopup != null && goCheckPopup.activeSelf) {
            famEventPopup.OptionHide();
        }
    }
}
