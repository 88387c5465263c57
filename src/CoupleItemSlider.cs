using UnityEngine;

/// <summary>
/// The page dots under the couple item slot: one dot for each item of the category shown.
/// </summary>
public class CoupleItemSlider : MonoBehaviour
{
    public UIGrid m_Grid;
    public GameObject m_DotPrefab;

    /// <summary> Shows _count dots. </summary>
    public void Init(int _count)
    {
        Transform grid = m_Grid.transform;
        for (int i = grid.childCount; i < _count; i++)
        {
            if (m_DotPrefab != null)
                NGUITools.AddChild(m_Grid.gameObject, m_DotPrefab);
            else
                NGUITools.AddChild(m_Grid.gameObject);
        }
        for (int i = 0; i < grid.childCount; i++)
            grid.GetChild(i).gameObject.SetActive(i < _count);
        m_Grid.Reposition();
    }
}
