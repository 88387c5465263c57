/*
 * Controls which characters stay visible during a spotlight show and keeps the spotlight centered
 * on them. A slot list drives everything. SetSpotlightUserSlot fills it with negatives and
 * duplicates dropped, OnSpotLight sinks characters outside it to y -1000 while saving their
 * height, and LateUpdate re-grounds the characters by shoe height and moves the spotlight root to
 * the mean of the listed characters' feet. OffSpotlight puts the saved heights back, and
 * DisconnectUser shrinks the list. SetCamera picks the field of view from the list's count or, for
 * a single character, from its figure, and m_turnOn guards the on and off calls against repeats.
 */
using System.Collections.Generic;
using UnityEngine;


public class SpotlightManager_TS : SpotlightManager
{
	// 인덱스 , 슬롯 
	protected int[]				m_spotlightUserSlotList				= null;



	protected override void Awake ()
	{
		base.Awake();

		// Reset after base.Awake, so this class starts with no target transform.
		m_targetTF		= null;
	}


	protected override void LateUpdate()
	{
		if (m_isInit == false)				return;

		// 추가 위치 조정
		Dictionary<int, GameObject>.Enumerator		iter		= m_charDic.GetEnumerator();
		while (iter.MoveNext())
		{
			int			key			= iter.Current.Key;

			// 스포트라이트 캐릭터가 아니면 패스
			if (m_turnOn && m_spotlightUserSlotList != null)
			{
				bool		isExist			= false;
				for (int i=0; i<m_spotlightUserSlotList.Length; i++)
				{
					if (m_spotlightUserSlotList[i] == key)
					{
						isExist		= true;
					}
				}
				if (isExist == false)			continue;
			}

			// 구두 높이에 따른 위치 조정
			if (m_bodyTransDic.ContainsKey(key) == false)			continue;

			Transform		transform			= m_bodyTransDic[ key ];
			// Resetting to the start height each frame keeps the shoe lift below from
			// accumulating.
			transform.position							= new Vector3(transform.position.x, -m_startYDic[key], transform.position.z);
			// 바닥으로 내려간만큼 body 올려줌
			{
				float		footHeight			= m_leftFootTransDic[key].position.y < m_rightFootTransDic[key].position.y
					? m_leftFootTransDic[key].position.y : m_rightFootTransDic[key].position.y;
				float		subY				= footHeight - m_shoesHeightDic[ key ];

				if (subY < 0)
				{
					transform.position		= new Vector3(transform.position.x, -m_startYDic[key] - subY, transform.position.z);
				}
			}
		}

		// 스포트라이트 조정
		if (m_onSpotlight && m_spotlightUserSlotList != null)
		{
			// An empty list leaves the root where it was. Example: foot midpoints with (x, z) of
			// (1, 2) and (3, 4) put the root at (2, 0.1, 3).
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
	/// Removing only the body transform is enough for LateUpdate and the averaging to skip this
	/// slot. The first matching list entry is then dropped by copying the rest in order, so [3,7,5]
	/// without 7 becomes [3,5]. SetCamera then re-picks the FOV, unless the list is null, which
	/// returns early.
	/// </summary>
	protected override void DisconnectUser (int _slot)
	{
		m_bodyTransDic.Remove(_slot);

		if (m_spotlightUserSlotList == null)			return;
		
		int			removeIdx		= -1;

		for (int i=0; i<m_spotlightUserSlotList.Length; i++)
		{
			if (m_spotlightUserSlotList[i] == _slot)
			{
				removeIdx			= i;
				break;
			}
		}

		if (removeIdx != -1)
		{
			int[]	newList			= new int[ m_spotlightUserSlotList.Length - 1 ];
			int		cnt				= 0;

			for (int i=0; i<m_spotlightUserSlotList.Length; i++)
			{
				if (i == removeIdx)				continue;
				
				newList[ cnt ]			= m_spotlightUserSlotList[ i ];
				++cnt;
			}

			m_spotlightUserSlotList		= newList;
		}
		
		SetCamera();
	}

	/// <summary>
	/// Two or more users get an FOV of 32, and a single user gets a value by figure. A figure not
	/// in the switch, or an empty list, leaves the FOV unchanged.
	/// </summary>
	protected void					SetCamera		()
	{
		if (m_spotlightUserSlotList == null)			return;

		if (m_spotlightUserSlotList.Length > 1)
		{
			EventHub.SetFOV(32);
		}
		else if (m_spotlightUserSlotList.Length == 1)
		{
			int					index				= m_spotlightUserSlotList[0];
			FIGURE				figure				= m_ingameCharManager.GetFigure(index);

			switch (figure)
			{
			case FIGURE.M1:
			case FIGURE.M4:
				EventHub.SetFOV(24);			break;
			case FIGURE.F2:
				EventHub.SetFOV(22);			break;
			case FIGURE.F4:
				EventHub.SetFOV(23);			break;
			case FIGURE.M3:
			case FIGURE.F3:
				EventHub.SetFOV(20);			break;
			}
		}
	}


	/// <summary>
	/// Keeps first-seen order while dropping negative and repeated slots, so [2,-1,2,5] becomes
	/// [2,5]. DisconnectUser removes only the first match, so this deduplication keeps each slot's
	/// removal complete.
	/// </summary>
	public override void				SetSpotlightUserSlot		( int[] _slotList )
	{
		List<int>			slotList		= new List<int>();

		for (int i=0; i<_slotList.Length; i++)
		{
			if (_slotList[i] < 0)			continue;
			if (slotList.Contains(_slotList[i]) == false)			slotList.Add( _slotList[ i ] );
		}

		m_spotlightUserSlotList				= slotList.ToArray();

		SetCamera();
	}

	

	// 캐릭터 / 스테이지 켜기
	public override void OnSpotLight()
	{
		if (m_turnOn == true)			return;

		m_turnOn 						= true;
		m_onSpotlight 					= true;

		// 나머지 글씨 끄고 스폿 라이트 전용 유저만 켬
		Dictionary<int, GameObject>.Enumerator		iter		= m_charDic.GetEnumerator();
		while (iter.MoveNext())
		{
			bool		isExist			= false;

			// With no list, isExist stays false and every character is hidden.
			if (m_spotlightUserSlotList != null)
			{
				for (int i=0; i<m_spotlightUserSlotList.Length; i++)
				{
					if (iter.Current.Key == m_spotlightUserSlotList[i])
					{
						isExist			= true;
						break;
					}
				}

				if (isExist == true)	continue;
			}

			Vector3		charPos			= iter.Current.Value.transform.localPosition;
			iter.Current.Value.SendMessage("ActiveNoneBipObjCheck", false);

			// Only y is saved, and OffSpotlight restores only y, so any x or z changes made in the
			// meantime are kept.
			m_preHeightDic[ iter.Current.Key ]		= charPos.y;

			charPos.y				= -1000.0f;		// 당첨자가 아닌 캐릭터 위치 이동
			
			iter.Current.Value.transform.localPosition		= charPos;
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
	public override void OffSpotlight ()
	{
		// Listed characters are skipped and keep their spotlight transforms, while hidden ones get
		// their saved y back. Characters with no saved height are left where they are.
		if (m_turnOn == false)			return;
		if (m_fadeOutCoroutine != null)			StopCoroutine( m_fadeOutCoroutine );

		Dictionary<int, GameObject>.Enumerator		iter		= m_charDic.GetEnumerator();
		while (iter.MoveNext())
		{
			if (m_spotlightUserSlotList != null)
			{
				bool		isExist		= false;

				for (int i=0; i<m_spotlightUserSlotList.Length; i++)
				{
					if (iter.Current.Key == m_spotlightUserSlotList[i])
					{
						isExist			= true;
						break;
					}
				}

				if (isExist == true)	continue;
			}

			if (m_preHeightDic.ContainsKey(iter.Current.Key) == false)		continue;

			Vector3		charPos			= iter.Current.Value.transform.localPosition;
			iter.Current.Value.SendMessage("ActiveNoneBipObjCheck", true);

			charPos.y				= m_preHeightDic[ iter.Current.Key ];		

			iter.Current.Value.transform.localPosition		= charPos;
		}

		// m_onSpotlight is not cleared here. Among these methods, only OffSpotlightImmediate
		// clears it.
		m_turnOn 						= false;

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
	public override void OffSpotlight (bool _movePosY)
	{
		// When _movePosY is false, hidden characters stay at y -1000 while everything else shuts
		// down as in OffSpotlight.
		if (m_turnOn == false)			return;
		if (m_fadeOutCoroutine != null)			StopCoroutine( m_fadeOutCoroutine );

		Dictionary<int, GameObject>.Enumerator		iter		= m_charDic.GetEnumerator();
		while (iter.MoveNext())
		{
			if (m_spotlightUserSlotList != null)
			{
				bool		isExist		= false;

				for (int i=0; i<m_spotlightUserSlotList.Length; i++)
				{
					if (iter.Current.Key == m_spotlightUserSlotList[i])
					{
						isExist			= true;
						break;
					}
				}

				if (isExist == true)	continue;
			}

			if (_movePosY)
			{
				if (m_preHeightDic.ContainsKey(iter.Current.Key) == false)		continue;

				Vector3		charPos			= iter.Current.Value.transform.localPosition;
				iter.Current.Value.SendMessage("ActiveNoneBipObjCheck", true);

				charPos.y				= m_preHeightDic[ iter.Current.Key ];		
		
				iter.Current.Value.transform.localPosition		= charPos;
			}
		}

		m_turnOn 						= false;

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


	// 조명 끄기 (씬 전환을 위한 조명 강제 끄기)
	public override void OffSpotlightImmediate()
	{
		if (m_turnOn == false)			return;
		if (m_fadeOutCoroutine != null)			StopCoroutine( m_fadeOutCoroutine );

		// Shuts down without any fade: animators are deactivated instead of triggered, no
		// illumination coroutine starts, and character heights are not restored.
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
				m_animators[i].gameObject.SetActive( false );
			}
		}

		if (m_stageObject != null)
		{
			int		meshCount			= m_InfluenceMeshArray.Length;
			int		skinMeshCount		= m_InfluenceSkinnedMeshArray.Length;
			Color	curColor;

			// Every stage material with a _Color property is set to white while keeping its own
			// alpha, so (0.2,0.2,0.2,0.5) becomes (1,1,1,0.5). curColor is reused, and its alpha
			// is overwritten for each mesh.
			curColor					= new Color(1, 1, 1, 1);
			for(int i = 0; i < meshCount; ++i)
			{
				if(m_InfluenceMeshArray[i].material.HasProperty("_Color") == true)
				{
					Color color			= m_InfluenceMeshArray[i].material.color;
					curColor.a			= color.a;
					m_InfluenceMeshArray[i].material.color	= curColor;
				}
			}

			for(int i = 0; i < skinMeshCount; ++i)
			{
				if(m_InfluenceSkinnedMeshArray[i].material.HasProperty("_Color") == true)
				{
					curColor.a			= m_InfluenceSkinnedMeshArray[i].material.color.a;
					m_InfluenceSkinnedMeshArray[i].material.color	= curColor;
				}
			}
		}
		
		// Both flags are cleared, unlike in the fading OffSpotlight variants, so LateUpdate also
		// stops moving the spotlight root.
		m_turnOn 						= false;
		m_onSpotlight					= false;
	}
}
