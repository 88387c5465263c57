/*
 * Loads face textures through the asset bundle loader and applies them to the material of the
 * child skinned mesh. SetFacial queues every texture of a face, and LoadTexture keeps at most
 * three loads in flight. Each Loaded callback caches the texture by name and starts further loads
 * until the cache holds the expected count. SetTexture instead loads one fixed texture, after
 * which PlayAni ignores facial names. Requested bundles and pending load ids are recorded so
 * OnDestroy can release them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FaceTexture : MonoBehaviour {

    /// <summary>
    /// Upper bound on loads in flight; LoadTexture only starts another load while LoadingCount is
    /// below it.
    /// </summary>
    const int LIMITED_LOADING_SIZE = 3;

    Dictionary<string, Texture> m_Dic = new Dictionary<string, Texture>();
    /// <summary>
    /// Number of textures expected for the current face; each failed load lowers it so completion
    /// can still be reached.
    /// </summary>
    int LoadTextureCount = 0;

    bool m_isPremium = false;
    public bool m_isLoadComplet = false;
    Queue<ABInfo_Face> m_Wait = new Queue<ABInfo_Face>();   
    public Material m_Mat;

    // 로드 해온 애셋 언로드
    List<ABInfo> m_ABInfoList = new List<ABInfo>();   // 애셋 번들, 애셋 이름 정보 저장 리스트.
    List<int> m_LoadingTexture = new List<int>();         // 아직 로딩 안끝난게 있을 수 있으니까...
    int LoadingCount = 0;

    void Awake()
    {
        // Takes the first SkinnedMeshRenderer among the children; reading material gives that
        // renderer its own material instance.
        m_Mat = gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material;
        
    }

    void OnDestroy()
    {
        for (int i = 0; i < m_ABInfoList.Count; i++)
        {
            AssetBundleLoader.Inst.UnloadAsset(m_ABInfoList[i]);
        }
        for (int i = 0; i < m_LoadingTexture.Count; i++)    
        {
            AssetBundleLoader.Inst.SetUnload(m_LoadingTexture[i]);
        }
    }

    bool m_isFixedFacial = true;
    string m_NowFacial = "normal";
    public void SetFacial(string _faceName, FIGURE _figure)
    {
        currentFaceName = _faceName;
        if (m_Wait != null)
            if (m_Wait.Count > 0)
                m_Wait.Clear();
        LoadingCount = 0;
        m_isFixedFacial = false;
        ABInfo_Face[] abList = ItemManager.Item.GetFaceABInfoArray(_faceName);
        LoadTextureCount = abList.Length;
        for (int i = 0; i < abList.Length; i++)
        {
            m_Wait.Enqueue(abList[i]);
        }
        LoadTexture();
    }
    string currentFaceName = string.Empty;

    void LoadTexture()
    {
        // Example: with five queued and none loading, three loads start here; each Loaded callback
        // frees a slot and calls back in for the next.
        while (LoadingCount < LIMITED_LOADING_SIZE && m_Wait.Count > 0 )
        {
            ABInfo_Face _addressable = m_Wait.Dequeue();
			m_ABInfoList.Add(_addressable);
            int id = AssetBundleLoader.Inst.ID;
            m_LoadingTexture.Add(id);
            LoadingCount++;
            AssetBundleLoader.Inst.LoadTexture(_addressable, _addressable.FaceName,id,  Loaded); // 로드 완료 후 함수

        }
    }
    public void SetTexture(string _TextureName)
    {
        m_isFixedFacial = true;
        ABInfo_Face[] abList = ItemManager.Item.GetFaceABInfoArray(_TextureName);
		m_ABInfoList.Add(abList[0]);
        int id = AssetBundleLoader.Inst.ID;
        m_LoadingTexture.Add(id);
        AssetBundleLoader.Inst.LoadTexture(abList[0], "Texture", id, Loaded); // 로드 완료 후 함수

    }

    public void PlayAni(string _Aniname)
    {
        if (m_isFixedFacial == true)
            return;
        m_NowFacial = _Aniname;
        if (m_Dic.ContainsKey(_Aniname) == true)
        {
            m_Mat.mainTexture = m_Dic[_Aniname];
        }
    }
    void Loaded(Texture _texture, string _str, int _id)
    {
        if (m_LoadingTexture.Contains(_id) == true)
        {
            m_LoadingTexture.Remove(_id);
        }
        LoadingCount--;
        EventHub.EndLoadingObject();
        // A failed load still counts as finished: the expected total drops by one, so comparing it
        // with the cache size can still reach completion.
        if (_texture == null)
        {
            LoadTextureCount--;
            if (m_Dic.Count >= LoadTextureCount)
            {
                m_isLoadComplet = true;
            }
            else
            {
                LoadTexture();
            }
            return;
        }

        // The texture is shown at once only if it matches the facial currently requested, or if it
        // is the fixed texture from SetTexture.
        if (_str == m_NowFacial)
        {
            m_Mat.mainTexture = _texture;
        }
        else if (_str == "Texture")
        {
            m_Mat.mainTexture = _texture;
            m_isLoadComplet = true;
            m_Wait.Clear();
            m_Wait = null;
            
        }
        // A name that arrives twice, e.g. when SetFacial reloads a name already cached, replaces
        // the stored texture.
        m_Dic[_str] = _texture;
        if (m_Dic.Count >= LoadTextureCount)
        {
            m_isLoadComplet = true;
        }
        else
        {
            LoadTexture();
        }
    }
}
