/*
 * Drives the random-box popup. Open requests the first draw, Retry spends lucky coins on a redraw,
 * and Accept claims the shown item, each through ItemManager.Func.UseItem_RandomBox. Replies
 * arrive via EventHub's OnRandomBoxSuccess: a draw result runs PopItem, which closes the shutter,
 * loads the icon and reopens the shutter, while an accept runs BoxAnimation, which ends in SetInit
 * and Close. m_isOpen and m_Shutter.m_isClose together block new requests during a draw. SetBox
 * and SetRandomBox_AddInfo must set up the box, its cost and its draw count first.
 */
using UnityEngine;
using System.Collections;


public class RandomBoxUI : BoxUI_Base
{
    public GameObject IconCoupon = null;                            // 쿠폰 전용 아이콘
    /// <summary>
    /// Set by LoadIcon and cleared by DeleteIcon; non-null means an icon texture is loaded or still
    /// loading.
    /// </summary>
    protected ABInfo m_IconABInfo;                                  // 열리는 아이템 아이콘 정보

    /// <summary>
    /// Replaced in Start with BoxView's "Box" child, so any Inspector value is overwritten.
    /// </summary>
    public GameObject m_BoxIcon = null;                             // 박스 그림
    public Transform m_TextureScale = null;
    public GameObject m_NormalSet = null;                           // 일반모습
    public GameObject m_RetrySet = null;                            // 만료됐을 때
    public GameObject m_Aura = null;                                // Aura 효과
    public GameObject m_Count = null;                               // 나온 아이템 갯수 표시 (0개일 경우 쿠폰보임)
    public UILabel m_CountLabel = null;
    public UILabel m_CoinLabel = null;
    public UILabel m_NowDrawCountLabel =null;

    public UIButton m_RetryButton = null;                           // 다시 뽑기 버튼
    [HideInInspector]
    public bool m_isSelectAccept = true;                            // 선택이 끝난(받았는지, 다시뽑았는지) 상태
    
    public RandomBoxShutter m_Shutter = null;                       // 셔터 (박스를 감싸는 샷다?)

    /// <summary>
    /// Decremented in LoadIcon when a result is shown, not when a request is sent; at zero Retry is
    /// refused and its button is disabled.
    /// </summary>
    private int m_NowDraw = 0;                                      // 총 몇번 더 뽑을수 있는지
    /// <summary>
    /// Retry only compares this with PlayerInfo.Inst.Mileage before sending the request.
    /// </summary>
    private int m_LuckyCoin = 0;                                    // 한번에 사용하는 럭키코인

    private bool m_isLoadingIcon = false;                           // 아이콘을 로딩하고있는지
    /// <summary>
    /// -1 means no load is pending; any other value is the AssetBundleLoader ID of the in-flight
    /// LoadTexture, which DeleteIcon uses to choose between SetUnload and UnloadAsset.
    /// </summary>
    protected int m_LoadingIconID = -1;                             // 로딩되고있는 아이콘 로딩 ID

    private eItemType m_ItemType;                                   // 열리는 아이템의 타입
    private int m_ItemID = 0;                                       // 열리는 아이템의 ID
    private DAY m_ItemDay = DAY.NONE;                               // 열리는 아이템의 만료기간
    /// <summary>
    /// Stays 0 for the first Open request, which sends a literal 0, and is replaced by each
    /// successful draw result.
    /// </summary>
    private uint m_SerialNumber = 0;                                // 아이템의 시리얼 번호 (받았을 때와 다시 뽑을 때 요청에 필수적으로 필요)
    private bool m_isFirstOpen = true;                              // 첫 오픈인가? (첫 오픈에만 서버에 인벤 갱신 요청을 한다.)
    

    void Start()
    {
        m_PopupType = ItemSelectPopupType.RandomBox;

        // This handler is removed in OnDestroy so the EventHub stops invoking this instance after
        // it is destroyed.
        EventHub.Inst.OnRandomBoxSuccess += RandomBoxSuccess;

        m_BoxIcon = BoxView.transform.Find("Box").gameObject;
        ClosePopup();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventHub.Inst.OnRandomBoxSuccess -= RandomBoxSuccess;
        // Releases any icon bundle still held or still loading.
        DeleteIcon();
    }

