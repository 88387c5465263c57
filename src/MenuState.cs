/// <summary>
/// Full-screen menu that is open over the scene (UIManager.m_State).
/// </summary>
public enum MenuState
{
    NONE = 0,
    CHACRATER_INFO,
    RANKING_LIST,
    FAM,
    FREEBOARD,
    COUPLE_UI,
    EVENT_UI,
    OBSERVERUI,
    FULLSCREEN_CHAT,
    SCREENSHOT_UI,
}
