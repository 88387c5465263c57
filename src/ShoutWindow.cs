/*
 * Window where the player composes a shout, picks its headline and text color, and sends it either
 * to the whole server or to the current channel. Shout_HeadlineButton and Shout_TextColorButton
 * report choices through SetHeadline and SetTextColor; the choices are saved in PlayerPrefs and
 * restored in OnEnable each time the window opens. The item counts on the two send buttons are
 * read from the inventory into label text, and the send methods later parse that text back, so the
 * Update...Count methods must run before sending. With no item left, a send opens a buying popup
 * instead. A send goes through NetComponent_Shout: its success callback refreshes the inventory
 * and closes the window, and its failure callback shows a message for specific result codes.
 */
using UnityEngine;
using System.Collections;

public class ShoutWindow : MonoBehaviour
{
    /// <summary>
    /// The multi-count IDs are only used to open the buying popup, while the single-count IDs are
    /// the ones whose inventory count decides whether a send may go out.
    /// </summary>
    private const int ServerShoutsItemID = 12;    // 서버 전체 샤우트 여러개
    private const int ChannelShoutsItemID = 13;  // 채널 샤우트 여러개

    private const int ServerShoutItemID = 20;    // 서버 전체 샤우트 한개
    private const int ChannelShoutItemID = 21;  // 채널 샤우트 한개

    public UILabel HeadlineLabel;
    public UISprite TextColorSprite;
    public UISprite PreviewSprite;
    public Transform HeadlineListTrans;
    public Transform TextColorListTrans;
    public UISprite HeadlineCheckSprite;
    public UISprite TextColorCheckSprite;
    public UIButton ServerShoutButton;
    public UIButton ChannelShoutButton;
    public UILabel ServerShoutCountLabel;
    public UILabel ChannelShoutCountLabel;
    public UILabel ShoutTextLabel;
    public UIInput ShoutTextInput;

    /// <summary>
    /// These hold the enum's default value until a saved choice is restored or a button sets one.
    /// </summary>
    private eHeadlineType m_headlineType;
    private eTextColorType m_textColorType;
    
    private NetComponent_Shout m_netShout;

    /// <summary>
    /// Each flag records whether its send button currently shows the buying sprites, so the shout
    /// sprites are put back only after an empty state.
    /// </summary>
    private bool m_serverItemEmpty = false;
    private bool m_channelItemEmpty = false;

    private UILabel m_textColorLabel;
    private WaitingRoomShortCut m_shortCut = null;
    /// <summary>
    /// Set when OnEnable moved the window to the upper UI root, so Close knows to release the
    /// shortcut's window-open flag.
    /// </summary>
    private bool m_isHideLayer = false;

    private void Awake()
    {
        Transform trans;

        trans = transform.Find("Container/Exit");
        // The Exit button and a click on the window itself (OnClick) both go through Close.
        trans.GetComponent<CustomButtonSingle>().AddEvent(new EventDelegate(Close));

        m_textColorLabel = transform.Find("Container/TextColor/TextColorLabel").GetComponent<UILabel>();
        m_textColorLabel.text = TextManager.Inst.GetText(TextEnum.Shout_TextColor);

        m_netShout = new NetComponent_Shout();
        m_netShout.SuccessCallback = new EventComponent_SuccessOrFailure.Callback(SuccessShout);
        m_netShout.FailureCallbackResult = new EventComponent_SuccessOrFailure.CallbackResult(FailShout);
    }

