/*
 * Drives the couple profile window: it shows two players' names, couple level, contribution gauges
 * and a title line, and lets members browse and equip flower, pose, skin and background items, and
 * read or write guest book and couple talk entries. Awake subscribes RefreshCoupleUI to incoming
 * couple data, and RefreshCoupleUI starts texture loads and then Co_WaitForCoupleInitialize. That
 * coroutine polls four load flags, fills the labels once they are all set, and on the first pass
 * tweens the window open. Texture callbacks record each finished bundle, and Co_WaitForDeleteAsset
 * unloads the one it replaces a frame later. Close tweens the window back, and TweenFinish either
 * shows the pose and submenu or removes the UI scene, depending on m_isOpen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CoupleUI : MonoBehaviour
{
	#region 상수 정의
	/// <summary>
	/// Sprite names for the four item category buttons; each category has an on and an off name,
	/// and the category tap handlers set the old button to its off name and the new one to its on
	/// name.
	/// </summary>
	private const string MENU1_OFF = "couple_item_menu01_off";
	private const string MENU1 = "couple_item_menu01";
	private const string MENU2_OFF = "couple_item_menu02_off";
	private const string MENU2 = "couple_item_menu02";
	private const string MENU3_OFF = "couple_item_menu03_off";
	private const string MENU3 = "couple_item_menu03";
	private const string MENU4_OFF = "couple_item_menu04_off";
	private const string MENU4 = "couple_item_menu04";
	/// <summary>
	/// Sprite names for the couple, talk and guest book tab buttons; CoupleTap, GuestBookTap and
	/// CoupleTalkTap set exactly one of the three to its on name.
	/// </summary>
	private const string COUPLE_TAP = "couple_tab_01couple_on";
	private const string COUPLE_TAP_OFF = "couple_tab_01couple_off";
	private const string GUEST_TAP = "couple_tab_03guest_on";
	private const string GUEST_TAP_OFF = "couple_tab_03guest";
	private const string TALK_TAP = "couple_tab_02talk_on";
	private const string TALK_TAP_OFF = "couple_tab_02talk_off";
	#endregion

	#region 공용 객체 모음
	/// <summary>
	/// Kept at alpha 0 from Awake until Co_WaitForCoupleInitialize first finishes, so the window
	/// does not appear half filled.
	/// </summary>
	public UIPanel MainPanel;
	public UIPanel HelpPopupPanel;
	public UITexture Skin;
	public UITexture Mask;
	public UITexture Background;
	public UILabel User1NameLabel;
	public UILabel User2NameLabel;
	public UILabel CouplePointLabel;
	public UILabel CoupleElapsedDayLabel;
	public UILabel CoupleDayLabel;
	public UIProgressBar CouplePointGraph;
	public UIInput GuestBookInput;
	public UIInput CoupleTalkInput;
	public UIInput IntroduceInput;
	public UILabel BreakupDayLabel;
	public UILabel CoupleTitleLabel;
	public UILabel User1NameTag;
	public UILabel User2NameTag;
	public UIButton CoupleTabButton;
	public UIButton GuestBookTabButton;
	public UIButton CoupleTalkTabButton;
	public UIButton FlowerButton;
	public UIButton PoseButton;
	public UIButton SkinButton;
	public UIButton BackgroundButton;
	public UIWidget CoupleContainer;
	public UIWidget GuestBookContainer;
	public UIWidget CoupleTalkContainer;
	public GameObject BreakupButton;
	public GameObject GuestBookButton;
	public GameObject CoupleTalkButton;
	public GameObject CoupleTalkTab;
	public GameObject IntroduceEditButton;
	public GameObject LetterButton;
	public GameObject BreakupDaySprite;
	public GameObject PrevItemButton;
	public GameObject NextItemButton;
	public UISprite User1GageSprite;
	public UISprite User2GageSprite;
	/// <summary>
	/// Two item slots that take turns: PrevItem and NextItem flip m_itemSlot1 and write the new
	/// item into whichever slot is now active, and InitSlot places them 600 units apart on x.
	/// </summary>
	public CoupleItemSlot Slot1;
	public CoupleItemSlot Slot2;
	public TweenPosition TweenWindow;
	public CoupleItemSlider Slider;
	public GameObject SubMenu;
	public CoupleWindowUI CoupleWindow;
	#endregion

	#region 로직 변수
	/// <summary>
	/// Snapshot taken from CoupleManager on each refresh; EquipCoupleItem edits its item fields in
	/// place before sending them.
	/// </summary>
	private CoupleData m_data;
	/// <summary>
	/// The four load flags are the gate that Co_WaitForTexture, Co_WaitForCoupleInitialize and
	/// OnDestroy check; a flag is cleared when a load starts and set by the matching Set callback,
	/// or set at once when no load is needed.
	/// </summary>
	private bool m_skinLoaded = false;
	private bool m_maskLoaded = false;
	private bool m_bgLoaded = false;
	private bool m_itemLoaded = false;
	/// <summary>
	/// Set on the first refresh when the local player's UID is neither the sender's nor the
	/// receiver's; most editing, talk, letter and browsing handlers then return without acting.
	/// </summary>
	private bool m_anotherCouple = false;
	/// <summary>
	/// True when Slot1 is the active slot; SetItemIcon and the refresh use it to pick which slot's
	/// icon or data to write.
	/// </summary>
	private bool m_itemSlot1 = true;
	/// <summary>
	/// Set by BuyCoupleItem so the next refresh shows m_buyedItemID in the slot instead of the
	/// remembered browse choice; the refresh clears it after one use.
	/// </summary>
	private bool m_isBuyed = false;
	private uint m_buyedItemID = 0;
	/// <summary>
	/// Cumulative love points per level, read by index in Co_WaitForCoupleInitialize to find the
	/// span of the current level.
	/// </summary>
	private int[] m_coupleLevelPoint;

	private List<CoupleInfo> m_skinInfoList;
	private List<CoupleInfo> m_bgInfoList;
	private List<CoupleInfo> m_poseInfoList;
	private List<CoupleInfo> m_flowerInfoList;

	private ABInfo m_preSkinAsset;
	private ABInfo m_preMaskAsset;
	private ABInfo m_preBgAsset;
	private ABInfo m_prePoseAsset;
	private ABInfo m_preItemIconAsset;

	/// <summary>
	/// Loads in flight, keyed by the async ID passed to LoadTexture; callbacks find entries by
	/// path, and Co_WaitForDeleteAsset moves them to m_loadedAsset.
	/// </summary>
	private Dictionary<int, ABInfo> m_loadingAsset = new Dictionary<int, ABInfo>();
	/// <summary>
	/// Bundles that finished loading and are still in use; OnDestroy unloads every one, while
	/// pending entries in m_loadingAsset only get SetUnload.
	/// </summary>
	private List<ABInfo> m_loadedAsset = new List<ABInfo>();

	private COUPLE_TYPE CurrentItemType = COUPLE_TYPE.Flower;
	/// <summary>
	/// Position of the shown item inside the current category's list; PrevItem and NextItem wrap it
	/// at both ends.
	/// </summary>
	private int m_currentSlotIndex = 0;
	private bool m_isClosing;

	/// <summary>
	/// Stays true until the end of the first Co_WaitForCoupleInitialize that reaches its last line;
	/// it gates the initial reads, texture loads, button layout and open tween.
	/// </summary>
	private bool m_isFirst = true;
	/// <summary>
	/// Tells TweenFinish which way the tween ran: true after the open tween starts, false once
	/// Close has run.
	/// </summary>
	private bool m_isOpen;

	[HideInInspector]
	public ulong LastCoupleTalkUID;

	[HideInInspector]
	public ulong LastGuestBookUID;

	/// <summary>
	/// Title text chosen first by a gender case (0 to 3 as set in the refresh) and then by the
	/// larger contributor's percent, 0 to 100.
	/// </summary>
	private Dictionary<int, Dictionary<int, TextFormatType>> m_coupleLoveText;

	/// <summary>
	/// Last item browsed in each category, taken from the equipped items on the first refresh and
	/// changed by PrevItem and NextItem, so leaving and returning to a category or a later refresh
	/// keeps the browsed item.
	/// </summary>
	private uint m_preSelectedFlowerItemID;
	private uint m_preSelectedPoseItemID;
	private uint m_preSelectedSkinItemID;
	private uint m_preSelectedBgItemID;
	#endregion
	#region UI init
	void Awake()
	{
		// Both panels start invisible; the main panel becomes visible only after the first data
		// pass.
		MainPanel.alpha = 0f;
		HelpPopupPanel.alpha = 0f;

		SubMenu.SetActive(false);
		// SubMenu is handed to CustomFunction.MoveUpperUIRoot here, and OnDestroy destroys it
		// explicitly.
		CustomFunction.MoveUpperUIRoot(SubMenu.transform, true, Vector3.zero);

		m_coupleLevelPoint = BinaryDataReader.CoupleLevelTable;
		m_coupleLoveText = BinaryDataReader.CoupleLoveTextTable;
		m_skinInfoList = ItemManager.Item.GetCoupleItemList(COUPLE_TYPE.Skin);
		m_bgInfoList = ItemManager.Item.GetCoupleItemList(COUPLE_TYPE.Background);
		m_poseInfoList = ItemManager.Item.GetCoupleItemList(COUPLE_TYPE.Pose);
		m_flowerInfoList = ItemManager.Item.GetCoupleItemList(COUPLE_TYPE.Flower);

		Slot1.SetCoupleUI(this);
		Slot2.SetCoupleUI(this);

		// Every later arrival of couple data re-runs RefreshCoupleUI; OnDestroy removes this
		// handler.
		EventHub.Inst.OnRevCoupleData += RefreshCoupleUI;
		if(UIManager.Inst.m_State != MenuState.COUPLE_UI)
		{
			UIManager.Inst.CloseSlideMenu();
			UIManager.Inst.m_State = MenuState.COUPLE_UI;
		}
		EventHub.FullSlideMenu(true);

		// The first refresh runs with m_isFirst true, which triggers the initial network reads and
		// texture loads.
		RefreshCoupleUI();
	}

	void OnDestroy()
	{
		// Loads still in flight are only marked with SetUnload by their async ID, while finished
		// ones are unloaded directly.
		foreach(KeyValuePair<int, ABInfo> unloadStack in m_loadingAsset)
			AssetBundleLoader.Inst.SetUnload(unloadStack.Key);
		for(int loopAsset = 0; loopAsset < m_loadedAsset.Count; loopAsset++)
		{
			AssetBundleLoader.Inst.UnloadAsset(m_loadedAsset[loopAsset]);
		}
		// If any load was still pending, the loading indicator started by a refresh or a browse
		// step would otherwise stay up after this object is gone.
		if(!m_skinLoaded || !m_maskLoaded || !m_bgLoaded || !m_itemLoaded)
			NetLoading.Inst.EndLoadingImmediately(false);

		EventHub.Inst.OnRevCoupleData -= RefreshCoupleUI;
		// Destroyed by hand, in line with the explicit hand-off of SubMenu to MoveUpperUIRoot in
		// Awake.
		Destroy(SubMenu);
	}

	void RefreshCoupleUI()
	{
		// Paired with EndLoadingImmediately inside Co_WaitForCoupleInitialize once all four load
		// flags are set.
		NetLoading.Inst.StartLoading();

		CoupleData coupleData = CoupleManager.Inst.GetCoupleData();
		m_data = coupleData;
		// Guest book reads run for any viewer, but couple talk is read only when the local player
		// is one of the two members.
		if(m_isFirst)
		{
			CoupleManager.Inst.Net.ReadGuestBook(m_data.CoupleUID, 0);
			if(m_data.SenderUID != PlayerInfo.Inst.m_UID && m_data.RecieverUID != PlayerInfo.Inst.m_UID)
			{
				m_anotherCouple = true;
			}
			else
			{
				CoupleManager.Inst.Net.ReadLoveTalk(m_data.CoupleUID, 0);
			}

			// Starting these loads clears the flags, so the coroutine started next waits for the
			// callbacks; on later refreshes nothing clears the flags here and the coroutine
			// proceeds at once.
			ChangeSkinTexture(ItemManager.Item.GetCoupleInfo((int)m_data.Skin));
			ChangeBgTexture(ItemManager.Item.GetCoupleInfo((int)m_data.Bg));
			ChangeItemIcon();
		}
		StartCoroutine(Co_WaitForCoupleInitialize());
	}

	private void ChangeSkinTexture(CoupleInfo info)
	{
		// Skips the load when the info is null or names the same bundle that is already shown; in
		// that case both skin and mask count as loaded.
		if(info != null && (m_preSkinAsset == null || info.ABInfo.AssetName != m_preSkinAsset.AssetName))
		{
			m_skinLoaded = false;
			int asyncID = AssetBundleLoader.Inst.ID;
			m_loadingAsset.Add(asyncID, info.ABInfo);
			// The skin and its mask are two separate loads with their own async IDs, and each
			// clears and sets its own flag.
			AssetBundleLoader.Inst.LoadTexture(info.ABInfo, info.Path, asyncID, SetSkin);

			//Mask
			m_maskLoaded = false;
			int maskAsyncID = AssetBundleLoader.Inst.ID;
			m_loadingAsset.Add(maskAsyncID, info.MaskABInfo);
			AssetBundleLoader.Inst.LoadTexture(info.MaskABInfo, info.MaskABInfo.Path, maskAsyncID, SetMask);
		}
		else
		{
			m_skinLoaded = true;
			m_maskLoaded = true;
		}
	}

	private void ChangeBgTexture(CoupleInfo info)
	{
		// Same check as for the skin: a null info or an unchanged bundle name only marks the
		// background as loaded.
		if(info != null && (m_preBgAsset == null || info.ABInfo.AssetName != m_preBgAsset.AssetName))
		{
			m_bgLoaded = false;
			int asyncID = AssetBundleLoader.Inst.ID;
			m_loadingAsset.Add(asyncID, info.ABInfo);
			AssetBundleLoader.Inst.LoadTexture(info.ABInfo, info.Path, asyncID, SetBackground);
		}
		else
		{
			m_bgLoaded = true;
		}
	}

	private void ChangePoseAnimation(CoupleInfo info)
	{
		// Poses are rendered by CoupleWindow rather than loaded here, so m_prePoseAsset is
		// recorded right away and a repeat of the same pose causes no new render.
		if(info != null)
		{
			if(m_prePoseAsset == null || m_prePoseAsset.AssetName != info.ABInfo.AssetName)
			{
				m_prePoseAsset = info.ABInfo;
				CoupleWindow.Rendering(m_data.SenderFigure, m_data.ReceiverFigure, info.ItemGroup, info.CameraType);
			}
		}
	}

	private void ChangeItemIcon()
	{
		CoupleInfo info = null;
		uint itemID = 0;
		// Picks the equipped item and its list by CurrentItemType; if the type matches no case,
		// the list stays empty, the index is unchanged and info stays null.
		List<CoupleInfo> targetInfoList = new List<CoupleInfo>();
		switch(CurrentItemType)
		{
		case COUPLE_TYPE.Flower:
			info = ItemManager.Item.GetCoupleInfo((int)m_data.Flower);
			itemID = m_data.Flower;
			targetInfoList = m_flowerInfoList;
			break;
		case COUPLE_TYPE.Pose:
			info = ItemManager.Item.GetCoupleInfo((int)m_data.Pose);
			itemID = m_data.Pose;
			targetInfoList = m_poseInfoList;
			break;
		case COUPLE_TYPE.Skin:
			info = ItemManager.Item.GetCoupleInfo((int)m_data.Skin);
			itemID = m_data.Skin;
			targetInfoList = m_skinInfoList;
			break;
		case COUPLE_TYPE.Background:
			info = ItemManager.Item.GetCoupleInfo((int)m_data.Bg);
			itemID = m_data.Bg;
			targetInfoList = m_bgInfoList;
			break;
		}

		// If the equipped ID is not in the list, m_currentSlotIndex keeps its old value.
		for(int loopList = 0; loopList < targetInfoList.Count; loopList++)
		{
			if(targetInfoList[loopList].ID == itemID)
			{
				m_currentSlotIndex = loopList + 0;
				break;
			}
		}

		// The icon always goes to Slot1 on this path because m_itemSlot1 is reset before the load
		// starts.
		if(info != null && (m_preItemIconAsset == null || info.IconABInfo.AssetName != m_preItemIconAsset.AssetName))
		{
			m_itemSlot1 = true;
			m_itemLoaded = false;
			int asyncID = AssetBundleLoader.Inst.ID;
			m_loadingAsset.Add(asyncID, info.IconABInfo);
			AssetBundleLoader.Inst.LoadTexture(info.IconABInfo, info.IconABInfo.Path, asyncID, SetItemIcon);
		}
		else
		{
			m_itemLoaded = true;
		}
	}

	private IEnumerator Co_WaitForTexture()
	{
		// Polls once per frame until all four flags are set, then hides the loading indicator
		// started by PrevItem or NextItem.
		while(!m_skinLoaded || !m_maskLoaded || !m_bgLoaded || !m_itemLoaded)
			yield return Yielders.EndOfFrame;
		NetLoading.Inst.EndLoadingImmediately(false);
	}

	private IEnumerator Co_WaitForCoupleInitialize()
	{
		// Same wait as Co_WaitForTexture, after which the labels are filled from m_data.
		while(!m_skinLoaded || !m_maskLoaded || !m_bgLoaded || !m_itemLoaded)
			yield return Yielders.EndOfFrame;
		NetLoading.Inst.EndLoadingImmediately(false);

		// When a game scene is running the window closes instead of filling, and m_isFirst stays
		// true.
		if(SceneManager.IsIngame)
		{
			Close();
			yield break;
		}

		if(m_data == null)
		{
			DEBUG.Log("커플 데이터를 받아올 수 없었습니다.");
			yield break;
		}

		User1NameLabel.text = m_data.SenderName;
		User2NameLabel.text = m_data.ReceiverName;
		// A level equal to or past the table length shows MAX with a full bar; otherwise progress
		// is measured inside the current level's span.
		if(m_data.CoupleLevel >= m_coupleLevelPoint.Length)
		{
			int maxLevelExp = m_coupleLevelPoint[m_coupleLevelPoint.Length-1];
			CouplePointLabel.text = "MAX";
			CouplePointGraph.value = 1;
		}
		else
		{
			// For example, with table entries 100 at index 1 and 250 at index 2, level 2 and a
			// meter of 160: currentExp is 60, currentMaxExp is 150, the label gets "60/150" and
			// the bar 0.4.
			int prevLevelExp = m_coupleLevelPoint[m_data.CoupleLevel-1];
			int nextLevelExp = m_coupleLevelPoint[m_data.CoupleLevel];
			int currentExp = (int)m_data.CoupleLoveMeter-prevLevelExp;
			int currentMaxExp = nextLevelExp-prevLevelExp;
			string exp = string.Format("{0}/{1}", currentExp, currentMaxExp);
			CouplePointLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Fam_FamGrade), m_data.CoupleLevel, exp);
			float rate = (float)currentExp/(float)currentMaxExp;
			CouplePointGraph.value = rate;
		}

		CoupleElapsedDayLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Coupled_Day), m_data.CoupleElapsedDay);
		// Only the text before the first '-' is shown; a string without '-' is shown whole.
		CoupleDayLabel.text = m_data.CoupleDay.Split('-')[0];
		IntroduceInput.value = m_data.IntroduceContext;

		// The category's list is fetched again here, so the slot search below uses the list as it
		// is now.
		uint slotItemID = 0;
		List<CoupleInfo> m_itemList = new List<CoupleInfo>();
		switch(CurrentItemType)
		{
		case COUPLE_TYPE.Flower:
			m_flowerInfoList = ItemManager.Item.GetCoupleItemList(COUPLE_TYPE.Flower);
			slotItemID = m_data.Flower;
			m_itemList = m_flowerInfoList;
			break;
		case COUPLE_TYPE.Pose:
			m_poseInfoList = ItemManager.Item.GetCoupleItemList(COUPLE_TYPE.Pose);
			slotItemID = m_data.Pose;
			m_itemList = m_poseInfoList;
			break;
		case COUPLE_TYPE.Background:
			m_bgInfoList = ItemManager.Item.GetCoupleItemList(COUPLE_TYPE.Background);
			slotItemID = m_data.Bg;
			m_itemList = m_bgInfoList;
			break;
		case COUPLE_TYPE.Skin:
			m_skinInfoList = ItemManager.Item.GetCoupleItemList(COUPLE_TYPE.Skin);
			slotItemID = m_data.Skin;
			m_itemList = m_skinInfoList;
			break;
		}

		// The browse memory starts from the equipped items only on the first pass; later passes
		// keep what PrevItem and NextItem stored.
		if(m_isFirst)
		{
			m_preSelectedFlowerItemID = m_data.Flower;
			m_preSelectedPoseItemID = m_data.Pose;
			m_preSelectedSkinItemID = m_data.Skin;
			m_preSelectedBgItemID = m_data.Bg;
		}

		// A purchase flagged by BuyCoupleItem wins over the remembered browse choice, and only for
		// this one refresh.
		if(m_isBuyed)
		{
			slotItemID = m_buyedItemID;
			m_isBuyed = false;
		}
		else
		{
			if(!m_isFirst)
			{
				switch(CurrentItemType)
				{
				case COUPLE_TYPE.Flower:
					slotItemID = m_preSelectedFlowerItemID;
					break;
				case COUPLE_TYPE.Pose:
					slotItemID = m_preSelectedPoseItemID;
					break;
				case COUPLE_TYPE.Skin:
					slotItemID = m_preSelectedSkinItemID;
					break;
				case COUPLE_TYPE.Background:
					slotItemID = m_preSelectedBgItemID;
					break;
				}
			}
		}

		for(int loopList = 0; loopList < m_itemList.Count; loopList++)
		{
			if(m_itemList[loopList].ID == slotItemID)
			{
				m_currentSlotIndex = loopList + 0;
				break;
			}
		}

		// Data goes to whichever slot is currently active, matching where SetItemIcon writes the
		// icon.
		if(m_itemSlot1)
			Slot1.SetData(CurrentItemType, slotItemID);
		else
			Slot2.SetData(CurrentItemType, slotItemID);

		// A zero suggester UID hides the breakup notice; otherwise the date is cut at the first
		// '-' like CoupleDay.
		if(m_data.BreakupSuggesterUID == 0)
		{
			BreakupDaySprite.gameObject.SetActive(false);
		}
		else
		{
			BreakupDaySprite.gameObject.SetActive(true);
			BreakupDayLabel.text = TextManager.Inst.GetText(TextEnum.Couple_BreakUpStr, new string[]{m_data.BreakupSuggestDay.Split('-')[0]});
		}

		// The two contribution values split a 410 wide gauge; the larger contributor's name
		// becomes the upper name and their share picks the title text.
		uint user1Gage = m_data.SenderContribute;
		uint user2Gage = m_data.ReceiverContribute;
		uint maxGage = user1Gage + user2Gage;
		int targetGender = 0;
		int percent = 0;
		string upperUserName = string.Empty;
		string underUserName = string.Empty;
		TextFormatType tfy = null;
		// With no contribution at all, each sprite gets 205, half of 410, and the title entry at
		// percent 50 is used.
		if(maxGage == 0)
		{
			User1GageSprite.width = 205;
			User2GageSprite.width = 205;
			if(m_data.SenderGender == m_data.ReceiverGender)
			{
				targetGender = 1;
			}
			else
			{
				if(m_data.SenderGender == 2)
				{
					targetGender = 2;
				}
				else
				{
					targetGender = 3;
				}
			}
			upperUserName = m_data.SenderName;
			underUserName = m_data.ReceiverName;
			tfy = m_coupleLoveText[targetGender][50];
		}
		else
		{
			// A tie goes to the sender, so the sender is the upper name when both values are
			// equal.
			if(user1Gage >= user2Gage)
			{
				upperUserName = m_data.SenderName;
				underUserName = m_data.ReceiverName;
				// The percent is truncated: contributions 2 and 1 give 2/3 of 100, stored as 66.
				percent = (int)(((float)user1Gage/(float)maxGage)*100f);
				if(m_data.SenderGender == m_data.ReceiverGender)
				{
					targetGender = 1;
				}
				else if(m_data.SenderGender == 2)
				{
					targetGender = 2;
				}
				else if(m_data.SenderGender == 3)
				{
					targetGender = 3;
				}
			}
			else
			{
				upperUserName = m_data.ReceiverName;
				underUserName = m_data.SenderName;
				percent = (int)(((float)user2Gage/(float)maxGage)*100f);
				if(m_data.SenderGender == m_data.ReceiverGender)
				{
					targetGender = 1;
				}
				else if(m_data.ReceiverGender == 2)
				{
					targetGender = 2;
				}
				else if(m_data.ReceiverGender == 3)
				{
					targetGender = 3;
				}
			}
			tfy = m_coupleLoveText[targetGender][percent];

			// The sprite widths are rounded so they add up to 410: the side with the larger
			// fraction gets the extra unit, and with equal non-zero fractions the sender gets it.
			float user1Value = 410f*((float)user1Gage/(float)maxGage);
			float user2Value = 410f*((float)user2Gage/(float)maxGage);
			float user1RestValue = user1Value-(int)user1Value;
			float user2RestValue = user2Value-(int)user2Value;
			// For example, 1 and 2 give 136.67 and 273.33, so widths become 137 and 273; 3 and 1
			// give 307.5 and 102.5, equal fractions, so the sender gets 308 and the receiver 102.
			if(user1RestValue > user2RestValue)
			{
				User1GageSprite.width = (int)user1Value+1;
				User2GageSprite.width = (int)user2Value;
			}
			else if(user1RestValue < user2RestValue)
			{
				User1GageSprite.width = (int)user1Value;
				User2GageSprite.width = (int)user2Value+1;
			}
			else
			{
				if(user1RestValue == 0 && user2RestValue == 0)
				{
					User1GageSprite.width = (int)user1Value;
					User2GageSprite.width = (int)user2Value;
				}
				else
				{
					User1GageSprite.width = (int)user1Value+1;
					User2GageSprite.width = (int)user2Value;
				}
			}
		}
		// Size 0 shows the text as is; size 1 formats it with one name, where Condition 2 uses the
		// lower contributor's name and any other value uses the upper one.
		switch(tfy.Size)
		{
		case 0:
			CoupleTitleLabel.text = tfy.Text;
			break;
		case 1:
			if(tfy.Condition == 1)
			{
				CoupleTitleLabel.text = string.Format(tfy.Text, upperUserName);
			}
			else if(tfy.Condition == 2)
			{
				CoupleTitleLabel.text = string.Format(tfy.Text, underUserName);
			}
			else
			{
				CoupleTitleLabel.text = string.Format(tfy.Text, upperUserName);
			}
			break;
		}
		User1NameTag.text = m_data.SenderName;
		User2NameTag.text = m_data.ReceiverName;

		// One time setup for the first pass: only the couple tab is visible and the guest book and
		// talk buttons are hidden.
		if(m_isFirst)
		{
			Mask.alpha = 0f;
			GuestBookContainer.alpha = 0f;
			CoupleTalkContainer.alpha = 0f;
			GuestBookButton.SetActive(false);
			CoupleTalkButton.SetActive(false);
			// A non-member loses breakup, talk, letter, introduce editing and item browsing
			// controls, and the guest book button takes the breakup button's position.
			if(m_anotherCouple)
			{
				BreakupButton.SetActive(false);
				if(m_anotherCouple)
				{
					GuestBookButton.transform.localPosition = BreakupButton.transform.localPosition;
				}
				CoupleTalkTabButton.gameObject.SetActive(false);
				LetterButton.SetActive(false);
				IntroduceEditButton.SetActive(false);
				BreakupDaySprite.SetActive(false);
				PrevItemButton.SetActive(false);
				NextItemButton.SetActive(false);
			}
			// The menubar is moved to the UpperUI layer while the window is open; Close moves it
			// back to NGUI.
			GameObject menubar = GameObject.FindWithTag("Menubar");
			if(menubar != null)
			{
				CustomFunction.ChangeLayer(menubar, "UpperUI");
				CustomFunction.MoveUpperUIRoot(menubar.transform, true);
			}
			MainPanel.alpha = 1f;
			m_isOpen = true;
			TweenWindow.PlayForward();
		}
		// Cleared even on a pass that skipped the first time branches above, so every later
		// refresh keeps the browse memory.
		m_isFirst = false;
	}
	#endregion
	#region (asset)콜백 모음
	/// <summary>
	/// 애셋번들 delayDelete 콘셉트이므로 서로 Relation이 있는 경우 해당 내용을 딜레이 체크 할 수 있게 만들어야 한다.
	/// ex) 이전 텍스쳐를 삭제해도 무방한가요?
	/// </summary>
	private IEnumerator Co_WaitForDeleteAsset(ABInfo targetAsset, string fileName)
	{
		yield return Yielders.EndOfFrame; // 어차피 AB가 지연 언로드 되니 프레임단위로 체크해서 로딩 완료후 아래 내용 실행하면 됩니다. ^^b
		// Waits one frame, then finds the loading entry with the given path, unloads the asset it
		// replaces, and moves the new asset from the loading map to the loaded list.
		foreach(KeyValuePair<int, ABInfo> loadingPair in m_loadingAsset)
		{
			if(loadingPair.Value.Path == fileName)
			{
				if(targetAsset != null)
				{
					m_loadedAsset.Remove(targetAsset);
					AssetBundleLoader.Inst.UnloadAsset(targetAsset);
				}
				// This only reassigns the parameter. The m_pre*Asset fields are updated by the
				// texture callbacks.
				targetAsset = loadingPair.Value;
				m_loadedAsset.Add(loadingPair.Value);
				// The break right after Remove ends the loop, so the enumeration never continues
				// over a modified dictionary.
				m_loadingAsset.Remove(loadingPair.Key);
				break;
			}
		}
	}

	private ABInfo GetLoadingAsset(string fileName)
	{
		// Linear search by path; returns the first match or null when no pending load has that
		// path.
		foreach(KeyValuePair<int, ABInfo> loadingPair in m_loadingAsset)
		{
			if(loadingPair.Value.Path == fileName)
				return loadingPair.Value;
		}
		return null;
	}

	private void SetSkin(Texture tex, string fileName)
	{
		Skin.mainTexture = tex;
		m_skinLoaded = true;
		// Looked up before the coroutine starts, since the coroutine removes this entry from
		// m_loadingAsset a frame later.
		ABInfo loaded = GetLoadingAsset(fileName);
		// The coroutine gets the previous skin asset to unload, and only after that is the field
		// moved to the new one; the same order holds in SetMask, SetBackground and SetItemIcon.
		StartCoroutine(Co_WaitForDeleteAsset(m_preSkinAsset, fileName));
		if(loaded != null)
			m_preSkinAsset = loaded;
	}

	private void SetMask(Texture tex, string fileName)
	{
		Mask.mainTexture = tex;
		m_maskLoaded = true;
		ABInfo loaded = GetLoadingAsset(fileName);
		StartCoroutine(Co_WaitForDeleteAsset(m_preMaskAsset, fileName));
		if(loaded != null)
			m_preMaskAsset = loaded;
	}

	private void SetBackground(Texture tex, string fileName)
	{
		Background.mainTexture = tex;
		m_bgLoaded = true;
		ABInfo loaded = GetLoadingAsset(fileName);
		StartCoroutine(Co_WaitForDeleteAsset(m_preBgAsset, fileName));
		if(loaded != null)
			m_preBgAsset = loaded;
	}

	private void SetItemIcon(Texture tex, string fileName)
	{
		// The icon goes to whichever slot was active when the callback runs, not when the load was
		// started.
		if(m_itemSlot1)
		{
			Slot1.ItemIcon.mainTexture = tex;
		}
		else
		{
			Slot2.ItemIcon.mainTexture = tex;
		}
		m_itemLoaded = true;
		ABInfo loaded = GetLoadingAsset(fileName);
		StartCoroutine(Co_WaitForDeleteAsset(m_preItemIconAsset, fileName));
		if(loaded != null)
			m_preItemIconAsset = loaded;
	}
	#endregion
	#region 콜백 함수 모음
	public void DoBreakup()
	{
		if(m_anotherCouple)
		{
			return;
		}
		UIManager.Inst.PopupUI(UITYPE.BREAKUP_POPUP);
	}

	/// <summary>
	/// Loads older entries starting after the stored last UID; a read with 0 starts from the newest
	/// page.
	/// </summary>
	public void ReadOldTalk(bool isGuestBook = true)
	{
		if(isGuestBook)
		{
			CoupleManager.Inst.Net.ReadGuestBook(m_data.CoupleUID, LastGuestBookUID);
		}
		else
		{
			CoupleManager.Inst.Net.ReadLoveTalk(m_data.CoupleUID, LastCoupleTalkUID);
		}
	}

	public void WriteGuestBook()
	{
		GuestBookInput.value = string.Empty;
		GuestBookInput.isSelected = true;
	}

	public void SendGuestBook()
	{
		GuestBookInput.isSelected = false;
		// Chat blocked players are refused on the guest book path, before the empty and filter
		// checks.
		if(PlayerInfo.Inst.m_isBlockChatting)
		{
			UIManager.Inst.Popup_Message(TextEnum.BlockChatting);
			return;
		}

		string text = GuestBookInput.value;
		if(text.Trim() == string.Empty)
		{
			UIManager.Inst.Popup_Message(TextEnum.Shout_Error_NoneMsg);
			return;
		}
		if(TextManager.Inst.CheckFiltering(text))
		{
			UIManager.Inst.Popup_Message(TextEnum.String_Error_Unserviceability);
			return;
		}
		text = TextManager.Inst.CheckSpecialCharacter(text);
		CoupleManager.Inst.Net.WriteGuestBook(m_data.CoupleUID, text);
		// WaitGuestBook runs on the next success popup and unsubscribes itself first, so each send
		// triggers at most one reread.
		EventHub.Inst.OnSuccessSquence_Popup += WaitGuestBook;
	}

	public void WaitGuestBook(bool isSuccess)
	{
		// On success the guest book is read again from 0 so the new entry appears.
		EventHub.Inst.OnSuccessSquence_Popup -= WaitGuestBook;
		if(isSuccess)
		{
			CoupleManager.Inst.Net.ReadGuestBook(m_data.CoupleUID, 0);
		}
	}

	public void DeleteGuestBook(ulong uid)
	{
		CoupleManager.Inst.Net.DeleteGuestBook(uid);
	}

	public void WriteCoupleTalk()
	{
		if(m_anotherCouple)
		{
			return;
		}
		CoupleTalkInput.value = string.Empty;
		CoupleTalkInput.isSelected = true;
	}

	public void SendCoupleTalk()
	{
		if(m_anotherCouple)
		{
			return;
		}
		string text = CoupleTalkInput.value;
		CoupleTalkInput.isSelected = false;
		if(text.Trim() == string.Empty)
		{
			UIManager.Inst.Popup_Message(TextEnum.Shout_Error_NoneMsg);
			return;
		}
		if(TextManager.Inst.CheckFiltering(text))
		{
			UIManager.Inst.Popup_Message(TextEnum.String_Error_Unserviceability);
			return;
		}
		text = TextManager.Inst.CheckSpecialCharacter(text);
		CoupleManager.Inst.Net.WriteLoveTalk(m_data.CoupleUID, text);
		// Couple talk is both stored with WriteLoveTalk and sent as a couple chat message with the
		// same filtered text.
		CoupleManager.Inst.Net.SendCoupleChat(text);
		EventHub.Inst.OnSuccessSquence_Popup += WaitWirteLoveTalk;
	}

	public void WaitWirteLoveTalk(bool isSuccess)
	{
		EventHub.Inst.OnSuccessSquence_Popup -= WaitWirteLoveTalk;
		if(isSuccess)
		{
			CoupleManager.Inst.Net.ReadLoveTalk(m_data.CoupleUID, 0);
		}
	}

	public void DeleteCoupleTalk(ulong uid)
	{
		if(m_anotherCouple)
		{
			return;
		}
		CoupleManager.Inst.Net.DeleteLoveTalk(uid);
	}

	public void OpenHelpPopup()
	{
		HelpPopupPanel.alpha = 1f;
	}

	public void CloseHelpPopup()
	{
		HelpPopupPanel.alpha = 0f;
	}

	public void WriteIntroduce()
	{
		if(m_anotherCouple)
		{
			return;
		}
		IntroduceInput.isSelected = true;
	}

	public void SendCoupleData()
	{
		if(m_anotherCouple)
		{
			return;
		}
		string msg = IntroduceInput.value;
		if(TextManager.Inst.CheckFiltering(msg))
		{
			IntroduceInput.value = string.Empty;
			UIManager.Inst.Popup_Message(TextEnum.String_Error_Unserviceability);
			return;
		}

		msg = TextManager.Inst.CheckSpecialCharacter(msg);
		// The introduce text is sent together with the currently equipped pose, background, skin
		// and flower, since ChangeCoupleData takes all five at once.
		CoupleManager.Inst.Net.ChangeCoupleData(msg, m_data.Pose, m_data.Bg, m_data.Skin, m_data.Flower);
	}

	public void SendLetter()
	{
		if(m_anotherCouple)
		{
			return;
		}
		// The letter goes to whichever member's name differs from the local player's nickname.
		MailManager.Inst.MailPopupScript.SendMail((m_data.SenderName != PlayerInfo.Inst.NickName)?m_data.SenderName:m_data.ReceiverName);
	}

	public void CoupleTap()
	{
		CoupleTabButton.normalSprite = COUPLE_TAP;
		GuestBookTabButton.normalSprite = GUEST_TAP_OFF;
		CoupleTalkTabButton.normalSprite = TALK_TAP_OFF;
		CoupleContainer.alpha = 1f;
		GuestBookContainer.alpha = 0f;
		CoupleTalkContainer.alpha = 0f;
		// The mask texture is hidden on the couple tab and shown on the guest book and talk tabs.
		Mask.alpha = 0f;
		GuestBookButton.SetActive(false);
		CoupleTalkButton.SetActive(false);
	}

	public void GuestBookTap()
	{
		CoupleTabButton.normalSprite = COUPLE_TAP_OFF;
		GuestBookTabButton.normalSprite = GUEST_TAP;
		CoupleTalkTabButton.normalSprite = TALK_TAP_OFF;
		CoupleContainer.alpha = 0f;
		GuestBookContainer.alpha = 1f;
		CoupleTalkContainer.alpha = 0f;
		Mask.alpha = 1f;
		GuestBookButton.SetActive(true);
		CoupleTalkButton.SetActive(false);
	}

	public void CoupleTalkTap()
	{
		if(m_anotherCouple)
		{
			return;
		}
		CoupleTabButton.normalSprite = COUPLE_TAP_OFF;
		GuestBookTabButton.normalSprite = GUEST_TAP_OFF;
		CoupleTalkTabButton.normalSprite = TALK_TAP;
		CoupleContainer.alpha = 0f;
		GuestBookContainer.alpha = 0f;
		CoupleTalkContainer.alpha = 1f;
		Mask.alpha = 1f;
		GuestBookButton.SetActive(false);
		CoupleTalkButton.SetActive(true);
	}

	private void InitSlot()
	{
		// Resets both slots to their start positions, makes Slot1 active and shows the remembered
		// item of the new category.
		Slot1.transform.localPosition = new Vector3(0,0,0);
		Slot2.transform.localPosition = new Vector3(600,0,0);
		m_itemSlot1 = true;
		uint slotID = 0;
		CoupleInfo info = null;
		List<CoupleInfo> targetInfoList = new List<CoupleInfo>();
		switch(CurrentItemType)
		{
		case COUPLE_TYPE.Flower:
			slotID = m_preSelectedFlowerItemID;
			targetInfoList = m_flowerInfoList;
			break;
		case COUPLE_TYPE.Pose:
			slotID = m_preSelectedPoseItemID;
			targetInfoList = m_poseInfoList;
			break;
		case COUPLE_TYPE.Skin:
			slotID = m_preSelectedSkinItemID;
			targetInfoList = m_skinInfoList;
			break;
		case COUPLE_TYPE.Background:
			slotID = m_preSelectedBgItemID;
			targetInfoList = m_bgInfoList;
			break;
		}

		// The slider is set up with the item count of the selected category.
		Slider.Init(targetInfoList.Count);

		Slot1.SetData(CurrentItemType, slotID);
		info = ItemManager.Item.GetCoupleInfo((int)slotID);
		for(int loopList = 0; loopList < targetInfoList.Count; loopList++)
		{
			if(targetInfoList[loopList].ID == slotID)
			{
				m_currentSlotIndex = loopList + 0;
				break;
			}
		}

		// An ID with no info clears the icon; an unchanged icon bundle needs no load, and
		// otherwise the icon loads into Slot1.
		if(info == null)
		{
			m_itemLoaded = true;
			Slot1.ItemIcon.mainTexture = null;
		}
		else if(m_preItemIconAsset == null || info.IconABInfo.AssetName != m_preItemIconAsset.AssetName)
		{
			m_itemLoaded = false;
			int asyncID = AssetBundleLoader.Inst.ID;
			m_loadingAsset.Add(asyncID, info.IconABInfo);
			AssetBundleLoader.Inst.LoadTexture(info.IconABInfo, info.IconABInfo.Path, asyncID, SetItemIcon);
		}
		else
		{
			m_itemLoaded = true;
		}
	}

	public void PrevItem()
	{
		if(m_anotherCouple)
		{
			return;
		}
		CoupleInfo info = null;
		List<CoupleInfo> targetInfoList = new List<CoupleInfo>();
		Action<CoupleInfo> changeAnimationMethod = null;
		// The active slot flips before the index moves, so the new item lands in the slot that was
		// not showing.
		m_itemSlot1 = !m_itemSlot1;
		m_currentSlotIndex--;
		switch(CurrentItemType)
		{
		case COUPLE_TYPE.Flower:
			targetInfoList = m_flowerInfoList;
			break;
		case COUPLE_TYPE.Pose:
			targetInfoList = m_poseInfoList;
			changeAnimationMethod = ChangePoseAnimation;
			break;
		case COUPLE_TYPE.Skin:
			targetInfoList = m_skinInfoList;
			changeAnimationMethod = ChangeSkinTexture;
			break;
		case COUPLE_TYPE.Background:
			targetInfoList = m_bgInfoList;
			changeAnimationMethod = ChangeBgTexture;
			break;
		}
		// Wraps to the last item: with five items, index 0 moves to 4.
		if(m_currentSlotIndex < 0)
		{
			m_currentSlotIndex = targetInfoList.Count-1;
		}
		// The new item is remembered per category so a refresh or category switch shows it again.
		switch(CurrentItemType)
		{
		case COUPLE_TYPE.Flower:
			m_preSelectedFlowerItemID = (uint)targetInfoList[m_currentSlotIndex].ID;
			break;
		case COUPLE_TYPE.Pose:
			m_preSelectedPoseItemID = (uint)targetInfoList[m_currentSlotIndex].ID;
			break;
		case COUPLE_TYPE.Skin:
			m_preSelectedSkinItemID = (uint)targetInfoList[m_currentSlotIndex].ID;
			break;
		case COUPLE_TYPE.Background:
			m_preSelectedBgItemID = (uint)targetInfoList[m_currentSlotIndex].ID;
			break;
		}

		if(m_itemSlot1)
			Slot1.SetData(CurrentItemType, (uint)targetInfoList[m_currentSlotIndex].ID);
		else
			Slot2.SetData(CurrentItemType, (uint)targetInfoList[m_currentSlotIndex].ID);

		info = ItemManager.Item.GetCoupleInfo(targetInfoList[m_currentSlotIndex].ID);
		// Pose, skin and background previews change at once; flowers have no preview method and
		// only change the icon.
		if(changeAnimationMethod != null)
		{
			changeAnimationMethod(info);
		}
		if(info == null)
		{
			m_itemLoaded = true;
			if(m_itemSlot1)
				Slot1.ItemIcon.mainTexture = null;
			else
				Slot2.ItemIcon.mainTexture = null;
		}
		else if(m_preItemIconAsset == null || info.IconABInfo.AssetName != m_preItemIconAsset.AssetName)
		{
			m_itemLoaded = false;
			int asyncID = AssetBundleLoader.Inst.ID;
			m_loadingAsset.Add(asyncID, info.IconABInfo);
			AssetBundleLoader.Inst.LoadTexture(info.IconABInfo, info.IconABInfo.Path, asyncID, SetItemIcon);
		}
		else
		{
			m_itemLoaded = true;
		}
		// The indicator stays up until Co_WaitForTexture sees all four flags set, including skin,
		// mask and background loads started by the preview.
		NetLoading.Inst.StartLoading();
		StartCoroutine(Co_WaitForTexture());
	}

	public void NextItem()
	{
		if(m_anotherCouple)
		{
			return;
		}
		CoupleInfo info = null;
		m_itemSlot1 = !m_itemSlot1;
		// Same flow as PrevItem, stepping forward.
		m_currentSlotIndex++;
		List<CoupleInfo> targetInfoList = new List<CoupleInfo>();
		Action<CoupleInfo> changeAnimationMethod = null;
		switch(CurrentItemType)
		{
		case COUPLE_TYPE.Flower:
			targetInfoList = m_flowerInfoList;
			break;
		case COUPLE_TYPE.Pose:
			targetInfoList = m_poseInfoList;
			changeAnimationMethod = ChangePoseAnimation;
			break;
		case COUPLE_TYPE.Skin:
			targetInfoList = m_skinInfoList;
			changeAnimationMethod = ChangeSkinTexture;
			break;
		case COUPLE_TYPE.Background:
			targetInfoList = m_bgInfoList;
			changeAnimationMethod = ChangeBgTexture;
			break;
		}
		// Wraps to the first item: with five items, index 5 becomes 0.
		if(m_currentSlotIndex >= targetInfoList.Count)
		{
			m_currentSlotIndex = 0;
		}
		switch(CurrentItemType)
		{
		case COUPLE_TYPE.Flower:
			m_preSelectedFlowerItemID = (uint)targetInfoList[m_currentSlotIndex].ID;
			break;
		case COUPLE_TYPE.Pose:
			m_preSelectedPoseItemID = (uint)targetInfoList[m_currentSlotIndex].ID;
			break;
		case COUPLE_TYPE.Skin:
			m_preSelectedSkinItemID = (uint)targetInfoList[m_currentSlotIndex].ID;
			break;
		case COUPLE_TYPE.Background:
			m_preSelectedBgItemID = (uint)targetInfoList[m_currentSlotIndex].ID;
			break;
		}

		if(m_itemSlot1)
			Slot1.SetData(CurrentItemType, (uint)targetInfoList[m_currentSlotIndex].ID);
		else
			Slot2.SetData(CurrentItemType, (uint)targetInfoList[m_currentSlotIndex].ID);

		info = ItemManager.Item.GetCoupleInfo(targetInfoList[m_currentSlotIndex].ID);
		if(changeAnimationMethod != null)
		{
			changeAnimationMethod(info);
		}
		if(info == null)
		{
			m_itemLoaded = true;
			if(m_itemSlot1)
				Slot1.ItemIcon.mainTexture = null;
			else
				Slot2.ItemIcon.mainTexture = null;
		}
		else if(m_preItemIconAsset == null || info.IconABInfo.AssetName != m_preItemIconAsset.AssetName)
		{
			m_itemLoaded = false;
			int asyncID = AssetBundleLoader.Inst.ID;
			m_loadingAsset.Add(asyncID, info.IconABInfo);
			AssetBundleLoader.Inst.LoadTexture(info.IconABInfo, info.IconABInfo.Path, asyncID, SetItemIcon);
		}
		else
		{
			m_itemLoaded = true;
		}
		NetLoading.Inst.StartLoading();
		StartCoroutine(Co_WaitForTexture());
	}

	public void FlowerTap()
	{
		// Tapping the current category does nothing; otherwise the old category's button gets its
		// off sprite, the flower button its on sprite, and InitSlot shows the remembered flower.
		// PoseTap, SkinTap and BackgroundTap follow the same pattern.
		switch(CurrentItemType)
		{
		case COUPLE_TYPE.Flower:
			return;
		case COUPLE_TYPE.Pose:
			PoseButton.normalSprite = MENU2_OFF;
			break;
		case COUPLE_TYPE.Skin:
			SkinButton.normalSprite = MENU3_OFF;
			break;
		case COUPLE_TYPE.Background:
			BackgroundButton.normalSprite = MENU4_OFF;
			break;
		}
		FlowerButton.normalSprite = MENU1;
		CurrentItemType = COUPLE_TYPE.Flower;
		InitSlot();
	}

	public void PoseTap()
	{
		switch(CurrentItemType)
		{
		case COUPLE_TYPE.Flower:
			FlowerButton.normalSprite = MENU1_OFF;
			break;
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
		switch(CurrentItemType)
		{
		case COUPLE_TYPE.Flower:
			FlowerButton.normalSprite = MENU1_OFF;
			break;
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
		switch(CurrentItemType)
		{
		case COUPLE_TYPE.Flower:
			FlowerButton.normalSprite = MENU1_OFF;
			break;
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

	public bool IsAnotherCouple()
	{
		return m_anotherCouple;
	}

	public void BuyCoupleItem(uint itemID)
	{
		// Only records the purchase; the slot changes when the next couple data arrives and
		// RefreshCoupleUI runs.
		m_isBuyed = true;
		m_buyedItemID = itemID;
	}

	public void EquipCoupleItem(COUPLE_TYPE type, uint itemID)
	{
		// The local data is changed first so all five fields sent below reflect the new item.
		switch(type)
		{
		case COUPLE_TYPE.Flower:
			m_data.Flower = itemID;
			break;
		case COUPLE_TYPE.Skin:
			m_data.Skin = itemID;
			break;
		case COUPLE_TYPE.Background:
			m_data.Bg = itemID;
			break;
		case COUPLE_TYPE.Pose:
			m_data.Pose = itemID;
			break;
		}
		CoupleManager.Inst.Net.ChangeCoupleData(m_data.IntroduceContext, m_data.Pose, m_data.Bg, m_data.Skin, m_data.Flower);
	}

	public void Close()
	{
		// Repeated calls do nothing once closing has begun.
		if(m_isClosing)
		{
			return;
		}
		m_isClosing = true;
		// The menu state and full slide menu flag set in Awake are reset here.
		UIManager.Inst.m_State = MenuState.NONE;
		EventHub.FullSlideMenu(false);
		SubMenu.SetActive(false);
		HelpPopupPanel.alpha = 0f;
		Background.gameObject.SetActive(false);

		GameObject menubar = GameObject.FindWithTag("Menubar");
		if(menubar != null)
		{
			CustomFunction.ChangeLayer(menubar, "NGUI");
			CustomFunction.MoveUpperUIRoot(menubar.transform, false);
		}
		// Must be false before the reverse tween so TweenFinish routes to SlideOut.
		m_isOpen = false;
		TweenWindow.StopAllCoroutines();
		TweenWindow.PlayReverse();
		CoupleWindow.Close();
	}

	public void TweenFinish()
	{
		// Called after either tween direction: on open it shows the pose and submenu, on close it
		// removes the window.
		if(m_isOpen)
		{
			SlideIn();
		}
		else
		{
			SlideOut();
		}
	}

	private void SlideIn()
	{
		// The equipped pose is rendered only after the open tween, and ChangePoseAnimation skips
		// it if the same pose is already shown.
		ChangePoseAnimation(ItemManager.Item.GetCoupleInfo((int)m_data.Pose));
		SubMenu.SetActive(true);
	}

	private void SlideOut()
	{
		// Removing the UI scene destroys this window, which runs OnDestroy and its asset cleanup.
		SceneManager.Inst.RemoveUI_AddScene(UITYPE.COUPLE_UI);
	}
	#endregion
}
