/*
 * Shows the judgment breakdown as five sliders with percent labels, plus an optional full-clear
 * badge. SetDate turns raw counts into fractions of the total, writes rounded percentages, picks
 * the badge by mode and sets m_isPlay. Update then raises each slider at 0.5 per second until it
 * reaches its fraction, and once all have arrived it shows the badge and clears m_Wait. SetMode
 * must be called before SetDate, because the badge rules read m_Mode.
 */
using UnityEngine;

public class Result_JudgeGauge : MonoBehaviour
{
	/// <summary>
	/// At 0.5 per second, a slider filling to 1.0 takes two seconds.
	/// </summary>
	private const float m_Speed = 0.5f;
	public UISlider m_Wow_Slider;
	public UISlider m_Cool_Slider;
	public UISlider m_Normal_Slider;
	public UISlider m_Bad_Slider;
	public UISlider m_Miss_Slider;

	public UISprite m_All;

	private enum AllType
	{
		NONE,
		CRAZY,
		WOW,
		ALLCOMBO,
	}

	private UILabel m_Wow_Label;
	private UILabel m_Cool_Label;
	private UILabel m_Normal_Label;
	private UILabel m_Bad_Label;
	private UILabel m_Miss_Label;

	private float m_Wow;
	private float m_Cool;
	private float m_Normal;
	private float m_Bad;
	private float m_Miss;
	private bool m_isPlay;

	private GAMEMODE m_Mode;
	private AllType m_AllType;
    public bool m_Wait = true;

    void Awake()
    {
        m_Wow_Label = m_Wow_Slider.GetComponentInChildren<UILabel>();
        m_Cool_Label = m_Cool_Slider.GetComponentInChildren<UILabel>();
        m_Normal_Label = m_Normal_Slider.GetComponentInChildren<UILabel>();
        m_Bad_Label = m_Bad_Slider.GetComponentInChildren<UILabel>();
        m_Miss_Label = m_Miss_Slider.GetComponentInChildren<UILabel>();
        m_All.alpha = 0f;
    }

	public void SetMode(GAMEMODE _mode)
	{
		m_Mode = _mode;
	}

	void Update ()
	{
		if (m_isPlay)
		{
			bool isPlay = false;
			// Adding and then clamping means each slider lands exactly on its target.
			if (m_Wow_Slider.value != m_Wow)
			{
				m_Wow_Slider.value += m_Speed * Time.deltaTime;
				if (m_Wow_Slider.value > m_Wow)
				{
					m_Wow_Slider.value = m_Wow;
				}
				isPlay = true;
			}
			if (m_Cool_Slider.value != m_Cool)
			{
				m_Cool_Slider.value += m_Speed * Time.deltaTime;
				if (m_Cool_Slider.value > m_Cool)
				{
					m_Cool_Slider.value = m_Cool;
				}
				isPlay = true;
			}
			if (m_Normal_Slider.value != m_Normal)
			{
				m_Normal_Slider.value += m_Speed * Time.deltaTime;
				if (m_Normal_Slider.value > m_Normal)
				{
					m_Normal_Slider.value = m_Normal;
				}
				isPlay = true;
			}
			if (m_Bad_Slider.value != m_Bad)
			{
				m_Bad_Slider.value += m_Speed * Time.deltaTime;
				if (m_Bad_Slider.value > m_Bad)
				{
					m_Bad_Slider.value = m_Bad;
				}
				isPlay = true;
			}
			if (m_Miss_Slider.value != m_Miss)
			{
				m_Miss_Slider.value += m_Speed * Time.deltaTime;
				if (m_Miss_Slider.value > m_Miss)
				{
					m_Miss_Slider.value = m_Miss;
				}
				isPlay = true;
			}

			// When no slider moved this frame, the badge is set once and m_isPlay stops further
			// updates.
			if (!isPlay)
			{
				m_isPlay = false;
				switch (m_AllType)
				{
				case AllType.NONE:
					m_All.spriteName = string.Empty;
					m_All.alpha = 0f;
					break;
				case AllType.CRAZY:
					m_All.spriteName = "result_judge_resutl_crazy";
					m_All.alpha = 1f;
					m_All.MakePixelPerfect();
					break;
				case AllType.WOW:
					m_All.spriteName = "result_judge_resutl_wow";
					m_All.alpha = 1f;
					m_All.MakePixelPerfect();
					break;
				case AllType.ALLCOMBO:
					m_All.spriteName = "result_judge_resutl_combo";
					m_All.alpha = 1f;
					m_All.MakePixelPerfect();
					break;
				}
                DEBUG.Log(string.Format("올콤보 : {0}", m_AllType));
                m_Wait = false;
			}
		}
	}

	public void SetDate(uint _wow, uint _cool, uint _normal, uint _bad, uint _miss, uint _combo)
	{
		float all = (float)(_wow + _cool + _normal + _bad + _miss);
		// A zero total shows 0% everywhere, sets no badge and clears m_Wait; m_isPlay stays false,
		// so Update does nothing.
		if (all == 0)
		{
			m_Wow_Label.text = "0%";
			m_Cool_Label.text = "0%";
			m_Normal_Label.text = "0%";
			m_Bad_Label.text = "0%";
			m_Miss_Label.text = "0%";
			m_AllType = AllType.NONE;
            m_Wait = false;
			return;
		}
		m_Wow = (float)_wow / all;
		m_Cool = (float)_cool / all;
		m_Normal = (float)_normal / all;
		m_Bad = (float)_bad / all;
		m_Miss = (float)_miss / all;

		// Labels are rounded separately, so they need not add up to 100; one of three, for
		// example, shows "33%".
		m_Wow_Label.text = CustomFunction.ConvertToStringWithComma(Mathf.RoundToInt(m_Wow * 100f)) + "%";
		m_Cool_Label.text = CustomFunction.ConvertToStringWithComma(Mathf.RoundToInt(m_Cool * 100f)) + "%";
		m_Normal_Label.text = CustomFunction.ConvertToStringWithComma(Mathf.RoundToInt(m_Normal * 100f)) + "%";
		m_Bad_Label.text = CustomFunction.ConvertToStringWithComma(Mathf.RoundToInt(m_Bad * 100f)) + "%";
		m_Miss_Label.text = CustomFunction.ConvertToStringWithComma(Mathf.RoundToInt(m_Miss * 100f)) + "%";

		m_isPlay = true;
		// In bubble mode, all Wow gives CRAZY, Wow plus Cool covering all gives WOW, and a combo
		// equal to the total gives ALLCOMBO. In classic mode, all Wow gives WOW, otherwise an
		// AllCombo_Classic pref of 1 gives ALLCOMBO. Any other case leaves m_AllType as it was.
		switch (CustomFunction.GetModeType(m_Mode))
		{
		case GAMEMODE_TYPE.BUBBLE:
			if (_wow == all)
			{
				m_AllType = AllType.CRAZY;
			}
			else if ((_cool + _wow) == all)
			{
				m_AllType = AllType.WOW;
			}
			else if (_combo == all)
			{
				m_AllType = AllType.ALLCOMBO;
			}
			break;
		case GAMEMODE_TYPE.CLASSIC:
			int _allcombo = PlayerPrefs.GetInt("AllCombo_Classic");
			if (_wow == all)
			{
				m_AllType = AllType.WOW;
			}
			else if (_allcombo == 1)
			{
				m_AllType = AllType.ALLCOMBO;
			}
			break;
		}
        DEBUG.Log(string.Format("올콤보 : {0}", m_AllType));
	}
}
