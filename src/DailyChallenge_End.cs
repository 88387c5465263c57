using UnityEngine;

/// <summary>
/// After a challenge match: a win moves on to the next stage and back to the lobby; a loss offers
/// the retry popup (reset or continue), and declining it goes back to the lobby.
/// </summary>
public class DailyChallenge_End : MonoBehaviour
{
    /// <summary> Result of the stage from the server: 1 won, otherwise lost. </summary>
    public void Init(int _result)
    {
        if (_result == 1)
        {
            int last = DailyChallengeManager.Inst.Stages.Count;
            if (PlayerInfo.Inst.NowDailyStage >= last)
            {
                PlayerInfo.Inst.NowDailyState = DailyChallenge_State.SUCCESS;
            }
            else
            {
                PlayerInfo.Inst.NowDailyStage++;
                PlayerInfo.Inst.NowDailyState = DailyChallenge_State.PROGRESS;
            }
            EventHub.Inst.OnSquence_PopupOK += GotoLobby;
            UIManager.Inst.Popup_OK(TextEnum.DailyChallenge_Popup01);
        }
        else
        {
            PlayerInfo.Inst.NowDailyState = DailyChallenge_State.FAILURE;
            EventHub.Inst.OnChallengeContinue_Cancel += GotoLobby;
            EventHub.Inst.OnChallengeContinue_Ok += Retry;
            UIManager.Inst.ChallengePopupType = ChallengePopupType.Retry;
            UIManager.Inst.PopupUI(UITYPE.POPUP_DAILY_CHALLENGE_RETRY);
        }
    }

    private void Retry()
    {
        Unsubscribe();
        DailyChallengeManager.Inst.StartCoroutine(DailyChallengeManager.Inst.StartChallenge(PlayerInfo.Inst.NowDailyStage));
    }

    private void GotoLobby()
    {
        Unsubscribe();
        UIManager.IngamePlaying = false;
        SceneManager.Inst.LoadScene(SCENE.LOBBY, true, false);
    }

    private void Unsubscribe()
    {
        EventHub.Inst.OnSquence_PopupOK -= GotoLobby;
        EventHub.Inst.OnChallengeContinue_Cancel -= GotoLobby;
        EventHub.Inst.OnChallengeContinue_Ok -= Retry;
    }

    void OnDestroy()
    {
        if (EventHub.Inst != null)
            Unsubscribe();
    }
}