    private void OnEnable()
    {
        // The stored int is used both as an index into the list's child sprites and as the enum
        // value, so the n-th UISprite found under the list must match enum value n.
        if (PlayerPrefs.HasKey("eHeadlineType"))
        {
            int headline = PlayerPrefs.GetInt("eHeadlineType");
            UISprite[] array = HeadlineListTrans.GetComponentsInChildren<UISprite>();
            Vector3 pos = array[headline].transform.localPosition;
            // Moves the check from the item's x to its left edge plus half the check's width. This
            // gives the same x as the button path, where the button subtracts its own half width
            // and SetHeadline adds the check's half width. Example: an item at x=100 with width 80
            // and a check of width 20 gives 100 + 10 - 40 = 70.
            pos.x += (HeadlineCheckSprite.width / 2f) - (array[headline].width / 2f);
            HeadlineCheckSprite.transform.localPosition = pos;

            m_headlineType = (eHeadlineType)headline;
        }

        if (PlayerPrefs.HasKey("eTextColorType"))
        {
            int color = PlayerPrefs.GetInt("eTextColorType");
            UISprite[] array = TextColorListTrans.GetComponentsInChildren<UISprite>();
            Vector3 pos = array[color].transform.localPosition;
            pos.x += (TextColorCheckSprite.width / 2f) - (array[color].width / 2f);
            TextColorCheckSprite.transform.localPosition = pos;

            m_textColorType = (eTextColorType)color;
        }

        // Both dropdown lists start closed on every open.
        NGUITools.SetActive(HeadlineListTrans.parent.gameObject, false);
        NGUITools.SetActive(TextColorListTrans.parent.gameObject, false);

        SetHeadlineLabel(m_headlineType);
        SetTextColorSprite(m_textColorType);

        ShoutTextLabel.text = string.Empty;

        // Counts are reread from the inventory on every open rather than kept from the previous
        // one.
        UpdateServerShoutCount();
        UpdateChannelShoutCount();

        // When the UI camera renders only the UpperUI layer, the window moves onto the upper UI
        // root and the waiting-room shortcut is told a window is open; the shortcut is looked up
        // once and then cached.
        if (UICamera.mainCamera.cullingMask == LayerMask.GetMask("UpperUI"))
        {
            m_isHideLayer = true;

            if (m_shortCut == null)
            {
                m_shortCut = FindObjectOfType<WaitingRoomShortCut>();
            }

            m_shortCut.IsWindowOpened = true;

            CustomFunction.MoveUpperUIRoot(gameObject.transform, true, Vector3.zero);
        }
    }

    private void OnDestroy()
    {
        m_netShout.Dispose();
    }

    private void OnClick()
    {
        Close();
    }

    private void SuccessShout()
    {
        // Reloads the general inventory through the item manager before closing.
        ItemManager.UpdateUserInfo(USERINFO_TYPE.GENERAL_INVEN, true);
        Close();
    }

