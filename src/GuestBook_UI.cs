using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The guest book tab of the character info: the posts of the guest book shown (EventHub
/// AddGuestBookTalk / RemoveGuestBookTalk of TALK_TYPE.GUEST_BOOK), newest first, in the talk list.
/// </summary>
public class GuestBook_UI : MonoBehaviour
{
    /// <summary> Posts shown, by post id. </summary>
    public Dictionary<ulong, TalkInfo> m_TalkInfoList = new Dictionary<ulong, TalkInfo>();

    private TalkSorting m_Sort;
    private CustomSpringPanel m_Sp;

    void Awake()
    {
        m_Sort = GetComponentInChildren<TalkSorting>(true);
        m_Sp = GetComponentInChildren<CustomSpringPanel>(true);
        EventHub.Inst.OnAddGuestBookTalk += AddTalk;
        EventHub.Inst.OnRemoveGuestBookTalk += RemoveTalk;
    }
    void OnDestroy()
    {
        if (EventHub.Inst == null)
            return;
        EventHub.Inst.OnAddGuestBookTalk -= AddTalk;
        EventHub.Inst.OnRemoveGuestBookTalk -= RemoveTalk;
    }

    /// <summary> A guest book is opened: the list starts at the top. </summary>
    public void Init()
    {
        m_Sort.Init();
    }
    public void RemoveAll()
    {
        m_TalkInfoList.Clear();
        m_Sort.RemoveAll();
    }
    public void MoveTop()
    {
        m_Sort.MoveTop();
    }
    /// <summary> Stops the list's spring (when the tab is left). </summary>
    public void ResetSpring()
    {
        if (m_Sp != null)
            m_Sp.End();
    }

    private void AddTalk(TalkInfo _info)
    {
        if (_info.Type != TALK_TYPE.GUEST_BOOK || m_TalkInfoList.ContainsKey(_info.TalkUID))
            return;
        m_TalkInfoList.Add(_info.TalkUID, _info);
        m_Sort.AddInfo(_info);
    }
    private void RemoveTalk(ulong _talkUID)
    {
        if (!m_TalkInfoList.Remove(_talkUID))
            return;
        // The list has no single removal, so it is built again from the posts left.
        m_Sort.RemoveAll();
        foreach (TalkInfo info in m_TalkInfoList.Values)
            m_Sort.AddInfo(info);
    }
}
