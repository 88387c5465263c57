/*
 * Shows one stage icon. SetInfo stores the stage ID, LoadIcon requests its large icon texture, and
 * the callback places it or releases it if there is no UITexture. OnDestroy unloads the bundle,
 * and a click hands the ID to StageTap.
 */
using System.Linq;

using UnityEngine;
using System.IO;

public class StageButton : MonoBehaviour
{
	public int					m_Stage;
	public StageTap				m_Tap;

	private ABInfo				m_Info;
	private int					m_assetID;
	private UITexture			m_uiTexture;

	void Awake()
	{
		m_uiTexture = GetComponent<UITexture>();
	}

	void OnDestroy()
	{
		if (m_Info != null)
		{
			AssetBundleLoader.Inst.SetUnload(m_assetID, m_Info.Path);
			AssetBundleLoader.Inst.UnloadAsset(m_Info);
		}
	}

	public void LoadIcon()
	{
		m_Info = StageLoader.Inst.LargeIconABInfo(m_Stage);
		// The same ID is passed later to SetUnload.
		m_assetID = AssetBundleLoader.Inst.ID;
		AssetBundleLoader.Inst.LoadTexture(m_Info, "icon", m_assetID, LoadedTexture);
	}

	public void SetInfo( int _id )
	{
		m_Stage = _id;
	}

	private void LoadedTexture(Texture _texure, string _str)
	{
		if (m_uiTexture != null)
		{
			m_uiTexture.mainTexture = _texure;
		}
		else
		{
			if (m_Info != null)
			{
				AssetBundleLoader.Inst.UnloadAsset(m_Info);
				m_Info = null;
			}
		}
	}

	private void OnClick()
	{
		m_Tap.Select(m_Stage);
	}
}
