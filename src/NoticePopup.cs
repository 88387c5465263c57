/*
 * Scrolling ticker for notices. SetText queues a message with its type and starts playback when
 * nothing has played yet. Play dequeues one item, chooses the normal or rare background, and
 * slides the label across with a tween whose length depends on the label width. Close hides the
 * panel and calls Play half a second later, which shows the next item or closes the popup through
 * UIManager when the queue is empty. m_Plying stays true after the first Play, so later messages
 * are shown only through that Close-then-Play chain, and Update keeps the ticker on the top layer
 * meanwhile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoticePopup : Popup_Base
{
    public UIPanel m_Panel;
    public GameObject m_Obj;
    public TweenPosition Tween;
    public UILabel m_Label;
    private bool m_Plying;

    /// <summary>
    /// Non-generic queue of NoticeQueue items, which Play casts back when it dequeues them.
    /// </summary>
    private Queue m_List = new Queue();

    public GameObject m_Base;
    public GameObject m_RareBase;

    private class NoticeQueue
    {
        public NoticeType Type;
        public string Str = string.Empty;
    }

    #region monobehaviour

    private void Awake()
    {
        m_Panel.alpha = 0.0f;
    }
    private void Update()
    {
        if ( m_Plying && m_Obj.layer != CustomFunction.GetTopLayer()  )
        {
            CustomFunction.ChangeTopLayer(m_Obj);
        }
    }
    #endregion

    #region function

    public void SetText(string _text, NoticeType _noticeType)
    {
        //퀴즈신에서 솔티가 외치지 않도록 합니다.
        transform.localPosition = SceneManager.IsIngameQuiz ? new Vector3(0, 75, 0) : Vector3.zero;
        NoticeQueue nq = new NoticeQueue();
        nq.Str = _text;
        nq.Type = _noticeType;
        m_List.Enqueue(nq);

        if (!m_Plying)
        {
            Play();
        }
    }

    /// <summary>
    /// 애니메이션이 끝나면 호출됨(큐에 데이터가 있으면 이어서 출력)
    /// </summary>
    private void Play()
    {
        if (m_List.Count != 0)
        {
            // Outside the game scenes the popup is closed, but the dequeued item is still set up
            // below.
            if ( SceneManager.Inst == null || SceneManager.NowScene == SCENE.LOGIN )
            {
                Hide();
            }

            NoticeQueue nq = (NoticeQueue)m_List.Dequeue();
            switch(nq.Type )
            {
                case NoticeType.Normal:
                    {
                        m_Base.SetActive(true);
                        m_RareBase.SetActive(false);
                    }
                    break;
                case NoticeType.Rare:
                    {
                        m_Base.SetActive(false);
                        m_RareBase.SetActive(true);
                    }
                    break;
            }
            m_Panel.alpha = 1.0f;
            m_Label.text = nq.Str;
            // Both ends lie half the label width beyond ±380, so the whole label starts right of
            // +380 and ends left of -380. A 200-wide label runs from 480 to -480 in (380+100)/100
            // = 4.8 s.
            Tween.from = new Vector3(380 + m_Label.localSize.x / 2, 0, 0);
            Tween.duration = (380 + m_Label.localSize.x / 2) / 100;
            Tween.to = new Vector3(-380 - m_Label.localSize.x / 2, 0, 0);
            Tween.ResetToBeginning();
            Tween.PlayForward();
            m_Plying = true;
        }
        else
        {
            Hide();
        }
    }
    /// <summary>
    /// 호출(외부 호출은 항상 호출해주는게 좋음)
    /// </summary>
    public void Close()
    {
        m_Panel.alpha = 0.0f;
        // The 0.5 s delay leaves a gap between one message and the next.
        Invoke("Play", 0.5f);
    }


    private void Hide()
    {
        UIManager.Inst.PopupClose(UITYPE.NOTICE);
    }
    #endregion
}
