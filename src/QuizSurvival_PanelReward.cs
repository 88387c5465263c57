/*
 * Fills one reward badge: SetTotal picks the total or the prize frame, SetType picks the tag
 * sprite by item type, and SetValue writes the amount.
 */
using UnityEngine;

public class QuizSurvival_PanelReward : MonoBehaviour 
{
    public UISprite m_Base;
    public UISprite m_Type;
    public UILabel m_Label;


    public void SetTotal( bool _isTotal )
    {
        if(_isTotal)
        {
            m_Base.spriteName = "popup_period_total";
        }
        else
        {
             m_Base.spriteName = "popup_period_prize";
        }
    }

    public void SetType( eItemType _type )
    {
        switch(_type)
        {
            case eItemType.Item_Cash:
                {
                    m_Type.spriteName = "popup_period_tag_cash";
                }
                break;
            case eItemType.Item_Beat:
                {
                    m_Type.spriteName = "popup_period_tag_beat";
                }
                break;
            case eItemType.Item_Gold:
                {
                    m_Type.spriteName = "popup_period_tag_gold";
                }
                break;
            default:
                {
                    // Any item type other than cash, beat or gold falls back to the beat tag.
                    m_Type.spriteName = "popup_period_tag_beat";
                }
                break;
        }

    }

    public void SetValue( uint _value )
    {
        // Group-separated with no decimals, e.g. 1234567 becomes 1,234,567 under an English
        // culture, and 0 stays 0.
        m_Label.text = _value.ToString("#,##0");
    }
}
