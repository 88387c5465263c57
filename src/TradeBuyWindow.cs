/*
 * Shows an incoming trade offer to the receiving player and sends back their answer. Open fills
 * the labels from a TradeInfo and starts an asset-bundle icon load. Accecpt or Refuse sends a
 * reply code through NetComponent_ItemDeal and records it in m_tradeReply, and the deal
 * component's success callback branches on that code. An accepted trade refreshes cash and the
 * matching inventory, then waits for ItemManager to finish updating before closing; a failed
 * request falls back to a refusal or a close. m_isLoading tracks whether this window started the
 * loading overlay, so OnDestroy can end it.
 */
using System.Collections;
using UnityEngine;

public class TradeBuyWindow : MonoBehaviour
{
    public TweenScale m_WindowScale;
    public UILabel m_SellerNameLabel;
    public UILabel m_ItemPriceLabel;
    public UITexture m_ItemTexture;
    public UISprite m_ItemType;
    public MoveLabel m_ItemNameMoveLabel;
    public UILabel m_ItemCountLabel;

    private TradeInfo m_tradeInfo;
    private NetComponent_ItemDeal m_netItemDeal;
    /// <summary>
    /// 0 after Open, 1 while an accept is pending and 2 while a refusal is pending; EndTrade reads
    /// it to tell which request succeeded.
    /// </summary>
    private int m_tradeReply;

    private bool m_isLoading = false;

    protected ABInfo m_IconABInfo = null;
    /// <summary>
    /// Loader ID of the icon request still in flight, or -1 once LoadIcon has run; DeleteIcon uses
    /// it to choose how to release the icon.
    /// </summary>
    protected int m_LoadingIconID = -1;

    private void Awake()
    {
        // Scale rises from 0.001 to an overshoot of 1.2 at 70% of the tween and settles at 1,
        // giving a pop-in; the tween stays off until Open restarts it.
        m_WindowScale.animationCurve = new AnimationCurve(new Keyframe(0.0f, 0.001f, 0f, 1f), new Keyframe(0.7f, 1.2f, 0f, 0f), new Keyframe(1f, 1f, 0f, 0f));
        m_WindowScale.enabled = false;
        m_netItemDeal = new NetComponent_ItemDeal();
        m_netItemDeal.SetGlobalReciver(false);
        m_netItemDeal.SuccessCallback += EndTrade;
        m_netItemDeal.FailureCallback += SendRefuse;
        NGUITools.SetActive(gameObject, false);
    }

    private void OnDestroy()
    {
        m_netItemDeal.SuccessCallback -= EndTrade;
        m_netItemDeal.FailureCallback -= SendRefuse;
        DeleteIcon();
        m_netItemDeal.Dispose();

        // Ends the overlay only when a request from this window is still pending, so a destroyed
        // window does not leave the loading screen up.
        if (m_isLoading == true)
        {
            NetLoading.Inst.EndLoadingImmediately(false);
        }
    }

