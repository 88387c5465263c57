/*
 * Shows one blueprint's crafting screen: it fills the material and option slots, checks whether
 * the inventory holds enough of each material, and turns the create and gift buttons on or off, or
 * shows a cooldown countdown instead. Choosing create or gift opens a confirm popup. A gift first
 * asks the server for the recipient's gender. Both paths then show the blacksmith view, and
 * closing it sends the create request through the shared NetComponent_CreateItem. Each request
 * adds its own success and failure handlers and removes both when either fires. On success or
 * failure, a coroutine refreshes the inventories and closes the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Blueprint : MonoBehaviour
{
	/// <summary>
	/// The submit and cancel delegates are built once here and kept in fields, so the popup methods
	/// can hand the same delegate instances to YesButton and NoButton each time a popup opens.
	/// Slots are looked up with includeInactive true, so slots under inactive objects are found
	/// too, and each slot gets a back reference to this screen. The screen starts hidden, with the
	/// popup panel transparent.
	/// </summary>
	void Awake()
	{
		CreateNowButton.GetComponent<CustomButtonSingle>().AddEvent(new EventDelegate(OpenCreatePopup));
		SendGiftButton.GetComponent<CustomButtonSingle>().AddEvent(new EventDelegate(OpenSendPopup));
		OutterButton.AddEvent(new EventDelegate(Exit));
		ExitButton.AddEvent(new EventDelegate(Exit));
		GenderButton.AddEvent(new EventDelegate(ChangeGender));
		Blacksmith.ExitButton.AddEvent(new EventDelegate(CloseBlackSmith));

		YesButton.SetSprite("popup_btn_yes", "popup_btn_yes_click");
		NoButton.SetSprite("popup_btn_no", "popup_btn_no_click");
		m_createSubmitED = new EventDelegate(SubmitCreatePopup);
		m_createCancelED = new EventDelegate(CancelCreatePopup);
		m_sendSubmitED = new EventDelegate(SubmitSendPopup);
		m_sendCancelED = new EventDelegate(CancelSendPopup);

		m_materialSlot = GetComponentsInChildren<ItemSlot_Material>(true);
		m_optionalSlot = GetComponentsInChildren<ItemSlot_Optional>(true);

		m_NetCreateItem = new NetComponent_CreateItem();
		m_NetReqGender = new NetComponent_ReqGender();

		int length = m_materialSlot.Length;
		for (int i = 0; i < length; i++)
		{
			m_materialSlot[i].SetBlueprint(this);
		}

		length = m_optionalSlot.Length;
		for (int i = 0; i < length; i++)
		{
			m_optionalSlot[i].SetBlueprint(this);
		}

		PopupPanel.alpha = 0f;
		NGUITools.SetActive(Blacksmith.gameObject, false);
		NGUITools.SetActive(CloseButton.gameObject, false);
		goCoolTimePopup.SetActive(false);
		SetVisible(false);
	}
	void OnEnable()
	{
		// These handlers are only subscribed while the object is enabled. OnDisable removes the
		// same pair, so slot selections made while hidden are not recorded.
		EventHub.Inst.OnSelectMaterial += SelectMaterial;
		EventHub.Inst.OnSelectItemInfo += SelectItemInfo;
	}
	void OnDisable()
	{
		EventHub.Inst.OnSelectMaterial -= SelectMaterial;
		EventHub.Inst.OnSelectItemInfo -= SelectItemInfo;
	}
	void OnDestroy()
	{
		// Releases the icon asset bundle. If a server request is still waiting for its reply, the
		// loading overlay is also ended here, because the callback that would end it will not run
		// after destroy.
		DeleteIcon();
		if (m_nowLoading == true)
		{
			NetLoading.Inst.EndLoadingImmediately();
		}
	}

	public void SetVisible(bool isVisible)
	{
		NGUITools.SetActive(gameObject, isVisible);
		// Any fade still running is stopped first, so two fades never write MaterialPanel.alpha at
		// the same time.
		if (m_coroutine != null)
		{
			StopCoroutine(m_coroutine);
		}
		if (isVisible == true)
		{
			m_coroutine = StartCoroutine(iFadeInAlpha());
		}
		else
		{
			MaterialPanel.alpha = 0.0f;
		}
	}
	/// <summary>
	/// Fades in over two frames: alpha goes to 0.5 at the end of the first frame and to 1 at the
	/// end of the second.
	/// </summary>
	IEnumerator iFadeInAlpha()
	{
		yield return Yielders.EndOfFrame;
		MaterialPanel.alpha = 0.5f;
		yield return Yielders.EndOfFrame;
		MaterialPanel.alpha = 1.0f;
	}

	/// <summary>
	/// The order of steps matters. Both selection indexes are set to -1 before ReloadBlueprint,
	/// because SetOptionalItems uses m_optionalSelectSlot as an index. CheckMaterials sets
	/// m_materialCount and isCheckMaterials, and ResetButton reads isCheckMaterials to choose the
	/// button sprites, so CheckMaterials must run first. Preview mode hides all three action
	/// buttons.
	/// </summary>
	public void Open(ItemTableClass _itemTable, bool isPreview)
	{
		SetVisible(true);

		m_itemTable = _itemTable;
		m_info = ItemManager.Item.GetBlueprintInfo(m_itemTable.ID);

		ItemName.text = m_info.ItemName;
		ItemDescription.text = m_info.Description;
		ItemSlotSprite.spriteName = CustomFunction.GetSlotBgName(m_info);

		// Releases the previous blueprint's icon before the next load starts. LoadIcon later sets
		// m_LoadingIconID back to -1 to mark the load as finished.
		DeleteIcon();
		m_IconABInfo = m_info.IconABInfo;
		m_LoadingIconID = AssetBundleLoader.Inst.ID;
		AssetBundleLoader.Inst.LoadTexture(m_IconABInfo, m_IconABInfo.Path, m_LoadingIconID, LoadIcon);

		m_slotNum = m_itemTable.SlotNum;

		m_materialSelectSlot = m_optionalSelectSlot = -1;

		ReloadBlueprint();

		isCheckMaterials = CheckMaterials();

		if (isPreview == true)
		{
			goCreateBt.SetActive(false);
			goGiftBt.SetActive(false);
			goCoolTimeBt.SetActive(false);
		}
		else
		{
			ResetButton();
		}
	}

	/// <summary>
	/// This builder is reused by the countdown every second. Setting its Length to 0 clears it.
	/// </summary>
	private StringBuilder sbButtonTimer = new StringBuilder(16);
	public void OnClickCoolTimePopupShow()
	{
		// strPopupMsg holds the message prefix. SetCoolTimePopupStringRefresh appends the current
		// countdown label to it, and ResetTimer calls it again each tick while the popup stays
		// open.
		strPopupMsg = string.Format(TextManager.Inst.GetText(TextEnum.Blueprint_Cooltime_Reset), m_info.ItemName);
		SetCoolTimePopupStringRefresh();

		goCoolTimePopup.SetActive(true);
	}

	public void OnClickCoolTimePopupHide()
	{
		goCoolTimePopup.SetActive(false);
	}

	public void OnClickResetCoolTime()
	{
		SendResetCoolTime();
	}

	private void DeleteIcon()
	{
		// If the load is still pending (the ID is not -1), the load is marked for unloading by its
		// ID. Otherwise the loaded asset is unloaded directly.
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

	private void LoadIcon(Texture _tex, string _str)
	{
		m_LoadingIconID = -1;
		MainItemImage.mainTexture = _tex;
		CustomFunction.SetDimension(m_info, MainItemImage, 148, 88);
	}

	/// <summary>
	/// Only the first m_materialCount slots are updated, so CheckMaterials must have run for the
	/// current blueprint.
	/// </summary>
	public void UpdateDragEvent(EventDelegate closeED)
	{
		for (int i = 0; i < m_materialCount; ++i)
		{
			m_materialSlot[i].UpdateDragEvent(closeED);
		}
	}

	public void UnSelectMeterialSlot()
	{
		if (m_materialSelectSlot != -1)
		{
			m_materialSlot[m_materialSelectSlot].UnSelected();
		}
	}

	/// <summary>
	/// The delegate runs right away, and Exit runs it again when the screen closes.
	/// </summary>
	public void EliminateExitFunction(EventDelegate activeManager)
	{
		m_managerED = activeManager;
		m_managerED.Execute();
	}

	/// <summary>
	/// Unity also calls a MonoBehaviour method named Reset in the editor when the component is
	/// added or reset.
	/// </summary>
	public void Reset()
	{
		CloseAll();
	}

	private void ReloadBlueprint()
	{
		// BaseTexture is indexed by rating: NORMAL uses 0, MAGIC and SECRET use 1, and EVENT uses
		// 2, so the array needs at least three entries. Any other rating clears the background.
		switch (m_info.RatingType)
		{
			case RATING_TYPE.NORMAL:
				BackgroundTexture.mainTexture = BaseTexture[0];
				break;
			case RATING_TYPE.MAGIC:
			case RATING_TYPE.SECRET:
				BackgroundTexture.mainTexture = BaseTexture[1];
				break;
			case RATING_TYPE.EVENT:
				BackgroundTexture.mainTexture = BaseTexture[2];
				break;
			default:
				BackgroundTexture.mainTexture = null;
				break;
		}

		// The gender filter starts from the player's own gender. SetGenderButton may then replace
		// it for SECRET blueprints before SetOptionalItems filters the options.
		m_nowGenger = PlayerInfo.Inst.Gender;
		SetGenderButton();
		SetOptionalItems();

		NGUITools.SetActive(MainContainer, true);
	}

	private void ResetButton()
	{
		if (buttonCoolTimeProcess != null)
		{
			StopCoroutine(buttonCoolTimeProcess);
			buttonCoolTimeProcess = null;
		}

		// When TimeManager.Compare returns false for NextDiyTime, or the blueprint does not allow
		// a cooldown reset, the create and gift buttons are shown. Otherwise the cooldown button
		// is shown and ResetTimer counts down once per second.
		if (TimeManager.Compare(m_itemTable.NextDiyTime) == false || m_info.IsReloadEnable == false)
		{
			goCreateBt.SetActive(true);
			goGiftBt.SetActive(true);
			goCoolTimeBt.SetActive(false);

			// Missing materials disable both buttons. If the materials are enough, the gift button
			// still depends on IsPresentEnable. The BoxCollider is switched together with the
			// sprite, so a disabled button also stops taking clicks.
			if (isCheckMaterials == true)
			{
				CreateNowButton.spriteName = "create_btn_create";
				CreateNowButton.GetComponent<BoxCollider>().enabled = true;

				if(m_info.IsPresentEnable == true)
				{
					SendGiftButton.spriteName = "create_btn_gift";
					SendGiftButton.GetComponent<BoxCollider>().enabled = true;
				}
				else
				{
					SendGiftButton.spriteName = "create_btn_gift_disable";
					SendGiftButton.GetComponent<BoxCollider>().enabled = false;
				}
				
			}
			else
			{
				CreateNowButton.spriteName = "create_btn_create_disable";
				CreateNowButton.GetComponent<BoxCollider>().enabled = false;
				SendGiftButton.spriteName = "create_btn_gift_disable";
				SendGiftButton.GetComponent<BoxCollider>().enabled = false;
			}
		}
		else
		{
			goCreateBt.SetActive(false);
			goGiftBt.SetActive(false);
			goCoolTimeBt.SetActive(true);

			// The enumerator is kept in a field so the next ResetButton call can stop this
			// countdown before starting a new one.
			buttonCoolTimeProcess = ResetTimer();
			StartCoroutine(buttonCoolTimeProcess);
		}
	}

	private IEnumerator ResetTimer()
	{
		DateTime next = TimeManager.ConvertDateTime(m_itemTable.NextDiyTime);

		while (true)
		{
			// 일반 시계
			TimeSpan remaining = next - TimeManager.GetDateTime();

			// A negative remaining span means the cooldown time has already passed.
			bool isResetTime = (remaining.Ticks < 0);

			// The price is 100 per started hour. For example, 90 remaining minutes gives 90/60 =
			// 1.5, rounded up to 2, so the price is 200.
			m_resetPrice = (uint)(Mathf.CeilToInt((float)remaining.TotalMinutes / 60) * 100);

			// One minute is added so the label rounds up. For example, 90.4 remaining minutes
			// gives temp 91.4, which shows as hour 1 and minute 31.
			double temp = remaining.TotalMinutes + 1;
			sbButtonTimer.Length = 0;
			sbButtonTimer.AppendFormat(TextManager.Inst.GetText(TextEnum.Blueprint_Time), (int)(temp / 60), (int)(temp % 60));
			lbCoolTime.text = sbButtonTimer.ToString();

			if(goCoolTimePopup.activeSelf == true)
			{
				SetCoolTimePopupStringRefresh();

				if(isResetTime == true)
				{
					OnClickCoolTimePopupHide();
				}
			}

			// After the last refresh, the cooldown is cleared locally and the loop ends, so no
			// further ticks run.
			if (isResetTime == true)
			{
				ResetCoolTime();
				break;
			}

			yield return new WaitForSeconds(1);
		}
	}

	private void SetCoolTimePopupStringRefresh()
	{
		// Uses the price from the latest ResetTimer tick and the cooldown label's current text.
		lbResetPrice.text = m_resetPrice.ToString();

		sbResetPopup.Length = 0;
		sbResetPopup.Append(strPopupMsg);
		sbResetPopup.Append(lbCoolTime.text);
		lbResetPopupMessage.text = sbResetPopup.ToString();
	}

	private void ResetCoolTime()
	{
		// 로컬에서 스스로 쿨타임 체크후 버튼을 바꿔준다.
		m_itemTable.NextDiyTime = TimeManager.GetDateTime().ToString("yyyy/MM/dd-HH:mm:ss:fff");
		// NextDiyTime is set to the current local time, so ResetButton checks the cooldown again
		// against that value.
		ResetButton();
	}

	private void SetGenderButton()
	{
		CreateItemInfo info;

		// A SECRET blueprint hides the gender switch and uses the gender of its first option. This
		// way the filter in SetOptionalItems keeps that option's gender. If there are no options,
		// m_nowGenger is left unchanged.
		if (m_info.RatingType != RATING_TYPE.SECRET)
		{
			NGUITools.SetActive(GenderButton.gameObject, true);

			if (m_nowGenger == GENDER.FEMALE)
			{
				GenderButton.SetSprite("create_base_btn_gender_female_normal", "create_base_btn_gender_female_click");
			}
			else
			{
				GenderButton.SetSprite("create_base_btn_gender_male_normal", "create_base_btn_gender_male_click");
			}
		}
		else
		{
			NGUITools.SetActive(GenderButton.gameObject, false);
			if (m_info.Optional.Count > 0)
			{
				info = m_info.Optional[0];
				m_nowGenger = info.Gender;
			}
		}
	}

	private void ChangeGender()
	{
		// Flips between FEMALE and MALE, then rebuilds the option slots for the new gender.
		if (m_nowGenger == GENDER.FEMALE)
		{
			m_nowGenger = GENDER.MALE;
		}
		else
		{
			m_nowGenger = GENDER.FEMALE;
		}

		SetOptionalItems();
		SetGenderButton();
	}

	private void SetOptionalItems()
	{
		// The list keeps options that match m_nowGenger, plus options with GENDER.NONE. If any
		// NONE option is found, the gender button is hidden.
		List<CreateItemInfo> optionalList = m_info.Optional;
		List<CreateItemInfo> normalList = new List<CreateItemInfo>();

		m_optionalCount = optionalList.Count;
		bool flag = false;
		for (int i = 0; i < m_optionalCount; ++i)
		{
			if (m_nowGenger == optionalList[i].Gender)
			{
				normalList.Add(optionalList[i]);
			}
			else if (optionalList[i].Gender == GENDER.NONE)
			{
				normalList.Add(optionalList[i]);
				flag = true;
			}
		}

		if(flag == true)
		{
			NGUITools.SetActive(GenderButton.gameObject, false);
		}

		// The list is only sorted when the filter is FEMALE, using the weights from
		// GetGenderWeight.
		if (m_nowGenger == GENDER.FEMALE)
		{
			normalList.Sort(SortGender);
		}

		m_optionalCount = normalList.Count;
		// Slots beyond the filtered count get null info. If there are more options than slots, the
		// extra options are not shown.
		for (int i = 0; i < m_optionalSlot.Length; ++i)
		{
			if (i >= m_optionalCount)
			{
				m_optionalSlot[i].SetInfo(i, null);
			}
			else
			{
				m_optionalSlot[i].SetInfo(i, normalList[i]);
			}
		}

		// The slot content has just changed, so any earlier option selection is cleared.
		if (m_optionalSelectSlot != -1)
		{
			m_optionalSlot[m_optionalSelectSlot].UnSelected();
			m_optionalSelectSlot = -1;
		}
	}

	private int SortGender(CreateItemInfo a, CreateItemInfo b)
	{
		return GetGenderWeight(a.Figure).CompareTo(GetGenderWeight(b.Figure));
	}

	/// <summary>
	/// M1 and F2 weigh 0, M3 and F3 weigh 1, M4 and F4 weigh 2, and every other value also weighs
	/// 0.
	/// </summary>
	private int GetGenderWeight(FIGURE _figure)
	{
		switch (_figure)
		{
			case FIGURE.M1:
			case FIGURE.F2:
				return 0;
			case FIGURE.M3:
			case FIGURE.F3:
				return 1;
			case FIGURE.M4:
			case FIGURE.F4:
				return 2;
			default:
				return 0;
		}
	}

	private bool CheckMaterials()
	{
		// Each dictionary entry maps a material ID to the amount needed. For example, needing 3
		// and owning 2 gives the label "2 / 3" and a false check for that slot, and the whole
		// result becomes false.
		Dictionary<int, int> dicMaterial = m_info.Materials;
		bool isCheck = true;
		// m_materialCount is set here and later bounds UpdateDragEvent.
		m_materialCount = dicMaterial.Count;

		MaterialInfo[] materialList = new MaterialInfo[m_materialCount];
		string[] numList = new string[m_materialCount];
		bool[] checkList = new bool[m_materialCount];

		int count = 0, materialID = 0, materialNum = 0, userItemCount;
		foreach (KeyValuePair<int, int> pair in dicMaterial)
		{
			materialID = pair.Key;
			materialNum = dicMaterial[materialID];
			userItemCount = ItemManager.Inventory.GetItemCount(TABLE_TYPE.MATERIAL, materialID);

			checkList[count] = (userItemCount >= materialNum ? true : false);

			if (materialNum > userItemCount)
			{
				isCheck = false;
			}

			materialList[count] = ItemManager.Item.GetMaterialInfo(materialID);
			numList[count] = userItemCount + " / " + materialNum;
			++count;
		}

		int length = m_materialSlot.Length;
		for (int i = 0; i < length; ++i)
		{
			// Slots beyond the material count are cleared. Materials beyond the slot count are not
			// shown.
			if (i >= m_materialCount)
			{
				m_materialSlot[i].SetInfo(i, null, null, false);
			}
			else
			{
				m_materialSlot[i].SetInfo(i, materialList[i], numList[i], checkList[i]);
			}
		}

		// Resets the scroll view found two levels above the first material slot, so at least one
		// material slot must exist.
		m_materialSlot[0].transform.parent.parent.GetComponent<UIScrollView>().ResetPosition();

		return isCheck;
	}

	private void SelectMaterial(int _selectSlot)
	{
		// When a different material slot is chosen, the previously selected slot is unselected.
		// Choosing the same slot again leaves it as it is.
		if (m_materialSelectSlot != -1 && m_materialSelectSlot != _selectSlot)
		{
			m_materialSlot[m_materialSelectSlot].UnSelected();
		}

		m_materialSelectSlot = _selectSlot;
	}

	private void SelectItemInfo(int _selectSlot, CreateItemInfo _itemInfo)
	{
		if (m_optionalSelectSlot != -1 && m_optionalSelectSlot != _selectSlot)
		{
			m_optionalSlot[m_optionalSelectSlot].UnSelected();
		}

		m_optionalSelectSlot = _selectSlot;
		m_createItemInfo = _itemInfo;
		// The chosen option is kept, and its ItemInfo is looked up here. The create and gift
		// popups read ItemName from it, and OpenBlackSmith reads IconABInfo from it.
		m_itemInfo = ItemManager.Item.GetItemInfo(m_createItemInfo.Type, m_createItemInfo.ItemNum);
	}

	public void Exit()
	{
		// Closes the popups and selections first, then runs the manager delegate if one is set,
		// and finally removes this popup from UIManager.
		CloseAll();

		if (m_managerED != null)
		{
			m_managerED.Execute();
		}

		UIManager.Inst.Remove(UITYPE.BLUEPRINT_POPUP);
	}

	private void CloseAll()
	{
		// The confirm popup is hidden by its panel alpha, not by deactivating it.
		PopupPanel.alpha = 0f;

		if (m_materialSelectSlot != -1)
		{
			m_materialSlot[m_materialSelectSlot].UnSelected();
		}

		if (m_optionalSelectSlot != -1)
		{
			m_optionalSlot[m_optionalSelectSlot].UnSelected();
		}

		// Both values are cleared, so a new create or gift needs a fresh option selection.
		m_createItemInfo = null;
		m_itemInfo = null;

		// The material popup is found by object name across the whole scene, not through the
		// MaterialPopup field.
		GameObject go = GameObject.Find("Material_Popup");
		if (go != null)
		{
			go.GetComponent<MaterialPopup>().Close();
		}
	}

	private void OpenCreatePopup()
	{
		// CloseButton's event runs before the selection check, even when the popup then does not
		// open.
		CloseButton.ExecuteEvent();

		// 옵션을 선택하지 않은 경우
		if (m_optionalSelectSlot == -1)
		{
			UIManager.Inst.Popup_Message(TextEnum.Blueprint_Error_NotSelect);
			return;
		}

		// The create popup uses the basic frame, puts the buttons at y -85 and hides the name
		// input. The gift popup uses the gift frame, puts the buttons at y -120 and shows the
		// input.
		PopupPanel.alpha = 1f;
		ProducePopupSprite.spriteName = "popup_basic_base";
		ProducePopupSprite.MakePixelPerfect();
		YesButton.transform.localPosition = new Vector3(-100f, -85f, 0f);
		NoButton.transform.localPosition = new Vector3(100f, -85f, 0f);
		YesButton.AddEvent(m_createSubmitED);
		NoButton.AddEvent(m_createCancelED);

		MessageLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Blueprint_Create), m_itemInfo.ItemName);
		MessageLabel.transform.localPosition = new Vector3(0f, 40f, 0f);

		NGUITools.SetActive(NameInput.gameObject, false);
	}

	private void OpenSendPopup()
	{
		CloseButton.ExecuteEvent();

		// 옵션을 선택하지 않은 경우
		if (m_optionalSelectSlot == -1)
		{
			UIManager.Inst.Popup_Message(TextEnum.Blueprint_Error_NotSelect);
			return;
		}

		PopupPanel.alpha = 1f;
		ProducePopupSprite.spriteName = "popup_gift_base";
		ProducePopupSprite.MakePixelPerfect();
		YesButton.transform.localPosition = new Vector3(-100f, -120f, 0f);
		NoButton.transform.localPosition = new Vector3(100f, -120f, 0f);
		YesButton.AddEvent(m_sendSubmitED);
		NoButton.AddEvent(m_sendCancelED);

		MessageLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Blueprint_InputID), m_itemInfo.ItemName);
		MessageLabel.transform.localPosition = new Vector3(0f, 50f, 0f);

		NGUITools.SetActive(NameInput.gameObject, true);
	}

	private void SubmitCreatePopup()
	{
		CreateItem(true);
	}

	private void CancelCreatePopup()
	{
		CreateItem(false);
	}

	private void SubmitSendPopup()
	{
		SendItem(true);
	}

	private void CancelSendPopup()
	{
		SendItem(false);
	}

	private void CreateItem(bool _isYes)
	{
		// The popup hides whether the answer was yes or no.
		PopupPanel.alpha = 0f;

		if (_isYes == false)
		{
			return;
		}

		// The create path never sends a gender request: the option's figure gender only has to
		// match the player's gender or be NONE. m_isSendItem false makes CloseBlackSmith send a
		// plain create request.
		m_isSendItem = false;

		if (CustomFunction.GetGender(m_createItemInfo.Figure) == PlayerInfo.Inst.Gender || CustomFunction.GetGender(m_createItemInfo.Figure) == GENDER.NONE)
		{
			OpenBlackSmith();
		}
		else
		{
			FailGender();
		}
	}

	private void SendItem(bool _isYes)
	{
		if (_isYes == true)
		{
			// A blank name (after trimming) shows an error and returns before the popup alpha is
			// reset, so the gift popup stays open for another try.
			if (NameInput.value.Trim() == string.Empty)
			{
				UIManager.Inst.Popup_Message(TextEnum.Friend_ADD_Error_NameEmpty);
				return;
			}
			m_isSendItem = true;
			m_nowLoading = true;
			NetLoading.Inst.StartLoading();
			// 성별 체크
			m_NetReqGender.NextCallbackResult += CheckGender;
			m_NetReqGender.ReqGender(NameInput.value);
		}

		PopupPanel.alpha = 0f;
	}

	private void CheckGender(int _result)
	{
		m_NetReqGender.NextCallbackResult -= CheckGender;
		m_nowLoading = false;
		NetLoading.Inst.EndLoadingImmediately();
		bool isPass = false;
		// A figure with NONE gender passes whatever the reply is. Otherwise reply 1 means the user
		// was not found, 2 passes a MALE figure, and 3 passes a FEMALE figure. Any other reply, or
		// a mismatch, ends in FailGender.
		if (CustomFunction.GetGender(m_createItemInfo.Figure) == GENDER.NONE)
		{
			isPass = true;
		}
		else
		{
			switch (_result)
			{
				case 1:
					FailName();
					return;
				case 2:
					if (CustomFunction.GetGender(m_createItemInfo.Figure) == GENDER.MALE)
					{
						isPass = true;
					}
					break;
				case 3:
					if (CustomFunction.GetGender(m_createItemInfo.Figure) == GENDER.FEMALE)
					{
						isPass = true;
					}
					break;
			}
		}

		if (isPass == true)
		{
			// 성별 통과
			OpenBlackSmith();
		}
		else
		{
			FailGender();
		}
	}

	public bool NowCreating { get; set; }

	private void OpenBlackSmith()
	{
		// NowCreating stays true until iEndCreateRoutine finishes.
		NowCreating = true;
		NGUITools.SetActive(MainContainer, false);
		NGUITools.SetActive(Blacksmith.gameObject, true);
		Blacksmith.ShowBlacksmith(m_itemInfo.IconABInfo);
	}

	/// <summary>
	/// This runs from the blacksmith's exit button, which Awake hooked up. m_isSendItem chooses
	/// between a gift request and a plain create request.
	/// </summary>
	private void CloseBlackSmith()
	{
		// 보냄
		if (m_isSendItem == true)
		{
			SendItem();
		}
		// 생성
		else
		{
			CreateItem();
		}
	}

	private void CreateItem()
	{
		// 요청 생성
		m_NetCreateItem.SetInfo(null, m_slotNum, m_createItemInfo.Figure);
		// The handlers are added for each request, and SuccessCreateItem or FailResult removes
		// both. Without that removal, a later request on the shared component would also fire
		// these handlers.
		m_NetCreateItem.SuccessCallback += SuccessCreateItem;
		m_NetCreateItem.FailureCallbackResult += FailResult;
		m_NetCreateItem.OnEvent();
		m_nowLoading = true;
		NetLoading.Inst.StartLoading(); // 다음 씬 갈 때 같이 제거
	}

	private void SendItem()
	{
		// 생성 & 선물
		m_NetCreateItem.SetInfo(NameInput.value, m_slotNum, m_createItemInfo.Figure);
		// The same as CreateItem, except that the recipient name from NameInput is sent and the
		// gift handlers are used.
		m_NetCreateItem.SuccessCallback += SuccessSendItem;
		m_NetCreateItem.FailureCallbackResult += FailResult_SendItem;
		m_NetCreateItem.OnEvent();
		m_nowLoading = true;
		NetLoading.Inst.StartLoading(); // 다음 씬 갈 때 같이 제거
	}

	private void SendResetCoolTime()
	{
		// 요청 재설정
		m_NetCreateItem.SetInfo(m_slotNum, m_resetPrice);
		// Sends the slot and the price that the latest countdown tick computed.
		m_NetCreateItem.SuccessCallback += SuccessResetCoolTime;
		m_NetCreateItem.FailureCallbackResult += FailResult_ResetCoolTime;
		m_NetCreateItem.OnEvent();
		m_nowLoading = true;
		NetLoading.Inst.StartLoading(); // 다음 씬 갈 때 같이 제거
	}

	private void SuccessCreateItem()
	{
		m_NetCreateItem.SuccessCallback -= SuccessCreateItem;
		m_NetCreateItem.FailureCallbackResult -= FailResult;
		// Refreshes the inventories with isSendItem false, so no gift message is shown.
		StartCoroutine(iEndCreateRoutine(false));
	}

	private void SuccessSendItem()
	{
		m_NetCreateItem.SuccessCallback -= SuccessSendItem;
		m_NetCreateItem.FailureCallbackResult -= FailResult_SendItem;
		StartCoroutine(iEndCreateRoutine(true));
	}

	private void SuccessResetCoolTime()
	{
		m_NetCreateItem.SuccessCallback -= SuccessResetCoolTime;
		m_NetCreateItem.FailureCallbackResult -= FailResult_ResetCoolTime;
		StartCoroutine(iEndResetCoolTime());
	}

	private void FailResult_ResetCoolTime(int _result)
	{
		m_NetCreateItem.SuccessCallback -= SuccessResetCoolTime;
		m_NetCreateItem.FailureCallbackResult -= FailResult_ResetCoolTime;
		// This failure ends the loading overlay right away and leaves the screen open. Codes 2 to
		// 9 each show a message, and any other code shows nothing.
		NetLoading.Inst.EndLoadingImmediately();
		m_nowLoading = false;
		switch (_result)
		{
			case 2:
				UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error);
				break;
			case 3:
				FailName();
				break;
			case 4:
				UIManager.Inst.Popup_Message(TextEnum.Blueprint_Error_NotFindBlueprint);
				break;
			case 5:
				UIManager.Inst.Popup_Message(TextEnum.Blueprint_Error_NotEnoughMaterial);
				break;
			case 6:
				FailGender();
				break;
			case 7:
				UIManager.Inst.Popup_Message(TextEnum.Blueprint_ResetError);
				break;
			case 8:
				UIManager.Inst.Popup_Message(TextEnum.Blueprint_PayError);
				break;
			case 9:
				UIManager.Inst.Popup_Message(TextEnum.Blueprint_NoMoney);
				break;
		}
	}

	private void FailResult(int _result)
	{
		m_NetCreateItem.SuccessCallback -= SuccessCreateItem;
		m_NetCreateItem.FailureCallbackResult -= FailResult;
		// The end routine starts first, so the inventories are refreshed and the screen closes
		// even after a failure. The error message below is shown while that routine is still
		// running.
		StartCoroutine(iEndCreateRoutine(false));
		switch (_result)
		{
			case 2:
				UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error);
				break;
			case 3:
				FailName();
				break;
			case 4:
				UIManager.Inst.Popup_Message(TextEnum.Blueprint_Error_NotFindBlueprint);
				break;
			case 5:
				UIManager.Inst.Popup_Message(TextEnum.Blueprint_Error_NotEnoughMaterial);
				break;
			case 6:
				FailGender();
				break;
			case 7:
				UIManager.Inst.Popup_Message(TextEnum.Blueprint_ResetError);
				break;
			case 8:
				UIManager.Inst.Popup_Message(TextEnum.Blueprint_PayError);
				break;
			case 9:
				UIManager.Inst.Popup_Message(TextEnum.Blueprint_NoMoney);
				break;
		}
	}

	private void FailResult_SendItem(int _result)
	{
		m_NetCreateItem.SuccessCallback -= SuccessSendItem;
		m_NetCreateItem.FailureCallbackResult -= FailResult_SendItem;
		// false is passed so the gift success message is not shown after a failure.
		StartCoroutine(iEndCreateRoutine(false));
		switch (_result)
		{
			case 2:
				UIManager.Inst.Popup_Message(TextEnum.UnKnown_Error);
				break;
			case 3:
				FailName();
				break;
			case 4:
				UIManager.Inst.Popup_Message(TextEnum.Blueprint_Error_NotFindBlueprint);
				break;
			case 5:
				UIManager.Inst.Popup_Message(TextEnum.Blueprint_Error_NotEnoughMaterial);
				break;
			case 6:
				FailGender();
				break;
			case 7:
				UIManager.Inst.Popup_Message(TextEnum.Blueprint_ResetError);
				break;
			case 8:
				UIManager.Inst.Popup_Message(TextEnum.Blueprint_PayError);
				break;
			case 9:
				UIManager.Inst.Popup_Message(TextEnum.Blueprint_NoMoney);
				break;
		}
	}

	private void FailName()
	{
		UIManager.Inst.Popup_Message(TextEnum.User_Error_NotFind);
	}
	private void FailGender()
	{
		UIManager.Inst.Popup_Message(TextEnum.Blueprint_Error_Gender);
	}

	/// <summary>
	/// The two refreshes run one after the other, because both report progress through the same
	/// ItemManager.m_isNowUpdating flag. The loading overlay ends only after both have finished.
	/// </summary>
	private IEnumerator iEndCreateRoutine(bool isSendItem)
	{
		ItemManager.UpdateUserInfo(USERINFO_TYPE.MATERIAL_INVEN);
		while (ItemManager.m_isNowUpdating == true)
		{
			yield return Yielders.EndOfFrame;
		}

		ItemManager.UpdateUserInfo(USERINFO_TYPE.BLUEPRINT_INVEN);
		while (ItemManager.m_isNowUpdating == true)
		{
			yield return Yielders.EndOfFrame;
		}

		NetLoading.Inst.EndLoadingImmediately();
		m_nowLoading = false;

		if (isSendItem == true)
		{
			UIManager.Inst.Popup_Message(string.Format(TextManager.Inst.GetText(TextEnum.Success_SendItem), NameInput.value, m_itemInfo.ItemName));
		}

		Blacksmith.CloseBlacksmith();

		// 지금 상점에서 재료 팔고 있으면 다시켜
		if (SceneManager.NowScene == SCENE.SHOP && MenuBar_Shop.GetShopState() == NOWSHOPSTATE.NORMAL)
		{
			ShopUI shopUI = FindObjectOfType<ShopUI>();
			if (shopUI.GetFilterType() == FILTER_TYPE.MATERIAL)
			{
				shopUI.Material();
			}
		}

		// Exit runs before NowCreating is cleared, so NowCreating is still true while the screen
		// closes.
		Exit();
		NowCreating = false;
	}

	private IEnumerator iEndResetCoolTime()
	{
		// The cash info is refreshed before the buttons are reset, after the cooldown reset was
		// paid.
		ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO);
		while (ItemManager.m_isNowUpdating == true)
		{
			yield return Yielders.EndOfFrame;
		}

		// 버튼 갱신
		ResetCoolTime();
		OnClickCoolTimePopupHide();

		NetLoading.Inst.EndLoadingImmediately();
		m_nowLoading = false;
	}

	public UILabel ItemName;
	public UILabel ItemDescription;
	public UISprite ItemSlotSprite;
	public UITexture MainItemImage;
	public UISprite CreateNowButton;
	public UISprite SendGiftButton;
	public CustomButtonSingle OutterButton;
	public CustomButtonSingle ExitButton;
	public CustomButtonSingle CloseButton;
	public UIPanel PopupPanel;
	public UITexture BackgroundTexture;
	public UIInput NameInput;
	public UILabel MessageLabel;
	public CustomButtonSingle YesButton;
	public CustomButtonSingle NoButton;
	public CustomButtonSingle GenderButton;
	/// <summary>
	/// Needs at least three textures, which ReloadBlueprint indexes by rating.
	/// </summary>
	public Texture[] BaseTexture;
	public GameObject MainContainer;
	public MaterialPopup MaterialPopup;
	public UISprite ProducePopupSprite;
	public Blacksmith Blacksmith;
	public UIPanel MaterialPanel;
	public UILabel lbResetPopupMessage;
	public UILabel lbCoolTime;
	public UILabel lbResetPrice;
	public GameObject goCreateBt;
	public GameObject goGiftBt;
	public GameObject goCoolTimeBt;
	public GameObject goCoolTimePopup;
	private StringBuilder sbResetPopup = new StringBuilder(256);

	/// <summary>
	/// Open overwrites this default through ReloadBlueprint.
	/// </summary>
	private GENDER m_nowGenger = GENDER.FEMALE;

	private ItemSlot_Material[] m_materialSlot;
	private ItemSlot_Optional[] m_optionalSlot;

	private BlueprintInfo m_info;
	private int m_slotNum;

	private int m_materialCount;
	private int m_optionalCount;

	/// <summary>
	/// -1 means no slot is selected. Open resets both to -1, and both are used as indexes into the
	/// slot arrays.
	/// </summary>
	private int m_materialSelectSlot;
	private int m_optionalSelectSlot;

	private CreateItemInfo m_createItemInfo;
	private ItemInfo m_itemInfo;
	private ItemTableClass m_itemTable;

	private NetComponent_CreateItem m_NetCreateItem;
	private NetComponent_ReqGender m_NetReqGender;
	/// <summary>
	/// Set by the confirm handlers and read by CloseBlackSmith to choose which request to send.
	/// </summary>
	private bool m_isSendItem;

	private EventDelegate m_managerED;
	private EventDelegate m_createSubmitED;
	private EventDelegate m_createCancelED;
	private EventDelegate m_sendSubmitED;
	private EventDelegate m_sendCancelED;

	protected ABInfo m_IconABInfo;

	/// <summary>
	/// Recomputed on every countdown tick and sent by SendResetCoolTime.
	/// </summary>
	private uint m_resetPrice;
	private string strPopupMsg = string.Empty;

	private bool isCheckMaterials;

	private IEnumerator buttonCoolTimeProcess;
	private IEnumerator popupCoolTimeProcess;

	private Coroutine m_coroutine;

	/// <summary>
	/// True while a server request holds the loading overlay, so OnDestroy can end the overlay.
	/// </summary>
	private bool m_nowLoading;
	/// <summary>
	/// -1 means no icon load is pending. Any other value is the ID of a load that has not finished
	/// yet.
	/// </summary>
	protected int m_LoadingIconID = -1;
}
