/*
 * Shows the player's owned blueprints in a scrollable grid split into normal, magic and event
 * tabs. ReloadBlueprintList pulls blueprint items from the inventory, sorts them by descending ID
 * and sorts them into three lists by rating type. Each tab handler swaps the tab button sprites
 * and rebuilds the grid through LoadBlueprint. A slot click reaches OnBlueprint, which loads the
 * blueprint popup scene and registers ManagerActive with it. Each ManagerActive call flips a flag:
 * one call hides this manager, and the next shows it again with fresh lists and the current tab
 * rebuilt in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlueprintManager : MonoBehaviour
{
    public UIScrollView Scroll;
    public UIGrid Grid;
    public UIButton NormalTapButton;
    public UIButton MagicTapButton;
    public UIButton EventTapButton;
    public GameObject OriginalSlot;
    private List<ItemTableClass> m_normalBlueprintList = new List<ItemTableClass>();
    private List<ItemTableClass> m_magicBlueprintList = new List<ItemTableClass>();
    private List<ItemTableClass> m_eventBlueprintList = new List<ItemTableClass>();
    private enum BlueprintTap
    {
        NONE,
        NORMAL,
        MAGIC,
        EVENT
    }
    private BlueprintTap m_currentTap;
    /// <summary>
    /// True between the ManagerActive call that hid this object and the one that shows it again.
    /// </summary>
    private bool m_openBlueprintPopup;

    void Awake()
    {
        ReloadBlueprintList();
        // m_currentTap starts as NONE, the enum's default, so the guard in OnNormalTap passes and
        // the normal tab is built.
        OnNormalTap();
    }

    void ReloadBlueprintList()
    {
        List<ItemTableClass> blueprintItemList = ItemManager.Inventory.GetBlueprintItem();
        // Sorts by descending ID, so 12 comes before 7; equal IDs compare as 0.
        blueprintItemList.Sort((ItemTableClass a, ItemTableClass b) => { return (a.ID > b.ID ? -1 : (a.ID < b.ID ? 1 : 0)); });

        m_eventBlueprintList.Clear();
        m_magicBlueprintList.Clear();
        m_normalBlueprintList.Clear();

        for (int i = 0; i < blueprintItemList.Count; ++i)
        {
            BlueprintInfo info = ItemManager.Item.GetBlueprintInfo(blueprintItemList[i].ID);
            // MAGIC and SECRET share the magic tab, EVENT gets its own tab, and every other rating
            // falls through to the normal tab.
            switch (info.RatingType)
            {
                case RATING_TYPE.MAGIC:
                case RATING_TYPE.SECRET:
                    m_magicBlueprintList.Add(blueprintItemList[i]);
                    break;
                case RATING_TYPE.EVENT:
                    m_eventBlueprintList.Add(blueprintItemList[i]);
                    break;
                default:
                    m_normalBlueprintList.Add(blueprintItemList[i]);
                    break;
            }
        }
    }

    public void OnNormalTap()
    {
        // Tapping the tab that is already active does nothing, so the grid is not rebuilt;
        // ManagerActive calls LoadBlueprint directly to get past this guard.
        if (m_currentTap == BlueprintTap.NORMAL)
            return;
        m_currentTap = BlueprintTap.NORMAL;

        NormalTapButton.normalSprite = "create_tab_01general_on";
        MagicTapButton.normalSprite = "create_tab_02magic_off";
        EventTapButton.normalSprite = "create_tab_03event_off";

        LoadBlueprint(m_normalBlueprintList);
    }

    public void OnMagicTap()
    {
        if (m_currentTap == BlueprintTap.MAGIC)
            return;
        m_currentTap = BlueprintTap.MAGIC;

        NormalTapButton.normalSprite = "create_tab_01general_off";
        MagicTapButton.normalSprite = "create_tab_02magic_on";
        EventTapButton.normalSprite = "create_tab_03event_off";

        LoadBlueprint(m_magicBlueprintList);
    }

    public void OnEventTap()
    {
        if (m_currentTap == BlueprintTap.EVENT)
            return;
        m_currentTap = BlueprintTap.EVENT;

        NormalTapButton.normalSprite = "create_tab_01general_off";
        MagicTapButton.normalSprite = "create_tab_02magic_off";
        EventTapButton.normalSprite = "create_tab_03event_on";

        LoadBlueprint(m_eventBlueprintList);
    }

    public void OnCloseButton()
    {
        // Closes both the manager and the popup it may have opened.
        UIManager.Inst.Remove(UITYPE.BLUEPRINT_MANAGER);
        UIManager.Inst.Remove(UITYPE.BLUEPRINT_POPUP);
    }

    void LoadBlueprint(List<ItemTableClass> itemList, bool resetScroll = true)
    {
        // Only children the grid reports as removed are destroyed; DetachChildren then unparents
        // whatever is left so the new clones are the grid's only children.
        List<Transform> childList = Grid.GetChildList();
        for (int i = 0; i < childList.Count; ++i)
        {
            if (Grid.RemoveChild(childList[i]))
                NGUITools.Destroy(childList[i]);
        }
        Grid.transform.DetachChildren();

        // Rounds up to whole rows of four, so 10 items give 2 plus 1 = 3 clones and 8 items give
        // exactly 2.
        int gridCount = itemList.Count / 4;
        int remain = itemList.Count % 4;
        if (remain > 0)
            gridCount++;

        int itemListCount = itemList.Count;
        int resultCount = 0;
        for (int i = 0; i < gridCount; ++i)
        {
            GameObject clone = Instantiate(OriginalSlot, Vector3.zero, Quaternion.identity);
            NGUITools.SetActive(clone, true);
            BlueprintSlot[] blueSlot = clone.GetComponentsInChildren<BlueprintSlot>();
            for (int j = 0; j < blueSlot.Length; ++j)
            {
                // Once every item is placed, the remaining slots get null, which hides them, so a
                // partial last row shows only its filled cells.
                if (resultCount >= itemListCount)
                {
                    blueSlot[j].SetBlueprint(null, this);
                    continue;
                }
                blueSlot[j].SetBlueprint(itemList[resultCount], this);
                resultCount++;
            }

            Grid.AddChild(clone.transform);
            clone.transform.localScale = Vector3.one;
        }
        // The grid lays out the new rows on request; resetScroll is false when returning from the
        // popup, so the list keeps its scroll position.
        Grid.repositionNow = true;
        if (resetScroll)
            Scroll.ResetPosition();
    }

    public void OnBlueprint(ItemTableClass _item)
    {
        StartCoroutine(ShowBlueprintPopup(_item));
    }

    private IEnumerator ShowBlueprintPopup(ItemTableClass _Item)
    {
        // Shows the loading indicator and polls once per end of frame until the popup UI reports
        // it has loaded, then opens it for the item.
        NetLoading.Inst.StartLoading();

        SceneManager.Inst.CreateUI_AddScene(UITYPE.BLUEPRINT_POPUP);

        while (UIManager.Inst.Loaded(UITYPE.BLUEPRINT_POPUP) == false)
        {
            yield return Yielders.EndOfFrame;
        }
        Blueprint bp = UIManager.Inst.UIObj(UITYPE.BLUEPRINT_POPUP).GetComponent<Blueprint>();
        bp.Open(_Item, false);
        bp.EliminateExitFunction(new EventDelegate(ManagerActive));

        NetLoading.Inst.EndLoadingImmediately(false);
    }

    private void ManagerActive()
    {
        m_openBlueprintPopup = !m_openBlueprintPopup;

        if (m_openBlueprintPopup == true)
        {
            NGUITools.SetActive(this.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(this.gameObject, true);

            // Lists are rebuilt because the popup may have changed the inventory, and the current
            // tab is reloaded without resetting the scroll.
            ReloadBlueprintList();
            switch (m_currentTap)
            {
                case BlueprintTap.NORMAL:
                    LoadBlueprint(m_normalBlueprintList, false);
                    break;
                case BlueprintTap.MAGIC:
                    LoadBlueprint(m_magicBlueprintList, false);
                    break;
                case BlueprintTap.EVENT:
                    LoadBlueprint(m_eventBlueprintList, false);
                    break;
            }
        }
    }
}
