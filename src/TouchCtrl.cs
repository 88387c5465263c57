/*
 * Holds three global touch flags with getters and setters. The NGUI flag starts true and the other
 * two start false. Nothing here links them, so their meaning comes from the code that reads them.
 */
using UnityEngine;

public static class TouchCtrl
{
    #region Use NGUI Touch
    private static bool m_isNGUI = true;

    public static bool EnableUI { get { return m_isNGUI; } }

    public static void setTouchUI(bool isEnable)
    {
        m_isNGUI = isEnable;
    }
    #endregion
    #region Use PriorityNGUI Touch
    private static bool m_isPriorityNGUI = false;

    public static bool PriorityEnableUI { get { return m_isPriorityNGUI; } }

    public static void setPriorityTouchUI(bool isEnable)
    {
        m_isPriorityNGUI = isEnable;
    }
    #endregion
    #region Use Super NGUI Touch
    private static bool m_isSuperEnableGUIView = false;

    public static bool SuperEnableGUIView { get { return m_isSuperEnableGUIView; } }

    public static void setSuperTouchUI(bool isEnable)
    {
        m_isSuperEnableGUIView = isEnable;
    }
    #endregion
}
