using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Camera of the quiz mode: the opening move over OpeningTime seconds, the play view, a close-up
/// on the player who has the chance, the ranking shots and the ending shot. The emotion view (the
/// camera that shows the players' emotions, m_EmotionObj) is switched on and off by the quiz.
/// </summary>
public class CameraCtrl_Quiz : CameraCtrl_Base
{
    static readonly Vector3 CHANCE_OFFSET = new Vector3(0f, 1.2f, -2.5f);
    static readonly Vector3 ENDING_OFFSET = new Vector3(0f, 1.5f, -3f);
    static readonly Vector3 RANKING_OFFSET = new Vector3(0f, 1.2f, -2.5f);

    public GameObject m_EmotionObj;
    public float OpeningTime = START_TIME;
    public InGameManager_Quiz quizManager { get; set; }

    public void Opening(Action _onEnd)
    {
        StartCoroutine(Co_Opening(_onEnd));
    }

    IEnumerator Co_Opening(Action _onEnd)
    {
        m_State = CAMSTATE.START;
        MoveTo(m_DefaultPos + START_OFFSET, m_DefaultAngle, 0f);
        MoveTo(m_DefaultPos, m_DefaultAngle, OpeningTime);
        yield return new WaitForSeconds(OpeningTime);
        m_State = CAMSTATE.INGAME;
        if (_onEnd != null)
        {
            _onEnd();
        }
    }

    public void SetDefault()
    {
        StopAllCoroutines();
        MoveShot(CAMSTATE.INGAME, Vector3.zero, MOVE_TIME);
    }

    /// <summary>
    /// Close-up on the player who has the chance: behind and above, turned to the player.
    /// </summary>
    public void SetChance(Transform _target)
    {
        if (_target == null)
        {
            return;
        }
        FeverCamera(0, true, _target);
    }

    /// <summary>
    /// The king mode's ranking: the camera frames the first two players' tables from between
    /// them, a little higher when a male figure (taller) is among them.
    /// </summary>
    public void SetRanking(Transform _first, Transform _second, FIGURE _firstFigure, FIGURE _secondFigure)
    {
        StopAllCoroutines();
        if (_first == null || _second == null)
        {
            SetTeamRanking();
            return;
        }
        Vector3 center = (_first.position + _second.position) * 0.5f;
        Vector3 pos = center + RANKING_OFFSET;
        if (((int)_firstFigure % 2) == 1 || ((int)_secondFigure % 2) == 1)
        {
            pos.y += 0.1f;
        }
        if (m_CamTR.parent != null)
        {
            pos = m_CamTR.parent.InverseTransformPoint(pos);
        }
        m_State = CAMSTATE.RANK;
        MoveTo(pos, m_DefaultAngle, MOVE_TIME);
    }

    /// <summary>
    /// The team modes' ranking: the play view pulled back over both teams.
    /// </summary>
    public void SetTeamRanking()
    {
        StopAllCoroutines();
        MoveShot(CAMSTATE.RANK, ENDING_OFFSET, MOVE_TIME);
    }

    public void SetEnding()
    {
        StopAllCoroutines();
        MoveShot(CAMSTATE.RESULT, ENDING_OFFSET, MOVE_TIME);
    }

    public void SetEmotionActive(bool _active)
    {
        if (m_EmotionObj != null)
        {
            m_EmotionObj.SetActive(_active);
        }
    }
}
