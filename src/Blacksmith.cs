using UnityEngine;

/// <summary>
/// The forge shown while a blueprint item is being made: the item's icon under the hammer; when the
/// hammer's stroke ends, the exit button, whose tap sends the making (Blueprint.CloseBlackSmith).
/// </summary>
public class Blacksmith : MonoBehaviour
{
    public UITexture m_ItemIcon;
    public TweenRotation m_Hammer;
    public CustomButtonSingle ExitButton;

    private int m_IconID = -1;
    private ABInfo m_Icon;

    /// <summary> Starts the forge on the item whose icon this is. </summary>
    public void ShowBlacksmith(ABInfo _icon)
    {
        Release();
        m_Icon = _icon;
        ExitButton.gameObject.SetActive(false);
        m_Hammer.ResetToBeginning();
        EventDelegate.Set(m_Hammer.onFinished, () => ExitButton.gameObject.SetActive(true));
        m_Hammer.PlayForward();
        if (_icon == null)
            return;
        m_IconID = AssetBundleLoader.Inst.ID;
        AssetBundleLoader.Inst.LoadTexture(_icon, _icon.AssetName, m_IconID, (tex, name, id) =>
        {
            if (id == m_IconID)
                m_ItemIcon.mainTexture = tex;
        });
    }

    /// <summary> The making is over: the hammer stops and the player may leave. </summary>
    public void CloseBlacksmith()
    {
        m_Hammer.enabled = false;
        ExitButton.gameObject.SetActive(true);
    }

    void OnDisable()
    {
        Release();
    }

    private void Release()
    {
        if (AssetBundleLoader.Inst == null)
            return;
        if (m_IconID != -1)
            AssetBundleLoader.Inst.SetUnload(m_IconID);
        if (m_Icon != null)
            AssetBundleLoader.Inst.UnloadAsset(m_Icon);
        m_IconID = -1;
        m_Icon = null;
        m_ItemIcon.mainTexture = null;
    }
}
