/*
 * Hidden developer panel that stays nearly invisible until it is clicked seven times, then exposes
 * inputs whose values are copied into static fields for other code to read.
 */
using UnityEngine;

public class DevelopMode : MonoBehaviour 
{
	#region Private
	private UIPanel m_MainPanel = null;
	private int m_TouchCount;
	#endregion

	#region Public
	// JumpBeat
	public UIInput JumpBeat;
	public static int g_JumpBeat;

	// Escape Button
	public ToggleButton_Double EscapeButton;
	public static bool g_ActiveEscapeButton;

	// AutoMode
	public ToggleButton_Double AutoMode;
	public static bool g_ActiveAutoMode;

	// MissonJudge
	public static MISSION_JUDGE g_Judege;
	#endregion

	// methods-------------------------------
	#region MonoBehaviour Callback
	private void Awake()
	{
		m_MainPanel = GetComponentInParent<UIPanel>();
		// Starts almost transparent, at a tenth of full size and offset to (640, -360); OnClick
		// later restores the transform and Open sets alpha to 1.
		m_MainPanel.alpha = 0.01f;
		
		transform.localPosition = new Vector3(640, -360, 0);
		transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

		m_TouchCount = 1;

		JumpBeat.onSubmit.Add( new EventDelegate(this, string.Empty) );
		EscapeButton.ToggleEvent = new EventDelegate(this, string.Empty);
		AutoMode.ToggleEvent = new EventDelegate(this, string.Empty);
	}

	private void OnClick()
	{
		// m_TouchCount starts at 1 and rises by one per click, so the seventh click restores full
		// size at the origin and opens the panel; the count then stays at 7, so every later click
		// opens it again.
		if( m_TouchCount == 7 )
		{
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
			Open();
		}
		else
			++m_TouchCount;
	}
	#endregion
	#region UI callback
	private void Open()
	{
		m_MainPanel.alpha = 1.0f;
	}

	private void Close()
	{
		m_MainPanel.alpha = 0.0f;
	}

	private void SetJumpBeat()
	{	
		// int.Parse throws on empty or non-numeric input.
		g_JumpBeat = int.Parse(JumpBeat.value);
	}

	private void SetEscapeButton()
	{
		g_ActiveEscapeButton = EscapeButton.IsOpen();
	}

	private void SetAutoMode()
	{
		g_ActiveAutoMode = AutoMode.IsOpen();
	}

	private void SetMissionJudge()
	{
	}
	#endregion
}
