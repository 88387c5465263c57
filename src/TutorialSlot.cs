using UnityEngine;

/// <summary>
/// A tutorial of the event window's tutorial tab: its quest, shown with title and state; a tap
/// plays it again.
/// </summary>
public class TutorialSlot : MonoBehaviour
{
    public UILabel m_Title;
    public UILabel m_State;
    public UISprite m_Focus;
    public eTutorialMode m_Mode = eTutorialMode.BUBBLE;

    /// <summary> The tutorial's quest. </summary>
    [HideInInspector]
    public QuestInfo m_info;

    /// <summary> Shows the quest's title and whether it is done. </summary>
    public void Refresh()
    {
        // A slot of the tab shows the quest of its mode's tutorial.
        if (m_info == null && QuestManager.Inst != null && m_Mode != eTutorialMode.SYNC)
            m_info = QuestManager.Inst.GetQuest(m_Mode == eTutorialMode.CLASSIC ? eEventQuest.QUEST_Tutorial_Classicmode : eEventQuest.QUEST_Tutorial_Bubblemode);
        if (m_info == null)
            return;
        if (m_Title != null)
            m_Title.text = m_info.Title;
        if (m_State != null)
            m_State.text = m_info.IsComplete ? TextManager.Inst.GetText(TextEnum.Tutorial_Complete) : string.Empty;
    }
    public void Select(bool _isSelect)
    {
        if (m_Focus != null)
            m_Focus.enabled = _isSelect;
    }

    void OnClick()
    {
        TutorialTap tap = GetComponentInParent<TutorialTap>();
        if (tap != null)
            tap.Play(this);
    }
}
