/*
 * Toggles a hidden-keynote flag on each press and broadcasts it through EventHub. It also swaps
 * the button's sprites to match; the flag starts false, so the first press hides.
 */
using UnityEngine;

public class HideKeynoteButton : MonoBehaviour {

    bool m_Hide = false;
    UIButton m_Button;

	void Awake () {
        m_Button = GetComponent<UIButton>();
	}

    public void Hide()
    {
        m_Hide = !m_Hide;
        EventHub.HideKeynote(m_Hide);

        if (m_Hide)
        {
            m_Button.normalSprite = "keynote_spectate_btn_on";
            m_Button.pressedSprite = "keynote_spectate_btn_on_click";
        }
        else
        {
            m_Button.normalSprite = "keynote_spectate_btn_off";
            m_Button.pressedSprite = "keynote_spectate_btn_off_click";
        }


    }

    

	
}
