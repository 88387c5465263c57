/*
 * Toggles the event list between all quests and in-progress quests only, by flipping the list's
 * Filter_Complete flag and the button sprites.
 */
using UnityEngine;

public class EventTap : MonoBehaviour
{
    public UIButton m_Button;
    public EventListWrap m_ListWrap;
    private bool m_isViewAll = true;

    void Start()
    {
        ShowAll();
    }

    void OnEnable()
    {
        if (QuestManager.Inst != null)
        {
            m_ListWrap.SetItemInfo(QuestManager.Inst.GetEventList());
        }
    }

    /// <summary>
    /// The button shows the mode it will switch to: the all view offers progress, and the progress
    /// view offers show-all.
    /// </summary>
    public void ViewTypeChange()
    {
        if (m_isViewAll)
            Progress();
        else
            ShowAll();

        m_isViewAll = !m_isViewAll;
    }

    void ShowAll()
    {
        m_ListWrap.Filter_Complete = false;
        m_Button.normalSprite = "event_btn_progress";
        m_Button.pressedSprite = "event_btn_progress_click";
    }

    void Progress()
    {
        m_ListWrap.Filter_Complete = true;
        m_Button.normalSprite = "event_btn_showall";
        m_Button.pressedSprite = "event_btn_showall_click";
    }
}
