/*
 * Drives a sound-delay calibration popup. A looping sync clip plays, and each time playback passes
 * a start time shifted by the player's offset, a head and ring appear; the ring shrinks for 0.7 s
 * and is then replaced by a particle burst. The coroutine watches audio time and arms one beat per
 * loop, and Update animates that beat through the shared keyNoteflag and m_decreaseTime. The
 * buttons change the offset within ±30 and refresh both the digit sprites and the start time. Init
 * must run before the loop starts, because it supplies the audio source, particles and tutorial
 * manager.
 */
using UnityEngine;
using System.Collections;

public class KeynoteSyncManager : MonoBehaviour
{
    /// <summary>
    /// Beat time of the sync clip in seconds before any offset; InitTime adds the offset to it.
    /// </summary>
    private const float BASE_START_TIME = 0.38f;

    public UISprite[] Unit;
    public UISprite KeynoteHead;
    public UISprite KeynoteRing;
    public UISprite Authentic;
    public Transform SyncTimeObject;
    public UISprite SyncTimeMinusSprite;

    private UIPanel m_panel;
    private int m_defaultSync;
    private int m_currentSync;
    private Transform m_headTf;
    private AudioSource m_audio;
    private ParticleSystem m_singleParticle;
    private Renderer[] m_particleRenderers;

    private float m_startTime;
    private float m_distance;
    private float m_decreaseTime;
    private int m_ringSize;

    private TutorialManager m_tutorialManager;

    void Awake()
    {
        m_headTf = KeynoteHead.transform;

        KeynoteHead.alpha = 0f;
        KeynoteRing.alpha = 0f;
        KeynoteRing.width = 320;

        // The offset stays 0 when no saved value exists.
        if (PlayerPrefs.HasKey("DeviceSoundDelay"))
        {
            m_currentSync = PlayerPrefs.GetInt("DeviceSoundDelay");
        }

        m_defaultSync = SyncManager.DefaultDelay;

        // Also derives m_startTime, so the first beat already uses the saved offset.
        UpdateSyncSprite();
    }

    void Start()
    {
        m_panel = GetComponent<UIPanel>();
        m_panel.alpha = 0f;
    }

    public void StopMusic()
    {
        m_audio.Stop();
    }

    public void PlusTime()
    {
        // Clamped to ±30, which InitTime turns into ±0.3 s.
        if (m_currentSync >= 30)
            return;
        m_currentSync++;
        UpdateSyncSprite();
    }

    public void MinusTime()
    {
        if (m_currentSync <= -30)
            return;
        m_currentSync--;
        UpdateSyncSprite();
    }

    public void ReturnDefault()
    {
        m_currentSync = m_defaultSync;
        UpdateSyncSprite();
    }

    /// <summary>
    /// Hands the offset to SyncManager, stops the beat loop and audio, and clears the pending ring
    /// animation so Update stops driving it. It then hides the panel and ends the tutorial's play
    /// mode.
    /// </summary>
    public void SaveAndClose()
    {
        SyncManager.SetTime(m_currentSync);

        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }
        m_audio.Stop();
        keyNoteflag = false;

        m_panel.alpha = 0f;

