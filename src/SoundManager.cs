/*
 * Serves as the scene-wide audio hub through the static Inst. It owns one background-music source,
 * two effect sources, and a native Android pool for effects indexed by eSoundEffect. Music tracks
 * load asynchronously from asset bundles, and the AssetLoad callback keeps only the load whose
 * title matches m_NextPlayTitle, then plays it or merely sets it. Random play loops by having
 * AssetLoad schedule RandomMusic again. In-game music uses a one-second timer that resumes
 * playback if the source stops early. The BGM volume is always capped by the option volume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    private enum FadeState
    {
        None = 0,
        FadeOut,
        FadeIn,
    }

    private string m_NextPlayTitle;
    private bool m_isLoading = false;
    public bool m_isRandomPlay = false;
    private bool m_isPause = false;
    /// <summary>
    /// Set in Awake, so Inst is null until this component has awoken.
    /// </summary>
    private static SoundManager m_instance = null;
    private MusicInfo m_NowMusic = null;
    private bool m_isNoPlay = false;

    private Coroutine m_fadeOutCoroutine = null;
    private Coroutine m_fadeInCoroutine = null;

    private static JukeBox m_JukeBox = null;
    private static MusicInfoTable m_MusicInfoTable = null;

    public bool OnTutorial = false;
    private bool m_isMute = false;

    /// <summary>
    /// Holds only downloaded tracks. NowRandomID is the last picked index and is used to avoid
    /// repeating it.
    /// </summary>
    private List<MusicInfo> RandomArray = new List<MusicInfo>();
    private int NowRandomID = -1;

    private AudioSource m_BGMSource = null;
    private AudioSource m_SFXSource = null;
    private AudioSource m_SFXSourceSub = null;

    private int m_SECount;
    private int[] m_SFX_ID;

    /// <summary>
    /// int.MinValue means no looping native effect is active.
    /// </summary>
    private int m_playingEffectID = int.MinValue;

    public static SoundManager Inst
    {
        get { return m_instance; }
    }
    public static JukeBox JukeBox
    {
        get { return m_JukeBox; }
    }
    public static MusicInfoTable MusicInfoTable
    {
        get { return m_MusicInfoTable; }
    }
    public bool isPlaying
    {
        get
        {
            // A track still loading counts as playing, so callers do not start another.
            if (m_isLoading) return true;
            return m_BGMSource != null && m_BGMSource.isPlaying;
        }
    }
    public bool isPause
    {
        get { return m_isPause; }
        set { m_isPause = value; }
    }
    public bool isLoading { get { return m_isLoading; } }

    /// <summary>
    /// Setting writes both effect sources, but reading comes from the main one only.
    /// </summary>
    public float SoundEffectVolume
    {
        get { return m_SFXSource.volume; }
        set
        {
            m_SFXSource.volume = value;
            m_SFXSourceSub.volume = value;
        }
    }
    public bool IsMute
    {
        get { return m_isMute; }
        set { m_isMute = value; }
    }

    public void FadeOutBGM()
    {
        StopPreBGM();
        m_fadeOutCoroutine = StartCoroutine(iFadeOutBGM());
    }
    public void FadeInBGM()
    {
        StopPreBGM();
        m_fadeInCoroutine = StartCoroutine(iFadeInBGM());
    }

    /// <summary>
    /// Stops whichever fade is running so two fades never fight over BGMVolume.
    /// </summary>
    private void StopPreBGM()
    {
        switch (m_fadeState)
        {
            case FadeState.FadeOut:
                if (m_fadeOutCoroutine != null) StopCoroutine(m_fadeOutCoroutine);
                break;
            case FadeState.FadeIn:
                if (m_fadeInCoroutine != null) StopCoroutine(m_fadeInCoroutine);
                break;
        }
    }
    private IEnumerator iFadeOutBGM()
    {
        m_fadeState = FadeState.FadeOut;
        // Steps 0.02 per frame, then snaps to exactly 0.5 so float drift cannot leave the volume
        // just above it.
        while (BGMVolume - 0.02f > 0.5f)
        {
            BGMVolume -= 0.02f;
            yield return Yielders.EndOfFrame;
        }
        BGMVolume = 0.5f;
        m_fadeState = FadeState.None;
    }
    private IEnumerator iFadeInBGM()
    {
        m_fadeState = FadeState.FadeIn;
        // Mirrors the fade-out, rising by 0.02 per frame and finishing at exactly 1.
        while (BGMVolume + 0.02f < 1f)
        {
            BGMVolume += 0.02f;
            yield return Yielders.EndOfFrame;
        }

        BGMVolume = 1f;
        m_fadeState = FadeState.None;
    }




    private FadeState m_fadeState = FadeState.None;
    private float m_OptionBGMVolume = 0f;

    /// <summary>
    /// Skips BGMVolume's mute checks; the final volume is min(value, option volume), so the first
    /// assignment is overwritten.
    /// </summary>
    public float SetBGMVolume
    {
        set
        {
            m_BGMSource.volume = value;
            m_BGMSource.volume = (value < m_OptionBGMVolume) ? value : m_OptionBGMVolume;
        }
    }
    public float BGMVolume
    {
        get
        {
            return m_BGMSource.volume;
        }
        set
        {
            // While muted, the quiz server and the shop leave the volume as it is, and the lobby
            // forces it to 0. In other scenes, mute is not checked at all.
            if (Server.Inst.currentServer == ServerType.Quiz)
            {
                if (m_isMute) return;
            }
            else if (SceneManager.NowScene == SCENE.SHOP)
            {
                if (m_isMute) return;
            }
            else if (SceneManager.NowScene == SCENE.LOBBY)
            {
                if (m_isMute)
                {
                    m_BGMSource.volume = 0f;
                    return;
                }
            }



            // Caps at the option volume: with the option at 0.6, a request of 1 gives 0.6.
            m_BGMSource.volume = (value < m_OptionBGMVolume) ? value : m_OptionBGMVolume;
        }
    }
    public float OptionBGMVolume
    {
        get { return m_OptionBGMVolume; }
        set
        {
            // Stores the cap before applying it, so the new value is not clipped by the old cap.
            m_OptionBGMVolume = value;
            BGMVolume = value;
        }
    }
    public bool OnEveryPlay
    {
        set { m_isOnEveryPlay = value;}
    }

    private void Awake()
    {
        m_instance = this;

        // Saved volumes are percentages, defaulting to 100, and are scaled to 0–1 by 0.01.
        int tempVolume = 100;

        if (PlayerPrefs.HasKey("SoundBGMVolume"))
        {
            tempVolume = PlayerPrefs.GetInt("SoundBGMVolume");
        }

        gameObject.AddComponent<AudioListener>();

        m_BGMSource = gameObject.AddComponent<AudioSource>();
        m_BGMSource.bypassEffects = true;
        m_BGMSource.bypassListenerEffects = true;
        m_BGMSource.bypassReverbZones = true;

        m_MusicInfoTable = gameObject.AddComponent<MusicInfoTable>();
        m_JukeBox = gameObject.AddComponent<JukeBox>();

        // Assignment runs right to left, so OptionBGMVolume sets the cap first. Otherwise the cap
        // would still be 0 and BGMVolume would be clipped to 0.
        BGMVolume = OptionBGMVolume = tempVolume * 0.01f;

        tempVolume = 100;
        if (PlayerPrefs.HasKey("SoundEffectVolume"))
        {
            tempVolume = PlayerPrefs.GetInt("SoundEffectVolume");
        }

        m_SFXSource = gameObject.AddComponent<AudioSource>();
        m_SFXSourceSub = gameObject.AddComponent<AudioSource>();

        SoundEffectVolume = tempVolume * 0.01f;
        m_SFXSource.bypassEffects = true;
        m_SFXSource.bypassListenerEffects = true;
        m_SFXSource.bypassReverbZones = true;

        // One native slot per eSoundEffect name; each ID is stored at the enum's numeric index,
        // which PlaySE uses directly.
        m_SECount = System.Enum.GetNames(typeof(eSoundEffect)).Length;

        m_SFXSourceSub.bypassEffects = true;
        m_SFXSourceSub.bypassListenerEffects = true;
        m_SFXSourceSub.bypassReverbZones = true;

        m_intro_ranking = Resources.Load("Sound/intro_ranking") as AudioClip;
        m_intro_challenge = Resources.Load("Sound/intro_challenge") as AudioClip;
        m_result_ingame = Resources.Load("Sound/result_ingame") as AudioClip;
        m_result_win = Resources.Load("Sound/result_win") as AudioClip;
        m_result_lose = Resources.Load("Sound/result_lose") as AudioClip;

        m_SFX_ID = new int[m_SECount];

        AndroidNativeAudio.makePool(m_SECount);

        int load_state = 0;

        load_state = AndroidNativeAudio.load("Sound Effect/KS_Snap.wav");
        m_SFX_ID[0] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/KS_Clap.wav");
        m_SFX_ID[1] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/KS_Clap2.wav");
        m_SFX_ID[2] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Touch.wav");
        m_SFX_ID[3] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Crazy.wav");
        m_SFX_ID[4] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Miss.wav");
        m_SFX_ID[5] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Drag.wav");
        m_SFX_ID[6] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Ready.wav");
        m_SFX_ID[7] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Go.wav");
        m_SFX_ID[8] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/SE_Blueprint_01-1.wav");
        m_SFX_ID[9] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/SE_Blueprint_02-1.wav");
        m_SFX_ID[10] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/SE_Blueprint_03-1.wav");
        m_SFX_ID[11] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/SE_Box_Open_01-1.wav");
        m_SFX_ID[12] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/SE_Box_Open_01-2.wav");
        m_SFX_ID[13] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/SE_Button_Buy_01.wav");
        m_SFX_ID[14] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/SE_Button_Buy_02.wav");
        m_SFX_ID[15] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/SE_Check_Attendance_01.wav");
        m_SFX_ID[16] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/SE_Result_Itemget_01.wav");
        m_SFX_ID[17] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/SE_Button_Touch_01.wav");
        m_SFX_ID[18] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/level_up.wav");
        m_SFX_ID[19] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Title_Applause.wav");
        m_SFX_ID[20] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Title_Fullwow.wav");
        m_SFX_ID[21] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Title_Select.wav");
        m_SFX_ID[22] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Title_Select2.wav");
        m_SFX_ID[23] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Title_Vote.wav");
        m_SFX_ID[24] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/SMTB_end.wav");
        // Slot index, not load order, must match eSoundEffect, so SMTB_end goes to 26 and SMTB_win
        // to 25.
        m_SFX_ID[26] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/SMTB_win.wav");
        m_SFX_ID[25] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/SMTB_slotmachine.wav");
        m_SFX_ID[27] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/SMTB_intro.wav");
        m_SFX_ID[28] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/BS_Intro.wav");
        m_SFX_ID[29] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/BS_Bomb.wav");
        m_SFX_ID[30] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/BS_Siren.wav");
        m_SFX_ID[31] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/BS_Shield.wav");
        m_SFX_ID[32] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/BS_Ending.wav");
        m_SFX_ID[33] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Meeting_Arrow.wav");
        m_SFX_ID[34] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Meeting_Fail.wav");
        m_SFX_ID[35] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Meeting_Success.wav");
        m_SFX_ID[36] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Meeting_Select.wav");
        m_SFX_ID[37] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Meeting_MovingArrow.wav");
        m_SFX_ID[38] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/arrow_X.wav");
        m_SFX_ID[39] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Roll_Lock.wav");
        m_SFX_ID[40] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/zombie_appear.wav");
        m_SFX_ID[41] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/zombie_attack.wav");
        m_SFX_ID[42] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Get_Coin.wav");
        m_SFX_ID[43] = load_state;
        load_state = AndroidNativeAudio.load("Sound Effect/Get_Star.wav");
        m_SFX_ID[44] = load_state;

        // Lets an external in-game quit cancel the music timers; OnDestroy removes the handler.
        EventHub.Inst.OnRecvIngameQuit += IngameQuit;
    }

    private void OnDestroy()
    {
        EventHub.Inst.OnRecvIngameQuit -= IngameQuit;
    }

    public float PlayTime
    {
        get
        {
            return m_BGMSource.time;
        }
        set
        {
            // With no clip, the seek is ignored. A seek past the end is clamped to the clip
            // length.
            if (m_BGMSource.clip == null) { return; }
            if (m_BGMSource.clip.length < value)
            {
                m_BGMSource.time = m_BGMSource.clip.length;
            }
            else
            {
                m_BGMSource.time = value;
            }
        }
    }

    public float BGMLenth
    {
        // Falls back to 180 s when no clip is set, whereas GetBGMLength returns 0.
        get { return m_BGMSource.clip == null ? 180 : m_BGMSource.clip.length; }
    }

    public string MusicName
    {
        get { return m_BGMSource.clip.name; }
    }

    public bool IsReadyToPlay()
    {
        if (m_BGMSource.clip != null)
        {
            // Ready only when a clip is set and its data has finished loading.
            if (m_BGMSource.clip.loadState == AudioDataLoadState.Loading) return false;
            return true;
        }
        return false;
    }

    public void PlayBGM()
    {
        if (m_BGMSource.clip != null)
            m_BGMSource.Play();
    }

    public void PlayMusic_Ingame()
    {
        if (m_BGMSource.clip != null)
        {
            // Cancels timers from an earlier run so only one set tracks this playback.
            CancelInvoke("InvokeIngameQuit");
            CancelInvoke("Invoke_Update");
            m_BGMSource.time = 0;
            m_BGMSource.loop = false;
            m_BGMSource.Play();
            m_isInvokeIngameQuit = true;
            m_InGameMusic = true;
            m_IngameStartTime = Time.realtimeSinceStartup;
            // Ends tracking one second before the end, e.g. at 119 s for a 120 s clip.
            Invoke("InvokeIngameQuit", m_BGMSource.clip.length - 1);
            // Checks once a second, starting after one second, whether playback stopped early.
            InvokeRepeating("Invoke_Update", 1, 1);
            EventHub.IngameMusicStart();
        }
    }
    private bool m_isInvokeIngameQuit = false;
    private bool m_InGameMusic = false;
    private float m_IngameStartTime = 0f;
    public void IngameQuit()
    {
        // Acts only while in-game tracking is pending, so repeated quit events do nothing.
        if (m_isInvokeIngameQuit)
        {
            m_isInvokeIngameQuit = false;
            m_InGameMusic = false;
            CancelInvoke("InvokeIngameQuit");
            CancelInvoke("Invoke_Update");
        }
    }
    private void InvokeIngameQuit()
    {
        m_isInvokeIngameQuit = false;
        CancelInvoke("Invoke_Update");
        m_InGameMusic = false;
    }
    private void Invoke_Update()
    {
        if (m_InGameMusic)
        {
            if (m_BGMSource != null && !m_BGMSource.isPlaying)
            {
                if (m_BGMSource.clip == null)
                {
                    CancelInvoke("Invoke_Update");
                    return;
                }

                // Elapsed real time since start. If playback stopped at 45 s of a 120 s clip, it
                // resumes at 45 s; once elapsed time reaches the length, checking ends.
                float temp_time = Time.realtimeSinceStartup - m_IngameStartTime;
                if (m_BGMSource.clip.length <= temp_time)
                {
                    CancelInvoke("Invoke_Update");
                    m_InGameMusic = false;
                }
                else
                {
                    m_BGMSource.Play();
                    m_BGMSource.time = temp_time;
                }
            }
        }
    }

    public void PlayBGM(AudioClip _clip)
    {
        // StopBGM also ends random play and releases any bundle track before the raw clip plays.
        StopBGM();
        m_BGMSource.clip = _clip;
        m_BGMSource.Play();
    }

    public void SetLoop(bool _loop)
    {
        if (m_BGMSource != null)
        {
            m_BGMSource.loop = _loop;
        }
    }

    public void PlayBGM(MusicInfo[] _infoArray)
    {
        StopBGM();
        RandomArray.Clear();
        for (int i = 0; i < _infoArray.Length; i++)
        {
            // Skips tracks whose bundle is not downloaded.
            if (MyAssetBundleManager.Inst.CheckDownloaded(_infoArray[i].ABInfo))
                RandomArray.Add(_infoArray[i]);
        }
        m_isRandomPlay = true;
        RandomMusic();
    }

    private void RandomMusic()
    {
        if (!m_isRandomPlay)
        {
            return;
        }
        // Drops any pending scheduled call, since this run starts the next track itself.
        CancelInvoke("RandomMusic");
        if (m_BGMSource.isPlaying) m_BGMSource.Stop();
        if (m_NowMusic != null)
            AssetBundleLoader.Inst.UnloadAsset(m_NowMusic.ABInfo);
        m_NowMusic = null;

        // With no eligible tracks, it returns with nothing loading and random play still flagged.
        if (RandomArray.Count == 0) return;

        int random = -1;
        // With several tracks, it redraws until the index differs from the last one. A single
        // track is always index 0 and leaves NowRandomID unchanged.
        if (RandomArray.Count != 1)
        {
            do
            {
                random = Random.Range(0, RandomArray.Count);
            } while (NowRandomID == random);
            NowRandomID = random;
        }
        else
            random = 0;

        m_isNoPlay = false;
        m_isLoading = true;
        m_NextPlayTitle = RandomArray[random].Title;
        // AssetLoad finishes the switch; m_isLoading keeps isPlaying true until then.
        AssetBundleLoader.Inst.LoadAudioClip(RandomArray[random], RandomArray[random].Title, AssetLoad);
    }

    public void RandomPlay_End()
    {
        m_isRandomPlay = false;
    }
    
    public void PlayBGM(MusicInfo _info)
    {
        m_isRandomPlay = false;
        // The same track already loaded is rewound and replayed without reloading.
        if (m_NowMusic != null && m_NowMusic.Title == _info.Title)
        {
            m_BGMSource.Stop();
            m_BGMSource.time = 0;
            m_BGMSource.Play();
        }
        else if (m_NextPlayTitle == _info.Title)
        {
            // The same title is already loading, so only the flags change and the pending load
            // will play it.
            m_isNoPlay = false;
            m_isLoading = true;
        }
        else
        {
            StopBGM();
            m_isNoPlay = false;
            m_isLoading = true;
            m_NextPlayTitle = _info.Title;
            AssetBundleLoader.Inst.LoadAudioClip(_info, _info.Title, AssetLoad);
        }
    }

    public void SetBGM(MusicInfo _info)
    {
        if (m_NowMusic != null && m_NowMusic.Title == _info.Title)
        {
            m_BGMSource.Stop();
            m_BGMSource.time = 0;
        }
        else if (m_NextPlayTitle == _info.Title)
        {
            // Like PlayBGM, but m_isNoPlay makes AssetLoad assign the clip without starting it.
            m_isNoPlay = true;
            m_isLoading = true;
        }
        else
        {
            m_isNoPlay = true;
            m_isLoading = true;
            m_NextPlayTitle = _info.Title;
            AssetBundleLoader.Inst.LoadAudioClip(_info, _info.Title, AssetLoad);
        }
    }

    public void StopBGM()
    {
        if (m_BGMSource == null) return;

        // The clip is cleared only when the source was playing.
        if (m_BGMSource.isPlaying)
        {
            m_BGMSource.Stop();
            m_BGMSource.clip = null;
        }
        RandomPlay_End();
        if (m_NowMusic != null)
            AssetBundleLoader.Inst.UnloadAsset(m_NowMusic.ABInfo);
        m_NowMusic = null;
        // Clearing the title makes any load still in flight unload its asset in AssetLoad instead
        // of using it.
        m_NextPlayTitle = string.Empty;
        m_isLoading = false;
    }
    public void PauseBGM()
    {
        // Toggles between pause and play depending on the current state.
        if (m_BGMSource.isPlaying)
        {
            m_isPause = true;
            m_BGMSource.Pause();
        }
        else
        {
            m_isPause = false;
            m_BGMSource.Play();
        }
    }
    public void PauseBGM(bool _isPause)
    {
        if (_isPause)
        {
            m_isPause = true;
            m_BGMSource.Pause();
        }
        else
        {
            m_isPause = false;
            m_BGMSource.Play();
        }
    }

    public MusicInfo GetNowMusicInfo()
    {
        return m_NowMusic;
    }

    public float GetBGMLength()
    {
        return m_BGMSource.clip != null ? m_BGMSource.clip.length : 0;
    }

    public void QuizPlaySE(AudioClip clip, bool _loop = false, bool isSub = false)
    {
        var source = isSub ? m_SFXSourceSub : m_SFXSource;

        // A looping effect replaces the source's clip. A one-shot layers over whatever the source
        // is playing.
        if (_loop)
        {
            source.loop = true;
            source.clip = clip;
            source.Play();
        }
        else
        {
            source.PlayOneShot(clip);
        }
    }

    public void QuizStopSE(bool isSub = false)
    {
        var source = isSub ? m_SFXSourceSub : m_SFXSource;
        source.loop = false;
        source.Stop();
    }

    public void PlaySE(eSoundEffect _se)
    {
        // While m_isOnEveryPlay is set, every native effect request is dropped.
        if (m_isOnEveryPlay)
        {
            return;
        }

        AndroidNativeAudio.play(m_SFX_ID[(int)_se], m_SFXSource.volume, -1f, 1, 0, 1f);
    }

    public void PlaySE(eSoundEffect _se, bool _loop)
    {
        if (m_isOnEveryPlay)
        {
            return;
        }

        if (_loop)
        {
            // Only one looping native effect is tracked; a second loop request while one is active
            // is ignored.
            if (m_playingEffectID == int.MinValue)
            {
                m_playingEffectID = AndroidNativeAudio.play(m_SFX_ID[(int)_se], m_SFXSource.volume, -1f, 1, -1, 1f);
            }
        }
        else
        {
            AndroidNativeAudio.play(m_SFX_ID[(int)_se], m_SFXSource.volume, -1f, 1, 0, 1f);
        }
    }

    public void PlayResultBGM()
    {
        m_SFXSource.PlayOneShot(m_result_ingame);
    }

    public void PlayResultBGM(bool isWin)
    {
        if (isWin)
        {
            m_SFXSource.PlayOneShot(m_result_win);
        }
        else
        {
            m_SFXSource.PlayOneShot(m_result_lose);
        }
    }

    AudioClip m_intro_ranking;
    AudioClip m_intro_challenge;
    AudioClip m_result_ingame;
    AudioClip m_result_win;
    AudioClip m_result_lose;

    public void PlayRankingIntroBGM()
    {
        m_SFXSource.PlayOneShot(m_intro_ranking);
    }

    public void PlayChallengeIntroBGM()
    {
        m_SFXSource.PlayOneShot(m_intro_challenge);
    }

    public void StopResultSE()
    {
        // Also cuts every one-shot on the main effect source, including the result and intro
        // clips.
        m_SFXSource.Stop();
    }

    public void StopSE()
    {
        if (m_SFXSource == null)
        {
            Debug.LogError(System.Environment.StackTrace);
            return;
        }
        // Stops the Unity source only for a looping effect, so one-shots keep playing.
        if (m_SFXSource.loop)
        {
            m_SFXSource.loop = false;
            m_SFXSource.Stop();
        }

        AndroidNativeAudio.stop(m_playingEffectID);
        m_playingEffectID = int.MinValue;
    }

    private bool m_isOnEveryPlay = false;

    private void AssetLoad(AudioClip _clip, MusicInfo _info)
    {
        if (_clip.loadType != AudioClipLoadType.CompressedInMemory)
        {
            Debug.LogError(_clip + " CompressedInMemory가 아님!!!");
        }

        // Only the most recently requested title is used; results of superseded loads are unloaded
        // at the end.
        if (m_NextPlayTitle == _info.Title)
        {
            if (!m_isNoPlay)
            {
                if (!m_isRandomPlay)
                {
                    CancelInvoke("RandomMusic");
                }
                else
                {
                    // Schedules the next random pick at the info's Time value plus one second.
                    Invoke("RandomMusic", _info.Time + 1.0f);
                }

                // Unloads the previous track's bundle only after stopping and detaching its clip.
                if (m_NowMusic != null)
                {
                    m_BGMSource.Stop();
                    m_BGMSource.clip = null;
                    AssetBundleLoader.Inst.UnloadAsset(m_NowMusic.ABInfo);
                }
                m_NowMusic = _info;
                m_BGMSource.clip = _clip;
                m_BGMSource.time = 0;
                // Autoplay is held back only during the tutorial, and only when the JukeBox
                // exists.
                if (JukeBox != null)
                {
                    if (!OnTutorial)
                    {
                        m_BGMSource.Play();
                    }
                }
                else
                {
                    m_BGMSource.Play();
                }
                m_isLoading = false;
            }
            else
            {
                // Clears the previous track and its flags, so the new clip is assigned but not
                // started.
                StopBGM();
                m_NowMusic = _info;
                m_BGMSource.clip = _clip;
                m_isLoading = false;
            }
        }
        else
        {
            AssetBundleLoader.Inst.UnloadAsset(_info.ABInfo);
        }
    }
}
