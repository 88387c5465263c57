/*
 * Fills one event row from a QuestInfo. SetInfo stores the quest, and SetData writes the title,
 * description, progress count and gauge, the reward chosen by the player's gender, the status text
 * and the button sprites, then loads the reward icon. ClickButton acts on the stored quest, either
 * opening a popup or asking QuestManager to complete it. The icon's asset-bundle handle is kept
 * between calls and released through DeleteIcon when the icon changes or the object is destroyed.
 */
using UnityEngine;

public class EventSlot : MonoBehaviour
{
    private UIWidget m_Widget;

    #region CurrentInfo
    private QuestInfo Info;
    #endregion

    #region Reference
    public UILabel TItle;
    public UILabel Desc;
    public UILabel State;
    public UILabel CountLabel;
    public UILabel ItemCountLabel;
    public UIButton Button;
    public BoxCollider ButtonCollider;
    public UITexture Icon;
    public UISlider Gauge;
    public EventUI m_EventUI;
    public UISprite CompleteSprite;
    private DiscountCoupon_Event CouponScript;
    #endregion

    #region 리소스 관리
    protected ABInfo m_IconABInfo;
    protected int m_LoadingIconID = -1;
    #endregion

    #region Function
    /// <summary>
    /// Caches the row widget and the coupon badge found among the children; the badge is used only
    /// for coupon rewards.
    /// </summary>
    void Awake()
    {
        m_Widget = GetComponent<UIWidget>();
        CouponScript = CouponScript = GetComponentInChildren <DiscountCoupon_Event>();
    }

    void OnDestroy()
    {
        DeleteIcon();
    }
    /// <summary>
    /// Hides the row by alpha, fetching the widget here if Awake has not cached it yet.
    /// </summary>
    public void SetOff()
    {
        if (m_Widget == null)
        {
            m_Widget = GetComponent<UIWidget>();
        }

        m_Widget.alpha = 0f;
    }

    public void SetInfo(QuestInfo _info)
    {
        if (m_Widget == null)
        {
            m_Widget = GetComponent<UIWidget>();
        }

        m_Widget.alpha = 1f;
        Info = _info;

        SetData();
    }

    /// <summary>
    /// An INPUT quest whose count has been reached has already been switched to DEFAULT by SetData,
    /// so this click completes it instead of opening the popup.
    /// </summary>
    public void ClickButton()
    {
        switch (Info.Type)
        {
            case QUEST_TYPE.INPUT:
                switch (Info.PopupUI)
                {
                    case "POPUP_INVITE":
                        UIManager.Inst.PopupUI(UITYPE.POPUP_INVITE);
                        break;
                }
                break;
            case QUEST_TYPE.DEFAULT:
                if (Info.NowCount >= Info.MaxCount)
                    QuestManager.Inst.CompleteQuest(Info.ID, Info.Slot);
                break;
        }
    }

