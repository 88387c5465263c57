/*
 * Runs an item picker. One of two init methods fills per-category lists from ItemManager.Item,
 * filters each entry through IsGoods, and shows one list in a scroll grid of ItemWindowSlot rows.
 * Tab handlers go through SelectTap, which swaps the tab sprites and rebuilds the grid with
 * SetItems. Each slot calls back SetSelectedItem, which focuses the slot and calls Close. Close
 * hands the chosen item to the action given at init and removes the window. The action, the
 * current filter, the list contents and the selected slot are the state these calls share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemWindow : MonoBehaviour {
    #region Declaration
    public UIButton General;
    public UIButton Hair;
    public UIButton Face;
    public UIButton Tunic;
    public UIButton Pants;
    public UIButton Shoes;
    public UIButton Accessory;
    public UIButton Set;
	public UIButton Event;
    public UIScrollView ItemScroll;
    public UIGrid ItemSlotGrid;
	public GameObject ItemSlot;
    /// <summary>
    /// Receives the selected item in Close; when null, closing reports nothing.
    /// </summary>
    private Action<ItemTableClass> m_action;
    /// <summary>
    /// Filter whose list is on screen. SelectTap compares against it to ignore a tap on the active
    /// tab, and uses it to know which tab sprite to switch off.
    /// </summary>
    private FILTER_TYPE m_nowFilter;

    /// <summary>
    /// Per-category lists. The loaders only append to them, and SelectTap picks one to show.
    /// </summary>
    private List<ItemTableClass> m_genericItemList = new List<ItemTableClass>();
    private List<ItemTableClass> m_hairItemList = new List<ItemTableClass>();
    private List<ItemTableClass> m_faceItemList = new List<ItemTableClass>();
    private List<ItemTableClass> m_tunicItemList = new List<ItemTableClass>();
    private List<ItemTableClass> m_pantsItemList = new List<ItemTableClass>();
    private List<ItemTableClass> m_shoesItemList = new List<ItemTableClass>();
    private List<ItemTableClass> m_accessoryItemList = new List<ItemTableClass>();
    private List<ItemTableClass> m_setItemList = new List<ItemTableClass>();

    /// <summary>
    /// Filled only by LoadEventItemList, for the event-only window.
    /// </summary>
    private List<ItemTableClass> m_eventItemList = new List<ItemTableClass>();

    /// <summary>
    /// Slot picked last. It is kept so its focus can be cleared when another slot is picked, and
    /// Close reads it.
    /// </summary>
    private ItemWindowSlot m_selectedItemSlot;
    #endregion

    #region Init
    /// <summary>
    /// Sets up the category-tab window. It stores the callback, hides the Event tab, loads the
    /// lists for the gender and starts on the general list.
    /// </summary>
    public void InitItemWindow(Action<ItemTableClass> action, GENDER gender) {
        m_action = action;

        Event.gameObject.SetActive(false);

        // Set before the grid is built, so the first tap on another tab switches off the General
        // sprite.
        m_nowFilter = FILTER_TYPE.GENERAL;
        switch (gender) {
            case GENDER.MALE:
                LoadMaleItemList();
                break;
            case GENDER.FEMALE:
                LoadFemaleItemList();
                break;
            // NONE loads both genders into the same lists. Because the loaders append, each list
            // holds the male entries first, followed by the female ones.
            case GENDER.NONE:
                LoadMaleItemList();
                LoadFemaleItemList();
                break;
        }

        SetItems(m_genericItemList);
    }


	/// <summary>
	/// Sets up the event-only window. All category tabs are hidden, leaving Event, and only the
	/// event list is loaded and shown.
	/// </summary>
	public void InitEventItemWindow(Action<ItemTableClass> action) {
        m_action = action;
        
		General.gameObject.SetActive(false);
		 Hair.gameObject.SetActive(false);
		 Face.gameObject.SetActive(false);
		 Tunic.gameObject.SetActive(false);
		 Pants.gameObject.SetActive(false);
		 Shoes.gameObject.SetActive(false);
		 Accessory.gameObject.SetActive(false);
		 Set.gameObject.SetActive(false);

		m_nowFilter = FILTER_TYPE.EVENT;
		LoadEventItemList();
		SetItems(m_eventItemList);
	}
    #endregion

    #region UI Event / Logic
    public void GeneralTap() {
        SelectTap(FILTER_TYPE.GENERAL);
    }
    public void HairTap() {
        SelectTap(FILTER_TYPE.HAIR);
    }
    public void FaceTap() {
        SelectTap(FILTER_TYPE.FACE);
    }
    public void TunicTap() {
        SelectTap(FILTER_TYPE.TUNIC);
    }
    public void PantsTap() {
        SelectTap(FILTER_TYPE.PANTS);
    }
    public void ShoesTap() {
        SelectTap(FILTER_TYPE.SHOES);
    }
    public void AccessoryTap() {
        SelectTap(FILTER_TYPE.ACCESSORY);
    }
    public void SetTap() {
        SelectTap(FILTER_TYPE.SET);
    }
	public void EventTap() {
		SelectTap(FILTER_TYPE.EVENT);
	}

    /// <summary>
    /// A slot calls this on click after its funds check. It clears focus on the previous slot,
    /// focuses the new one and then closes at once, so picking a slot both reports it and removes
    /// the window.
    /// </summary>
    public void SetSelectedItem(ItemWindowSlot slot) {
        if (m_selectedItemSlot != null) {
            m_selectedItemSlot.Focus(false);
        }
        m_selectedItemSlot = slot;
        m_selectedItemSlot.Focus(true);

        Close();
    }

    public void Close() {
        // The callback fires only when both a callback and a selection exist. Closing with no pick
        // removes the window without reporting anything.
        if (m_action != null && m_selectedItemSlot != null) {
            ItemTableClass selectedItem = m_selectedItemSlot.GetItem();
            m_action(selectedItem);
        }

        SceneManager.Inst.RemoveUI_AddScene(UITYPE.ITEM_WINDOW);
    }

    #endregion

    #region Private
    /// <summary>
    /// Empties the eight category lists and leaves the event list as it is.
    /// </summary>
    private void InitItemList() {
        m_genericItemList.Clear();
        m_hairItemList.Clear();
        m_faceItemList.Clear();
        m_tunicItemList.Clear();
        m_pantsItemList.Clear();
        m_shoesItemList.Clear();
        m_accessoryItemList.Clear();
        m_setItemList.Clear();
    }
    /// <summary>
    /// Copies the male catalogue lists from ItemManager.Item into the matching category lists,
    /// keeping only entries that pass IsGoods. Only the general list also passes isGeneric, which
    /// adds the price floor.
    /// </summary>
    private void LoadMaleItemList() {
		List<ItemTableClass> itemList = ItemManager.Item.MaleGeneralItem;
        for (int i = 0; i < itemList.Count; i++) {
            if (! IsGoods(itemList[i], true)) {
                continue;
            }
			m_genericItemList.Add(itemList[i]);
		}
		List<ItemTableClass> maleHairItemList = ItemManager.Item.MaleHairItem;
		for (int i = 0; i < maleHairItemList.Count; i++) {
			if (! IsGoods(maleHairItemList[i])) {
				continue;
			}
			m_hairItemList.Add(maleHairItemList[i]);
		}
		List<ItemTableClass> maleFaceItemList = ItemManager.Item.MaleFaceItem;
		for (int i = 0; i < maleFaceItemList.Count; i++) {
			if (! IsGoods(maleFaceItemList[i])) {
				continue;
			}
			m_faceItemList.Add(maleFaceItemList[i]);
		}
		List<ItemTableClass> maleTunicItemList = ItemManager.Item.MaleTunicItem;
		for (int i = 0; i < maleTunicItemList.Count; i++) {
			if (! IsGoods(maleTunicItemList[i])) {
				continue;
			}
			m_tunicItemList.Add(maleTunicItemList[i]);
		}
		List<ItemTableClass> malePantsItemList = ItemManager.Item.MalePantsItem;
		for (int i = 0; i < malePantsItemList.Count; i++) {
			if (! IsGoods(malePantsItemList[i])) {
				continue;
			}
			m_pantsItemList.Add(malePantsItemList[i]);
		}
		List<ItemTableClass> maleShoesItemList = ItemManager.Item.MaleShoesItem;
		for (int i = 0; i < maleShoesItemList.Count; i++) {
			if (! IsGoods(maleShoesItemList[i])) {
				continue;
			}
			m_shoesItemList.Add(maleShoesItemList[i]);
		}
		List<ItemTableClass> maleAccItemList = ItemManager.Item.MaleAccItem;
		for (int i = 0; i < maleAccItemList.Count; i++) {
			if (! IsGoods(maleAccItemList[i])) {
				continue;
			}
			m_accessoryItemList.Add(maleAccItemList[i]);
		}
		List<ItemTableClass> maleSetItemList = ItemManager.Item.MaleSetItem;
		for (int i = 0; i < maleSetItemList.Count; i++) {
			if (! IsGoods(maleSetItemList[i])) {
				continue;
			}
			m_setItemList.Add(maleSetItemList[i]);
		}

    }
    /// <summary>
    /// Works like LoadMaleItemList for the female catalogue lists, appending after anything already
    /// loaded.
    /// </summary>
    private void LoadFemaleItemList() {
		List<ItemTableClass> itemList = ItemManager.Item.FemaleGeneralItem;
        for (int i = 0; i < itemList.Count; i++) {
            if (! IsGoods(itemList[i], true)) {
                continue;
            }
			m_genericItemList.Add(itemList[i]);
		}
		List<ItemTableClass> FemaleHairItemList = ItemManager.Item.FemaleHairItem;
		for (int i = 0; i < FemaleHairItemList.Count; i++) {
			if (! IsGoods(FemaleHairItemList[i])) {
				continue;
			}
			m_hairItemList.Add(FemaleHairItemList[i]);
		}
		List<ItemTableClass> FemaleFaceItemList = ItemManager.Item.FemaleFaceItem;
		for (int i = 0; i < FemaleFaceItemList.Count; i++) {
			if (! IsGoods(FemaleFaceItemList[i])) {
				continue;
			}
			m_faceItemList.Add(FemaleFaceItemList[i]);
		}
		List<ItemTableClass> FemaleTunicItemList = ItemManager.Item.FemaleTunicItem;
		for (int i = 0; i < FemaleTunicItemList.Count; i++) {
			if (! IsGoods(FemaleTunicItemList[i])) {
				continue;
			}
			m_tunicItemList.Add(FemaleTunicItemList[i]);
		}
		List<ItemTableClass> FemalePantsItemList = ItemManager.Item.FemalePantsItem;
		for (int i = 0; i < FemalePantsItemList.Count; i++) {
			if (! IsGoods(FemalePantsItemList[i])) {
				continue;
			}
			m_pantsItemList.Add(FemalePantsItemList[i]);
		}
		List<ItemTableClass> FemaleShoesItemList = ItemManager.Item.FemaleShoesItem;
		for (int i = 0; i < FemaleShoesItemList.Count; i++) {
			if (! IsGoods(FemaleShoesItemList[i])) {
				continue;
			}
			m_shoesItemList.Add(FemaleShoesItemList[i]);
		}
		List<ItemTableClass> FemaleAccItemList = ItemManager.Item.FemaleAccItem;
		for (int i = 0; i < FemaleAccItemList.Count; i++) {
			if (! IsGoods(FemaleAccItemList[i])) {
				continue;
			}
			m_accessoryItemList.Add(FemaleAccItemList[i]);
		}
		List<ItemTableClass> FemaleSetItemList = ItemManager.Item.FemaleSetItem;
		for (int i = 0; i < FemaleSetItemList.Count; i++) {
			if (! IsGoods(FemaleSetItemList[i])) {
				continue;
			}
			m_setItemList.Add(FemaleSetItemList[i]);
		}
    }

	/// <summary>
	/// Builds the event list from MaleGeneralItem. An entry must pass IsGoods with isEvent set, and
	/// its ItemInfo must have EventState ROOM_PUNCHING.
	/// </summary>
	private void LoadEventItemList() {
		List<ItemTableClass> itemList = ItemManager.Item.MaleGeneralItem;
		for (int i = 0; i < itemList.Count; i++) {
			// isEvent lets sold-out items through; the other IsGoods rules still apply.
			if (! IsGoods(itemList[i], false, true)) {
				continue;
			}

			ItemInfo eventItemInfo = ItemManager.Item.GetItemInfo(itemList[i].TableType, itemList[i].ID);

			if (eventItemInfo.EventState != eEvent_State.ROOM_PUNCHING) {
				continue;
			}

			m_eventItemList.Add(itemList[i]);
		}
	}

    /// <summary>
    /// Gate for every list. An item is rejected when it is sold out (unless isEvent is set), has
    /// FamItemInfo set, is not priced in CASH, or is limited. With isGeneric, it is also rejected
    /// when Cash_Indefinite is under 1000. For example, a generic CASH item at 999 is dropped and
    /// one at 1000 is kept.
    /// </summary>
    private bool IsGoods(ItemTableClass item, bool isGeneric = false, bool isEvent = false) {
		if (item.Condition == ITEM_CONDITION.SOLDOUT && !isEvent) { return false; }
        if (item.FamItemInfo != null) { return false; }
        if (item.PriceType != PRICE_TYPE.CASH) { return false; }
        if (item.IsLimitedItem) { return false; }
        if (isGeneric && item.Cash_Indefinite < 1000) { return false; }
        return true;
    }

    /// <summary>
    /// Switches tabs. It returns if the tab is already active. Otherwise it sets the old tab's
    /// sprite to its off name, records the new filter, sets the new tab's on sprite and rebuilds
    /// the grid from its list.
    /// </summary>
    private void SelectTap(FILTER_TYPE type) {
        if (m_nowFilter == type) {
            return;
        }

        switch (m_nowFilter) {
            case FILTER_TYPE.GENERAL:   General.normalSprite = "general_off";      break;
            case FILTER_TYPE.HAIR:      Hair.normalSprite = "hair_off";             break;
            case FILTER_TYPE.FACE:      Face.normalSprite = "face_off";             break;
            case FILTER_TYPE.TUNIC:     Tunic.normalSprite = "tunic_off";           break;
            case FILTER_TYPE.PANTS:     Pants.normalSprite = "pants_off";           break;
            case FILTER_TYPE.SHOES:     Shoes.normalSprite = "shoes_off";           break;
            case FILTER_TYPE.ACCESSORY: Accessory.normalSprite = "accessory_off";   break;
            case FILTER_TYPE.SET:       Set.normalSprite = "set_off";               break;
			case FILTER_TYPE.EVENT:     Event.normalSprite = "event_off";			break;
        }

        m_nowFilter = type;
        switch (m_nowFilter) {
            case FILTER_TYPE.GENERAL:
				General.normalSprite = "general_on";
                SetItems(m_genericItemList);
                break;
            case FILTER_TYPE.HAIR:     
                Hair.normalSprite = "hair_on";
                SetItems(m_hairItemList);
                break;
            case FILTER_TYPE.FACE:     
                Face.normalSprite = "face_on";
                SetItems(m_faceItemList);
                break;
            case FILTER_TYPE.TUNIC:    
                Tunic.normalSprite = "tunic_on";
                SetItems(m_tunicItemList);
                break;
            case FILTER_TYPE.PANTS:    
                Pants.normalSprite = "pants_on";
                SetItems(m_pantsItemList);
                break;
            case FILTER_TYPE.SHOES:    
                Shoes.normalSprite = "shoes_on";
                SetItems(m_shoesItemList);
                break;
            case FILTER_TYPE.ACCESSORY:
                Accessory.normalSprite = "accessory_on";
                SetItems(m_accessoryItemList);
                break;
            case FILTER_TYPE.SET:
                Set.normalSprite = "set_on";
                SetItems(m_setItemList);
                break;
			case FILTER_TYPE.EVENT:
				Event.normalSprite = "event_on";
			    SetItems(m_eventItemList);
				break;
        }
    }
    /// <summary>
    /// Rebuilds the grid. It removes and destroys the current rows, instantiates one ItemSlot row
    /// per group of four items and fills the slots in order. It then asks the grid to reposition
    /// and, if resetScroll is set, resets the scroll.
    /// </summary>
    private void SetItems(List<ItemTableClass> itemList, bool resetScroll=true) {
        List<Transform> children = ItemSlotGrid.GetChildList();
        for (int i = 0; i < children.Count; i++) {
            // A row is destroyed only when the grid reports it removed. DetachChildren then
            // unparents any children still left under the grid transform.
            if (ItemSlotGrid.RemoveChild(children[i])) {
                NGUITools.Destroy(children[i]);
            }
        }
        ItemSlotGrid.transform.DetachChildren();

        // Ceiling division by four. 10 items give 10 / 4 = 2 with a remainder of 2, so 3 rows; 8
        // items give exactly 2 rows; 0 items give no rows.
        int rowCount = itemList.Count / 4;
        int lastRowCount = itemList.Count % 4;
        if (lastRowCount > 0) {
            rowCount++;
        }
        int itemCount = itemList.Count;

        // index runs across rows, so slot j of row i gets item i * slots.Length + j. Slots past
        // the last item get null, which hides them.
        int index = 0;
        for (int i = 0; i < rowCount; i++) {
            GameObject row = Instantiate(ItemSlot, Vector3.zero, Quaternion.identity);
            ItemWindowSlot[] slots = row.GetComponentsInChildren<ItemWindowSlot>();
            for (int j = 0; j < slots.Length; j++) {
                if (index >= itemCount) {
                    slots[j].SetItemSlot(null, this);
                }
                else {
                    slots[j].SetItemSlot(itemList[index], this);
                }
                index++;
            }

            ItemSlotGrid.AddChild(row.transform);
            // Forces unit local scale once the row sits under the grid.
            row.transform.localScale = Vector3.one;
        }
        // Requests a layout pass for the new rows instead of positioning them here.
        ItemSlotGrid.repositionNow = true;

        if (resetScroll) {
            ItemScroll.ResetPosition();
        }
    }
    #endregion
}
