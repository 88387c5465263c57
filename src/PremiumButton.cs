/*
 * Shows one premium room entry. SetInfo stores the room ID and lays out up to four bonus lines
 * from that room's general-table row. LoadIcon requests the icon texture, and LoadedTexture places
 * it. OnDestroy releases the bundle, and a click hands the room ID to PremiumTap.
 */
using System.Linq;

using UnityEngine;
using System.IO;

public class PremiumButton : MonoBehaviour
{
	public uint					m_WaitingRoom;
	public PremiumTap			m_Tap;

	private const int			 BONUS_TYPE_COUNT = 4;

	public	UILabel[]		lbBonus = new UILabel[BONUS_TYPE_COUNT];
	public	UILabel[]		lbBonusValue = new UILabel[BONUS_TYPE_COUNT];

	private ABInfo				m_Info;
	private int					m_assetID;
	private UITexture			m_uiTexture;

	/// <summary>
	/// These three arrays are parallel and indexed by bonus slot: colour tag, text ID and unit
	/// suffix. Their order must match bonusValue in SetBonusParam.
	/// </summary>
	private string[] COLORS = { "[80ff00]", "[ffea00]", "[4ce1ff]", "[ff7fd4]" };
	private int[] stringID = { 232, 231, 648, 647 };
	private string[] VALUETYPE = { "%", "%", "pt","pt" };

	private Vector3 vStartPos = new Vector3( 93, 35, 0 );

	private float fLineWidth = 130;
	private float fLineHeight = -21;

	#region " Public Funcs "
	public void SetBonusParam()
	{
		int arrayIndex = 0;
		// The field is a uint, so this test means room 0, which clears every bonus line.
		if (m_WaitingRoom <= 0)
		{
			for (int i = 0; i < BONUS_TYPE_COUNT; i++ )
			{
				lbBonus[i].text = string.Empty;
				lbBonusValue[i].text = string.Empty;
			}
			return;
		}

		GeneralInfo infoGeneral = TableManager.Inst.m_GeneralTable[(int)m_WaitingRoom];
		uint[] bonusValue = { infoGeneral.Bonus_Exp, infoGeneral.Bonus_Beat, infoGeneral.Bonus_Fam, infoGeneral.Bonus_Couple };

		if (bonusValue.Length != BONUS_TYPE_COUNT)
		{
			Debug.LogError("Bonus count Error!!!!!!!!!!!!!!!!!!!!!!!!!!!");
		}

		// Only non-zero bonuses take a line, and arrayIndex counts only those. If Exp is 0 and
		// Beat is 10, the Beat line sits at y 35 and a Fam line at y 14. Each value sits 130 units
		// to the right, for example "10%".
		for (int i = 0; i < bonusValue.Length; i++ )
		{
			if (bonusValue[i] != 0)
			{
				lbBonus[i].transform.localPosition = vStartPos + new Vector3(0, fLineHeight * arrayIndex, 0);
				lbBonus[i].text = string.Format("{0}{1}", COLORS[i], TextManager.Inst.GetText(stringID[i]));
				lbBonusValue[i].transform.localPosition = vStartPos + new Vector3(fLineWidth, fLineHeight * arrayIndex, 0);
				lbBonusValue[i].text = string.Format("{0}{1}{2}", COLORS[i], bonusValue[i], VALUETYPE[i]);
				arrayIndex++;
			}
			else
			{
				lbBonus[i].text = string.Empty;
				lbBonusValue[i].text = string.Empty;
			}
		}
	}
	#endregion

	#region " Private Funcs "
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
		m_Info = StageLoader.Inst.LargeWaitingRoomIconABInfo(m_WaitingRoom);
		// The ID is taken before loading so that OnDestroy passes the same ID to SetUnload.
		m_assetID = AssetBundleLoader.Inst.ID;
		AssetBundleLoader.Inst.LoadTexture(m_Info, "icon", m_assetID, LoadedTexture);
	}

	public void SetInfo( uint _id )
	{
		m_WaitingRoom = _id;
		SetBonusParam();
	}

	private void LoadedTexture(Texture _texure, string _str)
	{
		if (m_uiTexture != null)
		{
			m_uiTexture.mainTexture = _texure;
		}
		else
		{
			// With no UITexture, the loaded asset is released at once and m_Info is cleared, so
			// OnDestroy does not release it again.
			if (m_Info != null)
			{
				AssetBundleLoader.Inst.UnloadAsset(m_Info);
				m_Info = null;
			}
		}
	}

	private void OnClick()
	{
		m_Tap.Select(m_WaitingRoom);
	}
	#endregion
}
