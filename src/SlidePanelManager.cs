/*
 * Registers itself as the static g_Inst in Awake and records the most recently requested panel
 * type.
 */
using UnityEngine;

public class SlidePanelManager : MonoBehaviour {
	public static SlidePanelManager g_Inst;
	private OpenPanelType m_openPanelType;
	private CustomSlidePanel m_openSlidePanel;

	void Awake()
	{
		g_Inst = this;
	}

	public void OpenSlidePanel(OpenPanelType _panel)
	{
		if(m_openPanelType != _panel)
		{
			m_openPanelType = _panel;
		}
	}
}
