using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Remembers which bundles this device has downloaded (kept in a file under the persistent data
/// path), so screens can tell what still needs a download before showing an item or a song.
/// </summary>
public class MyAssetBundleManager : MonoBehaviour
{
    private const string FILE_NAME = "downloaded_bundles.txt";

    private static MyAssetBundleManager m_Inst;
    public static MyAssetBundleManager Inst
    {
        get { return m_Inst; }
    }

    /// <summary> Set while a match is being found, so downloads wait. </summary>
    [HideInInspector]
    public bool DownPause;

    private HashSet<string> m_Downloaded = new HashSet<string>();
    private bool m_isDirty;

    private string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
    }

    void Awake()
    {
        m_Inst = this;
        DontDestroyOnLoad(gameObject);
        if (File.Exists(FilePath))
        {
            string[] lines = File.ReadAllLines(FilePath);
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Length > 0)
                    m_Downloaded.Add(lines[i]);
            }
        }
    }
    void OnDestroy()
    {
        SaveFile();
        if (m_Inst == this)
            m_Inst = null;
    }

    /// <summary> True when the bundle is on this device. </summary>
    public bool CheckDownloaded(ABInfo _info)
    {
        if (_info == null || string.IsNullOrEmpty(_info.Path))
            return true;
        if (m_Downloaded.Contains(Key(_info)))
            return true;
        if (Singleton<BundleLoader>.Inst.IsDownLoadedCheck(_info))
        {
            LoadedAssetbundle(_info);
            return true;
        }
        return false;
    }
    /// <summary> True when the face part and all of its textures are on this device. </summary>
    public bool CheckDownloaded_Face(PartsInfo _face)
    {
        if (_face == null)
            return true;
        if (!CheckDownloaded(_face.ABInfo))
            return false;
        ABInfo[] textures = ItemManager.Item.GetFaceABInfoArray(_face.ID);
        if (textures == null)
            return true;
        for (int i = 0; i < textures.Length; i++)
        {
            if (!CheckDownloaded(textures[i]))
                return false;
        }
        return true;
    }
    /// <summary> Notes a bundle that has just been downloaded or loaded. </summary>
    public void LoadedAssetbundle(ABInfo _info)
    {
        if (_info == null || string.IsNullOrEmpty(_info.Path))
            return;
        if (m_Downloaded.Add(Key(_info)))
            m_isDirty = true;
    }
    /// <summary> Writes the list when it changed. </summary>
    public void SaveFile()
    {
        if (!m_isDirty)
            return;
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllLines(FilePath, new List<string>(m_Downloaded).ToArray());
        m_isDirty = false;
    }

    private static string Key(ABInfo _info)
    {
        return _info.Path + "#" + _info.Version;
    }
}
