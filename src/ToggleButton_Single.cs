/*
 * Flips the inherited m_IsOpen on click; Open and Close are empty, so only the flag changes.
 */
using UnityEngine;

public class ToggleButton_Single : CustomToggleButton 
{
	#region MonoBehaviour Callback
	#endregion

	#region Public
	#endregion

	#region GUI Callback
	protected override void OnClick()
	{	
		m_IsOpen = !m_IsOpen;
		
		if(m_IsOpen)
			Open();
		else
			Close();
	}

	protected override void Open()
	{
	}
	
	protected override void Close()
	{
	}
	#endregion
}
