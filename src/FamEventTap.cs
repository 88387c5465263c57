/*
 * Drives the fam event tab. Setting fills buttons, labels, reward icons and the ranking list from
 * FamManager's current event and fam data. Show starts the countdown, resets the ranking scroll
 * and selects the top row. The countdown coroutine rewrites the period label once per minute; when
 * the end time passes it clears its handle and calls FamManager.Inst.EventInfo. Calculation is
 * confirmed through a yes/no popup whose answer arrives on an EventHub event, which this class
 * subscribes to only while that popup is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FamEventTap : MonoBehaviour, IBack
{
    [System.Serializable]
    public class RewardRankingData
    {
        public UISprite spIcon;
        public UILabel lbAmount;
    }

    public GameObject goRankingItem;
    public GameObject goEventOpneButton;
    public GameObject goEventCalculateButton;
    public GameObject goEventRankList;
    public GameObject goEventPopup;

    public RewardRankingData[] rewardData;

    public UILabel lbEventType;
    public UILabel lbEventName;
    public UILabel lbEventDate;

    private Vector3 vecRankingResetPos;
    private UIPanel panelRanking;
    private UIGrid gridRanking;

    private IEnumerator iDateTimer;

    private FamEventRankItem firstRanking;

    private void Awake()
    {
        NGUITools.SetActive(goEventPopup, false);
        panelRanking = goEventRankList.GetComponent<UIPanel>();
        gridRanking = goEventRankList.GetComponentInChildren<UIGrid>();
        // Stored so ResetPanel can move the scrolled ranking list back to its start.
        vecRankingResetPos = panelRanking.cachedTransform.localPosition;
    }

    void OnDisable()
    {
        // Clearing the handle as well lets the next StartDateTime begin a fresh countdown.
        if (iDateTimer != null)
        {
            StopCoroutine(iDateTimer);
            iDateTimer = null;
        }
    }

    private void StartDateTime()
    {
        // StartCoroutine needs an active object. The timer also runs only when the player belongs
        // to the fam being shown and its event is IN_PROGRESS.
        if (gameObject.activeSelf)
        {
            if (PlayerInfo.Inst.IsFam && FamManager.Inst.m_FamInfo.FamUID == PlayerInfo.Inst.FamUID &&
                FamManager.Inst.m_FamEventInfo.eventState == FAM_EVENT_STATE.IN_PROGRESS)
            {
                iDateTimer = IDateTimer();
                StartCoroutine(iDateTimer);
            }
        }
    }

    public void Show()
    {
        StartDateTime();

        if (NGUITools.GetActive(panelRanking))
            ResetPanel();

        // 랭킹 첫번째 자동 선택
        if (firstRanking != null)
        {
            firstRanking.OnClickItem();
        }
    }

    public void Setting()
    {
        // Btn 처리
        NGUITools.SetActive(goEventOpneButton, false);
        NGUITools.SetActive(goEventCalculateButton, false);

        // Only the fam master sees a state button: open while WAITING, calculate while CALCULATE,
        // and neither in any other state.
        if (PlayerInfo.Inst.m_UID == FamManager.Inst.m_FamInfo.MasterUID) // 패맨이면
        {
            if (FamManager.Inst.m_FamEventInfo.eventState == FAM_EVENT_STATE.WAITING) // 대기중이면
                // -> 오픈 버튼
                NGUITools.SetActive(goEventOpneButton, true);
            else if (FamManager.Inst.m_FamEventInfo.eventState == FAM_EVENT_STATE.CALCULATE) //계산중이면
                // -> 계산 버튼
                NGUITools.SetActive(goEventCalculateButton, true);
        }

        // Every state other than WAITING first shows the period-end text. Only IN_PROGRESS then
        // starts the timer, which replaces that text with the remaining time.
        if (FamManager.Inst.m_FamEventInfo.eventState == FAM_EVENT_STATE.WAITING) // 대기중이면
            // -> 팸 이벤트가 없습니다.
            lbEventDate.text = TextManager.Inst.GetText(TextEnum.FamEvent_EventTap_PeriodNoEvent);
        else
        {
            // -> 기간 종료로
            lbEventDate.text = TextManager.Inst.GetText(TextEnum.FamEvent_EventTap_PeriodEnd);
            // -> 타이머 돌림
            StartDateTime();
        }

        lbEventType.text = (FamManager.Inst.m_FamEventInfo.eventType == FAM_EVENT_TYPE.CONTRIBUTION) ? TextManager.Inst.GetText(TextEnum.FamEvent_EventTap_Type) : string.Empty;

        // GetComponentsInChildren includes lbEventName itself, so the title goes to that label and
        // to any child labels.
        UILabel[] eventTitle = lbEventName.GetComponentsInChildren<UILabel>();

        foreach (UILabel lbText in eventTitle)
        {
            lbText.text = FamManager.Inst.m_FamEventInfo.eventTitle;
        }

        // 보상 종류 및 수량 뿌림
        FamEvent_RewardInfo rewardInfo = FamManager.Inst.m_FamEventInfo.rewardInfo;

        // rewardData may hold at most four entries, because rankInfo always has four. Only the
        // male half of each slot is shown: its type picks the icon and its itemIndex is printed as
        // the amount.
        for (int i = 0; i < rewardData.Length; ++i)
        {
            FamEvent_SlotInfo slotInfo = rewardInfo.rankInfo[i];

            SetRewardResource(rewardData[i].spIcon, null, slotInfo.maleInfo.itemType);

            rewardData[i].lbAmount.text = slotInfo.maleInfo.itemIndex.ToString("N0");
        }

        NGUITools.SetActive(goEventRankList, true);
        SetFamRankingList();
    }

    IEnumerator IDateTimer()
    {
        string format = TextManager.Inst.GetText(TextEnum.FamEvent_EventTap_Period);
        long checkTime = 0;

        while(true)
        {
            // The label is rewritten only when the truncated minute count changes. For example,
            // going from 90.9 to 89.9 minutes changes the value from 90 to 89.
            System.TimeSpan span = FamManager.Inst.m_FamEventInfo.eventEndDate - TimeManager.GetDateTime();

            if (checkTime != (long)span.TotalMinutes)
            {
                lbEventDate.text = string.Format(format, TimeManager.Expiration_Str(span));
                checkTime = (long)span.TotalMinutes;
            }

            // Clearing iDateTimer here keeps OnDisable from stopping a coroutine that has already
            // finished.
            if (span.Ticks < 0)
            {
                iDateTimer = null;
                FamManager.Inst.EventInfo();
                yield break;
            }

            yield return null;
        }
    }

    private void ResetPanel()
    {
        panelRanking.GetComponent<UIScrollView>().DisableSpring();
        panelRanking.clipOffset = Vector2.zero;
        panelRanking.cachedTransform.localPosition = vecRankingResetPos;
    }

    void SetFamRankingList()
    {
        gridRanking.enabled = true;
        // The template is made active while cloning so the clones start active, and it is hidden
        // again at the end.
        NGUITools.SetActive(goRankingItem, true);

        NGUITools.DestroyChildren(gridRanking.transform);

        List<FamMemberInfo> memberInfo = new List<FamMemberInfo>();

        // Sort Data
        memberInfo.AddRange(FamManager.Inst.m_FamInfo.MemberList);

        // Sorted by contribution, highest first. List.Sort is not stable, so members with equal
        // contribution may come in any order.
        memberInfo.Sort((FamMemberInfo x, FamMemberInfo y) =>
        {
            return y.eventContribution.CompareTo(x.eventContribution);
        });

        uint prevPoint = 0;

        for (int i = 0, rank = 0; i < memberInfo.Count; ++i)
        {
            GameObject goItem = Instantiate(goRankingItem);
            goItem.transform.SetParent(gridRanking.transform, false);
            
            FamEventRankItem item = goItem.GetComponent<FamEventRankItem>();

            // Dense ranking: equal contributions share a rank and the next different one gets the
            // rank plus one, e.g. 500, 500, 300 give 1, 1, 2. prevPoint starts at 0, so leading
            // zero-contribution members keep rank 0, which SetData shows as a dash.
            if (prevPoint != memberInfo[i].eventContribution)
            {
                prevPoint = memberInfo[i].eventContribution;
                ++rank;
            }

            item.SetData(rank, memberInfo[i]);

            if (i == 0)
                firstRanking = item;
        }

        gridRanking.Reposition();
        NGUITools.SetActive(goRankingItem, false);
    }

    private void FamEventCalculate(bool _isYes)
    {
        // Unsubscribes before checking the answer, so each confirmation handles exactly one popup
        // whether the answer is yes or no.
        EventHub.Inst.OnYesOrNoSquence -= FamEventCalculate;

        if (_isYes)
        {
            FamManager.Inst.SendFamEventCalculate();
        }
    }

    public void SetRewardResource(UISprite sp, UILabel lb, eItemType type)
    {
        // Item_Cash gets the cash icon and every other type gets the beat icon. The label is
        // optional, and Setting passes null.
        sp.spriteName = type == eItemType.Item_Cash ? "fam_icon_cash" : "fam_icon_beat";

        if (lb != null)
            lb.text = TextManager.Inst.GetText(type == eItemType.Item_Cash ? TextEnum.FamEvent_EventTap_Cash : TextEnum.FamEvent_EventTap_Beat);
    }

    public void OnClickEventOpen()
    {
        NGUITools.SetActive(goEventPopup, true);
        // Registers this tab with SoftKey.AddBackEvent. BackClose then closes the popup, but only
        // if it is still active.
        CustomFunction.ChangeTopLayer(goEventPopup.transform.parent.gameObject);

        SoftKey.instance.AddBackEvent(this);
    }

    public void OnClickCalculate()
    {
        // Subscribes before opening the popup so the answer is not missed.
        EventHub.Inst.OnYesOrNoSquence += FamEventCalculate;
        UIManager.Inst.Popup_YesOrNo(TextManager.Inst.GetText(TextEnum.FamEvent_End_Calculate), null, YesNoPopup_ButtonType.Normal);
    }

    public void BackClose()
    {
        if (goEventPopup !=  null && goEventPopup.activeSelf == true)
        {
            goEventPopup.GetComponent<FamEventPopup>().Close();
        }
    }
}
