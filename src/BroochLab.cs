/*
 * Runs a brooch composition panel in which a brooch and three jewels go into four slots. Each
 * jewel adds its min–max range to one of five stats, which are shown as text and fill gauges and
 * are capped. AddItem, the RemoveItem methods and SetStateValue keep the slot fields, the running
 * sums and the inventory UI's list in step. OnFusion sends the brooch slot and the jewel IDs to
 * the server, and RecvFusionResult reads the rolled stats and starts Animation, which refreshes
 * three inventories, pops up the result and writes the stat line. While that runs, m_isWait blocks
 * OnOk and OnBoast; afterwards the boost button either uses a boost item on the just-composed
 * brooch or opens a buying window.
 */
using UnityEngine;
using System.Collections;

public class BroochLab : MonoBehaviour
{
    /// <summary>
    /// Icon1 shows the brooch and Icon2–Icon4 show jewel slots 1–3; each becomes active only when
    /// its texture callback arrives.
    /// </summary>
    public UITexture Icon1;
    public UITexture Icon2;
    public UITexture Icon3;
    public UITexture Icon4;
    /// <summary>
    /// Jewel1–Jewel5 and Value1–Value5 are paired by stat in the order beat, exp, fam, couple,
    /// coin; each gauge fills as that stat's max sum approaches its cap.
    /// </summary>
    public UISprite Jewel1;
    public UISprite Jewel2;
    public UISprite Jewel3;
    public UISprite Jewel4;
    public UISprite Jewel5;
    public UILabel Value1;
    public UILabel Value2;
    public UILabel Value3;
    public UILabel Value4;
    public UILabel Value5;

    /// <summary>
    /// Result popup: Animation fades its alpha in and scales the base transform, while OnOk and
    /// Init hide it again by setting alpha to zero.
    /// </summary>
    public UIPanel PopupPanel;
    public Transform PopupBaseTransform;
    public UITexture ResultItemIcon;

    public UIButton BoastButton;

    public UILabel StateLabel;
    public UILabel BoastLabel;

    public TweenRotation EffectRotation;

    private InventoryUI m_invenUI;


    #region Brooch

    /// <summary>
    /// Brooch slot; the three material fields are filled in order 1, 2, 3 by AddItem.
    /// </summary>
    ItemTableClass m_brooch;

    ItemTableClass m_material1;
    ItemTableClass m_material2;
    ItemTableClass m_material3;

    #endregion

    /// <summary>
    /// Created in Awake with RecvFusionResult as its callback, so compose replies arrive there.
    /// </summary>
    private NetComponent_Compose m_netcomponentCompose;

    #region Value

    /// <summary>
    /// Running sums of the Min values of every placed jewel, per stat; SetStateValue keeps each
    /// matching max sum at or under its cap (beat 60, exp 60, fam 3, couple 6, coin 90), and Reset
    /// zeroes them.
    /// </summary>
    int valueBeatMin = 0;
    int valueExpMin = 0;
    int valueCoupleMin = 0;
    int valueFamMin = 0;
    int valueCoinMin = 0;

    int valueBeatMax = 0;
    int valueExpMax = 0;
    int valueCoupleMax = 0;
    int valueFamMax = 0;
    int valueCoinMax = 0;

    #endregion

    #region Result Value

    /// <summary>
    /// Rolled values of the last successful composition, stored at the end of Animation.
    /// </summary>
    uint m_beat = 0;
    uint m_exp = 0;
    uint m_couple = 0;
    uint m_fam = 0;
    uint m_coin = 0;


    #endregion


    // 아이템 부스팅을 갖고 있는지
    bool m_haveBoastItem = false;

    // 대기중
    bool m_isWait = false;
    /// <summary>
    /// True from the moment a successful result arrives until the popup's scale animation finishes.
    /// </summary>
    public bool IsWait
    {
        get { return m_isWait; }
    }

    /// <summary>
    /// Handle of the running Animation so Init can stop it; Animation clears it when done.
    /// </summary>
    Coroutine m_coroutine;

