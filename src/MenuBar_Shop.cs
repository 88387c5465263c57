/*
 * Drives the shop scene's navigation bar. The active section (shop, closet, cart, FAM shop, magic
 * closet, brooch lab) is held in the static m_NowState, and the gender being browsed is held in
 * the static m_NowGender; other code reads both through the static getters. Public button methods
 * close any buying option, magic closet, brooch lab and slide menu, then raise EventHub events.
 * The handlers subscribed in OnEnable show or hide navigation buttons and swap sprites and the
 * state label. ButtonState separately highlights one of the fashion, cart or FAM sub-buttons. When
 * the shop is entered from the waiting room, the bar also answers incoming trade offers.
 */
using UnityEngine;

public class MenuBar_Shop : MenuBar_Base
{
	public enum NOWBUTTONSTATE 
	{
		NONE,
        FASHION,
        CART,
        FAM,
	}

	/// <summary>
	/// Starts at NONE, so the first assignment has nothing to un-highlight.
	/// </summary>
	NOWBUTTONSTATE m_isButton = NOWBUTTONSTATE.NONE;
	/// <summary>
	/// Write-only. Assigning the current value does nothing; otherwise the previous sub-button gets
	/// its plain sprite back and the new one gets its active sprite. For example, going from CART
	/// to NONE resets the cart sprite and highlights nothing.
	/// </summary>
	private NOWBUTTONSTATE ButtonState
	{
		set
		{
			if(value != m_isButton)
			{
				//이전 스테이트 Sprite 변경
				switch(m_isButton)
				{
                case NOWBUTTONSTATE.FASHION:
					m_FashionBSprite.normalSprite = "navi_shop_btn_fashion";
					break;
                case NOWBUTTONSTATE.CART:
					m_CartBSprite.normalSprite = "navi_shop_btn_cart";
					break;                
                case NOWBUTTONSTATE.FAM:
					m_FamBSprite.normalSprite = "navi_shop_btn_fam";				
					break;				
				}	
				
				//현재 스테이트 Sprite 변경
				switch(value)
				{
                case NOWBUTTONSTATE.FASHION:
					m_FashionBSprite.normalSprite = "navi_shop_btn_fashion_active";
					break;
                case NOWBUTTONSTATE.CART:
					m_CartBSprite.normalSprite = "navi_shop_btn_cart_active";
					break;                
                case NOWBUTTONSTATE.FAM:
					m_FamBSprite.normalSprite = "navi_shop_btn_fam_active";		
					break;
				}			
				
				m_isButton = value;
			}
		}
	}

    public GameObject m_ShopButton;
    public GameObject m_InvenButton;    
    public GameObject m_FashionButton;
    public GameObject m_CartButton;
	public GameObject m_GenderButton;
    public GameObject m_FamButton;
    public GameObject m_MagicClosetButton;
    public GameObject m_MagicClosetLabel;
    public GameObject m_Inventory_MagicClosetButton;
    public GameObject m_BroochLabOpenButton;
    public GameObject m_BroochLabCloseButton;

    public UIButton m_ShopBSprite;
    public UIButton m_InvenBSprite;	
    public UIButton m_FashionBSprite;
    public UIButton m_CartBSprite;
	public UIButton m_GenderBSprite;			
    public UIButton m_FamBSprite;
    public UISprite m_MagicClosetSprite;

    public UILabel	m_CartLabel;
    public UILabel	m_StateLabel;

    /// <summary>
    /// Static, so the section outlives this bar and can be read through GetShopState. SHOP, INVEN
    /// and CART are written only by the EventHub handlers below; FAM, MAGICCLOSET and BROOCH_LAB
    /// are written by FamShop, MagicCloset and OpenBroochLab.
    /// </summary>
    static NOWSHOPSTATE m_NowState = NOWSHOPSTATE.SHOP;
	/// <summary>
	/// Differs from the player's own gender only after ChangeGender flips it. Awake, OnDestroy,
	/// InitNowGenger and the section switches set it back.
	/// </summary>
	static GENDER		m_NowGender;

