/*
 * Fills one player's result panel: rank sprite, level and name, score digits, magic gauge, judge
 * counts, record tag and bonus badges. It then asks ItemManager to refresh the inventories the
 * reward touched. SetGameMode runs first, to hide the panel for quiz modes or show the winner-team
 * sprite for team modes. iProgressExpbar is a coroutine that animates the experience bar, adding
 * the gained experience in twenty steps and rolling into the next level when the bar fills. m_Wait
 * passes through the judge gauge's wait flag.
 */
using UnityEngine;
using System.Collections;

public class Result_Player : MonoBehaviour {

	public UILabel					m_Nickname;
	public UISprite					m_RankSprit;
	public UILabel					m_NowExp;
	public UILabel					m_NextExp;
	public UIProgressBar			m_ExpProgressBar;
	public UILabel					m_NowMaigic;
	public UILabel					m_NextMaigic;
	public UIProgressBar			m_MaigicProgressBar;
	public Result_Player_Score		m_PlayerScore;
	//record gauge & result judge gauge
	public Result_JudgeGauge		m_JudgeGauge;
	public UISprite					m_WinnerTeam;

	public RecordGauge				m_RecordGauge;
	public UISprite					m_RecordSprite;
	
	public UISprite					m_ExpBonus;		// exp_bonus
	public UISprite					m_BeatBonus;	// beat_bonus
	public UISprite					m_MagicBonus;	// magic_bonus
	public UISprite					m_CoupleBonus;	// couple_bonus
	public UISprite					m_FamBonus;		// fam_bonus
	public UISprite					m_PremiumBonus;	// prenium_bonus

