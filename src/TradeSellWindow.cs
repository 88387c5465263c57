/*
 * Lets the player offer one item from their tradable inventory to another user for a price. Awake
 * builds the item list from ItemManager, binds the fixed set of TradeMaterial slots to it through
 * UIWrapContent and destroys spare slots. Open resets the count and price inputs and wires the
 * plus and minus buttons. Choosing a slot through SelectMaterial enables the inputs, and holding a
 * slot or a plus/minus button runs a coroutine that repeatedly calls AddCount or SubtractCount
 * with accelerating steps. Typed input goes through SetCount and SetPrice, which clamp the values;
 * Trade validates them and sends the request, and the window closes when the server answers either
 * way.
 */
using System.Collections;
using UnityEngine;

public class TradeSellWindow : MonoBehaviour
{
    public UILabel m_TradeUserNameLabel;
    public TweenScale m_WindowScale;
    public UIInput m_ItemCountInput;
    public UIInput m_TradePriceInput;
    public BoxCollider m_LeftBox;
    public BoxCollider m_RightBox;
    public UIWrapContent m_WrapContent;
    /// <summary>
    /// Items allowed for trade, or null when there are none; m_tradeItemInfoList holds the matching
    /// ItemInfo at the same index.
    /// </summary>
    private ItemTableClass[] m_tradeItemList;
    private ItemInfo[] m_tradeItemInfoList;
    private TradeMaterial[] m_tradeItemSlot;
    /// <summary>
    /// Selection indices are -1 when nothing is selected; the wrap index picks a slot from
    /// m_tradeItemSlot and the real index an entry of the item lists.
    /// </summary>
    private int m_selectedWrapIndex;
    private int m_selectedRealIndex;
    private int m_selectedItemCount;
    private int m_tradePrice;
    private UILabel m_itemCountLabel;
    private UILabel m_tradePriceLabel;
    private string m_tradeUserName;
    private uint m_tradeUserID;
    private NetComponent_ItemDeal m_netItemDeal;
    private bool m_isMultiSelectItem = false;

    private Coroutine m_addCountCoroutine;
    private Coroutine m_subtractCountCoroutine;

    /// <summary>
    /// With this many items or fewer the list does not scroll.
    /// </summary>
    private const int CULL_INDEX = 4;
    /// <summary>
    /// Ceiling on the local player's money plus the asked price; SetPrice lowers the price to stay
    /// within it.
    /// </summary>
    private const int LIMIT_BEAT = 99999999;

