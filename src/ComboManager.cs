/*
 * Tracks hit judgements during a bubble play session and turns them into combo, score and
 * per-judgement counts, while laying out and animating a popup of up to three digit sprites. A
 * good hit goes through ShowCombo and a Bad or Miss goes through InitCombo with a judge type. Both
 * count any beats skipped between the expected next beat and the current one as misses.
 * TranslateAlpha is meant to follow ShowCombo and fades the digits it laid out.
 * SetMissionComboCount opens a mission window, and JudgeMission grades the combo reached in it,
 * adds a bonus and reports to BubbleManager. GetNoteResult packs the session totals into an
 * eight-slot array.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class ComboManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it points at the instance that woke last.
	/// </summary>
	public static ComboManager Inst;
	public TweenScale Scale;
	public TweenPosition Position;
	public TweenAlpha Hundred;
	public TweenAlpha Ten;
	public TweenAlpha Unit;
	public UISprite HundredSprite;
	public UISprite TenSprite;
	public UISprite UnitSprite;
	public Vector3 DefaultFrom = new Vector3(0f, 0f, 0f);
	public Vector3 DefaultTo = new Vector3(0f, 50f, 0f);
	private Transform mTrans;
	/// <summary>
	/// Backing store for m_combo, which holds the encoded value, not the combo itself.
	/// </summary>
	private ObscuredUInt m_forgedCombo;
	private ObscuredUInt m_maxCombo;
	private ObscuredUInt m_crazy;
	private ObscuredUInt m_wow;
	private ObscuredUInt m_cool;
	private ObscuredUInt m_bad;
	private ObscuredUInt m_miss;
	private ObscuredUInt m_missionScore = 0u;
	private ObscuredUInt m_forgedScore;
	private ObscuredUInt m_bonusScore;
	private ObscuredInt m_missionCombo = 0;
	/// <summary>
	/// Stays -1 until SetMissionComboCount gives a real count.
	/// </summary>
	private ObscuredInt m_missionComboCount = -1;
	private ObscuredInt m_width;
	private ObscuredFloat m_halfWidth;
	/// <summary>
	/// Set true by SetMissionComboCount and cleared by a Cool in ShowCombo or by a Bad or Miss in
	/// InitCombo; JudgeMission reads it as "no hit below Wow".
	/// </summary>
	private ObscuredBool m_isWow = false;
	/// <summary>
	/// Set true by SetMissionComboCount and cleared by a Wow, so together with m_isWow it means
	/// every hit in the mission was Crazy.
	/// </summary>
	private ObscuredBool m_isCrazy = false;
	/// <summary>
	/// Beat expected to be judged next; when the judged beat differs, the gap is counted through
	/// KeyNoteInfo.GetSkipedBeat.
	/// </summary>
	private ObscuredInt m_nextBeat;
	private ObscuredInt m_lastPlayedBeat;

	/// <summary>
	/// Stored as (value + 50) * 2 and read back as stored / 2 - 50, e.g. combo 3 is held as 106 and
	/// read as 106 / 2 - 50 = 3.
	/// </summary>
	private uint m_combo
	{
		get
		{
			return (uint)m_forgedCombo / 2 - 50;
		}
		set
		{
			m_forgedCombo = (value + 50) * 2;
		}
	}

	/// <summary>
	/// Uses the same encoding as m_combo, so a score of 1400 is held as 2900.
	/// </summary>
	private ObscuredUInt m_score
	{
		get
		{
			return (uint)m_forgedScore / 2 - 50;
		}
		set
		{
			m_forgedScore = ((uint)value + 50) * 2;
		}
	}

	private void Awake()
	{
		Inst = this;
		mTrans = base.transform;
		mTrans.localScale = Vector3.zero;
		m_score = (m_bonusScore = (m_bad = (m_cool = (m_wow = (m_crazy = (m_combo = (m_maxCombo = 0u)))))));
		// The curve overshoots to scale 2 at 70% of the tween, then settles at 1.
		Scale.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(0.7f, 2f, 1f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		Position.from = DefaultFrom;
		Position.to = DefaultTo;
		m_width = UnitSprite.width;
		// Half a digit width, used to centre the pair of sprites for two-digit combos.
		m_halfWidth = (int)m_width / 2f;
	}

	private void Start()
	{
		Position.delay = 0.2f;
		Hundred.delay = 0.2f;
		Ten.delay = 0.2f;
		Unit.delay = 0.2f;
	}

	public void Init(int depth)
	{
		HundredSprite.depth = depth;
		TenSprite.depth = depth;
		UnitSprite.depth = depth;
	}

	/// <summary>
	/// Breaks the combo: it stops all tweens, hides the popup and zeroes the combo. A Bad still
	/// scores 200 for a tap or 100 for a drag, and a Miss scores nothing.
	/// </summary>
	public void InitCombo(eInGameJudgeType type, int currentBeat, int nextBeat, bool isDrag)
	{
		Scale.enabled = false;
		Position.enabled = false;
		Hundred.enabled = false;
		Ten.enabled = false;
		Unit.enabled = false;
		mTrans.localPosition = Vector3.zero;
		mTrans.localScale = Vector3.zero;
		m_combo = 0u;
		m_isWow = false;
		m_lastPlayedBeat = currentBeat;
		if (m_nextBeat != currentBeat)
		{
			m_miss += KeyNoteInfo.Inst.GetSkipedBeat(m_nextBeat, currentBeat);
		}
		m_nextBeat = nextBeat;
		switch (type)
		{
		case eInGameJudgeType.Bad:
			if (isDrag)
			{
				AddScore(100u);
			}
			else
			{
				AddScore(200u);
			}
			m_bad++;
			break;
		case eInGameJudgeType.Miss:
			m_miss++;
			break;
		}
	}

	public void SetNextBeat(int nextBeat)
	{
		m_nextBeat = nextBeat;
	}

	/// <summary>
	/// Records a Crazy, Wow or Cool hit, grows the combo and redraws the digits, then starts the
	/// scale tween. A drag scores half of a tap, e.g. Crazy gives 1400 for a tap and 700 for a
	/// drag.
	/// </summary>
	public void ShowCombo(eInGameJudgeType type, int currentBeat, int nextBeat, Transform trans, bool isDrag)
	{
		uint num = 700u;
		uint num2 = 400u;
		uint num3 = 200u;
		m_lastPlayedBeat = currentBeat;
		// A skipped beat breaks the streak, so the combo is zeroed before the increment below and
		// restarts at 1.
		if (m_nextBeat != currentBeat)
		{
			m_miss += KeyNoteInfo.Inst.GetSkipedBeat(m_nextBeat, currentBeat);
			InitCombo();
		}
		m_nextBeat = nextBeat;
		Scale.enabled = false;
		Position.enabled = false;
		Hundred.enabled = false;
		Ten.enabled = false;
		Unit.enabled = false;
		Scale.ResetToBeginning();
		Position.ResetToBeginning();
		// Reparents the popup under the judged object so the digits appear over it.
		mTrans.parent = trans;
		mTrans.localPosition = Position.from;
		string text = string.Empty;
		switch (type)
		{
		case eInGameJudgeType.Crazy:
			if (isDrag)
			{
				AddScore(num);
			}
			else
			{
				AddScore(1400u);
			}
			text = "Key_Combo_CRAZY0";
			BubbleManager.Inst.SendCrazy();
			m_crazy++;
			break;
		case eInGameJudgeType.Wow:
			if (isDrag)
			{
				AddScore(num2);
			}
			else
			{
				AddScore(800u);
			}
			text = "Key_Combo_WOW0";
			m_wow++;
			m_isCrazy = false;
			break;
		case eInGameJudgeType.Cool:
			if (isDrag)
			{
				AddScore(num3);
			}
			else
			{
				AddScore(400u);
			}
			text = "Key_Combo_COOL0";
			m_cool++;
			m_isWow = false;
			break;
		}
		m_missionCombo++;
		m_combo += 1u;
		// Runs after the increment, so the first hit of a streak, with combo 1, adds 0.
		AddComboScore();
		if ((uint)m_maxCombo < m_combo)
		{
			m_maxCombo = m_combo;
		}
		// Digit sprite names are the judgement prefix plus one digit, e.g. combo 123 as Wow uses
		// "Key_Combo_WOW01", "...2" and "...3". Above 999 the sprites are left unchanged.
		if (m_combo > 99)
		{
			if (m_combo < 1000)
			{
				ObscuredUInt obscuredUInt = m_combo / 100u;
				ObscuredUInt obscuredUInt2 = m_combo / 10u % 10u;
				ObscuredUInt obscuredUInt3 = m_combo % 10u;
				HundredSprite.spriteName = text + obscuredUInt;
				TenSprite.spriteName = text + obscuredUInt2;
				UnitSprite.spriteName = text + obscuredUInt3;
				HundredSprite.alpha = 1f;
				TenSprite.alpha = 1f;
				UnitSprite.alpha = 1f;
				// Positions persist between calls, so the layout is only redone when the digit
				// count changes, at 100, 10 or 1.
				if (m_combo == 100)
				{
					HundredSprite.transform.localPosition = new Vector3(0f - (float)m_width, 0f, 0f);
					TenSprite.transform.localPosition = new Vector3(0f, 0f, 0f);
					UnitSprite.transform.localPosition = new Vector3(m_width, 0f, 0f);
				}
			}
		}
		else if (m_combo > 9)
		{
			ObscuredUInt obscuredUInt = m_combo / 10u;
			ObscuredUInt obscuredUInt2 = m_combo % 10u;
			TenSprite.spriteName = text + obscuredUInt;
			UnitSprite.spriteName = text + obscuredUInt2;
			TenSprite.alpha = 1f;
			UnitSprite.alpha = 1f;
			if (m_combo == 10)
			{
				HundredSprite.alpha = 0f;
				TenSprite.transform.localPosition = new Vector3(0f - m_halfWidth, 0f, 0f);
				UnitSprite.transform.localPosition = new Vector3(m_halfWidth, 0f, 0f);
			}
		}
		else if (m_combo > 0)
		{
			ObscuredUInt obscuredUInt = m_combo;
			UnitSprite.spriteName = text + obscuredUInt;
			UnitSprite.alpha = 1f;
			if (m_combo == 1)
			{
				HundredSprite.alpha = 0f;
				TenSprite.alpha = 0f;
				UnitSprite.transform.localPosition = new Vector3(0f, 0f, 0f);
			}
		}
		Scale.enabled = true;
	}

	/// <summary>
	/// Starts the rise tween and replays the fade only on the digit sprites that ShowCombo made
	/// visible for the current combo.
	/// </summary>
	public void TranslateAlpha()
	{
		Position.enabled = true;
		if (m_combo > 99)
		{
			Hundred.ResetToBeginning();
			Ten.ResetToBeginning();
			Unit.ResetToBeginning();
			Hundred.enabled = true;
			Ten.enabled = true;
			Unit.enabled = true;
		}
		else if (m_combo > 9)
		{
			Ten.ResetToBeginning();
			Unit.ResetToBeginning();
			Ten.enabled = true;
			Unit.enabled = true;
		}
		else if (m_combo > 0)
		{
			Unit.ResetToBeginning();
			Unit.enabled = true;
		}
	}

	public uint GetScore()
	{
		return m_score;
	}

	public void InitCombo()
	{
		m_combo = 0u;
	}

	public uint GetCombo()
	{
		return m_combo;
	}

	/// <summary>
	/// Adds to both the session score and the mission score, which JudgeMission may send and reset
	/// separately.
	/// </summary>
	public void AddScore(ObscuredUInt score)
	{
		m_score += score;
		m_missionScore += score;
	}

	public void AddComboScore()
	{
		// Integer formula 1500 * (c - 1) / (c + 50) that rises toward 1500. For example, c = 1
		// gives 0 and c = 11 gives 15000 / 61 = 245.
		ObscuredUInt score = 1500u * (m_combo - 1) / (m_combo + 50);
		AddScore(score);
	}

	public void SetMissionComboCount(int comboCount)
	{
		m_isCrazy = true;
		m_isWow = true;
		m_missionCombo = 0;
		m_missionComboCount = comboCount;
	}

	/// <summary>
	/// Grades the mission from m_missionCombo against m_missionComboCount. A full count earns a
	/// base of 3000, 1500 or 500, which is reduced by a term that shrinks as the count grows. Half
	/// or more earns Cool with no bonus, any hit earns Bad, and none earns Miss.
	/// </summary>
	public void JudgeMission()
	{
		uint num = 0u;
		int num2 = 0;
		MISSION_JUDGE judge;
		eBubbleMissionJudge type;
		if (m_missionCombo == m_missionComboCount)
		{
			if (m_isCrazy && m_isWow)
			{
				num2 = 3000;
				type = eBubbleMissionJudge.All_Crazy;
				judge = MISSION_JUDGE.ALL_CRAZY;
			}
			else if (m_isWow)
			{
				num2 = 1500;
				type = eBubbleMissionJudge.All_Wow;
				judge = MISSION_JUDGE.ALL_WOW;
			}
			else
			{
				num2 = 500;
				type = eBubbleMissionJudge.All_Combo;
				judge = MISSION_JUDGE.ALL_COMBO;
			}
		}
		else if (m_missionCombo >= m_missionComboCount / 2 && m_missionCombo != 0)
		{
			type = eBubbleMissionJudge.Cool;
			judge = MISSION_JUDGE.COOL;
		}
		else if (m_missionCombo > 0)
		{
			type = eBubbleMissionJudge.Bad;
			judge = MISSION_JUDGE.BAD;
		}
		else
		{
			type = eBubbleMissionJudge.Miss;
			judge = MISSION_JUDGE.MISS;
		}
		MissionManager.Inst.EndMission(type);
		if (num2 == 0)
		{
			num = 0u;
		}
		else
		{
			// For a base of 3000 and 20 hits, (20 + 10) / 6 = 5, and 3000 / 5 + 1 = 601, so the
			// bonus is 2399.
			num = (uint)((float)num2 - ((float)num2 / (((int)m_missionCombo + 10) / 6f) + 1f));
		}
		m_bonusScore += num;
		AddScore(num);
		BubbleManager.Inst.OffFixedCamera();
		// In the meeting scene only the points earned since the last report are sent, and then
		// cleared. Other scenes send the running total.
		if (SceneManager.NowScene == SCENE.INGAME_MEETING_BUBBLE)
		{
			BubbleManager.Inst.SendScore(m_missionScore, judge, m_combo);
			m_missionScore = 0u;
		}
		else
		{
			BubbleManager.Inst.SendScore(m_score, judge, m_combo);
		}
	}

	public uint[] GetNoteResult()
	{
		// Slots in order are: total notes, Crazy, Wow, Cool, Bad, misses plus beats remaining
		// after the last played one, max combo and bonus score.
		uint[] array = new uint[8];
		array[0] = KeyNoteInfo.Inst.GetTotalNotesCount();
		array[1] = m_crazy;
		array[2] = m_wow;
		array[3] = m_cool;
		array[4] = m_bad;
		array[5] = m_miss + KeyNoteInfo.Inst.GetRemainBeat(m_lastPlayedBeat);
		array[6] = m_maxCombo;
		array[7] = m_bonusScore;
		return array;
	}
}
