/*
 * One slot of the item selection popup. It shows an item's name, count or expiration text,
 * collection mark and background, plus either an icon or a coupon badge, and it reports clicks
 * back to its popup. Every SetInfo overload first runs a Setting method, which stores the slot
 * index and the popup and fills the visuals; some overloads then overwrite the count text. Icons
 * come from asset bundles through SetIcon, which first releases the previous icon through
 * DeleteIcon. LoadIcon runs when the texture arrives and sets m_LoadingIconID to -1, which tells
 * DeleteIcon whether to cancel a load or unload a loaded asset.
 */
using UnityEngine;

public class ItemSelectSlot : MonoBehaviour
{

	#region protected - Field

	/// <summary>
	/// Read by LoadIcon to size blueprint icons; only the ItemInfo overload of Setting assigns it.
	/// </summary>
	private eItemType m_ItemType;
	private PopupItemSelect m_ItemSelectScript;
	private int m_Slot;
	/// <summary>
	/// Stays false until a Setting method runs, so OnClick ignores clicks made before the popup
	/// reference is stored.
	/// </summary>
	private bool m_Init = false;

	#endregion

	#region public - Field

	public MoveLabel m_ItemLabel;
	public UILabel m_ItemCount;
	public UITexture m_IconTexture;
	public UISprite m_Base;
	public GameObject m_CollectionItem;
	
	/// <summary>
	/// Loader ID of the current icon request; it becomes -1 once the texture has arrived or been
	/// released.
	/// </summary>
	private int m_LoadingIconID = 0;
	/// <summary>
	/// The icon currently requested or shown; null means the slot holds no icon.
	/// </summary>
	private ABInfo m_IconABInfo;	
	
	public UIWidget m_Coupon;
	public ItemSelectCoupon m_CouponScript;

	#endregion

	#region public - Function

	/// <summary>
	/// Used when the caller supplies the expiration. After Setting, the count label is replaced
	/// with the day-count text; for example, Day7 passes "7" into the days template. DAY.NONE keeps
	/// whatever Setting wrote.
	/// </summary>
	public void SetInfo(ItemInfo _info, int _slot, PopupItemSelect _script, DAY _day)
	{
		Setting(_info, _slot, _script);
		
		switch(_day)
		{
		case DAY.Day1:
			m_ItemCount.text = TextManager.Inst.GetText(TextEnum.ItemIcon_Expiration_Days, new string[] { "1"});
			break;
		case DAY.Day7:
			m_ItemCount.text = TextManager.Inst.GetText(TextEnum.ItemIcon_Expiration_Days, new string[] { "7"});
			break;
		case DAY.Day30:
			m_ItemCount.text = TextManager.Inst.GetText(TextEnum.ItemIcon_Expiration_Days, new string[] { "30"});
			break;
		case DAY.UNLIMITED:
			m_ItemCount.text = TextManager.Inst.GetText(TextEnum.ItemIcon_Expiration_Unlimited);
			break;
		}
	}

	public void SetInfo(BoxItemInfo _info, int _slot, PopupItemSelect _script)
	{
		Setting(_info, _slot, _script);
	}

	/// <summary>
	/// After Setting, if the item is in the inventory, its expiration text replaces the count
	/// label; otherwise the label keeps its previous text.
	/// </summary>
	public void SetInfo(ItemInfo _info, int _slot, PopupItemSelect _script)
	{
		Setting(_info, _slot, _script);

		ItemTableClass tempInfo = ItemManager.Inventory.GetInvenItem (_info.TableType, _info.ID);

		if (tempInfo != null)
		{
			m_ItemCount.text = TimeManager.Expiration_Str (tempInfo.Expiration);	
		}
	}
	
	/// <summary>
	/// ItemInfo path: the name and the collection mark come straight from the info. The cast from
	/// TableType to eItemType keeps the numeric value, so it relies on both enums being numbered
	/// the same way.
	/// </summary>
	private void Setting(ItemInfo _info, int _slot, PopupItemSelect _script)
	{
		m_Init = true;
		m_Slot = _slot;
		m_ItemSelectScript = _script;
		m_ItemLabel.text = _info.ItemName;

		m_CollectionItem.SetActive (CollectionManager.Inst.CheckCollectionItem (_info));

		m_ItemType = (eItemType)_info.TableType;

		// Coupons show the badge instead of an icon, so no icon is requested for them on this
		// path.
		if ((TABLE_TYPE.DISCOUNT_COUPON == _info.TableType) ||
		        (TABLE_TYPE.DISCOUNT_COUPON_ALL == _info.TableType)) {
			m_Coupon.alpha = 1;
			m_CouponScript.Set (ItemManager.Item.GetCouponInfo (_info.ID));
		} else 
		{
			// SetIcon runs before SetItemTypeSprite because DeleteIcon resets m_Base to the blank
			// slot sprite; in this order the type sprite is the one that remains.
			SetIcon (_info.IconABInfo);
			CustomFunction.SetItemTypeSprite (_info, m_Base);
		}
	}

