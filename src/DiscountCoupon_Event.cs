/*
 * Shows a discount coupon as a badge. SetInfo fills an expiry label, a category label, and either
 * two digit sprites or a free marker, using a CouponTableInfo and a DAY value. Display only shows
 * or hides the whole badge through its widget alpha. Awake must run first, because both public
 * methods use the child references it looks up by name.
 */
using UnityEngine;

public class DiscountCoupon_Event : MonoBehaviour
{
    #region SerializeField

    #endregion

    #region Protected Var
    protected UILabel m_Category;
    protected UILabel m_Expiration;
    protected UISprite m_Tenth;
    protected UISprite m_Unit;
    protected GameObject m_Free;
    protected GameObject m_Pec;
    protected UIWidget m_Widget;
    #endregion

    #region Functions
    /// <summary>
    /// Looks up the children by fixed names under this transform. If a named child is absent, Find
    /// returns null and the chained call throws, so the prefab must keep these names.
    /// </summary>
    void Awake()
    {
        Transform trans = this.transform;
        m_Widget = trans.GetComponent<UIWidget>();
        m_Category = trans.Find("Category").GetComponent<UILabel>();
        m_Expiration = trans.Find("Expiration").GetComponent<UILabel>();
        m_Tenth = trans.Find("Tenth").GetComponent<UISprite>();
        m_Unit = trans.Find("Units").GetComponent<UISprite>();
        m_Free = trans.Find("Free").gameObject;
        m_Pec = trans.Find("nemperc").gameObject;
    }

    /// <summary>
    /// Hides by alpha rather than deactivating, so SetInfo can still write to the children while
    /// the badge is hidden.
    /// </summary>
    public void Display(bool _isOn)
    {
        if (_isOn)
        {
            m_Widget.alpha = 1f;
        }
        else
        {
            m_Widget.alpha = 0f;
        }
    }

    public void SetInfo(CouponTableInfo _info, DAY _day)
    {
        // Setting info makes the badge visible again, even after Display(false).
        m_Widget.alpha = 1f;
        // A DAY value not listed here leaves the previous expiry text in place.
        switch (_day)
        {
            case DAY.Day1:
                m_Expiration.text = TextManager.Inst.GetText(TextEnum.ItemIcon_Expiration_Days, "1");
                break;
            case DAY.Day7:
                m_Expiration.text = TextManager.Inst.GetText(TextEnum.ItemIcon_Expiration_Days, "7");
                break;
            case DAY.Day30:
                m_Expiration.text = TextManager.Inst.GetText(TextEnum.ItemIcon_Expiration_Days, "30");
                break;
            case DAY.UNLIMITED:
                m_Expiration.text = TextManager.Inst.GetText(TextEnum.ItemIcon_Expiration_Unlimited);
                break;
        }

        // A rate of exactly 100 shows the free marker and blanks both digit sprites instead of
        // showing a percentage.
        if (_info.DiscountRate == 100)
        {
            NGUITools.SetActive(m_Pec, false);
            NGUITools.SetActive(m_Free, true);
            m_Tenth.spriteName = string.Empty;
            m_Unit.spriteName = string.Empty;
        }
        else
        {
            NGUITools.SetActive(m_Pec, true);
            NGUITools.SetActive(m_Free, false);
            // Splits the rate into two digits: a rate of 35 gives 3 here and 5 below, and a rate
            // of 5 gives 0 and 5.
            m_Tenth.spriteName = Resources_Shop.BuyingOption.GetNum(_info.DiscountRate / 10);
            m_Unit.spriteName = Resources_Shop.BuyingOption.GetNum(_info.DiscountRate % 10);
        }

        // As with the expiry, a category outside this list keeps the text from the previous call.
        switch (_info.Category)
        {
            case FILTER_TYPE.ALL:
                m_Category.text = TextManager.Inst.GetText(TextEnum.Category_All);
                break;
            case FILTER_TYPE.HAIR:
                m_Category.text = TextManager.Inst.GetText(TextEnum.Category_Hair);
                break;
            case FILTER_TYPE.FACE:
                m_Category.text = TextManager.Inst.GetText(TextEnum.Category_Face);
                break;
            case FILTER_TYPE.TUNIC:
                m_Category.text = TextManager.Inst.GetText(TextEnum.Category_Tunic);
                break;
            case FILTER_TYPE.PANTS:
                m_Category.text = TextManager.Inst.GetText(TextEnum.Category_Pants);
                break;
            case FILTER_TYPE.SHOES:
                m_Category.text = TextManager.Inst.GetText(TextEnum.Category_Shoes);
                break;
            case FILTER_TYPE.GENERAL:
                m_Category.text = TextManager.Inst.GetText(TextEnum.Category_General);
                break;
            case FILTER_TYPE.ACCESSORY:
                m_Category.text = TextManager.Inst.GetText(TextEnum.Category_Acc);
                break;
            case FILTER_TYPE.SET:
                m_Category.text = TextManager.Inst.GetText(TextEnum.Category_Set);
                break;
        }
    }
    #endregion
}