	public bool	m_Wait { get{ return m_JudgeGauge.m_Wait; } }
	/// <summary>
	/// Quiz modes hide the panel and clear the judge gauge's wait flag, so anything polling m_Wait
	/// does not wait on it.
	/// </summary>
	public void SetGameMode( GAMEMODE _mode ) {
		// quiz
		if( _mode == GAMEMODE.QUIZ_KING ||
			_mode == GAMEMODE.QUIZ_TEAM )
		{
			gameObject.SetActive( false );

			m_JudgeGauge.m_Wait = false;
			return;
		}

		switch ( CustomFunction.GetModeTeam( _mode ) ) {
		case GAMEMODE_TEAM.INDIVIDUAL :
			m_WinnerTeam.alpha = 0.0f;
			break;

		case GAMEMODE_TEAM.TEAM :
			m_WinnerTeam.alpha = 1.0f;
			break;
		}

		m_JudgeGauge.SetMode( _mode );
	}
	// _combo 는 플레이어는 자신 기준이고 Observer 결과는 Observer 점수를 기준으로한다.
	public void SetInfo( ResultSlot _info,
						 uint _wow, uint _cool, uint _normal, uint _bad, uint _miss,  uint _combo ) {
		// ranking
		m_RankSprit.alpha = 1f;
		m_RankSprit.spriteName = ResourcesFileDefine.Ingame_Result.GetRankString(_info.Rank);

		// lv + name
		// NPC인 경우
		if(_info.Level == 0)
		{
			m_Nickname.text = string.Format("{0}", _info.Name);
		}
		else
		{
			m_Nickname.text = string.Format("Lv. {0} {1}", _info.Level, _info.Name);

			// Level 0 skips the experience animation; otherwise the gain is animated starting from
			// PlayerInfo's current total.
			StartCoroutine(iProgressExpbar(_info.Exp, _info.Name, _info.Level));
		}
		m_PlayerScore.SetScore(_info.Score);
		m_NowMaigic.text = CustomFunction.ConvertToStringWithComma(_info.MagicGauge);
		// The magic gauge is out of a fixed 1,000; a gauge of 250 fills the bar to 0.25.
		m_NextMaigic.text = "1,000";

		if (_info.MagicGauge == 0) {
			m_MaigicProgressBar.value = 0.0f;
		} else {
			m_MaigicProgressBar.value = (float)_info.MagicGauge / 1000f;
		}
		// judge
		m_JudgeGauge.SetDate( _wow, _cool, _normal, _bad, _miss, _combo );

		// best record!!!
		m_RecordGauge.SetTotalScore( _info.Score );
		// bMagicGene records whether any bonus flag is set. Flags 4, 5, 3 or 6, 7, 10 and 12 each
		// light a badge and set it; flag 9 sets it with no badge.
		bool bMagicGene = false;
		// The top tag wins over the personal best tag; a zero score shows neither.
		if (_info.Score > 0) {
			if (_info.Flag[1]) {
				m_RecordSprite.alpha = 1.0f;
				m_RecordSprite.spriteName = "result_score_graph_tag_top";
			}
			else if (_info.Flag[2]) {
				m_RecordSprite.alpha = 1.0f;
				m_RecordSprite.spriteName = "result_score_graph_tag_mybest";
			}
			else {
				m_RecordSprite.alpha = 0.0f;
			}
		} else {
			m_RecordSprite.alpha = 0.0f;
		}
		
		// badge
		if (_info.Flag[4]) {
			m_ExpBonus.spriteName = "result_stag_01exp_on";
			bMagicGene = true;
		} else {
			m_ExpBonus.spriteName = "result_stag_01exp";
		}
		if (_info.Flag[5]) {
			m_BeatBonus.spriteName = "result_stag_02beat_on";
			bMagicGene = true;
		} else {
			m_BeatBonus.spriteName = "result_stag_02beat";
		}
		if (_info.Flag[6] || _info.Flag[3]) {
			m_MagicBonus.spriteName = "result_stag_03magic_on";
			bMagicGene = true;
		} else {
			m_MagicBonus.spriteName = "result_stag_03magic";
		}
		if (_info.Flag[7]) {
			m_CoupleBonus.spriteName = "result_stag_04couple_on";
			bMagicGene = true;
		} else {
			m_CoupleBonus.spriteName = "result_stag_04couple";
		}

		if (_info.Flag[9]) {
			bMagicGene = true;
		}
		
		if (_info.Flag[10]) {
			m_FamBonus.spriteName = "result_stag_05fam_on";
			bMagicGene = true;
		} else {
			m_FamBonus.spriteName = "result_stag_05fam";
		}


		if (_info.Flag[12]) {
			m_PremiumBonus.spriteName = "result_stag_06premium_on";
			bMagicGene = true;
		} else {
			m_PremiumBonus.spriteName = "result_stag_06premium";
		}

		// Refreshes the inventory matching the reward item type. A gene reward already refreshes
		// the general inventory, so the later extra refresh is skipped. A None type returns before
		// base and cash info are refreshed.
		switch ((eItemType)_info.ItemType)
		{
			case eItemType.Item_Parts:	ItemManager.UpdateUserInfo(USERINFO_TYPE.PARTS_INVEN); break;
			case eItemType.Item_Acce:	ItemManager.UpdateUserInfo(USERINFO_TYPE.ACC_INVEN); break;
			case eItemType.Item_Set:	ItemManager.UpdateUserInfo(USERINFO_TYPE.SET_INVEN); break;
			case eItemType.Item_Material:	ItemManager.UpdateUserInfo(USERINFO_TYPE.MATERIAL_INVEN); break;
			case eItemType.Item_Blueprint:		ItemManager.UpdateUserInfo(USERINFO_TYPE.BLUEPRINT_INVEN); break;
			case eItemType.Item_Gene:	
				ItemManager.UpdateUserInfo(USERINFO_TYPE.GENERAL_INVEN);
				bMagicGene = false;
				break;
			case eItemType.None :return;
			
		}
		
		ItemManager.UpdateUserInfo(USERINFO_TYPE.BASE_INFO);
		ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO);