	/// <summary>
	/// BoxItemInfo path: the label, background and count text are filled according to ItemType. An
	/// item type not listed in the switch leaves those widgets as they were.
	/// </summary>
	private void Setting(BoxItemInfo _info, int _slot, PopupItemSelect _script)
	{
		m_Init = true;
	
		// The icon is requested for every item type, coins and coupons included, before the switch
		// runs.
		SetIcon (ItemManager.Item.GetIconABInfo (_info.ItemType, _info.ID));
		m_Slot = _slot;
		m_ItemSelectScript = _script;

		switch (_info.ItemType) 
		{
		#region Parts Item
		
		case eItemType.Item_Parts:
		{
			PartsInfo tempInfo = ItemManager.Item.GetPartsItem (_info.ID);
			m_ItemLabel.text = tempInfo.ItemName;
			CustomFunction.SetItemTypeSprite (tempInfo, m_Base);
			// 컬렉션 아이템
			m_CollectionItem.SetActive (CollectionManager.Inst.CheckCollectionItem (tempInfo));
			// 유효기간
			SetExpiration (_info.Day);
			break;
		}
			
		#endregion
			
		#region Acce Item
			
		case eItemType.Item_Acce:
		{
			AccessoryInfo tempInfo = ItemManager.Item.GetAccItem (_info.ID);
			m_ItemLabel.text = tempInfo.ItemName;
			CustomFunction.SetItemTypeSprite (tempInfo, m_Base);
			// 컬렉션 아이템
			m_CollectionItem.SetActive (CollectionManager.Inst.CheckCollectionItem (tempInfo));
			// 유효기간
			SetExpiration (_info.Day);
			break;
		}
			
		#endregion
			
		#region Set Item
			
		case eItemType.Item_Set:
		{
			SetInfo tempInfo = ItemManager.Item.GetSetItem (_info.ID);
			m_ItemLabel.text = tempInfo.ItemName;
			CustomFunction.SetItemTypeSprite (tempInfo, m_Base);
			// 컬렉션 아이템
			m_CollectionItem.SetActive (CollectionManager.Inst.CheckCollectionItem (tempInfo));
			// 유효기간
			SetExpiration (_info.Day);
			break;
		}
			
		#endregion
			
		#region General Itme
			
		case eItemType.Item_Gene:
		{
			GeneralInfo tempInfo = ItemManager.Item.GetGeneralItem (_info.ID);
			m_ItemLabel.text = tempInfo.ItemName;
			CustomFunction.SetItemTypeSprite (tempInfo, m_Base);
			// 컬렉션 아이템
			m_CollectionItem.SetActive (CollectionManager.Inst.CheckCollectionItem (tempInfo));

			// Counts above one use the plural template and every other count, zero included, uses
			// the singular one; for example, 3 gives Item_Pieces formatted with "3".
			if (_info.ItemCount > 1) {
				m_ItemCount.text = string.Format (TextManager.Inst.GetText (TextEnum.Item_Pieces), _info.ItemCount.ToString ());
			} else {
				m_ItemCount.text = string.Format (TextManager.Inst.GetText (TextEnum.Item_Piece), _info.ItemCount.ToString ());
			}
			break;
		}
		
		#endregion
		
		#region Coins
		
		case eItemType.Item_Beat:
		{
			m_ItemLabel.text = TextManager.Inst.GetText(TextEnum.Beat);
			// Currency entries have no type background, and the amount they show comes from
			// ItemSeq rather than ItemCount.
			m_Base.spriteName = string.Empty;
			// 컬렉션 아이템
			m_CollectionItem.SetActive (false);
			
			m_ItemCount.text = _info.ItemSeq.ToString ();
			break;
		}
			
		case eItemType.Item_Cash:
		{
			m_ItemLabel.text = TextManager.Inst.GetText(TextEnum.Cash);
			m_Base.spriteName = string.Empty;
			// 컬렉션 아이템
			m_CollectionItem.SetActive (false);
			
			m_ItemCount.text = _info.ItemSeq.ToString ();
			break;
		}
			
		case eItemType.Item_Exp:
		{
			m_ItemLabel.text = TextManager.Inst.GetText(TextEnum.Exp);
			m_Base.spriteName = string.Empty;
			// 컬렉션 아이템
			m_CollectionItem.SetActive (false);
			
			m_ItemCount.text = _info.ItemSeq.ToString ();
			break;
		}
			
		case eItemType.Item_Love:
		{
			m_ItemLabel.text = TextManager.Inst.GetText(TextEnum.Couple);
			m_Base.spriteName = string.Empty;
			// 컬렉션 아이템
			m_CollectionItem.SetActive (false);
			
			m_ItemCount.text = _info.ItemSeq.ToString ();
			break;
		}
			
		case eItemType.Item_LuckyCoin:
		{
			m_ItemLabel.text = TextManager.Inst.GetText(TextEnum.LuckyCoin);
			m_Base.spriteName = string.Empty;
			// 컬렉션 아이템
			m_CollectionItem.SetActive (false);
			
			m_ItemCount.text = _info.ItemSeq.ToString ();
			break;
		}
			
		case eItemType.Item_Gold:
		{
			m_ItemLabel.text = TextManager.Inst.GetText(TextEnum.Gold);
			m_Base.spriteName = string.Empty;
			// 컬렉션 아이템
			m_CollectionItem.SetActive (false);
			
			m_ItemCount.text = _info.ItemSeq.ToString ();
			break;
		}
			
		#endregion
			
		#region Nav Item
			
		case eItemType.Item_Blueprint:
		{
			BlueprintInfo tempInfo = ItemManager.Item.GetBlueprintInfo (_info.ID);
			m_ItemLabel.text = tempInfo.ItemName;
			m_Base.spriteName = CustomFunction.GetSlotBgName(tempInfo);
			CustomFunction.SetDimension(tempInfo, m_IconTexture, 148, 88);
			// 컬렉션 아이템
			m_CollectionItem.SetActive (CollectionManager.Inst.CheckCollectionItem (tempInfo));

			if (_info.ItemCount > 1) {
				m_ItemCount.text = string.Format (TextManager.Inst.GetText (TextEnum.Item_Pieces), _info.ItemCount.ToString ());
			} else {
				m_ItemCount.text = string.Format (TextManager.Inst.GetText (TextEnum.Item_Piece), _info.ItemCount.ToString ());
			}
			break;
		}
			
		#endregion
			
		#region Material Item
			
		case eItemType.Item_Material:
		{
			MaterialInfo tempInfo = ItemManager.Item.GetMaterialInfo (_info.ID);
			m_ItemLabel.text = tempInfo.ItemName;
			CustomFunction.SetItemTypeSprite (tempInfo, m_Base);
			// 컬렉션 아이템
			m_CollectionItem.SetActive (CollectionManager.Inst.CheckCollectionItem (tempInfo));

			if (_info.ItemCount > 1) {
				m_ItemCount.text = string.Format (TextManager.Inst.GetText (TextEnum.Item_Pieces), _info.ItemCount.ToString ());
			} else {
				m_ItemCount.text = string.Format (TextManager.Inst.GetText (TextEnum.Item_Piece), _info.ItemCount.ToString ());
			}
			break;
		}
			
		#endregion
		
		#region Discount Coupon
		
		case eItemType.Item_Coupon:
		{
			CouponTableInfo tableInfo = ItemManager.Item.GetCouponInfo(_info.ID);
			m_ItemLabel.text = tableInfo.ItemName;
			if(_info.ItemCount > 1)
			{
				m_ItemCount.text = string.Format (TextManager.Inst.GetText (TextEnum.Item_Pieces), _info.ItemCount.ToString ());
			}
			else
			{
				m_ItemCount.text = string.Format (TextManager.Inst.GetText (TextEnum.Item_Piece), _info.ItemCount.ToString ());
			}
			// Alpha 1 reveals the coupon badge widget; nothing in this class hides it again, so a
			// slot that is filled again keeps showing it.
			m_Coupon.alpha = 1;
			m_CouponScript.Set(tableInfo);
			m_CouponScript.SetExpiration(_info.Day);
			// SetExpiration writes m_ItemCount for each DAY value it lists, NONE included, so in
			// those cases it replaces the piece count set just above.
			SetExpiration (_info.Day);
			m_CollectionItem.SetActive (false);
			break;
		}
			
		case eItemType.Item_Coupon_ALL:
		{
			CouponTableInfo tableInfo = ItemManager.Item.GetCouponInfo(_info.ID);
			m_ItemLabel.text = tableInfo.ItemName;
			if(_info.ItemCount > 1)
			{
				m_ItemCount.text = string.Format (TextManager.Inst.GetText (TextEnum.Item_Pieces), _info.ItemCount.ToString ());
			}
			else
			{
				m_ItemCount.text = string.Format (TextManager.Inst.GetText (TextEnum.Item_Piece), _info.ItemCount.ToString ());
			}
			m_Coupon.alpha = 1;
			m_CouponScript.Set(tableInfo);
			m_CouponScript.SetExpiration(_info.Day);
			SetExpiration (_info.Day);
			m_CollectionItem.SetActive (false);
			break;
		}
			
		#endregion
		}
	}

