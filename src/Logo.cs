using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// The logo scene: shows the logo for a moment, makes sure the game may write its data folder,
/// then loads the main scene. Without that right it shows the permission dialog (Popup_OkResize),
/// whose button ends the game.
/// </summary>
public class Logo : MonoBehaviour
{
    public float m_ShowTime = 2f;
    public GameObject m_DialogPrefab;

    private GameObject m_Dialog;

    void Start()
    {
        StartCoroutine(Co_Start());
    }

    private IEnumerator Co_Start()
    {
        yield return new WaitForSeconds(m_ShowTime);

        if (!CanWriteData())
        {
            ShowDialog();
            yield break;
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene(SceneString.Main);
    }

    private bool CanWriteData()
    {
        try
        {
            string path = Application.persistentDataPath;
            Directory.CreateDirectory(path);
            string probe = Path.Combine(path, ".write_check");
            File.WriteAllText(probe, string.Empty);
            File.Delete(probe);
            return true;
        }
        catch (System.Exception e)
        {
            DEBUG.Log("Logo : " + e.Message);
            return false;
        }
    }

    private void ShowDialog()
    {
        m_Dialog = m_DialogPrefab != null ? Instantiate(m_DialogPrefab) : new GameObject("Popup_OkResize");
        UIRoot root = FindObjectOfType<UIRoot>();
        if (root != null)
        {
            m_Dialog.transform.parent = root.transform;
            m_Dialog.transform.localScale = Vector3.one;
            m_Dialog.transform.localPosition = Vector3.zero;
        }
        Popup_OkResize popup = m_Dialog.GetComponent<Popup_OkResize>();
        if (popup == null)
            popup = m_Dialog.AddComponent<Popup_OkResize>();
        popup.SetLogo(this);
    }

    /// <summary> The permission dialog's button: the game cannot run, so it ends. </summary>
    public void DialogClick()
    {
        if (m_Dialog != null)
            Destroy(m_Dialog);
        Application.Quit();
    }
}
