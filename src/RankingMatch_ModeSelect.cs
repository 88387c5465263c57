/*
 * Lets the player pick the bubble or classic ranking mode. Either choice stores the mode, closes
 * this UI and calls EndEventFunction, which must be assigned first because it is invoked without a
 * null check. Closing skips the callback.
 */
using UnityEngine;
using System;

public class RankingMatch_ModeSelect : MonoBehaviour
{
    public UILabel Title;
    public UILabel Context;

    public Action EndEventFunction = null;

	// Use this for initialization
	void Start ()
    {
        Title.text = TextManager.Inst.GetText(TextEnum.RankingModeSelectTitle);
        Context.text = TextManager.Inst.GetText(TextEnum.RankingModeSelectContext);
	}

    public void SelectBubbleMode()
    {
        PlayerInfo.Inst.SelectGameMode(GAMEMODE.RANK_BUBBLE);
        SceneManager.Inst.RemoveUI_AddScene(UITYPE.RANKING_MATCH_MODE);
        EndEventFunction();
    }

    public void SelectClassicMode()
    {
        PlayerInfo.Inst.SelectGameMode(GAMEMODE.RANK_CLASSIC);
        SceneManager.Inst.RemoveUI_AddScene(UITYPE.RANKING_MATCH_MODE);
        EndEventFunction();
    }

    public void CloseSelectMode()
    {
        SceneManager.Inst.RemoveUI_AddScene(UITYPE.RANKING_MATCH_MODE);
    }
}
