/*
 * Drives a profile decoration picker with Pose, Skin and Background tabs. It keeps one item list
 * per tab, lets the user step through the current list with wraparound, and previews each choice
 * on CharacterInfo_UI, either by playing a pose or by loading skin, mask, background and icon
 * assets through AssetBundleLoader. Each load sets a pending flag and registers its bundle info in
 * m_loadingAsset under the loader's ID. Its callback then clears the flag and releases the
 * previously shown asset through DeleteAsset. Coroutines wait for all four pending flags to clear
 * before ending the loading indicator or choosing the item shown in the slot. Initialize must run
 * before RefreshUI, which resets the view each time, and Close unloads everything still tracked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProfileItemShop : MonoBehaviour
{
    public UIButton FlowerButton;
    public UIButton PoseButton;
    public UIButton SkinButton;
    public UIButton BackgroundButton;

    public GameObject PrevItemButton;
    public GameObject NextItemButton;

    /// <summary>
    /// The shop alternates between these two slots on each Prev or Next step; m_itemSlot1 says
    /// which one is active.
    /// </summary>
    public DecorationItemSlot Slot1;
    public DecorationItemSlot Slot2;
    public TweenPosition TweenWindow;

    public DecorationItemSlider Slider;

    /// <summary>
    /// False while Co_WaitForProfileItemInitialize waits and chooses the item, true once it
    /// finishes or returns early in-game.
    /// </summary>
    public bool isDone { get; private set; }
    /// <summary>
    /// Set by the first background callback, including one that arrives while closing.
    /// </summary>
    public bool isInitBackground { get; private set; }

    #region TalkInfo
    [HideInInspector]
    public ulong LastCoupleTalkUID;
    [HideInInspector]
    public ulong LastGuestBookUID;
    #endregion

    #region ItemShop
    /// <summary>
    /// True until the first Co_WaitForProfileItemInitialize completes; on that run the equipped
    /// item is shown rather than a remembered one.
    /// </summary>
    bool m_isFirst = true;
    /// <summary>
    /// Flipped by each PrevItem or NextItem and reset to Slot1 by InitSlot.
    /// </summary>
    bool m_itemSlot1 = true;
    COUPLE_TYPE CurrentItemType = COUPLE_TYPE.Pose;

    /// <summary>
    /// On and off sprite names for the Pose, Skin and Background tab buttons.
    /// </summary>
    readonly string MENU2_OFF = "cha_item_menu02_off";
    readonly string MENU2 = "cha_item_menu02";

    readonly string MENU3_OFF = "cha_item_menu03_off";
    readonly string MENU3 = "cha_item_menu03";

    readonly string MENU4_OFF = "cha_item_menu04_off";
    readonly string MENU4 = "cha_item_menu04";

    /// <summary>
    /// Pending-load flags: each is true from the moment a load starts until its callback runs, and
    /// both wait coroutines poll all four.
    /// </summary>
    bool m_skinLoaded = false;
    bool m_maskLoaded = false;
    bool m_bgLoaded = false;
    bool m_iconLoaded = false;

    /// <summary>
    /// Set by BuyCoupleItem and consumed once by Co_WaitForProfileItemInitialize, which then shows
    /// the bought item instead of the remembered one.
    /// </summary>
    bool m_isBuyed = false;
    uint m_buyedItemID = 0;

    List<ProfileItemInfo> m_skinInfoList;
    List<ProfileItemInfo> m_bgInfoList;
    List<ProfileItemInfo> m_poseInfoList;

    /// <summary>
    /// Bundle info of the asset currently shown for each kind. A new load is skipped when its
    /// AssetName matches, and DeleteAsset unloads the old one once the replacement arrives. The
    /// pose entry is set immediately, since no asset load is involved.
    /// </summary>
    private ABInfo m_preSkinAsset;
    private ABInfo m_preMaskAsset;
    private ABInfo m_preBgAsset;
    private ABInfo m_prePoseAsset;
    private ABInfo m_preItemIconAsset;

    /// <summary>
    /// Background object now on stage; SetBackground destroys it when replacing it, and Close
    /// destroys it.
    /// </summary>
    private GameObject m_preBGObject;

    /// <summary>
    /// Position of the shown item within the current tab's list.
    /// </summary>
    private int m_currentSlotIndex = 0;
    /// <summary>
    /// Makes a second Close return at once and makes late skin, mask and background callbacks
    /// discard their result; RefreshUI clears it.
    /// </summary>
    private bool m_isClosing = false;

    /// <summary>
    /// Item last browsed to on each tab, so switching tabs returns to it; seeded with the equipped
    /// IDs in RefreshUI.
    /// </summary>
    private uint m_preSelectedPoseItemID;
    private uint m_preSelectedSkinItemID;
    private uint m_preSelectedBgItemID;

    /// <summary>
    /// Loader ID to bundle info for every asset requested and not yet released; Close unloads all
    /// entries, DeleteAsset removes replaced ones.
    /// </summary>
    private Dictionary<int, ABInfo> m_loadingAsset = new Dictionary<int, ABInfo>();
    #endregion

    BoxCollider blockBg;
    bool isInit = false;

    void Awake()
    {
        isInitBackground = false;
        blockBg = GetComponent<BoxCollider>();
    }

    /// <summary>
    /// RefreshUI does nothing until this has run, since it loads the three lists and links both
    /// slots back to this shop.
    /// </summary>
    public void Initialize()
    {
        m_skinInfoList = ItemManager.Item.GetProfileItemList(COUPLE_TYPE.Skin);
        m_bgInfoList = ItemManager.Item.GetProfileItemList(COUPLE_TYPE.Background);
        m_poseInfoList = ItemManager.Item.GetProfileItemList(COUPLE_TYPE.Pose);

        Slot1.SetCoupleUI(this);
        Slot2.SetCoupleUI(this);

        isInit = true;
    }

    void OnDestroy()
    {
        Close();
    }

    /// <summary>
    /// Close stops all coroutines, including Co_WaitForTexture, so the loading indicator that
    /// coroutine would have ended is ended here.
    /// </summary>
    void OnDisable()
    {
        Close();

        if (isLoadingImage)
        {
            isLoadingImage = false;
            NetLoading.Inst.EndLoadingImmediately(false);
        }
    }

    public void Show()
    {
        TweenWindow.PlayForward();
    }

    public void Hide()
    {
        TweenWindow.PlayReverse();
    }

    public void EquipCoupleItem(COUPLE_TYPE type, uint itemID)
    {
        CharacterInfo_UI.Inst.ChangeProfileItem(type, itemID);
    }

    #region ItemShop

    /// <summary>
    /// Resets the window to its start state: tween at the beginning, Pose tab selected, shown-asset
    /// records cleared, and remembered selections set to the equipped items. It then starts loading
    /// the equipped skin, mask and Pose icon and hands off to Co_WaitForProfileItemInitialize.
    /// </summary>
    public void RefreshUI()
    {
        if (!isInit)
        {
            return;
        }

        m_isClosing = false;

        // Samples the tween at factor 0 so the window starts from its first position whatever the
        // last Show or Hide left.
        TweenWindow.Sample(0f, false);
        TweenWindow.tweenFactor = 0f;

        PoseButton.normalSprite = MENU2;
        SkinButton.normalSprite = MENU3_OFF;
        BackgroundButton.normalSprite = MENU4_OFF;

        CurrentItemType = COUPLE_TYPE.Pose;

        // With every record null, each Change call below and in the coroutine treats its item as
        // new and loads it again.
        m_preSkinAsset = m_preMaskAsset = m_preBgAsset = m_prePoseAsset = m_preItemIconAsset = null;
        
        m_preSelectedPoseItemID = CharacterInfo_UI.Inst.m_Info.Pose;
        m_preSelectedSkinItemID = CharacterInfo_UI.Inst.m_Info.Skin;
        m_preSelectedBgItemID = CharacterInfo_UI.Inst.m_Info.Background;

        ChangeSkinTexture(ItemManager.Item.GetProfileItemInfo((int)CharacterInfo_UI.Inst.m_Info.Skin));
        ChangeItemIcon();

        // Started last so it sees the pending flags set by the two calls above.
        StartCoroutine(Co_WaitForProfileItemInitialize());
    }

    /// <summary>
    /// Refreshes only the active slot.
    /// </summary>
    public void RefreshSlot()
    {
        if (m_itemSlot1)
        {
            Slot1.RefreshData();
        }
        else
        {
            Slot2.RefreshData();
        }
    }

    /// <summary>
    /// Loads the skin texture and its mask as two separate requests, applied by SetSkin and
    /// SetMask. A null info, or one whose asset name matches the skin already shown, only clears
    /// both pending flags.
    /// </summary>
    void ChangeSkinTexture(ProfileItemInfo info)
    {
        if (info != null)
        {
            if (m_preSkinAsset == null || info.ABInfo.AssetName != m_preSkinAsset.AssetName)
            {
                m_skinLoaded = true;
                // Each request takes its own loader ID; Dictionary.Add throws if that ID is
                // already a key, so the two IDs read here must differ.
                int skinAssetID = AssetBundleLoader.Inst.ID;
                m_loadingAsset.Add(skinAssetID, info.ABInfo);
                AssetBundleLoader.Inst.LoadTexture(info.ABInfo, info.Path, skinAssetID, (tex, fileName) =>
                    {
                        SetSkin(skinAssetID, tex);
                    });

                m_maskLoaded = true;
                int maskAssetID = AssetBundleLoader.Inst.ID;
                m_loadingAsset.Add(maskAssetID, info.MaskABInfo);
                AssetBundleLoader.Inst.LoadTexture(info.MaskABInfo, info.MaskABInfo.Path, maskAssetID, (tex, fileName) =>
                    {
                        SetMask(maskAssetID, tex);
                    });
            }
            else
            {
                m_skinLoaded = false;
                m_maskLoaded = false;
            }
        }
        else
        {
            m_skinLoaded = false;
            m_maskLoaded = false;
        }
    }

    /// <summary>
    /// Works like ChangeSkinTexture but with one encrypted GameObject load, which SetBackground
    /// places on the stage.
    /// </summary>
    void ChangeBackground(ProfileItemInfo info)
    {
        if (info != null)
        {
            if (m_preBgAsset == null || info.ABInfo.AssetName != m_preBgAsset.AssetName)
            {
                m_bgLoaded = true;
                int bgAssetID = AssetBundleLoader.Inst.ID;
                m_loadingAsset.Add(bgAssetID, info.ABInfo);
                AssetBundleLoader.Inst.LoadEncryptedAsset(info.ABInfo, bgAssetID, (go, id) =>
                    {
                        SetBackground(bgAssetID, go);
                    });
            }
            else
            {
                m_bgLoaded = false;
            }
        }
        else
        {
            m_bgLoaded = false;
        }
    }

    /// <summary>
    /// Stops a pending intro-pose wait first so it cannot later override this choice. While the
    /// character is riding nothing changes, and m_prePoseAsset keeps its old value.
    /// </summary>
    void ChangePoseAnimation(ProfileItemInfo info)
	{
        if (IeIntroPose != null)
        {
            StopCoroutine(IeIntroPose);
            IeIntroPose = null;
        }

        if (CharacterInfo_UI.Inst.m_CharWin.CurrentCharInfo.IsRide)   // 탑승중이라면
            return;

		if(info != null)
		{
			if(m_prePoseAsset == null || m_prePoseAsset.AssetName != info.ABInfo.AssetName)
			{
                m_prePoseAsset = info.ABInfo;

                // Item ID 1 is played as the idle-start animation; every other pose plays its file
                // as an emotion after stopping any rare animation.
                if (info.ID != 1)
                {
                    CharacterInfo_UI.Inst.m_CharWin.CurrentCharCtrl.m_AniCtrl.StopRareAni();
                    CharacterInfo_UI.Inst.m_CharWin.CurrentCharCtrl.m_AniCtrl.PlayEmotion(info.FileName, -1, 0.95f, true);
                }
                else
                {
                    CharacterInfo_UI.Inst.m_CharWin.CurrentCharCtrl.m_AniCtrl.PlayAni(AniState.IdleStart, false, true);
                }
			}
		}
	}

    /// <summary>
    /// Finds the equipped item for the current tab, sets m_currentSlotIndex to its position in that
    /// tab's list, and loads its icon for the active slot. If the ID is not in the list, the index
    /// keeps its previous value.
    /// </summary>
    void ChangeItemIcon()
    {
        ProfileItemInfo info = null;
        uint ID = 0;
        List<ProfileItemInfo> ItemList = new List<ProfileItemInfo>();

        switch (CurrentItemType)
        {
            case COUPLE_TYPE.Pose:
                info = ItemManager.Item.GetProfileItemInfo((int)CharacterInfo_UI.Inst.m_Info.Pose);
                ID = CharacterInfo_UI.Inst.m_Info.Pose;
                ItemList = m_poseInfoList;
                break;
            case COUPLE_TYPE.Skin:
                info = ItemManager.Item.GetProfileItemInfo((int)CharacterInfo_UI.Inst.m_Info.Skin);
                ID = CharacterInfo_UI.Inst.m_Info.Skin;ItemList = m_skinInfoList;
                break;
            case COUPLE_TYPE.Background:
                info = ItemManager.Item.GetProfileItemInfo((int)CharacterInfo_UI.Inst.m_Info.Background);
                ID = CharacterInfo_UI.Inst.m_Info.Background;
                ItemList = m_bgInfoList;
                break;
        }

        // Linear search; with repeated IDs the first match wins.
        for (int i = 0; i < ItemList.Count; i++)
        {
            if (ItemList[i].ID == ID)
            {
                m_currentSlotIndex = i;
                break;
            }
        }

        if (info != null)
        {
            if (m_preItemIconAsset == null || info.IconABInfo.AssetName != m_preItemIconAsset.AssetName)
            {
                m_iconLoaded = true;
                int iconAssetID = AssetBundleLoader.Inst.ID;
                m_loadingAsset.Add(iconAssetID, info.IconABInfo);
                AssetBundleLoader.Inst.LoadTexture(info.IconABInfo, info.IconABInfo.Path, iconAssetID, (tex, fileName) =>
                    {
                        SetItemIcon(iconAssetID, tex);
                    });
            }
            else
            {
                m_iconLoaded = false;
            }
        }
        else
        {
            m_iconLoaded = false;
        }
    }

    /// <summary>
    /// Steps one item back with wraparound, flips to the other slot, remembers the choice for this
    /// tab, and previews it with its icon. It then shows the loading indicator until
    /// Co_WaitForTexture sees all pending flags clear. Example: with 5 items at index 0, the index
    /// becomes -1, then 4.
    /// </summary>
    public void PrevItem()
    {
        ProfileItemInfo info = null;

        List<ProfileItemInfo> itemInfo = new List<ProfileItemInfo>();
        System.Action<ProfileItemInfo> changeTexture = null;

        // The slot is flipped before any data is set, so SetData and the icon callback both target
        // the newly active slot.
        m_itemSlot1 = !m_itemSlot1;
        m_currentSlotIndex--;

        switch (CurrentItemType)
        {
            case COUPLE_TYPE.Pose:
                {
                    itemInfo = m_poseInfoList;
                    changeTexture = ChangePoseAnimation;
                    break;
                }
            case COUPLE_TYPE.Skin:
                {
                    itemInfo = m_skinInfoList;
                    changeTexture = ChangeSkinTexture;
                    break;
                }
            case COUPLE_TYPE.Background:
                {
                    itemInfo = m_bgInfoList;
                    changeTexture = ChangeBackground;
                    break;
                }
        }

        // The list must hold at least one item, since the index is used below without another
        // check.
        if (m_currentSlotIndex < 0)
        {
            m_currentSlotIndex = itemInfo.Count - 1;
        }

        switch (CurrentItemType)
        {
            case COUPLE_TYPE.Pose:
                m_preSelectedPoseItemID = (uint)itemInfo[m_currentSlotIndex].ID;
                break;
            case COUPLE_TYPE.Skin:
                m_preSelectedSkinItemID = (uint)itemInfo[m_currentSlotIndex].ID;
                break;
            case COUPLE_TYPE.Background:
                m_preSelectedBgItemID = (uint)itemInfo[m_currentSlotIndex].ID;
                break;
        }

        if (m_itemSlot1)
        {
            Slot1.SetData(CurrentItemType, (uint)itemInfo[m_currentSlotIndex].ID);
        }
        else
        {
            Slot2.SetData(CurrentItemType, (uint)itemInfo[m_currentSlotIndex].ID);
        }

        info = ItemManager.Item.GetProfileItemInfo(itemInfo[m_currentSlotIndex].ID);

        if (changeTexture != null)
        {
            changeTexture(info);
        }

        // A null info clears the active slot's icon directly; no load starts, so m_iconLoaded
        // keeps its value.
        if (info != null)
        {
            if (m_preItemIconAsset == null || info.IconABInfo.AssetName != m_preItemIconAsset.AssetName)
            {
                m_iconLoaded = true;
                int iconAssetID = AssetBundleLoader.Inst.ID;
                m_loadingAsset.Add(iconAssetID, info.IconABInfo);
                // This passes IconABInfo.Path, as ChangeItemIcon does.
                AssetBundleLoader.Inst.LoadTexture(info.IconABInfo, info.IconABInfo.Path, iconAssetID, (tex, fileName) =>
                    {
                        SetItemIcon(iconAssetID, tex);
                    });
            }
            else
            {
                m_iconLoaded = false;
            }
        }
        else
        {
            if (m_itemSlot1)
            {
                Slot1.ItemIcon.mainTexture = null;
            }
            else
            {
                Slot2.ItemIcon.mainTexture = null;
            }
        }

        // Set before the coroutine starts so OnDisable can end the indicator if the coroutine is
        // stopped.
        isLoadingImage = true;
        NetLoading.Inst.StartLoading();
        StartCoroutine(Co_WaitForTexture());
    }

    bool isLoadingImage = false;

    /// <summary>
    /// Mirror of PrevItem stepping forward: with 5 items at index 4, the index becomes 5, which
    /// wraps to 0.
    /// </summary>
    public void NextItem()
    {
        ProfileItemInfo info = null;

        m_itemSlot1 = !m_itemSlot1;
        m_currentSlotIndex++;

        List<ProfileItemInfo> itemInfo = new List<ProfileItemInfo>();
        System.Action<ProfileItemInfo> changeTexture = null;

        switch (CurrentItemType)
        {
            case COUPLE_TYPE.Pose:
                {
                    itemInfo = m_poseInfoList;
                    changeTexture = ChangePoseAnimation;
                    break;
                }
            case COUPLE_TYPE.Skin:
                {
                    itemInfo = m_skinInfoList;
                    changeTexture = ChangeSkinTexture;
                    break;
                }
            case COUPLE_TYPE.Background:
                {
                    itemInfo = m_bgInfoList;
                    changeTexture = ChangeBackground;
                    break;
                }
        }

        // Wraps past the end to the first item; as in PrevItem, the list must not be empty.
        if (m_currentSlotIndex >= itemInfo.Count)
        {
            m_currentSlotIndex = 0;
        }

        switch (CurrentItemType)
        {
            case COUPLE_TYPE.Pose:
                m_preSelectedPoseItemID = (uint)itemInfo[m_currentSlotIndex].ID;
                break;
            case COUPLE_TYPE.Skin:
                m_preSelectedSkinItemID = (uint)itemInfo[m_currentSlotIndex].ID;
                break;
            case COUPLE_TYPE.Background:
                m_preSelectedBgItemID = (uint)itemInfo[m_currentSlotIndex].ID;
                break;
        }

        if (m_itemSlot1)
        {
            Slot1.SetData(CurrentItemType, (uint)itemInfo[m_currentSlotIndex].ID);
        }
        else
        {
            Slot2.SetData(CurrentItemType, (uint)itemInfo[m_currentSlotIndex].ID);
        }

        info = ItemManager.Item.GetProfileItemInfo(itemInfo[m_currentSlotIndex].ID);

        if (changeTexture != null)
        {
            changeTexture(info);
        }

        if (info != null)
        {
            if (m_preItemIconAsset == null || info.IconABInfo.AssetName != m_preItemIconAsset.AssetName)
            {
                m_iconLoaded = true;
                int iconAssetID = AssetBundleLoader.Inst.ID;
                m_loadingAsset.Add(iconAssetID, info.IconABInfo);
                AssetBundleLoader.Inst.LoadTexture(info.IconABInfo, info.IconABInfo.Path, iconAssetID, (tex, fileName) =>
                    {
                        SetItemIcon(iconAssetID, tex);
                    });
            }
            else
            {
                m_iconLoaded = false;
            }
        }
        else
        {
            if (m_itemSlot1)
            {
                Slot1.ItemIcon.mainTexture = null;
            }
            else
            {
                Slot2.ItemIcon.mainTexture = null;
            }
        }

        isLoadingImage = true;
        NetLoading.Inst.StartLoading();
        StartCoroutine(Co_WaitForTexture());
    }

    /// <summary>
    /// Each tab handler returns at once when its tab is already active. Otherwise it turns the old
    /// tab's sprite off and its own on, then rebuilds the slots through InitSlot.
    /// </summary>
    public void PoseTap()
    {
        switch (CurrentItemType)
        {
            case COUPLE_TYPE.Pose:
                return;
            case COUPLE_TYPE.Skin:
                SkinButton.normalSprite = MENU3_OFF;
                break;
            case COUPLE_TYPE.Background:
                BackgroundButton.normalSprite = MENU4_OFF;
                break;
        }

        PoseButton.normalSprite = MENU2;
        CurrentItemType = COUPLE_TYPE.Pose;
        InitSlot();
    }

    public void SkinTap()
    {
        switch (CurrentItemType)
        {
            case COUPLE_TYPE.Pose:
                PoseButton.normalSprite = MENU2_OFF;
                break;
            case COUPLE_TYPE.Skin:
                return;
            case COUPLE_TYPE.Background:
                BackgroundButton.normalSprite = MENU4_OFF;
                break;
        }

        SkinButton.normalSprite = MENU3;
        CurrentItemType = COUPLE_TYPE.Skin;
        InitSlot();
    }

    public void BackgroundTap()
    {
        switch (CurrentItemType)
        {
            case COUPLE_TYPE.Pose:
                PoseButton.normalSprite = MENU2_OFF;
                break;
            case COUPLE_TYPE.Skin:
                SkinButton.normalSprite = MENU3_OFF;
                break;
            case COUPLE_TYPE.Background:
                return;
        }

        BackgroundButton.normalSprite = MENU4;
        CurrentItemType = COUPLE_TYPE.Background;
        InitSlot();
    }

    /// <summary>
    /// Only records the ID; the next Co_WaitForProfileItemInitialize run selects it.
    /// </summary>
    public void BuyCoupleItem(uint itemID)
    {
        m_isBuyed = true;
        m_buyedItemID = itemID;
    }

    #endregion

    /// <summary>
    /// Runs its body once until RefreshUI clears m_isClosing; OnDisable and OnDestroy also reach
    /// it.
    /// </summary>
    public void Close()
    {
        if (m_isClosing)
        {
            return;
        }
        else
        {
            m_isClosing = true;
        }

        // Stops the wait coroutines and any intro-pose wait before the assets are released.
        StopAllCoroutines();

        if (m_preBGObject != null)
        {
            Object.Destroy(m_preBGObject);
            m_preBGObject = null;
        }

        // Every tracked entry, whether pending or currently shown, is released both by loader ID
        // and by bundle info.
        foreach (var asset in m_loadingAsset)
        {
            AssetBundleLoader.Inst.SetUnload(asset.Key);
            AssetBundleLoader.Inst.UnloadAsset(asset.Value);
        }

        // Cleared after the loop, since the dictionary cannot change during foreach.
        m_loadingAsset.Clear();
    }

    #region Ride
    /// <summary>
    /// Handle of the running IntroPoseAnimationCheck, kept so SlideInPose or ChangePoseAnimation
    /// can stop it.
    /// </summary>
    IEnumerator IeIntroPose;

    /// <summary>
    /// Restarts the wait, so only the latest call applies the equipped pose.
    /// </summary>
    public void SlideInPose()
    {
        if (IeIntroPose != null)
        {
            StopCoroutine(IeIntroPose);
            IeIntroPose = null;
        }

        IeIntroPose = IntroPoseAnimationCheck();
        StartCoroutine(IeIntroPose);
    }

    public void SlideInBackground()
    {
        ChangeBackground(ItemManager.Item.GetProfileItemInfo((int)CharacterInfo_UI.Inst.m_Info.Background));
    }

    /// <summary>
    /// Waits a frame at a time while a rare animation plays, then applies the equipped pose.
    /// </summary>
    IEnumerator IntroPoseAnimationCheck()
    {
        while (CharacterInfo_UI.Inst.m_CharWin.CurrentCharInfo.IsRareAni)
            yield return null;

        // Cleared before ChangePoseAnimation, which would otherwise call StopCoroutine on this
        // running coroutine.
        IeIntroPose = null;
        ChangePoseAnimation(ItemManager.Item.GetProfileItemInfo((int)CharacterInfo_UI.Inst.m_Info.Pose));
    }
    #endregion

    #region method

    /// <summary>
    /// Runs on each tab switch. It puts Slot1 at the origin and Slot2 600 units to the right, makes
    /// Slot1 active, sizes the slider to the tab's list, and shows the remembered item with its
    /// icon.
    /// </summary>
    void InitSlot()
    {
        Slot1.transform.localPosition = new Vector3(0, 0, 0);
        Slot2.transform.localPosition = new Vector3(600, 0, 0);
        m_itemSlot1 = true;

        uint ID = 0;
        ProfileItemInfo info = null;
        List<ProfileItemInfo> ItemList = new List<ProfileItemInfo>();

        switch (CurrentItemType)
        {
            case COUPLE_TYPE.Pose:
                ID = m_preSelectedPoseItemID;
                ItemList = m_poseInfoList;
                break;
            case COUPLE_TYPE.Skin:
                ID = m_preSelectedSkinItemID;
                ItemList = m_skinInfoList;
                break;
            case COUPLE_TYPE.Background:
                ID = m_preSelectedBgItemID;
                ItemList = m_bgInfoList;
                break;
        }

        Slider.Init(ItemList.Count);
        Slot1.SetData(CurrentItemType, ID);
        info = ItemManager.Item.GetProfileItemInfo((int)ID);

        for (int i = 0; i < ItemList.Count; i++)
        {
            if (ItemList[i].ID == ID)
            {
                m_currentSlotIndex = i;
                break;
            }
        }

        // Without item info the icon is cleared and no load starts.
        if (info == null)
        {
            Slot1.ItemIcon.mainTexture = null;
        }
        else
        {
            if (m_preItemIconAsset == null || info.IconABInfo.AssetName != m_preItemIconAsset.AssetName)
            {
                m_iconLoaded = true;
                int iconAssetID = AssetBundleLoader.Inst.ID;
                m_loadingAsset.Add(iconAssetID, info.IconABInfo);
                AssetBundleLoader.Inst.LoadTexture(info.IconABInfo, info.IconABInfo.Path, iconAssetID, (tex, fileName) =>
                    {
                        SetItemIcon(iconAssetID, tex);
                    });
            }
            else
            {
                m_iconLoaded = false;
            }
        }
    }

    /// <summary>
    /// Ends the loading indicator started by PrevItem or NextItem once all four pending flags are
    /// clear, checking at the end of each frame.
    /// </summary>
    IEnumerator Co_WaitForTexture()
    {
        while (m_skinLoaded || m_maskLoaded || m_bgLoaded || m_iconLoaded)
        {
            yield return Yielders.EndOfFrame;
        }

        isLoadingImage = false;
        NetLoading.Inst.EndLoadingImmediately(false);
    }

    /// <summary>
    /// Waits for the loads RefreshUI started, then picks the item to show in the active slot;
    /// in-game it closes instead.
    /// </summary>
    IEnumerator Co_WaitForProfileItemInitialize()
    {
        isDone = false;

        while (m_skinLoaded || m_maskLoaded || m_bgLoaded || m_iconLoaded)
        {
            yield return Yielders.EndOfFrame;
        }

        if (SceneManager.IsIngame)
        {
            Close();
            isDone = true;

            yield break;
        }

        uint ID = 0;
        List<ProfileItemInfo> m_itemList = new List<ProfileItemInfo>();

        // Only the current tab's list is fetched again; the other two keep what Initialize loaded.
        switch (CurrentItemType)
        {
            case COUPLE_TYPE.Pose:
                m_poseInfoList = ItemManager.Item.GetProfileItemList(COUPLE_TYPE.Pose);
                ID = CharacterInfo_UI.Inst.m_Info.Pose;
                m_itemList = m_poseInfoList;
                break;
            case COUPLE_TYPE.Background:
                m_bgInfoList = ItemManager.Item.GetProfileItemList(COUPLE_TYPE.Background);
                ID = CharacterInfo_UI.Inst.m_Info.Background;
                m_itemList = m_bgInfoList;
                break;
            case COUPLE_TYPE.Skin:
                m_skinInfoList = ItemManager.Item.GetProfileItemList(COUPLE_TYPE.Skin);
                ID = CharacterInfo_UI.Inst.m_Info.Skin;
                m_itemList = m_skinInfoList;
                break;
        }

        if (m_isFirst)
        {
            m_preSelectedPoseItemID = CharacterInfo_UI.Inst.m_Info.Pose;
            m_preSelectedSkinItemID = CharacterInfo_UI.Inst.m_Info.Skin;
            m_preSelectedBgItemID = CharacterInfo_UI.Inst.m_Info.Background;
        }

        // Priority: a bought item first, then on later runs the remembered item; on the first run
        // the equipped ID from the switch above stays.
        if (m_isBuyed)
        {
            ID = m_buyedItemID;
            m_isBuyed = false;
        }
        else
        {
            if (!m_isFirst)
            {
                switch (CurrentItemType)
                {
                    case COUPLE_TYPE.Pose:
                        ID = m_preSelectedPoseItemID;
                        break;
                    case COUPLE_TYPE.Skin:
                        ID = m_preSelectedSkinItemID;
                        break;
                    case COUPLE_TYPE.Background:
                        ID = m_preSelectedBgItemID;
                        break;
                }
            }
        }

        for (int i = 0; i < m_itemList.Count; i++)
        {
            if (m_itemList[i].ID == ID)
            {
                m_currentSlotIndex = i;
                break;
            }
        }

        if (m_itemSlot1)
        {
            Slot1.SetData(CurrentItemType, ID);
        }
        else
        {
            Slot2.SetData(CurrentItemType, ID);
        }

        m_isFirst = false;
        isDone = true;
    }

    /// <summary>
    /// Releases the asset previously shown in targetAsset, choosing the unload call by its
    /// isDecrypted flag, and drops its entry from m_loadingAsset. It then points targetAsset at the
    /// asset registered under loadingAssetId. Example: when skin request A is shown and request B
    /// arrives, A's bundle is unloaded and its entry removed, and m_preSkinAsset becomes B's info.
    /// </summary>
    private void DeleteAsset(int loadingAssetId, ref ABInfo targetAsset)
    {
        if (targetAsset != null)
        {
            if (targetAsset.isDecrypted)
            {
                AssetBundleLoader.Inst.UnloadDecryptedAsset(targetAsset);
            }
            else
            {
                AssetBundleLoader.Inst.UnloadAsset(targetAsset);
            }
            int key = -1;
            // Entries are keyed by loader ID, so the old asset is found by reference to its bundle
            // info; only the first match is removed.
            foreach (var item in m_loadingAsset)
            {
                if (item.Value == targetAsset)
                {
                    key = item.Key;
                    break;
                }
            }
            if (key != -1)
            {
                m_loadingAsset.Remove(key);
            }
        }

        if (m_loadingAsset.ContainsKey(loadingAssetId))
        {
            targetAsset = m_loadingAsset[loadingAssetId];
        }
    }
    #endregion
    /// <summary>
    /// Applies a loaded skin to the character background and releases the previous skin bundle;
    /// results arriving while closing are discarded.
    /// </summary>
    private void SetSkin(int id, Texture tex)
    {
        if (m_isClosing)
        {
            return;
        }
        CharacterInfo_UI.Inst.m_Background.mainTexture = tex;
        m_skinLoaded = false;
        DeleteAsset(id, ref m_preSkinAsset);
    }

    /// <summary>
    /// Same as SetSkin for the mask texture.
    /// </summary>
    private void SetMask(int id, Texture tex)
    {
        if (m_isClosing)
        {
            return;
        }
        CharacterInfo_UI.Inst.m_BackMask.mainTexture = tex;
        m_maskLoaded = false;
        DeleteAsset(id, ref m_preMaskAsset);
    }

    /// <summary>
    /// An object that arrives while closing is destroyed. Otherwise it replaces and destroys the
    /// previous stage object, hands the new one to SetStage, and releases the previous background
    /// bundle.
    /// </summary>
    private void SetBackground(int id, GameObject go)
    {
        isInitBackground = true;

        if (m_isClosing)
        {
            Destroy(go);
            return;
        }
        if (m_preBGObject != null)
        {
            Destroy(m_preBGObject);
        }
        m_preBGObject = go;
        CharacterInfo_UI.Inst.m_CharWin.SetStage(go);

        m_bgLoaded = false;
        DeleteAsset(id, ref m_preBgAsset);
    }

    /// <summary>
    /// Writes to whichever slot is active when the callback runs.
    /// </summary>
    private void SetItemIcon(int id, Texture tex)
    {
        if (m_itemSlot1)
        {
            Slot1.ItemIcon.mainTexture = tex;
        }
        else
        {
            Slot2.ItemIcon.mainTexture = tex;
        }
        m_iconLoaded = false;
        DeleteAsset(id, ref m_preItemIconAsset);
    }
}
