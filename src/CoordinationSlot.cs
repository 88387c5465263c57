using UnityEngine;

/// <summary>
/// One saved outfit in the coordination window: its picture, and buttons to wear it or delete it.
/// An empty slot shows nothing.
/// </summary>
public class CoordinationSlot : MonoBehaviour
{
    public CoordinationCharSlot CharSlot;
    public UITexture m_Texture;
    public GameObject m_Buttons;
    public UIButton m_WearButton;
    public UIButton m_DeleteButton;

    private CoordinationUI m_UI;
    private RenderTexture m_RenderTexture;
    private FigureChar m_Info;

    /// <summary> True while the outfit's character is still loading. </summary>
    public bool m_isLoading
    {
        get { return m_Info != null && CharSlot.IsLoading; }
    }

    void Awake()
    {
        m_UI = NGUITools.FindInParents<CoordinationUI>(transform);
        m_RenderTexture = new RenderTexture(256, 256, 24);
        m_RenderTexture.Create();
        m_Texture.mainTexture = m_RenderTexture;
        CharSlot.SetTexture(m_RenderTexture);
        m_WearButton.onClick.Add(new EventDelegate(Wear));
        m_DeleteButton.onClick.Add(new EventDelegate(Delete));
    }

    public void SetInfo(FigureChar _figure)
    {
        if (m_Info == _figure)
            return;
        m_Info = _figure;
        CharSlot.SetInfo(_figure);
        m_Texture.enabled = true;
        m_Buttons.SetActive(true);
    }
    public void Empty()
    {
        m_Info = null;
        CharSlot.Delete();
        m_Texture.enabled = false;
        m_Buttons.SetActive(false);
    }
    public void Close()
    {
        m_Info = null;
        CharSlot.Close();
        if (m_RenderTexture != null)
            m_RenderTexture.Release();
    }

    public void Wear()
    {
        if (m_Info != null)
            m_UI.ChangeCoordi(m_Info);
    }
    public void Delete()
    {
        if (m_Info != null)
            m_UI.Delete(m_Info);
    }
}
