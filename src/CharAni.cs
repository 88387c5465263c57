/*
 * Drives a character's body animator by loading animation clips from asset bundles into one
 * AnimatorOverrideController layered over a controller from Resources, then plays idle, walk,
 * shop, emotion, couple, group, dual-ride and rare sequences on it. Loading is asynchronous and
 * serial: LoadAnimation records a request in m_loadingAniInfo and raises m_IsLoadCheck, the
 * loader's callback LoadAni installs the clip and lowers the flag, and coroutines poll that flag
 * before requesting the next clip. Each controller rebuild snapshots the bundles already loaded,
 * loads the new set, binds the controller and only then releases the snapshot, while
 * NowChagingAnimation and DualRideAniLoading hold off walking and emotions. Idle, walk and emotion
 * playback advance through Invoke timers (NextIdle, LoopWalk, EndWalk, EndEmotion), so the
 * frequent CancelInvoke and StopAllCoroutines calls end whichever chain was running before a new
 * one starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharAni : MonoBehaviour
{
    #region Function

    #region Property
    /// <summary>
    /// Idle sets for the current controller. Slot 0 is written by every rebuild through the
    /// m_IdleArray setter; the quiz rebuild appends a further set, and m_IdleArrayType picks which
    /// set idle playback reads.
    /// </summary>
    private List<CharacterAniInfo[]> m_IdleArrays = new List<CharacterAniInfo[]>();
    /// <summary>
    /// The getter returns the set at m_IdleArrayType and falls back to slot 0 when that index is
    /// past the end, e.g. type 1 with only one set reads set 0; it returns null before any set
    /// exists. The setter only ever replaces slot 0 (or adds it first), leaving any appended sets
    /// in place.
    /// </summary>
    private CharacterAniInfo[] m_IdleArray
    {
        get
        {
            if (m_IdleArrays.Count > 0)
            {
                return m_IdleArrays[m_IdleArrays.Count <= m_IdleArrayType ? 0 : m_IdleArrayType];
            }
            else
            {
                return null;
            }
        }
        set
        {
            if (m_IdleArrays.Count > 0)
            {
                m_IdleArrays[0] = value;
            }
            else
            {
                m_IdleArrays.Add(value);
            }
        }
    }

    /// <summary>
    /// True from the start of a group or couple emotion until EndEmotion resets it.
    /// </summary>
    public bool isGroupAnimationState { get; private set; }
    public bool isLoading { get; private set; }
    /// <summary>
    /// Lowered when PlayEmotionAni begins and raised again only by EndEmotion.
    /// </summary>
    public bool isEndEmotion { get; private set; }
    public bool isReadyRareAni { get; private set; }
    public bool isPlayRareAni { get; private set; }
    /// <summary>
    /// Holds playTime times the blending factor of the running emotion, e.g. 2.0 s at 0.95 gives
    /// 1.9; reset to 0 by EndEmotion.
    /// </summary>
    public float currentAnimTime { get; private set; }
    /// <summary>
    /// Name of the emotion being played; cleared when idle or walk takes over and in EndEmotion.
    /// </summary>
    public string currentEmotionName { get; private set; }
    #endregion

    #region GameObject Event
    /// <summary>
    /// m_aoc starts without a base controller; each rebuild assigns one loaded from Resources.
    /// m_charInfo comes from a parent and is used without a null check throughout the class.
    /// </summary>
    private void Awake()
    {
        m_aoc = new AnimatorOverrideController();
        isGroupAnimationState = false;
        m_charInfo = GetComponentInParent<CharInfo>();
        isLoading = false;
        isEndEmotion = true;
        currentAnimTime = 0f;
    }

    /// <summary>
    /// m_setEndPos is still true only if an emotion that turned touch off has not reached
    /// EndEmotion, so touch is turned back on here.
    /// </summary>
    private void OnDestroy()
    {
        if(m_setEndPos == true)
        {
            TouchCtrl.setTouchUI(true);
        }
        // Coroutines are stopped first so no loading loop resumes after the bundles below are
        // released.
        StopAllCoroutines();
        Destroy(m_MainAnimator);
        Destroy(m_RideAnimator);

        // m_loadingAniInfo만 UnLoad
        {
            // Requests still in flight are cancelled by loader ID with SetUnload; finished ones
            // are released with UnloadDecryptedAsset. LoadAni moves each entry from the pending
            // dictionary to a loaded list, so the two never hold the same request.
            var enumer = m_loadingAniInfo.GetEnumerator();
            while(enumer.MoveNext())
                AssetBundleLoader.Inst.SetUnload(enumer.Current.Key, enumer.Current.Value.ABInfo.Path);
        }

        for (int i = 0; i < m_loadedAniInfo.Count; i++)
        {
            AssetBundleLoader.Inst.UnloadDecryptedAsset(m_loadedAniInfo[i]);
        }

        for (int i = 0; i < m_loadedEmotionInfo.Count; i++)
        {
            AssetBundleLoader.Inst.UnloadDecryptedAsset(m_loadedEmotionInfo[i]);
        }

        {
            // Couple objects follow the same split between pending requests and loaded bundles,
            // and their spawned instances are destroyed afterwards.
            var enumer = m_loadingCoupleObjInfo.GetEnumerator();
            while(enumer.MoveNext())
                AssetBundleLoader.Inst.SetUnload(enumer.Current.Key, enumer.Current.Value.Path);
        }

        for (int i = 0; i < m_loadedCoupleObjInfo.Count; i++)
        {
            AssetBundleLoader.Inst.UnloadDecryptedAsset(m_loadedCoupleObjInfo[i]);
        }

        for(int i=0; i<m_coupleObjList.Count; i++)
        {
            Destroy(m_coupleObjList[i]);
        }

        // ResetRare releases rare-effect objects and bundles as well, before the remaining
        // bookkeeping is emptied.
        ResetRare();
        m_loadingAniInfo.Clear();
        m_loadedAniInfo.Clear();
        m_loadedEmotionInfo.Clear();
        m_loadingCoupleObjInfo.Clear();
        m_loadedCoupleObjInfo.Clear();
    }
    #endregion

    public void SetRideObjectActive(bool isActive)
    {
        // Does nothing when no ride object is attached. When showing it, the ride is moved onto
        // this object's layer if it differs, so it renders with the character.
        if (m_RideGO != null)
        {
            m_RideGO.SetActive(isActive);
            if (isActive)
            {
                if(m_RideGO.layer != this.gameObject.layer)
                {
                    CustomFunction.ChangeLayer(m_RideGO, this.gameObject.layer);
                }
            }
        }
    }

    #region Couple Data
    /// <summary>
    /// Prepares the couple-pose idle set. Two keys are built from pose ID, role and figure form:
    /// for pose 12 as sender with form string X they are "12_S_X" and the starter key "12_ST_X".
    /// The starter key wins when the target has it, otherwise the role key is used; neither found,
    /// or a key equal to the one already loaded, shows an OK popup, sets FailAnimationLoading and
    /// loads nothing.
    /// </summary>
    public void SetCoupleInfo(FIGURE figure, FIGURE target, bool isSender, int poseID, CharRnd rnd)
    {
        this.m_Figure = figure;
        m_IsSender = isSender;
        m_PoseID = poseID;
        m_BodyGO = rnd.GetBody();
        m_charRnd = rnd;
        m_MainAnimator = m_BodyGO.GetComponent<Animator>();

        var figureFormStr = CustomFunction.GetFigureFormString(figure);

        var keyStr = string.Format("{0}_{1}_{2}", poseID, isSender ? "S" : "T", figureFormStr);
        var keyStarterStr = string.Format("{0}_ST_{1}", poseID, figureFormStr);

        // m_preKeyString holds the key of the last successful call, so requesting the same pose
        // twice takes this error path instead of reloading.
        if(keyStr == m_preKeyString || keyStarterStr == m_preKeyString)
        {
            UIManager.Inst.Popup_OK("오류 코드 300200");
            FailAnimationLoading = true;
            return;
        }

        if (CoupleAniManager.Inst.IsExistCouplePoseAni(keyStarterStr, target))
        {
            m_preKeyString = keyStarterStr;
        }
        else if (CoupleAniManager.Inst.IsExistCouplePoseAni(keyStr, target))
        {
            m_preKeyString = keyStr;
        }
        else
        {
            UIManager.Inst.Popup_OK("오류 코드 300201");
            FailAnimationLoading = true;
            return;
        }

        // The flags are raised before the coroutine starts so SetAnimation and emotion requests
        // wait, and so the first poll in the coroutine blocks until LoadAni clears m_IsLoadCheck.
        m_coupleIdle = CoupleAniManager.Inst.GetCouplePoseAniList(m_preKeyString, target);
        NowChagingAnimation = true;
        m_IsLoadCheck = true;
        StartCoroutine(Co_WaitForCoupleAnimationLoading());
    }
    
    public void SetRideName(string _rideName)
    {
        // The name is stored even without a FacialAni; PlayFacialAni, EndEmotion and EndRareAni
        // look the component up later and pass this stored name on.
        m_RideName = _rideName;
        if (m_FacialAni != null)
        {
            m_FacialAni.SetRideName(_rideName);
        }
    }
    
    public void UnsetRideName()
    {
        // Also clears the dual-ride facial prefix so PlayFacialAni stops passing it.
        m_RideName = string.Empty;
        DualRideFacial = string.Empty;
        if (m_FacialAni != null)
        {
            m_FacialAni.UnsetRideName();
        }
    }

    private IEnumerator Co_WaitForCoupleAnimationLoading()
    {
        // Couple poses run on the Base controller; its name is captured so it can be restored
        // after m_aoc is assigned to the animator.
        RuntimeAnimatorController rac = Resources.Load("AniCtrl/Base") as RuntimeAnimatorController;
        string controllerName = rac.name;
        m_aoc.runtimeAnimatorController = rac;

        {
            var enumer = m_loadingAniInfo.GetEnumerator();
            while(enumer.MoveNext())
                AssetBundleLoader.Inst.SetUnload(enumer.Current.Key, enumer.Current.Value.ABInfo.Path);
        }
        // Snapshot of bundles loaded before this rebuild; they are released only after the new
        // clips are installed.
        List<ABInfo> preAsset = new List<ABInfo>();
        for (int i = 0; i < m_loadedAniInfo.Count; i++)
        {
            preAsset.Add(m_loadedAniInfo[i]);
        }

        // Pose i is loaded into the clip slot m_idleString[i], so m_coupleIdle may hold at most
        // three poses (Stand1 to Stand3).
        for (int i=0; i<m_coupleIdle.Length; i++)
        {
            LoadAnimation(m_coupleIdle[i], m_idleString[i]);

            while(m_IsLoadCheck == true)
            {
                yield return null;
            }

            // Attached objects load one at a time because LoadedCoupleObj reads the target bone
            // from the single m_currentTargetBip field; a second request in flight would overwrite
            // it.
            for (int j = 0; j < m_coupleIdle[i].Obj_InfoList.Count; j++)
            {
                m_IsLoadCheck = true;
                int id = AssetBundleLoader.Inst.ID;
                m_loadingCoupleObjInfo.Add(id, m_coupleIdle[i].Obj_InfoList[j]);
                m_currentTargetBip = m_coupleIdle[i].Add_BipList[j];
                AssetBundleLoader.Inst.LoadAsset(m_coupleIdle[i].Obj_InfoList[j], id, LoadedCoupleObj);

                while (m_IsLoadCheck == true)
                {
                    yield return null;
                }
            }
        }

        // Old body clips are released only now, after every new clip has replaced its slot in
        // m_aoc.
        for (int i = 0; i < preAsset.Count; i++)
        {
            m_loadedAniInfo.Remove(preAsset[i]);
            AssetBundleLoader.Inst.UnloadDecryptedAsset(preAsset[i]);
        }
        
        // Rebind makes the animator rebuild its bindings against the override controller and reset
        // its state.
        m_MainAnimator.runtimeAnimatorController = m_aoc;
        m_MainAnimator.runtimeAnimatorController.name = controllerName;
        m_MainAnimator.Rebind();
        NowChagingAnimation = false;
        m_changedAnimation = true;

    }

    /// <summary>
    /// Loader callback for one couple object: moves its record from pending to loaded, keeps the
    /// instance for OnDestroy and the couple page, attaches it to the bone captured before the
    /// request, and lowers m_IsLoadCheck so the coroutine continues.
    /// </summary>
    private void LoadedCoupleObj(GameObject obj, int id)
    {
        m_loadedCoupleObjInfo.Add(m_loadingCoupleObjInfo[id]);
        m_loadingCoupleObjInfo.Remove(id);
        m_coupleObjList.Add(obj);
        m_charRnd.AddCoupleObjToBip(obj, this.m_currentTargetBip);
        m_IsLoadCheck = false;
    }
    #endregion

    #region Body
    public void SetBody(GameObject body, FIGURE figure)
    {
        // Passing the body already in use leaves all state untouched.
        if (this.m_BodyGO == body)
        {
            return;
        }
        this.m_BodyGO = body;
        m_changedBody = true;
        // A pending trigger belongs to the old body's Animator, so it is forgotten rather than
        // reset on the new one.
        m_preTrigger = string.Empty;

        m_MainAnimator = m_BodyGO.GetComponent<Animator>();

        // m_changedFigure makes the next SetAnimationController rebuild even when it receives the
        // same animation list.
        if (this.m_Figure != figure)
        {
            this.m_Figure = figure;
            m_changedFigure = true;
        }
    }

    public void SetFigure(FIGURE figure)
    {
        // Unlike SetBody this leaves m_changedFigure unchanged, so it does not force a rebuild.
        this.m_Figure = figure;
    }
    #endregion

    #region RideObject
    public void SetRideObject(GameObject rideBody)
    {
        // The same ride object is ignored so its animator setup is not repeated.
        if (this.m_RideGO == rideBody)
        {
            return;
        }
        
        this.m_RideGO = rideBody;

        if (m_RideGO == null)
        {
            // Without a ride there are no ride walk begin/end clips, so both flags drop until the
            // next special or dual-ride rebuild sets them.
            m_HaveWalkBeginMotion = false;
            m_HaveWalkEndMotion = false;
            m_RideAnimator = null;
        }
        else
        {
            // The ride's Animator sits on a child; root motion is enabled on it.
            m_RideAnimator = m_RideGO.GetComponentInChildren<Animator>();
            m_RideAnimator.applyRootMotion = true;
        }
    }

    #endregion

    #region Set Animation

    #region DualRide

    void SetDualRideFacialName(string _ridename, DualRideAniType _type)
    {
        // Builds the facial prefix later passed to FacialAni.PlayAni: "anitable_" is stripped and
        // a role suffix appended, e.g. "anitable_abc" with MASTER gives "abc_master_". Any other
        // type leaves just the stripped name.
        DualRideFacial = _ridename.Replace("anitable_", string.Empty);

        switch(_type)
        {
            case DualRideAniType.SOLO:      { DualRideFacial += "_solo_";      break; }
            case DualRideAniType.MASTER:    { DualRideFacial += "_master_";    break; }
            case DualRideAniType.SLAVE:     { DualRideFacial += "_slave_";     break; }

            case DualRideAniType.MASTER_KID:{ DualRideFacial += "_master_kid_";    break; }
            case DualRideAniType.SLAVE_KID: { DualRideFacial += "_slave_kid_";     break; }
        }
    }

    public void SetAnimationDualRide(string _rideName, DualRideAniType _type, CharRnd rnd)
    {
        SetDualRideFacialName(_rideName, _type);

        // NowChagingAnimation is raised before the early-out check, so the early-out must lower it
        // again.
        this.m_changedAnimation = false;
        this.NowChagingAnimation = true;
        DualRideAniLoading = false;
        m_order = AnimationOrder.Acc_Ride;

        // Re-requesting the dual ride already assigned to this character, with no figure change,
        // does nothing; the order is still switched to Acc_Ride above.
        if (m_charInfo.m_DualRideName == _rideName && m_changedFigure == false)
        {
            this.NowChagingAnimation = false;
            return;
        }

        m_charInfo.m_DualRideName = _rideName;
        this.m_CancelIdle = false;
        CancelInvoke();
        StopAllCoroutines();

        //loading중인 asset Unload
        {
            var enumer = m_loadingAniInfo.GetEnumerator();
            while(enumer.MoveNext())
                AssetBundleLoader.Inst.SetUnload(enumer.Current.Key, enumer.Current.Value.ABInfo.Path);
        }
        m_loadingAniInfo.Clear();

        // Falls back to the renderer's body when none was set, logging the situation, so the
        // coroutine has an Animator to bind.
        if (m_MainAnimator == null)
        {
            if (m_BodyGO == null)
            {
                m_BodyGO = rnd.GetBody();
                Debug.LogError("바디 오브젝트가 존재하지 않음 3");
            }
            m_MainAnimator = m_BodyGO.GetComponent<Animator>();
        }

        m_charRnd = rnd;
        StartCoroutine(SetDualRideController(_type));
    }

    public void SetDualRideAni(string _rideName, DualRideAniType _type)
    {
        // Unlike SetAnimationDualRide this always reloads and keeps the current list in
        // m_PreAniList, which UnloadDualRideAni restores later.
        SetDualRideFacialName(_rideName, _type);

        m_charInfo.m_DualRideName = _rideName;
        this.m_CancelIdle = false;
        CancelInvoke();
        StopAllCoroutines();

        m_PreAniList = m_aniList;
        StartCoroutine(SetDualRideController(_type));
    }

    public void SetDualRideAni_Master(CharAni _ani, string _rideName, DualRideAniType _type, Char_WaitingRoom _charWaitingroom)
    {
        SetDualRideFacialName(_rideName, _type);

        // A rare effect is stopped first because its coroutine and invokes would be cancelled
        // below without running its cleanup.
        StopRareAni();
        m_charInfo.m_isDualRideMaster = true;
        m_charInfo.m_isDualRideSlave = false;
        m_isDual = true;

        // The slave's CharAni and the waiting-room entry let Walk forward walk state to the slave
        // and detect when the pairing has changed.
        m_SlaveAni = _ani;
        m_Char_WaitingRoom = _charWaitingroom;
        m_charInfo.m_DualRideName = _rideName;
        // The master keeps its ride visible; the slave hides its own ride instead.
        SetRideObjectActive(true);
        this.m_CancelIdle = false;
        CancelInvoke();
        StopAllCoroutines();

        m_PreAniList = m_aniList;
        StartCoroutine(SetDualRideController(_type));
        if(m_charInfo.IsEventAcc(EVENT_TYPE_ACC.BIG) || m_charInfo.IsEventAcc(EVENT_TYPE_ACC.SMALL))
        {
            // 사용자 스케일을 1로 돌림
            this.transform.parent.localScale = Vector3.one;
        }
    }

    public void SetDualRideAni_Slave(string _rideName, DualRideAniType _type)
    {
        SetDualRideFacialName(_rideName, _type);

        StopRareAni();
        m_charInfo.m_isDualRideMaster = false;
        m_charInfo.m_isDualRideSlave = true;
        m_SlaveAni = null;
        m_Char_WaitingRoom = null;
        m_isDual = true;
        // The slave rides on the master's mount, so its own ride object is hidden.
        SetRideObjectActive(false);
        m_charInfo.m_DualRideName = _rideName;
        this.m_CancelIdle = false;
        CancelInvoke();
        StopAllCoroutines();

        m_PreAniList = m_aniList;
        StartCoroutine(SetDualRideController(_type));
        if(m_charInfo.IsEventAcc(EVENT_TYPE_ACC.BIG) || m_charInfo.IsEventAcc(EVENT_TYPE_ACC.SMALL))
        {
            // 사용자 스케일을 1로 돌림
            this.transform.parent.localScale = Vector3.one;
        }
    }

    public void UnloadDualRideAni()
    {
        // Read before m_DualRideName is cleared; when set, the character falls back to that ride
        // as SOLO instead of its normal animation list.
        string preOwnerDualRideName = m_charInfo.Owner_DualRideAni;
        m_charInfo.m_isDualRideMaster = false;
        m_charInfo.m_isDualRideSlave = false;
        m_charInfo.m_DualRideName = string.Empty;

        DualRideAniLoading = false;
         m_SlaveAni = null;
         m_Char_WaitingRoom = null;
         m_isDual = false;
        // Re-shows the ride, which a slave had hidden.
        SetRideObjectActive(true);
        this.m_CancelIdle = false;
        CancelInvoke();
        StopAllCoroutines();

        if(preOwnerDualRideName != string.Empty){
            SetDualRideAni(preOwnerDualRideName, DualRideAniType.SOLO);
        }
        //슬레이브 일경우는 라이드니까 어짜피 무조건 어떤애가 사용하고 있는 중이니..
        else{
            
            // m_ReLoadAni makes SetAnimationController rebuild even though m_PreAniList may be the
            // same dictionary reference as m_aniList, and makes the finished rebuild resume idle
            // or walk.
            m_ReLoadAni = true;
            DualRideFacial = string.Empty;
            SetAnimationController(m_order, m_PreAniList, m_charRnd);
        }

        // Event accessories restore the parent scale the dual-ride methods had reset to 1: 1.5 for
        // the BIG type and 0.5 for SMALL.
        if(m_charInfo.IsEventAcc(EVENT_TYPE_ACC.BIG))
        {
            // 거인은 원상 1.5로..
            this.transform.parent.localScale = Vector3.one*1.5f;
        }
        else if(m_charInfo.IsEventAcc(EVENT_TYPE_ACC.SMALL))
        {
            // 난쟁이는 원상 0.5로..
            this.transform.parent.localScale = Vector3.one*0.5f;
        }
    }

    public void ReLoadAnimation()
    {
        // The next SetAnimationController call will rebuild regardless of list and figure.
        m_ReLoadAni = true;
    }

    /// <summary>
    /// Chooses and starts a controller rebuild. A null or empty list loads the plain set (the Quiz
    /// controller instead when in an ingame quiz and not an NPC); any other list builds a special
    /// set from the list's animation table. Both branches return early when the list is the same
    /// reference, the figure is unchanged and no reload is pending; otherwise they cancel pending
    /// work, make sure an Animator exists and record order, list and renderer for the coroutine.
    /// </summary>
    public void SetAnimationController(AnimationOrder order, Dictionary<string, string> aniList, CharRnd rnd)
    {
        this.m_changedAnimation = false;
        this.NowChagingAnimation = true;
        DualRideAniLoading = false;
        if (aniList == null || aniList.Count == 0)
        {
            // == compares dictionary references, so a new dictionary with identical contents still
            // triggers a rebuild, and null differs from an empty list.
            if (m_aniList == aniList && m_changedFigure == false && m_ReLoadAni == false)
            {
                this.NowChagingAnimation = false;
                return;
            }
            // Controller emotion names belong to the outgoing controller; the quiz rebuild re-adds
            // its own and would throw on duplicate keys otherwise.
            m_contollerEmotionNames.Clear();
            this.m_CancelIdle = false;
            CancelInvoke();
            // Stopping coroutines also ends any earlier rebuild midway, which is why its pending
            // clip requests are cancelled and forgotten just after.
            StopAllCoroutines();

            //loading중인 asset Unload
            {
                var enumer = m_loadingAniInfo.GetEnumerator();
                while(enumer.MoveNext())
                    AssetBundleLoader.Inst.SetUnload(enumer.Current.Key, enumer.Current.Value.ABInfo.Path);
            }
            m_loadingAniInfo.Clear();

            if (m_MainAnimator == null)
            {
                if (m_BodyGO == null)
                {
                    m_BodyGO = rnd.GetBody();
                    m_Figure = m_charInfo.Figure;
                    Debug.LogError("바디 오브젝트가 존재하지 않음 1");
                }
                m_MainAnimator = m_BodyGO.GetComponent<Animator>();
            }

            // A trigger set earlier stays set in the Animator until consumed, so it is reset
            // before the controller is replaced.
            if (m_preTrigger != string.Empty)
            {
                m_MainAnimator.ResetTrigger(m_preTrigger);
            }

            m_order = order;
            m_aniList = aniList;
            m_charRnd = rnd;

            if(SceneManager.IsIngameQuiz == false || m_charInfo.isNpc == true)
                StartCoroutine(SetNormalController());
            else
                StartCoroutine(SetQuizController());
        }
        else
        {
            // Same early-out rule as the empty-list branch above.
            if (m_aniList == aniList && m_changedFigure == false && m_ReLoadAni == false)
            {
                this.NowChagingAnimation = false;
                return;
            }

            m_contollerEmotionNames.Clear();
            this.m_CancelIdle = false;
            CancelInvoke();
            StopAllCoroutines();

            //loading중인 asset Unload
            {
                var enumer = m_loadingAniInfo.GetEnumerator();
                while(enumer.MoveNext())
                    AssetBundleLoader.Inst.SetUnload(enumer.Current.Key, enumer.Current.Value.ABInfo.Path);
            }
            m_loadingAniInfo.Clear();

            if(m_MainAnimator == null)
            {
                if (m_BodyGO == null)
                {
                    m_BodyGO = rnd.GetBody();
                    Debug.LogError("바디 오브젝트가 존재하지 않음 2");
                }
                m_MainAnimator = m_BodyGO.GetComponent<Animator>();
            }

            if (m_preTrigger != string.Empty)
            {
                m_MainAnimator.ResetTrigger(m_preTrigger);
            }

            m_order = order;
            m_aniList = aniList;
            m_charRnd = rnd;
            StartCoroutine(SetSpecialController());
        }
        // Runs right after the coroutine is started, which has already read m_Figure, so the
        // figure change is consumed by this rebuild.
        m_changedFigure = false;
    }

    #region Quiz
    private IEnumerator QuizEmotionAniInfoLoadAnim(string emotionName, string aniName = "")
    {
        // Emotions absent for this figure are skipped without registering a name.
        EmotionAniInfo aniInfo = EmotionManager.Inst.GetEmotionAniInfo(emotionName, m_Figure);
        if(aniInfo == null)
        {
            yield break;
        }
        if(aniName == string.Empty)
        {
            // Without an explicit clip name the emotion name is used, e.g. "Start" loads into slot
            // "Start" while "Success1" loads into "Success".
            aniName = emotionName;
        }
        // Registering the pair makes ChangePlayAnimation translate the emotion name into this
        // controller state, and makes PlayEmotionAni play it without loading a clip. Add throws if
        // the name is already present.
        m_contollerEmotionNames.Add(emotionName, aniName);
        LoadAnimation(aniInfo, aniName);
        while (m_IsLoadCheck)
        {
            yield return null;
        }
    }
    /// <summary>
    /// Rebuilds for the quiz on the Quiz controller: three QZ_Stand emotions fill Stand1 to Stand3,
    /// Walk comes from the normal table, three Wonder emotions form a second idle set, and the quiz
    /// emotion clips follow. The order is the same as the other rebuilds: snapshot old bundles,
    /// load serially, bind, release the snapshot, clear NowChagingAnimation.
    /// </summary>
    private IEnumerator SetQuizController()
    {
        m_AniState = AniState.None;
        DualRideAniLoading = false;
        
        RuntimeAnimatorController rac = Resources.Load("AniCtrl/Quiz") as RuntimeAnimatorController;
        m_preTrigger = string.Empty;
        string controllerName = rac.name;
        m_aoc.runtimeAnimatorController = rac;

        List<ABInfo> preABInfo = new List<ABInfo>();
        for (int i = 0; i < m_loadedAniInfo.Count; i++)
        {
            preABInfo.Add(m_loadedAniInfo[i]);
        }
        m_changedAnimation = true;
        m_HaveWalkBeginMotion = false;
        m_HaveWalkEndMotion = false;

        // 대기 모션
        CharacterAniInfo[] subIdleArray = new CharacterAniInfo[4];
        // A QZ_Stand emotion absent for the figure leaves its slot in the idle set null.
        for (int i = 0; i < 3; i++)
        {
            string emotionName = "QZ_Stand" + (i + 1);
            string aniName = "Stand" + (i + 1);
            EmotionAniInfo aniInfo = EmotionManager.Inst.GetEmotionAniInfo(emotionName, m_Figure);
            if(aniInfo == null)
            {
                continue;
            }
            m_contollerEmotionNames.Add(emotionName, aniName);
            CharacterAniInfo cAniInfo  = new CharacterAniInfo(aniInfo);
            cAniInfo.AniType = emotionName;
            subIdleArray[i] = cAniInfo;
            LoadAnimation(aniInfo, aniName);
            while (m_IsLoadCheck)
            {
                yield return null;
            }
        }
        // Walk is kept in slot 3 of the temporary array only so it is loaded; it is not copied
        // into the idle set.
        subIdleArray[3] = AnimationManager.Inst.GetNormalAniInfo(this.m_Figure, "Walk");
        LoadAnimation(subIdleArray[3], subIdleArray[3].AniType);
        while (m_IsLoadCheck)
        {
            yield return null;
        }
        
        // The setter puts a fresh three-slot array into m_IdleArrays[0], which the loop then fills
        // from the first three loaded entries.
        m_IdleArray = new CharacterAniInfo[3];
        for (int i = 0; i < m_IdleArrays[0].Length; i++)
        {
            m_IdleArrays[0][i] = subIdleArray[i];
        }

        // 어라 모션
        subIdleArray = new CharacterAniInfo[3];
        // The Wonder clips keep their emotion names as clip slots.
        for (int i = 0; i < subIdleArray.Length; i++)
        {
            string emotionName = "Wonder" + (i + 1);
            EmotionAniInfo aniInfo = EmotionManager.Inst.GetEmotionAniInfo(emotionName, m_Figure);
            if(aniInfo == null)
            {
                continue;
            }
            m_contollerEmotionNames.Add(emotionName, emotionName);
            CharacterAniInfo cAniInfo  = new CharacterAniInfo(aniInfo);
            cAniInfo.AniType = emotionName;
            subIdleArray[i] = cAniInfo;
            LoadAnimation(aniInfo, emotionName);
            while (m_IsLoadCheck)
            {
                yield return null;
            }
        }
        // Appended as another idle set rather than replacing slot 0; SetStandAnimation selects it
        // by index.
        m_IdleArrays.Add(subIdleArray);

        // 이모션 모션
        yield return StartCoroutine(QuizEmotionAniInfoLoadAnim("Start"));
        // Each emotion is loaded inside its own coroutine and awaited, so clip requests stay
        // strictly one at a time.
        yield return StartCoroutine(QuizEmotionAniInfoLoadAnim("Select"));
        yield return StartCoroutine(QuizEmotionAniInfoLoadAnim("Success1", "Success"));
        yield return StartCoroutine(QuizEmotionAniInfoLoadAnim("Success2"));
        yield return StartCoroutine(QuizEmotionAniInfoLoadAnim("Success3"));
        yield return StartCoroutine(QuizEmotionAniInfoLoadAnim("Success4", "Fun"));
        yield return StartCoroutine(QuizEmotionAniInfoLoadAnim("Fail1", "Fail"));
        yield return StartCoroutine(QuizEmotionAniInfoLoadAnim("Fail2"));
        yield return StartCoroutine(QuizEmotionAniInfoLoadAnim("Fail3"));
        yield return StartCoroutine(QuizEmotionAniInfoLoadAnim("Fail4", "Bigfail"));

        // 사용 안함
        m_ShopBuy = null;
        // Shop clips are not used by the quiz, so the shop references are cleared.
        m_ShopBuyHair = null;
        yield return StartCoroutine(Co_SetRuntimeAnimatorController(m_aoc, controllerName));

        m_WalkBegin = null;
        m_WalkEnd = null;

		// 내 모습이면 스페셜 애니메이션 정보 초기화-슈퍼슬롯 알림용
		if (m_charInfo.m_UID == PlayerInfo.Inst.m_UID)
		{
            // Only the local player's own character resets this name; non-quiz rebuilds leave it
            // empty as well unless a special set provides one.
            PlayerInfo.Inst.m_SpecialAnimationName = string.Empty;
		}

        // Previous body clips are released only after the new controller is bound and initialized.
        for (int i = 0; i < preABInfo.Count; i++)
        {
            AssetBundleLoader.Inst.UnloadDecryptedAsset(preABInfo[i]);
            m_loadedAniInfo.Remove(preABInfo[i]);
        }
        preABInfo.Clear();
        this.NowChagingAnimation = false;
        m_changedAnimation = true;
        // Idle or walk is resumed here only for a forced reload; otherwise the caller resumes it
        // through SetAnimation once m_changedAnimation is seen.
        if (m_ReLoadAni == true)
        {
            ChangeNowState();
            m_ReLoadAni = false;
        }
    }
    #endregion

    /// <summary>
    /// Rebuilds the plain Base controller set. In the shop scene the idle set is the single
    /// ShopIdle clip, with ShopBuy and ShopBuyHair kept for Shop; elsewhere Stand1 to Stand3 make
    /// the idle set and Walk is loaded alongside.
    /// </summary>
    private IEnumerator SetNormalController()
    {
        m_AniState = AniState.None;
        DualRideAniLoading = false;

        RuntimeAnimatorController rac = Resources.Load("AniCtrl/Base") as RuntimeAnimatorController;
        m_preTrigger = string.Empty;
        string controllerName = rac.name;
        m_aoc.runtimeAnimatorController = rac;

        List<ABInfo> preABInfo = new List<ABInfo>();
        for (int i = 0; i < m_loadedAniInfo.Count; i++)
        {
            preABInfo.Add(m_loadedAniInfo[i]);
        }
        m_changedAnimation = true;
        m_HaveWalkBeginMotion = false;
        m_HaveWalkEndMotion = false;

        if (SceneManager.NowScene == SCENE.SHOP)
        {
            CharacterAniInfo[] infoList = new CharacterAniInfo[3];
            infoList[0] = AnimationManager.Inst.GetNormalAniInfo(this.m_Figure, "ShopIdle");
            // ShopIdle is loaded into the Stand1 slot because LoadAnimation uses AniType as the
            // slot name and the idle chain plays that name.
            infoList[0].AniType = "Stand1";
            infoList[1] = AnimationManager.Inst.GetNormalAniInfo(this.m_Figure, "ShopBuy");
            infoList[2] = AnimationManager.Inst.GetNormalAniInfo(this.m_Figure, "ShopBuyHair");

            for(int i=0; i<infoList.Length; i++)
            {
                m_IsLoadCheck = true;
                LoadAnimation(infoList[i], infoList[i].AniType);
                while (m_IsLoadCheck)
                {
                    yield return null;
                }
            }

            m_IdleArray = new CharacterAniInfo[1] { infoList[0] };
            m_ShopBuy = infoList[1];
            m_ShopBuyHair = infoList[2];
        }
        else
        {
            // Four clips are loaded but only the first three become the idle set; Walk needs only
            // its slot filled.
            CharacterAniInfo[] infoList = new CharacterAniInfo[4];
            infoList[0] = AnimationManager.Inst.GetNormalAniInfo(this.m_Figure, "Stand1");
            infoList[1] = AnimationManager.Inst.GetNormalAniInfo(this.m_Figure, "Stand2");
            infoList[2] = AnimationManager.Inst.GetNormalAniInfo(this.m_Figure, "Stand3");
            infoList[3] = AnimationManager.Inst.GetNormalAniInfo(this.m_Figure, "Walk");
            for (int i = 0; i < infoList.Length; i++)
            {
                LoadAnimation(infoList[i], infoList[i].AniType);
                while (m_IsLoadCheck)
                {
                    yield return null;
                }
            }

            m_IdleArray = new CharacterAniInfo[3];
            for(int i=0; i<m_IdleArrays[0].Length; i++)
            {
                m_IdleArrays[0][i] = infoList[i];
            }

            m_ShopBuy = null;
            m_ShopBuyHair = null;
        }

        // Waits until the animator and renderer are ready before the walk-begin/end references are
        // cleared and old bundles released.
        yield return StartCoroutine(Co_SetRuntimeAnimatorController(m_aoc, controllerName));

        m_WalkBegin = null;
        m_WalkEnd = null;

		// 내 모습이면 스페셜 애니메이션 정보 초기화-슈퍼슬롯 알림용
		if (m_charInfo.m_UID == PlayerInfo.Inst.m_UID)
		{
            PlayerInfo.Inst.m_SpecialAnimationName = string.Empty;
		}

        for(int i=0; i<preABInfo.Count; i++)
        {
            AssetBundleLoader.Inst.UnloadDecryptedAsset(preABInfo[i]);
            m_loadedAniInfo.Remove(preABInfo[i]);
        }
        preABInfo.Clear();
        this.NowChagingAnimation = false;
        m_changedAnimation = true;
        if (m_ReLoadAni == true)
        {
            ChangeNowState();
            m_ReLoadAni = false;
        }
    }

    /// <summary>
    /// Rebuilds the Base controller from a special animation table. The table name comes from the
    /// list's Stand1 value: text before the first '_', lowercased, with a figure prefix cut off,
    /// e.g. "F3Abc_x" gives "f3abc", then "abc", read as table "anitable_abc". Each of the seven
    /// slot names present as a key in the list is loaded from that table, and idle, walk-begin/end
    /// and special references are set from the same table after the controller is bound.
    /// </summary>
    private IEnumerator SetSpecialController()
    {
        m_AniState = AniState.None;
        DualRideAniLoading = false;
        // Stops ride and body animators before their clips are swapped.
        StopAnimation_Ride();

        RuntimeAnimatorController rac = Resources.Load("AniCtrl/Base") as RuntimeAnimatorController;
        m_preTrigger = string.Empty;
        string controllerName = rac.name;
        m_aoc.runtimeAnimatorController = rac;

        string special = string.Empty;
        List<ABInfo> preABInfo = new List<ABInfo>();
        for (int i = 0; i < m_loadedAniInfo.Count; i++)
        {
            preABInfo.Add(m_loadedAniInfo[i]);
        }

        string[] names = new string[] { "Stand1", "Stand2", "Stand3", "Walk", "WalkBegin", "WalkEnd", "SpecialEmotion" };
        int idleCount = 0;
        m_HaveWalkBeginMotion = false;
        m_HaveWalkEndMotion = false;

		// 내 모습이면 스페셜 애니메이션 정보 초기화-슈퍼슬롯 알림용
		if (m_charInfo.m_UID == PlayerInfo.Inst.m_UID)
		{
            PlayerInfo.Inst.m_SpecialAnimationName = string.Empty;
		}

        // The list must contain a Stand1 key; other values in the list are not read, only the
        // presence of their keys.
        string[] splitString = m_aniList["Stand1"].Split('_');
        string tableName = splitString[0].ToLower();
        // Each check uses Contains yet always removes the first two characters (one for the plain
        // "m" case), e.g. "mabc" becomes "abc".
        if (tableName.Contains("f2"))
        {
            tableName = tableName.Substring(2, tableName.Length - 2);
        }
        else if (tableName.Contains("f3"))
        {
            tableName = tableName.Substring(2, tableName.Length - 2);
        }
        else if (tableName.Contains("f4"))
        {
            tableName = tableName.Substring(2, tableName.Length - 2);
        }
        else if (tableName.Contains("m1"))
        {
            tableName = tableName.Substring(2, tableName.Length - 2);
        }
        else if (tableName.Contains("m3"))
        {
            tableName = tableName.Substring(2, tableName.Length - 2);
        }
        else if (tableName.Contains("m4"))
        {
            tableName = tableName.Substring(2, tableName.Length - 2);
        }
        else if (tableName.Contains("m"))
        {
            tableName = tableName.Substring(1, tableName.Length - 1);
        }
        Dictionary<string ,CharacterAniInfo> infoList = AnimationManager.Inst.GetCharacterAniListForTable("anitable_" + tableName, m_Figure);
        for (int i = 0; i < names.Length; i++)
        {
            if (m_aniList.ContainsKey(names[i]) == true)
            {
                // On a ride the SpecialEmotion clip is not loaded into the body controller, but
                // the loop below still records its animator string.
                if (m_order == AnimationOrder.Acc_Ride)
                {
                    if (names[i] != "SpecialEmotion")
                    {
                        // A name missing from the table is logged, then the indexer below throws
                        // KeyNotFoundException.
                        if (infoList.ContainsKey(names[i]) == false)
                        {
                            Debug.LogError("애니메이션명:" + names[i] + ",테이블명:" + tableName);
                        }
                        LoadAnimation(infoList[names[i]], names[i]);
                        while (m_IsLoadCheck)
                        {
                            yield return null;
                        }
                    }
                }
                else
                {
                    if (infoList.ContainsKey(names[i]) == false)
                    {
                        Debug.LogError("애니메이션명:" + names[i] + ",테이블명:" + tableName);
                    }
                    LoadAnimation(infoList[names[i]], names[i]);
                    while (m_IsLoadCheck)
                    {
                        yield return null;
                    }
                }


                // Index 0 to 2 count idle clips, 3 (Walk) needs nothing further, 4 and 5 enable
                // the walk begin/end transitions, 6 stores the special animation name.
                if (i < 3)
                {
                    idleCount++;
                }
                else if (i == 4)
                {
                    m_HaveWalkBeginMotion = true;
                }
                else if (i == 5)
                {
                    m_HaveWalkEndMotion = true;
                }
                else if (i == 6)
                {
                    if (infoList.ContainsKey(names[i]) == false)
                    {
                        Debug.LogError("애니메이션명:" + names[i] + ",테이블명:" + tableName);
                    }
					// 내 모습이면 스페셜 애니메이션 정보 저장-슈퍼슬롯 알림용
					if (m_charInfo.m_UID == PlayerInfo.Inst.m_UID)
					{
                        PlayerInfo.Inst.m_SpecialAnimationName = infoList[names[i]].AnimatorString;
					}
                    special = infoList[names[i]].AnimatorString;
                }
            }
        }

        yield return StartCoroutine(Co_SetRuntimeAnimatorController(m_aoc, controllerName));

        // The idle set copies names[0] to names[idleCount-1], e.g. Stand1 and Stand2 present gives
        // a two-clip set.
        m_IdleArray = new CharacterAniInfo[idleCount];
        for (int i = 0; i < idleCount; i++)
        {
            if (infoList.ContainsKey(names[i]) == false)
            {
                Debug.LogError("애니메이션명:" + names[i] + ",테이블명:" + tableName);
            }
            m_IdleArrays[0][i] = infoList[names[i]];
        }

        if (m_HaveWalkBeginMotion == true)
        {
            if (infoList.ContainsKey(names[4]) == false)
            {
                Debug.LogError("애니메이션명:" + names[4] + ",테이블명:" + tableName);
            }
            m_WalkBegin = infoList[names[4]];
        }

        if (m_HaveWalkEndMotion == true)
        {
            if (infoList.ContainsKey(names[5]) == false)
            {
                Debug.LogError("애니메이션명:" + names[5] + ",테이블명:" + tableName);
            }
            m_WalkEnd = infoList[names[5]];
        }

        // A special emotion needs the ride's transform, so a ride object must exist whenever the
        // table provides SpecialEmotion.
        if (special != string.Empty)
        {
            if (infoList.ContainsKey(names[6]) == false)
            {
                Debug.LogError("애니메이션명:" + names[6] + ",테이블명:" + tableName);
            }
            m_SpecialEmotion = infoList[names[6]];

            m_dummy = m_RideGO.transform;
            m_body = m_BodyGO.transform;
            m_bipResetScript = m_body.GetComponent<ResetBIP>();
        }
        m_ShopBuy = null;
        m_ShopBuyHair = null;

        for (int i = 0; i < preABInfo.Count; i++)
        {
            AssetBundleLoader.Inst.UnloadDecryptedAsset(preABInfo[i]);
            m_loadedAniInfo.Remove(preABInfo[i]);
        }
        preABInfo.Clear();

        // One second passes before NowChagingAnimation drops; this rebuild then always resumes
        // idle or walk, whether or not a reload was requested.
        yield return Yielders.GetSecond(1.0f);
        this.NowChagingAnimation = false;
        m_changedAnimation = true;
        ChangeNowState();
        if (m_ReLoadAni == true)
        {
            m_ReLoadAni = false;
        }
    }

    /// <summary>
    /// Rebuilds the Base controller for a dual ride from the table chosen by the ride name, figure
    /// and role. It follows SetSpecialController's steps but tests names against the table itself,
    /// binds the controller directly, keeps DualRideAniLoading raised for the whole load, and for
    /// the local player mirrors that flag into WaitingRoomState.
    /// </summary>
    private IEnumerator SetDualRideController(DualRideAniType _type)
    {
        m_AniState = AniState.None;
        DualRideAniLoading = true;
        StopAnimation_Ride();
        // Clearing the list means the next SetAnimationController call never matches it by
        // reference and always rebuilds.
        m_aniList = null;

        if(PlayerInfo.Inst.m_UID == m_charInfo.m_UID)
        {
            Singleton<WaitingRoomState>.Inst.m_PlayerDualRideAniLoading = true;
        }

        RuntimeAnimatorController rac = Resources.Load("AniCtrl/Base") as RuntimeAnimatorController;
        m_preTrigger = string.Empty;
        string controllerName = rac.name;
        m_aoc.runtimeAnimatorController = rac;

        string special = string.Empty;
        List<ABInfo> preABInfo = new List<ABInfo>();
        for (int i = 0; i < m_loadedAniInfo.Count; i++)
        {
            preABInfo.Add(m_loadedAniInfo[i]);
        }

        string[] names = new string[] { "Stand1", "Stand2", "Stand3", "Walk", "WalkBegin", "WalkEnd", "SpecialEmotion" };
        int idleCount = 0;
        m_HaveWalkBeginMotion = false;
        m_HaveWalkEndMotion = false;

		// 내 모습이면 스페셜 애니메이션 정보 초기화-슈퍼슬롯 알림용
		if (m_charInfo.m_UID == PlayerInfo.Inst.m_UID)
		{
            PlayerInfo.Inst.m_SpecialAnimationName = string.Empty;
		}

        Dictionary<string ,CharacterAniInfo> infoList = AnimationManager.Inst.GetDualAniListForTable(m_charInfo.m_DualRideName, m_Figure, _type);
        for (int i = 0; i < names.Length; i++)
        {
            if (infoList.ContainsKey(names[i])==true)
            {
                if (m_order == AnimationOrder.Acc_Ride)
                {
                    if (names[i] != "SpecialEmotion")
                    {
                        // Raised here although LoadAnimation raises it again, so the wait below
                        // cannot pass early.
                        m_IsLoadCheck = true;
                        if(infoList.ContainsKey(names[i])==false)
                        {
                            Debug.LogError("애니메이션명:" + names[i] + ",테이블명:" + m_charInfo.m_DualRideName);
                        }
                        LoadAnimation(infoList[names[i]], names[i]);
                        while (m_IsLoadCheck)
                        {
                            yield return null;
                        }
                    }
                }
                else
                {
                    if (infoList.ContainsKey(names[i]) == false)
                    {
                        Debug.LogError("애니메이션명:" + names[i] + ",테이블명:" + m_charInfo.m_DualRideName);
                    }
                    LoadAnimation(infoList[names[i]], names[i]);
                    while (m_IsLoadCheck)
                    {
                        yield return null;
                    }
                }


                if (i < 3)
                {
                    idleCount++;   
                }
                else if (i == 4)
                {
                    m_HaveWalkBeginMotion = true;
                }
                else if (i == 5)
                {
                    m_HaveWalkEndMotion = true;
                }
                else if (i == 6)
                {
                    if (infoList.ContainsKey(names[i]) == false)
                    {
                        Debug.LogError("애니메이션명:" + names[i] + ",테이블명:" + m_charInfo.m_DualRideName);
                    }
					// 내 모습이면 스페셜 애니메이션 정보 저장-슈퍼슬롯 알림용
					if (m_charInfo.m_UID == PlayerInfo.Inst.m_UID)
					{
                        PlayerInfo.Inst.m_SpecialAnimationName = infoList[names[i]].AnimatorString;
					}
                    special = infoList[names[i]].AnimatorString;
                }
            }
        }

        if(m_MainAnimator == null)
        {
            Debug.LogError("CharAni+<SetDualRideController> : m_MainAnimator == null");
        }
        m_MainAnimator.runtimeAnimatorController = m_aoc;
        m_MainAnimator.runtimeAnimatorController.name = controllerName;

        // Solo and master roles wait for the renderer to finish initializing; slave roles continue
        // at once.
        if(_type != DualRideAniType.SLAVE && _type != DualRideAniType.SLAVE_KID)
        {
            while (!m_charRnd.isInitialized)
                yield return Yielders.EndOfFrame;
        }

        m_IdleArray = new CharacterAniInfo[idleCount];
        for (int i = 0; i < idleCount; i++)
        {
            if (infoList.ContainsKey(names[i]) == false)
            {
                Debug.LogError("애니메이션명:" + names[i] + ",테이블명:" + m_charInfo.m_DualRideName);
                // A missing entry logs and stops the coroutine here, before the old bundles are
                // released and before the loading flags drop.
                yield break;
            }
            m_IdleArrays[0][i] = infoList[names[i]];
        }

        if (m_HaveWalkBeginMotion == true)
        {
            if (infoList.ContainsKey(names[4]) == false)
            {
                Debug.LogError("애니메이션명:" + names[4] + ",테이블명:" + m_charInfo.m_DualRideName);
                yield break;
            }
            m_WalkBegin = infoList[names[4]];
        }

        if (m_HaveWalkEndMotion == true)
        {
            if (infoList.ContainsKey(names[5]) == false)
            {
                Debug.LogError("애니메이션명:" + names[5] + ",테이블명:" + m_charInfo.m_DualRideName);
                yield break;
            }
            m_WalkEnd = infoList[names[5]];
        }

        if (special != string.Empty)
        {
            if (infoList.ContainsKey(names[6]) == false)
            {
                Debug.LogError("애니메이션명:" + names[6] + ",테이블명:" + m_charInfo.m_DualRideName);
                yield break;
            }
            m_SpecialEmotion = infoList[names[6]];

            m_dummy = m_RideGO.transform;
            m_body = m_BodyGO.transform;
            m_bipResetScript = m_body.GetComponent<ResetBIP>();
        }
        m_ShopBuy = null;
        m_ShopBuyHair = null;

        for (int i = 0; i < preABInfo.Count; i++)
        {
            AssetBundleLoader.Inst.UnloadDecryptedAsset(preABInfo[i]);
            m_loadedAniInfo.Remove(preABInfo[i]);
        }
        preABInfo.Clear();

        if(PlayerInfo.Inst.m_UID == m_charInfo.m_UID)
        {
            Singleton<WaitingRoomState>.Inst.m_PlayerDualRideAniLoading = false;
        }

        // Rebinds body and ride together, then waits a second before allowing walks and emotions
        // again.
        Rebind_Ride();
        yield return Yielders.GetSecond(1.0f);
        DualRideAniLoading = false;
        this.NowChagingAnimation = false;
        m_changedAnimation = true;
        ChangeNowState();
    }

    #region RuntimeAnimatorController 변경과정 중 Debug
    /// <summary>
    /// Binds a controller and waits for readiness: the renderer's loading is polled every 0.1 s,
    /// then the main animator's and renderer's initialization are checked each end of frame.
    /// Callers yield on this before touching idle data.
    /// </summary>
    private IEnumerator Co_SetRuntimeAnimatorController(RuntimeAnimatorController _rac, string _controllerName)
    {
        m_MainAnimator.runtimeAnimatorController = _rac;
        m_MainAnimator.runtimeAnimatorController.name = _controllerName;

        Rebind_Ride();
        while(m_charRnd.NowLoading)
            yield return Yielders.GetSecond(0.1f);
        while (!m_MainAnimator.isInitialized)
            yield return Yielders.EndOfFrame;
        while (!m_charRnd.isInitialized)
            yield return Yielders.EndOfFrame;
    }
    #endregion

    /// <summary>
    /// Starts playback after a rebuild. It does nothing while a rebuild runs, and nothing unless a
    /// rebuild finished or isChange is passed. It begins at idle index 0 (or the walk state),
    /// schedules NextIdle after that clip's PlayTime, restarts any VIP emotion and asks the waiting
    /// room to reset emotion animations.
    /// </summary>
    public void SetAnimation(bool isChange = false)
    {
        if (this.NowChagingAnimation == true)
        {
            return;
        }
        
        // m_changedAnimation is not cleared here, so later calls without isChange also pass until
        // the next rebuild starts.
        if (this.m_changedAnimation == false && isChange == false)
        {
            return;
        }

        if (m_IsBuyShop == true)
        {
            m_IsBuyShop = false;
        }

        PreIndex = 0;
        if (this.m_isWalking == true)
        {
            this.PlayAni(AniState.Walk, true);
        }
        else
        {
            // Play, not a trigger, so the first idle starts at once on the new controller.
            CharacterAniInfo info = m_IdleArray[PreIndex];
            ChangePlayAnimation(info.AniType, false);
            Invoke("NextIdle", info.PlayTime);
        }
        ResetVIPEmotionAni();

        Singleton<WaitingRoomState>.Inst.NeedEmotionAnimationReset = true;
    }

    /// <summary>
    /// Same as StopAnimation except that the renderer stops its ride animation instead of its mesh
    /// animation.
    /// </summary>
    public void StopAnimation_Ride()
    {
        if (m_charRnd != null)
        {
            m_charRnd.StopRideAni();
        }

        if (m_MainAnimator != null)
        {
            m_MainAnimator.Stop();
        }
    }

    private void StopAnimation()
    {
        if (m_charRnd != null)
        {
            m_charRnd.StopMeshAni();
        }

        if (m_MainAnimator != null)
        {
            m_MainAnimator.Stop();
        }
    }

    private void Rebind()
    {
        // Both rebind helpers reset a pending trigger before Rebind so it cannot fire on the
        // rebound animator; they differ only in the renderer call.
        if (m_charRnd != null)
        {
            m_charRnd.Rebind();
        }

        if (m_MainAnimator != null)
        {
            if (m_preTrigger != string.Empty)
            {
                m_MainAnimator.ResetTrigger(m_preTrigger);
                m_preTrigger = string.Empty;
            }
            m_MainAnimator.Rebind();
        }
    }

    private void Rebind_Ride()
    {
        if (m_charRnd != null)
        {
            m_charRnd.Rebind_Ride();
        }

        if (m_MainAnimator != null)
        {
            if (m_preTrigger != string.Empty)
            {
                m_MainAnimator.ResetTrigger(m_preTrigger);
                m_preTrigger = string.Empty;
            }
            m_MainAnimator.Rebind();
        }
    }

    /// <summary>
    /// Dispatches a state change and records it in m_AniState. Rare-blocked idle and repeated
    /// couple-page or shop requests return before the state is recorded; Walk only calls Walk when
    /// the walking flag would change.
    /// </summary>
    public void PlayAni(AniState _aniState, bool _isTrigger, bool _isOn = true)
    {
        switch (_aniState)
        {
            case AniState.Walk:
                {
                    if (m_isWalking != _isOn)
                    {
                        Walk(_isOn);
                    }
                }
                break;
            case AniState.IdleStart:
                {
                    if (isPlayRareAni == true || isReadyRareAni == true)
                        return;

                    // -1 lets PlayIdle pick any idle index, including 0.
                    PreIndex = -1;

                    PlayIdle(_isTrigger);
                }
                break;
            case AniState.CouplePage:
                {
                    if (m_AniState == AniState.CouplePage)
                    {
                        return;
                    }
                    // 커플란 정면 모션 처리가 너무 이상했음-기획에서 모션 뒤집지 않기로 함
                    ChangePlayAnimation("Stand1", _isTrigger);
                    //애니메이션이 변화하는것보다 loop가 빨라서 문재가생김 그래서 동기화시킴
                    for (int i = 0, count = m_coupleObjList.Count; i < count; ++i)
                    {
                        // Each couple object's Animator is put into Stand1 in the same frame as
                        // the body so their loops stay aligned; the face uses the first pose's
                        // type.
                        Animator animator = m_coupleObjList[i].GetComponent<Animator>();

                        if(animator != null)
                        {
                            animator.Play("Stand1");
                        }
                    }
                    PlayFacialAni(this.m_coupleIdle[0].AniType, true);
                }
                break;
            case AniState.Shop:
                {
                    if (m_AniState == AniState.Shop)
                    {
                        return;
                    }
                    // Shop refuses to run again while a purchase animation is active or outside
                    // plain order.
                    Shop(_isOn);
                }
                break;
            case AniState.Rare:
                {
                    Play_RareAni();
                }
                break;
        }
        m_AniState = _aniState;
    }

    /// <summary>
    /// Solo emotion. While a rebuild or dual-ride load runs, the request is retried by
    /// WaitPlayEmotion once both flags clear; while walking it is dropped. m_setEndPos stays false,
    /// so EndEmotion does not move the character or touch the camera.
    /// </summary>
    public void PlayAni(int _emotionID, EMOTION_TYPE _type, string _nickName)
    {
        if (NowChagingAnimation == true)
        {
            //NowChagingAnimation이 끝난 다음어 다시 시작할 수 있게
            StartCoroutine(WaitPlayEmotion(_emotionID, _type, _nickName));
            return;
        }
        if (m_isWalking == true)
        {
            return;
        }
        if (DualRideAniLoading == true)
        {
            //NowChagingAnimation이 끝난 다음어 다시 시작할 수 있게
            StartCoroutine(WaitPlayEmotion(_emotionID, _type, _nickName));
            return;
        }

        this.m_EmotionType = _type;
        this.m_nickName = _nickName;
        // Ends any pending retry and earlier emotion coroutine before the new one starts.
        StopAllCoroutines();
        m_LoadingEmotion = true;
        m_isSender = true;
        m_setEndPos = false;

        EmotionInfo emotionInfo = EmotionManager.Inst.GetEmotionInfo(_emotionID);
        // Special emotions pass false for the normal-emotion flag.
        SetEmotionAniInfoPlay(emotionInfo.EmotionName, emotionInfo.ObjType, _type != EMOTION_TYPE.SPECIAL ? true : false);
        m_AniState = AniState.Emotion;
    }

    public void PlayAni(int _emotionID, EMOTION_TYPE _type, string _nickName, bool isSender)
    {
        // Paired emotion. A running rebuild drops the request, walking is stopped first (the local
        // player's joystick touch is cancelled too), and a dual-ride load defers it through
        // WaitPlayEmotion.
        var isplayer = m_charInfo.Player;

        if (NowChagingAnimation == true)
        {
            DEBUG.Log("애니메이션 로딩 중이라 이모션 취소됨.");
            return;
        }
        if (m_isWalking == true)
        {
            DEBUG.Log("걷기 애니메이션 취소");
            if(isplayer == true)
            {
                var joystick = FindObjectOfType<Joystick>();
                if(joystick != null)
                {
                    joystick.CancelTouch(isUpDownEmotion: false);
                }
            }
            PlayAni(AniState.Walk, false);
        }

        if (DualRideAniLoading == true)
        {
            // NowChagingAnimation이 끝난 다음어 다시 시작할 수 있게
            StartCoroutine(WaitPlayEmotion(_emotionID, _type, _nickName, isSender));
            return;
        }
        
        // 그룹, 커플은 터치못하게 막기
        if (isplayer)
        TouchCtrl.setTouchUI(false);

        // m_setEndPos makes EndEmotion restore touch and camera for the player and snap the
        // character's X to its Bip01 bone.
        this.m_EmotionType = _type;
        this.m_nickName = _nickName;
        StopAllCoroutines();
        m_LoadingEmotion = true;
        // A receiver (isSender false) looks its animation up under the offset figure value in
        // SetEmotionAniInfoPlay.
        m_isSender = isSender;
        m_setEndPos = true;

        EmotionInfo emotionInfo = EmotionManager.Inst.GetEmotionInfo(_emotionID);
        SetEmotionAniInfoPlay(emotionInfo.EmotionName, emotionInfo.ObjType, true);
        m_AniState = AniState.Emotion_Twin;
    }

    // 그룹감정표현
    public void PlayAni(int _GrouID, int posIndex)
    {
        // Group emotion: the position index picks this character's pose name from the group entry.
        // The shared board's effect is played, and EndEmotion later destroys the board because
        // m_setEndPos is false while isGroupAnimationState is true.
        if (m_isWalking == true)
        {
            PlayAni(AniState.Walk, false);
        }

        m_CancelIdle = false;
        GroupAniInfo info = EmotionManager.Inst.GetGroupEmotion(_GrouID);
        this.m_EmotionType = EMOTION_TYPE.GROUP;
        StopAllCoroutines();
        m_LoadingEmotion = true;
        m_isSender = true;
        m_setEndPos = false;
        DualRideAniLoading = false;

        isGroupAnimationState = true;

        EffectController effectCtrl = EmotionManager.Inst.GroupAniBoard.GetComponent<EffectController>();
        if (effectCtrl != null)
        {
            effectCtrl.Play();
        }

        SetEmotionAniInfoPlay(info.targetPosName[posIndex]);
        m_AniState = AniState.Emotion_Group;
    }
    
    public void PlayAni(int _emotionID, FIGURE target, bool isSender)
    {
        // A character with no figure yet cannot resolve a couple pose key.
        if(m_Figure == FIGURE.NONE)
        {
            return;
        }
        if (m_isWalking == true)
        {
            PlayAni(AniState.Walk, false);
        }

        m_CancelIdle = false;
        EmotionInfo info = EmotionManager.Inst.GetEmotionInfo(_emotionID);
        this.m_EmotionType = info.Type;
        StopAllCoroutines();
        DualRideAniLoading = false;

        m_LoadingEmotion = true;
        m_isSender = true;
        m_setEndPos = true;

        isGroupAnimationState = true;
        // isCoupleEmotion makes EndEmotion call CharCtrl.CheckArea once the pose ends.
        isCoupleEmotion = true;

        SetCoupleAniInfoPlay(info.couplePoseId, target, isSender);
        m_AniState = AniState.Emotion_Couple;
    }

    private void ChangePlayAnimation(string _name, bool _isTrigger)
    {
        // Controller emotion names are translated to their state name first, e.g. quiz "Success1"
        // plays "Success".
        if (m_contollerEmotionNames.ContainsKey(_name))
        {
            _name = m_contollerEmotionNames[_name];
        }

        // The trigger path lets the controller transition and remembers the trigger in
        // m_preTrigger so the next change, rebind or rebuild resets it; the other path jumps
        // straight to the state with Play and leaves no trigger behind. Either way listeners
        // receive the translated name.
        if (_isTrigger == true)
        {
            if (m_charRnd != null)
            {
                m_charRnd.PlayMeshAni(_name);
            }

            if (m_MainAnimator != null)
            {
                if (m_preTrigger != string.Empty)
                {
                    m_MainAnimator.ResetTrigger(m_preTrigger);
                    m_preTrigger = string.Empty;
                }

                m_MainAnimator.SetTrigger(_name);
            }
            m_preTrigger = _name;
            PlayAniMethod(_name);
        }
        else
        {
            if (m_charRnd != null)
            {
                m_charRnd.PlayMeshAni_Immediately(_name);
            }

            if (m_MainAnimator != null)
            {
                if (m_preTrigger != string.Empty)
                {
                    m_MainAnimator.ResetTrigger(m_preTrigger);
                    m_preTrigger = string.Empty;
                }
                m_MainAnimator.Play(_name);
            }
            PlayAniMethod(_name);
        }
    }

    private void PlayIdle(bool _isTrigger = true)
    {
        // Idle is refused without an Animator, while walking (m_CancelIdle) or during a rebuild;
        // returning here also ends the NextIdle chain.
        if (m_MainAnimator == null || m_CancelIdle == true || NowChagingAnimation == true)
        {
            return;
        }
        CancelInvoke();
        m_charRnd.RemoveEmotonObj();

        int index;
        // With several clips a random index different from the previous one is drawn, e.g. three
        // clips after index 1 give 0 or 2; PreIndex -1 allows any. A single clip always uses 0.
        if (m_IdleArray.Length > 1)
        {
            index = -1;
            do
            {
                index = UnityEngine.Random.Range(0, m_IdleArray.Length);
            }
            while (index == PreIndex);
            PreIndex = index;
        }
        else
        {
            PreIndex = 0;
        }

        CharacterAniInfo info = m_IdleArray[PreIndex];

        if (_isTrigger)
        {
            ChangePlayAnimation(info.AniType, true);
        }
        else
        {
            //Core : 타유저가 다른 사람의 특수유저일 경우를 대비해서.
            CancelInvoke();
            // Play rather than a trigger, so the chosen idle starts immediately.
            ChangePlayAnimation(info.AniType, false);
        }
        currentEmotionName = string.Empty;
        PlayFacialAni(m_IdleArray[PreIndex].AniType);
        // Keeps the idle chain going: NextIdle runs after this clip's PlayTime and picks the next
        // clip.
        Invoke("NextIdle", info.PlayTime);

        m_AniState = AniState.IdleStart;
    }

    private void NextIdle()
    {
        // The chain stops while a rare effect is ready or playing; Co_PlayRare resumes idle or
        // walk when it ends.
        if (isPlayRareAni == true || isReadyRareAni == true)
            return;

        if (m_IsBuyShop == true)
        {
            m_IsBuyShop = false;
        }
        PlayIdle(true);
    }

    public void Walk_Slave(bool _isWalk)
    {
        // Only a slave follows the master's walk; the master calls this in Walk.
        if(m_charInfo.m_isDualRideSlave)
        {
            PlayAni(AniState.Walk, true, _isWalk);
        }
    }

    private void Walk(bool _isWalk)
    {
        // The flag is stored before the guards, so a walk requested during a rebuild or rare
        // effect is still what ChangeNowState resumes later.
        m_isWalking = _isWalk;
        if (m_MainAnimator == null)
        {
            return;
        }

        if (NowChagingAnimation == true)
        {
            return;
        }

        if (DualRideAniLoading == true)
        {
            return;
        }

        if (isPlayRareAni == true || isReadyRareAni == true)
            return;

        StopAllCoroutines();

        m_CancelIdle = false;
        CancelInvoke();

        if (m_charInfo.m_isDualRideMaster == true)
        {
            // The waiting room tracks the current slave; if its UID no longer matches, the stored
            // link is dropped and the walk is not forwarded.
            if (m_Char_WaitingRoom != null && m_Char_WaitingRoom.DualRideSlaveUID != m_SlaveAni.m_charInfo.m_UID)
            {
                m_SlaveAni = null;
                m_Char_WaitingRoom = null;
            }

            if (m_SlaveAni != null)
            {
                m_SlaveAni.Walk_Slave(_isWalk);
            }
        }

        // Walking cancels pending emotion clip loads and ends the emotion name.
        if (m_LoadingEmotion == true)
        {
            UnLoadingEmotion();
        }
        currentEmotionName = string.Empty;

        if (_isWalk == true)
        {
            m_charRnd.RemoveEmotonObj();

            if (IsPlayEmotion == true && m_EmotionType != EMOTION_TYPE.SPECIAL)
            {
                if (m_order == AnimationOrder.Acc_Ride)
                {
                    if (m_charInfo.m_isDualRideSlave == false)
                    {
                        SetRideObjectActive(true);
                    }
                }
            }
            // m_CancelIdle keeps PlayIdle from interrupting the walk until walking stops.
            m_CancelIdle = true;

            if (m_charInfo.m_isDualRideSlave == false)
            {
                if (m_RideGO != null)
                {
                    if (m_RideGO.activeSelf == false)
                    {
                        if (m_charInfo.m_isDualRideSlave == false)
                        {
                            SetRideObjectActive(true);
                        }
                    }
                }
            }

            // With a begin clip the walk loop is triggered at 95% of its PlayTime, e.g. 0.8 s
            // gives 0.76 s.
            if (m_HaveWalkBeginMotion == true)
            {
                ChangePlayAnimation("WalkBegin", true);
                Invoke("LoopWalk", m_WalkBegin.PlayTime * 0.95f);
            }
            else
            {
                ChangePlayAnimation("Walk", true);
            }
            PlayFacialAni("Walk");
        }
        else if (m_HaveWalkEndMotion == true)
        {
            // Idle resumes at half the end clip's PlayTime, e.g. 1.2 s gives 0.6 s; GetWalkEndTime
            // reports the same delay.
            ChangePlayAnimation("WalkEnd", true);
            Invoke("EndWalk", m_WalkEnd.PlayTime * 0.5f);
        }
        else
        {
            m_CancelIdle = false;
            PlayAni(AniState.IdleStart, true);
        }
    }

    public float GetWalkEndTime()
    {
        // 0 outside ride order; on a ride, half of WalkEnd's PlayTime when it exists, otherwise
        // 0.5 s.
        float _time = 0f;
        if (this.m_order == AnimationOrder.Acc_Ride)
        {
            if (m_HaveWalkEndMotion == true)
            {
                _time = m_WalkEnd.PlayTime * 0.5f;
            }
            else
            {
                _time = 0.5f;
            }
        }
        return _time;
    }

    private void LoopWalk()
    {
        ChangePlayAnimation("Walk", true);
    }

    private void EndWalk()
    {
        m_CancelIdle = false;
        PlayAni(AniState.IdleStart, true);
    }


    private void Shop(bool _isOn)
    {
        // Purchase animations run only in plain order, and not over one already playing;
        // m_IsBuyShop is cleared by NextIdle or SetAnimation.
        if (m_MainAnimator == null)
        {
            return;
        }

        if (m_IsBuyShop == true)
        {
            return;
        }

        if (m_order != AnimationOrder.None)
        {
            return;
        }

        m_IsBuyShop = true;
        float _time = 0f;
        if (_isOn == true)
        {
            _time = m_ShopBuy.PlayTime;
            ChangePlayAnimation("ShopBuy", true);
            // m_preTrigger now holds "ShopBuy", set by the trigger call just above, so the face
            // follows the same name.
            PlayFacialAni(m_preTrigger);
        }
        else
        {
            _time = m_ShopBuyHair.PlayTime;
            ChangePlayAnimation("ShopBuyHair", true);
        }
        CancelInvoke();
        // Idle resumes once the purchase clip has had its full PlayTime.
        Invoke("NextIdle", _time);
    }

    #region Emotion
    private IEnumerator WaitPlayEmotion(int _emotionID, EMOTION_TYPE _type, string _nickName)
    {
        // Polls each end of frame until neither flag is set, then replays the original request.
        // Any StopAllCoroutines in the meantime cancels the retry.
        while (NowChagingAnimation == true || DualRideAniLoading == true)
        {
            yield return Yielders.EndOfFrame;
        }
        PlayAni(_emotionID, _type, _nickName);
    }
    
    private IEnumerator WaitPlayEmotion(int _emotionID, EMOTION_TYPE _type, string _nickName, bool isSender)
    {
        while (NowChagingAnimation == true || DualRideAniLoading == true)
        {
            yield return Yielders.EndOfFrame;
        }
        PlayAni(_emotionID, _type, _nickName, isSender);
    }
    
    public void PlayEmotion(string emotionName, int objType = -1, float _blendingTime = 0.95f, bool isRebind = true, bool _isLoop = false, bool _isFacialAniLoop = false)
    {
        // Only a dual-ride load defers this emotion; a running plain rebuild does not.
        if (DualRideAniLoading == true)
        {
            //로딩중일때는 loading이 끝난 다음에 재생시켜줌
            StartCoroutine(WaitPlayEmotion(emotionName, objType));
            return;
        }

        // The missing manager is only logged; the lookup on the next line still runs.
        if(EmotionManager.Inst == null)
        {
            Debug.LogError("Not PlayEmotion EmotionManager");
        }
        EmotionAniInfo aniInfo = EmotionManager.Inst.GetEmotionAniInfo(emotionName, m_Figure);

        if (aniInfo == null)
        {
            return;
        }

        m_LoadingEmotion = true;
        m_isSender = true;
        m_setEndPos = false;
        StopAllCoroutines();
        ABInfo[] objABInfo = new ABInfo[0];
        string[] objBip = new string[0];
        // At most one attached object and bone are passed on, taken from the emotion entry.
        if (aniInfo.Obj_Info != null)
        {
            objABInfo = new ABInfo[1] { aniInfo.Obj_Info };
            objBip = new string[1] { aniInfo.Add_BIP };
        }
        // The emotion ends at this fraction of its PlayTime, e.g. the default 0.95 on a 2.0 s clip
        // ends it at 1.9 s.
        float blendingTime = _blendingTime;
        
        StartCoroutine(PlayEmotionAni(aniInfo, objABInfo, objBip, emotionName, aniInfo.PlayTime, objType, true, blendingTime, isRebind, _isLoop, _isFacialAniLoop));
    }
    
    private IEnumerator WaitPlayEmotion(string emotionName, int objType)
    {
        while (NowChagingAnimation == true || DualRideAniLoading == true)
        {
            yield return Yielders.EndOfFrame;
        }
        PlayEmotion(emotionName, objType);
    }

    void PlayVIPEmotionAniInfoPlay(int emotionid, int objType = -1, bool isNoramlEmotion = true)
    {
        // A missing entry is passed on as null; PlayVIPEmotionAni then re-shows the ride and
        // exits.
        EmotionAniInfo aniInfo = null;
        aniInfo = EmotionManager.Inst.GetEmotionAniInfo(emotionid, m_Figure);
        ABInfo[] objABInfo = new ABInfo[0];
        string[] objBip = new string[0];
        if (aniInfo != null && aniInfo.Obj_Info != null)
        {
            objABInfo = new ABInfo[1] { aniInfo.Obj_Info };
            objBip = new string[1] { aniInfo.Add_BIP };
        }
        StartCoroutine(PlayVIPEmotionAni(aniInfo, objABInfo, objBip, aniInfo != null ? aniInfo.EmotionType : null, aniInfo != null ? aniInfo.PlayTime : 0f, objType, true));
    }

    public void PlayVIPEmotionAniInfoPlay(int[] _emotionIDs,System.Action emotionComplet ,int objType = -1, bool isNoramlEmotion = true)
    {
        // The completion callback is stored first so PlayVIPEmotionAni can call it once the clip
        // starts.
        actionSetEmotionComplet = emotionComplet;

        //로딩중 체크!!! 로딩 시간 체크이므로 아무 작업도 하지 않음.
        if (_emotionIDs != null && m_PlayEmoionID != 0 
            && m_PlayEmoionID == _emotionIDs[m_CurrentEmotionCount])
        {
            // The same emotion ID already in progress is not restarted.
            return;
        }

        // m_CurrentEmotionCount is only ever set to 0 in this class, so the first ID of the array
        // is the one played.
        m_CurrentEmotionCount = 0;
        m_VIPEmotions = _emotionIDs;
        m_PlayEmoionID = m_VIPEmotions[m_CurrentEmotionCount];
        PlayVIPEmotionAniInfoPlay(m_VIPEmotions[m_CurrentEmotionCount], objType,isNoramlEmotion);
    }

    // 감정표현 중복제거 용도, 테이블 교체시 무조건 호출해야함..
    public void ResetVIPEmotionAni()
    {
        // SetAnimation calls this after each change so an active VIP emotion restarts on the new
        // controller; without stored IDs it does nothing.
        if (m_VIPEmotions == null || m_VIPEmotions.Length == 0)
        {
            return;
        }

        m_CurrentEmotionCount = 0;
        m_PlayEmoionID = m_VIPEmotions[m_CurrentEmotionCount];
        PlayVIPEmotionAniInfoPlay(m_VIPEmotions[m_CurrentEmotionCount], -1);
    }



    public void EndVIPEmotionAniInfoPlay()
    {
        // Clearing the callback and IDs stops ResetVIPEmotionAni from restarting it; EndVIPEmotion
        // then returns the character to idle.
        actionSetEmotionComplet = null;
        m_VIPEmotions = null;
        m_PlayEmoionID = 0;
        EndVIPEmotion();
    }


    void SetEmotionAniInfoPlay(string emotionName, int objType = -1, bool isNoramlEmotion = true)
    {
        EmotionAniInfo aniInfo = null;
        // Senders look up their own figure; receivers use the figure value offset by 8.
        if (m_isSender == true)
        {
            aniInfo = EmotionManager.Inst.GetEmotionAniInfo(emotionName, m_Figure);

            Vector3 tempPosition = transform.localPosition;
            DEBUG.Log(tempPosition.ToString());

            DEBUG.Log(m_BodyGO.transform.localPosition.ToString());
        }
        else
        {
            aniInfo = EmotionManager.Inst.GetEmotionAniInfo(emotionName, m_Figure + 8);
        }
        ABInfo[] objABInfo = new ABInfo[0];
        string[] objBip = new string[0];
        // A null entry still starts the coroutine, with play time 0; it returns at once.
        if (aniInfo != null && aniInfo.Obj_Info != null)
        {
            objABInfo = new ABInfo[1] { aniInfo.Obj_Info };
            objBip = new string[1] { aniInfo.Add_BIP };
        }
        // 새로 만든 감정표현
        StartCoroutine(PlayEmotionAni(aniInfo, objABInfo, objBip, emotionName, aniInfo != null ? aniInfo.PlayTime : 0f, objType, true));
    }
    
    // 새로만든 커플포즈
    void SetCoupleAniInfoPlay(int poseID, FIGURE target, bool isSender)
    {
        // Couple pose played as an emotion: the starter key is used when the target has it,
        // otherwise the role key; if the chosen key is missing an OK popup shows and
        // FailAnimationLoading is set. Only the first pose of the list is played, with its objects
        // loaded unencrypted (false).
        var figureFormStr = CustomFunction.GetFigureFormString(m_Figure);
        var keyStr = string.Empty;
        var keyStarterStr = string.Format("{0}_ST_{1}", poseID, figureFormStr);
        if (CoupleAniManager.Inst.IsExistCouplePoseAni(keyStarterStr, target))
        {
            keyStr = keyStarterStr;
        }
        else
        {
            keyStr = string.Format("{0}_{1}_{2}", poseID, isSender ? "S" : "T", figureFormStr);
        }
        if (CoupleAniManager.Inst.IsExistCouplePoseAni(keyStr, target) == false)
        {
            UIManager.Inst.Popup_OK("오류 코드 300201");
            FailAnimationLoading = true;
            return;
        }

        var coupleAni = CoupleAniManager.Inst.GetCouplePoseAniList(keyStr, target);
        var aniInfo = coupleAni[0];
        ABInfo[] objABInfo = new ABInfo[aniInfo.Obj_InfoList.Count];
        string[] objBip = new string[aniInfo.Obj_InfoList.Count];
        // Object bundles and target bones are paired by index.
        for (int i = 0; i < aniInfo.Obj_InfoList.Count; i++)
        {
            objABInfo[i] = aniInfo.Obj_InfoList[i];
            objBip[i] = aniInfo.Add_BipList[i];
        }

        StartCoroutine(PlayEmotionAni(aniInfo, objABInfo, objBip, aniInfo.AniType, aniInfo.PlayTime, -1, false));
    }

    private IEnumerator PlayEmotionAni(AniInfo_Base animAssetInfo, ABInfo[] objAssetInfo, string[] add_BIP, string emotionName, float playTime, int objType = -1, bool isObjectEncryption = true, float blendingTime = 0.95f, bool _isRebind = true, bool isLoop = false, bool isFacialAniLoop = false)
    {
        // Pending idle, walk and end timers are cancelled first so none fires during loading.
        CancelInvoke();
        isEndEmotion = false;
        currentAnimTime = playTime * blendingTime;
        currentEmotionName = emotionName;
        m_charRnd.RemoveEmotonObj();

        // Snapshot of emotion bundles from earlier emotions; released once the new one is playing.
        List<ABInfo> preABInfo = new List<ABInfo>();
        for (int i = 0; i < m_loadedEmotionInfo.Count; i++)
        {
            preABInfo.Add(m_loadedEmotionInfo[i]);
        }
        // Emotions registered by the quiz rebuild are already controller states, so no clip or
        // object is loaded for them and their own state is triggered.
        bool isControllerEmotion = m_contollerEmotionNames.ContainsKey(emotionName);

        if (animAssetInfo == null)
        {
            yield break;
        }
        // Pending loads for the shared "Emotion" slot are cancelled so an older request cannot
        // overwrite the new clip.
        UnLoadingEmotion();

        if (!isControllerEmotion)
        {
            LoadAnimation(animAssetInfo, "Emotion");
            m_charRnd.LoadEmotionObj(objAssetInfo, add_BIP, objType, isObjectEncryption);
            // Waits until LoadAni has lowered m_IsLoadCheck and the renderer's emotion object
            // count reads 0.
            while (m_IsLoadCheck || m_charRnd.GetEmotionObjectCount != 0)
            {
                yield return Yielders.EndOfFrame;
            }
        }

        m_LoadingEmotion = false;// 그룹, 커플감정표현에선 필요함.

        // A walk started during loading ends the emotion here; the objects just loaded are
        // removed.
        if (m_isWalking == true)
        {
            m_charRnd.RemoveEmotonObj();
            yield break;
        }

        // 감정표현 시작시 걷기 애니메이션이 true일 시에 isIdle에서 walk로 트리거를 넘겨서
        // 만약 감정표현을 시작시 플레이어가 이동 상태라면
        // 감정표현을 반복하면 걷기 모션도 반복해서 재생되는 상태를 만든다.

        m_CancelIdle = false;
        CancelInvoke();
        if (_isRebind)
        {
            // The optional rebind resets the animator so the new "Emotion" clip is picked up; the
            // extra frame after initialization passes before playback.
            m_MainAnimator.Rebind();

            while (!m_MainAnimator.isInitialized)
            {
                yield return Yielders.EndOfFrame;
            }
            yield return Yielders.EndOfFrame;
        }

        // 혹여나 Rebind 도중 움직일 수 있으니 한번더..
        if (m_isWalking == true)
        {
            m_charRnd.RemoveEmotonObj();
            yield break;
        }

        PlayFacialAni(emotionName, false);
        IsPlayEmotion = true;

        float endEmotionTime = 0f;
        // A special emotion on a ride runs EndEmotion first, which resets the flags and starts
        // idle, turns touch off for half a second, then jumps straight to the Emotion state;
        // ride-attached objects stay visible.
        if (m_EmotionType == EMOTION_TYPE.SPECIAL && m_order == AnimationOrder.Acc_Ride)
        {
            m_charRnd.BipObjCheck_Ride(true);
            SetRideObjectActive(true);
            EndEmotion();
            TouchCtrl.setTouchUI(false);

            yield return Yielders.GetSecond(0.5f);
            TouchCtrl.setTouchUI(true);

            ChangePlayAnimation("Emotion", false);

            PlayEmotionObjectsAnimation();
        }
        else
        {
            // Other emotions hide ride-attached objects and, in ride order, the ride itself, which
            // EndEmotion shows again.
            m_charRnd.BipObjCheck_Ride(false);
            if (m_order == AnimationOrder.Acc_Ride)
            {
                SetRideObjectActive(false);
            }
            if (!isControllerEmotion)
            {
                ChangePlayAnimation("Emotion", true);

                PlayEmotionObjectsAnimation();
            }
            else
            {
                ChangePlayAnimation(emotionName, true);
            }
        }

        // A looping emotion schedules no EndEmotion; it runs until a walk or another request
        // replaces it.
        if(isLoop)
        {
            endEmotionTime = 0;
        }
        else
        {
            endEmotionTime = playTime * blendingTime;
        }

        // Faces loop either when the emotion name is configured as looping or when the caller asks
        // for it.
        if (CustomFunction.isLoopPlayFacial(emotionName) || isFacialAniLoop)
        {
            PlayFacialAni(emotionName, true);
        }
        IsPlayEmotion = true;
        // Previous emotion bundles are released only after the new clip is playing.
        for (int i = 0; i < preABInfo.Count; i++)
        {
            AssetBundleLoader.Inst.UnloadDecryptedAsset(preABInfo[i]);
            m_loadedEmotionInfo.Remove(preABInfo[i]);
        }
        preABInfo.Clear();

        if(animAssetInfo != null && isLoop == false)
        {
                Invoke("EndEmotion", endEmotionTime);
        }
    }


    private void PlayEmotionObjectsAnimation()
    {
        // Each emotion object's Animator is put into Stand1 so the objects start together with the
        // body.
        GameObject[] arr = m_charRnd.GetEmotionObjectList;
        if (arr != null)
        {
            for (int i = 0; i < arr.Length; ++i)
            {
                Animator animator = arr[i].GetComponentInChildren<Animator>();
                if (animator != null)
                {
                    animator.Play("Stand1");
                }
            }
        }
    }

    /// <summary>
    /// Returns from an emotion to idle. It restores ride objects (not for special emotions),
    /// removes emotion objects, and then either ends a paired emotion (touch, camera, position
    /// snap) or cleans up a group board, checks the couple area when flagged, and resets the
    /// emotion flags.
    /// </summary>
    private void EndEmotion()
    {
        currentEmotionName = string.Empty;
        m_charRnd.BipObjCheck_Ride(true);

        if (m_FacialAni == null)
        {
            m_FacialAni = this.gameObject.GetComponentInChildren<FacialAni>();
            if (m_FacialAni != null)
            {
                m_FacialAni.SetRideName(m_RideName);
            }
        }

        IsPlayEmotion = false;
        if (m_EmotionType != EMOTION_TYPE.SPECIAL)
        {
            if (m_order == AnimationOrder.Acc_Ride)
            {
                SetRideObjectActive(true);
            }
        }
        m_charRnd.RemoveEmotonObj();

        if (m_setEndPos == true)
        {
            if (m_charInfo.Player == true)
            {
                TouchCtrl.setTouchUI(true);
                GetComponentInParent<TagetCamera>().SmoothMovingCamera();
            }
            // Only X is taken from the body's Bip01 bone so the root catches up with where the
            // animation left the body; Y and Z are kept.
            transform.position = new Vector3(m_BodyGO.transform.Find("Bip01").position.x, transform.position.y, transform.position.z);
            m_setEndPos = false;
            PlayAni(AniState.IdleStart, false);
        }
        else
        {
            // 그룹감정표현일 경우 그룹감정포즈를 보드를 없앤다. (지운다.)
            if (isGroupAnimationState == true)
            {
                if (EmotionManager.Inst.GroupAniBoard != null)
                {
                    Destroy(EmotionManager.Inst.GroupAniBoard);
                }

                if (m_charInfo.Player == true)
                {
                    TouchCtrl.setTouchUI(true);
                }
            }
            // Idle restarts with Play, not a trigger, so it replaces the emotion at once.
            PlayAni(AniState.IdleStart, false);
         
        }

        if (isCoupleEmotion)
        {
            GetComponent<CharCtrl>().CheckArea();
        }

        isGroupAnimationState = false;
        isEndEmotion = true;
        isCoupleEmotion = false;
        currentAnimTime = 0f;
    }

    private void ActiveRideObject(bool bActive)
    {
        // Applies only outside special emotions and only in ride order, mirroring EndEmotion's
        // ride handling.
        if (m_EmotionType == EMOTION_TYPE.SPECIAL) return;

        if (m_order != AnimationOrder.Acc_Ride) return;

        SetRideObjectActive(bActive);
    }

    /// <summary>
    /// VIP emotion: like PlayEmotionAni, but it always loads into the "Emotion" slot, always
    /// rebinds, plays without a trigger, schedules no EndEmotion and calls the stored completion
    /// callback once playing. EndVIPEmotionAniInfoPlay returns to idle.
    /// </summary>
    private IEnumerator PlayVIPEmotionAni(AniInfo_Base animAssetInfo, ABInfo[] objAssetInfo, string[] add_BIP, string emotionName, float playTime, int objType = -1, bool isObjectEncryption = true)
    {
        m_charRnd.RemoveEmotonObj();

        List<ABInfo> preABInfo = new List<ABInfo>();
        for (int i = 0; i < m_loadedEmotionInfo.Count; i++)
        {
            preABInfo.Add(m_loadedEmotionInfo[i]);
        }

        if (animAssetInfo == null)
        {
            ActiveRideObject(true);
            yield break;
        }
        UnLoadingEmotion();

        LoadAnimation(animAssetInfo, "Emotion");
        m_charRnd.LoadEmotionObj(objAssetInfo, add_BIP, objType, isObjectEncryption);
        // Same wait as in PlayEmotionAni: clip callback done and no emotion object outstanding.
        while (m_IsLoadCheck || m_charRnd.GetEmotionObjectCount != 0)
        {
            yield return Yielders.EndOfFrame;
        }
        m_LoadingEmotion = false;

        if (m_isWalking == true)
        {
            m_charRnd.RemoveEmotonObj();
            yield break;
        }

        m_CancelIdle = false;

        //Core :: 강제 Rebind
        CancelInvoke();
        // The rebind is unconditional here, followed by an initialization wait and one extra
        // frame.
        m_MainAnimator.Rebind();
        while (!m_MainAnimator.isInitialized)
        {
            yield return Yielders.EndOfFrame;
        }
        yield return Yielders.EndOfFrame;
        // 혹여나 Rebind 도중 움직일 수 있으니 한번더..
        if (m_isWalking == true)
        {
            m_charRnd.RemoveEmotonObj();
            yield break;
        }

        PlayFacialAni(emotionName,true);
        IsPlayEmotion = true;

        float endEmotionTime = 0f;
        {
            m_charRnd.BipObjCheck_Ride(false);
            if (m_order == AnimationOrder.Acc_Ride)
            {
                SetRideObjectActive(false);
            }

            ChangePlayAnimation("Emotion", false);

            endEmotionTime = playTime * 0.95f;

            PlayFacialAni(emotionName, true);
        }

        IsPlayEmotion = true;

        for (int i = 0; i < preABInfo.Count; i++)
        {
            AssetBundleLoader.Inst.UnloadDecryptedAsset(preABInfo[i]);
            m_loadedEmotionInfo.Remove(preABInfo[i]);
        }
        preABInfo.Clear();
    
        // Completion is reported once the clip is playing, not when it ends.
        if (actionSetEmotionComplet != null)
        {
            actionSetEmotionComplet();
        }
    }

    private void EndVIPEmotion()
    {
        if (m_charRnd != null)
        {
            m_charRnd.RemoveEmotonObj();
        }

        ActiveRideObject(true);
        PlayAni(AniState.IdleStart, false);
    }
    #endregion
    #endregion



    #region Facial Ani
    public void SetRideFacialAni(Ride_FacialAni _scrpit)
    {
        // Once set, PlayFacialAni also drives this script whenever its object is active.
        m_RideFacialAni = _scrpit;
    }

    public void PlayFacialAni(string _animationString, bool isLoop = false)
    {
        // FacialAni
        if (m_FacialAni == null)
        {
            m_FacialAni = this.gameObject.GetComponentInChildren<FacialAni>();
            if (m_FacialAni != null)
            {
                m_FacialAni.SetRideName(m_RideName);
            }
        }

        if (m_FacialAni != null)
        {
            // The dual-ride prefix and whether a ride facial script exists are passed along with
            // the name.
            m_FacialAni.PlayAni(_animationString, DualRideFacial, 1f, isLoop, m_RideFacialAni != null);
        }

        if (m_RideFacialAni != null && m_RideFacialAni.gameObject.activeSelf == true)
        {
            m_RideFacialAni.PlayAni(_animationString, isLoop);
        }
    }
    #endregion




    #region Animation Loading
    /// <summary>
    /// Loader callback for a clip: puts it into its slot, files the bundle under emotion or body
    /// bundles by slot name so each rebuild or emotion releases only its own set, removes the
    /// pending entry and lowers m_IsLoadCheck.
    /// </summary>
    private void LoadAni(AnimationClip _Ani, string _str, int _unloadID)
    {
        ChangeAnimation(_str, _Ani);
        ABInfo _info = m_loadingAniInfo[_unloadID].ABInfo;
        if (_str == "Emotion")
        {
            m_loadedEmotionInfo.Add(_info);
        }
        else
        {
            m_loadedAniInfo.Add(_info);
        }
        m_loadingAniInfo.Remove(_unloadID);
        m_IsLoadCheck = false;
    }

    /// <summary>
    /// Renames the clip to its slot name and overrides that slot in m_aoc. A null clip or missing
    /// Animator leaves the slot as it was.
    /// </summary>
    private void ChangeAnimation(string _aniName, AnimationClip _aniClip)
    {
        if (_aniClip == null)
        {
            return;
        }

        if (m_MainAnimator == null)
        {
			return;
        }
        _aniClip.name = _aniName;

        this.m_aoc[_aniName] = _aniClip;
    }
    #endregion


    public void SetImmediatelyStandAnimation(EStandType type = EStandType.Default)
    {
        // Selects the idle set and starts an idle from it with a trigger; subject to PlayIdle's
        // guards.
        SetStandAnimation(type);
        PlayIdle(true);
    }
    public void SetStandAnimation(EStandType type = EStandType.Default)
    {
        // The enum's integer value becomes the index into m_IdleArrays; out-of-range values fall
        // back to set 0 in the getter.
        m_IdleArrayType = (int)type;
    }

    #region RareAni

    public void ResetRare()
    {
        // Spawned rare objects are keyed by lowercased asset name, the same key RareObj and
        // RareParticle register them under.
        for (int i = 0; i < m_LoadedRareAni.Count; i++)
        {
            string assetName = m_LoadedRareAni[i].ABInfo.AssetName.ToLower();
            if (m_ListRareObject.ContainsKey(assetName) == true)
            {
                Destroy(m_ListRareObject[assetName]);
            }

            AssetBundleLoader.Inst.UnloadDecryptedAsset(m_LoadedRareAni[i].ABInfo);
        }
        m_ListRareObject.Clear();
        m_ListRareParticle.Clear();
        m_charInfo.ClearListRareObjectAnimator();

        {
            // Rare assets still loading are cancelled by loader ID, as in OnDestroy.
            var enumer = m_loadingRareInfo.GetEnumerator();
            while(enumer.MoveNext())
                AssetBundleLoader.Inst.SetUnload(enumer.Current.Key, enumer.Current.Value.ABInfo.Path);
        }

        m_LoadedRareAni.Clear();
        m_loadingRareInfo.Clear();
        m_MeshAlphaAni.Clear();
        m_Rare2String = string.Empty;
        isReadyRareAni = false;
        isPlayRareAni = false;

        // Re-shows the ride hidden by Co_PlayRare; a dual-ride slave keeps its ride hidden.
        if (m_charInfo.m_isDualRideSlave == false)
        {
            if (m_RideGO != null)
            {
                if (m_RideGO.activeSelf == false)
                {
                    if (m_charInfo.m_isDualRideSlave == false)
                    {
                        SetRideObjectActive(true);
                    }
                }
            }
        }
    }

    // Rare설정시 렘에 올림 (itemCode 1:등급 2,3:이펙트 최대2개)
    public void Ready_RareAni(string _rare1, string _rare2)
    {
        // Loads up to two rare entries for this figure. The total time is the largest PlayTime
        // across both, e.g. 1.5 and 3.0 give 3.0, and accessory types to hide are collected
        // without duplicates. Each entry starts a load by type, and isReadyRareAni stays true
        // until the last callback empties m_loadingRareInfo.
        isReadyRareAni = true;
        m_Rare2String = _rare2;
        List<RareAniInfo> _list = new List<RareAniInfo>();
        List<RareAniInfo> _tempInfo = new List<RareAniInfo>();
        m_RarePlayTime = 0f;

        if (_rare1 != string.Empty)
        {
            _tempInfo = TableManager.Inst.GetRareAni(_rare1, m_Figure);
            for (int i = 0; i < _tempInfo.Count; i++)
            {
                _list.Add(_tempInfo[i]);
                if (_tempInfo[i].PlayTime > m_RarePlayTime)
                {
                    m_RarePlayTime = _tempInfo[i].PlayTime;
                }
                if (_tempInfo[i].RemoveAccType != ACCESSORY_TYPE.NONE)
                {
                    if (Rare_RemoveAcc.Contains(_tempInfo[i].RemoveAccType) == false)
                        Rare_RemoveAcc.Add(_tempInfo[i].RemoveAccType);
                }
            }
        }
        if (_rare2 != string.Empty)
        {
            _tempInfo = TableManager.Inst.GetRareAni(_rare2, m_Figure);
            for (int i = 0; i < _tempInfo.Count; i++)
            {
                _list.Add(_tempInfo[i]);
                if (_tempInfo[i].PlayTime > m_RarePlayTime)
                {
                    m_RarePlayTime = _tempInfo[i].PlayTime;
                }
                if (_tempInfo[i].RemoveAccType != ACCESSORY_TYPE.NONE)
                {
                    if (Rare_RemoveAcc.Contains(_tempInfo[i].RemoveAccType) == false)
                        Rare_RemoveAcc.Add(_tempInfo[i].RemoveAccType);
                }
            }
        }

        int id = 0;

        for (int i = 0; i < _list.Count; i++)
        {
            // Types other than these three start no load.
            switch (_list[i].Type)
            {
                case RareAniType.PARTICLE:
                    {
                        id = AssetBundleLoader.Inst.ID;
                        m_loadingRareInfo.Add(id, _list[i]);
                        AssetBundleLoader.Inst.LoadEncryptedAsset(_list[i].ABInfo, id, RareParticle);
                    }
                    break;
                case RareAniType.ADD_OBJ:
                    {
                        id = AssetBundleLoader.Inst.ID;
                        m_loadingRareInfo.Add(id, _list[i]);
                        AssetBundleLoader.Inst.LoadEncryptedAsset(_list[i].ABInfo, id, RareObj);
                    }
                    break;
                case RareAniType.CHAR_ANIMATION:
                    {
                        id = AssetBundleLoader.Inst.ID;
                        m_loadingRareInfo.Add(id, _list[i]);
                        // Character rare clips are loaded into the "Rare" slot that Co_PlayRare
                        // plays.
                        AssetBundleLoader.Inst.LoadEncryptedAnim(_list[i].ABInfo, id, "Rare", RareAni);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Installs the rare clip, moves the entry to loaded, and clears the ready flag when it was the
    /// last pending load.
    /// </summary>
    private void RareAni(AnimationClip _clip, string _str, int id)
    {
        ChangeAnimation(_str, _clip);
        m_LoadedRareAni.Add(m_loadingRareInfo[id]);
        m_loadingRareInfo.Remove(id);
        if (m_loadingRareInfo.Count == 0)
        {
            isReadyRareAni = false;
        }
    }

    /// <summary>
    /// Rare object: layer matched to the character, uniformly scaled by the entry's Scale,
    /// registered by lowercased asset name for timed removal, and attached through the renderer on
    /// the entry's bone. Its MeshAlphaAnimation components are collected so Co_PlayRare can start
    /// them.
    /// </summary>
    private void RareObj(GameObject _obj, int id)
    {
        CustomFunction.ChangeLayer(_obj, gameObject.layer);
        //.. 추가 사이즈
        _obj.transform.localScale = new Vector3(m_loadingRareInfo[id].Scale, m_loadingRareInfo[id].Scale, m_loadingRareInfo[id].Scale);
        m_ListRareObject.Add(m_loadingRareInfo[id].ABInfo.AssetName.ToLower(), _obj);

        m_charRnd.AddItem(_obj, m_loadingRareInfo[id].Scale, m_loadingRareInfo[id].ADD_Bip);

        m_LoadedRareAni.Add(m_loadingRareInfo[id]);
        m_loadingRareInfo.Remove(id);

        MeshAlphaAnimation[] arr = _obj.GetComponentsInChildren<MeshAlphaAnimation>();
        for (int i = 0; i < arr.Length; i++)
        {
            m_MeshAlphaAni.Add(arr[i]);
        }

        if (m_loadingRareInfo.Count == 0)
        {
            isReadyRareAni = false;
        }
    }

    private void RareParticle(GameObject _obj, int id)
    {
        //.. 추가 사이즈
        _obj.transform.localScale = new Vector3(m_loadingRareInfo[id].Scale, m_loadingRareInfo[id].Scale, m_loadingRareInfo[id].Scale);

        // Rare particle: shader refreshed, attached to its bone, and every ParticleSystem grouped
        // under the asset name so Co_PlayRare can start them.
        m_charRnd.RefreshShader_Only(_obj);
        m_charRnd.AddItemBIP(_obj.transform, m_loadingRareInfo[id].ADD_Bip);

        m_ListRareObject.Add(m_loadingRareInfo[id].ABInfo.AssetName.ToLower(), _obj);
        ParticleSystem[] arr = _obj.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < arr.Length; i++)
        {
            string assetName = m_loadingRareInfo[id].ABInfo.AssetName.ToLower();
            if (m_ListRareParticle.ContainsKey(assetName) == false)
            {
                m_ListRareParticle.Add(assetName, new List<ParticleSystem>());
            }
            m_ListRareParticle[assetName].Add(arr[i]);
        }


        m_LoadedRareAni.Add(m_loadingRareInfo[id]);
        m_loadingRareInfo.Remove(id);

        MeshAlphaAnimation[] arr2 = _obj.GetComponentsInChildren<MeshAlphaAnimation>();

        for (int i = 0; i < arr2.Length; i++)
        {
            m_MeshAlphaAni.Add(arr2[i]);
        }

        if (m_loadingRareInfo.Count == 0)
        {
            isReadyRareAni = false;
        }
    }

    private void Play_RareAni()
    {
        // The flag is raised before StopAllCoroutines and CancelInvoke so the idle chain and walks
        // stay blocked. The coroutine handle is kept for StopRareAni.
        isPlayRareAni = true;
        CancelInvoke();
        StopAllCoroutines();
        m_coroutine = StartCoroutine(Co_PlayRare());
    }

    private IEnumerator Co_PlayRare()
    {
        // Accessories are hidden and the ride hidden (in ride order) for the whole effect;
        // EndRareAni undoes both.
        m_charRnd.HideAcc(Rare_RemoveAcc, true);
        if (m_order == AnimationOrder.Acc_Ride)
        {
            SetRideObjectActive(false);
        }
        m_charRnd.PlayListRareObjectAnimator();

        // Play, not a trigger, so the rare clip starts immediately; the face uses the second rare
        // string.
        ChangePlayAnimation("Rare", false);
        PlayFacialAni(m_Rare2String);

        for(int i=0; i<m_LoadedRareAni.Count; i++)
        {
            string assetname = m_LoadedRareAni[i].ABInfo.AssetName.ToLower();
            if (m_ListRareParticle.ContainsKey(assetname) == true)
            {
                List<ParticleSystem> psList = m_ListRareParticle[assetname];
                for (int j = 0, jmax = psList.Count; j < jmax; ++j)
                {
                    psList[j].Play();
                }
            }
        }

        
        for (int i = 0; i < m_MeshAlphaAni.Count; i++)
        {
            m_MeshAlphaAni[i].Play();
        }

        PTime = 0f;

        m_isRareCheckTime = true;
        // InvokeRareAni runs once per frame until the longest PlayTime has passed.
        while (m_isRareCheckTime)
        {
            InvokeRareAni();
            yield return Yielders.EndOfFrame;
        }

        ResetRare();
        yield return Yielders.EndOfFrame;
        EndRareAni();


        isPlayRareAni = false;
        isReadyRareAni = false;

        // Waits while idle would be refused (no Animator, walking or rebuilding), then resumes
        // idle or walk.
        while (IsIdleReady == true)
        {
            yield return Yielders.EndOfFrame;
        }

        ChangeNowState();
    }

    private void InvokeRareAni()
    {
        // Objects are destroyed as their own PlayTime passes, e.g. an object of 1.0 s in a 3.0 s
        // effect disappears at about 1.0 s while the loop runs to 3.0 s.
        PTime += Time.deltaTime;

        for(int i=0; i<m_LoadedRareAni.Count; i++)
        {
            string assetName = m_LoadedRareAni[i].ABInfo.AssetName.ToLower();
            if (m_ListRareObject.ContainsKey(assetName) == true)
            {
                if (m_LoadedRareAni[i].PlayTime <= PTime)
                {
                    Destroy(m_ListRareObject[assetName]);
                    m_ListRareObject.Remove(assetName);
                }
            }
        }

        if (m_RarePlayTime <= PTime)
        {
            m_isRareCheckTime = false;
        }
    }

    private void EndRareAni()
    {
        // Restores ride-attached objects and hidden accessories, finds the FacialAni on first use,
        // and re-shows the ride in ride order.
        m_charRnd.BipObjCheck_Ride(true);
        m_charRnd.HideAcc(Rare_RemoveAcc, false);

        if (m_FacialAni == null)
        {
            m_FacialAni = this.gameObject.GetComponentInChildren<FacialAni>();

            if (m_FacialAni != null)
            {
                m_FacialAni.SetRideName(m_RideName);
            }
        }

        if (m_order == AnimationOrder.Acc_Ride)
        {
            SetRideObjectActive(true);
        }
    }

    public void StopRareAni()
    {
        // Only acts when an effect is loading or playing: the coroutine is stopped, ResetRare
        // clears the flags and assets, and idle or walk resumes.
        if (isReadyRareAni == true || isPlayRareAni == true)
        {
            if (m_coroutine != null)
            {
                StopCoroutine(m_coroutine);
            }
            ResetRare();
            EndRareAni();
            ChangeNowState();
        }
    }

    #endregion

    public void AddAniMehod(System.Action<string> _func)
    {
        // Duplicates are ignored; each listener receives every name played through
        // ChangePlayAnimation.
        if(AniMethod.Contains(_func) == false)
        {
            AniMethod.Add(_func);
        }
    }

    public void RemoveAniMethod(System.Action<string> _func)
    {
        if (AniMethod.Contains(_func) == true)
        {
            AniMethod.Remove(_func);
        }
    }

    private void PlayAniMethod(string _aniString)
    {
        if(AniMethod != null)
        {
            for(int i=0; i<AniMethod.Count; i++)
            {
                AniMethod[i](_aniString);
            }
        }
    }

    private void ChangeNowState()
    {
        // Resumes idle or walk depending on the walking flag, both with a trigger.
        if(m_isWalking)
        {
            PlayAni(AniState.Walk, true);
        }
        else
        {
            PlayAni(AniState.IdleStart, true);
        }
    }

    private void UnLoadingEmotion()
    {
        // Only pending loads for the "Emotion" slot are cancelled. Keys are collected first
        // because the dictionary cannot be changed during enumeration.
        List<int> uploadIDList = new List<int>();
        {
            var enumer = m_loadingAniInfo.GetEnumerator();
            while(enumer.MoveNext())
            {
                var pair = enumer.Current;
                if(pair.Value.AniType == "Emotion")
                {
                    AssetBundleLoader.Inst.SetUnload(enumer.Current.Key, enumer.Current.Value.ABInfo.Path);
                    uploadIDList.Add(enumer.Current.Key);
                }
            }
        }
        for(int i=0; i<uploadIDList.Count; i++)
        {
            m_loadingAniInfo.Remove(uploadIDList[i]);
        }
    }

    private void LoadAnimation(AniInfo_Base _aniInfo, string _name)
    {
        // The flag is raised before the request, so a callback that runs during LoadEncryptedAnim
        // still leaves it lowered.
        m_IsLoadCheck = true;
        int id = AssetBundleLoader.Inst.ID;
        m_loadingAniInfo.Add(id, new LoadingAniData(_name, _aniInfo.ABInfo, _aniInfo.IsLoop));
        AssetBundleLoader.Inst.LoadEncryptedAnim(_aniInfo.ABInfo, id, _name, LoadAni);
    }

    /// <summary>
    /// A pending clip request: slot name (matched by UnLoadingEmotion), bundle and loop flag.
    /// </summary>
    private class LoadingAniData
    {
        public string AniType;
        public ABInfo ABInfo;
        public bool isLoop;

        public LoadingAniData(string _aniType, ABInfo _info, bool _isLoop)
        {
            AniType = _aniType;
            ABInfo = _info;
            isLoop = _isLoop;
        }
    }


    //무조건 캐릭터 기본 게임오브젝트
    private FacialAni m_FacialAni;    //페이셜 처리 스크립트
    /// <summary>
    /// Set through SetRideFacialAni; when present, facial names are also played on the ride.
    /// </summary>
    private Ride_FacialAni m_RideFacialAni;//라이드 페이셜 처리 스크립트
    private GameObject m_BodyGO;    //바디 게임오브젝트
    private GameObject m_RideGO;    //라이딩 게임오브젝트

    private Animator m_MainAnimator;
    private Animator m_RideAnimator;

    /// <summary>
    /// One override controller is reused by every rebuild; clip slots are overwritten by name.
    /// </summary>
    private AnimatorOverrideController m_aoc;
    /// <summary>
    /// Index into m_IdleArrays, set by SetStandAnimation.
    /// </summary>
    private int m_IdleArrayType = 0;

    private CharacterAniInfo m_WalkBegin;
    private CharacterAniInfo m_WalkEnd;
    private CharacterAniInfo m_ShopBuy;
    private CharacterAniInfo m_ShopBuyHair;
    private CharacterAniInfo m_SpecialEmotion;


    /// <summary>
    /// True while walking, so PlayIdle and IsIdleReady hold idle off.
    /// </summary>
    private bool m_CancelIdle = false;
    private bool m_IsBuyShop = false;
    private FIGURE m_Figure = FIGURE.NONE;

    /// <summary>
    /// Handshake between a load request and its callback; loading coroutines spin until it drops.
    /// </summary>
    public bool m_IsLoadCheck = false;
    public bool m_isDual = false;

    private bool m_HaveWalkBeginMotion = false;
    private bool m_HaveWalkEndMotion = false;
    private bool m_specialEmotion = false;

    private Transform m_dummy = null;
    private Transform m_body = null;
    private ResetBIP m_bipResetScript = null;

    string m_nickName;



    // 같이타기
    private bool m_isWalking = false;
    // 모델 변경시 플래그 변수 체크 값으로 오브젝트 생성 변경
    private AnimationOrder m_order = AnimationOrder.None;
    /// <summary>
    /// Master-side link to the slave's animator and waiting-room entry, used by Walk to forward
    /// walk state.
    /// </summary>
    private CharAni m_SlaveAni = null;
    private Char_WaitingRoom m_Char_WaitingRoom = null;
    private CharRnd m_charRnd;
    private CharInfo m_charInfo;
    private bool m_changedBody = false;
    /// <summary>
    /// Set by SetBody and consumed by the next SetAnimationController to force a rebuild.
    /// </summary>
    private bool m_changedFigure = false;
    private bool m_changedAnimation = false;
    /// <summary>
    /// Forces the next rebuild and makes the quiz and normal rebuilds resume playback when done.
    /// </summary>
    private bool m_ReLoadAni = false;

    // onAnimMehod
    private List<System.Action<string>> AniMethod = new List<System.Action<string>>();


    /// <summary>
    /// True while an emotion clip plays; EndEmotion lowers it.
    /// </summary>
    public bool IsPlayEmotion = false;
    /// <summary>
    /// True from the start of a controller rebuild until its end; blocks SetAnimation, walks, idle
    /// and emotions.
    /// </summary>
    public bool NowChagingAnimation = false;
    public bool FailAnimationLoading = false;

    // Loading List
    private Dictionary<int, LoadingAniData> m_loadingAniInfo = new Dictionary<int, LoadingAniData>();
    /// <summary>
    /// Bundles of installed clips: body clips are released by the next rebuild, emotion clips by
    /// the next emotion.
    /// </summary>
    private List<ABInfo> m_loadedAniInfo = new List<ABInfo>();
    private List<ABInfo> m_loadedEmotionInfo = new List<ABInfo>();

    // Rare
    private Dictionary<int, RareAniInfo> m_loadingRareInfo = new Dictionary<int, RareAniInfo>();
    /// <summary>
    /// Rare entries whose assets have arrived; released by ResetRare.
    /// </summary>
    private List<RareAniInfo> m_LoadedRareAni = new List<RareAniInfo>();
    private string m_Rare2String = string.Empty;
    private List<MeshAlphaAnimation> m_MeshAlphaAni = new List<MeshAlphaAnimation>();
    private List<ParticleSystem> m_RareParticleSystemList = new List<ParticleSystem>();
    private List<ACCESSORY_TYPE> Rare_RemoveAcc = new List<ACCESSORY_TYPE>();
    /// <summary>
    /// Spawned rare objects and particle groups, keyed by lowercased asset name.
    /// </summary>
    private Dictionary<string, GameObject> m_ListRareObject = new Dictionary<string, GameObject>();
    private Dictionary<string, List<ParticleSystem>> m_ListRareParticle = new Dictionary<string, List<ParticleSystem>>();
    /// <summary>
    /// Longest PlayTime among the ready rare entries; PTime counts up to it.
    /// </summary>
    private float m_RarePlayTime;
    private Coroutine m_coroutine;
    private float PTime;
    private bool m_isRareCheckTime;

    // Ride
    private string m_RideName = string.Empty;


    // is special animation
    private EMOTION_TYPE m_EmotionType = EMOTION_TYPE.GENERAL;

    /// <summary>
    /// Trigger last set on the main animator; reset before triggers change, rebinds and rebuilds.
    /// </summary>
    private string m_preTrigger = string.Empty;

    private Dictionary<string, string> m_aniList = new Dictionary<string, string>();
    private Dictionary<string, string> m_PreAniList = new Dictionary<string, string>();

    /// <summary>
    /// Clip slot names for couple poses, by pose index.
    /// </summary>
    private string[] m_idleString = new string[3] { "Stand1", "Stand2", "Stand3" };
    /// <summary>
    /// Previous idle index, used to avoid repeating a clip; -1 allows any.
    /// </summary>
    private int PreIndex = -1;

    //Couple pose
    bool m_IsSender;
    int m_PoseID = 0;
    /// <summary>
    /// Key of the last couple pose loaded by SetCoupleInfo.
    /// </summary>
    string m_preKeyString = string.Empty;

    CouplePoseAniInfo[] m_coupleIdle;
    List<GameObject> m_coupleObjList = new List<GameObject>();

    Dictionary<int, ABInfo> m_loadingCoupleObjInfo = new Dictionary<int, ABInfo>();
    List<ABInfo> m_loadedCoupleObjInfo = new List<ABInfo>();

    /// <summary>
    /// Bone for the couple object currently loading; read by LoadedCoupleObj.
    /// </summary>
    string m_currentTargetBip = string.Empty;

    AniState m_AniState;
    bool m_LoadingEmotion = false;
    bool m_setEndPos = false;
    bool m_isSender = true;
    /// <summary>
    /// Maps emotion names to controller states for the quiz rebuild; cleared at each
    /// SetAnimationController.
    /// </summary>
    Dictionary<string, string> m_contollerEmotionNames = new Dictionary<string, string>();

    int m_CurrentEmotionCount = 0;
    int m_PlayEmoionID = 0;
    /// <summary>
    /// IDs passed to the VIP emotion methods; only the first is played.
    /// </summary>
    int[] m_VIPEmotions;


    System.Action actionSetEmotionComplet;
    #endregion

    #region Property
    public bool isCoupleEmotion;
    private string DualRideFacial = string.Empty;

    /// <summary>
    /// True whenever PlayIdle would refuse: no Animator, walking, or a rebuild running.
    /// </summary>
    public bool IsIdleReady
    {
        get
        {
            if (m_MainAnimator == null || m_CancelIdle == true || NowChagingAnimation == true) return true;
            return false;
        }
    }
    /// <summary>
    /// True during a dual-ride load; walks and emotions wait or return until it drops.
    /// </summary>
    public bool DualRideAniLoading;
    #endregion

    #endregion
}
