/*
 * Runs a stage spotlight for one highlighted character slot: it follows that character's feet each
 * frame, hides the other characters, plays particles and animator fades, and dims the stage
 * renderers while the spotlight is on. Init fills per-slot dictionaries of bone transforms and
 * shoe heights, and StartPosCorrection then lets LateUpdate use them to keep feet above the floor
 * and to place the spotlight, the targeting transform or the foothold. OnSpotLight, OffSpotlight
 * and the immediate variants switch the effect. m_turnOn blocks repeated calls, and m_onSpotlight
 * stays true until the fade back to full brightness has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpotlightManager : MonoBehaviour
{
	/// <summary>
	/// Stage brightness range for the fades: a color channel moves by CHANGE_VALUE per 0.05 s step
	/// between MIN_VALUE and MAX_VALUE, so a full fade takes about 20 steps, roughly one second.
	/// </summary>
	protected const float MAX_VALUE = 1f;
	protected const float MIN_VALUE = 0.2f;
	protected const float CHANGE_VALUE = 0.04f;
	
	/// <summary>
	/// Set in Awake, so Inst returns the most recently awakened component.
	/// </summary>
	protected static SpotlightManager m_inst;

	public static SpotlightManager Inst
	{
		get
		{
			return m_inst;
		}
	}

	protected Transform m_spotlightRoot;
	protected Animator[] m_animators;
	protected ParticleSystem[] m_particles = null;
	protected ParticleSystem[] m_subParticles = null;
	protected Vector3 m_footStep;

	protected GameObject m_stageObject;
	/// <summary>
	/// Chosen in Init: when set, OnSpotLight and OffSpotlight start and end BubbleManager show time
	/// instead of playing the fever particles.
	/// </summary>
	protected bool m_isBubble;
	/// <summary>
	/// False until StartPosCorrection, which keeps LateUpdate from reading the per-slot
	/// dictionaries before Init has filled them.
	/// </summary>
	protected bool m_isInit;
	/// <summary>
	/// True from OnSpotLight until any Off call; while set, LateUpdate corrects only the spotlight
	/// user's height.
	/// </summary>
	protected bool m_turnOn;
	/// <summary>
	/// Stays true after OffSpotlight until iFadeInIllumination ends, so the spotlight keeps
	/// following its user during the fade back.
	/// </summary>
	protected bool m_onSpotlight;
	protected int m_topUserSlot = 0;
	protected int m_spotlightUserSlot = 0;

	protected MeshRenderer[] m_InfluenceMeshArray = null;
	protected SkinnedMeshRenderer[] m_InfluenceSkinnedMeshArray = null;

	/// <summary>
	/// All of these are keyed by slot number. Init replaces m_charDic with the caller's dictionary
	/// object, while the other dictionaries are filled here.
	/// </summary>
	protected Dictionary<int, GameObject> m_charDic = new Dictionary<int, GameObject>();
	protected Dictionary<int, Transform> m_bodyTransDic = new Dictionary<int, Transform>();
	protected Dictionary<int, Transform> m_spineTransDic = new Dictionary<int, Transform>();
	protected Dictionary<int, Transform> m_leftFootTransDic = new Dictionary<int, Transform>();
	protected Dictionary<int, Transform> m_rightFootTransDic = new Dictionary<int, Transform>();
	protected Dictionary<int, float> m_shoesHeightDic = new Dictionary<int, float>();
	protected Dictionary<int, float> m_startYDic = new Dictionary<int, float>();
	/// <summary>
	/// Local Y of each hidden character, saved by OnSpotLight and read back by OffSpotlight.
	/// </summary>
	protected Dictionary<int, float> m_preHeightDic = new Dictionary<int, float>();
	protected CharManager_Ingame m_ingameCharManager;
	protected Animator m_backgroundAnimator;

	protected bool m_inactiveAnimator = false;
	protected GameObject m_targetGO;
	protected Transform m_targetTF;
	protected GAMEMODE m_GameMode;

	protected Coroutine m_fadeOutCoroutine;
	protected Coroutine m_fadeInCoroutine;

	/// <summary>
	/// Stops animators from moving their own objects, because the code places the spotlight root
	/// itself. It also creates the targeting object, which OnDestroy destroys, and subscribes to
	/// disconnects, which OnDestroy unsubscribes.
	/// </summary>
	protected virtual void Awake()
	{
		m_inst = this;

		m_spotlightRoot = transform.Find("Root");
		m_animators = m_spotlightRoot.GetComponentsInChildren<Animator>();
		for (int i = 0; i < m_animators.Length; i++)
		{
			m_animators[i].applyRootMotion = false;
		}
		m_particles = m_spotlightRoot.GetComponentsInChildren<ParticleSystem>();
		
		m_targetGO = new GameObject("TopUser Targeting");
		m_targetTF = m_targetGO.transform;

		m_GameMode = SceneManager.GameMode;

		EventHub.Inst.OnDisconnectUser += DisconnectUser;
	}

	protected virtual void OnDestroy()
	{
		EventHub.Inst.OnDisconnectUser -= DisconnectUser;

		Destroy(m_targetGO);
	}

	/// <summary>
	/// Removing only the body entry is enough to stop LateUpdate from touching the slot, since
	/// every branch there first checks m_bodyTransDic.
	/// </summary>
	protected virtual void DisconnectUser( int _slot )
	{
		m_bodyTransDic.Remove( _slot );
	}

	/// <summary>
	/// Each frame after StartPosCorrection, this pins character bodies to the floor and then places
	/// either the spotlight or the foothold.
	/// </summary>
	protected virtual void LateUpdate()
	{
		if(m_isInit == false)
		{
			return;
		}

		Dictionary<int, GameObject>.Enumerator iter = m_charDic.GetEnumerator();
		while(iter.MoveNext())
		{
			int slot = iter.Current.Key;
			// While the spotlight is on, only the spotlight user is corrected, because the other
			// characters sit hidden at Y -1000.
			if(m_turnOn == true && slot != m_spotlightUserSlot)
			{
				continue;
			}
			// The local player's own slot is skipped, and the correction runs only while
			// PlayerInfo's character switch is on.
			if (m_bodyTransDic.ContainsKey (slot) == true &&
				slot != PlayerInfo.Inst.SlotNumber &&
				PlayerInfo.Inst.m_OnCharacterOnOff)
			{
				Transform behaveTransform = m_bodyTransDic [slot];
				// First the body is reset to its base offset, and then it is lifted if the lower
				// foot sinks under the shoe height. Example: startY 0.05, shoe height 0.1 and
				// lowest foot at 0.07 give -0.03, so the body Y becomes -0.05 + 0.03 = -0.02.
				behaveTransform.position = new Vector3( behaveTransform.position.x, -m_startYDic [slot], behaveTransform.position.z );

				Vector3 leftShoesPosition = m_leftFootTransDic [slot].position;
				Vector3 rightShoesPosition = m_rightFootTransDic [slot].position;

				float footHeight = ( leftShoesPosition.y <  rightShoesPosition.y) ? leftShoesPosition.y : rightShoesPosition.y;
				float shoesReducePosition = footHeight - m_shoesHeightDic [slot];

				if (shoesReducePosition < 0f)
				{
					behaveTransform.position = new Vector3 (behaveTransform.position.x, -m_startYDic [slot] - shoesReducePosition, behaveTransform.position.z);
				}
			}
		}

		if ( m_onSpotlight == true )
		{
			if (m_bodyTransDic.ContainsKey (m_spotlightUserSlot) == true)
			{
				// When the local player is a zombie and is the spotlight user, the spotlight
				// follows the body root instead of the foot midpoint.
				if (PlayerInfo.Inst.IsZombie == true && PlayerInfo.Inst.SlotNumber == m_spotlightUserSlot)
				{
					m_spotlightRoot.position = m_bodyTransDic [m_spotlightUserSlot].position;
				}
				else
				{
					Vector3 leftFootPosition = m_leftFootTransDic [m_spotlightUserSlot].position;
					Vector3 rightFootPosition = m_rightFootTransDic [m_spotlightUserSlot].position;

					// The spotlight sits at the midpoint between the feet on X and Z, at a fixed
					// height of 0.1.
					m_footStep = new Vector3 ((leftFootPosition.x + rightFootPosition.x) / 2.0f, 0.1f, (leftFootPosition.z + rightFootPosition.z) / 2.0f);
					m_spotlightRoot.position = m_footStep;

					// The targeting point takes X from the spine bone, a fixed height per figure
					// and Z 0. Figures not listed leave it where it was.
					switch(m_ingameCharManager.GetFigure(m_spotlightUserSlot))
					{
					case FIGURE.M1:
						m_targetTF.position = new Vector3( m_spineTransDic[ m_spotlightUserSlot] .position.x, 1.3f, 0);
						break;
					case FIGURE.M4:
						m_targetTF.position = new Vector3( m_spineTransDic[ m_spotlightUserSlot] .position.x, 1.4f, 0);
						break;
					case FIGURE.M3:
					case FIGURE.F3:
						m_targetTF.position = new Vector3( m_spineTransDic[ m_spotlightUserSlot] .position.x, 0.7f, 0);
						break;
					case FIGURE.F2:
					case FIGURE.F4:
						m_targetTF.position = new Vector3( m_spineTransDic[ m_spotlightUserSlot] .position.x, 1.2f, 0);
						break;
					}
				}
			}
		}
		else
		{
			// With no spotlight, the same foot midpoint, or the zombie body position, is sent to
			// CharManager_Ingame as the top user's foothold.
			if (m_bodyTransDic.ContainsKey (m_topUserSlot) == true)
			{
				if (PlayerInfo.Inst.IsZombie == true && PlayerInfo.Inst.SlotNumber == m_topUserSlot)
				{
					m_ingameCharManager.SetFootHoldPos( m_bodyTransDic[ m_topUserSlot ].position );
				}
				else
				{
					Vector3 leftFootPosition = m_leftFootTransDic [m_topUserSlot].position;
					Vector3 rightFootPosition = m_rightFootTransDic [m_topUserSlot].position;

					m_footStep = new Vector3 ((leftFootPosition.x + rightFootPosition.x) / 2.0f, 0.1f, (leftFootPosition.z + rightFootPosition.z) / 2.0f);
					m_ingameCharManager.SetFootHoldPos( m_footStep );
				}
			}
		}
	}

	/// <summary>
	/// Swaps the object for a slot that Init already registered and refreshes its bone lookups. It
	/// uses the default shoe height and start Y rather than the per-slot values. Unknown slots are
	/// ignored.
	/// </summary>
	public virtual void SetCharacterObjectList( int slot, GameObject obj )
	{
		if ( m_charDic.ContainsKey( slot ) )
		{
			Transform transform = obj.transform;

			m_charDic[ slot ] = obj;
			m_shoesHeightDic[ slot ] = ShoesHeightManager.GetDefaultShoesHeight();
			m_startYDic[ slot ] = ShoesHeightManager.GetDefaultStartY();
			m_bodyTransDic[ slot ] = transform.Find( "Body" );
			m_spineTransDic[ slot ] = transform.Find( "Body/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1" );
			m_leftFootTransDic[ slot ]  = transform.Find( "Body/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 L Thigh/Bip01 L Calf/Bip01 L Foot" );
			m_rightFootTransDic[ slot ] = transform.Find( "Body/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 R Thigh/Bip01 R Calf/Bip01 R Foot" );
		}
	}

	/// <summary>
	/// Must run once before StartPosCorrection and before any On or Off call, since it creates
	/// m_subParticles and the per-slot data those methods read. Dictionary.Add throws on a slot
	/// that is already present, so a second call with the same slots fails.
	/// </summary>
	public virtual void Init(GameObject stage, Dictionary<int, GameObject> characterDic, bool isBubble, bool inactiveAnimator)
	{
		GameObject _effectSpotlightFever = UIManager.Inst.UIObj(UITYPE.FEVER_EFFECT);
		m_subParticles = new ParticleSystem[2];
		m_subParticles [0] = _effectSpotlightFever.transform.Find( "FeverCircle" ).GetComponent<ParticleSystem>();
		m_subParticles [1] = _effectSpotlightFever.transform.Find( "FeverStars" ).GetComponent<ParticleSystem>();

		CustomFunction.RefreshShader( m_spotlightRoot.gameObject );
		CustomFunction.RefreshShader( _effectSpotlightFever );

		m_inactiveAnimator = inactiveAnimator;
		m_stageObject = stage;
		if(m_stageObject != null)
		{
			m_InfluenceMeshArray = m_stageObject.GetComponentsInChildren<MeshRenderer>();
			m_InfluenceSkinnedMeshArray = m_stageObject.GetComponentsInChildren<SkinnedMeshRenderer>();
			
			// The background animator is kept only when inactiveAnimator is set. The On and Off
			// calls then pause it and resume it around the spotlight.
			if(m_inactiveAnimator == true)
			{
				m_backgroundAnimator = m_stageObject.GetComponent<Animator>();
			}
		}

		m_isBubble = isBubble;
		m_charDic = characterDic;
		m_ingameCharManager = FindObjectOfType<CharManager_Ingame>();
		Dictionary<int, GameObject>.Enumerator iter = m_charDic.GetEnumerator();
		while(iter.MoveNext())
		{
			int slot = iter.Current.Key;
			Transform transform = iter.Current.Value.transform;
			m_shoesHeightDic.Add( slot, ShoesHeightManager.GetShoesHeightDictionary(slot) );
			m_startYDic.Add( slot, ShoesHeightManager.GetStartYDictionary( slot ) );
			m_bodyTransDic.Add( slot, transform.Find( "Body" ) );
			m_spineTransDic.Add(slot, transform.Find("Body/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1"));
			m_leftFootTransDic.Add(slot, transform.Find("Body/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 L Thigh/Bip01 L Calf/Bip01 L Foot"));
			m_rightFootTransDic.Add(slot, transform.Find("Body/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 R Thigh/Bip01 R Calf/Bip01 R Foot"));
		}
	}

	public Transform GetTargetTransform()
	{
		return m_targetTF;
	}

	/// <summary>
	/// Returns 0 when there is no stage. If the stage has no renderers, the result stays
	/// int.MinValue.
	/// </summary>
	public int GetMaxRenderQueue()
	{
		if(m_InfluenceMeshArray == null)
			return 0;
		int len1 = m_InfluenceMeshArray.Length;
		// A non-null m_InfluenceMeshArray means Init found a stage, which also filled the skinned
		// array.
		int len2 = m_InfluenceSkinnedMeshArray.Length;

		int maxQueue = int.MinValue;
		int value = 0;

		for(int i = 0; i < len1; i++)
		{
			value = m_InfluenceMeshArray[i].material.renderQueue;

			if(maxQueue < value)
			{
				maxQueue = value;
			}
		}

		for(int i = 0; i < len2; i++)
		{
			value = m_InfluenceSkinnedMeshArray[i].material.renderQueue;
			
			if(maxQueue < value)
			{
				maxQueue = value;
			}
		}

		return maxQueue;
	}

	/// <summary>
	/// Called after Init. From here on LateUpdate starts the height and position work.
	/// </summary>
	public void StartPosCorrection()
	{
		m_isInit = true;
	}

	/// <summary>
	/// Needs Init to have created m_subParticles. Nothing plays when effects are switched off in
	/// PlayerInfo.
	/// </summary>
	public void ShowFeverEffect()
	{
		if(PlayerInfo.Inst.m_OnEffect == false)
		{
			return;
		}

		for (int i = 0; i < m_subParticles.Length; i++)
		{
			m_subParticles [i].Play ();
		}
	}

	public bool IsTurnOn()
	{
		return m_turnOn;
	}

	/// <summary>
	/// Scale depends on the figure of the new slot, so this needs m_ingameCharManager to be set
	/// already.
	/// </summary>
	public void SetSpotlightUserSlot( int _slotNumber )
	{
		m_spotlightUserSlot = _slotNumber;

		SetSpotlightScale();
	}

	/// <summary>
	/// Picks a camera FOV from the top user's figure. Figures not listed leave the FOV unchanged,
	/// and without a CharManager_Ingame nothing changes.
	/// </summary>
	public void SetTopUserSlot( int _slotNumber )
	{
		m_topUserSlot = _slotNumber;
		if( m_ingameCharManager == null )
		{
			m_ingameCharManager = FindObjectOfType<CharManager_Ingame>();
		}
		if( m_ingameCharManager == null )
		{
			return;
		}

		switch (m_ingameCharManager.GetFigure(m_topUserSlot))
		{
		case FIGURE.M1:
		case FIGURE.M4:
			EventHub.SetFOV(24);
			break;
		case FIGURE.F2:
			EventHub.SetFOV(22);
			break;
		case FIGURE.F4:
			EventHub.SetFOV(23);
			break;
		case FIGURE.M3:
		case FIGURE.F3:
			EventHub.SetFOV(20);
			break;
		}
	}

	/// <summary>
	/// Kid figures get a narrower beam and a smaller floor circle, and EventHub is told which case
	/// applies.
	/// </summary>
	protected virtual void SetSpotlightScale()
	{
		bool bKid = m_ingameCharManager.IsKidFigure( m_spotlightUserSlot );
		EventHub.SetKid( bKid );
		if(bKid == true )
		{
			Transform spotlight = m_spotlightRoot.Find( "Spotlight/spotlight" );
			Transform spotbottom = m_spotlightRoot.Find( "Spotlight/spotbottom" );

			spotlight.localScale = new Vector3( 0.8f, 0.8f, 1 );
			spotbottom.localScale = new Vector3( 2.4f, 2.4f, 2.4f );
		}
		else
		{
			Transform spotlight = m_spotlightRoot.Find( "Spotlight/spotlight" );
			Transform spotbottom = m_spotlightRoot.Find( "Spotlight/spotbottom" );

			spotlight.localScale = new Vector3( 1.2f, 1.2f, 1 );
			spotbottom.localScale = new Vector3( 3.2f, 3.2f, 3.2f );
		}
	}

	/// <summary>
	/// The spotlight root gets a fixed start position per game mode. LateUpdate later moves it only
	/// while m_onSpotlight is set.
	/// </summary>
	public void TurnOnSpotlight(ColorEnum color = ColorEnum.WHITE)
	{
		switch(m_GameMode)
		{
		case GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC:
		case GAMEMODE.ROTATION_INDIVIDUAL_BUBBLE:
		case GAMEMODE.ROTATION_TEAM_CLASSIC:
		case GAMEMODE.ROTATION_TEAM_BUBBLE:
		case GAMEMODE.ROTATION_SMTB_CLASSIC:
		case GAMEMODE.ROTATION_SMTB_BUBBLE:
		case GAMEMODE.SHOWMETHEBEAT_CLASSIC:
		case GAMEMODE.SHOWMETHEBEAT_BUBBLE:
			m_spotlightRoot.position = new Vector3(-0.4f, 0.1f, 0.5f);
			break;
		case GAMEMODE.ZOMBIE_BUBBLE:
		case GAMEMODE.ZOMBIE_CLASSIC:
			m_spotlightRoot.position = new Vector3(0.0f, 0.0f, 0.0f);
			break;
		default:
			m_spotlightRoot.position = new Vector3(0.0f, 0.1f, 0.5f);
			break;
		}

		for (int i = 0; i < m_animators.Length; i++)
		{
			if (m_animators[i] != null)
			{
				// For a non-white color, only the objects named "spotlight" and "spotbottom" are
				// tinted, and only for GREEN. The Animator is then destroyed, so its fade triggers
				// cannot override the tint, and later null checks skip it. If the material has no
				// _TintColor, the object is still shown without a tint.
				if(color != ColorEnum.WHITE)
				{
					bool enableSpotlight = true;
					GameObject gameObj = m_animators [i].gameObject;
					MeshRenderer mat = gameObj.GetComponent<MeshRenderer> ();
					if (mat.material.HasProperty ("_TintColor")) 
					{
						switch (color) {
						case ColorEnum.GREEN:
							if (gameObj.name == "spotlight") {
								mat.material.SetColor ("_TintColor", new Color (0.0f, 0.2078f, 0.0274f, 0.3333f));							
							} 
							else if (gameObj.name == "spotbottom") {
								mat.material.SetColor ("_TintColor", new Color (0.0078f, 0.396f, 0.0588f, 0.3333f));							
							} 
							else 
							{
								enableSpotlight = false;
							}
							break;
						default:

							enableSpotlight = false;
							break;
						}
					} 
					if(enableSpotlight)
					{
						gameObj.SetActive (true);
						Destroy (m_animators [i]);
					}
				}
				else
				{
					m_animators[i].gameObject.SetActive(true);
					m_animators[i].SetTrigger("FadeIn");
				}
			}
		}
	}

	/// <summary>
	/// Sets both flags, hides every other character by moving it to local Y -1000 after saving its
	/// Y, starts the effects and the fade triggers, turns off the foothold, and starts dimming the
	/// stage. A second call while it is on does nothing.
	/// </summary>
	public virtual void OnSpotLight()
	{
		if(m_turnOn == true)
		{
			return;
		}

		m_turnOn = true;
		m_onSpotlight = true;

		if(m_GameMode == GAMEMODE.TITLE_BUBBLE)
		{
			UIManager.Inst.UIObj(UITYPE.TITLEMATCH_WINDOW).GetComponent<UIPanel>().alpha = 0.0f;
		}

		// The spotlight slot should not change before OffSpotlight, because the restore loop reads
		// a saved height for every slot other than the current spotlight user.
		Dictionary<int, GameObject>.Enumerator iter = m_charDic.GetEnumerator();
		while(iter.MoveNext())
		{
			if(iter.Current.Key == m_spotlightUserSlot)
			{
				continue;
			}
			Vector3 pos = iter.Current.Value.transform.localPosition;
			m_preHeightDic[iter.Current.Key] = pos.y;
			pos.y = -1000f;
			iter.Current.Value.transform.localPosition = pos;
		}

		if(m_isBubble == true)
		{
			BubbleManager.Inst.StartShowTime();
		}
		else
		{
			if( PlayerInfo.Inst.m_OnEffect )
			{
				for (int i = 0; i < m_subParticles.Length; i++)
				{
					m_subParticles[i].Play();
				}
			}
		}

		if( PlayerInfo.Inst.m_OnEffect )
		{
			for (int i = 0; i < m_particles.Length; i++)
			{
				m_particles[i].Play();
			}
		}

		if(m_inactiveAnimator == true && m_backgroundAnimator)
		{
			m_backgroundAnimator.enabled = false;
		}
		
		for (int i = 0; i < m_animators.Length; i++)
		{
			if (m_animators[i] != null)
			{
				m_animators[i].SetTrigger("FadeIn");
			}
		}

		m_ingameCharManager.FootHoldActive(false);

		m_fadeOutCoroutine = StartCoroutine(iFadeOutIllumination());
	}

	/// <summary>
	/// Brings the hidden characters back and stops the effects. Brightness returns gradually: the
	/// dimming coroutine is stopped first so the two fades do not write colors at the same time,
	/// and the brighten fade always starts from MIN_VALUE.
	/// </summary>
	public virtual void OffSpotlight()
	{
		if(m_turnOn == false)
		{
			return;
		}

		if(m_GameMode == GAMEMODE.TITLE_BUBBLE)
		{
			UIManager.Inst.UIObj(UITYPE.TITLEMATCH_WINDOW).GetComponent<UIPanel>().alpha = 1.0f;
		}

		if(m_fadeOutCoroutine != null)
		{
			StopCoroutine(m_fadeOutCoroutine);
		}

		
		Dictionary<int, GameObject>.Enumerator iter = m_charDic.GetEnumerator();
		while(iter.MoveNext())
		{
			if(iter.Current.Key == m_spotlightUserSlot)
			{
				continue;
			}
			Vector3 pos = iter.Current.Value.transform.localPosition;
			pos.y = m_preHeightDic[iter.Current.Key];
			iter.Current.Value.transform.localPosition = pos;
		}

		// m_turnOn is cleared here, but m_onSpotlight is cleared only when the brighten fade
		// finishes.
		m_turnOn = false;

		if(m_isBubble == true)
		{
			BubbleManager.Inst.EndShowTime();
		}

		for(int i = 0; i < m_particles.Length; i++)
		{
			m_particles[i].Stop();
		}
		for (int i = 0; i < m_subParticles.Length; i++)
		{
			m_subParticles[i].Stop();
		}

		for(int i = 0; i < m_animators.Length; i++)
		{
			if(m_animators[i] != null)
			{
				m_animators[i].SetTrigger("FadeOut");
			}
		}

		m_fadeInCoroutine = StartCoroutine(iFadeInIllumination());
	}

	/// <summary>
	/// Ends the effect at once: it hides the animator objects instead of fading them, sets the
	/// stage colors back to white while keeping each material's alpha, and clears both flags. Show
	/// time ends whenever BubbleManager exists, whether or not bubble mode was chosen.
	/// </summary>
	public virtual void OffSpotlightImmediate()
	{
		if(m_turnOn == false)
		{
			return;
		}

		if(m_fadeOutCoroutine != null)
		{
			StopCoroutine(m_fadeOutCoroutine);
		}

		if(m_GameMode == GAMEMODE.TITLE_BUBBLE)
		{
			UIManager.Inst.UIObj(UITYPE.TITLEMATCH_WINDOW).GetComponent<UIPanel>().alpha = 1.0f;
		}

		if(BubbleManager.Inst != null)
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

		for (int i = 0; i < m_animators.Length; i++)
		{
			if (m_animators[i] != null)
			{
				m_animators[i].gameObject.SetActive(false);
			}
		}

		if(m_stageObject != null)
		{
			int len1 = m_InfluenceMeshArray.Length;
			int len2 = m_InfluenceSkinnedMeshArray.Length;
			
			Color _color = new Color(1f, 1f, 1f, 1f);
			
			for(int i = 0; i < len1; i++)
			{
				if(m_InfluenceMeshArray[i].material.HasProperty("_Color"))
				{
					_color.a = m_InfluenceMeshArray[i].material.color.a;
					m_InfluenceMeshArray[i].material.color = _color;
				}
			}
			
			for(int i = 0; i < len2; i++)
			{
				if(m_InfluenceSkinnedMeshArray[i].material.HasProperty("_Color"))
				{
					_color.a = m_InfluenceSkinnedMeshArray[i].material.color.a;
					m_InfluenceSkinnedMeshArray[i].material.color = _color;
				}
			}
		}

		if(m_inactiveAnimator == true && m_backgroundAnimator)
		{
			m_backgroundAnimator.enabled = true;
		}

		m_turnOn = false;
		m_onSpotlight = false;
	}

	/// <summary>
	/// Same reset as OffSpotlightImmediate, but without the m_turnOn check and without UI or bubble
	/// changes. It also stops a running brighten fade, so m_onSpotlight is cleared here and not by
	/// the coroutine.
	/// </summary>
	public virtual void OffSpotlightImmediate_WhileShowTime()
	{
		if(m_fadeOutCoroutine != null)
		{
			StopCoroutine(m_fadeOutCoroutine);
		}
		if(m_fadeInCoroutine != null)
		{
			StopCoroutine(m_fadeInCoroutine);
		}

		for (int i = 0; i < m_particles.Length; i++)
		{
			m_particles[i].Stop();
		}
		for (int i = 0; i < m_subParticles.Length; i++)
		{
			m_subParticles[i].Stop();
		}

		for (int i = 0; i < m_animators.Length; i++)
		{
			if (m_animators[i] != null)
			{
				m_animators[i].gameObject.SetActive(false);
			}
		}

		if(m_stageObject != null)
		{
			int len1 = m_InfluenceMeshArray.Length;
			int len2 = m_InfluenceSkinnedMeshArray.Length;
			
			Color _color = new Color(1f, 1f, 1f, 1f);
			
			for(int i = 0; i < len1; i++)
			{
				if(m_InfluenceMeshArray[i].material.HasProperty("_Color"))
				{
					_color.a = m_InfluenceMeshArray[i].material.color.a;
					m_InfluenceMeshArray[i].material.color = _color;
				}
			}
			
			for(int i = 0; i < len2; i++)
			{
				if(m_InfluenceSkinnedMeshArray[i].material.HasProperty("_Color"))
				{
					_color.a = m_InfluenceSkinnedMeshArray[i].material.color.a;
					m_InfluenceSkinnedMeshArray[i].material.color = _color;
				}
			}
		}

		if(m_inactiveAnimator == true && m_backgroundAnimator)
		{
			m_backgroundAnimator.enabled = true;
		}

		m_turnOn = false;
		m_onSpotlight = false;
	}

	/// <summary>
	/// Lowers the RGB of every stage material that has _Color by CHANGE_VALUE every 0.05 s while
	/// keeping each alpha, from 1 down to about MIN_VALUE. The stage is checked again on each step,
	/// so the loop ends if it has been destroyed.
	/// </summary>
	protected IEnumerator iFadeOutIllumination()
	{
		if(m_stageObject != null)
		{
			int len1 = m_InfluenceMeshArray.Length;
			int len2 = m_InfluenceSkinnedMeshArray.Length;

			float value = 1f;
			while(value > MIN_VALUE)
			{
				if(m_stageObject != null)
				{					
					value -= CHANGE_VALUE;
					
					Color color = new Color(value, value, value, 1f);

					for(int i = 0; i < len1; i++)
					{
						if(m_InfluenceMeshArray[i].material.HasProperty("_Color"))
						{
							color.a = m_InfluenceMeshArray[i].material.color.a;
							m_InfluenceMeshArray[i].material.color = color;
						}
					}

					for(int i = 0; i < len2; i++)
					{
						if(m_InfluenceSkinnedMeshArray[i].material.HasProperty("_Color"))
						{
							color.a = m_InfluenceSkinnedMeshArray[i].material.color.a;
							m_InfluenceSkinnedMeshArray[i].material.color = color;
						}
					}
					
					yield return Yielders.GetSecond(0.05f);
				}
				else
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Raises the stage color from MIN_VALUE back toward MAX_VALUE in the same steps. Afterwards it
	/// restarts the background animator, turns the foothold back on and clears m_onSpotlight, which
	/// lets LateUpdate go back to foothold placement.
	/// </summary>
	protected IEnumerator iFadeInIllumination()
	{
		if(m_stageObject != null)
		{
			int len1 = m_InfluenceMeshArray.Length;
			int len2 = m_InfluenceSkinnedMeshArray.Length;
	
			float value = MIN_VALUE;
			while(value < MAX_VALUE)
			{
				if(m_stageObject != null)
				{
					value += CHANGE_VALUE;
					
					Color color = new Color(value, value, value, 1f);
					
					for(int i = 0; i < len1; i++)
					{
						if(m_InfluenceMeshArray[i].material.HasProperty("_Color"))
						{
							color.a = m_InfluenceMeshArray[i].material.color.a;
							m_InfluenceMeshArray[i].material.color = color;
						}
					}
					
					for(int i = 0; i < len2; i++)
					{
						if(m_InfluenceSkinnedMeshArray[i].material.HasProperty("_Color"))
						{
							color.a = m_InfluenceSkinnedMeshArray[i].material.color.a;
							m_InfluenceSkinnedMeshArray[i].material.color = color;
						}
					}
					yield return Yielders.GetSecond(0.05f);
				}
				else
				{
					break;
				}
			}
		}
		if(m_inactiveAnimator == true && m_backgroundAnimator)
		{
			m_backgroundAnimator.enabled = true;
			m_backgroundAnimator.Play(0);
		}

		m_ingameCharManager.FootHoldActive(true);

		m_onSpotlight = false;
	}

	/// <summary>
	/// Does nothing here; subclasses can override it to take several spotlight slots.
	/// </summary>
	public virtual void SetSpotlightUserSlot( int[] _slotNumber )
	{
	}

	/// <summary>
	/// Does nothing here; subclasses can override it.
	/// </summary>
	public virtual void OffSpotlight( bool _movePosY )
	{
	}
}
