/*
 * Drives the lobby's ranking-match button through a chain of server requests. If no game mode is
 * chosen, OnRankingMatch opens a mode-select screen whose end callback calls OnRankingMatch again.
 * Otherwise it asks the ladder server whether matching is open, then fetches group ranking data,
 * then either enters a ranking room directly or requests a match and opens the match popup. Each
 * handler removes both its success and failure subscriptions before acting, so a repeated attempt
 * does not stack handlers. The loading indicator started at the beginning is ended on every
 * failure path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankingMatchButton : MonoBehaviour {

    private UIButton m_rankingMatchButton = null;

	private NetComponent_Ladder m_netLadder = null;
	private NetComponent_ReqRanking m_ReqRanking = null;

	void Awake()
	{
        m_rankingMatchButton = GetComponent<UIButton>();
        
		m_netLadder = new NetComponent_Ladder();
		m_ReqRanking = new NetComponent_ReqRanking();

        // The button sprites follow the ranking mode through this event and are also set once at
        // startup from the player's current mode; OnDestroy removes the handler.
        EventHub.Inst.OnChangeRankingMatchModeType += ChangeRankingMatchModeType;
        
        ChangeRankingMatchModeType(PlayerInfo.Inst.RankingMode);
    }
	
	void OnDestroy()
	{
		// Disposes both network components; the ladder component may also have been handed to the
		// match popup.
		m_netLadder.Dispose();
		m_ReqRanking.Dispose();

		m_netLadder = null;
		m_ReqRanking = null;

        EventHub.Inst.OnChangeRankingMatchModeType -= ChangeRankingMatchModeType;
    }

	public void OnRankingMatch()
	{
		NetLoading.Inst.StartLoading();
		
		PlayerPrefs.SetInt("RankingMatchState",0);

        if (PlayerInfo.Inst.IsSelectedGameMode())
            CheckRankingMatchingTime();
        else
            StartCoroutine(Co_RankingMatchMode());
	}

	// Ladder server 에 현재 시간이 랭킹 매칭 가능 시간인지 물어본다.
	void CheckRankingMatchingTime()
	{
		m_netLadder.SuccessCallback += RecvRankingMatchingTime;
		m_netLadder.FailureCallback += IsNotRankingMatchingTime;
		
		m_netLadder.SetLadderInfoType((int)LadderInfoType.eCheckRankingMatchTime);
	}

	void RecvRankingMatchingTime()
	{
		m_netLadder.SuccessCallback -= RecvRankingMatchingTime;
		m_netLadder.FailureCallback -= IsNotRankingMatchingTime;

        // 랭킹 매칭창을 가져 오기 위한 데이터를 요청한다.
		RequestGroupRanking();
	}

	void IsNotRankingMatchingTime()
	{
		m_netLadder.SuccessCallback -= RecvRankingMatchingTime;
		m_netLadder.FailureCallback -= IsNotRankingMatchingTime;

		NetLoading.Inst.EndLoadingImmediately();
	}

	// Server 에 랭킹 매칭 UI 띄우기 위한 정보를 요청한다.
	void RequestGroupRanking()
	{
		m_ReqRanking.SuccessCallback += SuccessReceiveGroupRanking;
		m_ReqRanking.FailureCallback += FailureReceiveGroupRanking;
		
		m_ReqRanking.ReqGroupRanking();
	}

	void SuccessReceiveGroupRanking()
	{
		m_ReqRanking.SuccessCallback -= SuccessReceiveGroupRanking;
		m_ReqRanking.FailureCallback -= FailureReceiveGroupRanking;

        // 정보를 가져 왔으면 다음 절차
        Dictionary<uint, LadderUserInfo> dObj = RankingManager.Inst.GetGroupRanking();

        //Dictionary를 받아 왔지만 값이 비어 있을 경우, 에러처리
        if (0 == dObj.Count)
        {
            NetLoading.Inst.EndLoadingImmediately();
            UIManager.Inst.Popup_Message(TextEnum.RankingMatch_FailRegistMatching);
        }
        else
            RequestRankingMatching();
	}

	void FailureReceiveGroupRanking()
	{
		m_ReqRanking.SuccessCallback -= SuccessReceiveGroupRanking;
		m_ReqRanking.FailureCallback -= FailureReceiveGroupRanking;
		
		NetLoading.Inst.EndLoadingImmediately();

        UIManager.Inst.Popup_Message(TextEnum.RankingMatch_FailRegistMatching);
	}


	// server 에 랭킹 매칭을 요청한다.
	void RequestRankingMatching()
	{
		// The dictionary is non-empty here because SuccessReceiveGroupRanking checks its count
		// first, so info[0] exists; which entry comes first follows the dictionary's enumeration
		// order.
		Dictionary<uint, LadderUserInfo> dObj = RankingManager.Inst.GetGroupRanking();

		LadderUserInfo[] info = new LadderUserInfo[dObj.Count];
		
		dObj.Values.CopyTo(info,0);

        // Grades 1 through 6 skip the match request and enter the ranking room through the scene's
        // RoomListUI; any other grade asks the ladder server for a match.
        switch(info[0].LadderGrade)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
                {
                    RoomListUI roomlistUI = GameObject.FindObjectOfType<RoomListUI>();
                    roomlistUI.EnterRankingMatchRoom();
                }
                break;
            default:
                m_netLadder.SuccessCallback += SuccessRankingMatching;
                // This failure path subscribes to FailureCallbackResult, which passes the server's
                // result code, unlike the plain FailureCallback used for the time check.
                m_netLadder.FailureCallbackResult += FailureRankingMatching;

                m_netLadder.SetLadderInfoType((int)LadderInfoType.eDoRankingMatch);
                break;
        }
	}

	void SuccessRankingMatching()
	{
		m_netLadder.SuccessCallback -= SuccessRankingMatching;
		m_netLadder.FailureCallbackResult -= FailureRankingMatching;

		StartCoroutine(Co_RankingMatchPopup());
	}

	void FailureRankingMatching(int _result)
	{
		m_netLadder.SuccessCallback -= SuccessRankingMatching;
		m_netLadder.FailureCallbackResult -= FailureRankingMatching;
		
		NetLoading.Inst.EndLoadingImmediately();

		// Unrecognized codes are shown as the unknown-error text plus the number, so a result of 7
		// displays as "<text> : 7".
		switch(_result)
		{
		case (int)LadderServerError.eNotLadderGroup:
            UIManager.Inst.Popup_Message(TextEnum.RankingMatch_FailRegistMatching);
			break;
		case (int)LadderServerError.eNotCurrentTime:
			UIManager.Inst.Popup_Message(TextEnum.Ranking_AccessTime);
			break;
		case (int)LadderServerError.eInPeanlty:
			UIManager.Inst.Popup_Message(TextEnum.RankingPenalty);
			break;
		default:
			UIManager.Inst.Popup_Message(string.Format("{0} : {1}",TextManager.Inst.GetText(TextEnum.UnKnown_Error),_result));
			break;
		}

	}

	IEnumerator Co_RankingMatchPopup()
	{
		SceneManager.Inst.CreateUI_AddScene(UITYPE.RANKING_MATCH_POPUP);
		
		while(!UIManager.Inst.Loaded(UITYPE.RANKING_MATCH_POPUP))
		{
			yield return Yielders.EndOfFrame;
		}
		
		// One more frame passes after the popup reports loaded, and only then is its component
		// fetched and given the ladder component for further requests.
		yield return Yielders.EndOfFrame;
		
		RankingMatchPopup popup = UIManager.Inst.UIObj(UITYPE.RANKING_MATCH_POPUP).GetComponent<RankingMatchPopup>();
		popup.SetNetLadder(m_netLadder);

	}

    IEnumerator Co_RankingMatchMode()
    {
        SceneManager.Inst.CreateUI_AddScene(UITYPE.RANKING_MATCH_MODE);

        while (!UIManager.Inst.Loaded(UITYPE.RANKING_MATCH_MODE))
        {
            yield return Yielders.EndOfFrame;
        }

        RankingMatch_ModeSelect modeSelect = UIManager.Inst.UIObj(UITYPE.RANKING_MATCH_MODE).GetComponent<RankingMatch_ModeSelect>();
        // This callback makes the mode screen run OnRankingMatch again when it ends, which then
        // takes the time-check path if a mode is now selected.
        modeSelect.EndEventFunction = OnRankingMatch;

        NetLoading.Inst.EndLoadingImmediately();
    }

    // 랭크 모드의 버튼 이미지가 바뀌면 호출되는 함수
    void ChangeRankingMatchModeType(GAMEMODE type)
    {
        // Modes other than the two listed leave the sprites unchanged.
        switch (type)
        {
            case GAMEMODE.RANK_BUBBLE:
                m_rankingMatchButton.normalSprite = "lobby_slot_btn_rank_bubble";
                m_rankingMatchButton.pressedSprite = "lobby_slot_btn_rank_bubble_click";
                break;
            case GAMEMODE.RANK_CLASSIC:
                m_rankingMatchButton.normalSprite = "lobby_slot_btn_rank_classic";
                m_rankingMatchButton.pressedSprite = "lobby_slot_btn_rank_classic_click";
                break;
        }
    }
}
