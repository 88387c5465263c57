/*
 * Shop scene controller. On creation it adds a network scenario component and hides the shout
 * popup. While enabled, it listens for the shop, inventory and cart buttons, each of which shows
 * one of three panels and records the state. SceneProgress loads the shop UI in stages, advancing
 * the progress bar a fixed number of times, opens the tab chosen by the ShopState preference and
 * then completes. DestroyScene removes the box UIs and shows the shout popup again, and
 * BuyingOption shows or hides the purchase panel.
 */
using UnityEngine;
using System.Collections;

public class ShopSceneCtrl : SceneCtrl
{
    private GameObject m_Shop;
    private GameObject m_Inventory;
    private GameObject m_Cart;
    private GameObject m_BuyOption;
    private NOWSHOPSTATE m_State;
    private GameObject m_MainCam;

    public NOWSHOPSTATE State
    {
        get { return m_State; }
        set { m_State = value; }
    }
    private void Awake()
    {
        gameObject.AddComponent<NetScenario_Shop>();
        EventHub.HideShoutPopup();
    }
    private void OnEnable()
    {
        // These subscriptions are paired with the removals in OnDisable, so a disabled or
        // destroyed controller is no longer called by EventHub.
        EventHub.Inst.OnShopButton += OnShopButton;
        EventHub.Inst.OnInvenButton += OnInvenButton;
        EventHub.Inst.OnCartButton += OnCartButton;
    }
    private void OnDisable()
    {
        EventHub.Inst.OnShopButton -= OnShopButton;
        EventHub.Inst.OnInvenButton -= OnInvenButton;
        EventHub.Inst.OnCartButton -= OnCartButton;
    }
    public override void DestroyScene()
    {
        UIManager.Inst.Remove(UITYPE.PACKAGEBOX);
        UIManager.Inst.Remove(UITYPE.RANDOMBOX);
        // SceneManager destroys controllers before Load updates PreScene, so here PreScene is
        // still the scene the shop was entered from. Looping is switched off only for the
        // waiting-room case that SceneProgress switched on.
        if (SceneManager.PreScene == SCENE.WAITINGROOM)
        {
            SoundManager.Inst.SetLoop(false);
        }
        base.DestroyScene();
        EventHub.ShowShoutPopup();
    }
    private void OnInvenButton()
    {
        m_State = NOWSHOPSTATE.INVEN;
        NGUITools.SetActive(m_Shop, false);
        NGUITools.SetActive(m_Inventory, true);
        NGUITools.SetActive(m_Cart, false);
    }
    private void OnShopButton()
    {
        m_State = NOWSHOPSTATE.SHOP;
        NGUITools.SetActive(m_Shop, true);
        NGUITools.SetActive(m_Inventory, false);
        NGUITools.SetActive(m_Cart, false);
    }
    private void OnCartButton()
    {
        m_State = NOWSHOPSTATE.CART;
        NGUITools.SetActive(m_Shop, false);
        NGUITools.SetActive(m_Inventory, false);
        NGUITools.SetActive(m_Cart, false);
        NGUITools.SetActive(m_Cart, true);
    }

