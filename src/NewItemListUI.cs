/*
 * Shows a rotating banner of up to 20 new items, picked in random order from the new-item table
 * that matches the player's gender. Awake builds the item list and starts a coroutine that loads
 * each icon texture one at a time. LoadIcon stores each result at m_currentIndex, so the loads
 * must stay sequential. Once every icon is loaded, ChangeItemImage advances the banner every three
 * seconds and UpdateItemInfo redraws the image, type sprite and price. A click opens the fam shop
 * or the regular shop, depending on the item last shown, and destroying the object releases the
 * icon bundles.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class NewItemListUI : MonoBehaviour {

	public UISprite		ItemType;
	public UITexture	ItemImage;
	public UISprite		ItemPriceType;
	public UILabel		ItemPriceLabel;

	private int					m_itemCount;
	private	int					m_currentIndex;
	private ItemInfo[]			m_infoList;

	private bool				m_isFamItem;

	/// <summary>
	/// Load state for each slot: int.MinValue means no load was started, -1 means the texture
	/// arrived, and any other value is the loader ID still pending.
	/// </summary>
	protected int[]				m_LoadingIconIDList;
	protected ABInfo[]			m_IconABInfoList;
	protected Texture[]			m_IconTextureList;

	protected bool				m_AllIconLoaded;
	
	void Awake()
	{
		ItemTableClass[] table;

		if(PlayerInfo.Inst.Gender == GENDER.FEMALE)
			table = ItemManager.Item.FemaleNewItem.ToArray();
		else
			table = ItemManager.Item.MaleNewItem.ToArray();

		m_itemCount = table.Length;

		if(m_itemCount > 20)
			m_itemCount = 20;

		m_infoList = new ItemInfo[m_itemCount];

		m_LoadingIconIDList = new int[m_itemCount];
		m_IconABInfoList = new ABInfo[m_itemCount];
		m_IconTextureList = new Texture[m_itemCount];

		List<int> randomID = new List<int>();

		// Builds a random permutation by redrawing until an unused index comes up. Indices run
		// over 0..m_itemCount-1, so with a longer table only its first 20 entries can appear. With
		// zero items the loop body never runs.
		for(int i = 0; i < m_itemCount; i++)
		{
			int index = Random.Range(0, m_itemCount);
			while(randomID.Contains(index))
			{
				index = Random.Range(0, m_itemCount);
			}
			randomID.Add(index);
			
			m_LoadingIconIDList[i] = int.MinValue;

			m_infoList[i] = ItemManager.Item.GetItemInfo(table[index].TableType, table[index].ID);
		}

		StartCoroutine(iDownLoadIconList());
	}

	IEnumerator iDownLoadIconList()
	{
		m_currentIndex = 0;
		for(int i = 0; i < m_itemCount; i++)
		{
			ItemInfo info = m_infoList[i];
			int loadingID = AssetBundleLoader.Inst.ID;
			
			m_LoadingIconIDList[i] = loadingID;
			m_IconABInfoList[i] = info.IconABInfo;

			AssetBundleLoader.Inst.LoadTexture(m_IconABInfoList[i], info.Path, m_LoadingIconIDList[i],LoadIcon);

			// Waits until LoadIcon overwrites this slot's ID with -1; m_currentIndex still equals
			// i here, which is how the callback finds the right slot.
			while(m_LoadingIconIDList[i] == loadingID)
			{
				yield return null;
			}

			++m_currentIndex;
		}

		m_currentIndex = 0;

		UpdateItemInfo();


		m_AllIconLoaded = true;

		InvokeRepeating("ChangeItemImage",3.0f,3.0f);
	}

	public bool AllIconLoaded()
	{
		return m_AllIconLoaded;
	}

	void OnDisable() {
		CancelInvoke();
	}

	void OnDestroy()
	{
		DeleteIcon();
	}

	void OnClick()
	{
		MenuBar_Lobby menu = GameObject.FindObjectOfType<MenuBar_Lobby>();

		if(m_isFamItem == true)
		{
			menu.ToFamShop();
		}
		else
		{
			menu.ShopButton();
		}
	}

	void UpdateItemInfo()
	{
		if(m_itemCount == 0)
			return;

		ItemInfo info =m_infoList[m_currentIndex];

		ItemImage.mainTexture = m_IconTextureList[m_currentIndex];


		CustomFunction.SetItemTypeSprite(info,ItemType);

		
		switch(info.PriceType)
		{
		case PRICE_TYPE.CASH:
			ItemPriceType.spriteName = "lobby_slot_sale_cash";
			break;
		case PRICE_TYPE.GAMEMONEY:
			ItemPriceType.spriteName = "lobby_slot_sale_beat";
			break;
		default:
			DEBUG.Log ("Price type is wrong!");
			break;
		}

		//FAM 아이템의 경우
		if(info.FameInfoID != -1)
		{
			// m_isFamItem follows the item currently displayed, and OnClick reads it to choose
			// which shop to open.
			m_isFamItem = true;
			
			FamItemInfo famInfo =ItemManager.Item.GetFamInfo(info.FameInfoID);
			
			switch (info.BuyDate)
			{
			case BUY_DATE.A:
				ItemPriceLabel.text = famInfo.PriceDay.ToString();
				break;
			case BUY_DATE.B:
				ItemPriceLabel.text = famInfo.PriceWeek.ToString();
				break;
			case BUY_DATE.C:
				ItemPriceLabel.text = famInfo.PriceMonth.ToString();
				break;
			case BUY_DATE.D:
				ItemPriceLabel.text = famInfo.PriceDay.ToString();
				break;
			default:
				ItemPriceLabel.text = famInfo.PriceDay.ToString();
				break;
			}
			
		}
		//Fam 아이템이 아닌경우
		else
		{
			m_isFamItem = false;

			switch (info.BuyDate)
			{
			case BUY_DATE.A:
				ItemPriceLabel.text = info.PriceDay.ToString();
				break;
			case BUY_DATE.B:
				ItemPriceLabel.text = info.PriceWeek.ToString();
				break;
			case BUY_DATE.C:
				ItemPriceLabel.text = info.PriceMonth.ToString();
				break;
			case BUY_DATE.D:
				ItemPriceLabel.text = info.PriceDay.ToString();
				break;
			default:
				ItemPriceLabel.text = info.PriceDay.ToString();
				break;
			}
		}
	}
	
	void DeleteIcon()
	{
		for(int i = 0; i < m_itemCount; ++i)
		{
			// Slots still pending are released through the loader by their ID, finished slots
			// unload their bundle directly, and slots never started are skipped.
			if(m_LoadingIconIDList[i] != int.MinValue)
			{
				if(m_LoadingIconIDList[i] != -1)
					AssetBundleLoader.Inst.SetUnload(m_LoadingIconIDList[i],m_IconABInfoList[i].Path);
				else
					AssetBundleLoader.Inst.UnloadAsset(m_IconABInfoList[i]);
				
				m_IconABInfoList[i] = null;
			}
		}
	}
	
	void LoadIcon(Texture _tex, string _str)
	{
		m_LoadingIconIDList[m_currentIndex] = -1;		
		m_IconTextureList[m_currentIndex] = _tex;
	}


	public void ChangeItemImage()
	{
		// Wraps around, so with 3 items the index runs 0, 1, 2, 0.
		if(m_currentIndex == m_itemCount-1)
		{
			m_currentIndex = 0;
		}
		else
		{
			++m_currentIndex;
		}

		UpdateItemInfo();
	}

}
