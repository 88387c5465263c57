/*
 * Runs a slide-in event window with two tabs. Open and Close set the menu state, notify EventHub
 * and play the tween forward or back, and Close deactivates the object once the tween's duration
 * has passed. m_State records which tab is open, so CloseTap turns off only that tab before
 * another opens.
 */
using UnityEngine;

public class EventUI : MonoBehaviour
{
    public TweenPosition Tween;

    public GameObject EventTap_Obj;
    public GameObject TutorialTap_Obj;
    public UIButton m_EventTap_Button;
    public UIButton m_TutorialTap_Button;
    public static EventUI Inst;

    private TapState m_State;

    public enum TapState
    {
        NONE,
        EVENT,
        TUTORIAL,
    }

    /// <summary>
    /// Snaps the tween to its start position and deactivates the window, so it begins closed.
    /// </summary>
    void Awake()
    {
        Inst = this;
        Tween.transform.localPosition = Tween.from;
        FadeOut();
    }

    void Start()
    {
        Init();
        // Runs after Init, so the tutorial tab is the one shown first.
        OpenTutorialTap();
    }

    void BlockEventTap()
    {
        NGUITools.SetActive(m_EventTap_Button.gameObject, false);
        NGUITools.SetActive(EventTap_Obj, false);
    }

    void Init()
    {
        NGUITools.SetActive(EventTap_Obj, false);
        m_EventTap_Button.normalSprite = "event_tab_02event_off";
        NGUITools.SetActive(TutorialTap_Obj, false);
        m_TutorialTap_Button.normalSprite = "event_tab_03tutorial_off";
        m_State = TapState.NONE;
    }
    public void OpenEventTap()
    {
        CloseTap();
        m_State = TapState.EVENT;
        NGUITools.SetActive(EventTap_Obj, true);
        m_EventTap_Button.normalSprite = "event_tab_02event_on";
    }

    public void OpenTutorialTap()
    {
        CloseTap();
        m_State = TapState.TUTORIAL;
        NGUITools.SetActive(TutorialTap_Obj, true);
        m_TutorialTap_Button.normalSprite = "event_tab_03tutorial_on";
    }

    void CloseTap()
    {
        // With m_State at NONE, as right after Init, nothing is closed.
        switch (m_State)
        {
            case TapState.EVENT:
                m_EventTap_Button.normalSprite = "event_tab_02event_off";
                NGUITools.SetActive(EventTap_Obj, false);
                break;
            case TapState.TUTORIAL:
                m_TutorialTap_Button.normalSprite = "event_tab_03tutorial_off";
                NGUITools.SetActive(TutorialTap_Obj, false);
                break;
        }
    }

    public void Open()
    {
        UIManager.Inst.m_State = MenuState.EVENT_UI;
        EventHub.OpenHalfPopup(true);
        Tween.PlayForward();
        // Cancels a FadeOut still pending from a recent Close, which would otherwise deactivate
        // the window while it opens.
        CancelInvoke("FadeOut");
        NGUITools.SetActive(gameObject, true);
    }

    public void Close()
    {
        UIManager.Inst.m_State = MenuState.NONE;
        Tween.PlayReverse();
        EventHub.OpenHalfPopup(false);
        // Deactivation waits for the tween's duration so the reverse animation can play first.
        Invoke("FadeOut", Tween.duration);
    }

    void FadeOut()
    {
        NGUITools.SetActive(gameObject, false);
    }
}
