using UnityEngine;

/// <summary>
/// The in-game shortcut bar. Its exit button is shown when the player is left alone in the game
/// (or in a challenge) and ends the game at once, as the song's end would: the classic manager
/// terminates, a bubble game stops every bubble mode. A single practice game (the SingleGame
/// setting) exits without asking.
/// </summary>
public class Ingame_Shortcut : MonoBehaviour
{
    public GameObject m_ExitButton;

    [HideInInspector] public bool m_isSingleGame = false;

    void Awake()
    {
        m_isSingleGame = PlayerPrefs.GetInt("SingleGame") == 1;
        if (m_ExitButton != null)
        {
            UIEventListener.Get(m_ExitButton).onClick = OnClickExit;
        }
        SetActive_Exit(m_isSingleGame);
    }

    public void SetActive_Exit(bool _active)
    {
        if (m_ExitButton != null)
        {
            NGUITools.SetActive(m_ExitButton, _active);
        }
    }

    void OnClickExit(GameObject _obj)
    {
        ExitButton_Click();
    }

    public void ExitButton_Click()
    {
        SetActive_Exit(false);
        InGameManager_Classic classic = FindObjectOfType<InGameManager_Classic>();
        if (classic != null)
        {
            classic.ForcedTermination();
            return;
        }
        if (BubbleManager.Inst != null)
        {
            BubbleManager.Inst.AllStopBubbleMode();
        }
    }
}
