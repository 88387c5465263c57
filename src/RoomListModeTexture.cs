/*
 * Shows a room's mode icon and loads it asynchronously through AssetBundleLoader. Each request
 * takes an ID, so only the latest load's texture is applied. A pending load is released when the
 * mode changes or the object is destroyed.
 */
using UnityEngine;

/// <summary>
/// The mode icon of a room in the room list, loaded from the mode table.
/// </summary>
public class RoomListModeTexture : MonoBehaviour
{
    public UITexture m_Texture;

    private int m_LoadingID = -1;
    private GAMEMODE m_Mode = GAMEMODE.NONE;

    public void SetMode(GAMEMODE _mode)
    {
        // The same mode with an icon already shown does nothing. The same mode while still loading
        // releases the pending load and starts it again.
        if (_mode == m_Mode && m_Texture.mainTexture != null)
            return;
        m_Mode = _mode;
        if (m_LoadingID != -1)
            AssetBundleLoader.Inst.SetUnload(m_LoadingID);
        m_LoadingID = -1;
        m_Texture.mainTexture = null;

        MODEINFO info = TableManager.Inst.GetModeInfo(_mode);
        if (info == null || info.Icon_RoomList == null)
            return;
        m_LoadingID = AssetBundleLoader.Inst.ID;
        AssetBundleLoader.Inst.LoadTexture(info.Icon_RoomList, _mode.ToString(), m_LoadingID, Loaded);
    }

    private void Loaded(Texture _tex, string _name, int _id)
    {
        // A callback from a released or replaced request is ignored.
        if (_id != m_LoadingID)
            return;
        m_LoadingID = -1;
        m_Texture.mainTexture = _tex;
    }

    void OnDestroy()
    {
        if (m_LoadingID != -1 && AssetBundleLoader.Inst != null)
            AssetBundleLoader.Inst.SetUnload(m_LoadingID);
    }
}
