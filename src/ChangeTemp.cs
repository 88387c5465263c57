/*
 * Loads a saved whole number (PlayerPrefs key "TempTime", default 15) into a UI input field and
 * saves edits back under the same key.
 */
using UnityEngine;

public class ChangeTemp : MonoBehaviour {

	public UIInput m_Input;
	public int Time = 15;
	// Use this for initialization
	void Awake () {
	if(PlayerPrefs.HasKey("TempTime"))
			Time = PlayerPrefs.GetInt("TempTime");
		else
		{
			Time = 15;
			PlayerPrefs.SetInt("TempTime", Time);
		}
		
		m_Input.value = Time.ToString();
	}
	public void ChangeTime()
	{
		// Non-numeric text throws here, before anything is saved.
		Time = System.Convert.ToInt32(m_Input.value);
		PlayerPrefs.SetInt("TempTime", Time);
	}
}
