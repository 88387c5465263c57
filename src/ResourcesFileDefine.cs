/// <summary>
/// Names of the UI's sprites and colours that are picked by a number or a kind: digit sprites
/// (name + digit), rank, medal and badge sprites, tooltip button states, shout colours and
/// headlines. One nested class per screen. Out-of-range numbers are clamped to the nearest sprite.
/// </summary>
public static class ResourcesFileDefine
{
	private static string Digit(string _prefix, long _digit)
	{
		return _prefix + (_digit < 0 ? 0 : _digit > 9 ? 9 : _digit);
	}

	public static class Chatting
	{
		/// <summary>
		/// The shout text colour as six hex digits RRGGBB (the NGUI colour tag's form).
		/// </summary>
		public static string GetTextColor(eTextColorType _type)
		{
			switch (_type)
			{
				case eTextColorType.RED: return "ff4a4a";
				case eTextColorType.YELLOW: return "ffe13c";
				case eTextColorType.GREEN: return "6cf05a";
				case eTextColorType.BLUE: return "4ab4ff";
				case eTextColorType.PURPLE: return "c880ff";
				default: return "ffffff";
			}
		}

		/// <summary>
		/// The colour of a chat line of that channel, RRGGBB: room chat white, fam green, couple
		/// pink, whisper purple, DJ yellow.
		/// </summary>
		public static string GetTextColor(ChatType _type)
		{
			switch (_type)
			{
				case ChatType.Fam: return "6cf05a";
				case ChatType.Couple: return "ff8cc8";
				case ChatType.Whisper: return "c880ff";
				case ChatType.DJ: return "ffe13c";
				default: return "ffffff";
			}
		}

		/// <summary>
		/// The headline word shown before a shout, from the text table.
		/// </summary>
		public static string GetHeadlineString(eHeadlineType _type)
		{
			switch (_type)
			{
				case eHeadlineType.PROMOTION: return TextManager.Inst.GetText(TextEnum.Shout_Promotion);
				case eHeadlineType.INVITATION: return TextManager.Inst.GetText(TextEnum.Shout_Invitation);
				case eHeadlineType.CONGRATS: return TextManager.Inst.GetText(TextEnum.Shout_Congrats);
				case eHeadlineType.CHEER: return TextManager.Inst.GetText(TextEnum.Shout_Cheer);
				case eHeadlineType.SYMPATHY: return TextManager.Inst.GetText(TextEnum.Shout_Sympathy);
				case eHeadlineType.ENCOURAGE: return TextManager.Inst.GetText(TextEnum.Shout_Encourage);
				case eHeadlineType.ATTENDANCE: return TextManager.Inst.GetText(TextEnum.Shout_Attendance);
				case eHeadlineType.LOVE: return TextManager.Inst.GetText(TextEnum.Shout_Love);
				case eHeadlineType.PROPOSE: return TextManager.Inst.GetText(TextEnum.Shout_Propose);
				default: return TextManager.Inst.GetText(TextEnum.Shout_General);
			}
		}
	}

	public static class DailyChallenge
	{
		/// <summary>
		/// The DJ's portrait, greyed once the DJ is beaten.
		/// </summary>
		public static string GetDJIcon(int _djID, bool _isPassed)
		{
			return string.Format("chlg_dj_{0:00}{1}", _djID, _isPassed ? "_passed" : string.Empty);
		}
	}

	public static class InGame_TS_Classic
	{
		/// <summary>
		/// The frames of the spinning trophy, 0 to 6.
		/// </summary>
		public static string GetTrophy(int _frame)
		{
			return string.Format("rank_survival_trophy_{0:00}", UnityEngine.Mathf.Clamp(_frame, 0, 6) + 1);
		}

		/// <summary>
		/// The rank badge in the team's colour (team A red, team B blue, as its row's base), dimmed for a player who
		/// is out.
		/// </summary>
		public static string Rank(int _rank, TEAM _team, bool _isOut)
		{
			string color = _team == TEAM.TEAM_B ? "blue" : "red";
			return string.Format("rank_survival_{0}_{1}{2}", color, UnityEngine.Mathf.Clamp(_rank, 1, 8), _isOut ? "_out" : string.Empty);
		}
	}

