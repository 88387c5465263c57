/*
 * Sets each answer slot to the _o or _x sprite by the matching result, in order; results past the
 * last slot are ignored, and slots past the end of the list keep their sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuizSurvival_ResultAnswer : MonoBehaviour {

    public UISprite[] m_sprite;

    public void SetResult( List<bool> _result )
    {
        for( int f = 0; f < _result.Count; ++f )
        {
            if(f < m_sprite.Length)
            {
                if(_result[f] == true)
                {
                    m_sprite[f].spriteName = "popup_period_tag_o";
                }
                else
                {
                    m_sprite[f].spriteName = "popup_period_tag_x";
                }
            }
        }
    }

}