	#endregion	
	#region Call Function

	private void OnClick()
	{
		// NGUI sends OnClick to the clicked object; the check skips clicks on a slot whose Setting
		// has not run yet.
		if (m_Init) {
			m_ItemSelectScript.ClickItem (m_Slot);
		}
	}

    #region Icon
    
    /// <summary>
    /// Load callback: marks the request finished with -1, then sizes the texture to 148 by 148, or
    /// to 85 by 85 when m_ItemType is a blueprint.
    /// </summary>
    private void LoadIcon(Texture _tex, string _str)
	{
		m_LoadingIconID = -1;

		m_IconTexture.mainTexture = _tex;
		m_IconTexture.SetDimensions(148, 148);

		if(m_ItemType == eItemType.Item_Blueprint)
		{
			m_IconTexture.SetDimensions(85, 85);
		}
	}
	
    private void DeleteIcon()
	{
		// Resets the background before releasing the icon, which is why callers set the type
		// sprite after SetIcon.
		m_Base.spriteName = "item_slot_blank";

		if(m_IconABInfo != null)
		{
			// A pending request (ID not -1) is cancelled by its ID and path; a finished one is
			// unloaded through its ABInfo.
			if(m_LoadingIconID != -1)
			{ 
				AssetBundleLoader.Inst.SetUnload(m_LoadingIconID, m_IconABInfo.Path);
			}
			else
			{
				AssetBundleLoader.Inst.UnloadAsset(m_IconABInfo);
			}
			
			m_IconABInfo = null;
			m_LoadingIconID = -1;
		}
	}
	
