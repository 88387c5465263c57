/*
 * Draws a title as a label over a blue or red badge. Good titles get blue, and bad titles get red
 * with a matching outline colour. IsLarge picks the large or mini badge sprite. The spin subclass
 * fills itself with random titles of a fixed kind and draws a new one each time Change is called.
 */
using UnityEngine;

public class SetTitlePrint : MonoBehaviour
{
    public UILabel Label;
    public bool IsLarge;
    public UISprite Sprite;
    /// <summary>
    /// The good outline colour is 13, 73 and 255 out of 255, and the bad one is 229, 34 and 34.
    /// </summary>
    Color TypeGood = new Color(13f / 255f, 73f / 255f, 1, 1f);
    Color TypeBad = new Color(229f / 255f, 34f / 255f, 34f / 255f, 1f);

    // Good타입이냐
    public virtual void SetTitle(TitleInfo _info)
    {
        Label.text = _info.BackStr;
        if (_info.IsGoodTitle == true)
        {
            if (IsLarge == true)
            {
                Sprite.spriteName = "title_select_blue";
            }
            else
            {
                Sprite.spriteName = "title_mini_blue";
            }
            Label.effectStyle = UILabel.Effect.Outline8;
            Label.effectColor = TypeGood;
        }
        else
        {
            if (IsLarge == true)
            {
                Sprite.spriteName = "title_select_red";
            }
            else
            {
                Sprite.spriteName = "title_mini_red";
            }
            Label.effectStyle = UILabel.Effect.Outline8;
            Label.effectColor = TypeBad;
        }
    }

    public void SetTitle(int _titleID)
    {
        // Looks up the ID and then applies the same styling as the TitleInfo overload.
        TitleInfo _info = TitleManager.Inst.GetTitleInfo(_titleID);
        Label.text = _info.BackStr;
        if (_info.IsGoodTitle == true)
        {
            if (IsLarge == true)
            {
                Sprite.spriteName = "title_select_blue";
            }
            else
            {
                Sprite.spriteName = "title_mini_blue";
            }
            Label.effectStyle = UILabel.Effect.Outline8;
            Label.effectColor = TypeGood;
        }
        else
        {
            if (IsLarge == true)
            {
                Sprite.spriteName = "title_select_red";
            }
            else
            {
                Sprite.spriteName = "title_mini_red";
            }
            Label.effectStyle = UILabel.Effect.Outline8;
            Label.effectColor = TypeBad;
        }
    }
}
public class SetTitlePrint_Spin : SetTitlePrint
{
    bool m_isGood = true;

    /// <summary>
    /// Stores the kind, so that Change keeps drawing random titles of that same kind.
    /// </summary>
    public void SetRandom(bool _isGood)
    {
        TitleInfo _title;
        m_isGood = _isGood;
        _title = TitleManager.Inst.GetRandom(m_isGood);
        SetTitle(_title);
    }

    public void Change()
    {
        SetRandom(m_isGood);
    }
}
