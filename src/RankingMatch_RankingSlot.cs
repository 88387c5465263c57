/*
 * Displays one row of the ranking list. Awake caches child widgets found by fixed child names, so
 * a slot prefab needs every one of those children. SetInfo fills the row from a LadderUserInfo and
 * marks the player's own row with its rank change, while SetOff blanks rows past the list end.
 */
using UnityEngine;

public class RankingMatch_RankingSlot : MonoBehaviour
{
    private UISprite m_Base;

    private UILabel m_RankLabel;
    private UISprite m_RankSprite;

    private UILabel m_Name;
    private UILabel m_Point;

    private UILabel m_PT;

    private UISprite m_FluctuationSprite;
    private UILabel m_FluctuationLabel;

    void Awake()
    {
        Transform thisT = transform;

        m_Base = thisT.FindChild("Base").GetComponent<UISprite>();
        m_RankLabel = thisT.FindChild("Rank").GetComponent<UILabel>();
        m_RankSprite = thisT.FindChild("RankSprite").GetComponent<UISprite>();
        m_RankSprite.spriteName = null;

        m_Name = thisT.FindChild("Name").GetComponent<UILabel>();
        m_Point = thisT.FindChild("Point").GetComponent<UILabel>();

        m_PT = thisT.FindChild("PT").GetComponent<UILabel>();

        m_FluctuationSprite = thisT.FindChild("FluctuationSprite").GetComponent<UISprite>();
        m_FluctuationSprite.spriteName = null;
        m_FluctuationLabel = thisT.FindChild("FluctuationLabel").GetComponent<UILabel>();
        
    }

    /// <summary>
    /// Blanks text, place tag and base; the fluctuation sprite and label keep what they last
    /// showed.
    /// </summary>
    public void SetOff()
    {
        m_Name.text = string.Empty;
        m_RankLabel.text = string.Empty;
        m_RankSprite.spriteName = null;
        m_Point.text = string.Empty;
        m_PT.text = string.Empty;
        m_Base.spriteName = "rankplay_slot_basic";
    }

    public void SetInfo(LadderUserInfo _info)
    {
        m_Name.text = _info.NickName;

        // Ranks 1 to 3 end with a place tag sprite and an empty number label, while other ranks
        // show the number with no sprite.
        if (_info.NowRank < 4)
        {
            m_RankLabel.text = _info.NowRank.ToString();
            switch (_info.NowRank)
            {
                case 1:
                    m_RankSprite.spriteName = "rankplay_tag_palce1";
                    break;
                case 2:
                    m_RankSprite.spriteName = "rankplay_tag_palce2";
                    break;
                case 3:
                    m_RankSprite.spriteName = "rankplay_tag_palce3";
                    break;
            }
            m_RankLabel.text = string.Empty;
        }
        else
        {
            m_RankSprite.spriteName = null;
            m_RankLabel.text = _info.NowRank.ToString();
        }

        m_Point.text = _info.LadderScore.ToString();

        // NGUI color markup.
        m_PT.text = "[ffd400]PT[-]";

        if (_info.UID != PlayerInfo.Inst.m_UID)
        {
            m_Base.spriteName = "rankplay_slot_basic";
        }
        else
        {
            m_Base.spriteName = "rankplay_slot_me";

            // Change is shown only on the player's own row, and only when the stored grade equals
            // this entry's grade, so ranks from another group are never compared. Stored 5 and now
            // 8 shows the down tag with 3 in blue, while stored 8 and now 5 shows up 3 in yellow.
            // Equal ranks leave both widgets as they were.
            if (PlayerPrefs.HasKey("RankingMatchRank"))
            {
                if (PlayerPrefs.GetInt("RankingMatchGrade") == _info.LadderGrade)
                {
                    int oldRank = PlayerPrefs.GetInt("RankingMatchRank");
                    if (oldRank < _info.NowRank)
                    {
                        m_FluctuationSprite.spriteName = "rankplay_tag_down";
                        m_FluctuationLabel.text = string.Format("[002bff]{0}[-]", (_info.NowRank - oldRank));
                    }
                    else if (oldRank > _info.NowRank)
                    {
                        m_FluctuationSprite.spriteName = "rankplay_tag_up";
                        m_FluctuationLabel.text = string.Format("[ffd400]{0}[-]", (oldRank - _info.NowRank));
                    }
                }
                else
                {
                    m_FluctuationSprite.spriteName = null;
                    m_FluctuationLabel.text = string.Empty;
                }
            }
            else
            {
                m_FluctuationSprite.spriteName = null;
                m_FluctuationLabel.text = string.Empty;
            }
        }
    }
}
