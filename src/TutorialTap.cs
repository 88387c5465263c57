using UnityEngine;
using System.Collections;

/// <summary>
/// The tutorial tab of the event window: its slots, the one selected, and playing a tutorial
/// again from it.
/// </summary>
public class TutorialTap : MonoBehaviour
{
    public TutorialSlot[] m_Slots;

    private TutorialSlot m_Select;

    void OnEnable()
    {
        Refresh();
        EventHub.Inst.OnUpdateEventWindow += Refresh;
    }

    void OnDisable()
    {
        EventHub.Inst.OnUpdateEventWindow -= Refresh;
    }

    private void Refresh()
    {
        for (int i = 0; i < m_Slots.Length; i++)
            m_Slots[i].Refresh();
    }

    /// <summary> Marks the tutorial being played (the checker's slot) as selected. </summary>
    public void SetSelectSlot(TutorialSlot _slot)
    {
        m_Select = _slot;
        for (int i = 0; i < m_Slots.Length; i++)
            m_Slots[i].Select(m_Slots[i] == _slot || (_slot != null && m_Slots[i].m_info == _slot.m_info));
        if (_slot != null)
            _slot.Refresh();
    }

    /// <summary> Plays the slot's tutorial again. </summary>
    public void Play(TutorialSlot _slot)
    {
        SetSelectSlot(_slot);
        StartCoroutine(Co_Play(_slot));
    }

    private IEnumerator Co_Play(TutorialSlot _slot)
    {
        NetLoading.Inst.StartLoading();
        SceneManager.Inst.CreateUI_AddScene(UITYPE.TUTORIAL_UI);
        while (!UIManager.Inst.Loaded(UITYPE.TUTORIAL_UI))
            yield return Yielders.EndOfFrame;
        TutorialManager mgr = UIManager.Inst.UIObj(UITYPE.TUTORIAL_UI).GetComponent<TutorialManager>();
        // A tutorial whose quest is not done yet is no replay: finishing it completes the quest.
        mgr.SetTutorialMode(_slot.m_Mode, _slot.m_info == null || _slot.m_info.IsComplete, _slot.m_info);
        while (!mgr.IsCompleteTutorialSetting)
            yield return Yielders.EndOfFrame;
        NetLoading.Inst.EndLoadingImmediately(false);
    }
}
