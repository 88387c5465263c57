/*
 * Pauses the assigned jukebox controller when this object is clicked.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour {

	public JukeBoxCtrl			m_Ctrl;

	void OnClick()
	{
		m_Ctrl.Pause();
	}
}
