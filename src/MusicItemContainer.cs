using UnityEngine;

/// <summary>
/// A reusable row of a wrapped music list: shows a song, or hides when the list has none for it.
/// </summary>
public class MusicItemContainer : MonoBehaviour
{
    public MusicItem m_Item;

    public void SetInfo(MusicInfo _info)
    {
        m_Item.gameObject.SetActive(true);
        m_Item.SetInfo(_info);
    }

    public void SetOff()
    {
        m_Item.gameObject.SetActive(false);
    }
}
