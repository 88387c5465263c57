/*
 * A column header button: each click sorts m_Target by m_Type, and a repeat click flips the
 * direction.
 */
using UnityEngine;

public class PlayList_MusicItemSorting : UnityEngine.MonoBehaviour
{
    public MusicSortType m_Type;
    public PlayListWrap m_Target;

    private void OnClick()
    {
        m_Target.Sorting(m_Type);
    }
}
