/*
 * Resizable OK dialog tied to Logo. SetText grows the background to fit the text and moves the
 * button down. Both the click handler and the button call Logo.DialogClick, finding Logo in the
 * scene when SetLogo was not called.
 */
using UnityEngine;

public class Popup_OkResize : MonoBehaviour
{
    public UISprite m_Base;
    protected UILabel m_Substance;
    protected GameObject m_okButton;
    Logo m_Logo;
    #region monobehaviour

    public void Awake()
    {
        m_Substance = transform.FindChild("Substance").GetComponent<UILabel>();
        m_okButton = transform.FindChild("Close").gameObject;
        //기본 설정 문구입니다.
        SetText("현재 권한이 거부 되어있습니다.\n이 경우 게임이 진행되지 않으니\n설정 > 애플리케이션 > 러브비트 : 애니타임 > 앱 권한에서\n거부하신 권한을 허용으로 변경해주십시오.");
    }

    /// <summary>
    /// 로고 스크립트를 받아옵니다.
    /// </summary>
    /// <param name="_logo"></param>
    public void SetLogo(Logo _logo)
    {
        m_Logo = _logo;
    }

    #endregion
    #region function
    public void SetText(string _str)
    {
        m_Substance.text = _str;
        int height = m_Substance.height;
        // Text taller than 124 gets 140 units of frame: height 200 gives a base of 340 and a
        // button at y = -80 - (340-264)/2 = -118. Shorter text keeps a base of 264 and the button
        // at -80.
        if (height > 124)
        {
            m_Base.height = height+140;
            m_okButton.transform.localPosition = new Vector3(0, -80-(m_Base.height-264)/2, 0);

        }
        else
        {
            m_Base.height = 264;
            m_okButton.transform.localPosition = new Vector3(0, -80, 0);
        }
    }
    void OnClick()
    {
        if(m_Logo == null)
        {
            m_Logo = FindObjectOfType<Logo>();
        }
        m_Logo.DialogClick();
    }

    /// <summary>
    /// 확인버튼에서 호출함
    /// </summary>
    public void ButtonClick()
    {
        if (m_Logo == null)
        {
            m_Logo = FindObjectOfType<Logo>();
        }
        m_Logo.DialogClick();
    }
    #endregion
}
