/*
 * Fills one speech balloon from a TalkInfo. It sets the talk text and a writer line built from the
 * first 14 characters of Day plus the writer name. The sprite is sized 70 units taller than the
 * talk label, and both labels are placed relative to it. A balloon type is then chosen that sets
 * the sprite and a horizontal offset. Height exposes the sprite height, which TalkPreview uses for
 * stacking.
 */
using UnityEngine;

public class TalkSpeechBalloon : MonoBehaviour
{
    public UISprite m_SpeechBalloon = null;
    public UILabel m_Talk = null;
    public UILabel m_Wirter = null;

    public Transform m_TR = null;
    protected Transform m_TalkTR = null;
    protected Transform m_WirterTR = null;

    protected enum SpeechBalloon_TYPE
    {
        NONE = 0,
        ME = 1,
        SYSTEM = 2,
        OTHER = 3,
        NOTICE = 4,
    }

    public int Height
    {
        get { return m_SpeechBalloon.height; }
    }

    private void Awake()
    {
        // m_Talk and m_Wirter must be assigned; their transforms are cached for SetText.
        m_TalkTR = m_Talk.transform;
        m_WirterTR = m_Wirter.transform;
    }

    public virtual void SetText( TalkInfo _info )
    {
        m_Talk.text = _info.Talk;
        
        // A Day shorter than 14 characters makes Remove throw.
        m_Wirter.text = string.Format( "{0} {1}", _info.Day.Remove( 14 ), _info.Writer_Name );

        // For a 40-high label, the sprite is 110. The label is at y 42 and the writer at y -15,
        // right-aligned 20 units inside the sprite's edge.
        m_SpeechBalloon.height = m_Talk.height + 70;

        m_TalkTR.localPosition = new Vector3( m_TalkTR.localPosition.x, m_Talk.height / 2 + 22 );
        m_WirterTR.localPosition = new Vector3( m_SpeechBalloon.width / 2 - m_Wirter.width - 20, -m_SpeechBalloon.height / 2 + 40 );

        // 1 - 캐릭터 화면, 0 - 방명록 화면
        // 내가 쓴 글인지 확인
        if ( (TalkInfo.TalkViewType)_info.Type == TalkInfo.TalkViewType.FROM_MAIN )
        {
            // In the FROM_MAIN view, ME means the writer owns the guest book. Otherwise it means
            // the writer is the current player. Both checks come before the Writer_UID 0 system
            // case, so a match wins over it.
            if ( _info.GuestBook_User_UID == _info.Writer_UID )
                SpeechBalloonUpdate( SpeechBalloon_TYPE.ME );
            else if ( _info.Writer_UID == 0 )
                SpeechBalloonUpdate( SpeechBalloon_TYPE.SYSTEM );
            else
                SpeechBalloonUpdate( SpeechBalloon_TYPE.OTHER );
        }
        else
        {
            if ( _info.Writer_UID == PlayerInfo.Inst.m_UID )
                SpeechBalloonUpdate( SpeechBalloon_TYPE.ME );
            else if ( _info.Writer_UID == 0 )
                SpeechBalloonUpdate( SpeechBalloon_TYPE.SYSTEM );
            else
                SpeechBalloonUpdate( SpeechBalloon_TYPE.OTHER );
        }
    }

    protected virtual void SpeechBalloonUpdate( SpeechBalloon_TYPE _isType )
    {
        // NONE and NOTICE have no case and leave the position and sprite unchanged.
        switch ( _isType )
        {
            case SpeechBalloon_TYPE.ME:
                {
                    m_TR.localPosition = new Vector3( 20f, 0f );
                    m_SpeechBalloon.spriteName = "cha_guest_serif_me";
                    break;
                }
            case SpeechBalloon_TYPE.SYSTEM:
                {
                    m_TR.localPosition = new Vector3( -20f, 0f );
                    m_SpeechBalloon.spriteName = "cha_guest_serif_gm";
                    break;
                }
            case SpeechBalloon_TYPE.OTHER:
                {
                    m_TR.localPosition = new Vector3( -20f, 0f );
                    m_SpeechBalloon.spriteName = "cha_guest_serif_other";
                    break;
                }
        }
    }
}
