/*
 * One vote slot: Set places a character at m_TR turned 180 degrees and keeps its UID for
 * MeetingMode_Vote.Vote, a null character hides the slot, and Choice marks it as picked.
 */
using UnityEngine;

public class MeetingMode_VoteSlot : MonoBehaviour
{
    CharCtrl_Ingame             m_CharCtrl;
    public  uint                UID;
    public  Vector3             m_TR;
    public  UIButton            m_Button;

    public  void    Set(CharCtrl_Ingame _ctrl)
    {
        if (_ctrl == null)
        {
            Empty();
            return;
        }

        gameObject.SetActive(true);
        m_CharCtrl = _ctrl;
        UID     = _ctrl.UID;

        m_CharCtrl.transform.position   = m_TR;
        m_CharCtrl.transform.rotation   = Quaternion.Euler(0, 180, 0);
    }

    public  void    Empty()
    {
        // Hidden slots are reactivated by the next Set with a character.
        gameObject.SetActive(false);
    }

    public  void    Choice()
    {
        m_Button.normalSprite   = "check_click";
    }
}