    private void Awake()
    {
        m_WindowScale.animationCurve = new AnimationCurve(new Keyframe(0.0f, 0.001f, 0f, 1f), new Keyframe(0.7f, 1.2f, 0f, 0f), new Keyframe(1f, 1f, 0f, 0f));
        m_WindowScale.enabled = false;
        // Only the slots already placed under the wrap content are used, and their number is fixed
        // from here on.
        m_tradeItemSlot = m_WrapContent.GetComponentsInChildren<TradeMaterial>();
        m_WrapContent.onInitializeItem += UpdateMaterials;

        m_itemCountLabel = m_ItemCountInput.GetComponent<UILabel>();
        m_tradePriceLabel = m_TradePriceInput.GetComponent<UILabel>();

        m_netItemDeal = new NetComponent_ItemDeal();
        m_netItemDeal.SetGlobalReciver(false);
        m_netItemDeal.SuccessCallback += SuccessTrade;
        m_netItemDeal.FailureCallback += FailTrade;

        m_tradePrice = m_selectedWrapIndex = m_selectedRealIndex = -1;

        // The item list is built only here, not in Open.
        m_tradeItemList = ItemManager.Inventory.GetTradeEnableItem().ToArray();

        int tradeCount = m_tradeItemList.Length;

        if (tradeCount <= 0)
        {
            m_tradeItemList = null;
            // Returning early leaves the list null, which Open treats as nothing to trade.
            return;
        }

        m_tradeItemInfoList = new ItemInfo[tradeCount];

        for (int i = 0; i < tradeCount; ++i)
        {
            m_tradeItemInfoList[i] = ItemManager.Item.GetItemInfo(m_tradeItemList[i].TableType, m_tradeItemList[i].ID);
        }

        m_WrapContent.minIndex = 0;
        m_WrapContent.maxIndex = tradeCount - 1;
        // A single item still gets maxIndex 1; UpdateMaterials hides the slot for index 1 because
        // it is past the end of the list.
        if (m_WrapContent.maxIndex == 0)
        {
            m_WrapContent.maxIndex = 1;
        }
        int count = m_tradeItemSlot.Length;

        // Example: 3 items keep every slot fixed with dragging off, while 6 items leave dragging
        // on so the list can scroll.
        bool isRePosition = tradeCount > CULL_INDEX ? true : false;

        for (int i = 0; i < count; ++i)
        {
            if (i < tradeCount)
            {
                m_tradeItemSlot[i].Init(i, i, m_tradeItemList[i], m_tradeItemInfoList[i], this);

                if (!isRePosition)
                {
                    m_tradeItemSlot[i].m_Drag.enabled = false;
                }
            }
            else
            {
                // Slots beyond the item count are destroyed; e.g. with 2 items, every slot from
                // index 2 up goes.
                Destroy(m_tradeItemSlot[i].gameObject);
            }
        }
    }

    private void OnDestroy()
    {
        m_netItemDeal.SuccessCallback -= SuccessTrade;
        m_netItemDeal.FailureCallback -= FailTrade;
        m_netItemDeal.Dispose();
    }

    // UIWrapContent에서 호출하는 부분
    void UpdateMaterials(GameObject go, int wrapIndex, int realIndex)
    {
        if (m_tradeItemList == null)
            return;

        // Rows past the end of the list get their slot hidden instead of bound.
        if (m_tradeItemList.Length <= realIndex)
        {
            NGUITools.SetActive(go, false);
            return;
        }

        if (realIndex < m_tradeItemList.Length)
        {
            go.GetComponent<TradeMaterial>().Init(realIndex, wrapIndex, m_tradeItemList[realIndex], m_tradeItemInfoList[realIndex], this);
        }
    }

    private void SuccessTrade()
    {
        // Success and failure alike end the loading overlay and close the window.
        NetLoading.Inst.EndLoadingImmediately(false);
        Close();
    }

    private void FailTrade()
    {
        NetLoading.Inst.EndLoadingImmediately(false);
        Close();
    }

