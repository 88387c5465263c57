using UnityEngine;

/// <summary>
/// One song row of a music list: label, title, singer, length, BPM and the download mark. A tap
/// hands the song to the list that holds the row (its SelectMusic).
/// </summary>
public class MusicItem : MonoBehaviour
{
    protected UISprite m_Base;
    protected UISprite m_Label;
    protected MoveLabel m_Title;
    protected UILabel m_Singer;
    protected UILabel m_Time;
    protected UILabel m_BPM;
    protected MusicItemDown m_DownIcon;
    protected MusicInfo m_Info;

    /// <summary> The song the row shows. </summary>
    public MusicInfo Info
    {
        get { return m_Info; }
    }

    protected virtual void Awake()
    {
        Transform trans = transform;
        m_Base = GetComponent<UISprite>();
        m_Label = trans.Find("Label").GetComponent<UISprite>();
        m_Title = trans.Find("TitlePanel").GetComponent<MoveLabel>();
        m_Singer = trans.Find("Singer").GetComponent<UILabel>();
        m_Time = trans.Find("Time").GetComponent<UILabel>();
        m_BPM = trans.Find("BPM").GetComponent<UILabel>();
        m_DownIcon = trans.Find("Down").GetComponent<MusicItemDown>();
    }

    /// <summary> Shows the song (the row's container calls it). </summary>
    public void SetInfo(MusicInfo _info)
    {
        Setting(_info);
    }

    protected virtual void Setting(MusicInfo _info)
    {
        if (_info == null)
            return;
        if (m_Info != _info)
        {
            m_Label.spriteName = ResourcesFileDefine.ModeSetting.Label(_info.Label);
            m_Title.text = _info.Title;
            m_Singer.text = _info.Singer;
            m_Time.text = _info.Time.ToString();
            m_BPM.text = _info.BPM.ToString();
        }
        m_Info = _info;

        if (m_Info.ID == 0 || MyAssetBundleManager.Inst.CheckDownloaded(m_Info.ABInfo))
            m_DownIcon.Hide_Immediately();
        else
            m_DownIcon.Pop();
    }

    protected virtual void OnClick()
    {
        if (m_Info == null)
            return;
        // The list holding the row takes the choice (the engine's SendMessageUpwards, parent by parent).
        for (Transform parent = transform.parent; parent != null; parent = parent.parent)
            parent.SendMessage("SelectMusic", m_Info, SendMessageOptions.DontRequireReceiver);
        if (m_Info.ID != 0 && !MyAssetBundleManager.Inst.CheckDownloaded(m_Info.ABInfo))
            m_DownIcon.DownStart();
    }
}
