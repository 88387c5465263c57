using UnityEngine;

/// <summary>
/// The classic mode's in-game song panel. The versus and result screens hide it while they are
/// shown and bring it back after; it is hidden through its panel's alpha so it keeps updating.
/// </summary>
public class MusicInfo_Classic : MonoBehaviour
{
	private UIPanel m_Panel;

	void Awake()
	{
		m_Panel = GetComponent<UIPanel>();
	}

	public void SetVisible(bool _isVisible)
	{
		if (m_Panel == null)
			m_Panel = GetComponent<UIPanel>();

		if (m_Panel != null)
			m_Panel.alpha = _isVisible ? 1.0f : 0.0f;
		else
			gameObject.SetActive(_isVisible);
	}
}
