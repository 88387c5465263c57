using UnityEngine;

/// <summary>
/// Draws one outfit: a character dressed in it, seen by this slot's own camera into a render
/// texture that the slot's UITexture shows.
/// </summary>
public class CoordinationCharSlot : MonoBehaviour
{
    public Camera m_Cam;
    public Transform m_CharRoot;

    private GameObject m_Char;
    private CharInfo m_CharInfo;

    /// <summary> True while the character's parts are still loading. </summary>
    public bool IsLoading
    {
        get { return m_CharInfo != null && m_CharInfo.NowLoading; }
    }

    public void SetTexture(RenderTexture _texture)
    {
        m_Cam.targetTexture = _texture;
    }

    /// <summary> Dresses a new character in the outfit, replacing the one shown. </summary>
    public void SetInfo(FigureChar _figure)
    {
        Delete();
        m_Char = new GameObject("Coordination_Char");
        Transform trf = m_Char.transform;
        trf.parent = m_CharRoot;
        trf.localPosition = Vector3.zero;
        trf.localRotation = Quaternion.Euler(0f, 180f, 0f);
        trf.localScale = Vector3.one;
        m_CharInfo = m_Char.AddComponent<CharInfo>();
        m_Char.AddComponent<CharCtrl>();
        CustomFunction.InputCharInfo(m_CharInfo, _figure, false);
        m_Cam.enabled = true;
    }

    /// <summary> Takes the character away. </summary>
    public void Delete()
    {
        if (m_Char != null)
            Destroy(m_Char);
        m_Char = null;
        m_CharInfo = null;
    }

    /// <summary> The window closes: no character and no texture any more. </summary>
    public void Close()
    {
        Delete();
        m_Cam.targetTexture = null;
        m_Cam.enabled = false;
    }
}
