/*
 * Drives the options popup. Awake loads saved volumes, sound delay, game mode, login type and
 * display toggles into local fields and check-mark positions, and the tab, slider, hold-to-repeat
 * and toggle handlers then let the player change them. Volumes, single/versus mode and the sound
 * delay are written back by Close. The background, effect, camera, shader, character, message and
 * cafe toggles reach PlayerInfo only through Commit, which then calls Close, while Shout, DSP
 * buffer size and ranking mode take effect at once. Longer flows, such as the sync and account
 * screens, the staff rolls and the two-step account deletion, run as coroutines or callback chains
 * while another UI loads.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// DSPCheck is the only scene reference that Awake tests for null before use.
/// </summary>
public class OptionSelectWindow : MonoBehaviour {

    public UIPanel			MainPanel;

    public UISprite			GameTap;
    public UISprite			AnitimeTap;
	public UISprite 		GraphicTap;
    public UISprite			CreditTap;

    public GameObject		GameField;
    public GameObject		AnitimeField;
	public GameObject 		GraphicField;
	public GameObject 		CreditField;

    public UISlider			BGMVolumeProgressBar;
    public UISlider			EffectVolumeProgressBar;

    public Transform		ModeChecker;
    public Transform		SingleModeTransform;
    public Transform		VersusModeTransform;

    public UILabel			SyncTimeLabel;
    public UISprite			AccountType;
    public UILabel			GameVersionLabel;

    public CustomButtonSingle BGMVolumeUPButton;
    public CustomButtonSingle BGMVolumeDownButton;
    public CustomButtonSingle EffectVolumeUPButton;
    public CustomButtonSingle EffectVolumeDownButton;

    public Transform        BackgroundCheck;
    public Transform        EffectCheck;
    public Transform        CameraCheck;
    public Transform        ShaderCheck;
    public Transform        ShoutCheck;
    public Transform        MessageCheck;
    public Transform        CafeCheck;
    public Transform        DSPCheck;
    public Transform        CharacterOnOff;

    public GameObject       HelpPopup;
    public UILabel          HelpTitleLabel;
    public UILabel          HelpTextLabel;
    public UILabel          HelpCautionLabel;

    public Transform        RankingModeChecker;
    public Transform        BubbleModeTransform;
    public Transform        ClassicModeTransform;

    public Transform        DSPBufferOn;
    public Transform        DSPBufferOff;

    /// <summary>
    /// Volumes are kept as whole percentages from 0 to 100, and the sliders hold the same value
    /// scaled by 0.01, so 70 here is 0.7 on the bar.
    /// </summary>
    int                     m_bgmVolumeValue;
    int                     m_effectVolumeValue;
    bool					m_isSingle;
    /// <summary>
    /// Sound sync delay in hundredths of a second, as UpdateTime formats it; it is read from
    /// SyncManager and written back only by Close.
    /// </summary>
    int                     m_soundDelay;
    /// <summary>
    /// Lets the slider handlers skip their first onChange call; the flag is shared by both
    /// handlers, so only one call in total is skipped, whichever slider it comes from.
    /// </summary>
    bool                    m_isInited;

    UIButton 				m_accountChangeButton;
    /// <summary>
    /// Starts at GAME, the enum's first value, which matches the Game field that Awake shows, so a
    /// first SelectGameTap call returns at once.
    /// </summary>
    e_OptionTap				m_currentTap;
    /// <summary>
    /// True from a SelectGraphicTap until the next SelectGameTap, while the Game and Graphic tabs
    /// have traded y positions.
    /// </summary>
    bool                    m_tapsSwapped;
    /// <summary>
    /// Check-mark x positions for the on and off sides of the two-way toggles; the Shout pair is
    /// also used by the message and cafe toggles.
    /// </summary>
    readonly Vector3        m_onPosition = new Vector3(-148, 0, 0);
    readonly Vector3        m_offPosition = new Vector3(-18, 0, 0);
    readonly Vector3        m_onShoutPosition = new Vector3(-152, 0, 0);
    readonly Vector3        m_offShoutPosition = new Vector3(18, 0, 0);

    /// <summary>
    /// Filled from the option tables in Awake; OnHelpPopup reads entries 1 to 8 as topic title and
    /// text, and text entry 0 as the shared caution line.
    /// </summary>
    string[]                m_helpTitle;
    string[]                m_helpText;

    /// <summary>
    /// Handles of the running hold-to-repeat coroutines, kept so the matching release or cancel
    /// event can stop them.
    /// </summary>
    Coroutine               m_addBGMCountCoroutine;
    Coroutine               m_subtractBGMCountCoroutine;
    Coroutine               m_addEffctCountCoroutine;
    Coroutine               m_subtractEffctCountCoroutine;

    /// <summary>
    /// Pending toggle values; Commit copies most of them into PlayerInfo, while m_OnShout is
    /// written there at once and m_OnDSPBuffer mirrors the saved buffer size.
    /// </summary>
    bool m_onBackground;
    bool m_OnDSPBuffer;
    bool m_OnShout;
    bool m_onEffect;
    bool m_onMessage;
    bool m_onCafe;
	bool m_onCamera;
    bool m_onShader;
    bool m_onCharacter;

    NetComponent_Secession      m_NetSecession;
    /// <summary>
    /// Counts yes answers in the deletion dialog; 0 means the first confirmation is pending, and it
    /// returns to 0 on a no or a failed request.
    /// </summary>
    int                         m_SecedeCount;
	// Use this for initialization
	private void Awake ()
    {
        // The account button is found by child name under GameField, so renaming that child makes
        // this lookup come back empty.
        Transform accountChangeTransform = GameField.transform.Find("AccountChange");
        m_accountChangeButton = accountChangeTransform.GetComponent<UIButton>();
        
        //- 메뉴 버튼.
        BGMVolumeUPButton.SetSprite("option_volume_btn_up", "option_volume_btn_up_click");
        // Press starts a repeating coroutine, and both the release and the cancel event stop it.
        BGMVolumeUPButton.AddPressEvent(new EventDelegate(BGMVolumeUp));
        BGMVolumeUPButton.AddDepressEvent(new EventDelegate(BGMCancelVolumeUp));
        BGMVolumeUPButton.AddCancelEvent(new EventDelegate(BGMCancelVolumeUp));
        
        BGMVolumeDownButton.SetSprite("option_volume_btn_down", "option_volume_btn_down_click");
        BGMVolumeDownButton.AddPressEvent(new EventDelegate(BGMVolumeDown));
        BGMVolumeDownButton.AddDepressEvent(new EventDelegate(BGMCancelVolumeDown));
        BGMVolumeDownButton.AddCancelEvent(new EventDelegate(BGMCancelVolumeDown));

        EffectVolumeUPButton.SetSprite("option_volume_btn_up", "option_volume_btn_up_click");
        EffectVolumeUPButton.AddPressEvent(new EventDelegate(EffectVolumeUp));
        EffectVolumeUPButton.AddDepressEvent(new EventDelegate(EffectCancelVolumeUp));
        EffectVolumeUPButton.AddCancelEvent(new EventDelegate(EffectCancelVolumeUp));

        EffectVolumeDownButton.SetSprite("option_volume_btn_down", "option_volume_btn_down_click");
        EffectVolumeDownButton.AddPressEvent(new EventDelegate(EffectVolumeDown));
        EffectVolumeDownButton.AddDepressEvent(new EventDelegate(EffectCancelVolumeDown));
        EffectVolumeDownButton.AddCancelEvent(new EventDelegate(EffectCancelVolumeDown));

        // Missing keys fall back to full volume, 100.
        if (PlayerPrefs.HasKey("SoundBGMVolume"))
        {
            m_bgmVolumeValue = PlayerPrefs.GetInt("SoundBGMVolume");
        }
        else
        {
            m_bgmVolumeValue = 100;
        }
        if (PlayerPrefs.HasKey("SoundEffectVolume"))
        {
            m_effectVolumeValue = PlayerPrefs.GetInt("SoundEffectVolume");
        }
        else
        {
            m_effectVolumeValue = 100;
        }

        // Cleared before the onChange handlers are added, so the first handler call, which can
        // come from the value assignments just below, plays no sound and changes no stored value.
        m_isInited = false;
        BGMVolumeProgressBar.onChange.Add(new EventDelegate(UpdateBGMVolume));
        BGMVolumeProgressBar.value = m_bgmVolumeValue * 0.01f;
        EffectVolumeProgressBar.onChange.Add(new EventDelegate(UpdateEffectVolume));
        EffectVolumeProgressBar.value = m_effectVolumeValue * 0.01f;

        // The checker reflects OptionManager's saved mode; Close writes m_isSingle back.
        if (OptionManager.Inst.IsSingleMode)
        {
            SelectSingleMode();
        }
        else
        {
            SelectVersusMode();
        }

        // The delay is taken from SyncManager now and pushed back by Close, so opening and closing
        // without changes rewrites the same value.
        m_soundDelay = SyncManager.GetTime();
        UpdateTime();
        GameVersionLabel.text = Version.m_Version;
        UpdateLoginAccount();

        // Toggles start from PlayerInfo; each check mark is then placed on its on or off position
        // to match.
        m_onBackground = PlayerInfo.Inst.m_OnBackground;
        m_onEffect = PlayerInfo.Inst.m_OnEffect;
        m_onCamera = PlayerInfo.Inst.m_OnCamera;
        m_onShader = PlayerInfo.Inst.m_OnShader;
        m_onCharacter = PlayerInfo.Inst.m_OnCharacterOnOff;
        m_OnShout = PlayerInfo.Inst.m_OnShout;
        m_onMessage = PlayerInfo.Inst.m_OnMail;
        m_onCafe = PlayerInfo.Inst.m_OnCafe;
        

        if (m_onBackground)
        {
            BackgroundCheck.localPosition = m_onPosition;
        }
        else
        {
            BackgroundCheck.localPosition = m_offPosition;
        }

        if (m_onEffect)
        {
            EffectCheck.localPosition = m_onPosition;
        }
        else
        {
            EffectCheck.localPosition = m_offPosition;
        }

		if (m_onCamera) 
        {
			CameraCheck.localPosition = m_onPosition;
		} 
        else 
        {
			CameraCheck.localPosition = m_offPosition;
		}

        if (m_onShader) 
        {
            ShaderCheck.localPosition = m_onPosition;
        } 
        else 
        {
            ShaderCheck.localPosition = m_offPosition;
        }

        if (m_onCharacter)
        {
            CharacterOnOff.localPosition = m_onPosition;
        }
        else
        {
            CharacterOnOff.localPosition = m_offPosition;
        }

        // Shout, message and cafe use the wider shout positions rather than m_onPosition and
        // m_offPosition.
        if (m_OnShout)
        {
            ShoutCheck.localPosition = m_onShoutPosition;
        }
        else
        {
            ShoutCheck.localPosition = m_offShoutPosition;
        }

        if (m_onMessage)
        {
            MessageCheck.localPosition = m_onShoutPosition;
        }
        else
        {
            MessageCheck.localPosition = m_offShoutPosition;
        }

        if (m_onCafe)
        {
            CafeCheck.localPosition = m_onShoutPosition;
        }
        else
        {
            CafeCheck.localPosition = m_offShoutPosition;
        }

        // Any saved DSPBufferSize other than 1024, including no saved key at all, shows the buffer
        // as off.
        if (DSPCheck != null)
        {
            m_OnDSPBuffer = (PlayerPrefs.GetInt("DSPBufferSize") == 1024);
            if (m_OnDSPBuffer)
            {
                DSPCheck.localPosition = DSPBufferOn.localPosition;
            }
            else
            {
                DSPCheck.localPosition = DSPBufferOff.localPosition;
            }
        }
        // Only the Game field starts visible, which matches the default m_currentTap of GAME.
        GameField.SetActive(true);
        AnitimeField.SetActive(false);
        GraphicField.SetActive(false);

        HelpPopup.SetActive(false);

        m_helpTitle = BinaryDataReader.TitleTable_Option;
        m_helpText = BinaryDataReader.TextTable_Option;

        CustomFunction.ChangeTopLayer(this.gameObject);

        // Closing popups through EventHub runs Close, which saves volume, mode and delay but not
        // the pending display toggles that only Commit stores.
        EventHub.Inst.OnClosePopup += new EventHub._OnClosePopup(Inst_OnClosePopup);

        // A ranking mode other than bubble or classic leaves the checker where the scene placed
        // it.
        if (PlayerInfo.Inst.RankingMode == GAMEMODE.RANK_BUBBLE)
        {
            RankingModeChecker.localPosition = BubbleModeTransform.localPosition;
        }
        else if(PlayerInfo.Inst.RankingMode == GAMEMODE.RANK_CLASSIC)
        {
            RankingModeChecker.localPosition = ClassicModeTransform.localPosition;
        }
    }

    void OnDestroy()
    {
        // Removing a newly built delegate works because C# delegate removal matches by target and
        // method, so this undoes the subscription made in Awake.
        EventHub.Inst.OnClosePopup -= new EventHub._OnClosePopup(Inst_OnClosePopup);
    }

    void Inst_OnClosePopup()
    {
        Close();
    }

    #region VolumeBar
    void BGMVolumeUp()
    {
        m_addBGMCountCoroutine = StartCoroutine(iAddBGMCount());
    }

    void BGMCancelVolumeUp()
    {
        if (m_addBGMCountCoroutine != null)
            StopCoroutine(m_addBGMCountCoroutine);
    }

    void BGMVolumeDown()
    {
        m_subtractBGMCountCoroutine = StartCoroutine(iSubtractBGMCount());
    }

    void BGMCancelVolumeDown()
    {
        if (m_subtractBGMCountCoroutine != null)
            StopCoroutine(m_subtractBGMCountCoroutine);
    }

    /// <summary>
    /// Steps the BGM bar up by 10 until AddBGMCount reports that the top was reached. The wait
    /// shrinks as the hold goes on: 0.3 s after steps 1 to 4, 0.1 s after steps 5 to 14, and 0.05 s
    /// from step 15 on. Each step reads m_bgmVolumeValue, which changes when the slider's onChange
    /// reaches UpdateBGMVolume, so the next step starts from the value that handler stored.
    /// </summary>
    IEnumerator iAddBGMCount()
    {
        int count = 0;
        int value = 10;
        while (AddBGMCount(value))
        {
            count++;

            if (count >= 15)
                yield return new WaitForSeconds(0.05f);
            else if (count >= 5)
                yield return new WaitForSeconds(0.1f);
            else
                yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Same timing as iAddBGMCount, stepping down by 10 until SubtractBGMCount reports the bottom.
    /// </summary>
    IEnumerator iSubtractBGMCount()
    {
        int count = 0;
        int value = 10;
        while (SubtractBGMCount(value))
        {
            count++;

            if (count >= 15)
                yield return new WaitForSeconds(0.05f);
            else if (count >= 5)
                yield return new WaitForSeconds(0.1f);
            else
                yield return new WaitForSeconds(0.3f);
        }
    }

    void EffectVolumeUp()
    {
        m_addEffctCountCoroutine = StartCoroutine(iAddEffctCount());
    }

    void EffectCancelVolumeUp()
    {
        if (m_addEffctCountCoroutine != null)
            StopCoroutine(m_addEffctCountCoroutine);
    }

    void EffectVolumeDown()
    {
        m_subtractEffctCountCoroutine = StartCoroutine(iSubtractEffctCount());
    }

    void EffectCancelVolumeDown()
    {
        if (m_subtractEffctCountCoroutine != null)
            StopCoroutine(m_subtractEffctCountCoroutine);
    }

    /// <summary>
    /// Effect-volume counterparts of the BGM repeat coroutines, with the same step of 10 and the
    /// same timing.
    /// </summary>
    IEnumerator iAddEffctCount()
    {
        int count = 0;
        int value = 10;
        while (AddEffctCount(value))
        {
            count++;

            if (count >= 15)
                yield return new WaitForSeconds(0.05f);
            else if (count >= 5)
                yield return new WaitForSeconds(0.1f);
            else
                yield return new WaitForSeconds(0.3f);
        }
    }

    IEnumerator iSubtractEffctCount()
    {
        int count = 0;
        int value = 10;
        while (SubtractEffectCount(value))
        {
            count++;

            if (count >= 15)
                yield return new WaitForSeconds(0.05f);
            else if (count >= 5)
                yield return new WaitForSeconds(0.1f);
            else
                yield return new WaitForSeconds(0.3f);
        }
    }
    #endregion

    #region Tab
    public void SelectGameTap()
    {
        // Reselecting the open tab does nothing, so the position swap below can't run twice.
        if (m_currentTap == e_OptionTap.GAME)
            return;

        m_currentTap = e_OptionTap.GAME;
        // The Game and Graphic tabs swap their y positions. This and SelectGraphicTap swap
        // them only when m_tapsSwapped says they are in the other order.
        if (m_tapsSwapped)
        {
            float position = GameTap.transform.localPosition.y;
            GameTap.transform.localPosition = new Vector3(GameTap.transform.localPosition.x, GraphicTap.transform.localPosition.y);
            GraphicTap.transform.localPosition = new Vector3(GraphicTap.transform.localPosition.x, position);
            m_tapsSwapped = false;
        }
        // Only normalSprite changes, and each tab's on or off art is chosen by sprite name.
        GameTap.GetComponent<UIButton>().normalSprite = "option_tab_01game_on";
        AnitimeTap.GetComponent<UIButton>().normalSprite = "option_tab_03anytime_off";
        GraphicTap.GetComponent<UIButton>().normalSprite = "option_tab_02graphic_off";
        CreditTap.GetComponent<UIButton>().normalSprite = "option_tab_04credit_off";
        GameField.SetActive(true);
        AnitimeField.SetActive(false);
        GraphicField.SetActive(false);
        CreditField.SetActive(false);
    }

    /// <summary>
    /// Anitime and Credit leave the Game and Graphic order as it is, so after a Graphic visit those
    /// two stay swapped until Game is chosen.
    /// </summary>
    public void SelectAnitimeTap()
    {
        if (m_currentTap == e_OptionTap.ANITIME)
            return;

        m_currentTap = e_OptionTap.ANITIME;
        GameTap.GetComponent<UIButton>().normalSprite = "option_tab_01game_off";
        AnitimeTap.GetComponent<UIButton>().normalSprite = "option_tab_03anytime_on";
        GraphicTap.GetComponent<UIButton>().normalSprite = "option_tab_02graphic_off";
        CreditTap.GetComponent<UIButton>().normalSprite = "option_tab_04credit_off";
        GameField.SetActive(false);
        AnitimeField.SetActive(true);
        GraphicField.SetActive(false);
        CreditField.SetActive(false);
    }

	public void SelectGraphicTap()
	{
		if (m_currentTap == e_OptionTap.GRAPHIC)
			return;

		m_currentTap = e_OptionTap.GRAPHIC;
        // Mirror of the swap in SelectGameTap: it trades the two tabs' y positions only while they
        // are still in Game-first order, so Graphic takes Game's place.
        if (!m_tapsSwapped)
        {
            float position = GameTap.transform.localPosition.y;
            GameTap.transform.localPosition = new Vector3(GameTap.transform.localPosition.x, GraphicTap.transform.localPosition.y);
            GraphicTap.transform.localPosition = new Vector3(GraphicTap.transform.localPosition.x, position);
            m_tapsSwapped = true;
        }
        GameTap.GetComponent<UIButton>().normalSprite = "option_tab_01game_off";
        AnitimeTap.GetComponent<UIButton>().normalSprite = "option_tab_03anytime_off";
		GraphicTap.GetComponent<UIButton>().normalSprite = "option_tab_02graphic_on";
        CreditTap.GetComponent<UIButton>().normalSprite = "option_tab_04credit_off";
        GraphicField.SetActive(true);
		AnitimeField.SetActive(false);
		GameField.SetActive(false);
        CreditField.SetActive(false);
	}


    public void SelectCreditTap()
    {
        if (m_currentTap == e_OptionTap.CREDIT)
            return;

        m_currentTap = e_OptionTap.CREDIT;
        GameTap.GetComponent<UIButton>().normalSprite = "option_tab_01game_off";
        AnitimeTap.GetComponent<UIButton>().normalSprite = "option_tab_03anytime_off";
        GraphicTap.GetComponent<UIButton>().normalSprite = "option_tab_02graphic_off";
        CreditTap.GetComponent<UIButton>().normalSprite = "option_tab_04credit_on";
        GraphicField.SetActive(false);
        AnitimeField.SetActive(false);
        GameField.SetActive(false);
        CreditField.SetActive(true);
    }
    #endregion

    #region About VolumeCount

    /// <summary>
    /// Moves the BGM bar up by count percent and returns whether there is room for another step.
    /// Past 100 it clamps and returns false: from 95, adding 10 gives 105, so the bar is set to 1.0
    /// and the repeat loop stops. From 90 it lands on exactly 100 and returns true, and the next
    /// step clamps. Only the slider is written here, not the field.
    /// </summary>
    public bool AddBGMCount(int count)
    {
        float value;
        int progressBarValue = m_bgmVolumeValue + count;
        if (100 < progressBarValue)
        {
            progressBarValue = 100;
            value = progressBarValue * 0.01f;
            BGMVolumeProgressBar.value = value;
            return false;
        }
        value = progressBarValue * 0.01f;
        BGMVolumeProgressBar.value = value;
        return true;
    }

    /// <summary>
    /// Downward twin of AddBGMCount: from 5, subtracting 10 gives -5, which clamps the bar to 0 and
    /// returns false; landing exactly on 0 still returns true.
    /// </summary>
    public bool SubtractBGMCount(int count)
    {
        float value;
        int progressBarValue = m_bgmVolumeValue - count;
        if (0 > progressBarValue)
        {
            progressBarValue = 0;
            value = progressBarValue * 0.01f;
            BGMVolumeProgressBar.value = value;
            return false;
        }
        value = progressBarValue * 0.01f;
        BGMVolumeProgressBar.value = value;
        return true;
    }

    /// <summary>
    /// Same clamping rules as AddBGMCount and SubtractBGMCount, applied to the effect slider and
    /// m_effectVolumeValue.
    /// </summary>
    public bool AddEffctCount(int count)
    {
        float value;
        int progressBarValue = m_effectVolumeValue + count;
        if (100 < progressBarValue)
        {
            progressBarValue = 100;
            value = progressBarValue * 0.01f;
            EffectVolumeProgressBar.value = value;
            return false;
        }
        value = progressBarValue * 0.01f;
        EffectVolumeProgressBar.value = value;
        return true;
    }

    public bool SubtractEffectCount(int count)
    {
        float value;
        int progressBarValue = m_effectVolumeValue - count;
        if (0 > progressBarValue)
        {
            progressBarValue = 0;
            value = progressBarValue * 0.01f;
            EffectVolumeProgressBar.value = value;
            return false;
        }
        value = progressBarValue * 0.01f;
        EffectVolumeProgressBar.value = value;
        return true;
    }

    /// <summary>
    /// Only moves the checker and sets the local flag; OptionManager gets the mode when Close runs.
    /// </summary>
    public void SelectSingleMode()
    {
        ModeChecker.localPosition = SingleModeTransform.localPosition;
        m_isSingle = true;
    }

    public void SelectVersusMode()
    {
        ModeChecker.localPosition = VersusModeTransform.localPosition;
        m_isSingle = false;
    }

    #endregion

    #region Popup
    public void SyncSetting()
    {
        // While the player is marked ready in the waiting room, the sync, account and staff-roll
        // screens are refused with a message.
        if ((SceneManager.NowScene == SCENE.WAITINGROOM) && (Waitingroom_State.Inst.IsPlayerReady))
        {
            UIManager.Inst.Popup_Message(TextEnum.CantUseReady);
            return;
        }
        StartCoroutine(iWaitForSyncUI());
    }

    public void ChangeAccountType()
    {
        if ((SceneManager.NowScene == SCENE.WAITINGROOM) && (Waitingroom_State.Inst.IsPlayerReady))
        {
            UIManager.Inst.Popup_Message(TextEnum.CantUseReady);
            return;
        }
        StartCoroutine(iWaitForAccountUI());
    }

    /// <summary>
    /// The display toggles only change local state and the check mark; nothing is stored until
    /// Commit.
    /// </summary>
    public void OnBackground()
    {
        m_onBackground = true;
        BackgroundCheck.localPosition = m_onPosition;
    }

    public void OffBackground()
    {
        m_onBackground = false;
        BackgroundCheck.localPosition = m_offPosition;
    }

    public void HelpBackground()
    {
        OnHelpPopup(1);
    }

    /// <summary>
    /// Takes effect at once. The new buffer size is applied through AudioSettings.Reset and saved
    /// under DSPBufferSize for the next Awake, and the BGM is started again because resetting the
    /// audio system stops playing audio.
    /// </summary>
    public void OnDSPBuffer()
    {
        m_OnDSPBuffer = true;
        DSPCheck.localPosition = DSPBufferOn.localPosition;

        AudioConfiguration config = AudioSettings.GetConfiguration();
        config.dspBufferSize = 1024;
        AudioSettings.Reset(config);
        PlayerPrefs.SetInt("DSPBufferSize", config.dspBufferSize);
        SoundManager.Inst.PlayBGM();
    }

    /// <summary>
    /// Same path as OnDSPBuffer with a 256-sample buffer; any saved value other than 1024 reads
    /// back as off.
    /// </summary>
    public void OffDSPBuffer()
    {
        DSPCheck.localPosition = DSPBufferOff.localPosition;
        m_OnDSPBuffer = false;

        AudioConfiguration config = AudioSettings.GetConfiguration();
        config.dspBufferSize = 256;
        AudioSettings.Reset(config);
        PlayerPrefs.SetInt("DSPBufferSize", config.dspBufferSize);
        SoundManager.Inst.PlayBGM();
    }

    /// <summary>
    /// Unlike the other toggles, Shout is written into PlayerInfo immediately, so it holds even
    /// when the window closes without Commit; the early return skips repeat taps.
    /// </summary>
    public void OnShoutOn()
    {
        if (m_OnShout == true)
            return;

        m_OnShout = true;
        PlayerInfo.Inst.m_OnShout = m_OnShout;
        ShoutCheck.localPosition = m_onShoutPosition;
    }

    public void OnShoutOff()
    {
        if (m_OnShout == false)
            return;

        m_OnShout = false;
        PlayerInfo.Inst.m_OnShout = m_OnShout;
        ShoutCheck.localPosition = m_offShoutPosition;
    }

    public void OnEffect()
    {
        m_onEffect = true;
        EffectCheck.localPosition = m_onPosition;
    }

    public void OffEffect()
    {
        m_onEffect = false;
        EffectCheck.localPosition = m_offPosition;
    }

    /// <summary>
    /// Message and cafe share the shout-style positions; their values reach PlayerInfo as m_OnMail
    /// and m_OnCafe in Commit.
    /// </summary>
    public void OnMessage()
    {
        m_onMessage = true;
        MessageCheck.localPosition = m_onShoutPosition;
    }

    public void OffMessage()
    {
        m_onMessage = false;
        MessageCheck.localPosition = m_offShoutPosition;
    }

    public void OnCafe()
    {
        m_onCafe = true;
        CafeCheck.localPosition = m_onShoutPosition;
    }

    public void OffCafe()
    {
        m_onCafe = false;
        CafeCheck.localPosition = m_offShoutPosition;
    }

    public void HelpEffect()
    {
        OnHelpPopup(2);
    }

    public void OnCamera()
    {
		m_onCamera = true;
		CameraCheck.localPosition = m_onPosition;
	}

	public void OffCamera()
    {
		m_onCamera = false;
		CameraCheck.localPosition = m_offPosition;
	}

    public void HelpCamera()
    {
        OnHelpPopup(3);
    }

    public void OnShader()
    {
        m_onShader = true;
        ShaderCheck.localPosition = m_onPosition;
    }

    public void OffShader()
    {
        m_onShader = false;
        ShaderCheck.localPosition = m_offPosition;
    }

    public void OnCharacter()
    {
        m_onCharacter = true;
        CharacterOnOff.localPosition = m_onPosition;
    }

    public void OffCharacter()
    {
        m_onCharacter = false;
        CharacterOnOff.localPosition = m_offPosition;
    }

    public void HelpShader()
    {
        OnHelpPopup(4);
    }

    public void HelpCharacterOnOff()
    {
        OnHelpPopup(8);
    }

    public void HelpMessage()
    {
        OnHelpPopup(6, false);
    }

    public void HelpCafe()
    {
        OnHelpPopup(7, false);
    }

    public void CloseHelpPopup()
    {
        HelpPopup.SetActive(false);
    }

    /// <summary>
    /// Shows one help entry, using index into the title and text tables. With onCautionLabel true
    /// the caution line is text entry 0, otherwise it is cleared; the message, cafe and game mode
    /// help (6, 7 and 5) pass false. An index past the end of a table throws.
    /// </summary>
    void OnHelpPopup(int index, bool onCautionLabel = true)
    {
        HelpPopup.SetActive(true);
        HelpTitleLabel.text = m_helpTitle[index];
        HelpTextLabel.text = m_helpText[index];
        if (onCautionLabel)
        {
            HelpCautionLabel.text = m_helpText[0];
        }
        else
        {
            HelpCautionLabel.text = string.Empty;
        }
    }

    public void GotoCafe()
    {
        GLink.sharedInstance().executeHome();
    }

    /// <summary>
    /// The FAQ address comes from the text table, not from this code.
    /// </summary>
    public void GotoServiceCenter()
    {
        Application.OpenURL(TextManager.Inst.GetText(TextEnum.FAQLink));
    }

    public void GotoStaffRoll()
    {
    }

    public void Credit_Anytime()
    {
        if ((SceneManager.NowScene == SCENE.WAITINGROOM) && (Waitingroom_State.Inst.IsPlayerReady))
        {
            UIManager.Inst.Popup_Message(TextEnum.CantUseReady);
            return;
        }
        StartCoroutine(iWaitForStaffRollUI());
    }

    public void Credit_Genius()
    {
        if ((SceneManager.NowScene == SCENE.WAITINGROOM) && (Waitingroom_State.Inst.IsPlayerReady))
        {
            UIManager.Inst.Popup_Message(TextEnum.CantUseReady);
            return;
        }
        StartCoroutine(iWaitForStaffRoll2UI());
    }

    public void DownloadAll()
    {
        // The answer arrives in FullDownload.
        UIManager.Inst.Popup_YesOrNo(TextEnum.Alldownload_Question, FullDownload);
    }

    /// <summary>
    /// Yes stores the download-everything flag and returns to the logo scene; no clears the flag
    /// and stays here.
    /// </summary>
    void FullDownload(bool isYes)
    {
        if (isYes)
        {
            PlayerPrefsManager.SetAllDownload(true);
            CustomFunction.GotoLogo();
        }
        else
        {
            PlayerPrefsManager.SetAllDownload(false);
        }
    }

    /// <summary>
    /// First step of account deletion. It is allowed only in the lobby and only for non-guest
    /// accounts with FamUID 0. It then asks CoupleManager for couple data and sets CheckCouple as
    /// the callback that runs when that data is ready.
    /// </summary>
    public void SecedeGame()
    {
        DEBUG.Log(@"게임탈퇴");
        if(SceneManager.NowScene == SCENE.LOBBY)
        {
            //- 게스트 계정은 막는다.
            if(PlayerInfo.Inst.LoginType == LOGIN_TYPE.GUEST)
            {
                UIManager.Inst.Popup_Message(TextEnum.Game_DropOut_Error5);
            }
                //- 커플 중이면 막는다.
            else if (PlayerInfo.Inst.FamUID != 0)
            {
                UIManager.Inst.Popup_Message(TextEnum.Game_DropOut_Error2);
            }
            else
            {
                CoupleManager.Inst.NextEvent = new EventDelegate(CheckCouple);
                CoupleManager.Inst.ReqCoupleData(PlayerInfo.Inst.m_UID);
            }
        }
        else
        {
            UIManager.Inst.Popup_Message(TextEnum.Game_DropOut_Error1);
        }
    }

    public void CheckCouple()
    {
        // Clears the callback so it runs once per request. With no couple data it opens the first
        // confirmation and subscribes SecedeSquence to the yes/no answer.
        CoupleManager.Inst.NextEvent = null;

        //- 커플 중이다.
        if (CoupleManager.Inst.GetCoupleData() != null)
        {
            UIManager.Inst.Popup_Message(TextEnum.Game_DropOut_Error3);
        }
        else
        {
            UIManager.Inst.Popup_YesOrNo(TextEnum.Game_DropOut_PopUp);
            EventHub.Inst.OnYesOrNoSquence += new EventHub._OnYesOrNoSquence(SecedeSquence);
        }
    }

    /// <summary>
    /// Second confirmation, opened by SecedeSquence through Invoke after the first yes; it
    /// subscribes SecedeSquence again for this answer.
    /// </summary>
    void Secede2()
    {
        UIManager.Inst.Popup_YesOrNo(TextEnum.Game_DropOut_PopUp2);
        EventHub.Inst.OnYesOrNoSquence += new EventHub._OnYesOrNoSquence(SecedeSquence);
    }

    void SecedeSquence(bool _isYes)
    {
        // Unsubscribes first, so each dialog answer is handled once and a later unrelated yes/no
        // popup does not reach this method. Two yes answers in a row send the deletion request,
        // and a no at either step resets the count.
        EventHub.Inst.OnYesOrNoSquence -= new EventHub._OnYesOrNoSquence(SecedeSquence);

        if (_isYes == true)
        {
            //- 두번 물어본다.
            if (m_SecedeCount == 0)
            {
                m_SecedeCount++;
                // Invoke runs Secede2 by name after 0.05 s, so the second popup opens outside this
                // answer callback.
                Invoke("Secede2", 0.05f);
            }
            //- 두번 다 예라고 했다. 탈퇴를 진행한다.
            else
            {
                // The result of the request comes back through SecessionSuccess or
                // SecessionFailure.
                m_NetSecession = new NetComponent_Secession();
                m_NetSecession.SuccessCallback += SecessionSuccess;
                m_NetSecession.FailureCallbackResult += SecessionFailure;
                m_NetSecession.ReqSecession();
            }
        }
        //- 아니요.
        else
        {
            m_SecedeCount = 0;

            if (m_NetSecession != null)
                m_NetSecession.Dispose();
        }
    }

    void SecessionSuccess()
    {
        // The saved login type is removed before returning to the logo, so the next start finds no
        // stored login type.
        if (PlayerPrefs.HasKey("LoginType"))
            PlayerPrefs.DeleteKey("LoginType");
        CustomFunction.GotoLogo();
    }

    void SecessionFailure(int _result)
    {
        UIManager.Inst.Popup_Message(TextEnum.Game_DropOut_Error4);
        m_SecedeCount = 0;

        if (m_NetSecession != null)
            m_NetSecession.Dispose();
    }

    /// <summary>
    /// Saves the volumes to PlayerPrefs, pushes single/versus mode and the sound delay to their
    /// managers, then closes the popup. Display toggles are not saved here, which is why Commit
    /// sets them first.
    /// </summary>
    public void Close()
    {
        PlayerPrefs.SetInt("SoundEffectVolume", m_effectVolumeValue);
        PlayerPrefs.SetInt("SoundBGMVolume", m_bgmVolumeValue);
        OptionManager.Inst.IsSingleMode = m_isSingle;
        SyncManager.SetTime(m_soundDelay);
        UIManager.Inst.PopupClose(UITYPE.OPTION_SLECET_POPUP);
    }

    /// <summary>
    /// Copies the pending toggles into PlayerInfo and saves them, shows a confirmation, and clears
    /// mail alerts when messages were turned off, then closes through Close.
    /// </summary>
    public void Commit()
    {
        PlayerInfo.Inst.m_OnBackground = m_onBackground;
        PlayerInfo.Inst.m_OnEffect = m_onEffect;
        PlayerInfo.Inst.m_OnCamera = m_onCamera;
        PlayerInfo.Inst.m_OnShader = m_onShader;
        PlayerInfo.Inst.m_OnCharacterOnOff = m_onCharacter;
        PlayerInfo.Inst.m_OnMail = m_onMessage;
        PlayerInfo.Inst.m_OnCafe = m_onCafe;
        PlayerInfo.Inst.SaveOption();

        UIManager.Inst.Popup_Message(TextEnum.Changed_GraphicOption);

        if (!PlayerInfo.Inst.m_OnMail)
        {
            MailAlert.Inst.OptionDeleteAlert();
        }

        Close();
    }
    #endregion

    /// <summary>
    /// Shows or hides by panel alpha rather than deactivating the object, so coroutines on this
    /// component keep running while it is hidden. On show, loginType NONE reloads and redraws the
    /// sound delay, and FAIL changes nothing. Any other type is stored in PlayerInfo and
    /// PlayerPrefs, and the account display is redrawn.
    /// </summary>
    public void SetVisible(bool isVisible, LOGIN_TYPE loginType = LOGIN_TYPE.NONE)
    {
        if (isVisible)
        {
            MainPanel.alpha = 1.0f;
            if (loginType == LOGIN_TYPE.NONE)
            {
                m_soundDelay = SyncManager.GetTime();
                UpdateTime();
            }
            else if (loginType != LOGIN_TYPE.FAIL)
            {
                PlayerInfo.Inst.LoginType = loginType;
                PlayerPrefs.SetInt("LoginType", (int)(loginType));
                UpdateLoginAccount();
            }
        }
        else
        {
            MainPanel.alpha = 0.0f;
        }
    }

    /// <summary>
    /// Skips the very first onChange call, as set up by m_isInited. After that it acts only when
    /// the bar differs from SoundManager's effect volume: it applies the ratio, plays a button
    /// sound as a sample and stores the percent, truncated by the int cast, so 0.5 becomes 50.
    /// </summary>
    void UpdateEffectVolume()
    {
        if (!m_isInited)
        {
            m_isInited = true;
            return;
        }

        float volRatio = EffectVolumeProgressBar.value;
        if(SoundManager.Inst.SoundEffectVolume != volRatio)
        {
            SoundManager.Inst.SoundEffectVolume = volRatio;
            SoundManager.Inst.PlaySE(eSoundEffect.SE_ButtonType1);
            m_effectVolumeValue = (int)(volRatio * 100.0f);
        }
    }

    /// <summary>
    /// BGM twin of UpdateEffectVolume; the m_bgmVolumeValue written here is what AddBGMCount and
    /// SubtractBGMCount step from next.
    /// </summary>
    void UpdateBGMVolume()
    {
        if (!m_isInited)
        {
            m_isInited = true;
            return;
        }

        float volRatio = BGMVolumeProgressBar.value;
        if (SoundManager.Inst.OptionBGMVolume != volRatio)
        {
            SoundManager.Inst.OptionBGMVolume = volRatio;
            SoundManager.Inst.PlaySE(eSoundEffect.SE_ButtonType1);
            m_bgmVolumeValue = (int)(volRatio * 100.0f);
        }
    }

    void UpdateTime()
    {
        // Formats hundredths of a second with two decimals: 25 shows as +0.25 sec and -150 as
        // -1.50 sec, the minus sign coming from ToString; zero has a fixed padded label.
        if (m_soundDelay > 0)
            SyncTimeLabel.text = string.Format("+{0} sec", ((float)m_soundDelay / 100.0f).ToString("F2"));
        else if (m_soundDelay < 0)
            SyncTimeLabel.text = string.Format("{0} sec", ((float)m_soundDelay / 100.0f).ToString("F2"));
        else
            SyncTimeLabel.text = "  0.00 sec";

    }

    void UpdateLoginAccount()
    {
        //- 소셜이면 잠근다.
        BoxCollider collider = m_accountChangeButton.GetComponent<BoxCollider>();

        // Facebook, Google and Game Center logins lock the account change button by disabling both
        // its state and its collider. Guest only sets the icon, and any other type leaves the icon
        // and the button as they are.
        switch (PlayerInfo.Inst.LoginType)
        {
            case LOGIN_TYPE.FACEBOOK:
                AccountType.spriteName = "option_login_facebook";

                m_accountChangeButton.state = UIButtonColor.State.Disabled;
                collider.enabled = false;
                break;
            case LOGIN_TYPE.GOOGLE:
                AccountType.spriteName = "option_login_google";

                m_accountChangeButton.state = UIButtonColor.State.Disabled;
                collider.enabled = false;
                break;
            case LOGIN_TYPE.GAMECENTER:
                AccountType.spriteName = "option_login_gamecenter";

                m_accountChangeButton.state = UIButtonColor.State.Disabled;
                collider.enabled = false;
                break;
            case LOGIN_TYPE.GUEST:
                AccountType.spriteName = "option_login_guest";
                break;
        }
    }

    public void OnSendLogMail()
    {
        UIManager.Inst.Popup_Message(TextEnum.CannotUserableFuntion);
    }

    /// <summary>
    /// Ranking mode is handed to PlayerInfo immediately rather than waiting for Commit.
    /// </summary>
    public void SelectBubbleMode()
    {
        RankingModeChecker.localPosition = BubbleModeTransform.localPosition;

        PlayerInfo.Inst.SelectGameMode(GAMEMODE.RANK_BUBBLE);
    }

    public void SelectClassicMode()
    {
        RankingModeChecker.localPosition = ClassicModeTransform.localPosition;

        PlayerInfo.Inst.SelectGameMode(GAMEMODE.RANK_CLASSIC);
    }

    public void HelpGameMode()
    {
        OnHelpPopup(5, false);
    }

    /// <summary>
    /// Hides this window, shows the loading indicator and adds the tutorial UI in sync mode,
    /// passing this window to its manager. It polls once per frame until the UI has loaded and
    /// again until the tutorial reports its setup complete, and only then removes the indicator.
    /// </summary>
    IEnumerator iWaitForSyncUI()
    {
        SetVisible(false);
        NetLoading.Inst.StartLoading();
        SceneManager.Inst.CreateUI_AddScene(UITYPE.TUTORIAL_UI);
        while (!UIManager.Inst.Loaded(UITYPE.TUTORIAL_UI))
        {
            yield return Yielders.EndOfFrame;
        }
        TutorialManager mgr = UIManager.Inst.UIObj(UITYPE.TUTORIAL_UI).GetComponent<TutorialManager>();
        mgr.SetOptionWindow(this);

        mgr.SetTutorialMode(eTutorialMode.SYNC);

        while (!mgr.IsCompleteTutorialSetting)
        {
            yield return Yielders.EndOfFrame;
        }
        NetLoading.Inst.EndLoadingImmediately();
    }

    /// <summary>
    /// Same pattern for the account UI, which is created with CreateUI rather than as an added
    /// scene; the indicator ends as soon as the UI has loaded.
    /// </summary>
    IEnumerator iWaitForAccountUI()
    {
        SetVisible(false);
        NetLoading.Inst.StartLoading();
        UIManager.Inst.CreateUI(UITYPE.ACCOUNT_UI);
        while (!UIManager.Inst.Loaded(UITYPE.ACCOUNT_UI))
        {
            yield return Yielders.EndOfFrame;
        }
        AccountChanger mgr = UIManager.Inst.UIObj(UITYPE.ACCOUNT_UI).GetComponent<AccountChanger>();
        mgr.SetOptionWindow(this);
        NetLoading.Inst.EndLoadingImmediately();
    }

    /// <summary>
    /// Loads the attendance reward UI while this window is hidden, then closes this window through
    /// Close.
    /// </summary>
    IEnumerator iWaitForAttendanceUI()
    {
        SetVisible(false);
        NetLoading.Inst.StartLoading();
        UIManager.Inst.CreateUI(UITYPE.ATTENDANCE_REWORD);
        while (!UIManager.Inst.Loaded(UITYPE.ATTENDANCE_REWORD))
        {
            yield return Yielders.EndOfFrame;
        }
        NetLoading.Inst.EndLoadingImmediately();

        Close();
    }


    /// <summary>
    /// The staff-roll loaders keep this window visible and only wrap the load in the loading
    /// indicator.
    /// </summary>
    IEnumerator iWaitForStaffRollUI()
    {
        NetLoading.Inst.StartLoading();
        SceneManager.Inst.CreateUI_AddScene(UITYPE.STAFF_ROLL);
        while (!UIManager.Inst.Loaded(UITYPE.STAFF_ROLL))
        {
            yield return Yielders.EndOfFrame;
        }

        NetLoading.Inst.EndLoadingImmediately();
    }

    IEnumerator iWaitForStaffRoll2UI()
    {
        NetLoading.Inst.StartLoading();
        SceneManager.Inst.CreateUI_AddScene(UITYPE.STAFF_ROLL2);
        while (!UIManager.Inst.Loaded(UITYPE.STAFF_ROLL2))
        {
            yield return Yielders.EndOfFrame;
        }

        NetLoading.Inst.EndLoadingImmediately();
    }

    /// <summary>
    /// GAME being first makes it the default value of m_currentTap.
    /// </summary>
    enum e_OptionTap
    {
        GAME,
        ANITIME,
		GRAPHIC,
        CREDIT
    }
}