    private void FailShout(int _result)
    {
        // Only results 2 and 3 show a message; any other failure code shows nothing.
        if (_result == 2)
        {
            UIManager.Inst.Popup_Message(TextEnum.Shout_Error_Unknown);
        }
        else if (_result == 3)
        {
            UIManager.Inst.Popup_Message(TextEnum.Shout_Ban);
        }
    }

#region SET_FUNCTION
    /// <summary>
    /// Sets the headline's localized label and the matching preview image; several headlines share
    /// a preview, and a type not listed leaves both unchanged.
    /// </summary>
    private void SetHeadlineLabel(eHeadlineType type)
    {
        switch (type)
        {
            case eHeadlineType.ATTENDANCE:
            {
                HeadlineLabel.text = TextManager.Inst.GetText(TextEnum.Shout_Attendance);
                PreviewSprite.spriteName = "shout_popup_preview04";
                break;
            }
            case eHeadlineType.CHEER:
            {
                HeadlineLabel.text = TextManager.Inst.GetText(TextEnum.Shout_Cheer);
                PreviewSprite.spriteName = "shout_popup_preview02";
                break;
            }
            case eHeadlineType.CONGRATS:
            {
                HeadlineLabel.text = TextManager.Inst.GetText(TextEnum.Shout_Congrats);
                PreviewSprite.spriteName = "shout_popup_preview02";
                break;
            }
            case eHeadlineType.ENCOURAGE:
            {
                HeadlineLabel.text = TextManager.Inst.GetText(TextEnum.Shout_Encourage);
                PreviewSprite.spriteName = "shout_popup_preview03";
                break;
            }
            case eHeadlineType.GENERAL:
            {
                HeadlineLabel.text = TextManager.Inst.GetText(TextEnum.Shout_General);
                PreviewSprite.spriteName = "shout_popup_preview04";
                break;
            }
            case eHeadlineType.INVITATION:
            {
                HeadlineLabel.text = TextManager.Inst.GetText(TextEnum.Shout_Invitation);
                PreviewSprite.spriteName = "shout_popup_preview01";
                break;
            }
            case eHeadlineType.LOVE:
            {
                HeadlineLabel.text = TextManager.Inst.GetText(TextEnum.Shout_Love);
                PreviewSprite.spriteName = "shout_popup_preview05";
                break;
            }
            case eHeadlineType.PROMOTION:
            {
                HeadlineLabel.text = TextManager.Inst.GetText(TextEnum.Shout_Promotion);
                PreviewSprite.spriteName = "shout_popup_preview01";
                break;
            }
            case eHeadlineType.PROPOSE:
            {
                HeadlineLabel.text = TextManager.Inst.GetText(TextEnum.Shout_Propose);
                PreviewSprite.spriteName = "shout_popup_preview05";
                break;
            }
            case eHeadlineType.SYMPATHY:
            {
                HeadlineLabel.text = TextManager.Inst.GetText(TextEnum.Shout_Sympathy);
                PreviewSprite.spriteName = "shout_popup_preview03";
                break;
            }
        }
    }

    private void SetTextColorSprite(eTextColorType type)
    {
        switch (type)
        {
            case eTextColorType.BLUE:
            {
                TextColorSprite.spriteName = "shout_filter_textcolor_tag04blue";
                break;
            }
            case eTextColorType.GREEN:
            {
                TextColorSprite.spriteName = "shout_filter_textcolor_tag03green";
                break;
            }
            case eTextColorType.PURPLE:
            {
                TextColorSprite.spriteName = "shout_filter_textcolor_tag05purple";
                break;
            }
            case eTextColorType.RED:
            {
                TextColorSprite.spriteName = "shout_filter_textcolor_tag01red";
                break;
            }
            case eTextColorType.WHITE:
            {
                TextColorSprite.spriteName = "shout_filter_textcolor_tag06white";
                break;
            }
            case eTextColorType.YELLOW:
            {
                TextColorSprite.spriteName = "shout_filter_textcolor_tag02yellow";
                break;
            }
        }

        // The color code is read as six hex digits, two per channel: "FF8000" gives r=255, g=128,
        // b=0, so Color(1, 0.502, 0). Substring needs at least six characters. The preview label
        // and the input's active text both use this color.
        string colorCode = ResourcesFileDefine.Chatting.GetTextColor(type);
        int r = System.Convert.ToInt32(colorCode.Substring(0, 2), 16);
        int g = System.Convert.ToInt32(colorCode.Substring(2, 2), 16);
        int b = System.Convert.ToInt32(colorCode.Substring(4, 2), 16);
        Color color = new Color(r / 255.0f, g / 255.0f, b / 255.0f);
        ShoutTextLabel.color = color;
        ShoutTextInput.activeTextColor = color;
    }
#endregion

    // call on button
    public void SetHeadline(eHeadlineType type, Vector3 pos)
    {
        SetHeadlineLabel(type);
        m_headlineType = type;
        // Saved immediately, so the choice is restored by OnEnable next time even if no shout is
        // sent.
        PlayerPrefs.SetInt("eHeadlineType", (int)m_headlineType);

        // pos arrives as the clicked button's x minus half its width; adding half the check's
        // width places the check from there.
        pos.x += HeadlineCheckSprite.width / 2.0f;
        HeadlineCheckSprite.transform.localPosition = pos;
    }

