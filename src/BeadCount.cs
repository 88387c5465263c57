using UnityEngine;

/// <summary>
/// Shows a number of beads (the title match vote's total) on its label.
/// </summary>
public class BeadCount : MonoBehaviour
{
	public UILabel m_CountLabel;

	public void SetCount(uint _count)
	{
		if (m_CountLabel != null)
			m_CountLabel.text = _count.ToString();
	}
}
