/*
 * Opens a package box and reveals its contents. Popup loads the item list, and Open asks the item
 * manager to use the box. The OnPackageBoxSuccess event then either builds one icon per item and
 * plays BoxAnimation, or clears the open flag. After the reveal, SetInit destroys the icons,
 * clears the open flag and calls Close, which releases icon loads and hides the panel. Three
 * dictionaries share one key per icon for its texture, asset info and pending load.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PackageBoxUI : BoxUI_Base
{
	public GameObject IconBase;
	public GameObject IconCoupon;

	/// <summary>
	/// Depth offset for the next icon; it is reset to 100 per result and raised by 100 per icon, so
	/// icon one gets +100, icon two +200, and later icons draw above earlier ones.
	/// </summary>
	private int RenderValue = 100;

	private int m_IconID = 0;
	/// <summary>
	/// Each read returns the current value and then increments it, giving keys 0, 1, 2 and so on;
	/// it is not reset when the dictionaries are cleared, so keys stay unique.
	/// </summary>
	private int ID { get { return m_IconID++; } }

	private Dictionary<int, ABInfo>			m_IconABInfo = new Dictionary<int, ABInfo>();
	private Dictionary<int, int>			m_LoadingIconID = new Dictionary<int, int>();
	private Dictionary<int, UITexture>		m_IconTexture = new Dictionary<int, UITexture>();

	private List<UITexture>		m_IconList = new List<UITexture>();

	void Start()
	{
		m_PopupType = ItemSelectPopupType.PackageBox;

		EventHub.Inst.OnPackageBoxSuccess += PackageBoxSuccess;
		ClosePopup();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		EventHub.Inst.OnPackageBoxSuccess -= PackageBoxSuccess;
	}

	void PackageBoxSuccess(bool _isSuccess)
	{
		RenderValue = 100;

		if(_isSuccess == true)
		{
			for (int i = 0; i < m_List.Count; i++)
			{
				AddIcon(m_List[i]);
			}
			m_boxAnimationCoroutine = StartCoroutine(BoxAnimation());
		}
		else
		{
			// Clearing the flag lets Open send the request again and lets Close proceed.
			m_isOpen = false;
		}
	}

	void AddIcon(BoxItemInfo _boxInfo)
	{
		GameObject _icon = Instantiate(IconBase);
		UITexture _tex = _icon.GetComponent<UITexture>();

		_tex.depth += RenderValue;

		int _id = ID;
		ABInfo _ABInfo = ItemManager.Item.GetIconABInfo(_boxInfo.ItemType, _boxInfo.ID);
		int _loadingIconID = AssetBundleLoader.Inst.ID;

		m_IconTexture.Add(_id, _tex);
		m_IconABInfo.Add(_id, _ABInfo);
		m_LoadingIconID.Add(_id, _loadingIconID);

		// The icon key is passed as the load's string so LoadIcon can parse it back and find this
		// icon's entries.
		AssetBundleLoader.Inst.LoadTexture(_ABInfo, _id.ToString(), _loadingIconID, LoadIcon);
			
		_tex.transform.parent = this.transform;
		_tex.transform.localScale = Vector3.one;

		m_IconList.Add(_tex);

		if (_boxInfo.ItemType == eItemType.Item_Coupon || _boxInfo.ItemType == eItemType.Item_Coupon_ALL)
		{
			GameObject slot = Instantiate(IconCoupon);
			slot.GetComponent<UIWidget>().alpha = 1f;
			Transform tr = slot.transform;
			tr.parent = _icon.transform;

			tr.localPosition = new Vector3(0, -15, 0);
			tr.localScale = Vector3.one;

            foreach (UIWidget wd in slot.GetComponentsInChildren<UIWidget>())
				wd.depth += RenderValue;

            BoxSlot_Coupon boxSlot = slot.GetComponent<BoxSlot_Coupon>();
            CouponTableInfo _info = ItemManager.Item.GetCouponInfo(_boxInfo.ID);
            boxSlot.SetExpiration(_boxInfo.Day);
            boxSlot.Set(_info);
		}

		RenderValue += 100;
	}

	void DeleteIcon()
	{
		if (m_IconABInfo.Count != 0)
		{
			var _iter = m_LoadingIconID.Keys.GetEnumerator();
			while(_iter.MoveNext())
			{
				// -1 marks a finished load, which is unloaded as an asset; any other value is a
				// pending load released by its loader ID.
				if (m_LoadingIconID[_iter.Current] != -1)
				{
					AssetBundleLoader.Inst.SetUnload(m_LoadingIconID[_iter.Current], m_IconABInfo[_iter.Current].Path);
				}
				else
				{
					AssetBundleLoader.Inst.UnloadAsset(m_IconABInfo[_iter.Current]);
				}
			}
			m_IconTexture.Clear();
			m_IconABInfo.Clear();
			m_LoadingIconID.Clear();
		}
	}

	void LoadIcon(Texture _tex, string _str)
	{
		int _id = int.Parse(_str);

		m_LoadingIconID[_id] = -1;
		m_IconTexture[_id].mainTexture = _tex;
	}


	protected override void SetBox(int _boxID)
	{
		m_List = ItemManager.Item.GetPackageBox(_boxID);

		NGUITools.SetActive(BoxView, true);
	}

    protected override void EndAni()
    {
		// Integer arithmetic centres the row; for 3 icons, x starts at -60 / 2 = -30 and steps by
		// 20 to -10 and 10.
		int x = -20 * m_IconList.Count / 2;

		NGUITools.SetActive(CongratSprite.gameObject, true);
        m_Scale.enabled = false;
        CongratSprite.transform.localScale = Vector3.one;

		for (int i = 0; i < m_IconList.Count; i++)
		{
			Transform tr = m_IconList[i].transform;

			tr.localPosition = new Vector3(x, -30, 0);
			
			NGUITools.SetActive(m_IconList[i].gameObject, true);
			m_IconList[i].alpha = 1f;
			tr.localPosition = new Vector3(x, -20, 0);

			x += 20;
		}

		BoxView.SetActive(false);
    }

	override protected IEnumerator BoxAnimation()
	{
		NGUITools.SetActive(BoxView, true);
        m_PlayingAnimation = true;

		int i = 0;

		// The box fades out in ten 0.1 alpha steps every 0.05 seconds, then is hidden with alpha
		// restored to 1 for its next showing.
		UIWidget wd = BoxView.GetComponent<UIWidget>();

		//박스 문 아이콘
		for(i = 0; i < 10; i++)
		{
			wd.alpha -= 0.1f;
			yield return new WaitForSeconds(0.05f);
		}
		BoxView.SetActive(false);
		wd.alpha = 1f;

		SoundManager.Inst.PlaySE(eSoundEffect.SE_Box_Open_02);
		
		NGUITools.SetActive(CongratSprite.gameObject, true);
        m_Scale.enabled = true;
        yield return new WaitForSeconds(m_Scale.duration);

		// Each icon starts at y -30 and rises 2 units every 0.1 seconds while alpha climbs from 0
		// to 1, ending at y -20 where EndAni places it, then pauses 0.5 seconds.
		int x = -20 * m_IconList.Count / 2;

		for(i=0; i<m_IconList.Count; i++)
		{
			Transform tr = m_IconList[i].transform;
			tr.localPosition = new Vector3(x, -30, 0);

			NGUITools.SetActive(m_IconList[i].gameObject, true);
			m_IconList[i].alpha = 0f;
			yield return new WaitForSeconds(0.1f);
			m_IconList[i].alpha = 0.1f;
			tr.localPosition = new Vector3(x, -28, 0);
			yield return new WaitForSeconds(0.1f);
			m_IconList[i].alpha = 0.3f;
			tr.localPosition = new Vector3(x, -26, 0);
			yield return new WaitForSeconds(0.1f);
			m_IconList[i].alpha = 0.5f;
			tr.localPosition = new Vector3(x, -24, 0);
			yield return new WaitForSeconds(0.1f);
			m_IconList[i].alpha = 0.8f;
			tr.localPosition = new Vector3(x, -22, 0);
			yield return new WaitForSeconds(0.1f);
			m_IconList[i].alpha = 1f;
			tr.localPosition = new Vector3(x, -20, 0);

			x += 20;
			
			yield return new WaitForSeconds(0.5f);
		}

		m_PlayingAnimation = false;
		SoundManager.Inst.FadeInBGM();

		yield return new WaitForSeconds(3f);

		SetInit();
	}

	override public void SetInit()
	{
		BoxView.SetActive(true);
		BoxAni.spriteName = "rndbox_open_package_ani01";
		NGUITools.SetActive(CongratSprite.gameObject, false);
		m_Scale.ResetToBeginning();

		for (int i = 0; i < m_IconList.Count; i++)
			Destroy(m_IconList[i].gameObject);
		m_IconList.Clear();

		UIWidget wd = BoxView.GetComponent<UIWidget>();
		wd.alpha = 1f;
		// The flag is cleared before Close because Close does nothing while a box is open.
		m_isOpen = false;

		Close();
	}

	public override void Open()
	{
		if(m_isOpen == true)
			return;

		base.Open();

		ItemManager.Func.UseItem(m_ID, ItemUseType.PackageBox);
	}

	public override void Close()
	{
		if(m_isOpen == true)
			return;

		base.Close();

		DeleteIcon();
        ClosePopup();
	}

}
