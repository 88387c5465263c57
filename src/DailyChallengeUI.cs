using UnityEngine;

/// <summary>
/// The daily challenge window: one slot per stage, each showing its DJ and whether it is beaten,
/// to be played, lost or not open yet. A slot's button starts its stage.
/// </summary>
public class DailyChallengeUI : MonoBehaviour
{
    public UIButton m_CloseButton;

    private DailyChallengeSlot[] m_Slots;

    void Awake()
    {
        m_Slots = GetComponentsInChildren<DailyChallengeSlot>(true);
        m_CloseButton.onClick.Add(new EventDelegate(Close));
        EventHub.Inst.OnRefreshDailyChallengeUI += Refresh;
    }
    void OnDestroy()
    {
        if (EventHub.Inst != null)
            EventHub.Inst.OnRefreshDailyChallengeUI -= Refresh;
    }

    /// <summary> Shows every stage's DJ and state from the player's progress. </summary>
    public void Refresh()
    {
        int now = PlayerInfo.Inst.NowDailyStage;
        for (int i = 0; i < m_Slots.Length; i++)
        {
            DailyChallengeSlot slot = m_Slots[i];
            int index = slot.m_StageID - 1;
            if (index < 0 || index >= DailyChallengeManager.Inst.Stages.Count)
                continue;
            slot.SetInfo(DailyChallengeManager.Inst.Stages[index]);
            if (slot.m_StageID < now)
                slot.SetState(DailyChallenge_State.SUCCESS);
            else if (slot.m_StageID == now)
                slot.SetState(PlayerInfo.Inst.NowDailyState == DailyChallenge_State.NONE ? DailyChallenge_State.PROGRESS : PlayerInfo.Inst.NowDailyState);
            else
                slot.SetState(DailyChallenge_State.UNACTIVE);
        }
    }

    /// <summary> Starts the stage's match. </summary>
    public void Challenge(int _stageID)
    {
        DailyChallengeManager.Inst.StartCoroutine(DailyChallengeManager.Inst.StartChallenge(_stageID));
    }

    public void Close()
    {
        DailyChallengeManager.Inst.Close();
    }
}
