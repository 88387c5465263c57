using UnityEngine;

/// <summary>
/// The fam notice shown at the top of the fam board: the text, in a balloon sized to fit it the way
/// the board's speech balloons are.
/// </summary>
public class FamNotice : MonoBehaviour
{
    public UISprite m_NoticeSprite;
    public UILabel m_NoticeLabel;

    public void SetText(string _notice)
    {
        m_NoticeLabel.text = _notice;
        // The board lays the notice out by the sprite's height, so it follows the text's height.
        m_NoticeSprite.height = m_NoticeLabel.height + 70;
        Transform labelTR = m_NoticeLabel.transform;
        labelTR.localPosition = new Vector3(labelTR.localPosition.x, 0f);
    }
}
