/*
 * Solo-rank overlay that owns a score display and a notice base and keeps them in step. Start
 * shows a score of zero and picks the target tag, and SetScore forwards the same value to both
 * children. UIHide fades the whole panel through its alpha while leaving the objects active.
 */
using UnityEngine;

public class SoloRank : MonoBehaviour
{
    public SoloRank_Score m_Score;
    public SoloRank_Base m_Base;
    public UISprite m_TagetBase;

    private UIPanel m_mainPanel;

    private void Awake()
    {
        m_mainPanel = GetComponent<UIPanel>();
    }

    private void Start()
    {
        SetScore(0);
        SetTaget();
    }

    public void UIHide(bool _isHide)
    {
        if(_isHide)
        {
            m_mainPanel.alpha = 0.0f;
        }
        else
        {
            m_mainPanel.alpha = 1.0f;
        }
    }

    public void SetTaget()
    {
        // Challenge and rank modes use the score-gap tag. Every other mode reads "TopPlayer" from
        // PlayerPrefs: only 1 means top player, while a missing key reads as 0 and selects the
        // personal-best sprites.
        GAMEMODE gameMode = SceneManager.GameMode;
        switch(gameMode)
        {
            case GAMEMODE.CHALLENGE_CLASSIC:
            case GAMEMODE.CHALLENGE_BUBBLE:
            case GAMEMODE.RANK_CLASSIC:
            case GAMEMODE.RANK_BUBBLE:
            {
                m_Base.SetTaget_ScoreGap();
                break;
            }
            default:
            {
                bool isTopRecord = PlayerPrefs.GetInt("TopPlayer") == 1 ? true : false;

                if (isTopRecord)
                {
                    m_TagetBase.spriteName = "solorank_start_topplayer";
                }
                else
                {
                    m_TagetBase.spriteName = "solorank_start_mybest";
                }
                m_Base.SetTaget(isTopRecord);

                break;
            }
        }
    }

    public void SetScore(int _score)
    {
        m_Score.SetScore(_score);
        m_Base.Setting(_score);
    }
}
