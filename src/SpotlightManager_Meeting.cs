/*
 * Runs the spotlight show for meeting mode, where the winners reported by a ScoreManager_Meeting
 * are placed on fixed stage marks instead of staying where they stand. Awake spawns a marker
 * prefab whose children are those marks. SetMeetingMode must supply the score manager before
 * OnSpotLight, which saves every character's position and rotation. While the spotlight is on,
 * LateUpdate re-reads the winners each frame, moves the first two onto marks 0 and 1, drops
 * characters not in the list below the floor, corrects body height for shoes and centers the
 * spotlight on the winners' feet. OffSpotlight puts the saved transforms back.
 */
using System.Collections.Generic;
using UnityEngine;


public class SpotlightManager_Meeting : SpotlightManager_TS
{
	/// <summary>
	/// Source of the winner slot list. It is set only through SetMeetingMode and is dereferenced by
	/// OnSpotLight and LateUpdate without a null check, so it must be set first.
	/// </summary>
	private ScoreManager_Meeting		m_scoreManager				= null;

	/// <summary>
	/// Instance of the showtime marker prefab, owned by this component and destroyed in OnDestroy.
	/// </summary>
	private Transform					m_danceTimeDummy				= null;
	/// <summary>
	/// Children of the marker instance in hierarchy order. LateUpdate reads entries 0 and 1, so the
	/// prefab needs two children whenever two winners are shown.
	/// </summary>
	private Transform[]					m_danceTimeposition				= null;

	/// <summary>
	/// Per-slot local position and world rotation, captured in OnSpotLight for every character and
	/// written back in OffSpotlight. Entries are overwritten on each OnSpotLight and are never
	/// removed here.
	/// </summary>
	private Dictionary<int, Vector3>	m_prePosition					= new Dictionary<int, Vector3>();
	private Dictionary<int, Quaternion> m_preRotation					= new Dictionary<int, Quaternion>();