        m_tutorialManager.EndPlayMode(false);
    }

    public void Init(AudioSource audio, ParticleSystem single, TutorialManager mgr)
    {
        m_audio = audio;
        // Looping lets the beat repeat; iLoopKeynote re-arms only when the audio time wraps back
        // below the start time.
        m_audio.loop = true;
        m_singleParticle = single;
        CustomFunction.RefreshShader(m_singleParticle.gameObject);

        m_tutorialManager = mgr;

        // Collects one renderer per transform under the particle, root included, so Update can
        // raise all their render queues.
        var trs = m_singleParticle.GetComponentsInChildren<Transform>();
        m_particleRenderers = new Renderer[trs.Length];
        for (int i = 0; i < trs.Length; i++)
        {
            m_particleRenderers[i] = trs[i].GetComponent<Renderer>();
        }
        // Uses the head transform cached in Awake, so Awake must have run first.
        m_singleParticle.transform.localPosition = m_headTf.localPosition;
    }

    public void StartLoopKeynote()
    {
        m_coroutine = StartCoroutine(iLoopKeynote());
    }

    private bool m_isReady = true;
    private Coroutine m_coroutine;

    private IEnumerator iLoopKeynote()
    {
        m_audio.Stop();
        m_audio.clip = Resources.Load<AudioClip>("Sound/tutorial_sync");

        m_panel.alpha = 1f;

        while (m_audio.clip.loadState == AudioDataLoadState.Loading)
        {
            yield return Yielders.EndOfFrame;
        }
        yield return Yielders.GetSecond(0.5f);

        m_audio.Play();

        while (true)
        {
            yield return null;
            // m_isReady fires the beat once per pass. It is cleared on the frame audio passes the
            // start and set again only after the clip loops back before it.
            if (m_audio.time >= m_startTime)
            {
                if (m_isReady)
                {
                    KeynoteHead.alpha = 1f;
                    KeynoteRing.alpha = 1f;
                    KeynoteRing.width = 320;
                    KeynoteRing.height = 320;

                    m_isReady = false;
                    // Starts the ring timer at this frame's lateness: audio at 0.40 s with start
                    // 0.38 s gives 0.02 s, keeping the shrink in step with the sound.
                    m_decreaseTime = m_audio.time - m_startTime;
                    keyNoteflag = true;
                }
            }
            else
            {
                m_isReady = true;
            }
        }
    }

    private bool keyNoteflag = false;

    void Update()
    {
        if (keyNoteflag)
        {
            if (m_decreaseTime >= 0.7f)
            {
                // Sorts the burst one queue above the head's draw call so it draws over the panel.
                var depth = m_panel.FindDrawCall(KeynoteHead).finalRenderQueue + 1;
                for (int i = 0; i < m_particleRenderers.Length; i++)
                {
                    m_particleRenderers[i].material.renderQueue = depth;
                }

                KeynoteHead.alpha = 0f;
                KeynoteRing.alpha = 0f;
                if (PlayerInfo.Inst.m_OnEffect)
                {
                    m_singleParticle.Play();
                }

                keyNoteflag = false;
            }
            else
            {
                m_decreaseTime += Time.deltaTime;
                // Shrinks linearly from 320 to 135 over 0.7 s: at 0.35 s, 320 × (1 − 0.2890625) =
                // 227.5, truncated to 227.
                m_ringSize = (int)(320f * (1f - 0.578125f * (m_decreaseTime / 0.7f)));
                KeynoteRing.width = m_ringSize;
                KeynoteRing.height = m_ringSize;
            }
        }
    }

    private void UpdateSyncSprite()
    {
        InitTime();
        
        int num = m_currentSync;

        if (num < 0)
        {
            SyncTimeMinusSprite.alpha = 1f;
            SyncTimeObject.localPosition = new Vector3(10, 0, 0);
            num *= -1;
        }
        else
        {
            SyncTimeMinusSprite.alpha = 0f;
            SyncTimeObject.localPosition = new Vector3(0, 0, 0);
        }


        int i = 0;
        // Writes digits least significant first. For −12, Unit[0] = 2 and Unit[1] = 1, and the
        // padding sets Unit[2] = 0. Zero skips this loop and shows 000.
        for (; num > 0; num /= 10)
        {
            Unit[i++].spriteName = string.Format("sync_popup_num{0}", num % 10);
        }
        while (i < 3)
        {
            Unit[i++].spriteName = "sync_popup_num0";
        }

        if (m_currentSync == m_defaultSync)
        {
            Authentic.alpha = 1f;
        }
        else
        {
            Authentic.alpha = 0f;
        }
    }

    private void InitTime()
    {
        // The offset is in hundredths of a second: −5 gives 0.38 − 0.05 = 0.33 s.
        var addTime = m_currentSync / 100f;
        m_startTime = BASE_START_TIME + addTime;
    }
}
