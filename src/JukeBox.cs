/*
 * Runs a looping jukebox over the music table. It builds an ordered or shuffled playlist and keeps
 * a three-song window (previous, current, next) around a current index. Forward and Rewind move
 * that window, skipping songs whose asset bundles are not downloaded. Update calls Forward
 * whenever the jukebox is on and the sound manager reports neither playing nor paused, so songs
 * advance by themselves. ResetPlayList must run before any navigation, and Awake runs it with no
 * preferred song. MusicBaseInfo and MusicInfo carry the song data, and MusicInfo fetches its base
 * info by asset name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class JukeBox : MonoBehaviour
{
    /// <summary>
    /// With three or more songs, m_Now is the entry at mCurrentIndex, and m_Pre and m_Next are its
    /// neighbours, wrapping at both ends of the list.
    /// </summary>
    MusicInfo m_Now;
    MusicInfo m_Pre;
    MusicInfo m_Next;

    System.Collections.Generic.List<MusicInfo> mMusicInfoList = new System.Collections.Generic.List<MusicInfo>();

    /// <summary>
    /// Set to the table length in RndIndexArray; the list gets one entry per table index, so this
    /// equals the list count and serves as the wrap bound.
    /// </summary>
    int mMaxIndex;
    int mCurrentIndex;

    public enum eJukeBoxState
    {
        Create,
        Play,
        Stop,
        Pause,
    }

    /// <summary>
    /// Rebuilds the list, then finds the requested song by ID; a null info or an ID not in the list
    /// leaves the start index at 0. The window is placed one step before that song, so the next
    /// Forward lands on it.
    /// </summary>
    public void ResetPlayList(MusicInfo info)
    {
        SoundManager.MusicInfoTable.ResetPlayList();
        RndIndexArray();

        int nMaxCount = mMusicInfoList.Count;
        int nFirstPlayIndex = 0;

        if (info != null)
        {
            for (int i = 0; i < nMaxCount; i++)
            {
                if (mMusicInfoList[i].ID == info.ID)
                {
                    nFirstPlayIndex = i;
                    break;
                }
            }
        }


        switch (mMusicInfoList.Count)
        {
            case 0:
                return;
            case 1:
                m_Pre = null;
                m_Now = mMusicInfoList[nFirstPlayIndex];
                m_Next = null;
                mCurrentIndex = nFirstPlayIndex;
                break;
            case 2:
                m_Pre = null;
                // With two songs, the chosen one goes to m_Next and the other to m_Now, so
                // Forward's swap plays the chosen song. For example, chosen index 1 gives 1 + 1 =
                // 2 >= 2, so m_Now is index 0.
                int nFirstNowIndex = nFirstPlayIndex + 1 >= mMusicInfoList.Count ? nFirstPlayIndex + 1 - mMusicInfoList.Count : nFirstPlayIndex + 1;

                m_Now = mMusicInfoList[nFirstNowIndex];
                m_Next = mMusicInfoList[nFirstPlayIndex];

                mCurrentIndex = nFirstNowIndex;
                break;

            default:
                // Worked example with 5 songs and chosen index 1: m_Now is index 0, m_Pre is 5 + 1
                // - 2 = 4, and m_Next is index 1.
                nFirstNowIndex = nFirstPlayIndex - 1 >= 0 ? nFirstPlayIndex - 1 : mMusicInfoList.Count - 1;
                int nFirstPreIndex = nFirstPlayIndex - 2 >= 0 ? nFirstPlayIndex - 2 : mMusicInfoList.Count + nFirstPlayIndex - 2;

                m_Pre = mMusicInfoList[nFirstPreIndex];
                m_Now = mMusicInfoList[nFirstNowIndex];
                m_Next = mMusicInfoList[nFirstPlayIndex];

                mCurrentIndex = nFirstNowIndex;
                break;
        }
    }

    bool NowPlaying { get { return SoundManager.Inst.isPlaying; } }
    bool NowPause { get { return SoundManager.Inst.isPause; } }

    eJukeBoxState mJukeBoxState;
    public eJukeBoxState JukeBoxState { get { return mJukeBoxState; } }

    JukeBoxCtrl mJukeBoxCtrl;

    float m_Volume;

    bool m_isTurnOn;

    void Awake()
    {
        ResetPlayList(null);
    }

    public bool IsTurnOn { get { return m_isTurnOn; } }

    private void Update()
    {
        // Nothing playing and nothing paused is read as the song having ended, so a turned-on
        // jukebox advances to the next song.
        if (NowPlaying == false && NowPause == false)
        {
            if (m_isTurnOn)
            {
                Forward();
            }
        }
    }

    /// <summary>
    /// Fills mMusicInfoList from the table, either in table order or, when the shuffle flag is
    /// nonzero, as a random permutation.
    /// </summary>
    void RndIndexArray()
    {
        mMusicInfoList.Clear();
        mMaxIndex = SoundManager.MusicInfoTable.GetLength();

        if (PlayerPrefsManager.GetShufflePlayListFlag() == 0)
        {
            for (int i = 0; i < mMaxIndex; i++)
            {
                mMusicInfoList.Add(SoundManager.MusicInfoTable.GetJukeBoxIndex(i));
            }
        }
        else
        {
            System.Collections.Generic.List<int> indexValues = new System.Collections.Generic.List<int>();
            for (int i = 0; i < mMaxIndex; i++)
            {
                indexValues.Add(i);
            }

            for (int i = 0; i < mMaxIndex; i++)
            {
                // Range's upper bound is exclusive here, so j is always a valid position among the
                // indices still left. Removing it afterwards means no table index is picked twice.
                int j = UnityEngine.Random.Range(0, indexValues.Count);
                mMusicInfoList.Add(SoundManager.MusicInfoTable.GetJukeBoxIndex(indexValues[j]));
                indexValues.RemoveAt(j);
            }
        }
    }

    /// <summary>
    /// If the current song is not downloaded, Forward moves on to a downloaded one and plays it.
    /// That path returns before m_isTurnOn is set.
    /// </summary>
    public void MusicStart()
    {
        mJukeBoxState = eJukeBoxState.Play;
        if (MyAssetBundleManager.Inst.CheckDownloaded(m_Now.ABInfo) == false)
        {
            DEBUG.Log(string.Format("{0}은 아직 다운로드되지 않았습니다.", m_Now.Title));
            Forward();
            return;
        }

        SoundManager.Inst.PlayBGM(m_Now);

        m_isTurnOn = true;
    }

    /// <summary>
    /// Clears the sound manager's pause flag first, so a new song does not start in the paused
    /// state. The event is raised after playback begins.
    /// </summary>
    void PlayCurrentMusic()
    {
        mJukeBoxState = eJukeBoxState.Play;

        SoundManager.Inst.isPause = false;
        SoundManager.Inst.PlayBGM(m_Now);

        EventHub.PlayJukeBox(m_Now);
    }

    public void Rewind()
    {
        switch (mMusicInfoList.Count)
        {
            case 0:
                return;
            case 1:
                PlayCurrentMusic();
                return;
            // With two songs, stepping back is the same as stepping forward, so the pair is
            // swapped and the download check is not made.
            case 2:
                MusicInfo tempInfo = m_Now;
                m_Now = m_Next;
                m_Next = tempInfo;
                break;
            default:
                // Steps back until a downloaded song is found. If no song in the list is
                // downloaded, it stops after one full lap without playing.
                int nStep = 0;
                do
                {
                    if (++nStep > mMaxIndex)
                    {
                        return;
                    }

                    m_Next = m_Now;
                    m_Now = m_Pre;

                    --mCurrentIndex;
                    if (mCurrentIndex < 0)
                    {
                        mCurrentIndex = mMaxIndex - 1;
                    }

                    // m_Pre wraps to the last entry when the current index is 0.
                    if (mCurrentIndex - 1 < 0)
                    {
                        m_Pre = mMusicInfoList[mMaxIndex - 1];
                    }
                    else
                    {
                        m_Pre = mMusicInfoList[mCurrentIndex - 1];
                    }
                }
                while (MyAssetBundleManager.Inst.CheckDownloaded(m_Now.ABInfo) == false);
                break;
        }

        PlayCurrentMusic();
    }

    public void Forward()
    {
        switch (mMusicInfoList.Count)
        {
            case 0:
                return;
            case 1:
                PlayCurrentMusic();
                return;
            case 2:
                MusicInfo tempInfo = m_Now;
                m_Now = m_Next;
                m_Next = tempInfo;
                break;
            default:
                // Steps forward past songs that are not downloaded yet. If none are downloaded,
                // it stops after one full lap without playing.
                int nStep = 0;
                do
                {
                    if (++nStep > mMaxIndex)
                    {
                        return;
                    }

                    m_Pre = m_Now;
                    m_Now = m_Next;

                    if (++mCurrentIndex >= mMaxIndex)
                    {
                        mCurrentIndex = 0;
                    }

                    // m_Next wraps to the first entry. For example, with 5 songs, index 3 steps to
                    // 4; then 4 + 1 >= 5, so m_Next is entry 0.
                    if (mCurrentIndex + 1 >= mMaxIndex)
                    {
                        m_Next = mMusicInfoList[0];
                    }
                    else
                    {
                        m_Next = mMusicInfoList[mCurrentIndex + 1];
                    }
                }
                while (MyAssetBundleManager.Inst.CheckDownloaded(m_Now.ABInfo) == false);
                break;
        }

        PlayCurrentMusic();
    }

    /// <summary>
    /// Toggles the state. Any state other than Play, including Create, counts as paused and is set
    /// back to Play with playback resumed.
    /// </summary>
    public void Pause()
    {
        if (mJukeBoxState == eJukeBoxState.Play)
        {
            mJukeBoxState = eJukeBoxState.Pause;
            SoundManager.Inst.PauseBGM(true);
        }
        else
        {
            mJukeBoxState = eJukeBoxState.Play;
            SoundManager.Inst.PauseBGM(false);
        }
    }

    /// <summary>
    /// Every branch advances with Forward. Only the Play branch stops the current track first.
    /// Nothing happens when the jukebox is not playing, info is null and the sound manager has no
    /// current music.
    /// </summary>
    public void PlayFromPlayList(MusicInfo info)
    {
        if (mJukeBoxState == eJukeBoxState.Play)
        {
            SoundManager.Inst.StopBGM();
            Forward();
        }
        //첫 플레이용
        else if (info != null)
        {
            Forward();
        }
        else if (SoundManager.Inst.GetNowMusicInfo() != null)
        {
            Forward();
        }
    }

    /// <summary>
    /// Stops whatever is playing, then advances only from Create or Play; in other states it just
    /// marks the jukebox as on.
    /// </summary>
    public void TurnOn()
    {
        SoundManager.Inst.StopBGM();

        switch (mJukeBoxState)
        {
            case eJukeBoxState.Create: Forward(); break;
            case eJukeBoxState.Play: Forward(); break;
        }

        m_isTurnOn = true;
    }

    public void TurnOff()
    {
        m_isTurnOn = false;

        SoundManager.Inst.StopBGM();
    }

    /// <summary>
    /// Saves the current volume before muting. WaitingRoom_Resume restores that saved value, so
    /// this call must come first; otherwise m_Volume is still its default of 0 and the music stays
    /// muted.
    /// </summary>
    public void WaitingRoom_Pause()
    {
        m_Volume = SoundManager.Inst.BGMVolume;
        SoundManager.Inst.BGMVolume = 0.0f;
    }

    public void WaitingRoom_Resume()
    {
        SoundManager.Inst.BGMVolume = m_Volume;
    }

    public MusicInfo GetNowMusic()
    {
        return m_Now;
    }
}

/// <summary>
/// Holds the shared data for a song: title, singer, length, asset bundle info and the jukebox flag.
/// All of it is written in one SetInfo call.
/// </summary>
[System.Serializable]
[Beebyte.Obfuscator.SkipRenameAttribute]
public class MusicBaseInfo
{
    string m_Title;
    string m_Singer;
    int m_Time;
    ABInfo m_ABInfo;

    bool m_isJukeBox;
    bool m_isPreLoad;

    public string Mode = "Default";

    public string Title { get { return m_Title; } }
    public string Singer { get { return m_Singer; } }
    public int Time { get { return m_Time; } }
    public ABInfo ABInfo { get { return m_ABInfo; } }
    public bool JukeBox { get { return m_isJukeBox; } }
    public bool isPreLoad { get { return m_isPreLoad; } }

    public int Index { get; set; }

    public void SetInfo(string _title, string _singer, int _time, ABInfo _info, bool _isJukebox, bool _isPreLoad = false)
    {
        m_Title = _title;
        m_Singer = _singer;
        m_Time = _time;
        m_ABInfo = _info;
        m_isJukeBox = _isJukebox;
        m_isPreLoad = _isPreLoad;
    }
}

/// <summary>
/// Per-chart data for a song. Title, singer, length, asset bundle and jukebox eligibility come from
/// a MusicBaseInfo that is found on first use.
/// </summary>
[System.Serializable]
[Beebyte.Obfuscator.SkipRenameAttribute]
public class MusicInfo
{
    /// <summary>
    /// Added to the sorting ID of selected songs so they fall in a separate, higher range than
    /// unselected IDs.
    /// </summary>
    const int SORTING_VALUE = 10000000;

    int m_ID;
    int m_Level;
    string m_Label;
    int m_BPM;
    string m_Keynote;

    eLevelOfDifficulty m_Difficulty;

    MusicBaseInfo m_BaseInfo;

    string m_AssetName;

    public int Reward;
    public int MaxScore;
    public int MissionCount;
    public int Record;

    bool m_isSelectedMusic;

    int m_SortingID;

    public int PlayListID { get; set; }

    public int ID { get { return m_ID; } }
    public int Level { get { return m_Level; } }
    public int BPM { get { return m_BPM; } }
    public string Keynote { get { return m_Keynote; } }
    public eLevelOfDifficulty Difficulty { get { return m_Difficulty; } }
    public string AssetName { get { return m_AssetName; } }

    /// <summary>
    /// When no base info can be found, the song counts as not playable in the jukebox. Title,
    /// Singer, Time and ABInfo likewise fall back to empty, 0 and null.
    /// </summary>
    public bool IsPlayJukeBox
    {
        get
        {
            if (BaseInfo == null)
                return false;

            return BaseInfo.JukeBox;
        }
    }

    public string Title
    {
        get
        {
            if (BaseInfo == null)
                return string.Empty;

            return BaseInfo.Title;
        }
    }

    public string Singer
    {
        get
        {
            if (BaseInfo == null)
                return string.Empty;

            return BaseInfo.Singer;
        }
    }

    public string Label { get { return m_Label; } }
    public int Time
    {
        get
        {
            if (BaseInfo == null)
                return 0;

            return BaseInfo.Time;
        }
    }

    public ABInfo ABInfo
    {
        get
        {
            if (BaseInfo == null)
                return null;

            return BaseInfo.ABInfo;
        }
    }

    /// <summary>
    /// Looked up by AssetName and kept once found. A null lookup is not stored, so it is retried on
    /// every access.
    /// </summary>
    public MusicBaseInfo BaseInfo
    {
        get
        {
            if (m_BaseInfo == null)
            {
                m_BaseInfo = SoundManager.MusicInfoTable.GetBaseInfo(AssetName);
            }

            return m_BaseInfo;
        }
    }

    /// <summary>
    /// Selecting song ID 42 turns its sorting ID into 10000042; deselecting resets it to the plain
    /// ID, 42. Setting the same value again changes nothing.
    /// </summary>
    public bool IsSelectedMusic
    {
        get { return m_isSelectedMusic; }
        set
        {
            if (m_isSelectedMusic == value)
                return;

            m_isSelectedMusic = value;
            if (value)
            {
                m_SortingID = m_SortingID + SORTING_VALUE;
            }
            else
            {
                m_SortingID = m_ID;
            }
        }
    }

    /// <summary>
    /// Assigning 5 marks the song selected and stores 10000005. The offset that selection adds is
    /// overwritten here, so it is not applied twice.
    /// </summary>
    public int SortingID
    {
        get { return m_SortingID; }
        set
        {
            IsSelectedMusic = true;
            m_SortingID = value + SORTING_VALUE;
        }
    }

    public void SetBaseInfo(MusicBaseInfo _baseInfo) { m_BaseInfo = _baseInfo; }

    public void SetInfo(int _id, int _level, int _bpm, string _Keynote, int _Difficulty, int maxScore, string _label,
    int missionCount, string _assetName)
    {
        m_ID = _id;
        m_Level = _level;
        m_BPM = _bpm;
        m_Keynote = _Keynote;
        m_Difficulty = (eLevelOfDifficulty)_Difficulty;
        MaxScore = maxScore;
        m_Label = _label;
        MissionCount = missionCount;
        m_AssetName = _assetName;

        // The sorting ID starts from the song ID, which is also what deselecting restores.
        m_SortingID = m_ID;
    }

    /// <summary>
    /// Updates only the tempo and label; all other fields keep their values.
    /// </summary>
    public void SetInfo(int bpm, string label)
    {
        m_BPM = bpm;
        m_Label = label;
    }
}
