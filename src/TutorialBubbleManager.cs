/*
 * Drives a timed note-tapping tutorial. One of the three Play*Note methods loads a chart into
 * KeyNoteInfo.Inst, prepares the shared audio source and starts PlayBubbleMode. PlayBubbleMode
 * plays the music and walks the note list against the seconds elapsed since a stored start time.
 * Before any note with a non-zero order it shows a 3-2-1-0 countdown, and it hands each note to
 * the next pooled child keynote object in turn. CheckEndMusic waits out the clip length plus
 * SyncManager.SoundDelay, then reports the end to the TutorialManager. Init must run before any
 * Play or particle call, since it supplies the audio source, particles and manager.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// @file		TutorialBubbleManager.cs
/// @brief		TutorialBubble 인터페이스.
/// </summary>
public class TutorialBubbleManager : MonoBehaviour 
{
	public UISprite			MissionSprite;
	public TweenScale		MissionScale;

	private AudioSource		m_audio;

	private ParticleSystem	m_singleParticle;
	private ParticleSystem	m_dragParticle;
	private Transform		m_singleParticleTrans;
	private Transform		m_dragParticleTrans;

	private TutorialManager	m_tutorialManager;
	private TutorialBubbleKeynote[]	m_keynoteObjectList;
	private KeyNoteBaseInfo[]		m_keynoteInfoList;
	private int				m_keynoteCount;
	private int				m_keynoteObjectCount;
	private int				m_keynoteObjectIndex;
	private int				m_keynoteInfoIndex;

	private DateTime		m_startedTime;
	private DateTime		m_endTime;
	/// <summary>
	/// System-clock seconds since m_startedTime, which is the timeline note times are compared
	/// against; OnApplicationPause moves m_startedTime forward so paused time is not counted.
	/// </summary>
	public double			CurrentTime	{ get { return (DateTime.Now - m_startedTime).TotalSeconds; } }

	public Vector3			SingleParticlePos		{ set { m_singleParticleTrans.localPosition = value; } }
	public Vector3			DragParticlePos			{ set { m_dragParticleTrans.localPosition = value; } }

	private int				m_renderQ;
	public int				StartedRenderQ	{ get { return m_renderQ; } }
	private eTutorialMode	m_currentMode;
	public eTutorialMode	CurrentMode		{ get { return m_currentMode; } }

	public void OnSingleParticle(bool isOn)
	{
		// With effects turned off in PlayerInfo, the call does nothing, so a particle that is
		// already playing is not stopped either.
		if(PlayerInfo.Inst.m_OnEffect == false)	return;

		if(isOn)
		{
			m_singleParticle.Play();
		}
		else
		{
			m_singleParticle.Stop();
		}
	}

	public void OnDragParticle(bool isOn)
	{
		if(PlayerInfo.Inst.m_OnEffect == false)	return;

		if(isOn)
		{
			m_dragParticle.Play();
		}
		else
		{
			m_dragParticle.Stop();
		}
	}

	void Awake()
	{
		// These child keynote objects form a fixed pool that PlayBubbleMode reuses in rotation.
		m_keynoteObjectList = GetComponentsInChildren<TutorialBubbleKeynote>();
		m_keynoteObjectCount = m_keynoteObjectList.Length;
	}

	void Start()
	{
		for(int i=0; i<m_keynoteObjectCount; ++i)
		{
			NGUITools.SetActive(m_keynoteObjectList[i].gameObject, false);
		}

		// At zero scale the countdown sprite stays invisible until the MissionScale tween grows
		// it.
		MissionSprite.transform.localScale = Vector3.zero;
		MissionScale.method = UITweener.Method.EaseOut;

		// Init uses this value, so Start has to have run before Init for the particles to get a
		// queue relative to the panel.
		m_renderQ = transform.parent.GetComponent<UIPanel>().startingRenderQueue;
	}

	// 종료 할 때 갖고 있는 keynote를 날려준다.
	void OnDestroy()
	{
		KeyNoteInfo.Inst = null;
	}

	public void Init(AudioSource audio, ParticleSystem single, ParticleSystem drag, TutorialManager mgr)
	{
		m_audio = audio;
		m_singleParticle = single;
		m_dragParticle = drag;

		CustomFunction.RefreshShader(m_singleParticle.gameObject);
		CustomFunction.RefreshShader(m_dragParticle.gameObject);

		m_tutorialManager = mgr;
		m_singleParticleTrans = m_singleParticle.transform;
		m_dragParticleTrans = m_dragParticle.transform;

		// A queue one below the panel's starting queue draws the particles before the panel's
		// widgets; every child transform must carry a Renderer.
		foreach(Transform t in m_singleParticle.GetComponentsInChildren<Transform>())
		{
			t.GetComponent<Renderer>().material.renderQueue = m_renderQ - 1;
		}
		foreach(Transform t in m_dragParticle.GetComponentsInChildren<Transform>())
		{
			t.GetComponent<Renderer>().material.renderQueue = m_renderQ - 1;
		}

		for(int i=0; i<m_keynoteObjectCount; ++i)
		{
			m_keynoteObjectList[i].Ring.width = 320;
		}
	}

	public void PlaySingleNote(eTutorialMode mode)
	{
		m_currentMode = mode;
		
		// If the chart fails to load, the method returns before the audio or coroutine is touched.
		KeyNoteInfo.Inst.SetLevelOfDifficulty(eLevelOfDifficulty.Easy);
		if(KeyNoteInfo.Inst.LoadFileAtResourcesFolder("test02-TutorialMission-SingleNote") == false)	return;

		m_audio.Stop();
		m_audio.loop = true;
		m_audio.clip = Resources.Load("Sound/tutorial_mission") as AudioClip;

		m_keynoteInfoList = KeyNoteInfo.Inst.GetKeyNoteBaseInfoList();
		m_keynoteCount = m_keynoteInfoList.Length;

		// Four countdown steps of a quarter block each fill exactly one block time; for example, a
		// 2 s block gives 0.5 s per step. The double and long note modes leave this duration
		// unchanged.
		MissionScale.duration = KeyNoteInfo.Inst.GetBlockTime() / 4f;

		StartCoroutine(PlayBubbleMode());
	}

	public void PlayDoubleNote(eTutorialMode mode)
	{
		m_currentMode = mode;

		KeyNoteInfo.Inst.SetLevelOfDifficulty(eLevelOfDifficulty.Easy);
		if(KeyNoteInfo.Inst.LoadFileAtResourcesFolder("test02-TutorialMission-DoubleNote") == false)	return;

		m_audio.Stop();
		m_audio.loop = false;
		m_audio.clip = Resources.Load("Sound/tutorial_mission") as AudioClip;

		m_keynoteInfoList = KeyNoteInfo.Inst.GetKeyNoteBaseInfoList();
		m_keynoteCount = m_keynoteInfoList.Length;

		StartCoroutine(PlayBubbleMode());
	}

	public void PlayLongNote(eTutorialMode mode)
	{
		m_currentMode = mode;

		KeyNoteInfo.Inst.SetLevelOfDifficulty(eLevelOfDifficulty.Easy);
		if(KeyNoteInfo.Inst.LoadFileAtResourcesFolder("test02-TutorialMission-LongNote") == false)	return;

		m_audio.Stop();
		m_audio.loop = false;
		m_audio.clip = Resources.Load("Sound/tutorial_mission") as AudioClip;

		m_keynoteInfoList = KeyNoteInfo.Inst.GetKeyNoteBaseInfoList();
		m_keynoteCount = m_keynoteInfoList.Length;

		StartCoroutine(PlayBubbleMode());
	}

	public void StopMusic()
	{
		m_audio.Stop();
	}

	private float m_pauseTime = 0;
	/// <summary>
	/// On resume, the start and end times are both pushed forward by the paused length. After a 5 s
	/// pause, a note due at 10 s still appears after 10 s of unpaused play.
	/// </summary>
	void	OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus==true)
		{
			m_pauseTime = Time.realtimeSinceStartup;
		}
		else
		{
			float lostTime = Time.realtimeSinceStartup - m_pauseTime;
			m_startedTime = m_startedTime.AddSeconds(lostTime);
			m_endTime = m_endTime.AddSeconds(lostTime);
		}
	}

	IEnumerator PlayBubbleMode()
	{
		// Depth scales with the note count; 10 notes give a depth of 61.
		MissionSprite.depth = m_keynoteCount * 6 + 1;

		// The loop waits for the clip to finish loading so that playback and the start timestamp
		// begin together.
		while(m_audio.clip.loadState == AudioDataLoadState.Loading)
		{
			yield return null;
		}

		m_keynoteObjectIndex = 0;
		m_keynoteInfoIndex = 0;

		m_audio.Play();
		m_startedTime = DateTime.Now;
		// The end time is the clip length plus the sound delay, for example 30 s + 0.2 s = 30.2 s,
		// whether or not the clip loops.
		m_endTime = m_startedTime.AddSeconds(m_audio.clip.length+SyncManager.SoundDelay);

		StartCoroutine(CheckEndMusic());

		while(m_keynoteInfoIndex < m_keynoteInfoList.Length)
		{
			// Each note is shown 0.7 s before its chart time.
			float nextKeynoteTime = m_keynoteInfoList[m_keynoteInfoIndex].GetTime() - 0.7f;
			uint missionNumber = m_keynoteInfoList[m_keynoteInfoIndex].GetOrder();

			if(missionNumber != 0)
			{
				// The countdown begins one block time before the show time. With a show time of
				// 5.3 s and a 2 s block, the steps start at 3.3, 3.8, 4.3 and 4.8 s.
				float missionTime = nextKeynoteTime - KeyNoteInfo.Inst.GetBlockTime();
				while(CurrentTime < missionTime)
				{
					yield return null;
				}

				MissionSprite.alpha = 1f;
				for(int i=3; i >= 0; --i)
				{
					MissionSprite.spriteName = i.ToString();
					MissionSprite.MakePixelPerfect();
					
					// Sprites 3, 2 and 1 are enlarged by 1.3 after MakePixelPerfect; sprite 0
					// keeps its native size.
					if(i != 0)
					{
						MissionSprite.width = (int)(MissionSprite.width * 1.3f);
						MissionSprite.height = (int)(MissionSprite.height * 1.3f);
					}

					if(SoundManager.Inst != null)
					{
						if(i == 3)
						{
							SoundManager.Inst.PlaySE(eSoundEffect.SE_Ready);
						}
						else if(i==0)
						{
							SoundManager.Inst.PlaySE(eSoundEffect.SE_Go);
						}
					}
					
					MissionScale.ResetToBeginning();
					MissionScale.PlayForward();
					
					// Each step's deadline is advanced from the planned time rather than the
					// current time, so a late frame does not push later steps back.
					missionTime += MissionScale.duration;
					while(CurrentTime < missionTime)
					{
						yield return null;
					}
				}

				MissionSprite.alpha = 0;
			}
			
			while(CurrentTime < nextKeynoteTime)
			{
				yield return null;
			}

			// The last note gets null as its next note. The first argument counts the remaining
			// notes including this one: with 5 notes, it runs from 5 down to 1.
			if(m_keynoteInfoIndex+1 >= m_keynoteCount)
			{
				m_keynoteObjectList[m_keynoteObjectIndex].Init(m_keynoteCount - m_keynoteInfoIndex, m_keynoteInfoList[m_keynoteInfoIndex], null);
			}
			else
			{
				m_keynoteObjectList[m_keynoteObjectIndex].Init(m_keynoteCount - m_keynoteInfoIndex, m_keynoteInfoList[m_keynoteInfoIndex], m_keynoteInfoList[m_keynoteInfoIndex+1]);
			}

			++m_keynoteInfoIndex;
			++m_keynoteObjectIndex;

			if(m_keynoteObjectIndex >= m_keynoteObjectCount)
			{
				// The pool wraps, so with 4 objects the fifth note reuses object 0.
				m_keynoteObjectIndex = 0;
			}
		}
	}

	IEnumerator CheckEndMusic()
	{
		while(DateTime.Now < m_endTime)
		{
			yield return null;
		}

		// Called only once, after the system clock passes m_endTime.
		m_tutorialManager.EndPlayMode(true);
	}
}