		if (bMagicGene == true)
			ItemManager.UpdateUserInfo(USERINFO_TYPE.GENERAL_INVEN);
	}

	// combo 는 플레이어는 자신 기준이고 Observer 결과는 Observer 점수를 기준으로한다.
	public void SetInfo_Observer( 
		uint _wow, uint _cool, uint _normal, uint _bad, uint _miss, uint _combo ) {
		// ranking
		m_RankSprit.alpha = 1f;
		// Observers show rank 0, their own level and name and their observer score, with no
		// experience gain and no badges.
		m_RankSprit.spriteName = ResourcesFileDefine.Ingame_Result.GetRankString(0);


		m_Nickname.text = string.Format("Lv. {0} {1}", PlayerInfo.Inst.Level, PlayerInfo.Inst.NickName);
		StartCoroutine(iProgressExpbar(0, PlayerInfo.Inst.NickName, PlayerInfo.Inst.Level));
		m_PlayerScore.SetScore(PlayerInfo.Inst.ObserverScore);

		// judge
		m_JudgeGauge.SetDate( _wow, _cool, _normal, _bad, _miss, _combo );
	}

	/// <summary>
	/// Team variant: fills the panel as above, then picks the winner sprite by team; any other team
	/// value leaves the previous sprite.
	/// </summary>
	public void SetInfo(ResultSlot _info,
						  uint _wow, uint _cool, uint _normal, uint _bad, uint _miss, uint _combo,
						  TEAM _winner ) {
		SetInfo( _info, _wow, _cool, _normal, _bad, _miss, _combo );

		if( _winner == TEAM.TEAM_A ) {
			m_WinnerTeam.spriteName = "result_score_win_red";
		} else if( _winner == TEAM.TEAM_B ) {
			m_WinnerTeam.spriteName = "result_score_win_blue";
		} else if( _winner == TEAM.TEAM_C ) {
			m_WinnerTeam.spriteName = "result_score_win_green";
		}
	}

	public void NewRecord( ResultSlot result ) {
		m_RecordGauge.NewRecord( result );
	}

	/// <summary>
	/// Bar fill is the experience above the current level's threshold divided by the span to the
	/// next threshold. GetExp returning -1 for the next level marks max level, which shows a full
	/// bar and Max.
	/// </summary>
	IEnumerator

	iProgressExpbar	(int	_addExp, string _name, int _level	)	{

		float exp = PlayerInfo.Inst.Exp;
		int level = _level;

		float addExp = _addExp;
	
		int nextMaxExp = BinaryDataReader.GetExp(level + 1);

		if( nextMaxExp == -1 ) { // Max Level
			m_ExpProgressBar.value = 1.0f;
			int temp = (int) PlayerInfo.Inst.Exp - BinaryDataReader.GetExp( level );
			m_NowExp.text = (temp+_addExp).ToString("#,##0");
			m_NextExp.text = "Max";
		} else {
			int preMaxExp = BinaryDataReader.GetExp(level);
			float currentExp = exp - preMaxExp;
			int currentMaxExp = nextMaxExp - preMaxExp;
			m_ExpProgressBar.value = (float)currentExp/(float)currentMaxExp;
			
			// The gain is spread over 20 steps of 0.05 seconds, about one second in all; a gain of
			// 100 adds 5 per step.
			float addPerExp = addExp / 20f;
			for (int count = 20; count > 0; count--) {
				yield return new WaitForSeconds(0.05f);
	
				currentExp += addPerExp;
				addExp -= addPerExp;
	
	
				float value = (float)currentExp / (float)currentMaxExp;
				// When the bar fills, the excess carries into the next level and the span is
				// recomputed from the new thresholds, so one step handles at most one level-up.
				if (value >= 1.0f) {
					value -= 1.0f;
					currentExp -= currentMaxExp;
					m_Nickname.text = string.Format("Lv. {0}. {1}", ++level, _name);
					preMaxExp = BinaryDataReader.GetExp(level);
					nextMaxExp = BinaryDataReader.GetExp(level + 1);
					currentMaxExp = nextMaxExp - preMaxExp;
				}
	
				m_ExpProgressBar.value = value;
				m_NowExp.text = Mathf.RoundToInt(currentExp).ToString("#,##0");
				m_NextExp.text = currentMaxExp.ToString("#,##0");
	
			}
			
			// Applies any gain the twenty float steps left over.
			if (addExp > 0) {
				currentExp += addExp;
	
				float value = (float)currentExp / (float)currentMaxExp;
				if (value >= 1.0f) {
					value -= 1.0f;
					currentExp -= currentMaxExp;
					m_Nickname.text = string.Format("Lv. {0}. {1}", ++level, _name);
					preMaxExp = BinaryDataReader.GetExp(level);
					nextMaxExp = BinaryDataReader.GetExp(level + 1);
					currentMaxExp = nextMaxExp - preMaxExp;
				}
	
				m_ExpProgressBar.value = value;
				m_NowExp.text = Mathf.RoundToInt(currentExp).ToString("#,##0");
				m_NextExp.text = currentMaxExp.ToString("#,##0");
			}
		}
	}
}
