/*
 * Runs a singleton popup that holds one option flag, read from PlayerPrefs in Awake and written
 * back whenever IsSingleMode is set. A missing key is created as 0, meaning false.
 */
using UnityEngine;


public class OptionManager : Popup_Base
{
    public static OptionManager Inst;

    bool IsNormalMode = false;

    void Awake()
    {
        Inst = this;

        if (PlayerPrefs.HasKey("Option_BasicMode"))
        {
            if (PlayerPrefs.GetInt("Option_BasicMode") == 1)
            {
                IsNormalMode = true;
            }
            else
            {
                IsNormalMode = false;
            }
        }
        else
        {
            PlayerPrefs.SetInt("Option_BasicMode", 0);
            IsNormalMode = false;
        }
    }


    /// <summary>
    /// Stores 1 for true and 0 for false, the same encoding Awake reads.
    /// </summary>
    public bool IsSingleMode { get { return IsNormalMode; } set { IsNormalMode = value;

    if (IsNormalMode)
        {
            PlayerPrefs.SetInt("Option_BasicMode", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Option_BasicMode", 0);
        }
    } }
    
}
