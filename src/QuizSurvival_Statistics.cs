/*
 * Slides answer panels in from 1210 units to the right, holds them, slides them out to 1210 units
 * left of their rest spot, then resets them and calls m_UI.EndStatistics. The percentage overload
 * uses panels 0–1 with 1 s moves, and the four-string overload uses panels 2–5 with 0.5 s moves;
 * both hold for 6 s. Stop cancels a run and returns every tween to its start, and m_isShow is true
 * while a run is active.
 */
using UnityEngine;
using System.Collections;

public class QuizSurvival_Statistics : MonoBehaviour 
{
    public QuizSurvival_UI m_UI;
    public TweenPosition[] m_AnswerTween;
    private Transform[] m_AnswerTR;
    public UILabel[] m_Label;
    public Vector3[] m_From;
    public Vector3[] m_To;
    public float m_MoveTime;
    public float m_PauseTime;
    public bool m_isShow { get; protected set; }
    Vector3 temp = new Vector3(1210,0,0);
    int StartIndex;
    int EndIndex;
    Coroutine Co;

    void Awake()
    {
        m_isShow = false;
        // m_From is rebuilt from m_To, replacing any inspector values, and m_AnswerTween needs at
        // least as many entries as m_To.
        m_From = new Vector3[m_To.Length];
        m_AnswerTR = new Transform[m_AnswerTween.Length];
        for( int f = 0; f < m_To.Length; ++f )
        {
            // E.g. an m_To of (0,50,0) gives an m_From of (1210,50,0).
            m_From[f] = m_To[f] + new Vector3(1210,0,0);
            m_AnswerTween[f].to = m_To[f];
            m_AnswerTween[f].from = m_From[f];
            m_AnswerTween[f].ResetToBeginning();
            m_AnswerTR[f] = m_AnswerTween[f].transform;
        }
    }

    public void StatisticsResult( int _o, int _x )
    {
        m_Label[0].text = string.Format( "{0}%", _o );
        m_Label[1].text = string.Format( "{0}%", _x );

        StartIndex = 0;
        EndIndex = 2;
        m_MoveTime = 1.0f;
        m_PauseTime = 6.0f;
        Co = StartCoroutine( Co_Move() );
    }

    
    public void StatisticsResult( string[] _val )
    {
        m_Label[2].text = _val[0];
        m_Label[3].text = _val[1];        
        m_Label[4].text = _val[2];
        m_Label[5].text = _val[3];
        StartIndex = 2;
        EndIndex = 6;
        m_MoveTime = 0.5f;
        m_PauseTime = 6.0f;
        Co = StartCoroutine( Co_Move() );
    }


    public void Stop()
    {
        if( Co != null )
        {
            StopCoroutine( Co );
            Co = null;
            for( int f = 0; f < m_AnswerTween.Length; ++f )
            {
                m_AnswerTween[f].from = m_From[f];
                m_AnswerTween[f].to = m_To[f];
                m_AnswerTween[f].ResetToBeginning();
            }
        }

        m_isShow = false;
    }

    IEnumerator Co_Move()
    {
        m_isShow = true;
        // Panels enter one after another, each waiting its move time before the next one starts.
        for( int f = StartIndex; f < EndIndex; ++f )
        {
            m_AnswerTween[f].duration = m_MoveTime;
            m_AnswerTween[f].PlayForward();
            yield return Yielders.GetSecond( m_MoveTime );
        }
        yield return new WaitForSeconds( m_PauseTime );
        for( int f = StartIndex; f < EndIndex; ++f )
        {
            // The exit starts where the entry ended.
            m_AnswerTween[f].from = m_AnswerTween[f].to;
            m_AnswerTween[f].to = m_To[f] - temp;

            m_AnswerTween[f].ResetToBeginning();
            m_AnswerTween[f].PlayForward();
            yield return Yielders.GetSecond( m_MoveTime );

            // Each tween is reset to its off-screen entry so the next run starts correctly;
            // m_Label indices line up with panel indices.
            m_AnswerTween[f].from = m_From[f];
            m_AnswerTween[f].to = m_To[f];
            m_AnswerTween[f].ResetToBeginning();
            m_Label[f].text = string.Empty;
        }

        m_UI.EndStatistics();
        Co = null;
        m_isShow = false;
    }
}
