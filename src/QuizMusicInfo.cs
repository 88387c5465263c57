/*
 * Shows the jukebox's current title and singer on moveLabel, and updates it whenever EventHub
 * raises OnPlayJukeBox.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuizMusicInfo : MonoBehaviour
{
    public MoveLabel moveLabel;

    private List<MusicInfo> listMusicInfos;

    private void Awake()
    {
        listMusicInfos = SoundManager.MusicInfoTable.GetMusicInfo();
        // This subscription is paired with the removal in OnDestroy. The direct call then shows
        // the track that is already playing.
        EventHub.Inst.OnPlayJukeBox += PlayJukeBox;
        PlayJukeBox(SoundManager.JukeBox.GetNowMusic());
    }

    private void OnDestroy()
    {
        EventHub.Inst.OnPlayJukeBox -= PlayJukeBox;
    }

    private void PlayJukeBox(MusicInfo _musicInfo)
    {
        // Null info logs an error and leaves the label unchanged.
        if (_musicInfo == null)
        {
            Debug.LogError("Not MusicInfo!!");
            return;
        }

        moveLabel.SetText(string.Format("{0} ({1})", _musicInfo.Title, _musicInfo.Singer));
    }
}
