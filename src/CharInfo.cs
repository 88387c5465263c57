/*
 * Holds one character's equipment state (figure, parts, set, accessories, titles, name data) and
 * turns each change into calls on a CharRnd renderer that Awake adds to the same GameObject. The
 * SetEquip overloads compare incoming equipment with the current state. When the body, set, ride
 * or rare state changes, they move the object to the HIDEMASK layer. They then apply values
 * through property setters, which route to SetParts, SetItem and AddAcc, and start
 * WaitForBodyLoading. That coroutine waits for the renderer, binds the body and ride to CharAni,
 * picks an animation controller and speed, and may play a rare animation. SetLayer later restores
 * the cached layer and name tag. The flag m_nowChangingAnimation is true from SetEquip until the
 * coroutine ends, and NowLoading reports it. EventHub events refresh names, titles and downloaded
 * assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharInfo : MonoBehaviour
{
	public bool m_isDualRideMaster = false;
	public bool m_isDualRideSlave = false;
	/// <summary>
	/// This class only ever clears this name: a plain ride being added or a dual ride being removed
	/// resets it to empty.
	/// </summary>
	public string m_DualRideName = string.Empty;
	/// <summary>
	/// Awake never sets this. Several methods fetch it lazily with GetComponent, so it stays null
	/// until one of them runs on an object that carries CharAni.
	/// </summary>
	private CharAni m_CharAni = null;

	/// <summary>
	/// Decides whether SetLayer, PlayCoupleAnimation, the name-change handlers and the UserInfo
	/// SetEquip draw the name tag or remove it.
	/// </summary>
	public bool NameTag = false;
	public bool Delivery = false;
	private bool m_Player = false;
	private string m_NickName = string.Empty;
	private int m_Level = 1;
	private int m_IQ = 1;

	/// <summary>
	/// Title slots 1 to 3. SetTitleID builds m_TitleString from slot 3 downward, and AddTitle fills
	/// the next free slot.
	/// </summary>
	private int m_TitleID1 = 0;
	private int m_TitleID2 = 0;
	private int m_TitleID3 = 0;
	public VIP_Grade VipGrade;
	public bool m_isWaitingroomChar = false;

	private string m_TitleString = string.Empty;
	/// <summary>
	/// Behaves as a set: entries are added only when absent and removed when the matching couple
	/// event accessory is taken off.
	/// </summary>
	private List<EVENT_TYPE_ACC> m_EventAccType = new List<EVENT_TYPE_ACC>();

	/// <summary>
	/// Speed rates keyed by part or accessory type. WaitForBodyLoading reads them to choose the
	/// movement speed that matches the current AnimationOrder. A missing entry means a speed of 1.
	/// </summary>
	private Dictionary<PARTS_TYPE, float> m_fPartsSpeed = new Dictionary<PARTS_TYPE, float>();
	private Dictionary<ACCESSORY_TYPE, float> m_fAccSpeed = new Dictionary<ACCESSORY_TYPE, float>();
	/// <summary>
	/// Speed of the worn set item. It is reset to 1 whenever SetItem removes a set.
	/// </summary>
	private float m_fSetSpeed = 1;

	/// <summary>
	/// Type of the worn set. CheckRenderingEnable reads it to decide which parts the set covers.
	/// </summary>
	private SET_TYPE m_SetType = SET_TYPE.NONE;
	FIGURE m_Figure = FIGURE.NONE;
	/// <summary>
	/// The Figure setter derives this from the figure value's parity, so a direct assignment is
	/// overwritten on the next figure change.
	/// </summary>
	GENDER m_Gender = GENDER.NONE;	// Get/Set 주의
	/// <summary>
	/// For these part and set IDs, -1 means nothing is worn. While m_Set is -1,
	/// CheckRenderingEnable lets every part render.
	/// </summary>
	private int m_Face = -1;
	private int m_Hair = -1;
	private int m_Pants = -1;
	private int m_Shoes = -1;
	private int m_Tunic = -1;
	private int m_Set = -1;

	/// <summary>
	/// Keyed by accessory type, so at most one accessory per type is worn. AddAcc also keeps RIDING
	/// and DUALRIDING from being present together.
	/// </summary>
	private Dictionary<ACCESSORY_TYPE, AccessoryInfo> m_Acc = new Dictionary<ACCESSORY_TYPE, AccessoryInfo>();

	public bool IsEventAcc(EVENT_TYPE_ACC _type)
	{
		return m_EventAccType.Contains(_type);
	}

	public string TitleString
	{
		get	{ return m_TitleString; }
	}

	private CharRnd m_RndScript = null;
	public CharRnd GetCharRnd
	{
		get	{ return m_RndScript; }
	}

	/// <summary>
	/// False whenever CharAni has not been found yet. Otherwise true from the moment a rare
	/// animation is being readied until it stops playing.
	/// </summary>
	public bool IsRareAni
	{
		get
		{
			if (m_CharAni != null)
			{
				if (m_CharAni.isReadyRareAni || m_CharAni.isPlayRareAni)
				{
					return true;
				}
			}

			return false;
		}
	}

	public bool IsKid
	{
		get
		{
			if (m_Figure == FIGURE.F3 || m_Figure == FIGURE.M3) { return true; }

			return false;
		}
	}

	/// <summary>
	/// Rare accessories collected during SetEquip. WaitForBodyLoading checks them after the
	/// animation controller switch to decide which rare animation runs.
	/// </summary>
	[HideInInspector]
	private AccessoryInfo	m_Rare1 = null;
	[HideInInspector]
	private AccessoryInfo	m_Rare2 = null;
	[HideInInspector]
	private bool			m_changedFigure = false;

	/// <summary>
	/// Returns the live dictionary itself. A caller that edits it bypasses the ride, speed and
	/// renderer bookkeeping done in AddAcc and RemoveAcc.
	/// </summary>
	public Dictionary<ACCESSORY_TYPE, AccessoryInfo>	GetAcc()
	{
		return m_Acc;
	}

	/// <summary>
	/// Switches the character into couple mode for the next WaitForBodyLoading run: a changed body
	/// is bound through SetCoupleInfo with this pose and partner figure, and ride and controller
	/// selection are skipped. Nothing in this class turns couple mode off.
	/// </summary>
	public void			SetCoule(bool isSender, int poseID, FIGURE targetFigure)
	{
		m_isCouple = true;
		m_isSender = isSender;
		m_poseID = poseID;
		m_targetFigure = targetFigure;
	}

	/// <summary>
	/// Returns 0 while the renderer or an equipment change is still loading. Otherwise it adds the
	/// figure's default head height to the renderer's measured maximum height.
	/// </summary>
	public float		MaxHeight
	{
		get
		{
			if (m_RndScript == null || m_RndScript.NowLoading || m_nowChangingAnimation)
			{
				return 0f;
			}
			return m_RndScript.m_MaxHeight + CustomFunction.GetDefaultHeadHeight(Figure);
		}
	}

	/// <summary>
	/// Same as MaxHeight, but built from the renderer height that includes a ride.
	/// </summary>
	public float		MaxHeight_Now
	{
		get
		{
			if (m_RndScript == null || m_RndScript.NowLoading || m_nowChangingAnimation)
			{
				return 0f;
			}
			return m_RndScript.m_MaxHeight_ContainRide + CustomFunction.GetDefaultHeadHeight(Figure);
		}
	}

	/// <summary>
	/// World-space Y of the renderer's head transform plus a fixed 0.2 offset. It returns 0 while
	/// anything is loading or before the head transform exists.
	/// </summary>
	public float		FaceHeight
	{
		get
		{
			if (m_RndScript == null || m_RndScript.NowLoading || m_nowChangingAnimation ||
				m_RndScript.m_headHeight == null)
			{
				return 0f;
			}
			return m_RndScript.m_headHeight.position.y + 0.2f;
		}
	}

	//전체 신발 사이즈 (EY PARTICLE Y 조정시 이용)
	public float ShoesHeight
	{
		get
		{
            return m_RndScript.ShoesHeight;
		}
	}

	/// <summary>
	/// Covers both renderer loading and an unfinished SetEquip/WaitForBodyLoading cycle. SetLayer
	/// waits on this before it restores the layer.
	/// </summary>
	public bool			NowLoading
	{
		get
		{
			if ((m_RndScript != null && m_RndScript.NowLoading) || m_nowChangingAnimation)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Debug text: the renderer's own loading report followed by the last phase number
	/// WaitForBodyLoading or SetEquip reached.
	/// </summary>
	public string GetLoadingCheck()
	{
		string strRst = string.Empty;

		strRst = m_RndScript.GetLoadingCheck();


		strRst += "\n Changing Animation Phase = " + iChangingAnimationPhase;

		return strRst;
	}

	/// <summary>
	/// Renderer loading only. Unlike NowLoading, it ignores an equipment change that is still
	/// binding animations.
	/// </summary>
	public bool			NowLoading_Rndering
	{
		get
		{
			if (m_RndScript != null && m_RndScript.NowLoading)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// WaitForBodyLoading waits on this instead of NowLoading. NowLoading includes
	/// m_nowChangingAnimation, which stays true until that coroutine finishes, so waiting on it
	/// there would never end.
	/// </summary>
	private bool		ObjectLoading
	{
		get
		{
			if (m_RndScript != null && m_RndScript.NowLoading)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Animation file of the worn DUALRIDING accessory, or empty when none is worn. The dictionary
	/// is keyed by type, so there can be at most one match.
	/// </summary>
	public string Owner_DualRideAni
	{
		get
		{
			foreach(AccessoryInfo a in m_Acc.Values)
			{
				if(a.Type == ACCESSORY_TYPE.DUALRIDING)
				{
					return a.AniFilename;
				}
			}
			return string.Empty;
		}
	}

	#region Network
	private uint	m_UID_ = 0;
	public uint		m_UID
	{
		get{ return m_UID_; }
		// Only ever sets Player to true. Assigning a UID that differs from the local player's
		// leaves an earlier true value in place.
		set
		{
			m_UID_ = value;
			if (PlayerInfo.Inst.m_UID == m_UID_)
			{
				Player = true;
			}
		}
	}

	public GENDER	Gender
	{
		get { return m_Gender; }
		set	{ m_Gender = value; }
	}

	public FIGURE	Figure
	{
		get
		{
			return m_Figure;
		}
		set
		{
			// Setting the same figure leaves m_changedFigure as it is. WaitForBodyLoading clears it
			// once the body is bound to CharAni.
			if (m_Figure == value)
			{
				return;
			}

			m_Figure = value;

			if ((int)m_Figure % 2 == 0) { Gender = GENDER.FEMALE; }
			else { Gender = GENDER.MALE; }

			m_changedFigure = true;
			// The renderer starts building the new body at once, and WaitForBodyLoading later
			// waits for it before binding.
			SetBody(m_Figure);
		}
	}
	#endregion

	public bool Player
	{
		get	{ return m_Player; }
		set { m_Player = value; }
	}

	public string		NickName
	{
		set
		{
			// Stores the name only. Redrawing the tag is left to callers such as ChangeNickName.
			if (m_NickName == value) { return; }

			m_NickName = value;
		}
		get { return m_NickName; }
	}

	public int			Level
	{
		set
		{
			if (m_Level == value) { return; }

			m_Level = value;
		}
		get { return m_Level; }
	}

	public int			IQ
	{
		set
		{
			if (m_IQ == value) { return; }

			m_IQ = value;
		}
		get { return m_IQ; }
	}

	public int			Face
	{
		set
		{
			// The ID is stored even when the worn set covers the face and SetParts draws nothing.
			// SetItem reads the stored ID to restore the face when the set is removed or swapped,
			// and the other part setters below work the same way.
			if (m_Face == value) { return; }

			m_Face = value;
			SetParts(PARTS_TYPE.PART_FACE, m_Face);
		}
		get { return m_Face; }
	}

	public int			Hair
	{
		set
		{
			if (m_Hair == value) { return; }

			m_Hair = value;
			SetParts(PARTS_TYPE.PART_HAIR, m_Hair);
		}
		get { return m_Hair; }
	}

	public int			Pants
	{
		set
		{
			if (m_Pants == value) { return; }

			m_Pants = value;
			SetParts(PARTS_TYPE.PART_PANTS, m_Pants);
		}
		get { return m_Pants; }
	}

	public int			Shoes
	{
		set
		{
			if (m_Shoes == value) { return; }

			m_Shoes = value;
			SetParts(PARTS_TYPE.PART_SHOES, m_Shoes);
		}
		get { return m_Shoes; }
	}

	public int			Tunic
	{
		set
		{
			if (m_Tunic == value) { return; }

			m_Tunic = value;
			SetParts(PARTS_TYPE.PART_TUNIC, m_Tunic);
		}
		get { return m_Tunic; }
	}

	public int			Set
	{
		set
		{
			// SetItem must run before m_Set changes, because it reads m_Set as the previously worn
			// set to choose between removing, swapping and freshly equipping a set.
			if (m_Set == value) { return; }

			SetItem(value);
			m_Set = value;
		}
		get { return m_Set; }
	}

	public AccessoryInfo	Accesory
	{
		// Write-only. It drops accessory types that CustomFunction.isSpecialAccRndering rejects,
		// and in quiz table state it also drops both ride types.
		set
		{
			if(CustomFunction.isSpecialAccRndering(value.Type) == false){ return; }
			if(isQuizTabeState)
			{
				if(value.Type == ACCESSORY_TYPE.RIDING || value.Type == ACCESSORY_TYPE.DUALRIDING){ return; }
			}
			AddAcc(value);
		}
	}

	public float MoveHeight
	{
		get{ return m_RndScript.MoveBIPHeight; }
	}

	public bool IsRide
	{
		get
		{
			// True when either a single or a dual ride accessory is worn.
			if(m_Acc.ContainsKey(ACCESSORY_TYPE.RIDING) || m_Acc.ContainsKey(ACCESSORY_TYPE.DUALRIDING))
			{
				return true;
			}

			return false;
		}
	}

    private void Awake()
	{
		// The renderer and facial animation components are added at runtime here, so every member
		// that uses m_RndScript relies on Awake having run first.
		m_RndScript = gameObject.AddComponent<CharRnd>();
		m_RndScript.Init(this);

        gameObject.AddComponent<FacialAni>();

		EventHub.Inst.OnDownloadAsset += DownloadAsset;
		EventHub.Inst.OnChangeFamName += ChangeFamName;
		EventHub.Inst.OnChangeNickName += ChangeNickName;
		// The title handler is subscribed, and in OnDestroy unsubscribed, only when the current
		// scene is the waiting room.
		if(SceneManager.NowScene == SCENE.WAITINGROOM)
		{
			EventHub.Inst.OnChangeTitle += ChangeTitle;
		}
	}

	private void OnDestroy()
	{
		EventHub.Inst.OnDownloadAsset -= DownloadAsset;
		EventHub.Inst.OnChangeFamName -= ChangeFamName;
		EventHub.Inst.OnChangeNickName -= ChangeNickName;
		if (SceneManager.NowScene == SCENE.WAITINGROOM)
		{
			EventHub.Inst.OnChangeTitle -= ChangeTitle;
		}
	}

	private void DownloadAsset(ABInfo _info)
	{
		// Assets not in the pending list are ignored. When the last pending asset arrives, the
		// stored FigureChar is applied again through CustomFunction.InputCharInfo and NameTag is
		// put back to its earlier value.
		if (m_DownloadingList.Contains(_info))
		{
			m_DownloadingList.Remove(_info);
			if (m_DownloadingList.Count == 0)
			{
				// 다 다운로드 됐어?
				bool legacy = NameTag;
				string layerName = LayerMask.LayerToName(gameObject.layer);
				CustomFunction.InputCharInfo(this, m_FigureChar, false); // 워크아웃일 경우 바인딩 될때 까지 NameTag false가 됨.. 그래서
				// Only objects on the ViewUI layer get their layer restored again after the
				// re-apply.
				if (layerName == "ViewUI")
				{
					m_setLayerCoroutine = StartCoroutine(SetLayer());
				}

				NameTag = legacy;
				DEBUG.Log("다운완료");
			}
		}
	}

	List<ABInfo> m_DownloadingList = new List<ABInfo>();
	private FigureChar m_FigureChar = null;
	/// <summary>
	/// Copies the entries, so later changes to the caller's list have no effect. Each call replaces
	/// the pending set and the FigureChar that DownloadAsset re-applies.
	/// </summary>
	public void SetDownLoadingList(List<ABInfo> _list, FigureChar _figure)
	{
		m_DownloadingList.Clear();
		for (int i = 0; i < _list.Count; i++)
		{
			m_DownloadingList.Add(_list[i]);
		}

		m_FigureChar = _figure;
	}

	public void HideAcc(int _type, bool _isHide)
	{
		m_RndScript.HideAcc(_type, _isHide);
	}

	private void ChangeFamName(uint _uid, string _name)
	{
		// Only reacts when the event names this character's family UID. It then redraws or removes
		// the tag according to NameTag.
		if (FamUID == _uid)
		{
			FamName = _name;

            if (NameTag == true)
            {
                m_RndScript.NameTag(this);
            }
            else
            {
                m_RndScript.RemoveNameTag();
            }
		}
	}

	private void ChangeNickName(uint _uid, string _newName)
	{
		if (m_UID == _uid)
		{
			NickName = _newName;

            if (NameTag == true)
            {
                m_RndScript.NameTag(this);
            }
            else
            {
                m_RndScript.RemoveNameTag();
            }
		}
	}

	/// <summary>
	/// m_preRideInfo holds the ride that was bound when WaitForBodyLoading last finished. When the
	/// two are equal, the coroutine skips waiting for and rebinding the ride body.
	/// </summary>
	private AccessoryInfo m_rideInfo = null;
	private AccessoryInfo m_preRideInfo = null;
	private bool m_isDualRide = false;
	private string m_DualRideAni = string.Empty;
	public AccessoryInfo GetRideInfo()
	{
		return m_rideInfo;
	}

	/// <summary>
	/// True from the start of either SetEquip until WaitForBodyLoading ends. It is also cleared
	/// early when the FigureChar SetEquip finds nothing to rebuild.
	/// </summary>
	private bool m_nowChangingAnimation = false;
	private bool m_isCouple = false;
	private bool m_isSender = false;
	private int m_poseID = 0;
	private FIGURE m_targetFigure = FIGURE.NONE;
	public uint FamUID = 0;
	public int PosIndex = 0;
	public string FamName = string.Empty;
	public int SpeechBalloonID = 1;
	public int BroochID = 0;
	/// <summary>
	/// Phases 0 to 10 are set inside WaitForBodyLoading, and 11 and 12 by the UserInfo SetEquip.
	/// GetLoadingCheck reports the value.
	/// </summary>
	private int iChangingAnimationPhase = 0;	// for debug

	//------------------------- 편의성을 위해 외부에서 플레이어 관련 설정 편의
	public int m_SlotNum	= 0;
	public bool m_isReady	= false;
	public ENTER_TYPE m_EnterType = ENTER_TYPE.NONE;
	public bool m_isMaster	= false;
	public int LadderGrade	= 0;
	public bool isNpc = false;
    
	public bool isQuizTabeState = false;


	//------------------------- 편의성을 위해 외부에서 플레이어 관련 설정 편의

	private int Layer;
	/// <summary>
	/// Animation order that was last applied. The FigureChar SetEquip compares it with the
	/// renderer's current order to decide whether animations must be rebuilt.
	/// </summary>
	private AnimationOrder AniOrder;

	public void SetEquip(FigureChar _CharInfo, bool _isRare, bool isResetCharacter = false)
	{
		// Stops any earlier body-loading coroutine so two runs do not bind animations at the same
		// time.
		if(m_bodyLoadingCoroutine != null)
		{
			StopCoroutine(m_bodyLoadingCoroutine);
		}
		m_nowChangingAnimation = true;

		bool changedMaterial = false;
		bool newRunRndering = false;

		if(Figure == _CharInfo.m_Figure)
		{
			// A reset clears the body, every part, the set and every accessory. Figure then
			// differs from the target, which forces the hide-and-rebuild path below.
			if(isResetCharacter)
			{
				Figure = FIGURE.NONE;

				Face = -1;
				Hair = -1;
				Pants = -1;
				Shoes = -1;
				Tunic = -1;
				RemoveSetItem();
				// Works on a copy because RemoveAcc removes entries from m_Acc, which must not
				// change while it is being enumerated.
				List<AccessoryInfo> accList = new List<AccessoryInfo>(m_Acc.Values);

				for(int c=0; c<accList.Count; ++c)
				{
					RemoveAcc(accList[c]);
				}
				newRunRndering = true;
				m_CharAni.SetFigure(Figure);
			}
		}

		// Example: the same figure and set, with a target ride ID of 3 while GetCurrentRideID
		// returns -1, still hides the character and forces a rebuild.
		if(Figure != _CharInfo.m_Figure || Set != _CharInfo.m_Set || GetCurrentRideID() != _CharInfo.GetRideID() || _isRare)
		{
			int cache = gameObject.layer;
			// Caches the layer only when the object is not already hidden. A second SetEquip
			// during loading therefore keeps the original layer instead of caching HIDEMASK.
			if(LayerMask.NameToLayer("HIDEMASK") != cache) { Layer = cache; }
			CustomFunction.ChangeLayer(gameObject, "HIDEMASK");
			m_RndScript.ChangeLayer("HIDEMASK");
			changedMaterial = true;

			newRunRndering = true;

			// The old SetLayer must not un-hide the object before the new equipment finishes
			// loading. It is restarted just below.
			if(m_setLayerCoroutine != null)
			{
				StopCoroutine(m_setLayerCoroutine);
			}
		}

		if(changedMaterial)
		{
			m_RndScript.SetDelivery(Delivery);
			m_setLayerCoroutine = StartCoroutine(SetLayer());
		}

		if(m_CharAni == null)
		{
			m_CharAni = transform.GetComponent<CharAni>();
		}
		if(m_CharAni != null)
		{
			m_CharAni.ResetRare();
		}

		if(Figure != _CharInfo.m_Figure)
		{
			Figure = _CharInfo.m_Figure;
			// On a figure change the old set is dropped first, so SetItem takes the fresh-equip
			// path instead of restoring the old set's parts. Sets with an ID above 0 are applied
			// before the part setters so that CheckRenderingEnable already knows which parts they
			// cover.
			if(_CharInfo.m_Set > 0)
			{
				RemoveSetItem();
				Set = _CharInfo.m_Set;
			}
		}
		else
		{
			Figure = _CharInfo.m_Figure;
			if(_CharInfo.m_Set > 0)
			{
				Set = _CharInfo.m_Set;
			}
		}
		// Face is assigned later, after the accessories.
		Hair = _CharInfo.m_Hair;
		Pants = _CharInfo.m_Pants;
		Shoes = _CharInfo.m_Shoes;
		Tunic = _CharInfo.m_Tunic;

		List<AccessoryInfo> _remove = new List<AccessoryInfo>();
		// Collects accessories whose type is missing from the target, whose ID differs, or which
		// are rides in quiz table state. RemoveAcc runs afterwards because it edits m_Acc.
		foreach(AccessoryInfo a in m_Acc.Values)
		{
			if(!_CharInfo.m_Acc.ContainsKey(a.Type))
			{
				_remove.Add(a);
				continue;
			}
			else
			{
				if(_CharInfo.m_Acc[a.Type].ID != a.ID)
				{
					_remove.Add(a);
					continue;
				}
			}

			if(isQuizTabeState)
			{
				if(a.Type == ACCESSORY_TYPE.RIDING || a.Type == ACCESSORY_TYPE.DUALRIDING)
				{
					_remove.Add(a); continue;
				}
			}
		}

		for(int a=0; a<_remove.Count; ++a)
		{
			RemoveAcc(_remove[a]);
		}

		// Cleared before the scan below so that values from the previous outfit cannot survive.
		// AddAcc returns early for an accessory that is already worn, so the loop sets these
		// itself.
		m_Rare1 = null;
		m_Rare2 = null;
		SpeechBalloonID = 1;
		BroochID = 0;

		foreach(AccessoryInfo a in _CharInfo.m_Acc.Values)
		{
			Accesory = a;

			if(a.Type == ACCESSORY_TYPE.RARE_1) { m_Rare1 = a; }
			else if(a.Type == ACCESSORY_TYPE.RARE_2) { m_Rare2 = a; }
			else if(a.Type == ACCESSORY_TYPE.BROOCH)
			{
				BroochID = a.ID;
			}
			else if(a.Type == ACCESSORY_TYPE.BALLOON)
			{
				SpeechBalloonID = TableManager.Inst.GetBalloonInfo_AccID(a.ID).ID;
			}
			else if(a.Type == ACCESSORY_TYPE.EVENT)
			{
				// Couple event accessories map to the BIG or SMALL flag read by IsEventAcc. An ID
				// already flagged is not added twice.
				switch(a.ID)
				{
				case (int)ITEM_LIST_COUPLE.BIG_COUPLE_FEMALE:
				case (int)ITEM_LIST_COUPLE.BIG_COUPLE_MALE:
					{
						if(m_EventAccType.Contains(EVENT_TYPE_ACC.BIG) == false)
						{
							m_EventAccType.Add(EVENT_TYPE_ACC.BIG);
						}
					}
					break;
				case (int)ITEM_LIST_COUPLE.SMALL_COUPLE_FEMALE:
				case (int)ITEM_LIST_COUPLE.SMALL_COUPLE_MALE:
					{
						if(m_EventAccType.Contains(EVENT_TYPE_ACC.SMALL) == false)
						{
							m_EventAccType.Add(EVENT_TYPE_ACC.SMALL);
						}
					}
					break;
				}
			}

		}

		Face = _CharInfo.m_Face;
		// A set ID below 1 means no set. It is applied last, so SetItem's removal path restores
		// parts from the IDs just assigned above.
		if(_CharInfo.m_Set < 1)
		{
			Set = _CharInfo.m_Set;
		}

		m_RndScript.SpeechBalloon();

		// When nothing forced a rebuild, the animations are still rebuilt if the renderer's
		// animation order changed. For example, a new hand accessory can move the order from
		// Part_Pants to Acc_Hand.
		if(!newRunRndering)
		{
			AnimationOrder _aniOrder = AnimationOrder.None;
			m_RndScript.GetAniList(out _aniOrder);
			if(AniOrder != _aniOrder)
			{
				newRunRndering = true;
			}
		}

		// Quiz table state always rebuilds so that rides and custom animation lists are stripped.
		if(newRunRndering || isQuizTabeState)
		{
			m_bodyLoadingCoroutine = StartCoroutine(WaitForBodyLoading(_isRare));
		}
		else
		{
			m_nowChangingAnimation = false;
		}
	}

	public void SetEquip(UserInfo _userInfo, bool _isRare = false)
	{
		// Same flow as the FigureChar overload. Here only a figure change or a rare request hides
		// the character, and accessories arrive as an ID list resolved through ItemManager. This
		// overload always starts WaitForBodyLoading.
		if(m_bodyLoadingCoroutine != null)
		{
			StopCoroutine(m_bodyLoadingCoroutine);
		}

		m_nowChangingAnimation = true;

		bool changedMaterial = false;
		if(Figure != _userInfo.Figure || _isRare)
		{
			if(m_setLayerCoroutine != null)
			{
				StopCoroutine(m_setLayerCoroutine);
			}

			int cache = gameObject.layer;
			if(LayerMask.NameToLayer("HIDEMASK") != cache) { Layer = cache; }
			CustomFunction.ChangeLayer(gameObject, "HIDEMASK");
			m_RndScript.ChangeLayer("HIDEMASK");
			changedMaterial = true;
		}

		if(changedMaterial)
		{
			m_RndScript.SetDelivery(Delivery);
			m_setLayerCoroutine = StartCoroutine(SetLayer());
		}
		else
		{
            // No hide is needed, so delivery and name tag are refreshed at once instead of after
            // SetLayer.
            m_RndScript.Delivery(Delivery);

            if (NameTag == true)
            {
                m_RndScript.NameTag(this);
            }
            else
            {
                m_RndScript.RemoveNameTag();
            }
        }

        Figure = _userInfo.Figure;
		if(_userInfo.Set > 0)
		{
			Set = _userInfo.Set;
		}
		Hair = _userInfo.Hair;
		Pants = _userInfo.Pants;
		Shoes = _userInfo.Shoes;
		Tunic = _userInfo.Tunic;

		List<AccessoryInfo> _remove = new List<AccessoryInfo>();
		iChangingAnimationPhase = 11;
		foreach(AccessoryInfo a in m_Acc.Values)
		{
			// Accessories are matched by ID alone, so a worn accessory whose ID is still in the
			// list is kept.
			if(!_userInfo.m_Acc.Contains(a.ID))
			{
				_remove.Add(a);
				continue;
			}
		}

		for(int a=0; a<_remove.Count; ++a)
		{
			RemoveAcc(_remove[a]);
		}

		m_Rare1 = null;
		m_Rare2 = null;
		SpeechBalloonID = 1;
		BroochID = 0;

		for(int i=0; i<_userInfo.m_Acc.Count; ++i)
		{
			AccessoryInfo _info = ItemManager.Item.GetAccItem(_userInfo.m_Acc[i]);
			// IDs that ItemManager cannot resolve are skipped.
			if(_info == null) { continue; }
			Accesory = _info;
			if(_info.Type == ACCESSORY_TYPE.RARE_1) { m_Rare1 = _info; }
			else if(_info.Type == ACCESSORY_TYPE.RARE_2) { m_Rare2 = _info; }
		}

		Face = _userInfo.Face;
		if(_userInfo.Set < 1)
		{
			Set = _userInfo.Set;
		}

		// A non-zero event balloon ID overrides the balloon picked from accessories.
		if(_userInfo.EventBalloonID != 0) { SpeechBalloonID = _userInfo.EventBalloonID; }

		m_bodyLoadingCoroutine = StartCoroutine(WaitForBodyLoading(_isRare));
		iChangingAnimationPhase = 12;
	}

	private Coroutine m_bodyLoadingCoroutine = null;
	private Coroutine m_setLayerCoroutine = null;

	IEnumerator WaitForBodyLoading (bool _isRare)
	{
		iChangingAnimationPhase = 0;	// for debug
		// Clears any rare animation state before the body and controller are rebound.
		if(m_CharAni != null)
		{
			m_CharAni.ResetRare();
		}

		CharCtrl charCtrl = transform.GetComponent<CharCtrl>();

		if(m_CharAni == null)
		{
			m_CharAni = transform.GetComponent<CharAni>();
		}

		// Without CharAni, the coroutine clears the changing flag and ends, so nothing is bound.
		if(m_CharAni == null)
		{
			m_nowChangingAnimation = false;
			yield break;
		}

		iChangingAnimationPhase = 1;	// for debug
		while (ObjectLoading)
		{
			yield return Yielders.EndOfFrame;
		}

		iChangingAnimationPhase = 2;	// for debug
		while(m_RndScript.GetBody() == null)
		{
			yield return Yielders.EndOfFrame;
		}

		// The body is bound to CharAni only after a figure change, because a setter call with the
		// same figure does not raise m_changedFigure.
		if (m_changedFigure)
		{
			if(m_isCouple)
			{
				m_CharAni.SetCoupleInfo(Figure, m_targetFigure, m_isSender, m_poseID, m_RndScript);
			}
			else
			{
				m_CharAni.SetBody(m_RndScript.GetBody(), Figure);
			}
			m_changedFigure = false;
		}

		// Quiz table state binds no ride and passes no animation list, and it records
		// AnimationOrder.None as the applied order.
		if(isQuizTabeState == true)
		{
			AniOrder = AnimationOrder.None;
			m_CharAni.SetRideObject(null);
			m_CharAni.ReLoadAnimation();
			m_CharAni.SetAnimationController(AniOrder, null, m_RndScript);
		}
		else if(m_isCouple)
		{
			// In couple mode the layer is not restored automatically. PlayCoupleAnimation restores
			// it instead.
			if(m_setLayerCoroutine != null)
			{
				StopCoroutine(m_setLayerCoroutine);
			}

			m_CharAni.SetRideObject(null);
			charCtrl.SetSpeedRate(1f, false);
		}
		else if(m_isDualRide)
		{
			m_CharAni.SetAnimationDualRide(m_DualRideAni, DualRideAniType.SOLO, m_RndScript);

			// The ride body is waited for and bound only when the ride differs from the one bound
			// last time. The speed then comes from the ride's rate.
			if(m_preRideInfo != m_rideInfo)
			{
				iChangingAnimationPhase = 3;	// for debug
				// 랜더링 될때까지 대기
				while(m_RndScript.GetRideBody() == null)
				{
					yield return Yielders.EndOfFrame;
				}
				m_CharAni.SetRideObject(m_RndScript.GetRideBody());
				charCtrl.SetSpeedRate(m_rideInfo.SpeedRate, true);
			}

			AniOrder = AnimationOrder.Acc_Ride;
		}
		else
		{
			AnimationOrder _aniOrder = AnimationOrder.None;
			Dictionary<string, string> aniList = m_RndScript.GetAniList(out _aniOrder);

			if(SceneManager.IsIngameQuiz)
			{
				// In the in-game quiz the renderer's custom animation list is discarded, while its
				// order is still applied.
				aniList = null;
			}

			if(_aniOrder == AnimationOrder.Acc_Ride)
			{
				if(m_preRideInfo != m_rideInfo)
				{
					iChangingAnimationPhase = 4;	// for debug
					// 랜더링 될때까지 대기
					while(m_RndScript.GetRideBody() == null)
					{
						yield return Yielders.EndOfFrame;
					}
					m_CharAni.SetRideObject(m_RndScript.GetRideBody());
					charCtrl.SetSpeedRate(m_rideInfo.SpeedRate, true);
				}
			}
			else
			{
				m_CharAni.SetRideObject(null);
				// Picks the speed rate of whichever item drives the animation order, and falls
				// back to 1 when that item has no entry. Example: Acc_Hand with an ARM_HAND rate
				// of 1.2 gives 1.2, while Part_Pants with no pants entry gives 1.
				float _speed = 1;
				switch(_aniOrder)
				{
				case AnimationOrder.Part_Pants:
					{
						if(m_fPartsSpeed.ContainsKey(PARTS_TYPE.PART_PANTS))
						{
							_speed = m_fPartsSpeed[PARTS_TYPE.PART_PANTS];
						}
					}
					break;
				case AnimationOrder.Part_Tunic:
					{
						if(m_fPartsSpeed.ContainsKey(PARTS_TYPE.PART_TUNIC))
						{
							_speed = m_fPartsSpeed[PARTS_TYPE.PART_TUNIC];
						}
					}
					break;
				case AnimationOrder.Part_Hair:
					{
						if(m_fPartsSpeed.ContainsKey(PARTS_TYPE.PART_HAIR))
						{
							_speed = m_fPartsSpeed[PARTS_TYPE.PART_HAIR];
						}
					}
					break;
				case AnimationOrder.Part_Shoes:
					{
						if(m_fPartsSpeed.ContainsKey(PARTS_TYPE.PART_SHOES))
						{
							_speed = m_fPartsSpeed[PARTS_TYPE.PART_SHOES];
						}
					}
					break;
				case AnimationOrder.Set:
					{
						_speed = m_fSetSpeed;
					}
					break;
				case AnimationOrder.Acc_Hand:
					{
						if(m_fAccSpeed.ContainsKey(ACCESSORY_TYPE.ARM_HAND))
						{
							_speed = m_fAccSpeed[ACCESSORY_TYPE.ARM_HAND];
						}
					}
					break;
				case AnimationOrder.Acc_Knee:
					{
						if(m_fAccSpeed.ContainsKey(ACCESSORY_TYPE.LEG_KNEE))
						{
							_speed = m_fAccSpeed[ACCESSORY_TYPE.LEG_KNEE];
						}
					}
					break;
				case AnimationOrder.Acc_Leg:
					{
						if(m_fAccSpeed.ContainsKey(ACCESSORY_TYPE.LEG_LEG))
						{
							_speed = m_fAccSpeed[ACCESSORY_TYPE.LEG_LEG];
						}
					}
					break;
				case AnimationOrder.Acc_Head:
					{
						if(m_fAccSpeed.ContainsKey(ACCESSORY_TYPE.HEAD_HEAD))
						{
							_speed = m_fAccSpeed[ACCESSORY_TYPE.HEAD_HEAD];
						}
					}
					break;
				case AnimationOrder.Acc_Back:
					{
						if(m_fAccSpeed.ContainsKey(ACCESSORY_TYPE.BACK_BACK))
						{
							_speed = m_fAccSpeed[ACCESSORY_TYPE.BACK_BACK];
						}
					}
					break;
				case AnimationOrder.Acc_Wing:
					{
						if(m_fAccSpeed.ContainsKey(ACCESSORY_TYPE.BACK_WING))
						{
							_speed = m_fAccSpeed[ACCESSORY_TYPE.BACK_WING];
						}
					}
					break;
				case AnimationOrder.Acc_Waist:
					{
						if(m_fAccSpeed.ContainsKey(ACCESSORY_TYPE.WAIST_WAIST))
						{
							_speed = m_fAccSpeed[ACCESSORY_TYPE.WAIST_WAIST];
						}
					}
					break;
				}

				charCtrl.SetSpeedRate(_speed, false);
			}

			m_CharAni.SetAnimationController(_aniOrder, aniList, m_RndScript);
			AniOrder = _aniOrder;
		}
		iChangingAnimationPhase = 5;	// for debug
		// Waits until CharAni finishes switching controllers before any rare or normal animation
		// is started.
		while (m_CharAni.NowChagingAnimation)
		{
			yield return Yielders.EndOfFrame;
		}

		if(_isRare)
		{
			if (SceneManager.NowScene == SCENE.WAITINGROOM)
			{
				// In the waiting room, a rare animation plays only once scene loading is complete,
				// or for the local player when the previous scene was not in-game. Otherwise the
				// normal animation is set.
				if (Waitingroom_State.Inst.m_isSceneLoadingComplete ||
					(!SceneManager.IsPreScene_Ingame && PlayerInfo.Inst.m_UID == m_UID))
				{
					if (m_Rare1 != null && m_Rare2 != null)
					{
						charCtrl.SetStop();

						// Both rare animations play only when rare 1 is linked to rare 2's ID.
						// Otherwise only rare 2 plays, and rare 1 alone never triggers a rare
						// animation.
						if (m_Rare1.LinkedItem == m_Rare2.ID)
						{
							RunRareAni(m_Rare1.AniFilename, m_Rare2.AniFilename);
						}
						else
						{
							RunRareAni(string.Empty, m_Rare2.AniFilename);
						}
						iChangingAnimationPhase = 6;	// for debug
						// Waits for the rare animation to be ready, then waits one more frame
						// before playing it.
						while (m_CharAni.isReadyRareAni)
						{
							yield return Yielders.EndOfFrame;
						}
						yield return Yielders.EndOfFrame;
						m_CharAni.PlayAni(AniState.Rare, true, true);
					}
					else if (m_Rare2 != null)
					{
						charCtrl.SetStop();
						RunRareAni(string.Empty, m_Rare2.AniFilename);
						iChangingAnimationPhase = 7;	// for debug

						while (m_CharAni.isReadyRareAni)
						{
							yield return Yielders.EndOfFrame;
						}

						yield return Yielders.EndOfFrame;
						m_CharAni.PlayAni(AniState.Rare, true, true);
					}
					else if (!m_isCouple && !m_isDualRide)
					{
						m_CharAni.SetAnimation(false);
					}
				}
				else if (!m_isCouple && !m_isDualRide)
				{
					m_CharAni.SetAnimation(false);
				}
			}
			else
			{
				// Outside the waiting room, the same rare selection runs without the loading and
				// local-player check.
				if (m_Rare1 != null && m_Rare2 != null)
				{
					charCtrl.SetStop();

					if (m_Rare1.LinkedItem == m_Rare2.ID)
					{
						RunRareAni(m_Rare1.AniFilename, m_Rare2.AniFilename);
					}
					else
					{
						RunRareAni(string.Empty, m_Rare2.AniFilename);
					}
					iChangingAnimationPhase = 8;	// for debug
					while (m_CharAni.isReadyRareAni)
					{
						yield return Yielders.EndOfFrame;
					}
					yield return Yielders.EndOfFrame;
					m_CharAni.PlayAni(AniState.Rare, true, true);
				}
				else if (m_Rare2 != null)
				{
					charCtrl.SetStop();
					RunRareAni(string.Empty, m_Rare2.AniFilename);
					iChangingAnimationPhase = 9;	// for debug

					while (m_CharAni.isReadyRareAni)
					{
						yield return Yielders.EndOfFrame;
					}

					yield return Yielders.EndOfFrame;
					m_CharAni.PlayAni(AniState.Rare, true, true);
				}
				else if (!m_isCouple && !m_isDualRide)
				{
					m_CharAni.SetAnimation(false);
				}
			}
		}
		else if(!m_isCouple && !m_isDualRide)
		{
			m_CharAni.SetAnimation(isQuizTabeState);
		}

		// Records the ride that is now bound, so the next run can skip rebinding it, and marks the
		// change as finished.
		m_preRideInfo = m_rideInfo;
		m_nowChangingAnimation = false;
		iChangingAnimationPhase = 10;	// for debug
	}

	private void RunRareAni(string _rare1, string _rare2)
	{
		CharCtrl _charCtrl = transform.GetComponent<CharCtrl>();
		if(_charCtrl != null)
		{
			// Turns the character to face Vector3.back before the rare animation is readied.
			_charCtrl.SetDir(Vector3.back);
		}
		m_CharAni.Ready_RareAni(_rare1, _rare2);
	}

	public bool IsFailAnimationLoading()
	{
		if(m_CharAni == null)
		{
			m_CharAni = transform.GetComponent<CharAni>();
		}
		return m_CharAni.FailAnimationLoading;
	}

	public void PlayCoupleAnimation()
	{
		if(m_CharAni == null)
		{
			m_CharAni = transform.GetComponent<CharAni>();
		}

		// Plays the couple pose and then does the layer, delivery and name tag restore that the
		// couple branch of WaitForBodyLoading leaves out.
		m_CharAni.PlayAni(AniState.CouplePage, false, true);

		CustomFunction.ChangeLayer(gameObject, Layer);
		m_RndScript.ChangerLayer(Layer);
		m_RndScript.Delivery(Delivery);

        if (NameTag == true)
        {
            m_RndScript.NameTag(this);
        }
        else
        {
            m_RndScript.RemoveNameTag();
        }
	}

	public AccessoryInfo GetPreRideObject()
	{
		return m_preRideInfo;
	}

	public int GetCurrentRideID()
	{
		// Returns -1 when no ride is worn. SetEquip compares this value with the target's ride ID.
		if(m_rideInfo == null)
		{
			return -1;
		}
		return m_rideInfo.ID;
	}

	IEnumerator SetLayer()
	{
		// Waits at least one frame, then until loading is finished, then 0.3 seconds, then until
		// any rare animation has left the ready state, and only then restores the cached layer.
		yield return Yielders.EndOfFrame;
		while (NowLoading)
		{
			yield return Yielders.EndOfFrame;
		}

		// 이펙트 정렬 후 layer 변경
		yield return Yielders.GetSecond(0.3f);

		while (m_CharAni != null && m_CharAni.isReadyRareAni)
		{
			yield return Yielders.EndOfFrame;
		}

		// for Texture Load
		CustomFunction.ChangeLayer(gameObject, Layer);
		m_RndScript.ChangerLayer(Layer);
		m_RndScript.Delivery(Delivery);

        if (NameTag == true)
        {
            m_RndScript.NameTag(this);
        }
        else
        {
            m_RndScript.RemoveNameTag();
        }
	}

	public void ChangeScale(float _scale)
	{
		m_RndScript.ChangeScale(_scale);
		CustomFunction.ChangeParticleScale(this.gameObject, _scale);
	}

	void SetBody(FIGURE _figure)
	{
		m_RndScript.SetBody(_figure);
	}

	void SetParts(PARTS_TYPE _type, int _id)
	{
        // The setter has already stored the ID. When the worn set covers this part, drawing is
        // skipped so the set's mesh stays visible.
        if (CheckRenderingEnable(_type))
        {
            ChangeParts(_type, _id);
        }
	}

	/// <summary>
	/// Sets m_Set directly, which bypasses the Set setter and SetItem. m_SetType is left as it is,
	/// but CheckRenderingEnable ignores it while m_Set is -1.
	/// </summary>
	private void RemoveSetItem()	//value == -1, Constructure
	{
		//Remove Body; 애니메이션 오류 제거
		m_RndScript.RemoveSet();
		m_Set = -1;
	}

	void SetItem(int _id)
	{
		// Removal path. It looks up the set currently worn, redraws each part that set covered
		// from the stored IDs, removes the set mesh and resets the set type and speed. An unknown
		// current set only logs and returns.
		if(_id < 1)
		{
			SetInfo _setInfo = ItemManager.Item.GetSetItem(m_Set);
			if(_setInfo == null)
			{
				DEBUG.Log(string.Format("캐릭터명 : {1}\n착용중인 세트 아이템 오류 : 아이템 없음(ID - {0})", _id, NickName));
				return;
			}

			switch (_setInfo.Type)
			{
			case SET_TYPE.ALL:			// 얼굴, 의상, 머리, 신발 모두 착용
				{
					ChangeParts(PARTS_TYPE.PART_FACE, m_Face);
					ChangeParts(PARTS_TYPE.PART_HAIR, m_Hair);
					ChangeParts(PARTS_TYPE.PART_TUNIC, m_Tunic);
					ChangeParts(PARTS_TYPE.PART_PANTS, m_Pants);
					ChangeParts(PARTS_TYPE.PART_SHOES, m_Shoes);
				}
				break;
			case SET_TYPE.NONE_FACE:// 얼굴 제외 모두 착용
				{
					ChangeParts(PARTS_TYPE.PART_HAIR, m_Hair);
					ChangeParts(PARTS_TYPE.PART_TUNIC, m_Tunic);
					ChangeParts(PARTS_TYPE.PART_PANTS, m_Pants);
					ChangeParts(PARTS_TYPE.PART_SHOES, m_Shoes);
				}
				break;
			case SET_TYPE.HAIR_TOP:	// 머리, 상의
				{
					ChangeParts(PARTS_TYPE.PART_HAIR, m_Hair);
					ChangeParts(PARTS_TYPE.PART_TUNIC, m_Tunic);
				}
				break;
			case SET_TYPE.HAIR_TOP_BOTTOM:	// 머리, 상의, 하의
				{
					ChangeParts(PARTS_TYPE.PART_HAIR, m_Hair);
					ChangeParts(PARTS_TYPE.PART_TUNIC, m_Tunic);
					ChangeParts(PARTS_TYPE.PART_PANTS, m_Pants);
				}
				break;
			case SET_TYPE.TOP_BOTTOM: // 상의, 하의
				{
					ChangeParts(PARTS_TYPE.PART_TUNIC, m_Tunic);
					ChangeParts(PARTS_TYPE.PART_PANTS, m_Pants);
				}
				break;
			case SET_TYPE.TOP_BOTTOM_SHOES: // 상의, 하의, 신발
				{
					ChangeParts(PARTS_TYPE.PART_TUNIC, m_Tunic);
					ChangeParts(PARTS_TYPE.PART_PANTS, m_Pants);
					ChangeParts(PARTS_TYPE.PART_SHOES, m_Shoes);
				}
				break;
			case SET_TYPE.BOTTOM_SHOES:// 하의, 신발
				{
					ChangeParts(PARTS_TYPE.PART_PANTS, m_Pants);
					ChangeParts(PARTS_TYPE.PART_SHOES, m_Shoes);
				}
				break;
			}

			//Remove Body; 애니메이션 오류 제거
			m_RndScript.RemoveSet();

			m_SetType = SET_TYPE.NONE;
			m_fSetSpeed = 1;
		}
		else if(m_Set > 0)
		{//Set해제 후 Set
			// Swap path. The flags all start false, so the first switch only re-clears them and
			// its lookup serves to return early on an unknown old set. The new set's type alone
			// decides which parts get -1.
			bool isFaceWearing = false;
			bool isHairWearing = false;
			bool isTunicWearing = false;
			bool isPantsWearing = false;
			bool isShoesWearing = false;

			SetInfo _inSetInfo = ItemManager.Item.GetSetItem(m_Set);
			if(_inSetInfo == null)
			{
				DEBUG.Log(string.Format("캐릭터명 : {1}\n착용중인 세트 아이템 오류 : 아이템 없음(ID - {0})", _id, NickName));
				return;
			}

			switch (_inSetInfo.Type)
			{
			case SET_TYPE.ALL:			// 얼굴, 의상, 머리, 신발 모두 착용
				{
					isHairWearing = isTunicWearing = isPantsWearing = isShoesWearing = isFaceWearing = false;
				}
				break;
			case SET_TYPE.NONE_FACE:// 얼굴 제외 모두 착용
				{
					isHairWearing = isTunicWearing = isPantsWearing = isShoesWearing = false;
				}
				break;
			case SET_TYPE.HAIR_TOP:	// 머리, 상의
				{
					isHairWearing = isTunicWearing = false;
				}
				break;
			case SET_TYPE.HAIR_TOP_BOTTOM:	// 머리, 상의, 하의
				{
					isHairWearing = isTunicWearing = isPantsWearing = false;
				}
				break;
			case SET_TYPE.TOP_BOTTOM: // 상의, 하의
				{
					isTunicWearing = isPantsWearing = false;
				}
				break;
			case SET_TYPE.TOP_BOTTOM_SHOES: // 상의, 하의, 신발
				{
					isTunicWearing = isPantsWearing = isShoesWearing = false;
				}
				break;
			case SET_TYPE.BOTTOM_SHOES:// 하의, 신발
				{
					isPantsWearing = isShoesWearing = false;
				}
				break;
			}


			SetInfo _setInfo = ItemManager.Item.GetSetItem(_id);
			if(_setInfo == null)
			{
				DEBUG.Log(string.Format("캐릭터명 : {1}\n착용할 세트 아이템 오류 : 아이템 없음(ID - {0})", _id, NickName));
				return;
			}

			switch (_setInfo.Type)
			{
			case SET_TYPE.ALL:			// 얼굴, 의상, 머리, 신발 모두 착용
				{
					isHairWearing = isTunicWearing = isPantsWearing = isShoesWearing = isFaceWearing = true;
				}
				break;
			case SET_TYPE.NONE_FACE:// 얼굴 제외 모두 착용
				{
					isHairWearing = isTunicWearing = isPantsWearing = isShoesWearing = true;
				}
				break;
			case SET_TYPE.HAIR_TOP:	// 머리, 상의
				{
					isHairWearing = isTunicWearing = true;
				}
				break;
			case SET_TYPE.HAIR_TOP_BOTTOM:	// 머리, 상의, 하의
				{
					isHairWearing = isTunicWearing = isPantsWearing = true;
				}
				break;
			case SET_TYPE.TOP_BOTTOM: // 상의, 하의
				{
					isTunicWearing = isPantsWearing = true;
				}
				break;
			case SET_TYPE.TOP_BOTTOM_SHOES: // 상의, 하의, 신발
				{
					isTunicWearing = isPantsWearing = isShoesWearing = true;
				}
				break;
			case SET_TYPE.BOTTOM_SHOES:// 하의, 신발
				{
					isPantsWearing = isShoesWearing = true;
				}
				break;
			}

			// Example: swapping to a HAIR_TOP set clears the hair and tunic, and redraws the face,
			// pants and shoes from m_Face, m_Pants and m_Shoes.
			if(isFaceWearing)
			{
				ChangeParts(PARTS_TYPE.PART_FACE, -1);
			}
			else
			{
				ChangeParts(PARTS_TYPE.PART_FACE, m_Face);
			}
			if(isHairWearing)
			{
				ChangeParts(PARTS_TYPE.PART_HAIR, -1);
			}
			else
			{
				ChangeParts(PARTS_TYPE.PART_HAIR, m_Hair);
			}
			if(isTunicWearing)
			{
				ChangeParts(PARTS_TYPE.PART_TUNIC, -1);
			}
			else
			{
				ChangeParts(PARTS_TYPE.PART_TUNIC, m_Tunic);
			}
			if(isPantsWearing)
			{
				ChangeParts(PARTS_TYPE.PART_PANTS, -1);
			}
			else
			{
				ChangeParts(PARTS_TYPE.PART_PANTS, m_Pants);
			}

			if(isShoesWearing)
			{
				ChangeParts(PARTS_TYPE.PART_SHOES, -1);
			}
			else
			{
				ChangeParts(PARTS_TYPE.PART_SHOES, m_Shoes);
			}

			m_SetType = ItemManager.Item.GetSetItem(_id).Type;
			m_RndScript.EquipSet(_id);
			m_fSetSpeed = _setInfo.SpeedRate;
		}
		else
		{
			// Fresh-equip path, taken when m_Set is 0 or -1. The parts the new set covers are
			// cleared before the set mesh is equipped.
			SetInfo _setInfo = ItemManager.Item.GetSetItem(_id);
			if(_setInfo == null)
			{
				DEBUG.Log(string.Format("캐릭터명 : {1}\n착용할 세트 아이템 오류 : 아이템 없음(ID - {0})", _id, NickName));
				return;
			}

			switch (_setInfo.Type)
			{
			case SET_TYPE.ALL:			// 얼굴, 의상, 머리, 신발 모두 착용
				{
					ChangeParts(PARTS_TYPE.PART_FACE, -1);
					ChangeParts(PARTS_TYPE.PART_HAIR, -1);
					ChangeParts(PARTS_TYPE.PART_TUNIC, -1);
					ChangeParts(PARTS_TYPE.PART_PANTS, -1);
					ChangeParts(PARTS_TYPE.PART_SHOES, -1);
				}
				break;
			case SET_TYPE.NONE_FACE:// 얼굴 제외 모두 착용
				{
					ChangeParts(PARTS_TYPE.PART_HAIR, -1);
					ChangeParts(PARTS_TYPE.PART_TUNIC, -1);
					ChangeParts(PARTS_TYPE.PART_PANTS, -1);
					ChangeParts(PARTS_TYPE.PART_SHOES, -1);
				}
				break;
			case SET_TYPE.HAIR_TOP:	// 머리, 상의
				{
					ChangeParts(PARTS_TYPE.PART_HAIR, -1);
					ChangeParts(PARTS_TYPE.PART_TUNIC, -1);
				}
				break;
			case SET_TYPE.HAIR_TOP_BOTTOM:	// 머리, 상의, 하의
				{
					ChangeParts(PARTS_TYPE.PART_HAIR, -1);
					ChangeParts(PARTS_TYPE.PART_TUNIC, -1);
					ChangeParts(PARTS_TYPE.PART_PANTS, -1);
				}
				break;
			case SET_TYPE.TOP_BOTTOM: // 상의, 하의
				{
					ChangeParts(PARTS_TYPE.PART_TUNIC, -1);
					ChangeParts(PARTS_TYPE.PART_PANTS, -1);
				}
				break;
			case SET_TYPE.TOP_BOTTOM_SHOES: // 상의, 하의, 신발
				{
					ChangeParts(PARTS_TYPE.PART_TUNIC, -1);
					ChangeParts(PARTS_TYPE.PART_PANTS, -1);
					ChangeParts(PARTS_TYPE.PART_SHOES, -1);
				}
				break;
			case SET_TYPE.BOTTOM_SHOES:// 하의, 신발
				{
					ChangeParts(PARTS_TYPE.PART_PANTS, -1);
					ChangeParts(PARTS_TYPE.PART_SHOES, -1);
				}
				break;
			}

			m_SetType = ItemManager.Item.GetSetItem(_id).Type;
			m_RndScript.EquipSet(_id);
			m_fSetSpeed = _setInfo.SpeedRate;
		}
	}

	private void AddAcc(AccessoryInfo _info)
	{
		// Re-adding the same ID for a type already present does nothing. A different ID for an
		// existing type only replaces the dictionary entry, so the ride branches below run only
		// for a type not yet worn.
		if(_info == null) { return; }
		if(m_Acc.ContainsKey(_info.Type))
		{
			if(m_Acc[_info.Type].ID == _info.ID) { return; }
			m_Acc[_info.Type] = _info;
		}
		else
		{
			// A single ride and a dual ride replace each other in the dictionary. m_rideInfo and
			// m_isDualRide follow whichever ride was added last.
			if(_info.Type == ACCESSORY_TYPE.RIDING)
			{
				if(m_Acc.ContainsKey(ACCESSORY_TYPE.DUALRIDING))
				{
					m_Acc.Remove(ACCESSORY_TYPE.DUALRIDING);
				}

				m_Acc.Add(ACCESSORY_TYPE.RIDING, _info);
				m_rideInfo = _info;
				m_isDualRide = false;
				if(m_CharAni == null)
				{
					m_CharAni = transform.GetComponent<CharAni>();
				}
				m_DualRideName = string.Empty;
			}
			else if(_info.Type == ACCESSORY_TYPE.DUALRIDING)
			{
				if(m_Acc.ContainsKey(ACCESSORY_TYPE.RIDING))
				{
					m_Acc.Remove(ACCESSORY_TYPE.RIDING);
				}
				m_Acc.Add(ACCESSORY_TYPE.DUALRIDING, _info);
				m_rideInfo = _info;
				m_isDualRide = true;
				m_DualRideAni = _info.AniFilename;
			}
			else
			{
				m_Acc.Add(_info.Type, _info);
			}
		}
		// Balloon and brooch IDs are updated here for newly added accessories.
		if(_info.Type == ACCESSORY_TYPE.BALLOON)
		{
			SpeechBalloonID = TableManager.Inst.GetBalloonInfo_AccID(_info.ID).ID;
		}
		else if(_info.Type == ACCESSORY_TYPE.BROOCH)
		{
			BroochID = _info.ID;
		}
		m_RndScript.AddAcc(_info);

		// Records this accessory's speed so WaitForBodyLoading can use it when this accessory's
		// type drives the animation order.
		if(m_fAccSpeed.ContainsKey(_info.Type))
		{
			m_fAccSpeed[_info.Type] = _info.SpeedRate;
		}
		else
		{
			m_fAccSpeed.Add(_info.Type, _info.SpeedRate);
		}
	}

	/// <summary>
	/// Sets the balloon ID and tells the renderer, without touching any accessory.
	/// </summary>
	public void EventBalloon(int _id)
	{
		SpeechBalloonID = _id;
		m_RndScript.EventBalloon(_id);
	}

	private bool CheckRenderingEnable(PARTS_TYPE _partsType)
	{
		// With no set worn, every part may render. The switch below lists, per part, the set types
		// that hide it. For example, TOP_BOTTOM hides the tunic and pants, and only ALL hides the
		// face.
		if(m_Set == -1) { return true; }

		switch(_partsType)
		{
		case PARTS_TYPE.PART_FACE:
			{
				if(m_SetType == SET_TYPE.ALL) { return false; }
			}
			break;
		case PARTS_TYPE.PART_HAIR:
			{
				if(m_SetType == SET_TYPE.ALL ||
					m_SetType == SET_TYPE.NONE_FACE ||
					m_SetType == SET_TYPE.HAIR_TOP ||
					m_SetType == SET_TYPE.HAIR_TOP_BOTTOM) { return false; }
			}
			break;
		case PARTS_TYPE.PART_TUNIC:
			{
				if(m_SetType == SET_TYPE.ALL ||
					m_SetType == SET_TYPE.NONE_FACE ||
					m_SetType == SET_TYPE.HAIR_TOP ||
					m_SetType == SET_TYPE.HAIR_TOP_BOTTOM ||
					m_SetType == SET_TYPE.TOP_BOTTOM ||
					m_SetType == SET_TYPE.TOP_BOTTOM_SHOES) { return false; }
			}
			break;
		case PARTS_TYPE.PART_PANTS:
			{
				if(m_SetType == SET_TYPE.ALL ||
					m_SetType == SET_TYPE.NONE_FACE ||
					m_SetType == SET_TYPE.BOTTOM_SHOES ||
					m_SetType == SET_TYPE.HAIR_TOP_BOTTOM ||
					m_SetType == SET_TYPE.TOP_BOTTOM ||
					m_SetType == SET_TYPE.TOP_BOTTOM_SHOES) { return false; }
			}
			break;
		case PARTS_TYPE.PART_SHOES:
			{
				if(m_SetType == SET_TYPE.ALL ||
					m_SetType == SET_TYPE.NONE_FACE ||
					m_SetType == SET_TYPE.BOTTOM_SHOES ||
					m_SetType == SET_TYPE.TOP_BOTTOM_SHOES) { return false; }
			}
			break;
		}

		return true;
	}

	public void RemoveAcc(AccessoryInfo _info)
	{
		// Removes by type, not by ID, so any info of a worn type removes the accessory currently
		// worn for that type. The speed entry is dropped even when the type was not worn.
		if(m_Acc.ContainsKey(_info.Type))
		{
			m_Acc.Remove(_info.Type);
			m_RndScript.RemoveAcc(_info);
			if(_info.Type == ACCESSORY_TYPE.RIDING)
			{
				m_rideInfo = null;
			}
			else if(_info.Type == ACCESSORY_TYPE.DUALRIDING)
			{
				m_rideInfo = null;
				m_isDualRide = false;
				if(m_CharAni == null)
				{
					m_CharAni = transform.GetComponent<CharAni>();
				}
				m_DualRideName = string.Empty;
			}
			else if(_info.Type == ACCESSORY_TYPE.EVENT)
			{
				switch(_info.ID)
				{
				case (int)ITEM_LIST_COUPLE.BIG_COUPLE_FEMALE:
				case (int)ITEM_LIST_COUPLE.BIG_COUPLE_MALE:
					{
						if(m_EventAccType.Contains(EVENT_TYPE_ACC.BIG))
						{
							m_EventAccType.Remove(EVENT_TYPE_ACC.BIG);
						}
					}
					break;
				case (int)ITEM_LIST_COUPLE.SMALL_COUPLE_FEMALE:
				case (int)ITEM_LIST_COUPLE.SMALL_COUPLE_MALE:
					{
						if(m_EventAccType.Contains(EVENT_TYPE_ACC.SMALL))
						{
							m_EventAccType.Remove(EVENT_TYPE_ACC.SMALL);
						}
					}
					break;
				}
			}
		}
		if(m_fAccSpeed.ContainsKey(_info.Type))
		{
			m_fAccSpeed.Remove(_info.Type);
		}
	}

	public void SetTitleID(int _id1, int _id2, int _id3)
	{
		m_TitleID1 = _id1;
		m_TitleID2 = _id2;
		m_TitleID3 = _id3;

		bool isFilledBracket = false;

		// Slot 3 is read first. The highest non-zero slot that resolves supplies its back text,
		// and each lower slot prepends its front text with a space.
		if(m_TitleID3 != 0)
		{
			isFilledBracket = true;
			TitleInfo _info = TitleManager.Inst.GetTitleInfo(m_TitleID3);
			if(_info != null)
			{
				// Each piece gets the red colour tag for BAD or VERYBAD styles and the blue tag
				// for any other style. Example: slots 1 and 3 filled give the front text of slot
				// 1, a space, then the back text of slot 3.
				if(_info.Style == TitleStyle.BAD || _info.Style == TitleStyle.VERYBAD)
				{
					m_TitleString = string.Format("[e52222]{0}", _info.BackStr);
				}
				else
				{
					m_TitleString = string.Format("[0d49ff]{0}", _info.BackStr);
				}
			}
		}

		if(m_TitleID2 != 0)
		{
			TitleInfo _info = TitleManager.Inst.GetTitleInfo(m_TitleID2);
			if(_info != null)
			{
				if(isFilledBracket)
				{
					if(_info.Style == TitleStyle.BAD || _info.Style == TitleStyle.VERYBAD)
					{
						m_TitleString = string.Format("[e52222]{0} {1}", _info.FrontStr, m_TitleString);
					}
					else
					{
						m_TitleString = string.Format("[0d49ff]{0} {1}", _info.FrontStr, m_TitleString);
					}
				}
				else
				{
					isFilledBracket = true;
					if(_info.Style == TitleStyle.BAD || _info.Style == TitleStyle.VERYBAD)
					{
						m_TitleString = string.Format("[e52222]{0}", _info.BackStr);
					}
					else
					{
						m_TitleString = string.Format("[0d49ff]{0}", _info.BackStr);
					}
				}
			}
		}

		if(m_TitleID1 != 0)
		{
			TitleInfo _info = TitleManager.Inst.GetTitleInfo(m_TitleID1);
			if(_info != null)
			{
				if(isFilledBracket)
				{
					if(_info.Style == TitleStyle.BAD || _info.Style == TitleStyle.VERYBAD)
					{
						m_TitleString = string.Format("[e52222]{0} {1}", _info.FrontStr, m_TitleString);
					}
					else
					{
						m_TitleString = string.Format("[0d49ff]{0} {1}", _info.FrontStr, m_TitleString);
					}
				}
				else
				{
					isFilledBracket = true;
					if(_info.Style == TitleStyle.BAD || _info.Style == TitleStyle.VERYBAD)
					{
						m_TitleString = string.Format("[e52222]{0}", _info.BackStr);
					}
					else
					{
						m_TitleString = string.Format("[0d49ff]{0}", _info.BackStr);
					}
				}
			}
		}
		else
		{
			m_TitleString = string.Empty;
		}
	}

	public void AddTitle(TitleInfo _info)
	{
		// Puts the title into the next slot after the highest filled one, and ignores it when slot
		// 3 is taken. The name tag is redrawn afterwards.
		if(m_TitleID3 != 0)
		{
			return;
		}

		if(m_TitleID2 != 0)
		{
			SetTitleID(m_TitleID1, m_TitleID2, _info.ID);
		}
		else if(m_TitleID1 != 0)
		{
			SetTitleID(m_TitleID1, _info.ID, 0);
		}
		else
		{
			SetTitleID(_info.ID, 0, 0);
		}

		m_RndScript.NameTag(this);
	}

	void ChangeTitle(uint uid, int title1, int title2, int title3)
	{
		// Only applies when the event names this character's UID.
		if(uid == m_UID)
		{
			SetTitleID(title1, title2, title3);
			m_RndScript.NameTag(this);
		}
	}

	public void RemoveAcc()
	{
		// Clears every accessory in the renderer and the dictionary, along with the ride state, in
		// one step. Individual RemoveAcc calls are not made.
		m_RndScript.RemoveAccAll();
		m_Acc.Clear();
		m_rideInfo = null;
		m_isDualRide = false;
	}

	public void ChangeTransformChar(bool _isTransform)
	{
		m_RndScript.ChangeTransformChar(_isTransform);
	}

	public void ChangeTransformObj(bool _isTransform)
	{
		m_RndScript.ChangeTransformObj(_isTransform);
	}

	public bool IsEquipItem(ACCESSORY_TYPE _type)
	{
		return m_Acc.ContainsKey(_type);

	}

	public void ChangeParts(PARTS_TYPE _parts, int _id)
	{
		// An ID of -1, or an ID with no item entry, drops the part's speed entry. The renderer is
		// called in every case. This public path neither checks the set's coverage nor updates the
		// stored part IDs.
		if(_id == -1)
		{
			if(m_fPartsSpeed.ContainsKey(_parts))
			{
				m_fPartsSpeed.Remove(_parts);
			}
		}
		else
		{
			// A part with no item entry keeps no speed entry, so the animation falls back to speed 1.
			var _partsItem = ItemManager.Item.GetPartsItem(_id);
			if(_partsItem == null)
			{
				m_fPartsSpeed.Remove(_parts);
			}
			else if(m_fPartsSpeed.ContainsKey(_parts))
			{
				m_fPartsSpeed[_parts] = _partsItem.SpeedRate;
			}
			else
			{
				m_fPartsSpeed.Add(_parts, _partsItem.SpeedRate);
			}
		}

		m_RndScript.ChangeParts(_parts, _id);
	}

	public void SetCollder(bool _isCollider)
	{
		// Fetches the renderer when called before Awake has stored it, and does nothing when the
		// object has no CharRnd yet.
		if( m_RndScript == null )
			m_RndScript = gameObject.GetComponent<CharRnd>();

		if(m_RndScript != null)
		{	
			m_RndScript.SetCollder(_isCollider);
		}
	}

	/// <summary>
	/// 닉네임 다시 그리기
	/// </summary>
	public void RefreshNametag()
	{
		m_RndScript.NameTag( this );
	}


	public void InactiveItems()
	{
		m_RndScript.InactiveItems();

		// Also resets the animator through the object's CharCtrl_Ingame component, which this call
		// expects to find.
		GetComponent<CharCtrl_Ingame>().AnimatorReset();
	}

	public void ClearListRareObjectAnimator()
	{
		m_RndScript.ClearListRareObjectAnimator();
	}
}
