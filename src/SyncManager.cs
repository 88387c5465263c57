/*
 * Keeps the device's sound delay as static state in hundredths of a second. Awake looks up a
 * per-device default by model and OS in BinaryDataReader, falling back to 10. It then loads the
 * saved PlayerPrefs value clamped to -30..30, or saves the default when none exists. SetTime saves
 * a new value and sends it, with the model and OS, through PlayerInfo.
 */
using UnityEngine;

public class SyncManager : MonoBehaviour
{
    private static int m_soundDelay; //오디오 딜레이 100을 나누면 float
    private static int m_defaltDelay;
    public const string KEY_STRING = "DeviceSoundDelay";

    private static string m_deviceModel;
    private static string m_osVersion;
    private static bool m_isExistDB; //DB에 찾아서 적으면 true, 아니면 false

    public static float SoundDelay
    {
        // Converts hundredths to seconds, so 25 gives 0.25.
        get { return m_soundDelay/100.0f; }
    }
    public static int DefaultDelay
    {
        get { return m_defaltDelay; }
    }
    public static bool ExistDB
    {
        get
        {
            return m_isExistDB;
        }
    }

    private void Awake()
    {
        m_deviceModel = SystemInfo.deviceModel;
        m_osVersion = SystemInfo.operatingSystem;
        bool isFind = false;
        int delay = BinaryDataReader.GetDeviceLatency(m_deviceModel, m_osVersion , out isFind);

        if(isFind == true)
        {//찾았을시
            m_defaltDelay = delay;
            m_isExistDB = true;
        }
        else
        {//찾지 못했을시
            m_defaltDelay = 10;
        }

        if (PlayerPrefs.HasKey(KEY_STRING) == true)
        {
            m_soundDelay = PlayerPrefs.GetInt(KEY_STRING);
            // A saved value of 45 loads as 30, and -50 loads as -30.
            if (m_soundDelay > 30)
                m_soundDelay = 30;
            if (m_soundDelay < -30)
                m_soundDelay = -30;
            
            m_isExistDB = true; //아이폰 유저일경우, 일단 무조건 존재한다고 간주
        }
        else
        {
            m_soundDelay = m_defaltDelay;
            PlayerPrefs.SetInt(KEY_STRING, m_soundDelay);
        }
    }
    /// <summary>
    /// Steps up by 1, so 99 gives 100. At 100 or above it returns -100 instead of a value.
    /// </summary>
    public static int AddTime(int _time)
    {
        if(_time>=100)
        {
            return -100;
        }
        _time += 1;
        
        return _time;
    }
    /// <summary>
    /// Steps down by 1, so 1 gives 0. At 0 or below it returns -100.
    /// </summary>
    public static int SubstractTime(int _time)
    {
        if (_time <= 0)
        {
            return -100;
        }
        _time -= 1;
        
        return _time;
    }

    public static void SetTime(int _time)
    {
        m_soundDelay = _time;
        PlayerPrefs.SetInt(KEY_STRING, m_soundDelay);
        // The device key is sent as "model;os" together with the delay in hundredths.
        PlayerInfo.Inst.SendDeviceData(string.Format("{0};{1}", m_deviceModel, m_osVersion), m_soundDelay);
   }

    public static int GetTime()
    {
        return m_soundDelay;
    }
}