    private void SetData()
    {
        TItle.text = Info.Title;
        Desc.text = Info.Desc;
        if (Info.NowCount > Info.MaxCount)
            CountLabel.text = Info.MaxCount + " / " + Info.MaxCount;      //완료 퀘스트의 갯수가 카운트보다 많으면 보정
        else
            CountLabel.text = Info.NowCount + " / " + Info.MaxCount;

        if (Info.NowCount == 0)
        {
            Gauge.value = 0f;
        }
        else
        {
            Gauge.value = (float)Info.NowCount / (float)Info.MaxCount;
            // Any nonzero progress keeps a visible sliver: 1 of 1000 gives 0.001, which is raised
            // to 0.002.
            if(Gauge.value < 0.002f)
            {
                Gauge.value = 0.002f;
            }
        }

        // The gender branch below overwrites all three of these values, so the player's gender
        // decides which reward fields of the quest are shown.
        eItemType _type = eItemType.Item_Acce;
        int _index = 0;
        int coupon_day = 4;

        if (PlayerInfo.Inst.Gender == GENDER.MALE)
        {
            _type = Info.Male_ItemType;
            _index = Info.Male_ItemSeq;
            coupon_day = Info.Male_Owner;
        }
        else
        {
            _type = Info.Female_ItemType;
            _index = Info.Female_ItemSeq;
            coupon_day = Info.Female_Owner;
        }
        // For beat, cash and exp rewards, the label shows the _index value as text; material
        // rewards leave the label unchanged.
        switch (_type)
        {
            case eItemType.Item_Beat:
                ItemCountLabel.text = _index.ToString();
                break;
            case eItemType.Item_Parts:
            case eItemType.Item_Acce:
            case eItemType.Item_Set:
                EquipInfo _equipinfo = ItemManager.Item.GetEquipInfo((TABLE_TYPE)_type, _index);
                ItemCountLabel.text = "";
                break;
            case eItemType.Item_Material:
                break;
            case eItemType.Item_Gene:
                GeneralInfo _generalinfo = ItemManager.Item.GetGeneralItem(_index);
                ItemCountLabel.text = "";
                break;
            case eItemType.Item_Blueprint:
                ConsumeInfo _consumeinfo = ItemManager.Item.GetComsumeInfo((TABLE_TYPE)_type, _index);
                ItemCountLabel.text = "";
                break;
            case eItemType.Item_Coupon:
            case eItemType.Item_Coupon_ALL:
                CouponTableInfo _couponinfo = ItemManager.Item.GetCouponInfo(_index);
                // Maps coupon_day 1, 2, 3 and 4 to one day, seven days, thirty days and unlimited;
                // any other value leaves the badge as it was.
                switch (coupon_day)
                {
                    case 1:
                        CouponScript.SetInfo(_couponinfo, DAY.Day1);
                        break;
                    case 2:
                        CouponScript.SetInfo(_couponinfo, DAY.Day7);
                        break;
                    case 3:
                        CouponScript.SetInfo(_couponinfo, DAY.Day30);
                        break;
                    case 4:
                        CouponScript.SetInfo(_couponinfo, DAY.UNLIMITED);
                        break;
                }
                ItemCountLabel.text = "";
                break;
            case eItemType.Item_Cash:
                ItemCountLabel.text = _index.ToString();
                break;
            case eItemType.Item_Exp:
                ItemCountLabel.text = _index.ToString();
                break;
        }

        if (Info.IsComplete)
            State.text = TextManager.Inst.GetText(TextEnum.Tutorial_Complete);
        else
            State.text = TextManager.Inst.GetText(TextEnum.Tutorial_Progress);

        // A DEFAULT quest's receive button is clickable only while the quest is incomplete and has
        // reached its count. An INPUT quest's input button stays clickable until the quest is
        // complete.
        switch (Info.Type)
        {
            case QUEST_TYPE.DEFAULT:
                if (Info.IsComplete || Info.NowCount < Info.MaxCount)
                {
                    ButtonCollider.enabled = false;
                    Button.normalSprite = "event_slot_btn_receive_disable";
                    Button.pressedSprite = null;
                }
                else
                {
                    ButtonCollider.enabled = true;
                    Button.normalSprite = "event_slot_btn_receive";
                    Button.pressedSprite = "event_slot_btn_receive_click";
                }

                break;
            case QUEST_TYPE.INPUT:
                if (Info.IsComplete)
                {
                    ButtonCollider.enabled = false;
                    Button.normalSprite = "event_slot_btn_input_disable";
                    Button.pressedSprite = null;
                }
                else
                {
                    ButtonCollider.enabled = true;
                    Button.normalSprite = "event_slot_btn_input";
                    Button.pressedSprite = "event_slot_btn_input_click";
                }
                break;
        }

        if (Info.IsComplete)
            CompleteSprite.alpha = 1;
        else
            CompleteSprite.alpha = 0;

        // An INPUT quest that has reached its count is shown with the receive button, and its
        // stored type is changed to DEFAULT, so ClickButton then completes it.
        if (Info.Type == QUEST_TYPE.INPUT && !Info.IsComplete && Info.NowCount >= Info.MaxCount)
        {
            Button.normalSprite = "event_slot_btn_receive";
            Button.disabledSprite = "event_slot_btn_receive_disable";
            Button.pressedSprite = "event_slot_btn_receive_click";
            ButtonCollider.enabled = true;
            Info.Type = QUEST_TYPE.DEFAULT;
        }

        // Reloads only when the asset name differs from the held icon, so refreshing a row with
        // the same reward keeps its texture.
        ABInfo _newABInfo = ItemManager.Item.GetIconABInfo(_type, _index);
        if (m_IconABInfo != null && m_IconABInfo.AssetName == _newABInfo.AssetName)
            return;
        else
        {
            DeleteIcon();
            m_IconABInfo = _newABInfo;
            // Recording the loader ID lets DeleteIcon tell a pending load (ID set) from a finished
            // one (ID -1).
            m_LoadingIconID = AssetBundleLoader.Inst.ID;
            AssetBundleLoader.Inst.LoadTexture(m_IconABInfo, m_IconABInfo.Path, m_LoadingIconID, LoadIcon);
        }

    }
    #endregion

    /// <summary>
    /// Releases the current icon through SetUnload with the loading ID if LoadIcon has not run yet,
    /// and otherwise through UnloadAsset. Does nothing when no icon is held.
    /// </summary>
    private void DeleteIcon()
    {
        if (m_IconABInfo != null)
        {
            if (m_LoadingIconID != -1)
            {
                AssetBundleLoader.Inst.SetUnload(m_LoadingIconID, m_IconABInfo.Path);
            }
            else
            {
                AssetBundleLoader.Inst.UnloadAsset(m_IconABInfo);
            }

            m_IconABInfo = null;
        }
    }

    /// <summary>
    /// Load callback; resetting the ID to -1 marks the icon as loaded for DeleteIcon.
    /// </summary>
    private void LoadIcon(Texture _tex, string _str)
    {
        m_LoadingIconID = -1;
        Icon.mainTexture = _tex;
    }
}
