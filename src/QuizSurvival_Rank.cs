/*
 * Shows the top three names in two stacked rows of labels, 0–2 and 3–5, and alternates between the
 * rows. Each SetRank writes the names into the row now off screen and slides that row from y -35
 * to 0 while the other row slides from 0 to 35, then flips m_isFirst. Both arrays need at least
 * six entries.
 */
using UnityEngine;

public class QuizSurvival_Rank : MonoBehaviour 
{
    public UILabel[] m_Rank;
    public TweenPosition[] m_Tween;
    public TweenAlpha m_EffectTween;

    bool m_isFirst = true;

    void Start()
    {
        for( int f = 0; f < m_Rank.Length; ++f )
        {
            m_Rank[f].text = string.Empty;
        }
    }

    public void SetRank( string _first, string _second, string _third )
    {
        // The flash effect replays only when at least one name is non-empty.
        if( _first != string.Empty
         || _second != string.Empty
         || _third != string.Empty )
        {
            m_EffectTween.ResetToBeginning();

            m_EffectTween.gameObject.SetActive( true );
            m_EffectTween.enabled = true;
        }



	    if( m_isFirst == true )
	    {
            m_Rank[3].text = _first;
            m_Rank[4].text = _second;
            m_Rank[5].text = _third;

            m_Tween[0].from.y = 0;
            m_Tween[0].to.y = 35;

            m_Tween[1].from.y = 0;
            m_Tween[1].to.y = 35;

            m_Tween[2].from.y = 0;
            m_Tween[2].to.y = 35;



            m_Tween[3].from.y = -35;
            m_Tween[3].to.y = 0;

            m_Tween[4].from.y = -35;
            m_Tween[4].to.y = 0;

            m_Tween[5].from.y = -35;
            m_Tween[5].to.y = 0;
	    }
	    else
	    {
		    m_Rank[0].text = _first;
            m_Rank[1].text = _second;
		    m_Rank[2].text = _third;


            m_Tween[3].from.y = 0;
            m_Tween[3].to.y = 35;

            m_Tween[4].from.y = 0;
            m_Tween[4].to.y = 35;

            m_Tween[5].from.y = 0;
            m_Tween[5].to.y = 35;



		    m_Tween[0].from.y = -35;
		    m_Tween[0].to.y = 0;

		    m_Tween[1].from.y = -35;
		    m_Tween[1].to.y = 0;

		    m_Tween[2].from.y = -35;
		    m_Tween[2].to.y = 0;
	    }

	    m_isFirst = !m_isFirst;

        // Every tween restarts from its new from value so both rows move together.
        for(int f = 0; f < m_Tween.Length; ++f)
        {
            m_Tween[f].ResetToBeginning();
            m_Tween[f].PlayForward();
        }
    }

    public void EffectOff()
    {
        // Invoke calls by method name, so renaming Invoke_EffectOff would stop the effect from
        // ever hiding.
        Invoke("Invoke_EffectOff", 0.3f );
    }

    void Invoke_EffectOff()
    {
        m_EffectTween.enabled = false;
        m_EffectTween.gameObject.SetActive( false );
    }
}