    private void EndTrade()
    {
        if (m_tradeReply == 1)
        {
            UIManager.Inst.Popup_Message(TextManager.Inst.GetText(TextEnum.Trade_Success));

            ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);

            // 블루프린트 또는 재료 개수변경
            switch (m_tradeInfo.ItemInfo.TableType)
            {
                case TABLE_TYPE.MATERIAL:
                    ItemManager.UpdateUserInfo(USERINFO_TYPE.MATERIAL_INVEN, true);
                    break;
                case TABLE_TYPE.BLUEPRINT:
                    ItemManager.UpdateUserInfo(USERINFO_TYPE.BLUEPRINT_INVEN, true);
                    break;
            }

            // Closing waits until the inventory refresh requested above has finished.
            StartCoroutine(iWaitForUpdateTime());
        }
        else if (m_tradeReply == 2)
        {
            m_isLoading = false;
            NetLoading.Inst.EndLoadingImmediately(false);
            Close();
        }
    }

    private void Close()
    {
        DeleteIcon();
        UIManager.Inst.Remove(UITYPE.TRADE_BUY_WINDOW);
    }

    IEnumerator iWaitForUpdateTime()
    {
        // Polls at each frame end while ItemManager reports an update in progress.
        while (ItemManager.m_isNowUpdating == true)
        {
            yield return Yielders.EndOfFrame;
        }

        m_isLoading = false;
        NetLoading.Inst.EndLoadingImmediately(false);
        Close();
    }

    public void Open(TradeInfo _info)
    {
        // Only one trade window is shown at a time, so an open sell window is removed first.
        GameObject obj = UIManager.Inst.UIObj(UITYPE.TRADE_SELL_WINDOW);

        if (obj != null)
            UIManager.Inst.Remove(UITYPE.TRADE_SELL_WINDOW);

        // 로딩창이 떠있으면 지운다.
        NetLoading.Inst.EndLoadingImmediately(false);

        NGUITools.SetActive(gameObject, true);

        m_SellerNameLabel.text = _info.Name;
        // Group-separated price, e.g. 1234567 shows as 1,234,567 with the current culture's
        // separator.
        m_ItemPriceLabel.text = string.Format("{0:#,###}", _info.ItemPrice);
        m_tradeInfo = _info;
        CustomFunction.SetItemTypeSprite(_info.ItemInfo, m_ItemType);

        m_IconABInfo = _info.ItemInfo.IconABInfo;
        // The loader's current ID is taken before the request so the same ID can cancel the load
        // later in DeleteIcon.
        m_LoadingIconID = AssetBundleLoader.Inst.ID;
        AssetBundleLoader.Inst.LoadTexture(m_IconABInfo, m_IconABInfo.Path, m_LoadingIconID, LoadIcon);

        m_ItemNameMoveLabel.SetText(_info.ItemInfo.ItemName);

        // Plural text for more than one piece, singular text otherwise.
        if (_info.ItemCount > 1)
        {
            m_ItemCountLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Item_Pieces), _info.ItemCount.ToString());
        }
        else
        {
            m_ItemCountLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Item_Piece), _info.ItemCount.ToString());
        }

        m_WindowScale.ResetToBeginning();
        m_WindowScale.enabled = true;

        m_tradeReply = 0;
    }

    public void Accecpt()
    {
        m_isLoading = true;
        NetLoading.Inst.StartLoading();
        m_netItemDeal.Request_TradeReply(m_tradeInfo, 1);
        // The reply code is stored so EndTrade, run from the success callback, can tell an
        // accepted deal from a refusal.
        m_tradeReply = 1;
    }

    public void SendRefuse()
    {
        m_isLoading = false;
        NetLoading.Inst.EndLoadingImmediately(false);

        // Refusing needs the seller still present in the waiting room; with no waiting room or no
        // such user, the window just closes without a reply.
        if (Waitingroom_State.Inst != null && Waitingroom_State.Inst.GetUserInfo(m_tradeInfo.UID) != null)
        {
            Refuse();
        }
        else
        {
            // 소유자가 삭제 되었다면 혹은 실패
            Close();
        }
    }

    public void Refuse()
    {
        m_isLoading = true;
        NetLoading.Inst.StartLoading();
        m_netItemDeal.Request_TradeReply(m_tradeInfo, 2);
        m_tradeReply = 2;
    }

    private void DeleteIcon()
    {
        // A load still in progress is cancelled by ID and path, and a finished one is unloaded
        // through its ABInfo; clearing m_IconABInfo makes a second call, e.g. from Close and then
        // OnDestroy, do nothing.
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

    void LoadIcon(Texture _tex, string _str)
    {
        // Marks the load as finished so DeleteIcon unloads the asset instead of cancelling it.
        m_LoadingIconID = -1;
        m_ItemTexture.mainTexture = _tex;
        CustomFunction.SetDimension(m_tradeInfo.ItemInfo, m_ItemTexture, 148, 88);
    }
}
