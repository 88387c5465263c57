/*
 * Toggles the slot view size: a click broadcasts a reduce request when the view is large and an
 * expand request when it is small, and the same event updates this button's state and icon.
 */
using UnityEngine;

public class SlotRecduceButton : MonoBehaviour
{
    UISprite m_Sprite;
    bool m_isNowLarge = true;

    private void Awake()
    {
        m_Sprite = GetComponent<UISprite>();
        EventHub.Inst.OnReduceSlot += ReduceSlot;
    }

    private void OnDestroy()
    {
        EventHub.Inst.OnReduceSlot -= ReduceSlot;
    }

    private void ReduceSlot( bool _isReduce )
    {
        m_isNowLarge = !_isReduce;

        if (_isReduce)
        {
            m_Sprite.spriteName = "navi_wait_maximize";
        }
        else
        {
            m_Sprite.spriteName = "navi_wait_minimize";
        }
    }

    private void OnClick()
    {
        EventHub.ReduceSlot(m_isNowLarge);
    }
}