    /// <summary>
    /// Brooch slot number captured before Reset clears m_brooch, so a later boost targets the
    /// brooch that was just composed.
    /// </summary>
    int m_preBroochSlotNumber;

    void Awake()
    {
        m_netcomponentCompose = new NetComponent_Compose();
        m_netcomponentCompose.ResultCallback = RecvFusionResult;
    }
#region Brooch Function
    public void Init(InventoryUI inven)
    {
        m_invenUI = inven;

        // Stopping a composition animation mid-way would otherwise leave the loading overlay up
        // and m_isWait set, keeping OnOk and OnBoast locked.
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
            m_coroutine = null;
            m_isWait = false;

            NetLoading.Inst.EndLoadingImmediately();
        }


        EffectRotation.enabled = false;
        PopupPanel.alpha = 0.0f;

        Reset();
    }

    // 브로치 초기화
    void Reset()
    {
        // Reset clears gauges, labels, sums and slot fields but only hides the icons, so their
        // textures remain; Animation relies on this to copy Icon1's texture. The inventory UI's
        // list is not cleared here.
        Jewel1.fillAmount = 0.0f;
        Jewel2.fillAmount = 0.0f;
        Jewel3.fillAmount = 0.0f;
        Jewel4.fillAmount = 0.0f;
        Jewel5.fillAmount = 0.0f;

        // 스텟 업!
        StateLabel.text = Value1.text = Value2.text = Value3.text = Value4.text = Value5.text = string.Empty;

        // 값 초기화
        valueBeatMin = valueExpMin = valueCoupleMin = valueFamMin = valueCoinMin = 0;
        valueBeatMax = valueExpMax = valueCoupleMax = valueFamMax = valueCoinMax = 0;

        m_brooch = m_material1 = m_material2 = m_material3 = null;

        Icon1.gameObject.SetActive(false);
        Icon2.gameObject.SetActive(false);
        Icon3.gameObject.SetActive(false);
        Icon4.gameObject.SetActive(false);

        SetBoastItemCount();
    }

    /// <summary>
    /// 브로치 부스트 아이템 갯수를 계산한다.
    /// </summary>
    void SetBoastItemCount()
    {
        // The boost item count in the general inventory picks the button look: buy sprites at
        // zero, boast sprites plus the count otherwise. BoastLabel is only written when the count
        // is non-zero.
        int count = ItemManager.Inventory.GetItemCount(TABLE_TYPE.GENERAL, GameDefine.BoastBroochBroadCast);

        // 부스팅 아이템이 없음!
        if (count == 0)
        {
            BoastButton.normalSprite = "brooch_result_btn_buy";
            BoastButton.pressedSprite = "brooch_result_btn_buy_click";

            m_haveBoastItem = false;
        }
        // 있음!
        else
        {
            BoastButton.normalSprite = "brooch_result_btn_boast";
            BoastButton.pressedSprite = "brooch_result_btn_boast_click";

            BoastLabel.text = count.ToString();

            m_haveBoastItem = true;
        }
    }

    // 브로치, 보석 아이템을 추가한다.
    public bool AddItem(ItemTableClass item, ItemInfo info)
    {
        // Returns true when the item was placed, and false when a brooch is toggled out, a jewel
        // is rejected, or the table type is neither accessory nor material.
        switch (item.TableType)
        {
            // 브로치
            case TABLE_TYPE.ACCESSORY:

                if (m_brooch == null)
                {
                    m_brooch = item;

                    // The icon loads asynchronously and SetItem1Texture shows it when it arrives.
                    int Key = AssetBundleLoader.Inst.ID;

                    AssetBundleLoader.Inst.LoadTexture(info.IconABInfo, info.IconABInfo.Path, Key, SetItem1Texture);
                }
                else
                {
                    // 동일 아이템이라면 아이템만 다시 내린다.
                    if (m_brooch.SlotNum == item.SlotNum)
                    {
                        // Picking the brooch that already sits in the slot takes it out instead,
                        // and false tells the caller nothing was added.
                        RemoveItem1();
                        return false;
                    }
                    else
                    {
                        // A different brooch replaces the current one; RemoveItem1 reloads the
                        // inventory before the new icon starts loading.
                        RemoveItem1();
                        m_brooch = item;

                        int Key = AssetBundleLoader.Inst.ID;

                        AssetBundleLoader.Inst.LoadTexture(info.IconABInfo, info.IconABInfo.Path, Key, SetItem1Texture);
                    }
                }
                break;

            // 보석
            case TABLE_TYPE.MATERIAL:
                
                // A jewel goes into the first empty material slot, and the same jewel ID may fill
                // several slots if the inventory holds enough copies.
                if (m_material1 == null)
                {
                    // haveCount counts the other slots already holding this jewel ID. For example,
                    // with InvenCount 2 and both other slots holding it, 2 <= 2 rejects the jewel;
                    // with only one other slot holding it, 2 > 1 accepts it.
                    int haveCount = 0;
                    if (m_material2 != null && m_material2.ID == item.ID)
                        ++haveCount;

                    if (m_material3 != null && m_material3.ID == item.ID)
                        ++haveCount;

                    // 넣을려는 보석 아이템 수보다 인벤토리 보석 아이템 수가 많을 때만 가능
                    if (info.InvenCount <= haveCount)
                    {
                        // 추가하려는 보석이 부족합니다.
                        UIManager.Inst.Popup_Message(TextEnum.NotEnoughJewel);
                        return false;
                    }

                    // The stat check runs before the slot is assigned, so a cap overflow leaves
                    // the slot empty and nothing is reported to the inventory UI.
                    if (!SetStateValue(item, true))
                        return false;

                    m_material1 = item;
                    m_invenUI.AddBroochLabItemList(item.ID);

                    int Key = AssetBundleLoader.Inst.ID;

                    AssetBundleLoader.Inst.LoadTexture(info.IconABInfo, info.IconABInfo.Path, Key, SetItem2Texture);
                }
                else if (m_material2 == null)
                {
                    int haveCount = 0;
                    if (m_material1 != null && m_material1.ID == item.ID)
                        ++haveCount;

                    if (m_material3 != null && m_material3.ID == item.ID)
                        ++haveCount;

                    // 넣을려는 보석 아이템 수보다 인벤토리 보석 아이템 수가 많을 때만 가능
                    if (info.InvenCount <= haveCount)
                    {
                        // 추가하려는 보석이 부족합니다.
                        UIManager.Inst.Popup_Message(TextEnum.NotEnoughJewel);
                        return false;
                    }

                    // Same order as slot 1: count check, then stat check, then assignment and icon
                    // load.
                    if (!SetStateValue(item, true))
                        return false;

                    m_material2 = item;
                    m_invenUI.AddBroochLabItemList(item.ID);

                    int Key = AssetBundleLoader.Inst.ID;

                    AssetBundleLoader.Inst.LoadTexture(info.IconABInfo, info.IconABInfo.Path, Key, SetItem3Texture);
                }
                else if (m_material3 == null)
                {
                    int haveCount = 0;
                    if (m_material2 != null && m_material2.ID == item.ID)
                        ++haveCount;

                    if (m_material1 != null && m_material1.ID == item.ID)
                        ++haveCount;

                    // 넣을려는 보석 아이템 수보다 인벤토리 보석 아이템 수가 많을 때만 가능
                    if (info.InvenCount <= haveCount)
                    {
                        // 추가하려는 보석이 부족합니다.
                        UIManager.Inst.Popup_Message(TextEnum.NotEnoughJewel);
                        return false;
                    }

                    // Same order as slot 1: count check, then stat check, then assignment and icon
                    // load.
                    if (!SetStateValue(item, true))
                        return false;

                    m_material3 = item;
                    m_invenUI.AddBroochLabItemList(item.ID);

                    int Key = AssetBundleLoader.Inst.ID;

                    AssetBundleLoader.Inst.LoadTexture(info.IconABInfo, info.IconABInfo.Path, Key, SetItem4Texture);
                }

                break;
            default: return false;
        }

        return true;

    }

    /// <summary>
    /// True if any of the four slots holds an item with this table type and inventory slot number;
    /// matching here is by slot, while AddItem's duplicate count compares item IDs.
    /// </summary>
    public bool ContainMaterialList(TABLE_TYPE type, int slot)
    {
        if (m_brooch != null && m_brooch.TableType == type && m_brooch.SlotNum == slot)
            return true;

        if (m_material1 != null && m_material1.TableType == type && m_material1.SlotNum == slot)
            return true;

        if (m_material2 != null && m_material2.TableType == type && m_material2.SlotNum == slot)
            return true;

        if (m_material3 != null && m_material3.TableType == type && m_material3.SlotNum == slot)
            return true;

        return false;
    }

    /// <summary>
    /// Adds (isAdd true) or subtracts the jewel's min–max range on its stat, then refreshes that
    /// stat's label and gauge; returns false, with the sums restored, when the new max would pass
    /// the cap.
    /// </summary>
    bool SetStateValue(ItemTableClass item, bool isAdd)
    {
        // JewelInfo supplies the stat type and range; the item info is read only for the name
        // shown in the over-cap popup.
        JewelInfo info = ItemManager.Item.GetJewelInfo(item.ID);
        ItemInfo iteminfo = ItemManager.Item.GetItemInfo(item.TableType, item.ID);

        switch (info.StateType)
        {
            case STATE_TYPE.BEAT:
                valueBeatMin += !isAdd ? -info.Min : info.Min;
                valueBeatMax += !isAdd ? -info.Max : info.Max;

                // An overflow is undone by applying the opposite change. For example, a beat max
                // of 40 plus a jewel max of 25 gives 65 > 60, so the sums return to their old
                // values and false is returned; exactly 60 is allowed.
                if (60 < valueBeatMax)
                {
                    valueBeatMin += isAdd ? -info.Min : info.Min;
                    valueBeatMax += isAdd ? -info.Max : info.Max;
                    
                    UIManager.Inst.Popup_Message(TextEnum.OverStateValueThisItem, iteminfo.ItemName);
                    return false;
                }

                // The label is blank while the max sum is zero; the fill is max over cap, for
                // example 45 / 60 = 0.75.
                Value1.text = (valueBeatMax == 0) ? string.Empty : valueBeatMin + "~" + valueBeatMax + "%";
                Jewel1.fillAmount = (float)valueBeatMax / 60.0f;
                break;

            case STATE_TYPE.EXP:
                valueExpMin += !isAdd ? -info.Min : info.Min;
                valueExpMax += !isAdd ? -info.Max : info.Max;

                if (60 < valueExpMax)
                {
                    valueExpMin += isAdd ? -info.Min : info.Min;
                    valueExpMax += isAdd ? -info.Max : info.Max;

                    UIManager.Inst.Popup_Message(TextEnum.OverStateValueThisItem, iteminfo.ItemName);
                    return false;
                }

                Value2.text = (valueExpMax == 0) ? string.Empty : valueExpMin + "~" + valueExpMax + "%";
                Jewel2.fillAmount = (float)valueExpMax / 60.0f;
                break;

            case STATE_TYPE.FAM:
                valueFamMin += !isAdd ? -info.Min : info.Min;
                valueFamMax += !isAdd ? -info.Max : info.Max;

                // Fam and couple use small caps of 3 and 6 and show a P suffix instead of a
                // percent sign.
                if (3 < valueFamMax)
                {
                    valueFamMin += isAdd ? -info.Min : info.Min;
                    valueFamMax += isAdd ? -info.Max : info.Max;

                    UIManager.Inst.Popup_Message(TextEnum.OverStateValueThisItem, iteminfo.ItemName);
                    return false;
                }

                Value3.text = (valueFamMax == 0) ? string.Empty : valueFamMin + "~" + valueFamMax + "P";
                Jewel3.fillAmount = (float)valueFamMax / 3.0f;
                break;

            case STATE_TYPE.COUPLE:
                valueCoupleMin += !isAdd ? -info.Min : info.Min;
                valueCoupleMax += !isAdd ? -info.Max : info.Max;

                if (6 < valueCoupleMax)
                {
                    valueCoupleMin += isAdd ? -info.Min : info.Min;
                    valueCoupleMax += isAdd ? -info.Max : info.Max;

                    UIManager.Inst.Popup_Message(TextEnum.OverStateValueThisItem, iteminfo.ItemName);
                    return false;
                }

                Value4.text = (valueCoupleMax == 0) ? string.Empty : valueCoupleMin + "~" + valueCoupleMax + "P";
                Jewel4.fillAmount = (float)valueCoupleMax / 6.0f;
                break;

            case STATE_TYPE.COIN:
                valueCoinMin += !isAdd ? -info.Min : info.Min;
                valueCoinMax += !isAdd ? -info.Max : info.Max;

                // Coin has the largest cap, 90, so a max sum of 45 fills the gauge halfway.
                if (90 < valueCoinMax)
                {
                    valueCoinMin += isAdd ? -info.Min : info.Min;
                    valueCoinMax += isAdd ? -info.Max : info.Max;

                    UIManager.Inst.Popup_Message(TextEnum.OverStateValueThisItem, iteminfo.ItemName);
                    return false;
                }

                Value5.text = (valueCoinMax == 0) ? string.Empty : valueCoinMin + "~" + valueCoinMax + "%";
                Jewel5.fillAmount = (float)valueCoinMax / 90.0f;
                break;
            // A stat type outside the five changes nothing and makes the add fail.
            default:
                return false;
        }

        return true;
            
    }


    // 아이템 1 텍스쳐
    void SetItem1Texture(Texture texture, string str)
    {
        Icon1.mainTexture = texture;
        Icon1.gameObject.SetActive(true);
    }

    // 아이템 2 텍스쳐
    void SetItem2Texture(Texture texture, string str)
    {
        Icon2.mainTexture = texture;
        Icon2.gameObject.SetActive(true);
    }

    // 아이템 3 텍스쳐
    void SetItem3Texture(Texture texture, string str)
    {
        Icon3.mainTexture = texture;
        Icon3.gameObject.SetActive(true);
    }

    // 아이템 4 텍스쳐
    void SetItem4Texture(Texture texture, string str)
    {
        Icon4.mainTexture = texture;
        Icon4.gameObject.SetActive(true);
    }

    // 아이템 1을 뺀다.
    public void RemoveItem1()
    {
        // Removing the brooch touches no stat sums, since a brooch never added any.
        m_brooch = null;
        Icon1.gameObject.SetActive(false);

        m_invenUI.ReloadItem();
    }
    // 아이템 2을 뺀다.
    public void RemoveItem2()
    {
        // The jewel's range is subtracted while m_material1 is still set, and its ID is read
        // before the field is cleared, so this order matters.
        SetStateValue(m_material1, false);

        Icon2.gameObject.SetActive(false);
        m_invenUI.RemoveBroochLabItemList(m_material1.ID);
        m_material1 = null;

        m_invenUI.ReloadItem();
    }
    // 아이템 3을 뺀다.
    public void RemoveItem3()
    {
        // Same sequence as RemoveItem2, for material slot 2.
        SetStateValue(m_material2, false);

        Icon3.gameObject.SetActive(false);
        m_invenUI.RemoveBroochLabItemList(m_material2.ID);
        m_material2 = null;

        m_invenUI.ReloadItem();
    }
    // 아이템 4를 뺀다.
    public void RemoveItem4()
    {
        // Same sequence as RemoveItem2, for material slot 3.
        SetStateValue(m_material3, false);

        Icon4.gameObject.SetActive(false);
        m_invenUI.RemoveBroochLabItemList(m_material3.ID);
        m_material3 = null;

        m_invenUI.ReloadItem();
    }

    // 합성버튼을 눌렀을 때
    public void OnFusion()
    {
        // Composition needs the brooch and all three jewel slots filled before anything is sent.
        if (m_brooch == null)
        {
            // 합성할 브로치를 선택해주세요.
            UIManager.Inst.Popup_Message(TextEnum.PleaseSelectBrooch);
            return;
        }

        if (m_material1 == null || m_material2 == null || m_material3 == null)
        {
            // 합성할 보석을 모두 선택해주세요
            UIManager.Inst.Popup_Message(TextEnum.PleaseSelectJewel);
            return;
        }

        // The loading overlay stays up until the reply is handled: RecvFusionResult ends it on
        // failure or unexpected packet types, and Animation ends it after the inventory refreshes.
        NetLoading.Inst.StartLoading();
        // The server receives the brooch's inventory slot number and the three jewel item IDs.
        m_netcomponentCompose.RequestCompose(m_brooch.SlotNum, new int[] { m_material1.ID, m_material2.ID, m_material3.ID });
    }

    // 합성결과를 받는다.
    void RecvFusionResult(byte type, Packet pac)
    {
        switch (type)
        {
            case 

            NetResult.COMPOSE:

                byte result = pac.ReadAsUInt08();
                // 성공
                if (result == 1)
                {
                    // Values are read in packet order exp, beat, couple, fam, coin, while
                    // Animation's parameters are beat, exp, fam, couple, coin, so the arguments
                    // are reordered in the call below.
                    uint expValue = pac.ReadAsUInt32();                 //경험치
                    uint mileageValue = pac.ReadAsUInt32();             //비트
                    uint coupleValue = pac.ReadAsUInt32();              //애착
                    uint famValue = pac.ReadAsUInt32();                 //친밀도
                    uint rewardCoinsValue = pac.ReadAsUInt32();         //코인

                    
                    // Set before the coroutine starts so OnOk and OnBoast are ignored until the
                    // popup animation ends.
                    m_isWait = true;
                    m_coroutine = StartCoroutine(Animation(mileageValue, expValue, famValue, coupleValue, rewardCoinsValue));
                }
                // 실패
                else
                {
                    NetLoading.Inst.EndLoadingImmediately();
                }
                
                break;

            default:
                NetLoading.Inst.EndLoadingImmediately();
                break;
        }
    }

    IEnumerator Animation(uint beat, uint exp, uint fam, uint couple, uint coin)
    {
        // Must be read before Reset sets m_brooch to null.
        m_preBroochSlotNumber = m_brooch.SlotNum;

        // 초기화를 해준다.
        Reset();

        // 유저 정보를 갱신해준다.
        ItemManager.UpdateUserInfo(USERINFO_TYPE.ACC_INVEN);

        // Each inventory refresh is waited out, polling ItemManager.m_isNowUpdating every frame,
        // before the next starts: accessory, then material, then general.
        while (ItemManager.m_isNowUpdating)
            yield return null;

        ItemManager.UpdateUserInfo(USERINFO_TYPE.MATERIAL_INVEN);

        while (ItemManager.m_isNowUpdating)
            yield return null;

        ItemManager.UpdateUserInfo(USERINFO_TYPE.GENERAL_INVEN);

        while (ItemManager.m_isNowUpdating)
            yield return null;

        NetLoading.Inst.EndLoadingImmediately();

        // The list is cleared only after the refreshes, and the inventory is then redrawn.
        m_invenUI.ClearBroochLabItemList();
        m_invenUI.ReloadItem();


        float time = 0.0f;
        EffectRotation.PlayForward();

        // Icon1's texture survives Reset because Reset only hides the object.
        ResultItemIcon.mainTexture = Icon1.mainTexture;

        Vector3 scale1 = new Vector3(0.07f, 0.07f, 0.07f);
        Vector3 scale2 = new Vector3(0.08f, 0.08f, 0.08f);



        // At 0.01 steps this loop runs about 13 times. In roughly the first ten steps (time < 0.1)
        // the scale grows by 0.07 each, about 0.7 in total, and in the remaining steps it shrinks
        // by 0.08 each; alpha rises by 0.1 per step until it reaches 1.
        while (time < 0.125f)
        {
            
            if (PopupPanel.alpha < 1.0f)
                PopupPanel.alpha += 0.1f;
            // 확대!
            if (time < 0.1f)
            {
                PopupBaseTransform.localScale += scale1;
            }
            // 축소!
            else
            {
                PopupBaseTransform.localScale -= scale2;
            }


            time += 0.010f;
            yield return Yielders.GetSecond(0.01f);
        }

        SoundManager.Inst.PlaySE(eSoundEffect.SE_ItemGet);


        // Snapping back to one keeps float drift from building up across compositions.
        PopupBaseTransform.localScale = Vector3.one;
        m_isWait = false;


        string beatString, expString, famString, coupleString, coinString;
        
        // Each value is wrapped in an NGUI green colour tag when it equals that stat's cap; for
        // example, beat 60 shows green and beat 59 shows plain.
        beatString = TextManager.Inst.GetText(TextEnum.BroochStateValue_Beat) + ((beat != 60) ? " +" + beat + "%," : " [00ff00]+" + beat + "%[-],");
        expString = TextManager.Inst.GetText(TextEnum.BroochStateValue_Exp) + ((exp != 60) ? " +" + exp + "%," : " [00ff00]+" + exp + "%[-],");
        famString = TextManager.Inst.GetText(TextEnum.BroochStateValue_Fam) + ((fam !=3) ? " +" + fam + "P," : " [00ff00]+" + fam + "P[-],");
        coupleString = TextManager.Inst.GetText(TextEnum.BroochStateValue_Couple) + ((couple != 6) ? " +" + couple + "P," : " [00ff00]+" + couple + "P[-],");
        coinString = TextManager.Inst.GetText(TextEnum.BroochStateValue_Lucky) + ((coin != 90) ? " +" + coin + "%" : " [00ff00]+" + coin + "%[-]");

        StateLabel.text = beatString + expString + famString + coupleString + coinString;

        // 값을 저장해둔다.
        m_beat = beat;
        m_exp = exp;
        m_fam = fam;
        m_couple = couple;
        m_coin = coin;

        m_coroutine = null;
    }

    // 부스터 사용
    public void OnBoast()
    {
        // Ignored while the result animation runs.
        if (m_isWait)
            return;

        // 구매창 요청
        if (!m_haveBoastItem)
        {
            StartCoroutine(Co_WaitForBuyingOption());
        }
        // 바로 사용 요청
        else
        {
            
            // Uses the boost item on the slot stored in m_preBroochSlotNumber, then closes the
            // popup through OnOk.
            ItemManager.Func.UseItem(GameDefine.BoastBroochBroadCast, m_preBroochSlotNumber);

            OnOk();
        }
    }

    // 확인 버튼을 눌렀을 경우
    public void OnOk()
    {
        // Also gated by m_isWait, so the popup cannot be hidden mid-animation.
        if (m_isWait)
            return;


        EffectRotation.enabled = false;
        PopupPanel.alpha = 0.0f;
    }

    // 구매창 요청
    IEnumerator Co_WaitForBuyingOption()
    {
        // The loading overlay covers the buying window's load, which is polled once per end of
        // frame.
        NetLoading.Inst.StartLoading();

        UIManager.Inst.CreateUI(UITYPE.BUYINGOPTION_COMMON);
        
        while (!UIManager.Inst.Loaded(UITYPE.BUYINGOPTION_COMMON))
            yield return Yielders.EndOfFrame;

        NetLoading.Inst.EndLoadingImmediately();

        BuyingOptionCommon buyingOption = UIManager.Inst.UIObj(UITYPE.BUYINGOPTION_COMMON).GetComponent<BuyingOptionCommon>();
        buyingOption.SetTaget(gameObject);
        // The buying window is set up for the same boost item whose count SetBoastItemCount reads.
        buyingOption.SetInfo(new ItemTableClass(TABLE_TYPE.GENERAL, GameDefine.BoastBroochBroadCast), true, 0);
    }

    #endregion

    /// <summary>
    /// Recomputes the boost button sprites, count label and m_haveBoastItem from the current
    /// inventory.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    void UpdateItem()
    {
        SetBoastItemCount();
    }
}
