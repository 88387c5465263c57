/*
 * Prepares and launches an in-game scene for ranking or challenge modes. Init stores the players'
 * UserInfo map and the master flag. GameStart enables touch, marks play as in progress, starts the
 * net loading indicator and dispatches on the mode. Each start method builds a GameObject
 * registered with SceneManager, adds a bubble or classic character manager fed with the user map
 * plus a NetScenario_Ingame, turns off the jukebox, ends loading, picks the loading background and
 * loads the matching scene.
 */
using UnityEngine;
using UniLinq;
using System.Collections.Generic;

public class IngameStarter : MonoBehaviour
{
	/// <summary>
	/// The map starts empty, so GameStart still works without Init; the managers then receive no
	/// users and m_isMaster stays false.
	/// </summary>
	private Dictionary<uint, UserInfo> m_userInfoList = new Dictionary<uint, UserInfo>();
	private bool m_isMaster;

	public void Init(Dictionary<uint, UserInfo> userInfoList, bool isMaster)
	{
		// The caller's dictionary is kept by reference, not copied, except that classic ranking
		// mode replaces it with a reordered copy.
		m_userInfoList = userInfoList;
		m_isMaster = isMaster;
	}

	public virtual void GameStart(GAMEMODE _mode)
	{
		TouchCtrl.setTouchUI(true);

		UIManager.IngamePlaying = true;
		NetLoading.Inst.StartLoading();
		EventHub.HideShoutPopup();

		switch (_mode)
		{
			case GAMEMODE.RANK_BUBBLE:
				StartBubbleRankMode();
				break;
			case GAMEMODE.RANK_CLASSIC:
				StartClassicRankMode();
				break;
			case GAMEMODE.CHALLENGE_BUBBLE:
				StartBubbleChallenge();
				break;
			case GAMEMODE.CHALLENGE_CLASSIC:
				StartClassicChallenge();
				break;
			// Any other mode leaves touch enabled, IngamePlaying true and the loading indicator
			// running, and loads no scene.
			default:
				break;
		}
	}

	private void StartBubbleRankMode()
	{
        GameObject _initialObs = new GameObject("CharManager_Bubble");
		SceneManager.Inst.AddObject = _initialObs;
		CharManager_Bubble _charMgrBubble = _initialObs.AddComponent<CharManager_Bubble>();
		_charMgrBubble.SetInfo(m_userInfoList);
		NetScenario_Ingame _ingame = _initialObs.AddComponent<NetScenario_Ingame>();
		_ingame.Master(m_isMaster);
        SoundManager.JukeBox.TurnOff();
        NetLoading.Inst.EndLoadingImmediately();
        UIManager.Inst.SetLoadingBg(BGType.RankingMatch);
        SceneManager.Inst.LoadScene(SCENE.INGAME_BUBBLE);
	}

	private void StartClassicRankMode()
	{
        GameObject _initialObs = new GameObject("CharManager_Classic");
		SceneManager.Inst.AddObject = _initialObs;
		// Puts masters first: OrderByDescending on a bool places true before false, and
		// ToDictionary rebuilds the map in that order. For example, {5: not master, 9: master}
		// becomes {9, 5} when enumerated.
		m_userInfoList = m_userInfoList.OrderByDescending(x => x.Value.m_isMaster).ToDictionary(x => x.Key, x => x.Value);

		CharManager_Classic _charMgrBubble = _initialObs.AddComponent<CharManager_Classic>();
		_charMgrBubble.SetInfo(m_userInfoList);
		NetScenario_Ingame _ingame = _initialObs.AddComponent<NetScenario_Ingame>();
		_ingame.Master(m_isMaster);
        SoundManager.JukeBox.TurnOff();
        NetLoading.Inst.EndLoadingImmediately();
        UIManager.Inst.SetLoadingBg(BGType.RankingMatch);
        SceneManager.Inst.LoadScene(SCENE.INGAME_RANKINGMATCH_CLASSIC);
	}

    private void StartBubbleChallenge()
    {
        GameObject _initialObs = new GameObject("CharManager_Bubble");
        SceneManager.Inst.AddObject = _initialObs;
        CharManager_Bubble _charMgrBubble = _initialObs.AddComponent<CharManager_Bubble>();
        _charMgrBubble.SetInfo(m_userInfoList);
        NetScenario_Ingame _ingame = _initialObs.AddComponent<NetScenario_Ingame>();
        // Challenge modes always pass true to Master regardless of the stored m_isMaster.
        _ingame.Master(true);
        SoundManager.JukeBox.TurnOff();
        NetLoading.Inst.EndLoadingImmediately();
        UIManager.Inst.SetLoadingBg(BGType.Challenge);
        // Bubble challenge reuses the bubble ranking scene, while classic ranking and classic
        // challenge load different scenes.
        SceneManager.Inst.LoadScene(SCENE.INGAME_BUBBLE);
    }

    private void StartClassicChallenge()
    {
        GameObject _initialObs = new GameObject("CharManager_Classic");
        SceneManager.Inst.AddObject = _initialObs;
        CharManager_Classic _charMgrBubble = _initialObs.AddComponent<CharManager_Classic>();
        _charMgrBubble.SetInfo(m_userInfoList);
        NetScenario_Ingame _ingame = _initialObs.AddComponent<NetScenario_Ingame>();
        _ingame.Master(true);
        SoundManager.JukeBox.TurnOff();
        NetLoading.Inst.EndLoadingImmediately();
        UIManager.Inst.SetLoadingBg(BGType.Challenge);
        SceneManager.Inst.LoadScene(SCENE.INGAME_CLASSIC);
    }
}
