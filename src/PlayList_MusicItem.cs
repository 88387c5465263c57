/// <summary>
/// A single play list row. Awake binds child widgets by name along with the parent wrap and window.
/// Setting rewrites the texts only when a different MusicInfo is bound, but refreshes the check
/// mark, focus highlight and download icon on every call. A click focuses the song through the
/// window and redraws the wrap; SelectItem, called from the checker, toggles selection and
/// numbering.
/// </summary>
public class PlayList_MusicItem : MusicItem
{
    private UISprite m_Select;
    private PlayListWrap m_PlayListWrap;
    private PlayListWindow m_PlayListWindow;
    private PlayList_Checker m_Checker;

    protected override void Awake()
    {
        m_Base = GetComponent<UISprite>();
        UnityEngine.Transform _trans = transform;
        m_Label = _trans.FindChild("Label").GetComponent<UISprite>();
        m_Title = _trans.FindChild("TitlePanel").GetComponent<MoveLabel>();
        m_Singer = _trans.FindChild("Singer").GetComponent<UILabel>();
        m_Time = _trans.FindChild("Time").GetComponent<UILabel>();
        m_BPM = _trans.FindChild("BPM").GetComponent<UILabel>();
        m_Select = _trans.FindChild("Select").GetComponent<UISprite>();
        m_PlayListWrap = GetComponentInParent<PlayListWrap>();
        m_PlayListWindow = GetComponentInParent<PlayListWindow>();
        m_DownIcon = _trans.FindChild("Down").GetComponent<MusicItemDown>();
        m_Checker = GetComponentInChildren<PlayList_Checker>();
    }

    protected override void Setting(MusicInfo _info)
    {
        if (_info == null)
        {
            DEBUG.Log("뮤직 정보가 없습니다.");
            return;
        }

        // Reusing the same MusicInfo skips the label and text updates; the state below is
        // refreshed every time.
        if (m_Info != _info)
        {
            m_Label.spriteName = ResourcesFileDefine.ModeSetting.Label(_info.Label);
            m_Title.text = _info.Title;
            m_Singer.text = _info.Singer;
            m_Time.text = _info.Time.ToString();
            m_BPM.text = _info.BPM.ToString();
        }
        m_Info = _info;

        if (m_Info.IsSelectedMusic)
        {
            m_Checker.AcitiveChecker(true);
        }
        else
        {
            m_Checker.AcitiveChecker(false);
        }

        if (m_PlayListWindow.m_TempSelectMusic != null)
        {
            // Focus is matched by ID rather than by reference, so only the row of the focused song
            // gets the focus sprite.
            if (m_PlayListWindow.m_TempSelectMusic.ID == m_Info.ID)
            {
                m_Base.spriteName = "wsetting_music_slot_focus";
            }
            else
            {
                m_Base.spriteName = "wsetting_music_slot";
            }
        }
        else
        {
            m_Base.spriteName = "wsetting_music_slot";
        }

        // A song with ID 0 is treated as needing no download, and its icon is hidden at once.
        if (m_Info.ID == 0 || MyAssetBundleManager.Inst.CheckDownloaded(m_Info.ABInfo))
        {
            m_DownIcon.Hide_Immediately();
        }
        else
        {
            m_DownIcon.Pop();
        }
    }

    protected override void OnClick()
    {
        m_PlayListWindow.SelectMusic(m_Info);
        m_PlayListWrap.DataUpdate();

        // A download starts only for a non-zero ID whose bundle is not yet downloaded.
        if (m_Info != null && m_Info.ID != 0 && !MyAssetBundleManager.Inst.CheckDownloaded(m_Info.ABInfo))
        {
            m_DownIcon.DownStart();
        }
    }

    public void SelectItem()
    {
        m_Info.IsSelectedMusic = !m_Info.IsSelectedMusic;
        // Both checking and unchecking take the next counter value; with PlayListIndex at 3, the
        // song gets PlayListID 4 and so sorts after every earlier numbered song.
        m_PlayListWindow.PlayListIndex++;
        m_Info.PlayListID = m_PlayListWindow.PlayListIndex;

        if (m_Info.IsSelectedMusic)
        {
            m_Checker.AcitiveChecker(true);
        }
        else
        {
            m_Checker.AcitiveChecker(false);
        }
    }

    public void SetActiveChecker(bool enable)
    {
        m_Checker.gameObject.SetActive(enable);
    }
}
