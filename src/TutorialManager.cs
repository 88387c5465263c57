using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The tutorial window: the helper explains step by step (comments of the tutorial table), some
/// steps hand over to play (bubble notes, classic notes or the sync test) and come back when it
/// ends. At the end the tutorial's quest is completed and the window closes.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    /// <summary> One step of a tutorial: the helper's sprite, the caption, the comment, and the function the step runs. </summary>
    [Serializable]
    public class TutorialCommmentInfo
    {
        public string LalabitSprite;
        public string CaptionSprite;
        public string Comment;
        public string FunctionName;
        public bool IsCommentWithFunction;
    }

    public GameObject m_CommentRoot;
    public UISprite m_LalabitSprite;
    public UISprite m_CaptionSprite;
    public UILabel m_Comment;
    public UIButton m_NextButton;
    public TutorialBubbleManager m_Bubble;
    public KeynoteSyncManager m_Sync;
    public AudioSource m_Audio;
    public ParticleSystem m_SingleParticle;
    public ParticleSystem m_DragParticle;

    private eTutorialMode m_Mode;
    private bool m_isReplay;
    private QuestInfo m_Quest;
    private OptionSelectWindow m_OptionWindow;
    private List<TutorialCommmentInfo> m_Steps;
    private int m_Step;
    private bool m_isPlaying;
    private bool m_isComplete;

    /// <summary> True once the window is ready and shows its first step. </summary>
    public bool IsCompleteTutorialSetting
    {
        get { return m_isComplete; }
    }

    void Awake()
    {
        m_NextButton.onClick.Add(new EventDelegate(Next));
    }

    /// <summary> The option window that opened the sync test; it shows again when the test closes. </summary>
    public void SetOptionWindow(OptionSelectWindow _window)
    {
        m_OptionWindow = _window;
    }

    /// <summary> Starts the tutorial of _mode; a replay does not complete the quest again. </summary>
    public void SetTutorialMode(eTutorialMode _mode, bool _isReplay = false, QuestInfo _quest = null)
    {
        m_Mode = _mode;
        m_isReplay = _isReplay;
        m_Quest = _quest;
        switch (_mode)
        {
            case eTutorialMode.SYNC: m_Steps = BinaryDataReader.TutorialSync; break;
            case eTutorialMode.CLASSIC: m_Steps = BinaryDataReader.TutorialClassic; break;
            default: m_Steps = BinaryDataReader.TutorialBubble; break;
        }
        if (m_Steps == null)
            m_Steps = new List<TutorialCommmentInfo>();

        SoundManager.JukeBox.TurnOff();
        if (_mode == eTutorialMode.SYNC)
            m_Sync.Init(m_Audio, m_SingleParticle, this);
        else
            m_Bubble.Init(m_Audio, m_SingleParticle, m_DragParticle, this);

        m_Step = -1;
        m_isComplete = true;
        Next();
    }

    /// <summary> Shows the next step, or ends the tutorial after the last. </summary>
    public void Next()
    {
        if (m_isPlaying)
            return;
        m_Step++;
        if (m_Steps == null || m_Step >= m_Steps.Count)
        {
            Finish(true);
            return;
        }
        TutorialCommmentInfo info = m_Steps[m_Step];
        m_CommentRoot.SetActive(true);
        m_LalabitSprite.spriteName = info.LalabitSprite;
        m_CaptionSprite.spriteName = info.CaptionSprite;
        m_Comment.text = info.Comment;
        if (!string.IsNullOrEmpty(info.FunctionName))
        {
            // A step whose comment goes with its function keeps the comment up during play.
            if (!info.IsCommentWithFunction)
                m_CommentRoot.SetActive(false);
            Run(info.FunctionName);
        }
    }

    /// <summary>
    /// The play part of a step ended: after a mission (true) the steps go on; the sync test closing
    /// (false) ends the tutorial.
    /// </summary>
    public void EndPlayMode(bool _isSuccess)
    {
        m_isPlaying = false;
        if (_isSuccess)
            Next();
        else
            Finish(false);
    }

    private void Run(string _function)
    {
        m_isPlaying = true;
        switch (_function)
        {
            case "PlaySingleNote": m_Bubble.PlaySingleNote(m_Mode); break;
            case "PlayDoubleNote": m_Bubble.PlayDoubleNote(m_Mode); break;
            case "PlayLongNote": m_Bubble.PlayLongNote(m_Mode); break;
            case "StartLoopKeynote": m_Sync.StartLoopKeynote(); break;
            default:
                m_isPlaying = false;
                DEBUG.Log("TutorialManager : unknown step function " + _function);
                break;
        }
    }

    private void Finish(bool _isCleared)
    {
        if (_isCleared && !m_isReplay && m_Quest != null && !m_Quest.IsComplete)
        {
            QuestManager.Inst.CompleteQuest(m_Quest.ID, m_Quest.Slot);
            if (m_Mode == eTutorialMode.BUBBLE)
                QuestManager.Inst.ClearBubbleModeThisTime = true;
        }
        if (m_OptionWindow != null)
            m_OptionWindow.SetVisible(true);

        TutorialChecker checker = FindObjectOfType<TutorialChecker>();
        if (checker != null)
            checker.IsWaiting = false;

        SoundManager.JukeBox.TurnOn();
        SceneManager.Inst.RemoveUI_AddScene(UITYPE.TUTORIAL_UI);
    }
}
