/*
 * Drives the shop screen's bottom bar. It shows or hides the action buttons for the shop,
 * inventory and cart tabs, keeps two wallet panels in step with PlayerInfo balances, and draws a
 * balloon texture and a name badge with a rank icon when EventHub asks. Awake caches children by
 * fixed names, Start subscribes to EventHub and OnDestroy unsubscribes, so the cached fields exist
 * before any handler runs. m_State is set only by the tab handlers and decides what Purchase,
 * Default and UpdateCodi do. Cart purchases and collection saves pause on popups and finish in
 * callbacks, which share m_reserveSquence and CollectionItem with the code that started them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopTag : MonoBehaviour
{
	/// <summary>
	/// Buttons under the "Button" child. OnShopButton, OnInvenButton, OnCartButton and
	/// ChangeGenderButton toggle which of them are visible.
	/// </summary>
	GameObject m_Purchase;
	GameObject m_Confirm;
	GameObject m_CoodiSave;
	GameObject m_CollectionSave;

	/// <summary>
	/// Normal wallet shows cash and game money; the extended one also shows lucky coin and gold.
	/// ExtendOn and ExtendOff activate one panel and deactivate the other.
	/// </summary>
	GameObject m_NormalWallet;
	UILabel m_CashLabel;
	UILabel m_GameMoneyLabel;
	GameObject m_ExtendWallet;
	UILabel m_ExtendCashLabel;
	UILabel m_ExtendGameMoneyLabel;
	UILabel m_ExtendLuckyCoinLabel;
	UILabel m_ExtendGoldLabel;

	/// <summary>
	/// Current tab. It starts as SHOP, and only the three tab handlers assign it.
	/// </summary>
	NOWSHOPSTATE m_State = NOWSHOPSTATE.SHOP;

	ShopUI m_Shop;
	InventoryUI m_Inven;
	CartUI m_Cart;
	Preview m_Preview;
	MenuBar_Shop m_Menubar;

	UITexture m_BalloonTexture;
	BalloonInfo m_BalloonInfo;
	/// <summary>
	/// Loader ID of a balloon still loading; zero means nothing is pending. RemoveBalloon uses this
	/// to choose between cancelling a load and releasing a loaded asset.
	/// </summary>
	int m_LoadingBalloonID;
	/// <summary>
	/// True between the two setTouchUI calls in Co_SaveCollection; OnDestroy reads it.
	/// </summary>
	bool	m_isBlockTouch = false;

	/// <summary>
	/// Collection-eligible items from the previewed outfit. Co_SaveCollection builds it, and the
	/// item-select callbacks read it, then clear it and set it to null.
	/// </summary>
	List<ItemInfo> CollectionItem;

	UILabel NameLabel;
	TextureAsset m_RankIcon;
	/// <summary>
	/// Rank icon's local Y as placed in the scene, captured in Awake as the base for
	/// OnBrooch_Shop's repositioning.
	/// </summary>
	float m_rankIconZeroY;

	/// <summary>
	/// True only while PurchaseInCart is subscribed to OnYesOrNoSquence, so OnDestroy removes a
	/// handler only when one is pending.
	/// </summary>
	private bool m_reserveSquence;

	/// <summary>
	/// Children are found by fixed names. If a child is renamed, FindChild returns null and the
	/// next member access throws.
	/// </summary>
	void Awake ()
	{
		Transform buttonList = transform.FindChild("Button");

		m_Purchase = buttonList.FindChild("Purchase").gameObject;
		m_Confirm = buttonList.FindChild("Confirm").gameObject;
		m_CoodiSave = buttonList.FindChild("CoordiSave").gameObject;
		m_CollectionSave = buttonList.FindChild("CollectionSave").gameObject;

		m_BalloonTexture = transform.FindChild("BalloonTexture").GetComponent<UITexture>();

		Transform Wallet = transform.FindChild("Cash");
		m_CashLabel = Wallet.FindChild("CashLabel").GetComponent<UILabel>();
		m_GameMoneyLabel = Wallet.FindChild("GameMoneyLabel").GetComponent<UILabel>();
		m_NormalWallet = Wallet.gameObject;

		Wallet = transform.FindChild("ExtendCash");
		m_ExtendWallet = Wallet.gameObject;
		m_ExtendCashLabel = Wallet.FindChild("ExtendCashLabel").GetComponent<UILabel>();
		m_ExtendGameMoneyLabel = Wallet.FindChild("ExtendGameMoneyLabel").GetComponent<UILabel>();
		m_ExtendLuckyCoinLabel = Wallet.FindChild("ExtendLuckyCoinLabel").GetComponent<UILabel>();
		m_ExtendGoldLabel = Wallet.FindChild("ExtendGoldLabel").GetComponent<UILabel>();

		Transform nameList = transform.FindChild("Name");

		NameLabel = nameList.FindChild("NameLabel").GetComponent<UILabel>();
		m_RankIcon = nameList.FindChild("RankIcon").GetComponent<TextureAsset>();
		m_rankIconZeroY = m_RankIcon.transform.localPosition.y;

		// RemoveBrooch uses NameLabel and m_RankIcon, so it must run after they are looked up.
		RemoveBrooch();
		ExtendOff();
	}

	/// <summary>
	/// Balances are refreshed before subscribing, so the labels are correct before the first change
	/// event arrives.
	/// </summary>
	void Start()
	{
		UpdateCashInfo();

		m_Menubar = FindObjectOfType<MenuBar_Shop>();

		EventHub.Inst.OnShopButton += OnShopButton;
		EventHub.Inst.OnInvenButton += OnInvenButton;
		EventHub.Inst.OnCartButton += OnCartButton;

		EventHub.Inst.OnChangeCash += OnChangeCash;
		EventHub.Inst.OnChangeGameMoney += OnChangeGameMoney;
		EventHub.Inst.OnChangeGold += OnChangeGold;
		EventHub.Inst.OnChangeMileage += OnChangeLuckyCoin;

		EventHub.Inst.OnChangeGenderButton += ChangeGenderButton;

		EventHub.Inst.OnBalloon_Shop += OnBalloon_Shop;
		EventHub.Inst.OnBalloon_ShopClose += RemoveBalloon;

		EventHub.Inst.OnBrooch_Shop += OnBrooch_Shop;
		EventHub.Inst.OnBrooch_ShopClose += RemoveBrooch;
	}

	/// <summary>
	/// Runs after Awake, so the labels are already cached. It refreshes balances each time the
	/// object is re-enabled.
	/// </summary>
	void OnEnable()
	{
		UpdateCashInfo();
	}

	void OnDestroy()
	{
		EventHub.Inst.OnShopButton -= OnShopButton;
		EventHub.Inst.OnInvenButton -= OnInvenButton;
		EventHub.Inst.OnCartButton -= OnCartButton;

		EventHub.Inst.OnChangeCash -= OnChangeCash;
		EventHub.Inst.OnChangeGameMoney -= OnChangeGameMoney;
		EventHub.Inst.OnChangeGold -= OnChangeGold;
		EventHub.Inst.OnChangeMileage -= OnChangeLuckyCoin;

		EventHub.Inst.OnChangeGenderButton -= ChangeGenderButton;

		EventHub.Inst.OnBalloon_Shop -= OnBalloon_Shop;
		EventHub.Inst.OnBalloon_ShopClose -= RemoveBalloon;

		EventHub.Inst.OnBrooch_Shop -= OnBrooch_Shop;
		EventHub.Inst.OnBrooch_ShopClose -= RemoveBrooch;

		if (m_reserveSquence)
		{
			EventHub.Inst.OnYesOrNoSquence -= PurchaseInCart;
		}

		RemoveBalloon();

		if ( m_isBlockTouch )
			TouchCtrl.setTouchUI(false);
	}

	/// <summary>
	/// N0 adds group separators and no decimals; for example, 1234567 prints as "1,234,567" under a
	/// comma-grouping culture. Both panels are filled, so ExtendOn and ExtendOff need no refresh.
	/// </summary>
	void UpdateCashInfo()
	{
		m_CashLabel.text = string.Format("{0:N0}", PlayerInfo.Inst.Cash);
		m_GameMoneyLabel.text = string.Format("{0:N0}", PlayerInfo.Inst.GameMoney);

		m_ExtendCashLabel.text = string.Format("{0:N0}", PlayerInfo.Inst.Cash);
		m_ExtendGameMoneyLabel.text = string.Format("{0:N0}", PlayerInfo.Inst.GameMoney);
		m_ExtendLuckyCoinLabel.text = string.Format("{0:N0}", PlayerInfo.Inst.Mileage);
		m_ExtendGoldLabel.text = string.Format("{0:N0}", PlayerInfo.Inst.Gold);
	}

	/// <summary>
	/// Touch is turned off while the charge UI scene loads; iWaitForChargeCashUI polls each frame
	/// and turns it back on once the scene has loaded.
	/// </summary>
	public void OpenChargeCashUI()
	{
		TouchCtrl.setTouchUI(false);
		SceneManager.Inst.CreateUI_AddScene(UITYPE.CHARGE_CASH);

		StartCoroutine(iWaitForChargeCashUI());
	}


	System.Collections.IEnumerator iWaitForChargeCashUI()
	{
		while (UIManager.Inst.Loaded(UITYPE.CHARGE_CASH) == false)
			yield return null;

		TouchCtrl.setTouchUI(true);

		yield break;
	}

	/// <summary>
	/// The change handlers ignore their argument and reread PlayerInfo, so the labels always show
	/// the stored balance.
	/// </summary>
	void OnChangeCash(int _cash)
	{
		m_CashLabel.text = string.Format("{0:N0}", PlayerInfo.Inst.Cash);
		m_ExtendCashLabel.text = string.Format("{0:N0}", PlayerInfo.Inst.Cash);
	}

	void OnChangeGameMoney(int _gameMoney)
	{
		m_GameMoneyLabel.text = string.Format("{0:N0}", PlayerInfo.Inst.GameMoney);
		m_ExtendGameMoneyLabel.text = string.Format("{0:N0}", PlayerInfo.Inst.GameMoney);
	}

	void OnChangeLuckyCoin(uint _luckyCoin)
	{
		m_ExtendLuckyCoinLabel.text = string.Format("{0:N0}", PlayerInfo.Inst.Mileage);
	}

	void OnChangeGold(uint _gold)
	{
		m_ExtendGoldLabel.text = string.Format("{0:N0}",PlayerInfo.Inst.Gold);
	}

	/// <summary>
	/// The purchase button shows only when the selected gender is the player's own and the tab is
	/// not INVEN. For example, in CART with the other gender selected, it is hidden.
	/// </summary>
	void ChangeGenderButton(GENDER _gender)
	{
		if ( _gender == PlayerInfo.Inst.Gender && m_State != NOWSHOPSTATE.INVEN)
		{
			NGUITools.SetActive(m_Purchase, true);
		}
		else
		{
			NGUITools.SetActive(m_Purchase, false);
		}
	}

	/// <summary>
	/// Shop and cart both show m_Purchase but swap its sprites, so the one button acts as
	/// add-to-cart or checkout; Purchase tells them apart through m_State.
	/// </summary>
	void OnShopButton()
	{
		MenuBar_Shop.InitNowGenger();		// 성별버튼 초기화 - 상점버튼 선택시 사용되는 버튼이므로 모두 초기화

		NGUITools.SetActive(m_Purchase, true);
		NGUITools.SetActive(m_Confirm, false);
		NGUITools.SetActive(m_CoodiSave, false);
		NGUITools.SetActive(m_CollectionSave, false);

		m_Purchase.GetComponent<UIButton>().normalSprite = "shop_btn_addtocart";
		m_Purchase.GetComponent<UIButton>().pressedSprite = "shop_btn_addtocart_click";

		m_State = NOWSHOPSTATE.SHOP;
	}

	void OnInvenButton()
	{
		MenuBar_Shop.InitNowGenger();

		NGUITools.SetActive(m_Purchase, false);
		NGUITools.SetActive(m_Confirm, true);
		NGUITools.SetActive(m_CoodiSave, true);
		NGUITools.SetActive(m_CollectionSave, true);

		m_State = NOWSHOPSTATE.INVEN;
	}

	void OnCartButton()
	{
		MenuBar_Shop.InitNowGenger();

		NGUITools.SetActive(m_Purchase, true);
		NGUITools.SetActive(m_Confirm, false);
		NGUITools.SetActive(m_CoodiSave, false);
		NGUITools.SetActive(m_CollectionSave, false);

		m_Purchase.GetComponent<UIButton>().normalSprite = "shop_btn_checkout";
		m_Purchase.GetComponent<UIButton>().pressedSprite = "shop_btn_checkout_click";
		
		m_State = NOWSHOPSTATE.CART;
	}

	/// <summary>
	/// In INVEN it resets the preview and reloads inventory items. In every other tab it loads the
	/// player's current figure and slots into the preview.
	/// </summary>
	public void UpdateCodi()
	{
		if ( m_State == NOWSHOPSTATE.INVEN)
		{
			EventHub.PreviewDefult();

			if (m_Inven == null)
				m_Inven = FindObjectOfType<InventoryUI>();

			m_Inven.ReloadItem();
		}
		else
		{
			if (m_Preview == null)
				m_Preview = FindObjectOfType<Preview>();

			m_Preview.SetInvenChar(PlayerInfo.Inst.GetFigureChar());
			m_Preview.SetInvenSlot(PlayerInfo.Inst.GetFigureCharSlot());
		}
	}

	/// <summary>
	/// Saves the preview's current figure, passed through CustomFunction.CopyFigureChar, to the
	/// first CoordinationManager found.
	/// </summary>
	public void CoordiSave()
	{
		if (m_Preview == null)
			m_Preview = FindObjectOfType<Preview>();

		FigureChar fc = CustomFunction.CopyFigureChar(m_Preview.GetNowFigure());
		FindObjectOfType<CoordinationManager>().Save(fc);
	}

	/// <summary>
	/// Does nothing while a menu is open (UIManager state not NONE). In CART only the preview reset
	/// happens.
	/// </summary>
	public void Default()
	{
		if ( UIManager.Inst.m_State != MenuState.NONE)
			return;

		EventHub.PreviewDefult();

		if ( m_State == NOWSHOPSTATE.SHOP)
		{
			EventHub.ReloadItem_Shop();
		}
		else if (m_State == NOWSHOPSTATE.INVEN)
		{
			if (m_Inven == null)
				m_Inven = FindObjectOfType<InventoryUI>();

			m_Inven.ReloadItem();
		}
	}

	/// <summary>
	/// SHOP and FAM run the same code: success moves focus to the cart tab, and failure shows the
	/// no-item-selected message. Any other tab asks for confirmation, and PurchaseInCart finishes
	/// the purchase when the answer arrives.
	/// </summary>
	public void Purchase()
	{
		if (UIManager.Inst.m_State != MenuState.NONE)
			return;

		if ( m_State == NOWSHOPSTATE.SHOP)
		{
			// 샵 아이템 구매
			if (m_Shop == null)
				m_Shop = FindObjectOfType<ShopUI>();
			bool flag = m_Shop.Purchase();

			if (flag)
				m_Menubar.FocusCart();
			else
				UIManager.Inst.Popup_Message(TextEnum.Shop_NoneSelectedItem);
		}
		else if ( m_State == NOWSHOPSTATE.FAM)
		{
			// 패밀리 아이템 구매
			if (m_Shop == null)
				m_Shop = FindObjectOfType<ShopUI>();
			bool flag = m_Shop.Purchase();

			if (flag)
				m_Menubar.FocusCart();
			else
				UIManager.Inst.Popup_Message(TextEnum.Shop_NoneSelectedItem);
		}
		else
		{
			// 카트 아이템 구매
			m_reserveSquence = true;
			EventHub.Inst.OnYesOrNoSquence += PurchaseInCart;
			UIManager.Inst.Popup_YesOrNo(TextEnum.Shop_Msg_BuyInCart);
		}
	}

	/// <summary>
	/// Unsubscribes before checking the answer, so a "no" also ends the wait and a later yes/no
	/// popup won't trigger a cart purchase.
	/// </summary>
	void PurchaseInCart(bool isYes)
	{
		m_reserveSquence = false;
		EventHub.Inst.OnYesOrNoSquence -= PurchaseInCart;

		if (isYes == false)
			return;

		if (m_Cart == null)
			m_Cart = FindObjectOfType<CartUI>();

		m_Cart.Purchase();
	}

	public void Confirm()
	{

		if (UIManager.Inst.m_State != MenuState.NONE)
			return;

		if (m_Inven == null)
			m_Inven = FindObjectOfType<InventoryUI>();

		m_Inven.Confirm();
	}

	public void SaveCollection()
	{
		StartCoroutine(Co_SaveCollection());
	}

	/// <summary>
	/// Checks face, tunic, shoes, pants, hair, set and each accessory of the previewed figure. No
	/// hits shows a message; one hit registers it directly; more opens a selection popup. Touch is
	/// restored once the popup is wired up, not after the player picks, and CollectionItem stays
	/// alive for the callbacks.
	/// </summary>
	IEnumerator Co_SaveCollection()
	{
		TouchCtrl.setTouchUI(false);
		m_isBlockTouch = true;

		if (m_Preview == null)
			m_Preview = FindObjectOfType<Preview>();

		CollectionItem = new List<ItemInfo>();

		FigureChar fc = m_Preview.GetNowFigure();

		if (CollectionManager.Inst.CheckCollectionItem(TABLE_TYPE.PARTS, fc.m_Face))
			CollectionItem.Add( ItemManager.Item.GetItemInfo(TABLE_TYPE.PARTS, fc.m_Face));

		if (CollectionManager.Inst.CheckCollectionItem(TABLE_TYPE.PARTS, fc.m_Tunic))
			CollectionItem.Add(ItemManager.Item.GetItemInfo(TABLE_TYPE.PARTS, fc.m_Tunic));

		if (CollectionManager.Inst.CheckCollectionItem(TABLE_TYPE.PARTS, fc.m_Shoes))
			CollectionItem.Add(ItemManager.Item.GetItemInfo(TABLE_TYPE.PARTS, fc.m_Shoes));

		if (CollectionManager.Inst.CheckCollectionItem(TABLE_TYPE.PARTS, fc.m_Pants))
			CollectionItem.Add(ItemManager.Item.GetItemInfo(TABLE_TYPE.PARTS, fc.m_Pants));

		if (CollectionManager.Inst.CheckCollectionItem(TABLE_TYPE.PARTS, fc.m_Hair))
			CollectionItem.Add(ItemManager.Item.GetItemInfo(TABLE_TYPE.PARTS, fc.m_Hair));

		if (CollectionManager.Inst.CheckCollectionItem(TABLE_TYPE.SET, fc.m_Set))
			CollectionItem.Add(ItemManager.Item.GetItemInfo(TABLE_TYPE.SET, fc.m_Set));

		AccessoryInfo[] info = fc.GetAcc();

		for (int i = 0; i < info.Length; ++i)
		{
			if (CollectionManager.Inst.CheckCollectionItem(TABLE_TYPE.ACCESSORY, info[i].ID))
				CollectionItem.Add(ItemManager.Item.GetItemInfo(TABLE_TYPE.ACCESSORY, info[i].ID));
		}


		if (CollectionItem.Count == 0 )
		{
			UIManager.Inst.Popup_Message(TextEnum.Collection_NoneItem);
		}
		else if (CollectionItem.Count == 1)
		{
			CollectionManager.Inst.RegisterItem(CollectionItem[0], true, fc);
		}
		else
		{
			// 멀티 등록
			UIManager.Inst.PopupUI(UITYPE.POPUP_ITEMSELECT);

			// Waits frame by frame until the popup is loaded, because UIObj and GetComponent need
			// the instance.
			while (UIManager.Inst.Loaded(UITYPE.POPUP_ITEMSELECT) == false)
				yield return Yielders.EndOfFrame;

			PopupItemSelect pis = UIManager.Inst.UIObj(UITYPE.POPUP_ITEMSELECT).GetComponent<PopupItemSelect>();
			pis.SetTouchType(ItemSelectTouchType.Touch);
			pis.Init(CollectionItem, TextManager.Inst.GetText(TextEnum.Collection_SelectPopupLabel), ItemSelectPopupType.Normal);
			pis.OnCallClose += ItemSelectClose;
			pis.OnCallClickItem += ItemSelectClick;	
		}

		TouchCtrl.setTouchUI(true);
		m_isBlockTouch = false;
	}

	/// <summary>
	/// Closing without a choice drops the list, so the next save builds a fresh one.
	/// </summary>
	void ItemSelectClose()
	{
		UIManager.Inst.PopupClose(UITYPE.POPUP_ITEMSELECT);
		CollectionItem.Clear();
		CollectionItem = null;
	}

	/// <summary>
	/// _slot indexes CollectionItem in the order it was built. Registration uses the figure in the
	/// preview at click time.
	/// </summary>
	void ItemSelectClick(int _slot)
	{
		UIManager.Inst.PopupClose(UITYPE.POPUP_ITEMSELECT);

		if ( CollectionItem.Count < _slot)
		{
			DEBUG.Log("선택한 슬롯이 컬렉션 아이템 목록을 초과하였습니다.");
			UIManager.Inst.Popup_Message(TextEnum.Collection_RegisterFailure );
		}
		else
		{
			CollectionManager.Inst.RegisterItem(CollectionItem[_slot], true, m_Preview.GetNowFigure());
		}

		CollectionItem.Clear();
		CollectionItem = null;
	}

 

	public void Cash()
	{
		if (UIManager.Inst.m_State != MenuState.NONE)
			return;
	}

	/// <summary>
	/// Releases any previous balloon first. The loader's current ID is kept as this request's ID
	/// until LoadedBalloon resets it to zero.
	/// </summary>
	void OnBalloon_Shop(int _id)
	{
		RemoveBalloon();

		m_BalloonInfo = TableManager.Inst.GetBalloonInfo(_id);

		m_LoadingBalloonID = AssetBundleLoader.Inst.ID;
		AssetBundleLoader.Inst.LoadBalloon(m_BalloonInfo.Size10ABInfo, m_LoadingBalloonID, 0, LoadedBalloon);
	}

	void LoadedBalloon(int _id, int _index, Texture _tex)
	{
		m_BalloonTexture.width = _tex.width;
		m_BalloonTexture.height = _tex.height;
		// Center Y is 280 minus half the texture height, using integer division: a 200-pixel-tall
		// texture gives 180, and a 201-pixel one also gives 180.
		m_BalloonTexture.transform.localPosition = new Vector3(m_BalloonTexture.transform.localPosition.x, 280 - _tex.height / 2, 0);

		m_BalloonTexture.mainTexture = _tex;
		m_LoadingBalloonID = 0;
	}

	/// <summary>
	/// Only one branch runs per call: a pending load is cancelled by ID; otherwise a loaded balloon
	/// has its texture cleared and its bundle unloaded.
	/// </summary>
	void RemoveBalloon()
	{
		if( m_LoadingBalloonID != 0 ) {
			AssetBundleLoader.Inst.SetUnload(m_LoadingBalloonID);
			m_LoadingBalloonID = 0;
		}
		else if (m_BalloonInfo != null)
		{
			m_BalloonTexture.mainTexture = null;
			AssetBundleLoader.Inst.UnloadAsset(m_BalloonInfo.Size10ABInfo);
			m_BalloonInfo = null;
		}
	}

	/// <summary>
	/// Members of a fam get a second line with the fam name. The icon goes left of the label by
	/// half of both widths plus 20. Y adds one line's height per extra line to the base, halves the
	/// sum, then adds 10. For example, with base 10, label height 60 and two lines: 10 + 30 = 40,
	/// halved to 20, giving 30. With one line it is 5 + 10 = 15.
	/// </summary>
	void OnBrooch_Shop(int _id)
	{
		if (PlayerInfo.Inst.IsFam)
		{
			NameLabel.text = string.Format("Lv. {0}  {1}\n［{2}］", PlayerInfo.Inst.Level, PlayerInfo.Inst.NickName, PlayerInfo.Inst.FamName);
		}
		else
		{
			NameLabel.text = string.Format("Lv. {0}  {1}", PlayerInfo.Inst.Level, PlayerInfo.Inst.NickName);
		}
		m_RankIcon.SetTexture_Icon(TableManager.Inst.GetBroochABInfo(_id));

		float x = -(m_RankIcon.width / 2f + NameLabel.width / 2f);
		float y = m_rankIconZeroY;
		// Line count is the printed height divided by the font size, truncated toward zero.
		int height = (int)(NameLabel.printedSize.y / NameLabel.fontSize);
		
		if (height > 1)
		{
			// Integer division of the label height; for example, 61 / 2 gives 30.
			y += (NameLabel.height / height) * (height - 1);
		}

		y /= 2;

		m_RankIcon.transform.localPosition = new Vector3(x - 20, y + 10, 0f);
	}

	/// <summary>
	/// Also called from Awake, so the badge starts empty.
	/// </summary>
	void RemoveBrooch()
	{
		NameLabel.text = string.Empty;
		m_RankIcon.Remove();
		
	}

	public void ExtendOn()
	{
		m_NormalWallet.SetActive( false);
		m_ExtendWallet.SetActive(true);
	}

	public void ExtendOff()
	{
		m_NormalWallet.SetActive(true);
		m_ExtendWallet.SetActive(false);
	}
}