    public void Open(string _tradeUserName, uint _uid)
    {
        if (m_tradeItemList == null)
        {
            // With nothing to trade the window shows a message and removes itself right away.
            UIManager.Inst.Popup_Message(TextEnum.Trade_NoneMaterial);
            Close();
            return;
        }

        GameObject obj = UIManager.Inst.UIObj(UITYPE.TRADE_BUY_WINDOW);
        if (obj != null)
            UIManager.Inst.Remove(UITYPE.TRADE_BUY_WINDOW);

        m_WrapContent.SortBasedOnScrollMovement();

        m_tradeUserName = _tradeUserName;
        m_tradeUserID = _uid;
        m_TradeUserNameLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Trade_TradeWith), _tradeUserName);

        // Resetting the selection to -1 and disabling the input colliders and plus/minus boxes
        // keeps count and price locked until SelectMaterial enables them.
        m_tradePrice = m_selectedWrapIndex = m_selectedRealIndex = -1;
        m_selectedItemCount = 0;
        m_ItemCountInput.value = "0";
        m_itemCountLabel.text = "0";
        m_TradePriceInput.value = "0";
        m_tradePriceLabel.text = "0";
        m_ItemCountInput.GetComponent<BoxCollider>().enabled = false;
        m_TradePriceInput.GetComponent<BoxCollider>().enabled = false;
        m_LeftBox.enabled = false;
        m_RightBox.enabled = false;

        CustomButtonSingle minusButton = m_LeftBox.GetComponent<CustomButtonSingle>();
        CustomButtonSingle plusButton = m_RightBox.GetComponent<CustomButtonSingle>();

        // Holding minus or plus runs a repeating subtract or add coroutine, and release or cancel
        // stops it.
        minusButton.SetSprite("tradewith_popup_btn_minus", "tradewith_popup_btn_minus_click", null);
        minusButton.AddPressEvent(new EventDelegate(StartSubtractCount));
        minusButton.AddDepressEvent(new EventDelegate(StopSubtractCount));
        minusButton.AddCancelEvent(new EventDelegate(StopSubtractCount));

        plusButton.SetSprite("tradewith_popup_btn_plus", "tradewith_popup_btn_plus_click", null);
        plusButton.AddPressEvent(new EventDelegate(StartAddCount));
        plusButton.AddDepressEvent(new EventDelegate(StopAddCount));
        plusButton.AddCancelEvent(new EventDelegate(StopAddCount));

        m_WindowScale.ResetToBeginning();
        m_WindowScale.enabled = true;
    }

    /// <summary> 거래창 닫기 </summary>
    public void Close()
    {
        UIManager.Inst.Remove(UITYPE.TRADE_SELL_WINDOW);
    }

    /// <summary> 거래요청 </summary>
    public void Trade()
    {
        // The count is checked before the price, so a missing count is reported even when the
        // price is also unset.
        if (m_selectedItemCount <= 0)
        {
            string temp = TextManager.Inst.GetText(TextEnum.Trade_NoneSetCountOrPrice) + ".";
            UIManager.Inst.Popup_Message(temp);
            return;
        }

        if (m_tradePrice < 1)
        {
            UIManager.Inst.Popup_Message(TextEnum.Trade_NoneSetCountOrPrice);
            return;
        }

        TradeInfo sendInfo = new TradeInfo();
        sendInfo.UID = m_tradeUserID;
        sendInfo.Name = m_tradeUserName;
        sendInfo.ItemCount = m_selectedItemCount;
        sendInfo.ItemPrice = m_tradePrice;
        sendInfo.ItemInfo = ItemManager.Item.GetItemInfo(m_tradeItemList[m_selectedRealIndex].TableType, m_tradeItemList[m_selectedRealIndex].ID);

        if (sendInfo.ItemInfo.TableType == TABLE_TYPE.BLUEPRINT)
        {
            // A blueprint can only be offered when its inventory copy's NextDiyTime is empty or
            // TimeManager.Compare returns false for it; otherwise a time-limit message is shown
            // and nothing is sent.
            var curInfo = ItemManager.Inventory.GetInvenItem(sendInfo.ItemInfo.TableType, sendInfo.ItemInfo.ID);

            if (curInfo.NextDiyTime == string.Empty || TimeManager.Compare(curInfo.NextDiyTime) == false)
            {
                NetLoading.Inst.StartLoading();
                m_netItemDeal.Request_Trade(sendInfo);
            }
            else
            {
                UIManager.Inst.Popup_Message(TextEnum.Trade_BlueprintTimeLimit);
            }
        }
        else
        {
            NetLoading.Inst.StartLoading();
            m_netItemDeal.Request_Trade(sendInfo);
        }
    }

    public void SelectMaterial(int _realIndex, int _wrapIndex, bool _init, bool _isMultiSelectItem)
    {
        // Stored on every call so AddCount and SetCount apply the one-piece limit for the current
        // item.
        m_isMultiSelectItem = _isMultiSelectItem;

        if (_init)
        {
            // The previously selected slot is unfocused before the indices are replaced.
            if (m_selectedWrapIndex != -1)
            {
                m_tradeItemSlot[m_selectedWrapIndex].Unfocusing();
            }

            m_selectedWrapIndex = _wrapIndex;
            m_selectedRealIndex = _realIndex;

            // Switching items resets count and price; the count fields are rewritten by the first
            // AddCount, which StartCoroutine runs before returning.
            m_selectedItemCount = 0;
            m_tradePrice = 0;
            m_tradePriceLabel.text = "0";
            m_TradePriceInput.value = "0";

            m_ItemCountInput.GetComponent<BoxCollider>().enabled = true;
            m_TradePriceInput.GetComponent<BoxCollider>().enabled = true;
            m_LeftBox.enabled = true;
            m_RightBox.enabled = true;
        }

        // Runs for a new and a repeated selection alike, so each press on a slot adds to the count
        // until release.
        StartAddCount();
    }

    public void DeselectMaterial()
    {
        StopAddCount();
    }

    public int GetSelectedMaterialIndex()
    {
        return m_selectedRealIndex;
    }

    private void StartAddCount()
    {
        m_addCountCoroutine = StartCoroutine(PressContinueAddCount());
    }

    private void StopAddCount()
    {
        if (m_addCountCoroutine != null)
        {
            StopCoroutine(m_addCountCoroutine);
        }
    }

    private void StartSubtractCount()
    {
        m_subtractCountCoroutine = StartCoroutine(PressContinueSubtractCount());
    }

    private void StopSubtractCount()
    {
        if (m_subtractCountCoroutine != null)
        {
            StopCoroutine(m_subtractCountCoroutine);
        }
    }

    private IEnumerator PressContinueAddCount()
    {
        // Trace: the first five successful adds are +1, with a 0.3 s wait after each of the first
        // four; from the fifth on, waits are 0.1 s and later steps add 10, with waits dropping to
        // 0.05 s from the fifteenth step. The loop ends when AddCount returns false at a limit.
        int count = 0;
        int value = 1;

        while (AddCount(value))
        {
            if (++count == 5)
            {
                value = 10;
            }
            if (count >= 15)
            {
                yield return new WaitForSeconds(0.05f);
            }
            else if (count >= 5)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                yield return new WaitForSeconds(0.3f);
            }
        }
    }

    private IEnumerator PressContinueSubtractCount()
    {
        // Same pattern as adding, but slower: 0.5 s waits, then 0.2 s from the fifth step with
        // later steps of 10, then 0.05 s from the fifteenth.
        int count = 0;
        int value = 1;

        while (SubtractCount(value))
        {
            if (++count == 5)
            {
                value = 10;
            }
            if (count >= 15)
            {
                yield return new WaitForSeconds(0.05f);
            }
            else if (count >= 5)
            {
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    public bool AddCount(int count)
    {
        bool ret = false;

        // Without a selection the message appears, the count drops to 0 and the repeat loop stops
        // at once.
        if (m_selectedRealIndex < 0)
        {
            UIManager.Inst.Popup_Message(TextEnum.Trade_NoneSelectItem);
            m_selectedItemCount = 0;
        }
        else
        {
            int maxCount = m_tradeItemInfoList[m_selectedRealIndex].InvenCount;
            int temp = m_selectedItemCount + count;

            // Items that are not multi-select are held at one: from 0, adding 1 still reaches the
            // branches below and succeeds, while the next step stops at 1.
            if (!m_isMultiSelectItem && m_selectedItemCount + count > 1)
            {
                m_selectedItemCount = 1;
            }
            // 기존 카운트 + 더할 카운트 > MaxCount
            else if (temp > maxCount)          
            {
                // Clamped to the owned count, and returning false stops the repeat; e.g. 20 + 10
                // with 23 owned gives 23.
                m_selectedItemCount = maxCount;
            }
            else
            {
                m_selectedItemCount = temp;
                // Only a full step counts as success.
                ret = true;
            }
        }

        m_ItemCountInput.value = m_selectedItemCount.ToString();
        m_itemCountLabel.text = m_selectedItemCount.ToString();

        return ret;
    }

    public bool SubtractCount(int count)
    {
        if (m_selectedRealIndex < 0)
        {
            UIManager.Inst.Popup_Message(TextEnum.Trade_NoneSelectItem);
            return false;
        }

        int temp = m_selectedItemCount - count;

        // The count never goes below one piece; e.g. 7 - 10 gives 1 and ends the repeat.
        if (temp < 1)
        {
            m_selectedItemCount = 1;
            m_ItemCountInput.value = m_selectedItemCount.ToString();
            m_itemCountLabel.text = m_selectedItemCount.ToString();
            return false;
        }
        else
        {
            m_selectedItemCount = temp;
            m_ItemCountInput.value = m_selectedItemCount.ToString();
            m_itemCountLabel.text = m_selectedItemCount.ToString();
            return true;
        }
    }

    public void SetCount(string _count)
    {
        if (m_selectedRealIndex == -1)
            return;

        int temp = 0;

        // Text that is not an int, including a number too large for int, falls back to 1.
        if (int.TryParse(_count, out temp) == false)
        {
            m_selectedItemCount = 1;
            m_ItemCountInput.value = "1";
            m_itemCountLabel.text = "1";
            return;
        }

        int maxCount = m_tradeItemInfoList[m_selectedRealIndex].InvenCount;

        // Values above the owned count are clamped and then still pass the single-item check
        // below, while zero and negatives become 1 with a message.
        if (temp > maxCount)
        {
            temp = maxCount;
        }
        else if (temp < 0)
        {
            m_selectedItemCount = 1;
            m_ItemCountInput.value = "1";
            m_itemCountLabel.text = "1";
            UIManager.Inst.Popup_Message(TextEnum.Trade_NegativeNumber);
            return;
        }
        else if (temp == 0)
        {
            m_selectedItemCount = 1;
            m_ItemCountInput.value = "1";
            m_itemCountLabel.text = "1";
            UIManager.Inst.Popup_Message(TextEnum.Trade_MinTradeCount);
            return;
        }

        if (!m_isMultiSelectItem && temp > 1)
        {
            m_selectedItemCount = 1;
            m_ItemCountInput.value = "1";
            m_itemCountLabel.text = "1";
            return;
        }

        m_selectedItemCount = temp;
        m_ItemCountInput.value = temp.ToString();
        m_itemCountLabel.text = temp.ToString();
    }

    public void TouchInputArea()
    {
        // The price field can only be focused after an item is chosen.
        if (m_selectedWrapIndex == -1)
        {
            UIManager.Inst.Popup_Message(TextEnum.Trade_NoneSelectItem);
            return;
        }
        m_TradePriceInput.isSelected = true;
    }

    public void SetPrice(string _price)
    {
        if (m_selectedRealIndex == -1)
            return;

        int temp = 0;
        // Unparseable input resets the price to 0, which Trade later rejects.
        if (int.TryParse(_price, out temp) == false)
        {
            m_tradePrice = 0;
            m_TradePriceInput.value = "0";
            m_tradePriceLabel.text = "0";
            return;
        }
        if (temp < 0)
        {
            m_tradePrice = 0;
            m_TradePriceInput.value = "0";
            m_tradePriceLabel.text = "0";
            UIManager.Inst.Popup_Message(TextEnum.Trade_NegativeNumber);
            return;
        }

        int money = PlayerInfo.Inst.GameMoney;

        // Caps the price so the local player's money plus the price stays at LIMIT_BEAT; e.g. with
        // 99,990,000 money, 50,000 becomes 9,999.
        if(money + temp > LIMIT_BEAT)
        {
            temp = LIMIT_BEAT - money;
            UIManager.Inst.Popup_Message(TextEnum.Trade_OverLimitBeat);
        }

        m_tradePrice = temp;
        m_TradePriceInput.value = temp.ToString();
        m_tradePriceLabel.text = temp.ToString();
    }
}