	protected override void Awake ()
	{
		base.Awake();

		// Resources.Load returns an Object, so the clone is cast to GameObject to reach its
		// transform.
		m_danceTimeDummy		= ((GameObject)Instantiate(Resources.Load("Dummy/M_S_Meeting_Showtime"))).transform;

		m_danceTimeposition		= new Transform[m_danceTimeDummy.childCount];
		for (int i=0; i<m_danceTimeDummy.childCount; i++)
		{
			m_danceTimeposition[ i ]	= m_danceTimeDummy.GetChild(i);
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy();

		if (m_danceTimeDummy != null)
		{
			Destroy( m_danceTimeDummy.gameObject );
		}
	}

	/// <summary>
	/// Replaces the base LateUpdate entirely, because base.LateUpdate is not called.
	/// </summary>
	protected override void LateUpdate()
	{
		if (m_isInit == false)				return;

		// 스포트라이트가 온된 상태이고 당첨자 리스트가 갱신중일 때 새로 등록 
		if (m_onSpotlight == true)
		{
			// This overwrites any list set by SetSpotlightUserSlot or edited by DisconnectUser
			// with the score manager's current list.
			m_spotlightUserSlotList		= m_scoreManager.GetWinnerSlot();
		}

		// 추가 위치 조정
		Dictionary<int, GameObject>.Enumerator		iter		= m_charDic.GetEnumerator();
		while (iter.MoveNext())
		{
			int				key				= iter.Current.Key;
			GameObject		charObj			= iter.Current.Value;

			if (m_turnOn && m_spotlightUserSlotList != null)
			{
				bool		isExist			= false;
				for (int i=0; i<m_spotlightUserSlotList.Length; i++)
				{
					if (m_spotlightUserSlotList[i] == key)
					{
						isExist					= true;

						// The list position decides the mark: index 0 goes to mark 0 and index 1
						// to mark 1. A listed character at index 2 or later keeps its transform
						// but is still shown.
						if (i == 0)
						{
							charObj.transform.localPosition			= m_danceTimeposition[0].localPosition;
							charObj.transform.rotation				= m_danceTimeposition[0].rotation;
						}
						else if (i == 1)
						{
							charObj.transform.localPosition			= m_danceTimeposition[1].localPosition;
							charObj.transform.rotation				= m_danceTimeposition[1].rotation;
						}

						charObj.SendMessage("ActiveNoneBipObjCheck", true);
					}
				}

				if (isExist == false)
				{
					// Characters not in the list are pushed to y -1000 and told to hide on every
					// frame, and they skip the shoe adjustment below.
					Vector3		charPos		= charObj.transform.localPosition;
					charPos.y					= -1000.0f;
					charObj.transform.localPosition		= charPos;
					charObj.SendMessage("ActiveNoneBipObjCheck", false);

					continue;
				}
			}

			// 구두 높이에 따른 위치 조정
			if (m_bodyTransDic.ContainsKey(key) == false)			continue;

			Transform		transform			= m_bodyTransDic[ key ];
			// The body is reset to its start height first, so the lift below never builds up
			// across frames.
			transform.position							= new Vector3(transform.position.x, -m_startYDic[key], transform.position.z);
			// 바닥으로 내려간만큼 body 올려줌
			{
				float		footHeight			= m_leftFootTransDic[key].position.y < m_rightFootTransDic[key].position.y
													? m_leftFootTransDic[key].position.y : m_rightFootTransDic[key].position.y;
				// Example: a start Y of 0.9 puts the body at -0.9. Feet at 0.03 and 0.05 give the
				// lower value, 0.03. With a shoe height of 0.08, subY is -0.05 and the body is
				// raised to -0.85.
				float		subY				= footHeight - m_shoesHeightDic[ key ];

				if (subY < 0)
				{
					transform.position		= new Vector3(transform.position.x, -m_startYDic[key] - subY, transform.position.z);
				}
			}
		}

		if (m_onSpotlight && m_spotlightUserSlotList != null)
		{
			// The spotlight root goes to the mean of each listed character's foot midpoint, at a
			// fixed height of 0.1. For example, two winners with midpoint x values of 1 and 3 give
			// an x of 2.
			int		userCnt		= m_spotlightUserSlotList.Length;
			if (userCnt == 0)			return;

			float		num_x		= 0.0f;
			float		num_z		= 0.0f;

			for (int i=0; i<userCnt; i++)
			{
				if (m_bodyTransDic.ContainsKey(m_spotlightUserSlotList[i]) == false)			continue;

				Vector3 leftFootPos			= m_leftFootTransDic[m_spotlightUserSlotList[i]].position;
				Vector3 rightFootPos		= m_rightFootTransDic[m_spotlightUserSlotList[i]].position;
				num_x		+= ( leftFootPos.x + rightFootPos.x ) / 2.0f;
				num_z		+= ( leftFootPos.z + rightFootPos.z ) / 2.0f;
			}
			m_footStep		= new Vector3( num_x / userCnt , 0.1f , num_z / userCnt );
			m_spotlightRoot.position		= m_footStep;
		}
	}


	/// <summary>
	/// Drops the slot's cached transforms and heights, then overwrites its list entry with -1
	/// instead of removing it. The remaining winner therefore keeps its index and its mark. Unlike
	/// the base version, this does not call SetCamera.
	/// </summary>
	protected override void DisconnectUser (int _slot)
	{
		m_shoesHeightDic.Remove(_slot);
		m_startYDic.Remove(_slot);
		m_bodyTransDic.Remove(_slot);
		m_spineTransDic.Remove(_slot);
		m_leftFootTransDic.Remove(_slot);
		m_rightFootTransDic.Remove(_slot);

		if (m_spotlightUserSlotList == null)			return;

		for (int i=0; i<m_spotlightUserSlotList.Length; i++)
		{
			if (m_spotlightUserSlotList[i] == _slot)
			{
				m_spotlightUserSlotList[i]		= -1;
				break;
			}
		}
	}


	// 캐릭터 / 스테이지 켜기
	public override void OnSpotLight()
	{
		if (m_turnOn == true)			return;

		// Winners are fetched before SetCamera, which picks the field of view from how many there
		// are.
		m_spotlightUserSlotList 		= m_scoreManager.GetWinnerSlot();
		SetCamera();

		m_turnOn 						= true;
		m_onSpotlight 					= true;

		Dictionary<int, GameObject>.Enumerator		iter		= m_charDic.GetEnumerator();

		while (iter.MoveNext())
		{
			int				key				= iter.Current.Key;
			GameObject		charObj			= iter.Current.Value;
			// Every character is saved, winners included, because LateUpdate will move winners
			// onto marks and hide the others.
			Vector3			charPos			= charObj.transform.localPosition;
			Quaternion		charRot			= charObj.transform.rotation;

			m_prePosition[key] = charPos;
			m_preRotation[key] = charRot;
		}

		if (BubbleManager.Inst != null)
		{
			BubbleManager.Inst.StartShowTime();
		}

		if (PlayerInfo.Inst.m_OnEffect == true)
		{
			for (int i = 0; i < m_particles.Length; i++)
			{
				m_particles[i].Play();
			}
		}

		// 연출 
		for (int i=0; i<m_animators.Length; i++)
		{			
			if (m_animators[i] != null)
			{			
				m_animators[i].SetTrigger("FadeIn");
			}
		}

		// 발판 끄기 
		m_ingameCharManager.FootHoldActive( false );

		// 조명 끄기 
		StartCoroutine( iFadeOutIllumination() );
	}

	// 캐릭터 / 스테이지 끄기
	public override void OffSpotlight()
	{
		// Only m_turnOn is cleared here. With it false, LateUpdate stops placing and hiding
		// characters, but m_onSpotlight stays set.
		if (m_turnOn == false)			return;
		if (m_fadeOutCoroutine != null)			StopCoroutine( m_fadeOutCoroutine );

		m_turnOn 						= false;

		Dictionary<int, GameObject>.Enumerator		iter		= m_charDic.GetEnumerator();
		while (iter.MoveNext())
		{
			int				key				= iter.Current.Key;
			GameObject		charObj			= iter.Current.Value;

			// Characters that joined after OnSpotLight have no saved position and are left where
			// they are.
			if (m_prePosition.ContainsKey(key) == false)		continue;

			// Position is restored locally and rotation in world space, matching how each was
			// saved.
			charObj.transform.localPosition		= m_prePosition[key];
			charObj.transform.rotation			= m_preRotation[key];
			
			charObj.SendMessage("ActiveNoneBipObjCheck", true);
		}

		EventHub.ReturnOwnPosition();

		if (BubbleManager.Inst != null)
		{
			BubbleManager.Inst.EndShowTime();
		}

		for (int i = 0; i < m_particles.Length; i++)
		{
			m_particles[i].Stop();
		}
		for (int i = 0; i < m_subParticles.Length; i++)
		{
			m_subParticles[i].Stop();
		}

		// 연출 
		for (int i = 0; i < m_animators.Length; i++)
		{
			if (m_animators[i] != null)
			{
				m_animators[i].SetTrigger("FadeOut");
			}
		}

		// 보이게 하기
		StartCoroutine( iFadeInIllumination() );
	}

	// 캐릭터 / 스테이지 끄기
	public override void OffSpotlight (bool _movePos)
	{
		// Works like OffSpotlight, except that saved transforms are put back only when _movePos is
		// true. When it is false, winners stay on their marks and the other characters stay at y
		// -1000.
		if (m_turnOn == false)			return;
		if (m_fadeOutCoroutine != null)			StopCoroutine( m_fadeOutCoroutine );

		m_turnOn = false;

		Dictionary<int, GameObject>.Enumerator		iter		= m_charDic.GetEnumerator();
		while (iter.MoveNext())
		{
			// y 포지션 변경 없이 
			if (_movePos)
			{
				int				key				= iter.Current.Key;
				GameObject		charObj			= iter.Current.Value;
				
				if (m_prePosition.ContainsKey(key) == false)		continue;

				charObj.transform.localPosition		= m_prePosition[key];
				charObj.transform.rotation			= m_preRotation[key];
				
				charObj.SendMessage("ActiveNoneBipObjCheck", true);
			}
		}

		EventHub.ReturnOwnPosition();

		if (BubbleManager.Inst != null)
		{
			BubbleManager.Inst.EndShowTime();
		}

		for (int i = 0; i < m_particles.Length; i++)
		{
			m_particles[i].Stop();
		}
		for (int i = 0; i < m_subParticles.Length; i++)
		{
			m_subParticles[i].Stop();
		}

		// 연출 
		for (int i = 0; i < m_animators.Length; i++)
		{
			if (m_animators[i] != null)
			{
				m_animators[i].SetTrigger("FadeOut");
			}
		}

		// 보이게 하기
		StartCoroutine( iFadeInIllumination() );
	}



	/// <summary>
	/// Must be called before OnSpotLight, and before LateUpdate runs with the spotlight on, since
	/// both read the score manager.
	/// </summary>
	public void						SetMeetingMode	( ScoreManager_Meeting _scoreManager )
	{
		m_scoreManager		= _scoreManager;
	}
}
