using UnityEngine;

/// <summary>
/// Download mark of a song row: pops up for songs not on the device, spins while the song
/// downloads, and goes away when it is done.
/// </summary>
public class MusicItemDown : MonoBehaviour
{
    public UISprite m_Icon;
    public float m_TurnSpeed = 180f;
    public float m_PopTime = 0.2f;

    private bool m_isDown;
    private MusicInfo m_Info;
    private float m_Pop;

    /// <summary> Shows the mark: the song still has to be downloaded. </summary>
    public void Pop()
    {
        gameObject.SetActive(true);
        m_isDown = false;
        m_Pop = 0f;
        transform.localScale = Vector3.zero;
    }
    /// <summary> Starts downloading the song of the row and spins until it is there. </summary>
    public void DownStart()
    {
        if (m_isDown)
            return;
        MusicItem item = GetComponentInParent<MusicItem>();
        m_Info = item != null ? item.Info : null;
        gameObject.SetActive(true);
        m_isDown = true;
        if (m_Info != null)
            AssetBundleLoader.Inst.LoadAudioClip_NoPlay(m_Info, m_Info.Title);
    }
    public void Hide_Immediately()
    {
        m_isDown = false;
        m_Info = null;
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (m_Pop < m_PopTime)
        {
            m_Pop += Time.deltaTime;
            float s = Mathf.Clamp01(m_Pop / m_PopTime);
            transform.localScale = new Vector3(s, s, 1f);
        }
        if (!m_isDown)
            return;
        m_Icon.transform.Rotate(0f, 0f, -m_TurnSpeed * Time.deltaTime);
        if (m_Info != null && MyAssetBundleManager.Inst.CheckDownloaded(m_Info.ABInfo))
        {
            EventHub.DownLoadMusicUpdate();
            Hide_Immediately();
        }
    }
}
