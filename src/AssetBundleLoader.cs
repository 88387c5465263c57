using UnityEngine;
using System;

/// <summary>
/// The game's asset loading entry: each Load call starts the matching BundleLoader coroutine
/// (download or cache, decrypt, instantiate) and hands the result to the caller's callback under
/// the id the caller took from ID. An id passed to SetUnload is dropped when its load finishes.
/// </summary>
public class AssetBundleLoader : MonoBehaviour
{
    private static AssetBundleLoader m_Inst;
    public static AssetBundleLoader Inst
    {
        get { return m_Inst; }
    }

    // Callers also pass table ids (a stage's, a quiz's) as load ids: fresh ids start above them.
    private int m_ID = 1000000;

    /// <summary> A fresh load id each time it is read. </summary>
    public int ID
    {
        get { return ++m_ID; }
    }

    private BundleLoader Loader
    {
        get { return Singleton<BundleLoader>.Inst; }
    }

    void Awake()
    {
        m_Inst = this;
        DontDestroyOnLoad(gameObject);
    }
    void OnDestroy()
    {
        if (m_Inst == this)
            m_Inst = null;
    }

    #region load
    public void LoadTexture(ABInfo _info, Action<Texture> _loaded)
    {
        Loader.StartCoroutine(Loader.Co_LoadTexture(_info, _info.AssetName, _loaded));
    }
    public void LoadTexture(ABInfo _info, string _name, int _id, Action<Texture, string> _loaded)
    {
        Loader.StartCoroutine(Loader.Co_LoadTexture(_info, _name, _info.AssetName, _id, _loaded));
    }
    public void LoadTexture(ABInfo _info, string _name, int _id, Action<Texture, string, int> _loaded)
    {
        Loader.StartCoroutine(Loader.Co_LoadTexture(_info, _name, _info.AssetName, _id, _loaded));
    }
    /// <summary> Loads a prefab and hands over an instance of it. </summary>
    public void LoadAsset(ABInfo _info, int _id, Action<GameObject, int> _loaded)
    {
        Loader.StartCoroutine(Loader.Co_LoadCache(_info, _info.AssetName, _id, _loaded));
    }
    /// <summary> Loads an encrypted prefab and hands over an instance of it. </summary>
    public void LoadEncryptedAsset(ABInfo _info, int _id, Action<GameObject, int> _loaded)
    {
        Loader.StartCoroutine(Loader.Co_LoadEncryptedCache(_info, _info.AssetName, _id, _loaded));
    }
    public void LoadEncryptedAnim(ABInfo _info, int _id, string _name, Action<AnimationClip, string, int> _loaded)
    {
        Loader.StartCoroutine(Loader.Co_LoadEncryptedAnim(_info, _id, _name, _info.AssetName, _loaded));
    }
    /// <summary> Speech balloon texture _index (size 10, 20 or 40) of balloon _id. </summary>
    public void LoadBalloon(ABInfo _info, int _id, int _index, Action<int, int, Texture> _loaded)
    {
        Loader.StartCoroutine(Loader.Co_LoadBalloon(_info, _id, _index, _info.AssetName, _loaded));
    }
    public void LoadSharedTexture(ABInfo _info, int _id, Material _mat, string _objectName, Action<Material, Texture, int, string> _loaded)
    {
        Loader.StartCoroutine(Loader.Co_LoadSharedTexture(_info, _info.AssetName, _id, _mat, _objectName, _loaded));
    }
    /// <summary> Loads the song and hands the clip over to be played. </summary>
    public void LoadAudioClip(MusicInfo _info, string _name, Action<AudioClip, MusicInfo> _loaded)
    {
        Loader.StartCoroutine(Loader.Co_LoadAudioClip(_info, _name, _info.ABInfo.AssetName, _loaded));
    }
    /// <summary> Brings the song into the cache without playing it. </summary>
    public void LoadAudioClip_NoPlay(MusicInfo _info, string _name)
    {
        Loader.StartCoroutine(Loader.Co_LoadAudioClip_NoPlay(_info, _name, _info.ABInfo.AssetName));
    }
    /// <summary> Brings a costume part's bundle into the cache. </summary>
    public void LoadPartsItem(ABInfo _info)
    {
        Loader.StartCoroutine(Loader.Co_LoadPartsItem(_info));
    }
    #endregion

    #region unload
    /// <summary> The load under _id is no longer wanted: its result is dropped when it arrives. </summary>
    public void SetUnload(int _id)
    {
        SetUnload(_id, string.Empty);
    }
    public void SetUnload(int _id, string _path)
    {
        if (!string.IsNullOrEmpty(_path))
            DEBUG.Log("AssetBundleLoader : load " + _id + " of " + _path + " cancelled");
        Loader.UnloadID(_id);
    }
    public void UnloadAsset(ABInfo _info)
    {
        if (_info != null)
            Loader.UnloadAsset(_info);
    }
    public void UnloadDecryptedAsset(ABInfo _info)
    {
        if (_info != null)
            Loader.UnloadDecryptedAsset(_info);
    }
    public void UnloadALL()
    {
        Loader.UnloadAll();
    }
    #endregion
}
