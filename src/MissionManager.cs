/*
 * Runs the beat-timed countdown before each bubble mission and shows the judgement effect after
 * it. Init must come first, because it sets the beat length used by the tweens and by the
 * countdown. StartMission records the combo count and restarts the ShowCount coroutine. ShowCount
 * steps the Ready sprites one beat apart on BubbleManager's clock, then stores the mission number
 * and passes it with the combo count to BubbleManager.OnFixedCamera. EndMission receives the grade
 * and shows its effect, and a keynote-hide event moves the whole bubble UI out of view.
 */
using System.Collections;
using UnityEngine;

public class MissionManager : MonoBehaviour
{
	public static MissionManager Inst;

	public UISprite CountSprite;

	public TweenScale CountScale;

	public UISprite DanceTimeSprite;

	public TweenScale DanceTimeScale;

	public JudgeEffect_Bubble JudgeEffect;

	private float mBeatTime;

	private bool mIsFirstMission;

	private uint mMissionNumber;

	private int mMissionComboCount;

	private GAMEMODE m_gameMode;

	private SMTB_UI m_smtbUI;

	private Transform m_BubbleUI_TR;

	private bool m_visibleCount;

	private Coroutine m_coroutine;

	private void Awake()
	{
		Inst = this;
		CountSprite.alpha = 0f;
		CountScale.method = UITweener.Method.EaseOut;
		DanceTimeSprite.transform.localScale = Vector3.zero;
		mIsFirstMission = true;
		m_gameMode = global::Helper.CurrentGameMode;
		m_BubbleUI_TR = base.transform.parent;
		// Paired with the removal in OnDestroy so the hub holds no handler for a destroyed object.
		EventHub.Inst.OnHideKeynote += OnHideKeynote;
	}

	private void OnDestroy()
	{
		EventHub.Inst.OnHideKeynote -= OnHideKeynote;
	}

	private void OnHideKeynote(bool _hide)
	{
		if (_hide)
		{
			// Hides the UI by moving its parent far off-screen instead of deactivating it.
			m_BubbleUI_TR.localPosition = new Vector3(0f, 5000000f, 0f);
		}
		else
		{
			m_BubbleUI_TR.localPosition = Vector3.zero;
		}
	}

	public void Init(float beatTime, int depth)
	{
		mBeatTime = beatTime;
		CountScale.duration = mBeatTime;
		DanceTimeScale.duration = mBeatTime;
		CountSprite.depth = depth;
		DanceTimeSprite.depth = depth;
	}

	public void StartDanceTime()
	{
		DanceTimeScale.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(0.8f, 1.5f, 5f, -5f), new Keyframe(1f, 1f, 0f, 0f));
		DanceTimeScale.ResetToBeginning();
		DanceTimeScale.enabled = true;
	}

	public void EndDanceTime()
	{
		DanceTimeScale.animationCurve = new AnimationCurve(new Keyframe(0f, 1f, 0f, 0f), new Keyframe(1f, 0f, 0f, 0f));
		DanceTimeScale.ResetToBeginning();
		DanceTimeScale.enabled = true;
	}

	public void StartMission(uint missionNumber, int missionComboCount, bool visibleCount = true)
	{
		// The flag only goes from true to false: once a mission numbered other than 1 starts,
		// every later countdown uses the four-to-one range without the Ready and Go sounds.
		if (mIsFirstMission && missionNumber != 1)
		{
			mIsFirstMission = false;
		}
		mMissionComboCount = missionComboCount;
		m_visibleCount = visibleCount;
		// Only one countdown runs at a time; a new mission restarts it.
		if (m_coroutine != null)
		{
			StopCoroutine(m_coroutine);
		}
		m_coroutine = StartCoroutine(ShowCount(missionNumber));
	}

	public void EndMission(eBubbleMissionJudge type)
	{
		if (JudgeEffect == null)
		{
			return;
		}
		// In the listed bubble modes no effect sprite is shown, but the fever check below still
		// runs.
		switch (m_gameMode)
		{
		default:
			JudgeEffect.SetEffectSprite(type);
			break;
		case GAMEMODE.SHOWMETHEBEAT_BUBBLE:
		case GAMEMODE.BOMB_BUBBLE:
		case GAMEMODE.FAMBOMB_BUBBLE:
		case GAMEMODE.ROTATION_SMTB_BUBBLE:
		case GAMEMODE.ROTATION_BOMB_BUBBLE:
			break;
		}
		if (BubbleManager.Inst.IsDanceTime)
		{
			SpotlightManager.Inst.ShowFeverEffect();
		}
	}

	public void CancelMission()
	{
		if (m_coroutine != null)
		{
			StopCoroutine(m_coroutine);
		}
		CountSprite.alpha = 0f;
	}

	public uint GetMission()
	{
		return mMissionNumber;
	}

	private IEnumerator ShowCount(uint missionNumber)
	{
		if (m_visibleCount)
		{
			CountScale.enabled = false;
			CountSprite.alpha = 1f;
		}
		// The first mission counts 3, 2, 1, 0, with Ready at 3 and Go at 0, and later missions
		// count 4, 3, 2, 1. Both take four beats.
		int startNumber = 4;
		int endNumber = 1;
		if (mIsFirstMission)
		{
			startNumber = 3;
			endNumber = 0;
		}
		// Each step's target is the previous target plus one beat, not the current time plus one
		// beat, so frame lateness does not add up over the count.
		double targetTime = BubbleManager.Inst.CurrentTime;
		for (int i = startNumber; i >= endNumber; i--)
		{
			if (m_visibleCount)
			{
				switch (i)
				{
				case 0:
					CountSprite.spriteName = "Ready0";
					break;
				case 1:
					CountSprite.spriteName = "Ready1";
					break;
				case 2:
					CountSprite.spriteName = "Ready2";
					break;
				case 3:
					CountSprite.spriteName = "Ready3";
					break;
				case 4:
					CountSprite.spriteName = "Ready4";
					break;
				}
				CountSprite.MakePixelPerfect();
				if (i != 0)
				{
					// After pixel-perfect sizing, digit sprites are enlarged by 1.3; sprite 0
					// keeps its native size.
					CountSprite.width = (int)((float)CountSprite.width * 1.3f);
					CountSprite.height = (int)((float)CountSprite.height * 1.3f);
				}
				CountScale.ResetToBeginning();
				CountScale.enabled = true;
				if (mIsFirstMission)
				{
					if (i == startNumber)
					{
						SoundManager.Inst.PlaySE(eSoundEffect.SE_Ready);
					}
					else if (i == endNumber)
					{
						SoundManager.Inst.PlaySE(eSoundEffect.SE_Go);
					}
				}
			}
			targetTime += (double)mBeatTime;
			while (BubbleManager.Inst.CurrentTime < targetTime)
			{
				yield return null;
			}
		}
		// Skipped when CancelMission stops the coroutine, so the mission number and
		// BubbleManager's state stay as they were.
		CountSprite.alpha = 0f;
		mMissionNumber = missionNumber;
		BubbleManager.Inst.InitUpdateTime();
		BubbleManager.Inst.OnFixedCamera(mMissionNumber, mMissionComboCount);
	}
}
