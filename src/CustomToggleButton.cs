using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Custom toggle class used for different menu component
/// </summary>
public abstract class CustomToggleButton : MonoBehaviour
{
    // Whether the toggled menu is currently open
    protected bool m_IsOpen;

    // For the event where the buttons are clicked
    protected abstract void OnClick();

    // Path A - To open a menu class
    protected abstract void Open();

    // Path B - If the menu class is already open, close it
    protected abstract void Close();
}