    /// <summary>
    /// Resets the popup for a new box: it loads the item list for the ID, shows the normal
    /// controls, hides the result visuals, enables retry, returns the flags to their first-open
    /// state and reinitialises the shutter.
    /// </summary>
    protected override void  SetBox(int _boxID)
    {
        m_List = ItemManager.Item.GetRandomBox(_boxID);

        NGUITools.SetActive(m_NormalSet,    true);
        NGUITools.SetActive(m_RetrySet,     false);
        NGUITools.SetActive(BoxView,        true);
        NGUITools.SetActive(m_BoxIcon,      true);

        NGUITools.SetActive(m_Aura,         false);
        NGUITools.SetActive(m_Count,        false);

        m_Texture.alpha = 0f;

        RetryButtonActive(true);
        
        m_isSelectAccept    = true;                 // 나와있는 아이템의 선택이 없었다.
        m_isFirstOpen       = true;                 // 맨처음 오픈이군.
        m_isLoadingIcon     = false;                // 아이콘 로딩이 없다.

        m_Shutter.Init();
    }

    public void SetRandomBox_AddInfo(int _luckycoin, int _maxdraw)
    {
        m_LuckyCoin = _luckycoin;
        m_CoinLabel.text = m_LuckyCoin.ToString();

        m_NowDraw = _maxdraw;
        m_NowDrawCountLabel.text = m_NowDraw.ToString();
    }

