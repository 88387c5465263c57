using UnityEngine;

/// <summary>
/// Number of beads voted for one player in the title match vote.
/// </summary>
public class BeadCount_Slot : MonoBehaviour
{
    public UILabel m_Count;

    /// <summary> The player's slot in the room. </summary>
    [HideInInspector]
    public int m_Slot = -1;

    public void SetCount(uint _count)
    {
        m_Count.text = _count.ToString();
        gameObject.SetActive(true);
    }
}
