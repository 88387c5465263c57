/*
 * Runs the 10-second selection countdown. StartVote shows the panel, fills the slots with the
 * opposite-gender characters, parks the same-gender ones far off and starts the timer. Update
 * ticks the countdown digit until time runs out, then hides every slot. Meanwhile Vote sends the
 * choice through NetScenario_Ingame, records the seat on MeetingMode_UI and marks the chosen slot,
 * while MeetingMode_UI polls IsVoting to learn when the countdown ends.
 */
using UnityEngine;

public class MeetingMode_Vote : MonoBehaviour
{
    bool    m_isStart;
    float   m_Timer;
    uint    m_Count     = 10;

    NetScenario_Ingame      m_Net;
    UIPanel                 m_Panel;

    public  MeetingMode_VoteSlot[]  m_Slot;
    public  UISprite                m_CountSprite;

    public  bool IsVoting
    { get { return m_isStart; } }

    void Start()
    {
        m_Panel = gameObject.GetComponent<UIPanel>();
        // The panel stays invisible until StartVote sets alpha to 1.
        m_Panel.alpha = 0;
    }

    void Update()
    {
        if (m_isStart == false)
            return;

        m_Timer -= Time.deltaTime;

        // The digit changes only when the timer drops below the shown count: at 9.7 the count
        // becomes 9 and stays there until the timer passes under 9.
        if (m_Count > m_Timer && m_Timer > 0)
        {
            m_Count             = (uint)m_Timer;
            m_CountSprite.spriteName = ResourcesFileDefine.TitleMatch.GetNumberSprite(m_Count);
        }
        else if (m_Timer < 0)
        {
            // Time up: voting ends, 0 is shown and then cleared half a second later, and all slots
            // are hidden.
            m_isStart           = false;
            m_CountSprite.spriteName = ResourcesFileDefine.TitleMatch.GetNumberSprite(0);

            Invoke("HideCount", 0.5f);
            for(int i = 0; i < m_Slot.Length; ++i)
            {
                m_Slot[i].Empty();
            }
        }
    }

    void HideCount()
    {
        m_CountSprite.spriteName = string.Empty;
    }

    /// <summary>
    /// Each opposite-gender character fills the slot with the same index, so m_Slot needs at least
    /// as many entries; same-gender characters are moved far off.
    /// </summary>
    public void StartVote(CharCtrl_Ingame[] _charctrl, CharCtrl_Ingame[] _sameGender)
    {
        m_Panel.alpha = 1;
        for(int i = 0; i < _charctrl.Length; ++i)
        {
            m_Slot[i].Set(_charctrl[i]);

            if (_charctrl[i] != null)
            {
                _charctrl[i].ChangeAnimationController(true);
                (_charctrl[i] as CharCtrl_Meeting).RemoveProposeObj();
            }
        }

        for(int i = 0; i < _sameGender.Length; ++i)
        {
            if (_sameGender[i] != null)
            {
                _sameGender[i].ChangeAnimationController(true);
                _sameGender[i].transform.localPosition = new Vector3(5000000, 0, 0);
                (_sameGender[i] as CharCtrl_Meeting).RemoveProposeObj();
            }

        }

        m_Net               = FindObjectOfType<NetScenario_Ingame>();
        m_isStart           = true;
        m_Timer             = 10;
    }

    /// <summary>
    /// Needs StartVote to have run first, since m_Net is found there.
    /// </summary>
    public  void Vote(uint _uid)
    {
        m_Net.VoteMeetingPartner(_uid);
        SoundManager.Inst.PlaySE(eSoundEffect.Meeting_Select);

        MeetingMode_UI.Inst.m_SelectPartner = MeetingMode_UI.Inst.GetType(_uid);

        // Only the first three slots are checked; the slot holding the voted UID is marked and the
        // others are hidden.
        for (int i = 0; i < 3; ++i)
        {
            if (m_Slot[i].UID == _uid)
            {
                m_Slot[i].Choice();
                continue;
            }

            m_Slot[i].Empty();
        }

    }
}
