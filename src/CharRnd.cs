/*
 * Keeps what a character wears as remembered IDs and info (m_PartsID, m_SetID, m_AccInfo),
 * separate from the models loaded for them. SetBody can therefore rebuild everything on a new
 * body, and a late load can check whether it is still wanted. Every load passes through Load and
 * Loaded. Loaded matches the loader's id to a pending callback, and each callback destroys its
 * model if a newer request has replaced it. Whether a model is shown depends on three things:
 * whether a set is worn, the transform flag, and the hidden-accessory list together with the
 * bone-prop flag. Init must run before SetBody, because it sets the root transform that everything
 * attaches to.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds what a character looks like: the figure's body with its Bip01 bones, the worn parts
/// (face, hair, tunic, pants, shoes), a set that covers them, accessories on their bones, the
/// mount, props of emotions and rare animations, the name tag and the speech balloon. Every model
/// is loaded through AssetBundleLoader; NowLoading stays true while any load is pending. CharInfo
/// drives it (Init, SetBody, ChangeParts, EquipSet, AddAcc ...), CharAni plays on what it built.
/// </summary>
public class CharRnd : MonoBehaviour
{
    const string BIP_ROOT = "Bip01";
    // The bone chain the name tag and the head height follow.
    static readonly string[] BIP_CHAIN = { "Bip01", "Bip01 Pelvis", "Bip01 Spine", "Bip01 Spine1", "Bip01 Neck", "Bip01 Head" };
    /// <summary>
    /// These are in the same order as the files array in GetAniList, and the two are paired by
    /// index.
    /// </summary>
    static readonly string[] ANI_NAMES = { "Stand1", "Stand2", "Stand3", "Walk", "WalkBegin", "WalkEnd", "SpecialEmotion" };
    /// <summary>
    /// Passed to CharNameTag.SetPos as the tag's height.
    /// </summary>
    const float NAMETAG_HEIGHT = 0.5f;

    /// <summary>
    /// The head bone's height above the root, multiplied by m_Scale. UpdateHeight recomputes it.
    /// </summary>
    public float m_MaxHeight = 0f;
    /// <summary>
    /// m_MaxHeight plus MoveBIPHeight, but the lift is added only while a mount is worn.
    /// </summary>
    public float m_MaxHeight_ContainRide = 0f;
    public Transform m_headHeight = null;

    CharInfo m_CharInfo;
    Transform m_TR;
    FIGURE m_Figure = FIGURE.NONE;
    GameObject m_Body;
    GameObject m_RideBody;
    GameObject m_TransformObj;
    GameObject m_NameTag;
    GameObject m_DeliveryObj;
    /// <summary>
    /// Used only in the GetLoadingCheck text.
    /// </summary>
    int m_SlotNum = -1;
    /// <summary>
    /// A value of -1 means no layer has been chosen, so neither ApplyLayer nor Loaded changes
    /// layers.
    /// </summary>
    int m_Layer = -1;
    float m_Scale = 1f;
    /// <summary>
    /// The wanted state of the delivery box. LateUpdate creates the box if it was requested before
    /// the body existed.
    /// </summary>
    bool m_Delivery = false;
    bool m_isTransformChar = false;
    /// <summary>
    /// Cleared by BipObjCheck_Ride to hide every accessory except the mount.
    /// </summary>
    bool m_isBipObjVisible = true;

    /// <summary>
    /// Wanted part IDs, kept even when there is no body. m_Parts holds only the models that have
    /// arrived.
    /// </summary>
    readonly Dictionary<PARTS_TYPE, int> m_PartsID = new Dictionary<PARTS_TYPE, int>();
    readonly Dictionary<PARTS_TYPE, GameObject> m_Parts = new Dictionary<PARTS_TYPE, GameObject>();
    /// <summary>
    /// -1 means no set is worn.
    /// </summary>
    int m_SetID = -1;
    GameObject m_SetObj;
    readonly Dictionary<ACCESSORY_TYPE, AccessoryInfo> m_AccInfo = new Dictionary<ACCESSORY_TYPE, AccessoryInfo>();
    readonly Dictionary<ACCESSORY_TYPE, GameObject> m_AccObj = new Dictionary<ACCESSORY_TYPE, GameObject>();
    /// <summary>
    /// Types the caller asked to hide. These stay hidden even after their model is replaced or
    /// reloaded.
    /// </summary>
    readonly List<ACCESSORY_TYPE> m_HiddenAcc = new List<ACCESSORY_TYPE>();

    // Pending loads: load id to what the model becomes when it arrives.
    readonly Dictionary<int, System.Action<GameObject>> m_Loading = new Dictionary<int, System.Action<GameObject>>();
    /// <summary>
    /// Emotion props still loading: a local key mapped to the bone the prop goes on.
    /// </summary>
    readonly Dictionary<int, string> m_EmotionLoading = new Dictionary<int, string>();
    readonly List<GameObject> m_EmotionObj = new List<GameObject>();
    /// <summary>
    /// Every object hung on a bone by the props methods. InactiveItems uses it to hide them.
    /// </summary>
    readonly List<GameObject> m_ItemObj = new List<GameObject>();
    /// <summary>
    /// Animators of rare-animation props, replayed by PlayListRareObjectAnimator.
    /// </summary>
    readonly List<Animator> m_RareAnimator = new List<Animator>();
    readonly List<MeshAnimationController> m_MeshAniCon = new List<MeshAnimationController>();
    readonly List<PremiumAccessoryController> m_PaCon = new List<PremiumAccessoryController>();

    public bool isInitialized { get; private set; }

    public bool NowLoading
    {
        // The delivery box waits in LateUpdate until this becomes false. Loads made without the
        // loader never enter m_Loading, so they never count here.
        get { return m_Loading.Count > 0; }
    }

    public float ShoesHeight
    {
        get
        {
            GameObject shoes;
            // This is 0 both when no shoes are worn and when their model has not arrived yet.
            if (!m_Parts.TryGetValue(PARTS_TYPE.PART_SHOES, out shoes) || shoes == null)
            {
                return 0f;
            }
            return shoes.transform.localPosition.y;
        }
    }

    /// <summary>
    /// How far the body is lifted, for instance by a mount.
    /// </summary>
    public float MoveBIPHeight
    {
        get
        {
            // Bip01's local height. For a body whose chain BuildBones created, this is 0.9 even
            // without a mount.
            Transform bip = m_Body != null ? m_Body.transform.Find(BIP_ROOT) : null;
            return bip != null ? bip.localPosition.y : 0f;
        }
    }

    public void Init(CharInfo _info)
    {
        m_CharInfo = _info;
        // Cached here because SetBody, ChangeScale and the load callbacks attach to it.
        m_TR = transform;
    }

    public void SetSlotNumber(int _slot)
    {
        m_SlotNum = _slot;
    }

    public string GetLoadingCheck()
    {
        // A diagnostic line, for example "Slot = 2, Figure = X, Body = True, Loading = 1, Emotion
        // Loading = 0".
        return string.Format("Slot = {0}, Figure = {1}, Body = {2}, Loading = {3}, Emotion Loading = {4}",
            m_SlotNum, m_Figure, m_Body != null, m_Loading.Count, m_EmotionLoading.Count);
    }

    #region body
    /// <summary>
    /// Puts on the figure's body. Worn parts, set and accessories are kept and put on again.
    /// </summary>
    public void SetBody(FIGURE _figure)
    {
        // Asking again for the same figure keeps the current body and everything on it.
        if (m_Body != null && m_Figure == _figure)
        {
            return;
        }
        m_Figure = _figure;
        if (m_Body != null)
        {
            // Destroy takes effect at the end of the frame, so references to the old body's
            // children still compare non-null for the rest of this call. The steps below work
            // around that.
            Destroy(m_Body);
        }

        // The prefab is looked up as "Character/" plus the enum name. When it is missing, an empty
        // object stands in, and BuildBones gives it a skeleton.
        GameObject prefab = Resources.Load("Character/" + _figure.ToString()) as GameObject;
        m_Body = prefab != null ? Instantiate(prefab) : new GameObject();
        m_Body.name = "Body";
        Attach(m_Body.transform, m_TR);
        BuildBones(m_Body.transform);
        // Rebind looks up this Animator, so every body is given one.
        if (m_Body.GetComponent<Animator>() == null)
        {
            m_Body.AddComponent<Animator>();
        }
        // The head is the last bone in BIP_CHAIN, which BuildBones has just made sure exists.
        m_headHeight = GetBipTransform(BIP_CHAIN[BIP_CHAIN.Length - 1]);
        UpdateHeight();

        // Everything worn moves to the new body.
        foreach (KeyValuePair<PARTS_TYPE, int> part in new Dictionary<PARTS_TYPE, int>(m_PartsID))
        {
            // The entry pointed into the old body. Dropping it stops ChangeParts from destroying
            // it again, and ChangeParts then loads the part anew for the new body.
            m_Parts.Remove(part.Key);
            ChangeParts(part.Key, part.Value);
        }
        if (m_SetID > 0)
        {
            int set = m_SetID;
            // EquipSet returns early when the ID matches and m_SetObj is non-null. The old set
            // only dies at the end of the frame, so the ID is cleared here to force a reload.
            m_SetID = -1;
            EquipSet(set);
        }
        foreach (AccessoryInfo acc in new List<AccessoryInfo>(m_AccInfo.Values))
        {
            // For the same reason, the stale accessory object is forgotten before AddAcc, so
            // AddAcc reloads it onto the new body.
            m_AccObj.Remove(acc.Type);
            AddAcc(acc);
        }
        // Models created synchronously, such as the body and bones, get the layer here. Models
        // that arrive later get it in Loaded.
        ApplyLayer();
        isInitialized = true;
    }

    /// <summary>
    /// A body that does not bring its bones gets the Bip01 chain, so props and the name tag
    /// always find their bones.
    /// </summary>
    static void BuildBones(Transform _body)
    {
        // The search walks one level at a time. Each bone is looked for only among the children of
        // the previous one, and a missing bone is created at that spot.
        Transform parent = _body;
        for (int i = 0; i < BIP_CHAIN.Length; i++)
        {
            Transform bone = parent.Find(BIP_CHAIN[i]);
            if (bone == null)
            {
                bone = new GameObject(BIP_CHAIN[i]).transform;
                Attach(bone, parent);
                // Bip01 sits 0.9 above the body and every later bone 0.15 above its parent. In a
                // fully built chain, Head ends up 0.9 + 5 × 0.15 = 1.65 above the body.
                bone.localPosition = new Vector3(0f, i == 0 ? 0.9f : 0.15f, 0f);
            }
            parent = bone;
        }
    }

    void UpdateHeight()
    {
        // Both positions are world positions. For example, a head 1.65 above the root at scale 2
        // gives m_MaxHeight 3.3.
        float head = m_headHeight != null ? m_headHeight.position.y - m_TR.position.y : 0f;
        m_MaxHeight = head * m_Scale;
        float ride = m_RideBody != null ? MoveBIPHeight : 0f;
        m_MaxHeight_ContainRide = m_MaxHeight + ride;
    }

    public GameObject GetBody()
    {
        return m_Body;
    }

    public GameObject GetRideBody()
    {
        return m_RideBody;
    }

    /// <summary>
    /// A bone of the body by name, searched through the whole body; a bone the body lacks is
    /// added under Bip01.
    /// </summary>
    public Transform GetBipTransform(string _name)
    {
        if (m_Body == null)
        {
            return null;
        }
        // The search is depth-first, and the body itself counts as a match if it carries the name.
        Transform found = FindDeep(m_Body.transform, _name);
        if (found != null)
        {
            return found;
        }
        // A bone the body lacks, such as "Bip01 R Hand", is created once. Later calls find it by
        // name. The body root is used when even Bip01 is absent.
        Transform root = FindDeep(m_Body.transform, BIP_ROOT) ?? m_Body.transform;
        Transform bone = new GameObject(_name).transform;
        Attach(bone, root);
        return bone;
    }

    static Transform FindDeep(Transform _parent, string _name)
    {
        if (_parent.name == _name)
        {
            return _parent;
        }
        for (int i = 0; i < _parent.childCount; i++)
        {
            Transform found = FindDeep(_parent.GetChild(i), _name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    static void Attach(Transform _child, Transform _parent)
    {
        // Resetting the local position, rotation and scale makes the child take its parent's pose
        // exactly. Callers that need an offset set it afterwards.
        _child.parent = _parent;
        _child.localPosition = Vector3.zero;
        _child.localRotation = Quaternion.identity;
        _child.localScale = Vector3.one;
    }

    public void ChangeScale(float _scale)
    {
        m_Scale = _scale;
        // The root is scaled on all three axes alike, and the head height is recomputed with the
        // new factor.
        m_TR.localScale = new Vector3(_scale, _scale, _scale);
        UpdateHeight();
    }

    public void SetCollder(bool _isCollider)
    {
        Collider coll = GetComponent<Collider>();
        // A character without a collider gets a 0.6 × 1.8 × 0.6 box standing on its feet. One is
        // added only when a collider is being switched on.
        if (coll == null && _isCollider)
        {
            BoxCollider box = gameObject.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 0.9f, 0f);
            box.size = new Vector3(0.6f, 1.8f, 0.6f);
            coll = box;
        }
        if (coll != null)
        {
            coll.enabled = _isCollider;
        }
    }
    #endregion

    #region loading
    /// <summary>
    /// Loads a model; _loaded receives the instance when it arrives. Without the loader (no
    /// bundles) the model is a bare object of the asset's name.
    /// </summary>
    void Load(ABInfo _info, bool _encrypted, System.Action<GameObject> _loaded)
    {
        // On this path the callback runs at once with a bare object, and nothing is added to
        // m_Loading.
        if (_info == null || AssetBundleLoader.Inst == null)
        {
            GameObject obj = new GameObject(_info != null ? _info.AssetName : "Item");
            _loaded(obj);
            return;
        }
        // The loader's ID keys the callback, so each Loaded call can be matched to its request.
        int id = AssetBundleLoader.Inst.ID;
        m_Loading.Add(id, _loaded);
        if (_encrypted)
        {
            AssetBundleLoader.Inst.LoadEncryptedAsset(_info, id, Loaded);
        }
        else
        {
            AssetBundleLoader.Inst.LoadAsset(_info, id, Loaded);
        }
    }

    void Loaded(GameObject _obj, int _id)
    {
        System.Action<GameObject> loaded;
        // An id missing here was cancelled by CancelLoading, so its model is thrown away.
        if (!m_Loading.TryGetValue(_id, out loaded))
        {
            if (_obj != null)
            {
                Destroy(_obj);
            }
            return;
        }
        // The entry is removed before anything else, so NowLoading falls even if the model failed
        // to load.
        m_Loading.Remove(_id);
        // Each finished load, found or not, is counted by the scenes that wait for the players' items.
        EventHub.EndLoadingObject();
        // A failed load never reaches its callback, so the remembered ID stays wanted but no model
        // exists for it.
        if (_obj == null)
        {
            return;
        }
        // Unity's overloaded equality is true here once this component has been destroyed. The
        // model then has no owner and is destroyed.
        if (this == null)
        {
            Destroy(_obj);
            return;
        }
        loaded(_obj);
        // The layer is applied after the callback, so the model keeps it even when the callback
        // moved it somewhere else.
        if (m_Layer >= 0)
        {
            CustomFunction.ChangeLayer(_obj, m_Layer);
        }
    }

    void CancelLoading()
    {
        if (AssetBundleLoader.Inst != null)
        {
            foreach (int id in m_Loading.Keys)
            {
                // Each pending load is told to unload. Clearing the table makes any model that
                // still arrives hit the unknown-id path in Loaded.
                AssetBundleLoader.Inst.SetUnload(id);
            }
        }
        m_Loading.Clear();
    }

    void OnDestroy()
    {
        CancelLoading();
    }
    #endregion

    #region parts and set
    public void ChangeParts(PARTS_TYPE _parts, int _id)
    {
        GameObject old;
        // The old model goes away at once, even before the replacement arrives.
        if (m_Parts.TryGetValue(_parts, out old))
        {
            if (old != null)
            {
                Destroy(old);
            }
            m_Parts.Remove(_parts);
        }
        // An id below 1 means the slot is taken off, so nothing is loaded for it.
        if (_id < 1)
        {
            m_PartsID.Remove(_parts);
            return;
        }
        // The ID is recorded before the body check, so a part chosen before SetBody is put on when
        // the body exists.
        m_PartsID[_parts] = _id;
        if (m_Body == null)
        {
            return;
        }
        PartsInfo info = ItemManager.Item.GetPartsItem(_id);
        if (info == null)
        {
            return;
        }
        Load(info.ABInfo, true, obj =>
        {
            int wanted;
            // A later ChangeParts for the same slot, or a removal, makes this model stale. For
            // example, a request for hair 5 followed by hair 7 discards the model for 5 when it
            // arrives.
            if (!m_PartsID.TryGetValue(_parts, out wanted) || wanted != _id || m_Body == null)
            {
                Destroy(obj);
                return;
            }
            obj.name = _parts.ToString();
            Attach(obj.transform, m_Body.transform);
            m_Parts[_parts] = obj;
            // The part stays hidden while a set covers it or while the character is transformed.
            obj.SetActive(m_SetObj == null && !m_isTransformChar);
        });
    }

    public GameObject GetObj(PARTS_TYPE _parts)
    {
        GameObject obj;
        return m_Parts.TryGetValue(_parts, out obj) ? obj : null;
    }

    /// <summary>
    /// A set covers the parts: they stay loaded but hidden while it is worn.
    /// </summary>
    public void EquipSet(int _id)
    {
        // Equipping the set that is already shown does nothing.
        if (m_SetID == _id && m_SetObj != null)
        {
            return;
        }
        // RemoveSet shows the parts again, so they are visible until the new set's model arrives.
        RemoveSet();
        // Kept without a body so that SetBody can equip it later.
        m_SetID = _id;
        if (m_Body == null)
        {
            return;
        }
        SetInfo info = ItemManager.Item.GetSetItem(_id);
        if (info == null)
        {
            return;
        }
        Load(info.ABInfo, true, obj =>
        {
            // Discards the model if another set, or none, has been chosen meanwhile.
            if (m_SetID != _id || m_Body == null)
            {
                Destroy(obj);
                return;
            }
            obj.name = "Set";
            Attach(obj.transform, m_Body.transform);
            m_SetObj = obj;
            SetPartsActive(false);
        });
    }

    public void RemoveSet()
    {
        if (m_SetObj != null)
        {
            Destroy(m_SetObj);
        }
        m_SetObj = null;
        m_SetID = -1;
        // Without a set, the parts are shown unless the character is transformed.
        SetPartsActive(!m_isTransformChar);
    }

    void SetPartsActive(bool _active)
    {
        foreach (GameObject part in m_Parts.Values)
        {
            if (part != null)
            {
                part.SetActive(_active);
            }
        }
    }
    #endregion

    #region accessories
    public void AddAcc(AccessoryInfo _info)
    {
        // Only one accessory per type is worn. The old one's model goes before the new one loads.
        RemoveAccObj(_info.Type);
        m_AccInfo[_info.Type] = _info;
        if (m_Body == null)
        {
            return;
        }
        Load(_info.ABInfo, true, obj =>
        {
            AccessoryInfo wanted;
            // The model is stale if the slot was emptied or holds an accessory with a different
            // ID.
            if (!m_AccInfo.TryGetValue(_info.Type, out wanted) || wanted.ID != _info.ID || m_Body == null)
            {
                Destroy(obj);
                return;
            }
            obj.name = _info.Type.ToString();
            // Mounts hang on the character root, not on a bone, and they raise
            // m_MaxHeight_ContainRide.
            if (_info.Type == ACCESSORY_TYPE.RIDING || _info.Type == ACCESSORY_TYPE.DUALRIDING)
            {
                Attach(obj.transform, m_TR);
                m_RideBody = obj;
                UpdateHeight();
            }
            else
            {
                // Other accessories go on their type's bone. GetBipTransform creates that bone if
                // the body lacks it.
                Attach(obj.transform, GetBipTransform(GetAccBip(_info.Type)));
            }
            m_AccObj[_info.Type] = obj;
            // The controllers the model brings, if any.
            foreach (PremiumAccessoryController paCon in obj.GetComponentsInChildren<PremiumAccessoryController>())
            {
                paCon.Init(this);
                m_PaCon.Add(paCon);
            }
            foreach (MeshAnimationController meshCon in obj.GetComponentsInChildren<MeshAnimationController>())
            {
                meshCon.Init(this);
                m_MeshAniCon.Add(meshCon);
            }
            // Applies any hide, transform or bone-visibility state set before the model arrived.
            UpdateAccActive(_info.Type);
        });
    }

    /// <summary>
    /// The bone an accessory of the type is worn on.
    /// </summary>
    static string GetAccBip(ACCESSORY_TYPE _type)
    {
        switch (_type)
        {
            case ACCESSORY_TYPE.ARM_HAND:
            case ACCESSORY_TYPE.ARM_RIGHT:
                return "Bip01 R Hand";
            case ACCESSORY_TYPE.ARM_LEFT:
            case ACCESSORY_TYPE.ARM_LEFT_FINGER:
            case ACCESSORY_TYPE.ARM_WRIST_LEFT:
                return "Bip01 L Hand";
            case ACCESSORY_TYPE.ARM_ARM:
            case ACCESSORY_TYPE.ARM_ELBOW:
                return "Bip01 R Forearm";
            case ACCESSORY_TYPE.BACK_BACK:
            case ACCESSORY_TYPE.BACK_WING:
            case ACCESSORY_TYPE.CHEST_CHEST:
            case ACCESSORY_TYPE.BROOCH:
                return "Bip01 Spine1";
            case ACCESSORY_TYPE.CHEST_BELLY:
            case ACCESSORY_TYPE.WAIST_WAIST:
                return "Bip01 Spine";
            case ACCESSORY_TYPE.CHEST_NECK:
                return "Bip01 Neck";
            case ACCESSORY_TYPE.FACE_EAR:
            case ACCESSORY_TYPE.FACE_EYE:
            case ACCESSORY_TYPE.FACE_MOUTH:
            case ACCESSORY_TYPE.FACE_NOSE:
            case ACCESSORY_TYPE.FACE_AIR:
            case ACCESSORY_TYPE.HEAD_HEAD:
            case ACCESSORY_TYPE.HEAD_FALL:
            case ACCESSORY_TYPE.HEAD_TOP:
                return "Bip01 Head";
            case ACCESSORY_TYPE.LEG_ANKLE_RIGHT:
                return "Bip01 R Foot";
            case ACCESSORY_TYPE.LEG_ANKLE_LEFT:
                return "Bip01 L Foot";
            case ACCESSORY_TYPE.LEG_KNEE:
            case ACCESSORY_TYPE.LEG_LEG:
                return "Bip01 R Calf";
            case ACCESSORY_TYPE.LEG_THIGH_LEFT:
                return "Bip01 L Thigh";
            // Types not listed hang on Bip01 itself.
            default:
                return BIP_ROOT;
        }
    }

    public void RemoveAcc(AccessoryInfo _info)
    {
        AccessoryInfo worn;
        // A removal for an accessory that has already been replaced in its slot leaves the new one
        // alone.
        if (m_AccInfo.TryGetValue(_info.Type, out worn) && worn.ID == _info.ID)
        {
            m_AccInfo.Remove(_info.Type);
            RemoveAccObj(_info.Type);
        }
    }

    public void RemoveAccAll()
    {
        // Runs over a copy of the keys because RemoveAccObj deletes from m_AccObj. Accessories
        // still loading are discarded by their callback once m_AccInfo is empty.
        foreach (ACCESSORY_TYPE type in new List<ACCESSORY_TYPE>(m_AccObj.Keys))
        {
            RemoveAccObj(type);
        }
        m_AccInfo.Clear();
    }

    void RemoveAccObj(ACCESSORY_TYPE _type)
    {
        GameObject obj;
        if (!m_AccObj.TryGetValue(_type, out obj))
        {
            return;
        }
        m_AccObj.Remove(_type);
        if (obj == null)
        {
            return;
        }
        // Drops the controllers that lived in this model, and those already destroyed, so later
        // calls never reach them.
        m_PaCon.RemoveAll(x => x == null || IsUnder(x.transform, obj.transform));
        m_MeshAniCon.RemoveAll(x => x == null || IsUnder(x.transform, obj.transform));
        // Removing the mount lowers m_MaxHeight_ContainRide back to m_MaxHeight.
        if (obj == m_RideBody)
        {
            m_RideBody = null;
            UpdateHeight();
        }
        Destroy(obj);
    }

    static bool IsUnder(Transform _tr, Transform _root)
    {
        for (Transform t = _tr; t != null; t = t.parent)
        {
            if (t == _root)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The int is cast to ACCESSORY_TYPE without any check.
    /// </summary>
    public void HideAcc(int _type, bool _isHide)
    {
        HideAcc((ACCESSORY_TYPE)_type, _isHide);
    }

    public void HideAcc(List<ACCESSORY_TYPE> _types, bool _isHide)
    {
        for (int i = 0; i < _types.Count; i++)
        {
            HideAcc(_types[i], _isHide);
        }
    }

    void HideAcc(ACCESSORY_TYPE _type, bool _isHide)
    {
        if (_isHide)
        {
            // The list never holds a type twice, so a single unhide call always clears it.
            if (!m_HiddenAcc.Contains(_type))
            {
                m_HiddenAcc.Add(_type);
            }
        }
        else
        {
            m_HiddenAcc.Remove(_type);
        }
        UpdateAccActive(_type);
    }

    void UpdateAccActive(ACCESSORY_TYPE _type)
    {
        GameObject obj;
        if (!m_AccObj.TryGetValue(_type, out obj) || obj == null)
        {
            return;
        }
        bool isRide = obj == m_RideBody;
        // Shown only when not hidden and not transformed. The mount ignores m_isBipObjVisible,
        // while every other accessory also needs it to be true.
        obj.SetActive(!m_HiddenAcc.Contains(_type) && !m_isTransformChar && (isRide || m_isBipObjVisible));
    }

    /// <summary>
    /// While an emotion plays on a mount, the props on the bones are put away.
    /// </summary>
    public void BipObjCheck_Ride(bool _visible)
    {
        // Applied to every loaded accessory now. It also affects accessories that arrive later,
        // through UpdateAccActive.
        m_isBipObjVisible = _visible;
        foreach (ACCESSORY_TYPE type in m_AccObj.Keys)
        {
            UpdateAccActive(type);
        }
    }

    /// <summary>
    /// The items' own animation set: the last worn item in AnimationOrder that has one (the mount
    /// before the other accessories, accessories before the set, the set before the parts).
    /// None and null when every item uses the figure's set.
    /// </summary>
    public Dictionary<string, string> GetAniList(out AnimationOrder _order)
    {
        // Both parts and accessories count as soon as they are chosen, whether or not their model
        // has loaded.
        _order = AnimationOrder.None;
        EquipInfo best = null;
        foreach (KeyValuePair<PARTS_TYPE, int> part in m_PartsID)
        {
            Consider(ItemManager.Item.GetPartsItem(part.Value), PartOrder(part.Key), ref best, ref _order);
        }
        if (m_SetID > 0)
        {
            Consider(ItemManager.Item.GetSetItem(m_SetID), AnimationOrder.Set, ref best, ref _order);
        }
        foreach (AccessoryInfo acc in m_AccInfo.Values)
        {
            Consider(acc, AccOrder(acc.Type), ref best, ref _order);
        }
        if (best == null)
        {
            return null;
        }
        // These are in the same order as ANI_NAMES. An item with only idle and walk files yields
        // {"Stand1": idle, "Walk": walk}.
        string[] files = { best.AniFileNameIdle, best.AniFileNameIdle2, best.AniFileNameIdle3, best.AniFileNameWalk,
            best.AniFileNameBegin, best.AniFileNameEnd, best.AniFileNameSpecial };
        Dictionary<string, string> list = new Dictionary<string, string>();
        for (int i = 0; i < ANI_NAMES.Length; i++)
        {
            if (!string.IsNullOrEmpty(files[i]))
            {
                list.Add(ANI_NAMES[i], files[i]);
            }
        }
        return list;
    }

    static void Consider(EquipInfo _item, AnimationOrder _order, ref EquipInfo _best, ref AnimationOrder _bestOrder)
    {
        // Items without an idle animation, and types with no order, never take part.
        if (_item == null || _order == AnimationOrder.None || string.IsNullOrEmpty(_item.AniFileNameIdle))
        {
            return;
        }
        // Only a strictly higher order replaces the current best, so between items of equal order
        // the first one met wins.
        if (_order > _bestOrder)
        {
            _best = _item;
            _bestOrder = _order;
        }
    }

    static AnimationOrder PartOrder(PARTS_TYPE _type)
    {
        switch (_type)
        {
            case PARTS_TYPE.PART_HAIR: return AnimationOrder.Part_Hair;
            case PARTS_TYPE.PART_TUNIC: return AnimationOrder.Part_Tunic;
            case PARTS_TYPE.PART_PANTS: return AnimationOrder.Part_Pants;
            case PARTS_TYPE.PART_SHOES: return AnimationOrder.Part_Shoes;
            // Face and any other part type return None, so their animations are never used.
            default: return AnimationOrder.None;
        }
    }

    static AnimationOrder AccOrder(ACCESSORY_TYPE _type)
    {
        switch (_type)
        {
            case ACCESSORY_TYPE.ARM_HAND:
            case ACCESSORY_TYPE.ARM_LEFT:
            case ACCESSORY_TYPE.ARM_RIGHT:
                return AnimationOrder.Acc_Hand;
            case ACCESSORY_TYPE.LEG_KNEE:
                return AnimationOrder.Acc_Knee;
            case ACCESSORY_TYPE.LEG_LEG:
                return AnimationOrder.Acc_Leg;
            case ACCESSORY_TYPE.HEAD_HEAD:
            case ACCESSORY_TYPE.HEAD_TOP:
                return AnimationOrder.Acc_Head;
            case ACCESSORY_TYPE.BACK_BACK:
                return AnimationOrder.Acc_Back;
            case ACCESSORY_TYPE.BACK_WING:
                return AnimationOrder.Acc_Wing;
            case ACCESSORY_TYPE.WAIST_WAIST:
                return AnimationOrder.Acc_Waist;
            case ACCESSORY_TYPE.RIDING:
            case ACCESSORY_TYPE.DUALRIDING:
                return AnimationOrder.Acc_Ride;
            default:
                // Accessory types not listed return None and are ignored when the animation set is
                // chosen.
                return AnimationOrder.None;
        }
    }

    public void InactiveItems()
    {
        foreach (GameObject obj in m_AccObj.Values)
        {
            // The mount stays visible. These objects are hidden without touching m_HiddenAcc, so a
            // later UpdateAccActive can show accessories again.
            if (obj != null && obj != m_RideBody)
            {
                obj.SetActive(false);
            }
        }
        for (int i = 0; i < m_ItemObj.Count; i++)
        {
            if (m_ItemObj[i] != null)
            {
                m_ItemObj[i].SetActive(false);
            }
        }
    }
    #endregion

    #region transform (zombie)
    public void SetTransformObj(ABInfo _info)
    {
        if (m_TransformObj != null)
        {
            // The old object is destroyed before the new one is requested, so nothing is shown in
            // between.
            Destroy(m_TransformObj);
            m_TransformObj = null;
        }
        Load(_info, true, obj =>
        {
            obj.name = "TransformObj";
            Attach(obj.transform, m_TR);
            m_TransformObj = obj;
            // Shown only if the character is already in its transformed state.
            obj.SetActive(m_isTransformChar);
        });
    }

    /// <summary>
    /// The character turns into its transform object: the body's clothes and accessories are put
    /// away and the object shown, or the other way round.
    /// </summary>
    public void ChangeTransformChar(bool _isTransform)
    {
        m_isTransformChar = _isTransform;
        // Clothes come back only when the character is not transformed and no set covers them.
        SetPartsActive(!_isTransform && m_SetObj == null);
        if (m_SetObj != null)
        {
            m_SetObj.SetActive(!_isTransform);
        }
        // Accessory visibility reads m_isTransformChar, which was set above.
        foreach (ACCESSORY_TYPE type in m_AccObj.Keys)
        {
            UpdateAccActive(type);
        }
        ChangeTransformObj(_isTransform);
    }

    public void ChangeTransformObj(bool _isTransform)
    {
        if (m_TransformObj != null)
        {
            m_TransformObj.SetActive(_isTransform);
        }
    }
    #endregion

    #region props on bones
    /// <summary>
    /// Hangs an object on a bone: at a local position and scale, turned with the bone or kept
    /// upright.
    /// </summary>
    public void FixedItem(GameObject _obj, string _bip, Vector3 _pos, float _scale, bool _followRotation)
    {
        Transform bone = GetBipTransform(_bip);
        if (bone == null)
        {
            return;
        }
        // Attach resets the pose first, then the given offset and uniform scale are applied.
        Attach(_obj.transform, bone);
        _obj.transform.localPosition = _pos;
        _obj.transform.localScale = new Vector3(_scale, _scale, _scale);
        if (!_followRotation)
        {
            // The world rotation is set to identity once, at the moment of attaching.
            _obj.transform.rotation = Quaternion.identity;
        }
        m_ItemObj.Add(_obj);
    }

    public void FixedItem_Child(GameObject _obj, string _bip, Vector3 _pos, Vector3 _angle)
    {
        Transform bone = GetBipTransform(_bip);
        if (bone == null)
        {
            return;
        }
        Attach(_obj.transform, bone);
        _obj.transform.localPosition = _pos;
        // The scale stays at one from Attach, and only the position and angles are set.
        _obj.transform.localEulerAngles = _angle;
        m_ItemObj.Add(_obj);
    }

    /// <summary>
    /// Puts an object on the head, raised by _height (the bucket of the team modes).
    /// </summary>
    public void Rigging(GameObject _obj, float _height)
    {
        // The object goes on Head, the last bone of BIP_CHAIN, raised by _height along the head's
        // local up axis.
        Transform head = GetBipTransform(BIP_CHAIN[BIP_CHAIN.Length - 1]);
        if (head == null)
        {
            return;
        }
        Attach(_obj.transform, head);
        _obj.transform.localPosition = new Vector3(0f, _height, 0f);
        m_ItemObj.Add(_obj);
    }

    /// <summary>
    /// A rare animation's prop, on its bone at its scale.
    /// </summary>
    public void AddItem(GameObject _obj, float _scale, string _bip)
    {
        // If no body exists, the object is not attached or tracked, but it is still scaled.
        AddItemBIP(_obj.transform, _bip);
        _obj.transform.localScale = new Vector3(_scale, _scale, _scale);
        // Only the first Animator found in the prop is kept for replaying.
        Animator animator = _obj.GetComponentInChildren<Animator>();
        if (animator != null)
        {
            m_RareAnimator.Add(animator);
        }
    }

    public void AddItemBIP(Transform _tr, string _bip)
    {
        Transform bone = GetBipTransform(_bip);
        if (bone == null)
        {
            return;
        }
        Attach(_tr, bone);
        // Tracked once, even when re-hung on another bone.
        if (!m_ItemObj.Contains(_tr.gameObject))
        {
            m_ItemObj.Add(_tr.gameObject);
        }
    }

    public void AddCoupleObjToBip(GameObject _obj, string _bip)
    {
        AddItemBIP(_obj.transform, _bip);
        m_EmotionObj.Add(_obj);
    }

    public void RefreshShader_Only(GameObject _obj)
    {
        CustomFunction.RefreshShader(_obj);
    }

    public void PlayListRareObjectAnimator()
    {
        for (int i = 0; i < m_RareAnimator.Count; i++)
        {
            if (m_RareAnimator[i] != null)
            {
                // Restarts the "Default" state on layer 0 from its beginning.
                m_RareAnimator[i].Play("Default", 0, 0f);
            }
        }
    }

    public void ClearListRareObjectAnimator()
    {
        m_RareAnimator.Clear();
    }
    #endregion

    #region emotion props
    /// <summary>
    /// Loads the props of an emotion, each onto its bone. GetEmotionObjectCount counts those still
    /// loading.
    /// </summary>
    public void LoadEmotionObj(ABInfo[] _infos, string[] _bips, int _objType, bool _isEncryption)
    {
        if (_infos == null)
        {
            return;
        }
        for (int i = 0; i < _infos.Length; i++)
        {
            // Bones pair with models by index. A missing or short bone array puts the extra props
            // on Bip01.
            string bip = _bips != null && i < _bips.Length ? _bips[i] : BIP_ROOT;
            // The key starts from the current counts and moves up past any key in use. For
            // example, with 2 loading, 1 loaded and i = 0, it tries 3, then 4 if 3 is taken.
            int key = m_EmotionLoading.Count + m_EmotionObj.Count + i;
            while (m_EmotionLoading.ContainsKey(key))
            {
                key++;
            }
            m_EmotionLoading.Add(key, bip);
            int emotionKey = key;
            Load(_infos[i], _isEncryption, obj =>
            {
                string target;
                // RemoveEmotonObj clears the table, so a prop that arrives after it is destroyed.
                if (!m_EmotionLoading.TryGetValue(emotionKey, out target))
                {
                    Destroy(obj);
                    return;
                }
                m_EmotionLoading.Remove(emotionKey);
                AddItemBIP(obj.transform, target);
                m_EmotionObj.Add(obj);
            });
        }
    }

    public int GetEmotionObjectCount
    {
        // Despite the name, this counts the props still loading, not the loaded ones.
        get { return m_EmotionLoading.Count; }
    }

    public GameObject[] GetEmotionObjectList
    {
        get { return m_EmotionObj.ToArray(); }
    }

    public void RemoveEmotonObj()
    {
        // Clearing this first makes props that are still loading destroy themselves when they
        // arrive.
        m_EmotionLoading.Clear();
        for (int i = 0; i < m_EmotionObj.Count; i++)
        {
            if (m_EmotionObj[i] != null)
            {
                // Also dropped from m_ItemObj, so InactiveItems never touches a destroyed prop.
                m_ItemObj.Remove(m_EmotionObj[i]);
                Destroy(m_EmotionObj[i]);
            }
        }
        m_EmotionObj.Clear();
    }
    #endregion

    #region animation of the models
    public void PlayMeshAni(string _name)
    {
        for (int i = 0; i < m_MeshAniCon.Count; i++)
        {
            m_MeshAniCon[i].Play(_name);
        }
        for (int i = 0; i < m_PaCon.Count; i++)
        {
            m_PaCon[i].Play(_name);
        }
    }

    /// <summary>
    /// Only the mesh controllers have an immediate variant. Premium controllers get the same Play
    /// as in PlayMeshAni.
    /// </summary>
    public void PlayMeshAni_Immediately(string _name)
    {
        for (int i = 0; i < m_MeshAniCon.Count; i++)
        {
            m_MeshAniCon[i].Play_Immediately(_name);
        }
        for (int i = 0; i < m_PaCon.Count; i++)
        {
            m_PaCon[i].Play(_name);
        }
    }

    public void StopMeshAni()
    {
        for (int i = 0; i < m_MeshAniCon.Count; i++)
        {
            m_MeshAniCon[i].Stop();
        }
    }

    public void StopRideAni()
    {
        if (m_RideBody == null)
        {
            return;
        }
        Animator animator = m_RideBody.GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animator.Stop();
        }
    }

    public void Rebind()
    {
        if (m_Body != null)
        {
            Animator animator = m_Body.GetComponent<Animator>();
            if (animator != null)
            {
                // Rebinding lets the body's Animator pick up bones and models attached since the
                // last bind. Mesh controllers are rebound with it.
                animator.Rebind();
            }
        }
        for (int i = 0; i < m_MeshAniCon.Count; i++)
        {
            m_MeshAniCon[i].Rebind();
        }
    }

    public void Rebind_Ride()
    {
        if (m_RideBody == null)
        {
            return;
        }
        Animator animator = m_RideBody.GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animator.Rebind();
        }
    }

    public void DeleteMeshAniCon(MeshAnimationController _con)
    {
        m_MeshAniCon.Remove(_con);
    }

    public void DeletePaCon(PremiumAccessoryController _con)
    {
        m_PaCon.Remove(_con);
    }
    #endregion

    #region layer, name tag, balloon, delivery
    public void ChangeLayer(string _layer)
    {
        // An unknown layer name gives -1, which leaves the layer unchanged now and for later
        // models.
        ChangerLayer(LayerMask.NameToLayer(_layer));
    }

    public void ChangerLayer(int _layer)
    {
        m_Layer = _layer;
        ApplyLayer();
    }

    void ApplyLayer()
    {
        if (m_Layer >= 0)
        {
            // Called for the root object, so it covers the body and every loaded model under the
            // character.
            CustomFunction.ChangeLayer(gameObject, m_Layer);
        }
    }

    public void NameTag(CharInfo _info)
    {
        if (m_Body == null)
        {
            return;
        }
        // The tag is created once and refreshed on later calls.
        if (m_NameTag == null)
        {
            GameObject prefab = Resources.Load("UI/NameTag") as GameObject;
            m_NameTag = prefab != null ? Instantiate(prefab) : new GameObject("NameTag");
            m_NameTag.name = "NameTag";
            Attach(m_NameTag.transform, m_TR);
        }
        // The tag sits under the prefab's panel, which CharNameTag_Depth sorts in the waiting room.
        Transform holder = m_NameTag.transform.Find("Tag");
        CharNameTag tag = holder.GetComponent<CharNameTag>();
        if (tag == null)
        {
            tag = holder.gameObject.AddComponent<CharNameTag>();
        }
        // The tag follows the body at NAMETAG_HEIGHT and shows the given character's info.
        tag.SetPos(m_Body.transform, NAMETAG_HEIGHT);
        tag.Refresh(_info);
    }

    public void RemoveNameTag()
    {
        if (m_NameTag != null)
        {
            Destroy(m_NameTag);
            m_NameTag = null;
        }
    }

    public void SpeechBalloon()
    {
        if (m_CharInfo != null)
        {
            SetBalloon(m_CharInfo.SpeechBalloonID);
        }
    }

    public void EventBalloon(int _id)
    {
        SetBalloon(_id);
    }

    void SetBalloon(int _id)
    {
        // Only the first SpeechBalloon under the character is used. Without one, nothing happens.
        SpeechBalloon balloon = GetComponentInChildren<SpeechBalloon>();
        if (balloon != null)
        {
            balloon.SpeechBalloonType(_id);
        }
    }

    /// <summary>
    /// Whether the character carries the delivery box; applied once the models are in.
    /// </summary>
    public void SetDelivery(bool _delivery)
    {
        // Only records the wish. LateUpdate creates the box once loading has finished.
        m_Delivery = _delivery;
    }

    public void Delivery(bool _delivery)
    {
        m_Delivery = _delivery;
        // The box is created once, in the right hand, and only when a body exists. After that it
        // is just shown or hidden.
        if (m_Delivery && m_DeliveryObj == null && m_Body != null)
        {
            GameObject prefab = Resources.Load("SpecialModel/Delivery") as GameObject;
            m_DeliveryObj = prefab != null ? Instantiate(prefab) : new GameObject("Delivery");
            m_DeliveryObj.name = "Delivery";
            Attach(m_DeliveryObj.transform, GetBipTransform("Bip01 R Hand"));
        }
        if (m_DeliveryObj != null)
        {
            m_DeliveryObj.SetActive(m_Delivery);
        }
    }

    void LateUpdate()
    {
        // A delivery asked for while the body was still loading is put on when it is in.
        if (m_Delivery && m_DeliveryObj == null && !NowLoading)
        {
            Delivery(true);
        }
    }
    #endregion
}