    /// <summary>
    /// _isRecv separates an accept reply from a draw reply; _num is the serial number later sent by
    /// Retry and Accept, and for count-type items LoadedIcon shows ID as the count text.
    /// </summary>
    private void RandomBoxSuccess(bool _isSuccess, uint _num, bool _isRecv, eItemType _type,int ID, DAY _day)
    {
        if (_isSuccess)
        {
            // The general inventory is refreshed only once per SetBox, on the first successful
            // reply.
            if (m_isFirstOpen == true)
            {
                ItemManager.UpdateUserInfo(USERINFO_TYPE.GENERAL_INVEN, true);  // 인벤 갱신
                m_isFirstOpen = false;
            }
            if (_isRecv)
            {
                m_isSelectAccept = true;                                // "받기" 를 눌렀을 때만 처리
                m_Texture.alpha = 0f;                                   //"뽑기" 누른 이미지는 투명하게 합니다

                m_boxAnimationCoroutine = StartCoroutine(BoxAnimation());
            }
            else
            {
                m_SerialNumber  = _num;
                m_ItemType      = _type;
                m_ItemID        = ID;
                m_ItemDay       = _day;
           

                StartCoroutine(PopItem());            // 팝업!
            }
        }
        else
        {
            // A failed request clears m_isOpen so Open, Retry and Accept are accepted again.
            m_isOpen        = false;
        }

        // Runs after both successful and failed replies.
        ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO, true);           // 캐쉬 보유량 갱신
    }

    private void DeleteIcon()
    {
        // An ID other than -1 means LoadTexture has not called back yet, so the pending load is
        // handed to SetUnload by ID and path; a finished load is released with UnloadAsset.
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

    private void LoadedIcon(Texture _tex, string _str)
    {
        // Resetting the ID tells DeleteIcon the bundle is now loaded, and clearing m_isLoadingIcon
        // lets PopItem continue past its wait loop.
        m_LoadingIconID         = -1;
        m_Texture.mainTexture   = _tex;
        m_isLoadingIcon         = false;

        switch (m_ItemType)
        {
            // 기간 없는 타입에 관한 처리..카운팅 표시.
            case eItemType.Item_Beat:
            case eItemType.Item_Exp:
            case eItemType.Item_Love:
            case eItemType.Item_Cash:
            case eItemType.Item_FamBeat:
            case eItemType.Item_FamCash:                  // 경험치, 사랑, 캐시, 전투력, 패밀리캐시 증가 숫자 표시 
            case eItemType.Item_LuckyCoin:
            case eItemType.Item_Gold:
                {
                    NGUITools.SetActive(m_Count, true);
                    // For these types m_ItemID is shown as the count, for example 500 for a gold
                    // result whose ID is 500.
                    m_CountLabel.text = m_ItemID.ToString();
                    IconCoupon.GetComponent<UIWidget>().alpha = 0;
                }
                break;
            // 쿠폰 
            case eItemType.Item_Coupon:
            case eItemType.Item_Coupon_ALL:
                {
                    NGUITools.SetActive(m_Count, false);
                    IconCoupon.GetComponent<UIWidget>().alpha = 1;

                    // The coupon slot gets its expiry from the stored DAY and its details from the
                    // coupon table entry for m_ItemID.
                    BoxSlot_Coupon couponBoxSlot = IconCoupon.GetComponent<BoxSlot_Coupon>();
                    CouponTableInfo couponinfo = ItemManager.Item.GetCouponInfo(m_ItemID);

                    couponBoxSlot.SetExpiration(m_ItemDay);
                    couponBoxSlot.Set(couponinfo);
                }
                break;
            // 그외 기간 있는 아이템 처리
            default:
                {
                    NGUITools.SetActive(m_Count, false);
                    IconCoupon.GetComponent<UIWidget>().alpha = 0;
                }
                break; 
        }
    }

    private void LoadIcon()
    {
        // Set before the load starts so PopItem's wait loop holds until LoadedIcon clears it;
        // DeleteIcon then releases the previous draw's icon.
        m_isLoadingIcon = true;
        DeleteIcon();
        m_IconABInfo        = ItemManager.Item.GetIconABInfo(m_ItemType, m_ItemID);
        // Reserves the loader ID that LoadedIcon resets and DeleteIcon checks.
        m_LoadingIconID     = AssetBundleLoader.Inst.ID;
        AssetBundleLoader.Inst.LoadTexture(m_IconABInfo, m_IconABInfo.Path, m_LoadingIconID, LoadedIcon);

        // The count drops once per displayed result; for example, with 3 draws the third result
        // leaves 0 and the retry button is disabled.
        --m_NowDraw;
        m_NowDrawCountLabel.text = m_NowDraw.ToString();

        if (m_NowDraw <= 0)
        {
            RetryButtonActive(false);
        }
    }

    /// <summary>
    /// Reveals a draw result: it shows the texture, closes the shutter and waits, swaps the box for
    /// the aura while the icon loads, waits for the load, hands the icon to the shutter, and waits
    /// for the shutter to report open before re-enabling the controls.
    /// </summary>
    IEnumerator PopItem()
    {
        m_Texture.alpha = 1f;
        m_Texture.transform.localPosition   = Vector3.zero;

        m_PlayingAnimation = true;              // 상태 정의
        
        m_Shutter.ShutterClose();               
        
        // Polls once per frame; Retry and Accept return early while m_isClose is true.
        while (m_Shutter.m_isClose == false)
        {
            yield return Yielders.EndOfFrame;
        }

        LoadIcon();

        NGUITools.SetActive(m_BoxIcon,  false);
        NGUITools.SetActive(m_Aura,     true);

        NGUITools.SetActive(m_NormalSet, false);
        NGUITools.SetActive(m_RetrySet, false);

        while (m_isLoadingIcon == true)
        {
            yield return null;
        }

        // The loop that follows waits until the shutter no longer reports itself closed.
        m_Shutter.SetIcon();

        while (m_Shutter.m_isClose == true)
        {
            yield return null;
        }

        SoundManager.Inst.PlaySE(eSoundEffect.SE_Box_Open_02);
        
        NGUITools.SetActive(m_RetrySet, true);
        // m_isOpen is cleared only here, so new Open, Retry or Accept requests stay blocked until
        // the whole reveal has finished.
        m_isOpen = false;

        m_PlayingAnimation = false;
    }

    protected override void OpenItemView()
    {
        // Marks the item view as open, starts Co_SelectItemBox and hides the box view.
        m_isViewOpen        = true;
        m_itemBoxCoroutine  = StartCoroutine(Co_SelectItemBox());
        NGUITools.SetActive(BoxView, false);

    }

    protected override void EndAni()
    {
        NGUITools.SetActive(CongratSprite.gameObject,   true);
        m_Scale.enabled         = false;
        CongratSprite.transform.localScale  = Vector3.one;

        NGUITools.SetActive(m_Texture.gameObject,       true);
        m_Texture.alpha         = 1f;
        m_Texture.transform.localPosition   = new Vector3(0, -20, 0);             //List item안에 있다면 박스가 다음과 같이 딱맞지 않음!!좀더 큰박스에담기
        BoxView.SetActive(false);
    }

    /// <summary>
    /// Runs after an accept reply: it shows the box again, hides the aura, and after one frame
    /// resets through SetInit, which also closes the popup.
    /// </summary>
    protected override IEnumerator BoxAnimation()
    {
        NGUITools.SetActive(BoxView, true);
        NGUITools.SetActive(m_Aura, false);

        yield return Yielders.EndOfFrame;

        SetInit();
    }

    /// <summary>
    /// Overridden with an empty body, so skipping does nothing for a random box.
    /// </summary>
    protected override void Skip()
    {
    }

    private void RetryButtonActive(bool _isOn)
    {
        // Disabling the collider stops taps; the state change only alters the button's look.
        m_RetryButton.GetComponent<BoxCollider>().enabled = _isOn;
		
        if (_isOn)
        {
            m_RetryButton.SetState(UIButtonColor.State.Normal, true);
        }
        else
        {
            m_RetryButton.SetState(UIButtonColor.State.Disabled, true);     // UIButtonColor.State.Normal 이거는 문제가 있습니다. 밝아지네요.
        }
    }

    /// <summary>
    /// Returns the box view to its first animation frame and clears m_isOpen before calling Close,
    /// because Close returns early while m_isOpen is true.
    /// </summary>
    public override void SetInit()
    {
        BoxView.SetActive(true);

        BoxAni.spriteName = "rndbox_open_random_ani01";

        NGUITools.SetActive(CongratSprite.gameObject, false);

        m_Scale.ResetToBeginning();
        m_Texture.alpha = 0f;
        m_isOpen        = false;

        UIWidget alphecttt = BoxView.GetComponent<UIWidget>();

        alphecttt.alpha = 1f;

        Close();
    }

    /// <summary>
    /// The checks run in order: no draws left disables the button, a closed shutter means a reveal
    /// is running, too few lucky coins shows an error message, and an open request blocks a
    /// duplicate. Only then is the redraw sent with the current serial number.
    /// </summary>
    public void Retry()
    {
        if (m_NowDraw <= 0)
        {
            RetryButtonActive(false);
            return;
        }

        if (m_Shutter.m_isClose == true)
        {
            return;
        }
    
        // Mileage is cast to long for the comparison with the per-draw lucky coin cost.
        if ((long)PlayerInfo.Inst.Mileage < m_LuckyCoin)              //  럭키코인 부족
        {
            UIManager.Inst.Popup_Message(TextEnum.RandomBox_Draw_ErrorOverCount);
            return;
        }

        if (m_isOpen == true)
        {
            return;
        }

        m_isSelectAccept = false;                              // 선택을 하지 않았다.

        base.Open();
        ItemManager.Func.UseItem_RandomBox(m_ID, m_SerialNumber, false);                // 다시 뽑기
    }

    /// <summary>
    /// Claims the shown item by sending the stored serial number with the receive flag set to true;
    /// the reply then runs BoxAnimation.
    /// </summary>
    public void Accept()
    {
        if (m_isOpen == true || m_Shutter.m_isClose == true)
        {
            return;
        }

        m_isSelectAccept = false;                              // 선택을 하지 않았다.

        base.Open();
        ItemManager.Func.UseItem_RandomBox(m_ID, m_SerialNumber, true);     // 받기
    }

    public override void Open()
    {
        if (m_isOpen == true)
        {
            return;
        }

        m_isSelectAccept = false;                              // 선택을 하지 않았다.

        base.Open();
        // The first draw has no serial number yet, so 0 is sent.
        ItemManager.Func.UseItem_RandomBox(m_ID, 0, false);
    }

    /// <summary>
    /// Refused while a request is open; otherwise it releases the icon before the base close and
    /// hiding the popup.
    /// </summary>
    public override void Close()
    {
        if (m_isOpen == true)
        {
            return;
        }
  
        DeleteIcon();

        base.Close();

        ClosePopup();
    }
}