    public void SetTextColor(eTextColorType type, Vector3 pos)
    {
        SetTextColorSprite(type);
        m_textColorType = type;
        // Saved the same way as the headline and restored in OnEnable.
        PlayerPrefs.SetInt("eTextColorType", (int)m_textColorType);

        pos.x += TextColorCheckSprite.width / 2.0f;
        TextColorCheckSprite.transform.localPosition = pos;
    }

    public void UpdateServerShoutCount()
    {
        // Counts the single-shout item; the label receives this number even when it is zero, and
        // ShoutToServer parses it back.
        int _itemCount = ItemManager.Inventory.GetItemCount(TABLE_TYPE.GENERAL, ServerShoutItemID);
        // Below one, the button switches to the buying sprites. It switches back to the shout
        // sprites only on the first refresh after being empty, so the sprites set in the prefab
        // are otherwise left untouched.
        if (_itemCount < 1)
        {
            m_serverItemEmpty = true;
            ServerShoutButton.SetState(UIButtonColor.State.Normal, true);

            ServerShoutButton.normalSprite = "shout_btn_buying";
            ServerShoutButton.pressedSprite = "shout_btn_buying_click";
        }
        else if (m_serverItemEmpty)
        {
            m_serverItemEmpty = false;
            ServerShoutButton.SetState(UIButtonColor.State.Normal, true);

            ServerShoutButton.normalSprite = "shout_btn_shoutout";
            ServerShoutButton.pressedSprite = "shout_btn_shoutout_click";
        }

        ServerShoutCountLabel.text = _itemCount.ToString();
    }

    public void UpdateChannelShoutCount()
    {
        // Same logic as UpdateServerShoutCount, applied to the channel item and button.
        int _itemCount = ItemManager.Inventory.GetItemCount(TABLE_TYPE.GENERAL, ChannelShoutItemID);
        if (_itemCount < 1)
        {
            m_channelItemEmpty = true;
            ChannelShoutButton.SetState(UIButtonColor.State.Normal, true);

            ChannelShoutButton.normalSprite = "shout_btn_buying";
            ChannelShoutButton.pressedSprite = "shout_btn_buying_click";
        }
        else if (m_channelItemEmpty)
        {
            m_channelItemEmpty = false;
            ChannelShoutButton.SetState(UIButtonColor.State.Normal, true);

            ChannelShoutButton.normalSprite = "shout_btn_shoutout";
            ChannelShoutButton.pressedSprite = "shout_btn_shoutout_click";
        }

        ChannelShoutCountLabel.text = _itemCount.ToString();
    }

	public void ShoutToServer()
    {
        // Checks run in a fixed order and stop at the first failure, each with its own message:
        // chat blocked, in-game chat off, guest login, shout option off, then item count, empty
        // text and filtering.
        if (PlayerInfo.Inst.m_isBlockChatting == true)
        {
            UIManager.Inst.Popup_Message(TextEnum.BlockChatting);
            return;
        }

        if (PlayerInfo.Inst.IsIngameChatting == false)
        {
            UIManager.Inst.Popup_Message(TextEnum.BlockIngameChatting);
            return;
        }

        if(PlayerInfo.Inst.LoginType == LOGIN_TYPE.GUEST)
        {
            UIManager.Inst.Popup_Message(TextEnum.Shout_Error_Guest);
            return;
        }

        if(PlayerInfo.Inst.m_OnShout == false)
        {
            UIManager.Inst.Popup_Message(TextEnum.Shout_Error_OptionOff);
            return;
        }

        // The count comes from the label text set by UpdateServerShoutCount, not from the
        // inventory; at zero the buying popup opens for the multi-shout item instead of sending.
        int count = int.Parse(ServerShoutCountLabel.text);
        if(count < 1)
        {
            ItemTableClass item = new ItemTableClass(TABLE_TYPE.GENERAL, ServerShoutsItemID);
            StartCoroutine(iShowBuyOptionPopup(item));
            return;
        }

        // The message is taken from the label, and text made only of whitespace counts as empty.
        string text = ShoutTextLabel.text;
        if(text == null || text.Trim() == string.Empty)
        {
            UIManager.Inst.Popup_Message(TextEnum.Shout_Error_NoneMsg);
            return;
        }

        if (TextManager.Inst.CheckFiltering(text))
        {
            UIManager.Inst.Popup_Message(TextEnum.Filtering_Error1);
            return;
        }
        text = TextManager.Inst.CheckSpecialCharacter(text);  // 특수문자 체크

        // Filtering is checked on the raw text; special characters are then processed and the
        // message is length-limited before it is sent with the current headline and color. Server
        // sends pass 1 as the first argument, and channel sends pass 2.
        m_netShout.SetInfo(1, m_headlineType, m_textColorType, Helper.GetLimitedChatMessage(text));
    }