	public static class Ingame_Result
	{
		public static string GetLevelNumString(int _digit) { return Digit("result_level_num", _digit); }

		public static string GetScoreNumString(uint _digit) { return Digit("result_score_num", _digit); }

		/// <summary>
		/// The song's difficulty step, 1 to 10.
		/// </summary>
		public static string GetMusicLevelString(int _level)
		{
			return string.Format("result_music_level{0:00}", UnityEngine.Mathf.Clamp(_level, 1, 10));
		}

		/// <summary>
		/// The big rank of a player's result, 1 to 8; 0 is an observer's (no rank).
		/// </summary>
		public static string GetRankString(int _rank)
		{
			return _rank <= 0 ? "result_rank_none" : string.Format("result_rank_{0}", UnityEngine.Mathf.Min(_rank, 8));
		}

		/// <summary>
		/// The small rank of a result bar, 1 to 8.
		/// </summary>
		public static string GetSlotRankString(int _rank)
		{
			return string.Format("result_slot_rank_{0}", UnityEngine.Mathf.Clamp(_rank, 1, 8));
		}
	}

	public static class Ingame_SMTB
	{
		public static string GetSMTB_BeatBoardString(int _digit) { return Digit("smtb_board_num", _digit); }

		/// <summary>
		/// A digit of a team's beats; the player's own team has its own colour.
		/// </summary>
		public static string GetSMTB_BeatScoreString(int _digit, bool _isPlayer)
		{
			return Digit(_isPlayer ? "smtb_score_my_num" : "smtb_score_num", _digit);
		}

		public static string GetSMTB_RankString(int _rank)
		{
			return string.Format("smtb_rank_{0}", UnityEngine.Mathf.Clamp(_rank, 1, 3));
		}
	}

	public static class Ingame_SoloRank
	{
		public static string GetSoloRankNumString(int _digit) { return Digit("solorank_num", _digit); }
	}

	public static class ItemSelect
	{
		public static string GetNum(int _digit) { return Digit("item_popup_coupon_num", _digit); }

		/// <summary>
		/// The tag of a change coupon's period.
		/// </summary>
		public static string GetChangeDay(DAY _day)
		{
			switch (_day)
			{
				case DAY.Day1:
				case DAY.Day_1: return "item_popup_change_1day";
				case DAY.Day7: return "item_popup_change_7day";
				case DAY.Day30: return "item_popup_change_30day";
				case DAY.UNLIMITED: return "item_popup_change_unlimited";
				default: return "item_popup_change_all";
			}
		}
	}

	public static class ModeSetting
	{
		/// <summary>
		/// The tag of a song's label (NEW, HOT, ...); a song with no label shows none.
		/// </summary>
		public static string Label(string _label)
		{
			return string.IsNullOrEmpty(_label) ? string.Empty : "music_tag_" + _label.ToLowerInvariant();
		}
	}

	public static class Quiz_Survival
	{
		public static string GetRewordString(uint _digit) { return Digit("quiz_survival_reward_num", _digit); }

		public static string GetUserString(uint _digit) { return Digit("quiz_survival_user_num", _digit); }
	}

	public static class RankingMatch
	{
		/// <summary>
		/// The group badge of a ladder grade: bronze 1 to 3, silver 4 to 6, gold 7 to 9, diamond 10.
		/// </summary>
		public static string GetGroupBadge(int _grade)
		{
			if (_grade >= 10) return "rank_group_04diamond";
			if (_grade >= 7) return "rank_group_03gold";
			if (_grade >= 4) return "rank_group_02silver";
			return "rank_group_01bronze";
		}
	}

	public static class TitleMatch
	{
		public static string GetNumberSprite(uint _digit) { return Digit("titlematch_vote_num", _digit); }
	}

	/// <summary>
	/// The user tooltip's buttons, in order: character info, play together, add friend, memo,
	/// block, whisper, and two more; each has an on, a pressed and an off (disabled) sprite.
	/// </summary>
	public static class Tooltip
	{
		public static string OnSprite(int _button) { return string.Format("tooltip_btn_{0:00}", _button + 1); }

		public static string PressSprite(int _button) { return OnSprite(_button) + "_click"; }

		public static string OffSprite(int _button) { return OnSprite(_button) + "_off"; }
	}
}
