/*
 * Runs a select-box choice: Popup loads the box's choice list and opens the shared item-select
 * popup, a tapped slot is confirmed through a Yes/No popup, and a Yes sends ItemUse_SelectBox for
 * that slot. The reply arrives through EventHub's OnSelectBoxSuccess, which closes the popup and
 * destroys this GameObject. Three flags record what is currently held (touch blocked, select popup
 * open, Yes/No handler subscribed), so OnDestroy can undo exactly that if the object goes away
 * partway through.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


// 선택 박스의 Base
public class SelectBoxUI : MonoBehaviour
{
    /// <summary>
    /// Box item ID taken from Popup; it is sent with the chosen slot and compared with the ID in
    /// success events.
    /// </summary>
    int ItemID = 0;                                         // 아이템 ID 

    protected List<BoxItemInfo> m_List = null;              // 리스트
    /// <summary>
    /// Kept between ClickItem and the Yes answer, because the Yes/No callback carries only a bool.
    /// </summary>
    private   int m_SelectSlot = 0;                         // 선택한 슬롯

    private string m_BoxName = string.Empty;               // 선택한 아이템의 이름을 넘겨주기 위한 변수

    /// <summary>
    /// Each flag is set when its resource is taken and cleared when it is released, so OnDestroy
    /// restores only what is still outstanding.
    /// </summary>
    bool m_isBlockTouch       = false;                      // HUD 블록 방지용
    bool m_isOpenSelectBox    = false;                      // 선택 팝업이 열렸는지
    bool m_isOpenYesNoPopup   = false;                      // YES or NO 선택창이 열렸는지

    private void Awake()
    {
        // Subscribed in Awake, before any Popup call, and removed in OnDestroy.
        EventHub.Inst.OnSelectBoxSuccess += Inst_OnSelectBoxSuccess;
    }

    private void OnDestroy()
    {
        EventHub.Inst.OnSelectBoxSuccess -= Inst_OnSelectBoxSuccess;

        // Covers destruction while the popup is still loading; otherwise UI touch would stay
        // disabled.
        if (m_isBlockTouch == true)
        {
            TouchCtrl.setTouchUI(true);
        }
        if (m_isOpenSelectBox == true)
        {
            UIManager.Inst.PopupClose(UITYPE.POPUP_ITEMSELECT);
        }
        if (m_isOpenYesNoPopup == true)
        {
            EventHub.Inst.OnYesOrNoSquence -= this.Inst_OnYesOrNoSquence;
        }
    }

    /// <summary>
    /// m_List comes from ItemManager for _id, and _itemName is passed on to PopupItemSelect.Init.
    /// </summary>
    public void Popup(int _id, string _itemName)
    {
        ItemID      = _id;
        m_BoxName   = _itemName;

        m_List      = ItemManager.Item.GetSelectBox(ItemID);
        OpenItemView();
    }

    protected void OpenItemView()
    {
        StartCoroutine(Co_SelectItemBox());
    }

    /// <summary>
    /// 선택상자를 여는 코루틴
    /// </summary>
    IEnumerator Co_SelectItemBox()
    {
        // Touch is blocked while the popup loads, so nothing reacts until its handlers are
        // attached.
        TouchCtrl.setTouchUI(false);
        m_isBlockTouch      = true;
        m_isOpenSelectBox   = true;

        // UI띄우기

        UIManager.Inst.PopupUI(UITYPE.POPUP_ITEMSELECT);
        
        // Waits frame by frame until UIManager reports the popup as loaded; UIObj is read only
        // after that.
        while (!UIManager.Inst.Loaded(UITYPE.POPUP_ITEMSELECT))
        {
            yield return Yielders.EndOfFrame;
        }

        PopupItemSelect scrpt = UIManager.Inst.UIObj(UITYPE.POPUP_ITEMSELECT).GetComponent<PopupItemSelect>();
        scrpt.Init(m_List, m_BoxName, ItemSelectPopupType.SelectBox);
        scrpt.SetTouchType(ItemSelectTouchType.Touch);
        // These handlers route the popup's close action and item taps back to this object.
        scrpt.OnCallClose       += CloseSelectBox;
        scrpt.OnCallClickItem   += ClickItem;

        TouchCtrl.setTouchUI(true);
        m_isBlockTouch = false;
    }

    // 아이템을 클릭했다.
    private void ClickItem(int _slot)
    {
        // A slot at or past the end of the list is logged and answered with an error message
        // popup, and no Yes/No popup opens.
        if (m_List.Count <= _slot)
        {
            DEBUG.Log(@"선택한 슬롯이 선택상자 목록을 초과하였습니다.");

            UIManager.Inst.Popup_Message(TextEnum.Collection_RegisterFailure);

            return;
        }

        m_SelectSlot = _slot;

        // 아이템 이름을 구해보자
        string selUseItemName = string.Empty;

        // Currency-like types use the localized label, a space, and ItemSeq, which here is the
        // amount. Item types look up ItemSeq in their table and use its name, falling back to an
        // empty string with a log entry when it is missing. Any other type leaves the name empty.
        switch (m_List[_slot].ItemType)
        {
            case eItemType.Item_Beat:
                selUseItemName = string.Format(@"{0} {1}", TextManager.Inst.GetText(TextEnum.Beat), m_List[_slot].ItemSeq);
                break;
            case eItemType.Item_Exp:
                selUseItemName = string.Format(@"{0} {1}", TextManager.Inst.GetText(TextEnum.Exp), m_List[_slot].ItemSeq);
                break;
            case eItemType.Item_Love:
                selUseItemName = string.Format(@"{0} {1}", TextManager.Inst.GetText(TextEnum.Couple), m_List[_slot].ItemSeq);
                break;
            case eItemType.Item_LuckyCoin:
                selUseItemName = string.Format(@"{0} {1}", TextManager.Inst.GetText(TextEnum.LuckyCoin), m_List[_slot].ItemSeq);
                break;
            case eItemType.Item_Gold:
                selUseItemName = string.Format(@"{0} {1}", TextManager.Inst.GetText(TextEnum.Gold), m_List[_slot].ItemSeq);
                break;
            case eItemType.Item_Cash:
                selUseItemName = string.Format(@"{0} {1}", TextManager.Inst.GetText(TextEnum.Cash), m_List[_slot].ItemSeq);
                break;
            case eItemType.Item_Parts:
                {
                    PartsInfo ti = ItemManager.Item.GetPartsItem(m_List[_slot].ItemSeq);
                    if (ti != null)
                    {
                        selUseItemName = ti.ItemName;
                    }
                    else
                    {
                        selUseItemName = string.Empty;
                        DEBUG.Log(string.Format(@"해당하는 아이템이 없습니다. {0} : {1}", m_List[_slot].ItemType, m_List[_slot].ItemSeq));
                    }
                }
                break;
            case eItemType.Item_Acce:
                {
                    AccessoryInfo ti = ItemManager.Item.GetAccItem(m_List[_slot].ItemSeq);
                    if (ti != null)
                    {
                        selUseItemName = ti.ItemName;
                    }
                    else
                    {
                        selUseItemName = string.Empty;
                        DEBUG.Log(string.Format(@"해당하는 아이템이 없습니다. {0} : {1}", m_List[_slot].ItemType, m_List[_slot].ItemSeq));
                    }
                }
                break; 
            case eItemType.Item_Gene:
                {
                    GeneralInfo ti = ItemManager.Item.GetGeneralItem(m_List[_slot].ItemSeq);
                    if (ti != null)
                    {
                        selUseItemName = ti.ItemName;
                    }
                    else
                    {
                        selUseItemName = string.Empty;
                        DEBUG.Log(string.Format(@"해당하는 아이템이 없습니다. {0} : {1}", m_List[_slot].ItemType, m_List[_slot].ItemSeq));
                    }
                }
                break;
            case eItemType.Item_Set:
                {
                    SetInfo ti = ItemManager.Item.GetSetItem(m_List[_slot].ItemSeq);
                    if (ti != null)
                    {
                        selUseItemName = ti.ItemName;
                    }
                    else
                    {
                        selUseItemName = string.Empty;
                        DEBUG.Log(string.Format(@"해당하는 아이템이 없습니다. {0} : {1}", m_List[_slot].ItemType, m_List[_slot].ItemSeq));
                    }
                }
                break; 
            case eItemType.Item_Material:
                {
                    MaterialInfo ti = ItemManager.Item.GetMaterialInfo(m_List[_slot].ItemSeq);
                    if (ti != null)
                    {
                        selUseItemName = ti.ItemName;
                    }
                    else
                    {
                        selUseItemName = string.Empty;
                        DEBUG.Log(string.Format(@"해당하는 아이템이 없습니다. {0} : {1}", m_List[_slot].ItemType, m_List[_slot].ItemSeq));
                    }
                }
                break;
            case eItemType.Item_Blueprint:
                {
                    BlueprintInfo ti = ItemManager.Item.GetBlueprintInfo(m_List[_slot].ItemSeq);
                    if (ti != null)
                    {
                        selUseItemName = ti.ItemName;
                    }
                    else
                    {
                        selUseItemName = string.Empty;
                        DEBUG.Log(string.Format(@"해당하는 아이템이 없습니다. {0} : {1}", m_List[_slot].ItemType, m_List[_slot].ItemSeq));
                    }
                }
                break; 
            case eItemType.Item_Couple:
                {
                    CoupleInfo ti = ItemManager.Item.GetCoupleInfo(m_List[_slot].ItemSeq);
                    if (ti != null)
                    {
                        selUseItemName = ti.ItemName;
                    }
                    else
                    {
                        selUseItemName = string.Empty;
                        DEBUG.Log(string.Format(@"해당하는 아이템이 없습니다. {0} : {1}", m_List[_slot].ItemType, m_List[_slot].ItemSeq));
                    }
                }
                break; 
            // Both coupon types read the same coupon table.
            case eItemType.Item_Coupon:
            case eItemType.Item_Coupon_ALL:
                {
                    CouponTableInfo ti = ItemManager.Item.GetCouponInfo(m_List[_slot].ItemSeq);
                    if (ti != null)
                    {
                        selUseItemName = ti.ItemName;
                    }
                    else
                    {
                        selUseItemName = string.Empty;
                        DEBUG.Log(string.Format(@"해당하는 아이템이 없습니다. {0} : {1}", m_List[_slot].ItemType, m_List[_slot].ItemSeq));
                    }
                }
                break; 
            default:
                break;
        }

        // The Yes/No answer comes back through OnYesOrNoSquence rather than a callback argument,
        // so the handler and its flag are set right after the popup opens.
        UIManager.Inst.Popup_YesOrNo(TextEnum.SelectBox_PopupString, selUseItemName, null);
        EventHub.Inst.OnYesOrNoSquence      += this.Inst_OnYesOrNoSquence;
        m_isOpenYesNoPopup                  = true;
    }

    void Inst_OnYesOrNoSquence(bool _isYes)
    {
        // Unsubscribes first so the handler runs once per popup; a No answer leaves the select
        // popup open for another choice.
        EventHub.Inst.OnYesOrNoSquence -= this.Inst_OnYesOrNoSquence;

        m_isOpenYesNoPopup = false;

        if (_isYes == true)
        {
            // Sends the request; the popup stays open until OnSelectBoxSuccess arrives.
            ItemManager.Func.ItemUse_SelectBox(ItemID, m_SelectSlot);
        }
    }

    // 아이템 선택이 성공함
    private void Inst_OnSelectBoxSuccess(int _id, bool _isSuccess)
    {
        // A different ID is only logged; the popup closes either way, and _isSuccess is not
        // checked.
        if (ItemID != _id)
        {
            DEBUG.Log(string.Format("요청한 ID와 다른 ID정보가 들어왔습니다.\n요청 : {0}\n받음 : {1}", ItemID, _id));
        }

        CloseSelectBox();
    }

    // 아이템 선택창을 닫음
    private void CloseSelectBox()
    {
        // Clears m_isOpenSelectBox before Destroy so OnDestroy does not close the popup a second
        // time.
        UIManager.Inst.PopupClose(UITYPE.POPUP_ITEMSELECT);
        m_isOpenSelectBox = false;

        // Destroying the object triggers OnDestroy, which removes the event handlers.
        Destroy(gameObject);
    }
}