    /// <summary>
    /// Runs the same checks as ShoutToServer, but reads the channel count, offers the channel
    /// buying item and passes 2 instead of 1.
    /// </summary>
    public void ShoutToChannel()
    {
        if (PlayerInfo.Inst.m_isBlockChatting == true)
        {
            UIManager.Inst.Popup_Message(TextEnum.BlockChatting);
            return;
        }

        if (PlayerInfo.Inst.IsIngameChatting == false)
        {
            UIManager.Inst.Popup_Message(TextEnum.BlockIngameChatting);
            return;
        }

        if (PlayerInfo.Inst.LoginType == LOGIN_TYPE.GUEST)
        {
            UIManager.Inst.Popup_Message(TextEnum.Shout_Error_Guest);
            return;
        }

        if (PlayerInfo.Inst.m_OnShout == false)
        {
            UIManager.Inst.Popup_Message(TextEnum.Shout_Error_OptionOff);
            return;
        }

        int count = int.Parse(ChannelShoutCountLabel.text);
        if (count < 1)
        {
            ItemTableClass item = new ItemTableClass(TABLE_TYPE.GENERAL, ChannelShoutsItemID);
            StartCoroutine(iShowBuyOptionPopup(item));
            return;
        }

        string text = ShoutTextLabel.text;
        if (text == null || text.Trim() == string.Empty)
        {
            UIManager.Inst.Popup_Message(TextEnum.Shout_Error_NoneMsg);
            return;
        }

        if (TextManager.Inst.CheckFiltering(text))
        {
            UIManager.Inst.Popup_Message(TextEnum.Filtering_Error1);
            return;
        }
        text = TextManager.Inst.CheckSpecialCharacter(text);  // 특수문자 체크

        m_netShout.SetInfo(2, m_headlineType, m_textColorType, Helper.GetLimitedChatMessage(text));
    }

    public void Close()
    {
        // Removes this window through the scene manager, then clears the shortcut flag only if
        // OnEnable set it.
        SceneManager.Inst.RemoveUI_AddScene(UITYPE.SHOUT_WINDOW);

        if (m_isHideLayer)
        {
            if (m_shortCut != null)
            {
                m_shortCut.IsWindowOpened = false;
            }

            m_isHideLayer = false;
        }
    }

    private IEnumerator iShowBuyOptionPopup(ItemTableClass _item)
    {
        // Creates the buying popup and polls once per frame until the UI manager reports it
        // loaded, because its component can't be fetched before then; it then passes this window
        // and the item to the popup.
        SceneManager.Inst.CreateUI_AddScene(UITYPE.BUYINGOPTION_COMMON);

        while (UIManager.Inst.Loaded(UITYPE.BUYINGOPTION_COMMON) == false)
        {
            yield return Yielders.EndOfFrame;
        }

        BuyingOptionCommon buyingOption = UIManager.Inst.UIObj(UITYPE.BUYINGOPTION_COMMON).GetComponent<BuyingOptionCommon>();
        buyingOption.SetShoutWindow(this);
        buyingOption.SetInfo(_item, true, 0);
    }
}