    protected override IEnumerator SceneProgress()
    {
        // 14 equals the number of IncreaseProgress calls below; adding or removing a step means
        // changing this count.
        m_loadingObjectCount = 14;
        UIManager.Inst.SetProgressCount(m_loadingObjectCount);

        GameObject tempTest = new GameObject("BGTest");
        tempTest.AddComponent<ShopBG>();
        m_LoadObj.Add(tempTest);
        UIManager.Inst.IncreaseProgress("");

        LoadUI(UITYPE.SHOP_CAMERA);

        while (!UIManager.Inst.Loaded(UITYPE.SHOP_CAMERA))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress("");

        // The ShopCamera must be a child of the SHOP_CAMERA UI. Its rendering and preview start
        // before the other shop UI is requested.
        UIManager.Inst.UIObj(UITYPE.SHOP_CAMERA).GetComponentInChildren<ShopCamera>().Rendering();
        UIManager.Inst.UIObj(UITYPE.SHOP_CAMERA).GetComponentInChildren<ShopCamera>().AddPreview();

        // Five UIs are requested together. SHOP_TAG and CHATTING_SHOP are requested only after the
        // menu bar has loaded.
        LoadUI(UITYPE.SHOP);
        LoadUI(UITYPE.INVENTORY);
        LoadUI(UITYPE.CART);
        LoadUI(UITYPE.BUYINGOPTION);
        LoadUI(UITYPE.MENUBAR_SHOP);

        while (!UIManager.Inst.Loaded(UITYPE.MENUBAR_SHOP))
        {
            yield return Yielders.EndOfFrame;
        }

        LoadUI(UITYPE.SHOP_TAG);
        LoadUI(UITYPE.CHATTING_SHOP);

        while (!UIManager.Inst.Loaded(UITYPE.SHOP))
        {
            yield return Yielders.EndOfFrame;
        }
        m_Shop = UIManager.Inst.UIObj(UITYPE.SHOP);
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(UITYPE.INVENTORY))
        {
            yield return Yielders.EndOfFrame;
        }
        m_Inventory = UIManager.Inst.UIObj(UITYPE.INVENTORY);
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(UITYPE.CART))
        {
            yield return Yielders.EndOfFrame;
        }
        m_Cart = UIManager.Inst.UIObj(UITYPE.CART);
        UIManager.Inst.IncreaseProgress("");

        while (!UIManager.Inst.Loaded(UITYPE.BUYINGOPTION))
        {
            yield return Yielders.EndOfFrame;
        }
        m_BuyOption = UIManager.Inst.UIObj(UITYPE.BUYINGOPTION);
        // The purchase panel starts hidden; BuyingOption shows it.
        NGUITools.SetActive(m_BuyOption, false);
        UIManager.Inst.IncreaseProgress("");
        yield return null;

        // MENUBAR_SHOP was already awaited above, so this loop normally passes at once but still
        // counts one progress step.
        while (!UIManager.Inst.Loaded(UITYPE.MENUBAR_SHOP))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress(""); //menu bar end

        while (!UIManager.Inst.Loaded(UITYPE.SHOP_TAG))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress("");
        while (!UIManager.Inst.Loaded(UITYPE.CHATTING_SHOP))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress("");

        LoadUI(UITYPE.RANDOMBOX);
        while (!UIManager.Inst.Loaded(UITYPE.RANDOMBOX))
        {
            yield return Yielders.EndOfFrame;
        }
        yield return new WaitForSeconds(0.1f);
        UIManager.Inst.IncreaseProgress("");

        LoadUI(UITYPE.PACKAGEBOX);
        while (!UIManager.Inst.Loaded(UITYPE.PACKAGEBOX))
        {
            yield return Yielders.EndOfFrame;
        }
        UIManager.Inst.IncreaseProgress("");

        // Assumes a ShopCamera exists, as set up from SHOP_CAMERA; FindObjectOfType returns null
        // otherwise.
        ShopCamera charwin = FindObjectOfType<ShopCamera>();
        while (charwin.NowLoading == true)
        {
            yield return Yielders.EndOfFrame;
        }

        UIManager.Inst.IncreaseProgress("");

        // When coming from the waiting room on a non-quiz server, BGM is started if silent and
        // looped unless random play is on. On any server, a waiting-room notify object is kept in
        // m_LoadObj.
        if (SceneManager.PreScene == SCENE.WAITINGROOM)
        {
            if (Server.Inst.currentServer != ServerType.Quiz)
            {
                if (!SoundManager.Inst.isPlaying)
                {
                    SoundManager.Inst.PlayBGM();
                }

                if (!SoundManager.Inst.m_isRandomPlay)
                {
                    SoundManager.Inst.SetLoop(true);
                }
            }

            GameObject waitingRoomNotify = new GameObject("WaitingRoom_Notify");
            waitingRoomNotify.AddComponent<NetScenario_WaitingRoomNotify>();
            m_LoadObj.Add(waitingRoomNotify);
        }

        UIManager.Inst.IncreaseProgress("");

        // The shop tab is opened first. ShopState 1 then switches to the inventory with a preview,
        // 2 to the cart (adding a CoordinateObject through ShopUI if one exists) and 3 to the fam
        // shop. Any other value, including 0 for a missing key, leaves the shop tab open.
        EventHub.ShopButton();

        switch (PlayerPrefs.GetInt("ShopState"))
        {
            case 1:
                EventHub.PreviewInvenChar();
                EventHub.InvenButton();
                break;
            case 2:
                CoordinateObject coordi = FindObjectOfType<CoordinateObject>();
                if (coordi != null)
                {
                    ShopUI shop = FindObjectOfType<ShopUI>();
                    shop.CoordiAddCart(coordi);
                }
                else
                {
                    EventHub.CartButton();
                }
                break;
            case 3:
                MenuBar_Shop menuBar = FindObjectOfType<MenuBar_Shop>();
                menuBar.FamShop();
                break;
        }
        UIManager.Inst.IncreaseProgress("");

        yield return new WaitForSeconds(0.5f);
        LoadingComplete();
    }
    public void BuyingOption(ItemTableClass _item, DAY _day, CouponInfo _info)
    {
        // m_BuyOption is null until SceneProgress has reached the purchase panel step, so this
        // works only after loading has passed that point.
        NGUITools.SetActive(m_BuyOption, true);
        m_BuyOption.GetComponent<BuyingOption>().SetInfo(_item, _day, _info);
    }
    public void CloseBuyingOption()
    {
        NGUITools.SetActive(m_BuyOption, false);
    }
}
