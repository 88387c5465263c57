/*
 * Top-most toast. SetText shows the text, sizes the background, and restarts a TweenAlpha that
 * waits 1.5 s and then fades over 0.5 s. A click or the global close hook closes it through
 * UIManager.
 */
using UnityEngine;

/// <summary>
/// 최상단에 나타나는 메세지 출력용
/// </summary>
public class PopupMessage : Popup_Base
{
    public UILabel m_Label;
    public UISprite m_Sprite;
    private TweenAlpha m_Tween;
    const float m_FadeOutTime = 0.5f;
    const float m_ShowTime = 1.5f;

    private GameObject m_Obj;
    #region monobehaviour
    void Awake()
    {
        m_Tween = GetComponent<TweenAlpha>();
        // The tween takes its timing from the constants and stays disabled until SetText plays it.
        m_Tween.duration = m_FadeOutTime;
        m_Tween.delay = m_ShowTime;
        m_Tween.enabled = false;
        m_Obj = gameObject;
    }
    void Update()
    {
        // The top layer is reapplied every frame, but only to this object and not to its children.
        if ( m_Obj.layer != CustomFunction.GetTopLayer() )
        {
            m_Obj.layer = CustomFunction.GetTopLayer();
        }
    }
    void OnClick()
    {
        Close();
    }
    #endregion
    #region function
    public void SetText(string _str)
    {
        //퀴즈신에서 솔티가 외치지 않도록 합니다.
        transform.localPosition = SceneManager.IsIngameQuiz ? new Vector3(0, 135, 0) : Vector3.zero;
        m_Tween.ResetToBeginning();
        m_Tween.PlayForward();
        m_Label.text = _str;
        // Labels wider than 670 get 40 units of padding, so 800 becomes 840; narrower labels get a
        // fixed 720.
        if (m_Label.width > 670)    //최소 크기 넘어가면 배경 늘리고 아니면 고정
        {
            m_Sprite.width = m_Label.width + 40;
        }
        else
        {
            m_Sprite.width = 720;
        }
        // Each SetText subscribes again, and each Close removes one subscription.
        EventHub.Inst.OnClosePopup += Close;
    }
    public void Close()
    {
        EventHub.Inst.OnClosePopup -= Close;
        UIManager.Inst.PopupClose(UITYPE.POPUP_MESSAGE);
    }
    #endregion
}