    /// <summary>
    /// Set through SetBuyingOption and may stay null.
    /// </summary>
    private BuyingOption m_buyingOption;

    private NetComponent_ItemDeal m_itemDeal;

    protected override void Awake()
    {
        base.Awake();

		m_NowGender = PlayerInfo.Inst.Gender;

        // The trade receiver exists only when the shop was opened from the waiting room.
        // OnDestroy's null check on m_itemDeal undoes exactly this.
        if( SceneManager.PreScene == SCENE.WAITINGROOM )
        {
            m_itemDeal = new NetComponent_ItemDeal();
            m_itemDeal.SetGlobalReciver(true);

            EventHub.Inst.OnItemDeal += ItemDeal;
        }
    }

    // Use this for initialization
    protected override void Start()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key. Sections without a case, such as the
        // magic closet, leave every sub-button plain.
        switch( (NOWSHOPSTATE)PlayerPrefs.GetInt("ShopState"))
        {
            case NOWSHOPSTATE.SHOP:
            case NOWSHOPSTATE.INVEN:
                ButtonState = NOWBUTTONSTATE.FASHION;
                break;

            case NOWSHOPSTATE.CART:
                ButtonState = NOWBUTTONSTATE.CART;
                break;

            case NOWSHOPSTATE.FAM:
                ButtonState = NOWBUTTONSTATE.FAM;
                break;
        }

        base.Start();

