using UnityEngine;

/// <summary>
/// The buying window used outside the shop (an item a screen needs: a boast item, a break-up item,
/// shout items, an emotion): name, icon, price for the period chosen, and the buy button. After a
/// purchase the inventory is refreshed and the screen that asked is told (its UpdateItem).
/// </summary>
public class BuyingOptionCommon : MonoBehaviour
{
    public UILabel m_NameLabel;
    public UILabel m_PriceLabel;
    public UISprite m_PriceType;
    public UITexture m_Icon;
    public UIButton m_BuyButton;
    public UIButton m_CloseButton;
    public UIButton[] m_DayButtons;

    private static readonly DAY[] s_Days = { DAY.Day1, DAY.Day7, DAY.Day30, DAY.UNLIMITED };

    private ItemTableClass m_Item;
    private ItemInfo m_Info;
    private DAY m_Day = DAY.Day1;
    private int m_Coupon;
    private GameObject m_Target;
    private ShoutWindow m_ShoutWindow;
    private NetComponent_ItemBuy m_Net;
    private int m_IconID = -1;

    void Awake()
    {
        m_Net = new NetComponent_ItemBuy();
        m_Net.SuccessCallback += Bought;
        m_Net.FailureCallbackResult += Failed;
        m_BuyButton.onClick.Add(new EventDelegate(Buy));
        m_CloseButton.onClick.Add(new EventDelegate(Close));
        for (int i = 0; i < m_DayButtons.Length && i < s_Days.Length; i++)
        {
            DAY day = s_Days[i];
            m_DayButtons[i].onClick.Add(new EventDelegate(() => SelectDay(day)));
        }
        CustomFunction.ChangeTopLayer(gameObject);
    }
    void OnDestroy()
    {
        m_Net.Dispose();
        if (m_IconID != -1 && AssetBundleLoader.Inst != null)
            AssetBundleLoader.Inst.SetUnload(m_IconID);
    }

    /// <summary> The screen told after the purchase (it gets an UpdateItem message). </summary>
    public void SetTaget(GameObject _target)
    {
        m_Target = _target;
    }
    /// <summary> The shout window, whose shout counts are refreshed after the purchase. </summary>
    public void SetShoutWindow(ShoutWindow _window)
    {
        m_ShoutWindow = _window;
    }
    /// <summary> Shows the item to buy for the player (_isBuyNow, as every caller asks); _coupon is the discount coupon's slot. </summary>
    public void SetInfo(ItemTableClass _item, bool _isBuyNow, int _coupon = 0)
    {
        m_Item = _item;
        m_Coupon = _coupon;
        m_Info = ItemManager.Item.GetItemInfo(_item.TableType, _item.ID);
        if (m_Info == null)
        {
            UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_ItemID);
            Close();
            return;
        }
        m_NameLabel.text = m_Info.ItemName;
        m_PriceType.spriteName = m_Info.PriceType == PRICE_TYPE.CASH ? "shop_icon_cash" : "shop_icon_gold";
        if (m_Info.IconABInfo != null)
        {
            m_IconID = AssetBundleLoader.Inst.ID;
            AssetBundleLoader.Inst.LoadTexture(m_Info.IconABInfo, m_Info.ItemName, m_IconID, (tex, name, id) =>
            {
                if (id == m_IconID)
                    m_Icon.mainTexture = tex;
            });
        }
        SelectDay(m_Info.BuyDate == BUY_DATE.D ? DAY.UNLIMITED : DAY.Day1);
    }

    public void SelectDay(DAY _day)
    {
        m_Day = _day;
        m_PriceLabel.text = Price().ToString();
    }

    public void Buy()
    {
        if (m_Info == null)
            return;
        int price = Price();
        bool enough = m_Info.PriceType == PRICE_TYPE.CASH ? PlayerInfo.Inst.Cash >= price : PlayerInfo.Inst.GameMoney >= price;
        if (!enough)
        {
            UIManager.Inst.Popup_Message(TextEnum.Shop_Buy_Error_Money);
            return;
        }
        NetLoading.Inst.StartLoading();
        m_Net.BuyItem(m_Item.TableType, m_Item.ID, m_Day, m_Info.PriceType, m_Coupon);
        m_Net.OnEvent();
    }

    public void Close()
    {
        UIManager.Inst.Remove(UITYPE.BUYINGOPTION_COMMON);
    }

    private int Price()
    {
        switch (m_Day)
        {
            case DAY.Day7: return m_Info.PriceWeek;
            case DAY.Day30: return m_Info.PriceMonth;
            case DAY.UNLIMITED: return m_Info.PriceIndefinite;
            default: return m_Info.PriceDay;
        }
    }

    private void Bought()
    {
        StartCoroutine(Co_Bought());
    }
    private System.Collections.IEnumerator Co_Bought()
    {
        ItemManager.UpdateUserInfo(USERINFO_TYPE.GENERAL_INVEN, true);
        while (ItemManager.m_isNowUpdating)
            yield return null;
        ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);
        while (ItemManager.m_isNowUpdating)
            yield return null;
        NetLoading.Inst.EndLoadingImmediately();

        if (m_Target != null)
            m_Target.SendMessage("UpdateItem", SendMessageOptions.DontRequireReceiver);
        if (m_ShoutWindow != null)
        {
            m_ShoutWindow.UpdateServerShoutCount();
            m_ShoutWindow.UpdateChannelShoutCount();
        }
        Close();
    }
    private void Failed(int _result)
    {
        NetLoading.Inst.EndLoadingImmediately();
        UIManager.Inst.Popup_Message("Error : " + _result);
    }
}
