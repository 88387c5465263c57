using UnityEngine;

/// <summary>
/// The notice pictures shown over the lobby when it is first entered (the small notices of the
/// notice table), one after another; the close button (or the back key) shows the next, and the
/// popup goes away after the last.
/// </summary>
public class MediaManager : MonoBehaviour
{
    public UITexture m_Texture;
    public UIButton m_CloseButton;

    private ABInfo[] m_Notices;
    private int m_Index = -1;
    private int m_LoadingID = -1;

    void Awake()
    {
        m_CloseButton.onClick.Add(new EventDelegate(Close));
    }
    void Start()
    {
        m_Notices = TableManager.Inst != null ? TableManager.Inst.m_NoticeSmall : null;
        ShowNext();
    }
    void OnDestroy()
    {
        if (m_LoadingID != -1 && AssetBundleLoader.Inst != null)
            AssetBundleLoader.Inst.SetUnload(m_LoadingID);
    }

    /// <summary> Closes the picture shown: the next one comes, or the popup goes away. </summary>
    public void Close()
    {
        ShowNext();
    }

    private void ShowNext()
    {
        m_Index++;
        if (m_Notices == null || m_Index >= m_Notices.Length)
        {
            m_Texture.mainTexture = null;
            gameObject.SetActive(false);
            return;
        }
        CustomFunction.ChangeTopLayer(gameObject);
        m_LoadingID = AssetBundleLoader.Inst.ID;
        AssetBundleLoader.Inst.LoadTexture(m_Notices[m_Index], m_Notices[m_Index].AssetName, m_LoadingID, Loaded);
    }
    private void Loaded(Texture _tex, string _name, int _id)
    {
        if (_id != m_LoadingID)
            return;
        m_LoadingID = -1;
        m_Texture.mainTexture = _tex;
    }
}
