/*
 * Drives one dancer in the classic dance mode. Init wraps a loaded animator controller in an
 * override controller and requests encrypted clips, whose load callbacks swap each clip into a
 * named state. Pending loads sit in m_LoadingAni, keyed by loader ID, and move to
 * m_DecryptedDanceAni once decoded, so OnDestroy can release both kinds. Game code then drives
 * play through animator triggers. Out swaps the hair for a bucket model that blocks Dance and
 * Result until ReadyAni or Win removes it, and a new-round event clears IsOut.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharCtrl_Classic_TS : MonoBehaviour
{
    #region Variable

	public bool IsOut;
	public TEAM TEAM;

    protected AnimatorOverrideController myOverrideController = new AnimatorOverrideController();
	protected RuntimeAnimatorController myController;

    private Transform m_TR;
    public int m_Slot;
    public GENDER m_Gender;
    public FIGURE m_Figure;
    private GameObject m_Head;

    private GameObject m_Bucket;
    private Bucket_Facial m_Bucket_Facial;
    private bool m_isBucket = false;
    private int m_SuccessDance;

    private Transform m_TagetTR;

    protected Animator m_Animator;
    protected DanceTable m_Table;

    private Dictionary<int, ABInfo> m_LoadingAni = new Dictionary<int, ABInfo>();
    private List<ABInfo> m_DecryptedDanceAni = new List<ABInfo>();

    private Dictionary<int, float> m_DanceAniTime = new Dictionary<int, float>();
    private Dictionary<string, float> m_AniSpeed = new Dictionary<string, float>();

    public float m_BPM;

    protected int m_LoadingAniCount = 0;
    /// <summary>
    /// True while m_LoadingAniCount is nonzero. LoadAnim decrements the counter and applies the
    /// speed parameters when it returns to zero.
    /// </summary>
    public bool NowLoading
    {
        get
        {
            if (m_LoadingAniCount == 0)
            { return false; }
            return true;
        }
    }

    protected HeadJudge m_Judge;

    protected int m_WaitAnimHash;

    #endregion

    #region Extern

    void Start()
    {
        EventHub.Inst.OnNewRound += NewRound;
    }

    /// <summary>
    /// Stops coroutines so Move cannot touch the transform after teardown. Loads still pending are
    /// then released by loader ID, and decoded clips by their bundle info.
    /// </summary>
    void OnDestroy()
    {
        StopAllCoroutines();

        if (m_Animator != null)
        { Destroy(m_Animator); }

        var iter = m_LoadingAni.GetEnumerator();
        while (iter.MoveNext())
        { AssetBundleLoader.Inst.SetUnload(iter.Current.Key); }
        m_LoadingAni.Clear();

        for (int i = 0; i < m_DecryptedDanceAni.Count; i++)
        {
            AssetBundleLoader.Inst.UnloadDecryptedAsset(m_DecryptedDanceAni[i]);
        }

        EventHub.Inst.OnNewRound -= NewRound;
    }

    #endregion

    #region Private

    /// <summary>
    /// Must run before any load callback arrives, because LoadAnim uses the m_Animator and override
    /// controller set here. The controller is wrapped so that ChangeAnimation can replace clips by
    /// name without changing the loaded controller.
    /// </summary>
    public void Init()
    {
        m_Table = FindObjectOfType<DanceTable>();

        m_Animator = transform.GetComponentInChildren<Animator>();
        m_Animator.runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load("AniCtrl/TS_ClassicDance");
		myController = m_Animator.runtimeAnimatorController;
        myOverrideController.runtimeAnimatorController = myController;
        m_Animator.runtimeAnimatorController = myOverrideController;

        m_Judge = GetComponentInChildren<HeadJudge>();

        m_WaitAnimHash = Animator.StringToHash("Base Layer.Wait");

        this.m_TR = transform;
        // The bucket model is instantiated and rigged to the character once here, then kept hidden
        // until Out shows it.
        m_Bucket = Instantiate(Resources.Load("SpecialModel/Bucket")) as GameObject;
        m_TR.GetComponentInChildren<CharRnd>().Rigging(m_Bucket, 0);
        m_Bucket_Facial = m_Bucket.GetComponent<Bucket_Facial>();
        m_Bucket_Facial.GetAni(m_Animator);
        m_Bucket.SetActive(false);

        //ReadyAni
        DanceInfo tempInfo = m_Table.GetReadyDance(DANCETYPE.READY, 0, m_Gender);
        // Each request is recorded under a fresh loader ID before it starts. Dictionary.Add throws
        // if that ID is already present.
        int unloadID = AssetBundleLoader.Inst.ID;
        m_LoadingAni.Add(unloadID, tempInfo.ABInfo);
        AssetBundleLoader.Inst.LoadEncryptedAnim(tempInfo.ABInfo, unloadID, "Ready", LoadAnim);

        //FailAni1
        tempInfo = m_Table.GetFailDance(DANCETYPE.FAIL1, m_Figure);
        unloadID = AssetBundleLoader.Inst.ID;
        m_LoadingAni.Add(unloadID, tempInfo.ABInfo);
        AssetBundleLoader.Inst.LoadEncryptedAnim(tempInfo.ABInfo, unloadID, "Fail1", LoadAnim);

        //FailAni2
        tempInfo = m_Table.GetFailDance(DANCETYPE.FAIL2, m_Figure);
        unloadID = AssetBundleLoader.Inst.ID;
        m_LoadingAni.Add(unloadID, tempInfo.ABInfo);
        AssetBundleLoader.Inst.LoadEncryptedAnim(tempInfo.ABInfo, unloadID, "Fail2", LoadAnim);

        m_LoadingAniCount += 43;
    }

    public void HeadJudge(MISSION_JUDGE _judge)
    {
        if (m_Judge == null)
        { m_Judge = GetComponentInChildren<HeadJudge>(); }
        m_Judge.Judge(_judge);
    }

    /// <summary>
    /// The table is found lazily here, but an arriving clip still needs Init's animator. For DANCE1
    /// and DANCE2 the rate is BPM over the clip's StandardBPM: at m_BPM 120 and StandardBPM 100,
    /// index 1 stores 1.2 under "DanceSpeed1". Only the first value for each index is kept, and
    /// repeats are ignored.
    /// </summary>
    public void SetDance(DANCETYPE _type, string _aniType, int _random, int _index)
    {
        if (m_Table == null)
        { m_Table = FindObjectOfType<DanceTable>(); }

        DanceInfo tempInfo = m_Table.GetDance(_type, _random);

        int unloadID = AssetBundleLoader.Inst.ID;
        m_LoadingAni.Add(unloadID, tempInfo.ABInfo);
        AssetBundleLoader.Inst.LoadEncryptedAnim(tempInfo.ABInfo, unloadID, _aniType, LoadAnim);

        if ((_type == DANCETYPE.DANCE1) || (DANCETYPE.DANCE2 == _type))
        {
            if (!m_DanceAniTime.ContainsKey(_index))
            {
                m_DanceAniTime.Add(_index, m_BPM / tempInfo.StandardBPM);
            }

            string name = string.Format("DanceSpeed{0}", _index);

            if (!m_AniSpeed.ContainsKey(name))
            {
                m_AniSpeed.Add(name, m_BPM / tempInfo.StandardBPM);
            }
        }
    }


    /// <summary>
    /// With _rand 2 the end state becomes "Base Layer.Success 2", so IsPlaying waits for that
    /// success state instead of Wait.
    /// </summary>
    public void ResultDance(int _rand)
    {
        m_WaitAnimHash = Animator.StringToHash(string.Format("Base Layer.Success {0}", _rand));
    }

    /// <summary>
    /// Installs the clip under _name and moves the ID's bundle info from pending to decrypted; the
    /// indexer throws if the ID is unknown. Once the counter reaches zero, every stored DanceSpeed
    /// value is pushed into the animator.
    /// </summary>
    void LoadAnim(AnimationClip _obj, string _name, int _unloadID)
    {
        ChangeAnimation(_name, _obj);
        m_DecryptedDanceAni.Add(m_LoadingAni[_unloadID]);
        m_LoadingAni.Remove(_unloadID);

        m_LoadingAniCount--;

        if (m_LoadingAniCount == 0)
        {
            var iter = m_AniSpeed.GetEnumerator();
            while (iter.MoveNext())
            {
                m_Animator.SetFloat(iter.Current.Key, iter.Current.Value);
            }
        }
    }

    /// <summary>
    /// The clip is renamed to the override key, and that key must match a clip name in the base
    /// controller for the indexer to replace it.
    /// </summary>
    void ChangeAnimation(string _aniName, AnimationClip _aniClip)
    {
        _aniClip.name = _aniName;

        myOverrideController[_aniName] = _aniClip;
        m_Animator.runtimeAnimatorController = myOverrideController;
    }

    void ChangerDanceAniSpeed(AnimationClip _aniClip, bool _isDouble)
    {
        // 60 / BPM is seconds per beat: at 120 BPM that is 0.5 s, which gives 2 s when doubled and
        // 4 s otherwise.
        float standardTime = 60.0f / m_BPM; //BPM → sec
        if (_isDouble)
            standardTime = (standardTime * 4); //Double (2frame). 16/4
        else
            standardTime = (standardTime * 8); //Single (1Frame). 32/4
    }

    void ChangerSuccessAniSpeed(AnimationClip _aniClip, bool _isDouble)
    {
        float standardTime = 60.0f / m_BPM; //BPM → sec
        if (_isDouble)
            standardTime = (standardTime * 28);
        else
            standardTime = (standardTime * 24);
    }

    /// <summary>
    /// Returns false only once the base layer is in the m_WaitAnimHash state and at least 95%
    /// through it. Any other state counts as playing.
    /// </summary>
    public bool IsPlaying()
    {
        var info = m_Animator.GetCurrentAnimatorStateInfo(0);
        if (info.fullPathHash == m_WaitAnimHash && info.normalizedTime >= 0.95f)
            return false;

        return true;
    }

    void NewRound(bool _nextMission)
    {
        IsOut = false;
    }

    /// <summary>
    /// Rotation snaps at once, while position moves in 50 equal steps, so a target 5 units away
    /// advances 0.1 per step. StopAllCoroutines cancels an earlier Move so that two moves never add
    /// up. m_TagetTR is stored even when no move starts.
    /// </summary>
    public void SetPos(Transform _tr)
    {
        StopAllCoroutines();

        m_TagetTR = _tr;
        Vector3 distance = (_tr.position - m_TR.position) / 50.0f;

        m_TR.rotation = _tr.rotation;
        if (distance != Vector3.zero)
        { StartCoroutine(Move(distance)); }
    }

    IEnumerator Move(Vector3 _pos)
    {
        for (int i = 0; i < 50; i++)
        {
            m_TR.position += _pos;
            yield return Yielders.GetSecond(0.01f);
        }
        // Snaps to the target at the end to absorb float rounding and any movement of the target
        // during the steps.
        m_TR.position = m_TagetTR.position;
    }

    public void ReadyAni()
    {
        if (m_isBucket)
        { Bucket(false); }
        m_Animator.SetTrigger("Ready");
    }

    /// <summary>
    /// Plays Ready at once. After one second, WinDance plays the success state chosen by the last
    /// Dance call.
    /// </summary>
    public void Win()
    {
        m_Animator.Play("Ready");
        if (m_isBucket)
        { Bucket(false); }
        Invoke("WinDance", 1);
    }

    void WinDance()
    {
        m_Animator.Play(string.Format("Success {0}", m_SuccessDance));
    }

    /// <summary>
    /// Acts only when m_isBucket actually changes, so repeated calls do nothing. The hair part is
    /// looked up lazily and hidden while the bucket shows.
    /// </summary>
    private void Bucket(bool _isBucket)
    {
        if (_isBucket)
        {
            if (!m_isBucket)
            {
                m_isBucket = true;
                if (m_Head == null)
                { m_Head = m_TR.GetComponentInChildren<CharRnd>().GetObj(PARTS_TYPE.PART_HAIR); }
                m_Animator.Play("Bucket01");
                m_Bucket.SetActive(true);
                m_Bucket_Facial.FacialOff();
                if (m_Head != null)
                { m_Head.SetActive(false); }
            }
        }
        else
        {
            if (m_isBucket)
            {
                m_isBucket = false;
                if (m_Head == null)
                { m_Head = m_TR.GetComponentInChildren<CharRnd>().GetObj(PARTS_TYPE.PART_HAIR); }
                m_Bucket.SetActive(false);
                if (m_Head != null)
                { m_Head.SetActive(true); }
            }
        }
    }

    public void Out()
    {
        IsOut = true;
        Bucket(true);
    }

    /// <summary>
    /// The choice is stored even while bucketed, so a later Win still plays it. Ready is reset so
    /// that a pending Ready trigger cannot fire after the dance trigger.
    /// </summary>
    public void Dance(int _rand)
    {
        m_SuccessDance = _rand;

        if (m_isBucket)
        { return; }

        m_Animator.ResetTrigger("Ready");
        m_Animator.SetTrigger(string.Format("Dance{0}", _rand));
    }

    public void Result(bool _isSuccess, int _rand)
    {
        if (m_isBucket)
        { return; }

        if (_isSuccess)
        {
            m_Animator.SetTrigger(string.Format("Success{0}", _rand));
        }
        else
        {
            m_Animator.SetTrigger(string.Format("Fail{0}", _rand));
        }
    }

    #endregion
}
