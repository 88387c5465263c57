/*
 * Text color choice button: on click it passes its color type and its x shifted left by half its
 * width to ShoutWindow.SetTextColor, then calls the parent's CallOnClick.
 */
using UnityEngine;

public class Shout_TextColorButton : MonoBehaviour
{
    public eTextColorType ColorType;
    public ShoutWindow MainScrpit;
    public CustomCloseObjectsButton ParentObject;

    private float m_width;

    private void Start()
    {
        m_width = GetComponent<UISprite>().width / 2f;
    }

    private void OnClick()
    {
        Vector3 pos = transform.localPosition;
        pos.x -= m_width;
        MainScrpit.SetTextColor(ColorType, pos);
        ParentObject.CallOnClick();
    }
}
