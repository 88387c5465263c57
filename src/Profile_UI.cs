/*
 * Fills a character profile panel from a CharacterInfomation: name, level, experience within the
 * current level and its gauge, rank or brooch icon, family name, IQ, creation date, gender tag and
 * introduction. It shows the edit button only on the player's own profile.
 */
using UnityEngine;
using System;

public class Profile_UI : MonoBehaviour
{
    #region Profile Variable
    public UILabel Name;

    public TextureAsset RankIcon;
    public UISprite GenderIcon;
    public UILabel Level;
    UILabel Exp;
    public UILabel NowExp;
    public UILabel NextExp;
    public UILabel FamName;
    public UILabel IQ;
    public UILabel CreationDate;
    public UISprite ExpGauge;

    public UILabel Introduce;
    public UIInput Input;

    public TalkPreview m_TalkPreview;

    public GameObject m_EditButton;

    public BoxCollider m_VisitCollider;
    #endregion

    /// <summary>
    /// Exp has no inspector field, so it is found by child name; if several labels share that name,
    /// the last one wins.
    /// </summary>
    void Awake()
    {
        UILabel[] labelArray = transform.GetComponentsInChildren<UILabel>();
        for (int i = 0; i < labelArray.Length; ++i)
        {
            if (labelArray[i].gameObject.name == "Exp")
            {
                Exp = labelArray[i];
            }
        }
    }

    public void RemoveAll()
    {
        m_TalkPreview.RemoveAll();
    }

    public void Reset()
    {
        Name.text = string.Empty;
        Level.text = string.Empty;
        NowExp.text = string.Empty;
        NextExp.text = string.Empty;
        Introduce.text = string.Empty;
        ExpGauge.fillAmount = 0.0f;
    }

    /// <summary>
    /// Experience is shown relative to the current level's threshold. Example: thresholds 100 and
    /// 250 with Exp 160 show 60 / 150 and fill the gauge to 0.4.
    /// </summary>
    public void SetInfo(CharacterInfomation _info)
    {
        int NextExpValue = BinaryDataReader.GetExp(_info.Level + 1);
        int NowExpValue = BinaryDataReader.GetExp(_info.Level);

        // A nonzero brooch ID takes precedence over the ladder rank icon.
        if(_info.Char.m_BroochID != 0)
        {
            RankIcon.SetTexture_Icon(TableManager.Inst.GetBroochABInfo(_info.Char.m_BroochID));
        }
        else
        {
            RankIcon.SetTexture_Icon(Helper.GetRankIconString(_info.LadderRank));
        }
        Name.text = _info.Name;
        Level.text = "Lv." + _info.Level;
        NowExp.text = (_info.Exp - NowExpValue).ToString();
        // A next-level lookup of -1 is shown as MAX with a full gauge and no numbers.
        if(NextExpValue == -1)
        {
            NowExp.text = string.Empty;
            NextExp.text = string.Empty;
            ExpGauge.fillAmount = 1;

            Exp.width = 66;
            Exp.text = "MAX";
        }
        else
        {
            NextExp.text = (NextExpValue - NowExpValue).ToString();
            ExpGauge.fillAmount = (float)(_info.Exp - NowExpValue) / (float)(NextExpValue - NowExpValue);

            Exp.width = 20;
            Exp.text = "/";
        }
        Introduce.text = _info.Introduce;
        Input.value = _info.Introduce;
        FamName.text = _info.FamName;
        IQ.text = _info.CurrentIQ.ToString();
        // Parsed with the current culture, so a string it cannot read throws FormatException; only
        // month and day are shown.
        DateTime dt = DateTime.Parse(_info.CreationDate);
        CreationDate.text = dt.ToString("MM.dd");
        
        switch (_info.Char.m_Figure)
        {
            // Figures F1 to F4 get the female tag; every other value gets the male tag.
            case FIGURE.F1:
            case FIGURE.F2:
            case FIGURE.F3:
            case FIGURE.F4:
                GenderIcon.spriteName = "cha_tag_female";
                break;
            default:
                GenderIcon.spriteName = "cha_tag_male";
                break;
        }

        if (CharacterInfo_UI.Inst.IsPlayer)
        {
            m_EditButton.SetActive(true);
        }
        else
        {
            m_EditButton.SetActive(false);
        }
    }

    public void ChangeIntroduce(string _text)
    {
        Introduce.text = _text;
        Input.value = _text;
    }
}
