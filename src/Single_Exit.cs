/*
 * Runs the exit button for single-player play. A click subscribes to the yes/no event, opens a
 * confirmation popup whose message depends on whether a challenge mode is running, and shows the
 * "on" sprite. The answer handler unsubscribes, closes the popup, ends the current mode on yes,
 * and restores the "off" sprite.
 */
using UnityEngine;


/// <summary>
/// <para> 싱글플레이 종료 버튼 </para>
/// </summary>
public class Single_Exit : MonoBehaviour
{
    private UISprite m_button = null;

    private void Awake()
    {
        m_button = GetComponent<UISprite>() ;
    }
    private void OnClick()
    {
        // Subscribed on each click and removed again at the start of YesOrNoSquence, so each
        // subscription handles a single answer.
        EventHub.Inst.OnYesOrNoSquence += YesOrNoSquence ;

        switch (SceneManager.GameMode)
        {
            // 챌린지 게임 종료
            case GAMEMODE.CHALLENGE_CLASSIC :
            case GAMEMODE.CHALLENGE_BUBBLE :
                UIManager.Inst.Popup_YesOrNo(TextEnum.Ingame_MSG_ChallengeExit) ;
                break ;

            // 싱글게임 종료
            default :
                UIManager.Inst.Popup_YesOrNo(TextEnum.Ingame_MSG_SingleModeExit) ;
                break ;
        }
        
        m_button.spriteName = "option_exit_on" ;
    }
    
    // 게임종료 예,아니오
    private void YesOrNoSquence(bool _isYes)
    {
        EventHub.Inst.OnYesOrNoSquence -= YesOrNoSquence ;

        // 게임종료
        if( _isYes )
        {
            UIManager.Inst.PopupClose(UITYPE.POPUP_YESORNO) ;

            // 게임종료
            GAMEMODE eGameMode = SceneManager.GameMode ;

            // 버블트레이닝
            if( eGameMode == GAMEMODE.TITLE_BUBBLE )
                BubbleManager.Inst.ForcedEnd(true) ;

            // 버블
            else if( GAMEMODE_TYPE.BUBBLE == CustomFunction.GetModeType(eGameMode) )
                BubbleManager.Inst.AllStopBubbleMode() ;
            
            // 클래식
            else if( GAMEMODE_TYPE.CLASSIC == CustomFunction.GetModeType(eGameMode) )
                FindObjectOfType<InGameManager_Classic>().ForcedTermination() ;
        }
        // 계속하기
        else
        {
            UIManager.Inst.PopupClose(UITYPE.POPUP_YESORNO) ;
        }

        m_button.spriteName = "option_exit_off" ;
    }
}