        CartCount(ItemManager.Cart.ItemCount);
    }

	/// <summary>
	/// Handlers stay attached only while the bar is enabled, paired with OnDisable. It also redraws
	/// the gender button for the browsed gender.
	/// </summary>
	void OnEnable()
	{
        EventHub.Inst.OnShopButton          += OnShopButton;
        EventHub.Inst.OnInvenButton         += OnInvenButton;
        EventHub.Inst.OnCartButton			+= OnCartButton;
		EventHub.Inst.OnChangeGenderButton	+= OnChangeGenderButton;	
		
		OnChangeGenderButton(m_NowGender);	
	}

	void OnDisable()
	{
        EventHub.Inst.OnShopButton          -= OnShopButton;
        EventHub.Inst.OnInvenButton         -= OnInvenButton;
		EventHub.Inst.OnCartButton			-= OnCartButton;
		EventHub.Inst.OnChangeGenderButton	-= OnChangeGenderButton;	
	}

    /// <summary>
    /// While the trade buy window is loaded, the offer is answered at once with reply value 3;
    /// otherwise it is queued as a mail alert.
    /// </summary>
    void ItemDeal(TradeInfo _info)
    {
        if( UIManager.Inst.Loaded(UITYPE.TRADE_BUY_WINDOW) )
        {
            m_itemDeal.Request_TradeReply(_info, 3);
        }
        else
        {
            MailAlert.Inst.AddTradeAlert(_info);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

		// Resets the static gender so the next shop visit starts from the player's own.
		m_NowGender = PlayerInfo.Inst.Gender;

        if( m_itemDeal != null )
        {
            m_itemDeal.Dispose();

            EventHub.Inst.OnItemDeal -= ItemDeal;
        }
    }

    public static NOWSHOPSTATE GetShopState()
    {
        return m_NowState;
    }

    /// <summary>
    /// Shows the shop sub-buttons, hides the closet-only ones and sets SHOP. Leaving the FAM shop
    /// also raises InitShop. A browsed other gender is reset to the player's and broadcast.
    /// </summary>
    void OnShopButton()
    {        
        EventHub.Balloon_ShopClose();
        EventHub.Brooch_ShopClose();

        NGUITools.SetActive(m_ShopButton, true);
        NGUITools.SetActive(m_InvenButton, true);        
        NGUITools.SetActive(m_FashionButton, true);
        NGUITools.SetActive(m_CartButton, true);
        NGUITools.SetActive(m_GenderButton, true);
        NGUITools.SetActive(m_FamButton, true);
        NGUITools.SetActive(m_MagicClosetButton, false);        
        NGUITools.SetActive(m_Inventory_MagicClosetButton, false);
        NGUITools.SetActive(m_MagicClosetLabel, false);
        NGUITools.SetActive(m_MagicClosetButton, false);
        NGUITools.SetActive(m_Inventory_MagicClosetButton, false);
        NGUITools.SetActive(m_BroochLabOpenButton, false);
        NGUITools.SetActive(m_BroochLabCloseButton, false);

        if( m_NowState == NOWSHOPSTATE.FAM )
        {
            m_NowState = NOWSHOPSTATE.SHOP;
            EventHub.InitShop();
        }
        else
        {
            m_NowState = NOWSHOPSTATE.SHOP;
        }
		
		m_StateLabel.text = TextManager.Inst.GetText(TextEnum.ShopMenuState_00_Shop);
		
		m_ShopBSprite.normalSprite 	= "navi_basic_btn_shop_active";
        m_InvenBSprite.normalSprite = "navi_basic_btn_inventory";
		
		if( m_NowGender != PlayerInfo.Inst.Gender )
		{
			m_NowGender = PlayerInfo.Inst.Gender;
			EventHub.ChangeGenderButton(m_NowGender);
		}
    }

    /// <summary>
    /// Hides the shop sub-buttons, shows the magic closet and brooch lab entries, and sets INVEN.
    /// </summary>
    void OnInvenButton()
    {       
        EventHub.Balloon_ShopClose();
        EventHub.Brooch_ShopClose();

        NGUITools.SetActive(m_ShopButton, true);
        NGUITools.SetActive(m_InvenButton, true);
        NGUITools.SetActive(m_FashionButton, false);
        NGUITools.SetActive(m_CartButton, false);
        NGUITools.SetActive(m_GenderButton, false);
        NGUITools.SetActive(m_FamButton, false);
        NGUITools.SetActive(m_MagicClosetButton, true);        
        NGUITools.SetActive(m_Inventory_MagicClosetButton, false);
        NGUITools.SetActive(m_MagicClosetLabel, false);

        NGUITools.SetActive(m_BroochLabOpenButton, true);
        NGUITools.SetActive(m_BroochLabCloseButton, false);

        m_NowState = NOWSHOPSTATE.INVEN;

        m_StateLabel.text = TextManager.Inst.GetText(TextEnum.ShopMenuState_01_Closet);

        m_ShopBSprite.normalSprite = "navi_basic_btn_shop";
        m_InvenBSprite.normalSprite = "navi_basic_btn_inventory_active";
        
		if( m_NowGender != PlayerInfo.Inst.Gender )
		{
			m_NowGender = PlayerInfo.Inst.Gender;
			EventHub.ChangeGenderButton(m_NowGender);
		}
    }

	/// <summary>
	/// The shop sub-buttons and the magic closet hiding are applied only when the previous section
	/// was INVEN. The shop tab sprite stays active.
	/// </summary>
	void OnCartButton()
	{
		EventHub.Balloon_ShopClose();
        EventHub.Brooch_ShopClose();

        NGUITools.SetActive(m_ShopButton, true);
        NGUITools.SetActive(m_InvenButton, true);
        if( m_NowState == NOWSHOPSTATE.INVEN )
        {
            NGUITools.SetActive(m_FashionButton, true);
            NGUITools.SetActive(m_CartButton, true);
            NGUITools.SetActive(m_GenderButton, true);
            NGUITools.SetActive(m_MagicClosetButton, false);

            NGUITools.SetActive(m_BroochLabOpenButton, false);
        }
        NGUITools.SetActive(m_Inventory_MagicClosetButton, false);
        NGUITools.SetActive(m_BroochLabCloseButton, false);
        NGUITools.SetActive(m_MagicClosetLabel, false);

		m_NowState = NOWSHOPSTATE.CART;

        m_StateLabel.text = TextManager.Inst.GetText(TextEnum.ShopMenuState_02_Cart);

        m_ShopBSprite.normalSprite = "navi_basic_btn_shop_active";
        m_InvenBSprite.normalSprite = "navi_basic_btn_inventory";
        
		if( m_NowGender != PlayerInfo.Inst.Gender )
		{
			m_NowGender = PlayerInfo.Inst.Gender;
			EventHub.ChangeGenderButton(m_NowGender);
		}
	}

    /// <summary>
    /// If the magic closet or brooch lab is open, that view is left first; then the registered
    /// buying option, if any, is closed.
    /// </summary>
    void CloseBuyingOption()
    {
        if (m_NowState == NOWSHOPSTATE.MAGICCLOSET)
        {
            MagicCloset_Close();
        }
        else if (m_NowState == NOWSHOPSTATE.BROOCH_LAB)
        {
            CloseBroochLab();
        }

        if( m_buyingOption != null )
        {
            m_buyingOption.Close();
        }
    }

    public void SetBuyingOption(BuyingOption bo)
    {
        m_buyingOption = bo;
    }

    /// <summary>
    /// Zero clears the badge instead of showing 0; for example, 3 items shows "3".
    /// </summary>
    public void CartCount(int _count)
    {
        if (_count == 0)
            m_CartLabel.text = string.Empty;
        else
            m_CartLabel.text = _count.ToString();
    }    

    /// <summary>
    /// From the magic closet or brooch lab, it closes that view, blocks touch and runs In_Shop one
    /// second later; Invoke finds In_Shop by its name string. Otherwise it closes overlays and
    /// returns early when already in SHOP, so repeated taps only close menus.
    /// </summary>
    public override void ShopButton()
    {
        if (m_NowState == NOWSHOPSTATE.MAGICCLOSET)
        {
            MagicCloset_Close();
            Invoke("In_Shop", 1);
            TouchCtrl.setTouchUI(false);
            return;
        }
        else if (m_NowState == NOWSHOPSTATE.BROOCH_LAB)
        {
            CloseBroochLab();
            Invoke("In_Shop", 1);
            TouchCtrl.setTouchUI(false);
            return;
        }

        CloseBuyingOption();

        UIManager.Inst.CloseSlideMenu();

        if (m_NowState == NOWSHOPSTATE.SHOP)
            return;

        base.ShopButton();

        EventHub.ShopButton();

		OnChangeGenderButton(m_NowGender);		

        ButtonState = NOWBUTTONSTATE.FASHION;
    }

    /// <summary>
    /// Restores touch input first, so touch comes back even when the SHOP check returns early.
    /// </summary>
    void In_Shop()
    {
        TouchCtrl.setTouchUI(true);
        UIManager.Inst.CloseSlideMenu();

        if (m_NowState == NOWSHOPSTATE.SHOP)
            return;

        base.ShopButton();

        EventHub.ShopButton();

        OnChangeGenderButton(m_NowGender);

        ButtonState = NOWBUTTONSTATE.FASHION;
    }

    /// <summary>
    /// Unlike ShopButton, the base call runs before overlays close. The INVEN check skips only the
    /// EventHub calls, so base.InvenButton runs on every tap.
    /// </summary>
    public override void InvenButton()
    {
        base.InvenButton();

        CloseBuyingOption();

        UIManager.Inst.CloseSlideMenu();

        if (m_NowState == NOWSHOPSTATE.INVEN)
            return;

        EventHub.PreviewInvenChar();
        EventHub.InvenButton();    
    }

    /// <summary>
    /// Sets the highlight again after ShopButton, because ShopButton returns before setting it when
    /// the state is already SHOP.
    /// </summary>
    public void Fashion()
    {
        CloseBuyingOption();
        UIManager.Inst.CloseSlideMenu();

        if( m_NowGender != PlayerInfo.Inst.Gender )
		{
			m_NowGender = PlayerInfo.Inst.Gender;
			EventHub.ChangeGenderButton(m_NowGender);
		}
		
		ShopButton();

        ButtonState = NOWBUTTONSTATE.FASHION;
	}

	/// <summary>
	/// m_NowState becomes CART only in OnCartButton, not here.
	/// </summary>
	public void Cart()
	{
        CloseBuyingOption();
        UIManager.Inst.CloseSlideMenu();

        if (m_NowState == NOWSHOPSTATE.CART)
            return;

		if( m_NowGender != PlayerInfo.Inst.Gender )
		{
			m_NowGender = PlayerInfo.Inst.Gender;
			EventHub.ChangeGenderButton(m_NowGender);
		}

        ButtonState = NOWBUTTONSTATE.CART;
		
		EventHub.CartButton();
    }
	
	/// <summary>
	/// Acts only while the browsed gender equals the player's. It moves to the shop section if
	/// needed, flips the gender (any value other than MALE becomes MALE), broadcasts it and clears
	/// the highlight. While the other gender is browsed, a press only closes overlays.
	/// </summary>
	public void ChangeGender()
	{		
        EventHub.Brooch_ShopClose();
        EventHub.Balloon_ShopClose();
        CloseBuyingOption();
        UIManager.Inst.CloseSlideMenu();

		if( m_NowGender == PlayerInfo.Inst.Gender )
		{
            if (m_NowState != NOWSHOPSTATE.SHOP)
            {
                ShopButton();
            }
			
			if( m_NowGender == GENDER.MALE )
				m_NowGender = GENDER.FEMALE;
			else
				m_NowGender = GENDER.MALE;			

			EventHub.ChangeGenderButton(m_NowGender);
			
			ButtonState = NOWBUTTONSTATE.NONE;			
		}
	}

    /// <summary>
    /// Coming from the cart, it raises the shop event before switching to FAM. The early return
    /// keeps repeated taps from raising FamShopButton again.
    /// </summary>
    public void FamShop()
    {
        CloseBuyingOption();
        UIManager.Inst.CloseSlideMenu();

        if (m_NowState == NOWSHOPSTATE.FAM)
            return;

        if (m_NowState == NOWSHOPSTATE.CART)
        {
            EventHub.ShopButton();
        }

		if( m_NowGender != PlayerInfo.Inst.Gender )
		{
			m_NowGender = PlayerInfo.Inst.Gender;
			EventHub.ChangeGenderButton(m_NowGender);
		}
		
        m_NowState = NOWSHOPSTATE.FAM;

        ButtonState = NOWBUTTONSTATE.FAM;
		
        m_StateLabel.text = TextManager.Inst.GetText(TextEnum.ShopMenuState_03_FAMShop);
		
        EventHub.FamShopButton();
    }

    /// <summary>
    /// Checks its own state before CloseBuyingOption, which would otherwise close the magic closet
    /// it is reopening.
    /// </summary>
    public void MagicCloset()
    {
        if (m_NowState == NOWSHOPSTATE.MAGICCLOSET)
            return;
        
        CloseBuyingOption();
        UIManager.Inst.CloseSlideMenu();

        m_NowState = NOWSHOPSTATE.MAGICCLOSET;

        EventHub.MagicClosetButton(true);

        // m_MagicClosetSprite and m_MagicClosetLabel are shared with the brooch lab, which sets
        // its own icon.
        m_MagicClosetSprite.spriteName = "navi_basic_closet";
        
        NGUITools.SetActive(m_MagicClosetLabel, true);
        NGUITools.SetActive(m_Inventory_MagicClosetButton, true);
        NGUITools.SetActive(m_MagicClosetButton, false);
        NGUITools.SetActive(m_BroochLabOpenButton, false);
    }

    /// <summary>
    /// Leaves m_NowState at MAGICCLOSET until another section is set.
    /// </summary>
    public void MagicCloset_Close()
    {
        if (m_NowState != NOWSHOPSTATE.MAGICCLOSET)
            return;
                
        EventHub.MagicClosetButton(false);
        EventHub.InvenButton();
    }

	/// <summary>
	/// Forces the button back to its normal state at once so a pressed look does not linger. It
	/// then picks the plain sprites for the player's own gender and the alternate ones for the
	/// other gender.
	/// </summary>
	void OnChangeGenderButton(GENDER gender)
	{
		m_GenderBSprite.SetState(UIButtonColor.State.Normal, true);
		
		if( gender == PlayerInfo.Inst.Gender )
		{
			m_GenderBSprite.normalSprite = "navi_shop_btn_gender";
			m_GenderBSprite.pressedSprite = "navi_shop_btn_gender_click";
		}
		else
		{
			m_GenderBSprite.normalSprite = "navi_shop_btn_genderex";
			m_GenderBSprite.pressedSprite = "navi_shop_btn_genderex_click";
		}
	}

    /// <summary>
    /// This override and the ones that follow run the base action, then close any buying option,
    /// magic closet or brooch lab.
    /// </summary>
    public override void CommunityButton()
    {
        base.CommunityButton();
        CloseBuyingOption();
    }
    
    public override void EventButton()
    {
        base.EventButton();
        CloseBuyingOption();
    }
    
    public override void MailButton()
    {
        base.MailButton();
        CloseBuyingOption();
    }
    
    public override void OptionButton()
    {
        base.OptionButton();
        CloseBuyingOption();
    }
    
    public override void CoupleButton()
    {
        base.CoupleButton();
        CloseBuyingOption();
    }
    
    public override void BlueprintButton()
    {
        base.BlueprintButton();
        CloseBuyingOption();
    }
    
    public override void RankingButton()
    {
        base.RankingButton();
        CloseBuyingOption();
    }
    
    public override void FamButton()
    {
        base.FamButton();
        CloseBuyingOption();
    }
    
    public override void CoordiButton()
    {
        base.CoordiButton();
        CloseBuyingOption();
    }

    /// <summary>
    /// With a full-size slide menu open, back only closes it; otherwise it also returns to the
    /// previous scene.
    /// </summary>
    public override void ExitButton()
    {  
        if (UIManager.Inst.FullSizeMenu)
        {
            UIManager.Inst.CloseSlideMenu();
        }
        else
        {
            UIManager.Inst.CloseSlideMenu();

            SceneManager.Inst.LoadScene(SceneManager.PreScene, true, false);
        }
    }

	public static GENDER GetNowGender()
	{
		// The shop's list may ask before the bar's Awake has set the gender: the player's own then.
		return m_NowGender != GENDER.NONE ? m_NowGender : PlayerInfo.Inst.Gender;
	}

	public static void InitNowGenger()
	{
		m_NowGender = PlayerInfo.Inst.Gender;
	}

    /// <summary>
    /// Highlights the cart sub-button only; the section and label are unchanged.
    /// </summary>
    public void FocusCart()
    {
        ButtonState = NOWBUTTONSTATE.CART;
    }
   
    public void OpenBroochLab()
    {
        if (m_NowState == NOWSHOPSTATE.BROOCH_LAB)
            return;

        CloseBuyingOption();
        UIManager.Inst.CloseSlideMenu();

        m_NowState = NOWSHOPSTATE.BROOCH_LAB;

        EventHub.BroochLabButton(true);

        m_MagicClosetSprite.spriteName = "navi_basic_brooch";

        NGUITools.SetActive(m_MagicClosetLabel, true);
        NGUITools.SetActive(m_BroochLabCloseButton, true);
        NGUITools.SetActive(m_BroochLabOpenButton, false);
        NGUITools.SetActive(m_MagicClosetButton, false);
    }

    /// <summary>
    /// Like MagicCloset_Close, it leaves m_NowState for a later section switch.
    /// </summary>
    public void CloseBroochLab()
    {
        if (m_NowState != NOWSHOPSTATE.BROOCH_LAB)
            return;

        EventHub.BroochLabButton(false);
        EventHub.InvenButton();
    }
}