    #endregion

    #region Private - Func

    /// <summary>
    /// Uses the fixed expiration texts; NONE clears the count label, and any value not listed
    /// leaves it unchanged.
    /// </summary>
    private void SetExpiration(DAY _expiration)
	{
		switch(_expiration)
		{
		case DAY.NONE:
			m_ItemCount.text = string.Empty;
			break;
		case DAY.Day1:
			m_ItemCount.text = TextManager.Inst.GetText(TextEnum.Expiration_1Day);
			break;
		case DAY.Day7:
			m_ItemCount.text = TextManager.Inst.GetText(TextEnum.Expiration_7Days);
			break;
		case DAY.Day30:
			m_ItemCount.text = TextManager.Inst.GetText(TextEnum.Expiration_30Days);
			break;
		case DAY.UNLIMITED:
			m_ItemCount.text = TextManager.Inst.GetText(TextEnum.Expiration_Indefinite);
			break;
		}
	}

	private void SetIcon(ABInfo _info)
	{
		// A new request starts only when no icon is held or the asset name differs, so setting the
		// same icon again keeps the current texture and any pending load.
		if(m_IconABInfo == null)
		{
			DeleteIcon();

			m_IconABInfo = _info;
			// The loader's current ID is stored with the request so that DeleteIcon can cancel it
			// by that ID while it is still pending.
			m_LoadingIconID = AssetBundleLoader.Inst.ID;

			AssetBundleLoader.Inst.LoadTexture(m_IconABInfo, m_IconABInfo.Path, m_LoadingIconID, LoadIcon);
		}
		else if(m_IconABInfo.AssetName != _info.AssetName)
		{
			DeleteIcon();

			m_IconABInfo = _info;
			m_LoadingIconID = AssetBundleLoader.Inst.ID;

			AssetBundleLoader.Inst.LoadTexture(m_IconABInfo, m_IconABInfo.Path, m_LoadingIconID, LoadIcon);
		}
	}

	#endregion

    #endregion
}
