/*
 * Offers first-time tutorials. Awake places a black overlay under "UI Root". The caller then runs
 * CheckStart, which asks through yes/no popups about the bubble-mode tutorial and, if bubble mode
 * was cleared this time, the classic-mode tutorial. For each yes, it makes sure the event UI is
 * loaded, gives its tutorial tab a TutorialSlot holding the quest, and opens the tutorial UI
 * through CreateTutorialUI. m_YesOrNo and m_isWaiting are the flags the coroutine polls each
 * frame. The tutorial wait ends only when IsWaiting is set false from outside. At the end it turns
 * the jukebox back on and destroys its own GameObject, and OnDestroy removes the overlay.
 */
using UnityEngine;
using System.Collections;

public class TutorialChecker : MonoBehaviour
{
    private TutorialSlot m_Slot;
    private bool m_isWaiting;
    /// <summary>
    /// Setting this also sets the overlay to the opposite state: waiting hides it, and finishing
    /// shows it again.
    /// </summary>
    public bool IsWaiting
    {
        set{
            m_isWaiting = value;
            NGUITools.SetActive(m_Black, !m_isWaiting);
        }
    }
    /// <summary>
    /// 0 means no answer yet, 1 yes and 2 no; popup callbacks write it.
    /// </summary>
    private int m_YesOrNo;
    public int YesOrNo
    {
        set{
            m_YesOrNo = value;
        }
    }
    private TutorialTap Tutorial_Tap;
    private GameObject m_Black;

    private void Awake()
    {
        m_Slot = gameObject.AddComponent<TutorialSlot>();
        SetBlack();
        NGUITools.SetActive(m_Black, true);
    }
    private void SetBlack()
    {
        // Needs the "Prefab/Black" resource and an object named "UI Root" in the scene.
        m_Black = Instantiate(Resources.Load("Prefab/Black")) as GameObject;
        m_Black.transform.parent = GameObject.Find("UI Root").transform;
        m_Black.transform.localPosition = Vector3.zero;
        m_Black.transform.localScale = Vector3.one;
    }
    private void OnDestroy()
    {
        Destroy(m_Black);
    }
    public IEnumerator CheckStart()
    {
        m_Slot.m_info = QuestManager.Inst.GetQuest(eEventQuest.QUEST_Tutorial_Bubblemode);
        // The player is asked first, as for the classic mode below; a no leaves it to the event
        // window's tutorial tab.
        if (!m_Slot.m_info.IsComplete)
        {
            DisableBlack();
            m_YesOrNo = 0;
            UIManager.Inst.Popup_YesOrNo(TextEnum.Tutorial_StartBubbleMode, _isYes => YesOrNo = _isYes ? 1 : 2);
            // Polls each frame until the popup callback records an answer.
            while (m_YesOrNo == 0)
                yield return null;
        }
        if(!m_Slot.m_info.IsComplete && m_YesOrNo == 1)
        {
            // The event UI is loaded on demand only to reach its tutorial tab.
            if (UIManager.Inst.Loaded(UITYPE.EVENTUI) == false)
            {
                SceneManager.Inst.CreateUI_AddScene(UITYPE.EVENTUI);
                while (UIManager.Inst.Loaded(UITYPE.EVENTUI) == false)
                {
                    yield return null;
                }
            }
            
            if( Tutorial_Tap == null )
                Tutorial_Tap = UIManager.Inst.UIObj(UITYPE.EVENTUI).GetComponent<EventUI>().TutorialTap_Obj.GetComponent<TutorialTap>();
            
            Tutorial_Tap.SetSelectSlot(m_Slot);
            // Assigned directly, bypassing IsWaiting, so the overlay is left for CreateTutorialUI
            // to hide once the tutorial is ready.
            m_isWaiting = true;
            PlayTutorial(eTutorialMode.BUBBLE);
            
            while(m_isWaiting)
                yield return null;
        }
        
        if(QuestManager.Inst.ClearBubbleModeThisTime)
        {
            m_Slot.m_info = QuestManager.Inst.GetQuest(eEventQuest.QUEST_Tutorial_Classicmode);
            if (!m_Slot.m_info.IsComplete)
            {
                DisableBlack();
                m_YesOrNo = 0;
                // This answer arrives through an EventHub event; ContinueClassicMode unsubscribes
                // on its first call so later popups do not change it.
                EventHub.Inst.OnYesOrNoSquence += ContinueClassicMode;
                UIManager.Inst.Popup_YesOrNo(TextEnum.Tutorial_ContinueClassicMode, null, YesNoPopup_ButtonType.Normal);
                while (m_YesOrNo == 0)
                    yield return null;
                
                if (m_YesOrNo == 1)
                {
                    if (UIManager.Inst.Loaded(UITYPE.EVENTUI) == false)
                    {
                        SceneManager.Inst.CreateUI_AddScene(UITYPE.EVENTUI);
                        while (UIManager.Inst.Loaded(UITYPE.EVENTUI) == false)
                        {
                            yield return null;
                        }
                    }
                    if( Tutorial_Tap == null )
                        Tutorial_Tap = UIManager.Inst.UIObj(UITYPE.EVENTUI).GetComponent<EventUI>().TutorialTap_Obj.GetComponent<TutorialTap>();
                    
                    Tutorial_Tap.SetSelectSlot(m_Slot);
                    m_isWaiting = true;
                    PlayTutorial(eTutorialMode.CLASSIC);
                    while(m_isWaiting)
                        yield return null;
                }
            }
        }
        
        // Every path reaches this point, including a no answer or quests that are already
        // complete.
        SoundManager.JukeBox.TurnOn();
        Destroy(gameObject);
    }
    public void PlayTutorial(eTutorialMode mode)
    {
        StartCoroutine(CreateTutorialUI(mode));
    }
    private IEnumerator CreateTutorialUI(eTutorialMode _mode)
    {
        // The loading indicator covers both the scene load and the TutorialManager setup, with
        // each checked at the end of a frame.
        NetLoading.Inst.StartLoading();

        SceneManager.Inst.CreateUI_AddScene(UITYPE.TUTORIAL_UI);
        while (UIManager.Inst.Loaded(UITYPE.TUTORIAL_UI) == false)
        {
            yield return Yielders.EndOfFrame;
        }

        TutorialManager tutorialMgr = UIManager.Inst.UIObj(UITYPE.TUTORIAL_UI).GetComponent<TutorialManager>();
        tutorialMgr.SetTutorialMode(_mode, false, m_Slot.m_info);
        
        while (tutorialMgr.IsCompleteTutorialSetting == false)
        {
            yield return Yielders.EndOfFrame;
        }

        NetLoading.Inst.EndLoadingImmediately(false);

        DisableBlack();
    }
    private void DisableBlack()
    {
        NGUITools.SetActive(m_Black, false);    
    }
    private void ContinueClassicMode(bool isContinue)
    {
        EventHub.Inst.OnYesOrNoSquence -= ContinueClassicMode;
        if (isContinue)
            m_YesOrNo = 1;
        else
            m_YesOrNo = 2;
    }
}
