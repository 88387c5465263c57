using UnityEngine;

/// <summary>
/// A texture widget that shows an icon loaded from an asset bundle (the rank or brooch icon of the
/// name tags and the profile). Asking for another icon cancels a load still running and releases
/// the icon shown before, once the new one is in.
/// </summary>
public class TextureAsset : UITexture
{
	private ABInfo m_Loaded;
	private ABInfo m_Loading;
	private int m_LoadingID = -1;

	public void SetTexture_Icon(ABInfo _info)
	{
		CancelLoading();
		if (_info == null)
			return;

		m_Loading = _info;
		m_LoadingID = AssetBundleLoader.Inst.ID;
		AssetBundleLoader.Inst.LoadTexture(_info, _info.Path, m_LoadingID, Loaded);
	}

	/// <summary>
	/// An icon named in the UI table (or the shared texture table).
	/// </summary>
	public void SetTexture_Icon(string _iconName)
	{
		ABInfo info = null;
		var uiTable = TableManager.Inst.m_UITable;
		if (uiTable != null && !string.IsNullOrEmpty(_iconName))
			uiTable.TryGetValue(_iconName, out info);
		if (info == null)
			info = TableManager.Inst.GetSharedTextureABInfo(_iconName);
		SetTexture_Icon(info);
	}

	/// <summary>
	/// Takes the icon away and releases it.
	/// </summary>
	public void Remove()
	{
		CancelLoading();
		mainTexture = null;
		if (m_Loaded != null)
		{
			AssetBundleLoader.Inst.UnloadAsset(m_Loaded);
			m_Loaded = null;
		}
	}

	void OnDestroy()
	{
		Remove();
	}

	private void CancelLoading()
	{
		if (m_LoadingID != -1)
		{
			AssetBundleLoader.Inst.SetUnload(m_LoadingID);
			m_LoadingID = -1;
			m_Loading = null;
		}
	}

	private void Loaded(Texture _texture, string _name, int _id)
	{
		if (_id != m_LoadingID)
			return;

		mainTexture = _texture;
		if (m_Loaded != null && m_Loaded != m_Loading)
			AssetBundleLoader.Inst.UnloadAsset(m_Loaded);
		m_Loaded = m_Loading;
		m_Loading = null;
		m_LoadingID = -1;
	}
}
