using UnityEngine;

/// <summary>
/// Download mark on a player's slot: spins while that player is still downloading the song or
/// dances, and hides when done.
/// </summary>
public class PlayerSlot_DownIcon : MonoBehaviour
{
    public GameObject m_Icon;
    public float m_TurnSpeed = 180f;

    private uint m_UID;
    private bool m_isDown;

    /// <summary> The player this mark is for (0 when the slot is empty). </summary>
    public void SetUID(uint _uid)
    {
        m_UID = _uid;
        if (_uid == 0)
            Hide();
    }
    public void DownStart()
    {
        m_isDown = true;
        m_Icon.SetActive(true);
    }
    public void DownEnd()
    {
        m_isDown = false;
        Hide();
    }
    public void Hide()
    {
        m_isDown = false;
        m_Icon.SetActive(false);
    }

    void Update()
    {
        if (m_isDown && m_UID != 0)
            m_Icon.transform.Rotate(0f, 0f, -m_TurnSpeed * Time.deltaTime);
    }
}
