/*
 * Switches a lobby button's normal and pressed sprites to match a rotation game mode. The pressed
 * sprite is always the normal name plus "_click".
 */
using UnityEngine;

public class RotationModeSprite : MonoBehaviour
{
  
    UIButton m_button;

    /// <summary>
    /// Caches the button here, so SetMode must not be called before Awake has run.
    /// </summary>
    void Awake()
    {
        m_button = GetComponent<UIButton>();
    }

    /// <summary>
    /// Any mode without a case leaves the current sprites unchanged.
    /// </summary>
    public void SetMode(RotationGameMode mode)
    {
        switch(mode)
        {
         case RotationGameMode.NORMAL :
            {
                m_button.normalSprite = "lobby_slot_week_classic";
                m_button.pressedSprite = "lobby_slot_week_classic_click";
            }
            break;

            case RotationGameMode.TEAM :
            {
                 m_button.normalSprite = "lobby_slot_week_survival";
                m_button.pressedSprite = "lobby_slot_week_survival_click";
            }
            break;

            case RotationGameMode.SMTB :
            {
                 m_button.normalSprite = "lobby_slot_week_smtb";
                m_button.pressedSprite = "lobby_slot_week_smtb_click";
            }
            break;


            case RotationGameMode.BOMB :
            {
                m_button.normalSprite = "lobby_slot_week_bomb";
                m_button.pressedSprite = "lobby_slot_week_bomb_click";
            }
            break;

            case RotationGameMode.ZOMBIE :
            {
                m_button.normalSprite = "lobby_slot_week_zombie";
                m_button.pressedSprite = "lobby_slot_week_zombie_click";
            }
            break;
        }
    }
}
