/*
 * Shows the current jukebox track as "title - singer" on a child MoveLabel and forwards rewind,
 * pause, forward and playlist requests. While the object is enabled, the label refreshes on enable
 * and on each OnPlayJukeBox event.
 */
using UnityEngine;
using System.Collections;

public class JukeBoxCtrl : MonoBehaviour
{
    private MoveLabel m_Label;

    private void Awake()
    {
        m_Label = GetComponentInChildren<MoveLabel>();
    }

    private void Start()
    {
        m_Label.SetText(string.Format("{0} - {1}", SoundManager.JukeBox.GetNowMusic().Title, SoundManager.JukeBox.GetNowMusic().Singer));
    }

    private void OnEnable()
    {
        // Refreshes at once on subscribing, so the label matches the track even if it changed
        // while the object was disabled.
        EventHub.Inst.OnPlayJukeBox += ChangeJukeBox;
        ChangeJukeBox(SoundManager.JukeBox.GetNowMusic());
    }

    private void OnDisable()
    {
        EventHub.Inst.OnPlayJukeBox -= ChangeJukeBox;
    }

    private void ChangeJukeBox(MusicInfo _soundInfo)
    {
        m_Label.SetText(string.Format("{0} - {1}", _soundInfo.Title, _soundInfo.Singer));
    }

    public void Rewind()
    {
        SoundManager.JukeBox.Rewind();
    }

    public void Pause()
    {
        SoundManager.JukeBox.Pause();
    }

    public void Forward()
    {
        SoundManager.JukeBox.Forward();
    }

    public void OnPlayList()
    {
        StartCoroutine(Co_PlayList());
    }

    #region 코루틴
    /// <summary>
    /// Closes the slide menu, shows the loading overlay, requests the playlist UI, and waits frame
    /// by frame until UIManager holds it before removing the overlay.
    /// </summary>
    IEnumerator Co_PlayList()
    {
        UIManager.Inst.CloseSlideMenu();

        NetLoading.Inst.StartLoading();

        SceneManager.Inst.CreateUI_AddScene(UITYPE.PLAYLIST_UI);
        while (!UIManager.Inst.UIObj(UITYPE.PLAYLIST_UI))
            yield return Yielders.EndOfFrame;

        NetLoading.Inst.EndLoadingImmediately(false);
    }
    #endregion
}
