/*
 * Runs the voting screen. It lines the characters up by slot number, shows a bead counter under
 * each one, and counts down from 10 seconds. When time runs out, or when the manager forces an
 * end, it switches to the result view and asks the manager to end the vote. The manager pushes the
 * totals and per-slot counts in, and a user who leaves has their counter hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TitleMatch_Vote : MonoBehaviour {

    public UISprite m_CountSprite;
    public GameObject m_LabelImage;
    public GameObject m_VoteResult;
    public BeadCount m_BeadCount;
    public BeadCount_Slot[] m_VoteBeadCount;
    public GameObject[] m_VoteButton;

    /// <summary>
    /// Maps each UID to its display position index, not its game slot, and RemoveUser uses it to
    /// hide that counter.
    /// </summary>
    Dictionary<uint, int> m_UIDToSlot = new Dictionary<uint, int>();
    Ingame_TitleModeManager m_Manager;
    /// <summary>
    /// The last digit shown. Starting at 10 lets the first drop below 10 seconds change the sprite.
    /// </summary>
    uint m_Count = 10;
    float m_Timer;
    bool m_isStart = false;

    /// <summary>
    /// The six stand positions spread out from the centre in alternating order. This limits the
    /// line-up to six characters.
    /// </summary>
    Vector3[] m_SlotPos = new Vector3[]{
        new Vector3(-0.5f, 0f, 1f), new Vector3(0.6f, 0f, 1f), new Vector3(-1.6f, 0f, 1f), new Vector3(1.7f, 0f, 1f), new Vector3(-2.7f, 0f, 1f), new Vector3(2.8f, 0f, 1f)
    };
    void Awake()
    {
        m_LabelImage.SetActive(false);
        for (int i = 0; i < m_VoteBeadCount.Length; i++)
        {
            m_VoteBeadCount[i].gameObject.SetActive(false);
        }
        m_BeadCount.gameObject.SetActive(false);
        m_VoteResult.SetActive(false);
        m_CountSprite.gameObject.SetActive(false);

        // 링크 추가
        EventHub.Inst.OnRemoveUser += RemoveUser;
    }

    // 링크 헤제
    void OnDestroy()
    {
        EventHub.Inst.OnRemoveUser -= RemoveUser;
    }

    // 중도 퇴장 유저 처리
    void RemoveUser(uint _uid)
    {
        if (m_UIDToSlot.ContainsKey(_uid))
        {
            m_VoteBeadCount[m_UIDToSlot[_uid]].gameObject.SetActive(false);
            m_UIDToSlot.Remove(_uid);
        }
    }

    // 투표시작
    public void StartVote(Dictionary<int, CharInfo> _info, Ingame_TitleModeManager _manager)
    {
        m_isStart = true;
        m_Timer = 10f;
        m_LabelImage.SetActive(true);
        // These counters are hidden here, and the ones in use are shown again in the loop below.
        for (int i = 0; i < m_VoteBeadCount.Length; i++)
        {
            if (_info.ContainsKey(i))
            {
                m_VoteBeadCount[i].gameObject.SetActive(false);
            }
        }
        m_CountSprite.gameObject.SetActive(true);
        m_BeadCount.gameObject.SetActive(true);

        int curSlot = 0;

        // 슬롯번호순대로 정렬
        _info = (from x in _info
                 orderby x.Value.m_SlotNum
                 select x).ToDictionary(x => x.Key, x => x.Value);
        // Characters are placed in slot number order, so the lowest slot stands at the first,
        // central position.
        foreach (var Q in _info)
        {
            Q.Value.transform.position = m_SlotPos[curSlot];
            // The counter stores the game slot number, which SetSlotBead later matches.
            m_VoteBeadCount[curSlot].m_Slot = Q.Value.m_SlotNum;
            m_VoteBeadCount[curSlot].gameObject.SetActive(true);

            // 원래 슬롯번호를 등록함.
            m_UIDToSlot.Add(Q.Value.m_UID, curSlot);

            // A seventh character would index past m_SlotPos.
            curSlot++;
        }

        m_Manager = _manager;
    }

    void Update()
    {
        if (m_isStart == false)
            return;
        m_Timer -= Time.deltaTime;

        // The sprite changes only when the timer drops below the last shown digit. For example, at
        // 9.7 s the count is 10, so 9 is shown and the count becomes 9. Nothing changes again
        // until the timer drops below 9.
        if (m_Count > m_Timer && m_Timer > 0f)
        {
            m_Count = (uint)m_Timer;
            m_CountSprite.spriteName = ResourcesFileDefine.TitleMatch.GetNumberSprite(m_Count);
        }
        else if (m_Timer < 0f)
        {
            // Stops Update, so EndVote runs only once from the timer.
            m_isStart = false;
            m_CountSprite.spriteName = ResourcesFileDefine.TitleMatch.GetNumberSprite(0);
            EndVote();
        }
    }

    // 투표 종료
    public void EndVote()
    {
        // The UI step runs first and looks up the manager if it is missing, so the error popup
        // only appears when no manager exists in the scene.
        EndVoteUISetting();
        if (m_Manager != null)
        {
            m_Manager.EndVote();
        }
        else
        {
            UIManager.Inst.Popup_Message("오류코드 : 300001");
        }
    }
    // 이벤트로부터 통제되기 위함.
    public void EndVoteUISetting()
    {
        if (m_LabelImage != null)
        {
            m_LabelImage.SetActive(false);
        }
        for (int i = 0; i < m_VoteButton.Length; i++)
        {
            if (m_VoteButton[i] != null)
            {
                m_VoteButton[i].SetActive(false);
            }
        }
        if (m_BeadCount != null)
        {
            m_BeadCount.gameObject.SetActive(false);
        }
        if (m_VoteResult != null)
        {
            m_VoteResult.SetActive(true);
        }
        if (m_CountSprite != null)
        {
            m_CountSprite.gameObject.SetActive(false);
        }
        // The manager is looked up here because RecvWinner or ForcedTermination can call this
        // before StartVote has set it.
        if (m_Manager == null)
        {
            m_Manager = FindObjectOfType<Ingame_TitleModeManager>();
        }
    }

    // 총 구슬수 제어 ( 스크립트 0.6 )
    public void SetTotalBead(uint _count)
    {
        m_BeadCount.SetCount(_count);
    }
    
    // 투표결과 처리
    public void SetSlotBead(uint _count, int _slot)
    {
        // Searches the counters by game slot, because their array index is the display position.
        for (int i = 0; i < m_VoteBeadCount.Length; i++)
        {
            if (m_VoteBeadCount[i].m_Slot == _slot)
            {
                m_VoteBeadCount[i].SetCount(_count);
                return;
            }
        }
        DEBUG.Log("없는 슬롯입니다. SetSlotBead");
    }

}
