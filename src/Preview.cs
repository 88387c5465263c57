/*
 * Keeps the outfit shown on a preview avatar for the shop and inventory screens and pushes it to a
 * CharInfo model. SetInitInfo builds three per-figure maps: shop looks, inventory looks and
 * inventory slot numbers. m_Now and m_Focusing point at the records being edited, so writes
 * through them change those map entries. Most Equip, Unequip, Default and SetAllEquip paths change
 * m_Now (and, in slot overloads, m_Focusing) and then call UpdateChar, which shows a loading
 * overlay, hands m_Now to the model and starts a coroutine that ends the overlay once loading
 * stops. ChangeFigure swaps records and carries shared accessories across, EventHub events drive
 * gender and mode switches, and quiz tables are loaded from asset bundles as separate scene
 * objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Preview : MonoBehaviour
{
    /// <summary>
    /// Model that every redraw goes to. Its Figure, Set, ride ID and NowLoading pick the overlay
    /// style and drive the wait in Check, and its transform is moved while a quiz table is shown.
    /// </summary>
    private CharInfo m_CharInfo;
    private CharAni m_CharAni;
    /// <summary>
    /// Shop-side look per figure, filled in SetInitInfo for the eight FIGURE values cast from 1 to
    /// 8. A lookup with any other figure throws KeyNotFoundException.
    /// </summary>
    private Dictionary<FIGURE, FigureChar> m_CharDic = new Dictionary<FIGURE, FigureChar>();
    /// <summary>
    /// Inventory-side look per figure, with the same keys as m_CharDic. SetInvenChar may replace an
    /// entry with the caller's own object.
    /// </summary>
    private Dictionary<FIGURE, FigureChar> m_InvenDic = new Dictionary<FIGURE, FigureChar>();
    /// <summary>
    /// Inventory slot numbers per figure, with the same keys. The slot overloads of Equip, Unequip
    /// and UnWear keep it paired with m_InvenDic.
    /// </summary>
    private Dictionary<FIGURE, FigureChar_Slot> m_SlotDic = new Dictionary<FIGURE, FigureChar_Slot>();
    /// <summary>
    /// The look being previewed. In most paths it is the same object as an entry of m_CharDic or
    /// m_InvenDic, so a write through m_Now also changes that stored entry. The instance created
    /// here is replaced in SetInitInfo during Awake.
    /// </summary>
    private FigureChar m_Now = new FigureChar();
    /// <summary>
    /// Slot numbers paired with m_Now. The slot overloads of IsUsed read it, and the slot overloads
    /// of Equip and Unequip write it. It may be an m_SlotDic entry or a separate object, such as
    /// the one from GetUsedItemSlot or the slot passed to SetCordiChar.
    /// </summary>
    private FigureChar_Slot m_Focusing = new FigureChar_Slot();

    /// <summary>
    /// Figure last shown for each gender, so OnChangeGender can return to it when the gender toggle
    /// flips back.
    /// </summary>
    private FIGURE m_MaleFigure;
    private FIGURE m_FemaleFigure;

    /// <summary>
    /// Figures that InvenChar and OnShopButton show when switching between inventory and shop.
    /// </summary>
    private FIGURE m_InvenFigure;
    private FIGURE m_ShopFigure;

    private ShopCamera m_ShopCamera;
    private ShopSceneCtrl m_ShopCtrl;

    /// <summary>
    /// Found on first use in OnShopButton and kept afterwards.
    /// </summary>
    private ShopUI m_ShopUI;

    /// <summary>
    /// Derived only from m_Now's figure: F1 to F4 count as female, and every other value, COMMON
    /// included, counts as male.
    /// </summary>
    public GENDER Gender
    {
        get
        {
            if (m_Now.m_Figure == FIGURE.F1 || m_Now.m_Figure == FIGURE.F2 || m_Now.m_Figure == FIGURE.F3 || m_Now.m_Figure == FIGURE.F4)
            {
                return GENDER.FEMALE;
            }
            else
            {
                return GENDER.MALE;
            }
        }
    }

    public FIGURE Figure
    {
        get { return m_Now.m_Figure; }
    }

    private void Awake()
    {
        // The preview sits on the shop's character; another (the character window's) may be in the scene too.
        m_CharInfo = GetComponent<CharInfo>();
        if (m_CharInfo == null)
            m_CharInfo = Object.FindObjectOfType<CharInfo>();
        // The animator, camera and scene controller are the first instances found. Shop,
        // ResetCamera, ChangeFigure and IsInven use them directly, so they must exist in the
        // scene.
        m_CharAni = Object.FindObjectOfType<CharAni>();
        m_ShopCamera = Object.FindObjectOfType<ShopCamera>();
        m_ShopCtrl = FindObjectOfType<ShopSceneCtrl>();

        // Unity calls Awake before OnEnable on the same object, so every per-figure record exists
        // before any event handler can fire. ItemManager and PlayerInfo must already hold their
        // data at this point.
        SetInitInfo();
    }

    private void OnDestroy()
    {
        // The quiz table instance and its bundles are held only by this component, so they are
        // released here.
        DestroyQuizTable();

        // Coroutines stop when the object goes away, so a pending Check would never end the
        // overlay. Ending it here keeps the overlay from staying up.
        CharacterWindowLoading.Inst.EndLoadingImmediately();
    }

    private void OnEnable()
    {
        // Each handler added here is removed in OnDisable with the same delegate, so disabling and
        // re-enabling leaves exactly one subscription each.
        EventHub.Inst.OnChangeGenderButton += OnChangeGender;
        EventHub.Inst.OnPreviewInvenChar += InvenChar;
        EventHub.Inst.OnPreviewDefult += Default;
        EventHub.Inst.OnShopButton += OnShopButton;
        EventHub.Inst.OnInvenButton += ResetCamera;
        EventHub.Inst.OnMagicClosetButton += MagicClosetButton;
    }

    private void OnDisable()
    {
        EventHub.Inst.OnChangeGenderButton -= OnChangeGender;
        EventHub.Inst.OnPreviewInvenChar -= InvenChar;
        EventHub.Inst.OnPreviewDefult -= Default;
        EventHub.Inst.OnShopButton -= OnShopButton;
        EventHub.Inst.OnInvenButton -= ResetCamera;
        EventHub.Inst.OnMagicClosetButton -= MagicClosetButton;
    }

    /// <summary>
    /// Switching to the shop. When no CoordinateObject is in the scene, the shop record of
    /// m_ShopFigure becomes m_Now and the shop list reloads. The camera is reset in every case.
    /// </summary>
    private void OnShopButton()
    {
        CoordinateObject go = FindObjectOfType<CoordinateObject>();
        if (go == null)
        {
            m_Now = m_CharDic[m_ShopFigure];

            if (m_ShopUI == null)
            {
                m_ShopUI = FindObjectOfType<ShopUI>();
            }
            if (m_ShopUI != null)
            {
                m_ShopUI.ReloadItem();
            }
            // The "IsInven" key works as a one-shot flag. When present it is deleted and the
            // redraw is skipped; when absent, UpdateChar draws the shop look.
            if (PlayerPrefs.HasKey("IsInven"))
            {
                PlayerPrefs.DeleteKey("IsInven");
            }
            else
            {
                UpdateChar();
            }
        }        
        ResetCamera();
    }

    /// <summary>
    /// Points both m_Now and m_Focusing at the stored inventory records of m_InvenFigure and
    /// redraws, so edits made in the shop stay in m_CharDic.
    /// </summary>
    private void InvenChar()
    {
        m_Now = m_InvenDic[m_InvenFigure];
        m_Focusing = m_SlotDic[m_InvenFigure];

        UpdateChar();
    }

    /// <summary>
    /// Commits m_Now as the shop look of its figure and remembers that figure. The slot is chosen
    /// by the player's gender, not the previewed Gender: a male player previewing F2 stores F2 in
    /// m_MaleFigure.
    /// </summary>
    public void UpdateWear()
    {
        if (PlayerInfo.Inst.Gender == GENDER.MALE)
        {
            m_MaleFigure = m_Now.m_Figure;
        }
        else
        {
            m_FemaleFigure = m_Now.m_Figure;
        }

        m_ShopFigure = m_Now.m_Figure;

        // m_Figure and m_AccList are not copied. When m_Now already is this entry, the part writes
        // assign values to themselves and only m_Acc gets a fresh map.
        m_CharDic[m_Now.m_Figure].m_Hair = m_Now.m_Hair;
        m_CharDic[m_Now.m_Figure].m_Face = m_Now.m_Face;
        m_CharDic[m_Now.m_Figure].m_Tunic = m_Now.m_Tunic;
        m_CharDic[m_Now.m_Figure].m_Pants = m_Now.m_Pants;
        m_CharDic[m_Now.m_Figure].m_Shoes = m_Now.m_Shoes;
        m_CharDic[m_Now.m_Figure].m_Set = m_Now.m_Set;
        m_CharDic[m_Now.m_Figure].m_SetType = m_Now.m_SetType;

        m_CharDic[m_Now.m_Figure].m_Acc = CopyAcc(m_Now.m_Acc);
    }

    /// <summary>
    /// Copies a slot record field by field into the stored entry for its figure, so later changes
    /// to _slot do not reach m_SlotDic. _slot.m_Figure must be one of the keys built in
    /// SetInitInfo.
    /// </summary>
    public void SetInvenSlot(FigureChar_Slot _slot)
    {
        m_SlotDic[_slot.m_Figure].m_Figure = _slot.m_Figure;
        m_SlotDic[_slot.m_Figure].m_HairSlot = _slot.m_HairSlot;
        m_SlotDic[_slot.m_Figure].m_FaceSlot = _slot.m_FaceSlot;
        m_SlotDic[_slot.m_Figure].m_TunicSlot = _slot.m_TunicSlot;
        m_SlotDic[_slot.m_Figure].m_PantsSlot = _slot.m_PantsSlot;
        m_SlotDic[_slot.m_Figure].m_ShoesSlot = _slot.m_ShoesSlot;
        m_SlotDic[_slot.m_Figure].m_SetSlot = _slot.m_SetSlot;
        m_SlotDic[_slot.m_Figure].m_SetType = _slot.m_SetType;

        // CopyAcc gives the stored entry its own accessory-slot map instead of sharing _slot's.
        m_SlotDic[_slot.m_Figure].m_Acc = CopyAcc(_slot.m_Acc);
    }

    /// <summary>
    /// Loads a saved outfit: switches to its figure, stores it as the inventory look, copies its
    /// slots, redraws and commits it as the shop look through UpdateWear. ChangeFigure must run
    /// before the copies, because it points m_Now (and, in the inventory state, m_Focusing) at the
    /// records of the target figure that the copies then fill.
    /// </summary>
    public void SetCordiChar(FigureChar _char, FigureChar_Slot _slot)
    {
        m_Focusing = _slot;

        // Detached while the gender button is set to the player's gender, so this component's own
        // OnChangeGender does not pick a remembered figure and redraw in response. It is attached
        // again once the figure is chosen.
        EventHub.Inst.OnChangeGenderButton -= OnChangeGender;
        EventHub.ChangeGenderButton(PlayerInfo.Inst.Gender);
        // Both branches save the current figure for the gender being left before switching. For
        // example, a male player previewing F1 stores F1 in m_FemaleFigure, then moves to _char's
        // figure.
        if (PlayerInfo.Inst.Gender == GENDER.MALE)
        {
            if (Gender == GENDER.FEMALE)
            {
                m_FemaleFigure = m_Now.m_Figure;
            }

            ChangeFigure(_char.m_Figure);
        }
        else
        {
            if (Gender == GENDER.MALE)
            {
                m_MaleFigure = m_Now.m_Figure;
            }

            ChangeFigure(_char.m_Figure);
        }
        EventHub.Inst.OnChangeGenderButton += OnChangeGender;

        m_InvenFigure = _char.m_Figure;

        m_InvenDic[m_InvenFigure].m_Figure = _char.m_Figure;
        m_InvenDic[m_InvenFigure].m_Hair = _char.m_Hair;
        m_InvenDic[m_InvenFigure].m_Face = _char.m_Face;
        m_InvenDic[m_InvenFigure].m_Tunic = _char.m_Tunic;
        m_InvenDic[m_InvenFigure].m_Pants = _char.m_Pants;
        m_InvenDic[m_InvenFigure].m_Shoes = _char.m_Shoes;
        m_InvenDic[m_InvenFigure].m_Set = _char.m_Set;
        m_InvenDic[m_InvenFigure].m_SetType = _char.m_SetType;

        m_InvenDic[m_InvenFigure].m_Acc = CopyAcc(_char.m_Acc);

        // m_Now is now a stored record, so these writes land in m_InvenDic (inventory state) or
        // m_CharDic (other states) for _char's figure.
        m_Now.m_Figure = _char.m_Figure;
        m_Now.m_Hair = _char.m_Hair;
        m_Now.m_Face = _char.m_Face;
        m_Now.m_Tunic = _char.m_Tunic;
        m_Now.m_Pants = _char.m_Pants;
        m_Now.m_Shoes = _char.m_Shoes;
        m_Now.m_Set = _char.m_Set;
        m_Now.m_SetType = _char.m_SetType;
        m_Now.m_Acc = CopyAcc(_char.m_Acc);

        // Slots are copied after the look, so m_SlotDic matches the outfit before the redraw and
        // before UpdateWear commits it.
        SetInvenSlot(_slot);

        UpdateChar();
        UpdateWear();
    }

    /// <summary>
    /// Stores the caller's object itself, not a copy. Later changes to _char show up in m_InvenDic,
    /// and in m_Now once InvenChar selects it.
    /// </summary>
    public void SetInvenChar(FigureChar _char)
    {
        m_InvenDic[_char.m_Figure] = _char;
        m_InvenFigure = _char.m_Figure;
    }

    /// <summary>
    /// Draws _char on the model without touching m_Now or any stored record, with rare and third
    /// flags of its own. The next UpdateChar draws m_Now over it.
    /// </summary>
    public void SetTempChar(FigureChar _char, bool _isRare)
    {
        CharacterWindowLoading.Inst.StartLoading_NoImage();
        
        m_CharInfo.SetEquip(_char, _isRare, true);

        StartCoroutine(Check());
    }

    /// <summary>
    /// Example: previewing F2 and asked for MALE, F2 is saved as m_FemaleFigure and m_MaleFigure is
    /// shown. When the requested gender equals the current one, nothing is saved and that gender's
    /// remembered figure is shown.
    /// </summary>
    public void OnChangeGender(GENDER _gender)
    {
        if (_gender == GENDER.MALE)
        {
            if (Gender == GENDER.FEMALE)
            {
                m_FemaleFigure = m_Now.m_Figure;
            }

            ChangeFigure(m_MaleFigure);
        }
        else
        {
            if (Gender == GENDER.MALE)
            {
                m_MaleFigure = m_Now.m_Figure;
            }

            ChangeFigure(m_FemaleFigure);
        }

        UpdateChar();
    }

    private void ResetCamera()
    {
        m_ShopCamera.ResetCamera();
    }

    /// <summary>
    /// Creates separate FigureChar and FigureChar_Slot objects for each figure, so the three maps
    /// never share records even though they start from the same defaults.
    /// </summary>
    private void SetInitInfo()
    {
        Dictionary<FIGURE, FigureChar_Slot> defaultSlotDic = ItemManager.Inventory.GetDefaultParts();
        // The casts cover FIGURE values 1 through 8. Add throws on a repeated key, so this runs
        // once per component.
        for (int i = 1; i < 9; i++)
        {
            FigureChar defaultChar = ItemManager.Item.GetDefaultFigureInfo((FIGURE)i);
            FigureChar charInfo = new FigureChar();

            m_CharDic.Add((FIGURE)i, charInfo);
            m_CharDic[(FIGURE)i].m_Figure = defaultChar.m_Figure;
            m_CharDic[(FIGURE)i].m_Hair = defaultChar.m_Hair;
            m_CharDic[(FIGURE)i].m_Face = defaultChar.m_Face;
            m_CharDic[(FIGURE)i].m_Tunic = defaultChar.m_Tunic;
            m_CharDic[(FIGURE)i].m_Pants = defaultChar.m_Pants;
            m_CharDic[(FIGURE)i].m_Shoes = defaultChar.m_Shoes;
            // Set ID and set type are not taken from the defaults. They keep whatever a new
            // FigureChar holds until DefaultInfo or an equip writes them.
            m_CharDic[(FIGURE)i].m_Acc = CopyAcc(defaultChar.m_Acc);

            FigureChar invenCharInfo = new FigureChar();

            m_InvenDic.Add((FIGURE)i, invenCharInfo);
            m_InvenDic[(FIGURE)i].m_Figure = defaultChar.m_Figure;
            m_InvenDic[(FIGURE)i].m_Hair = defaultChar.m_Hair;
            m_InvenDic[(FIGURE)i].m_Face = defaultChar.m_Face;
            m_InvenDic[(FIGURE)i].m_Tunic = defaultChar.m_Tunic;
            m_InvenDic[(FIGURE)i].m_Pants = defaultChar.m_Pants;
            m_InvenDic[(FIGURE)i].m_Shoes = defaultChar.m_Shoes;
            m_InvenDic[(FIGURE)i].m_Acc = CopyAcc(defaultChar.m_Acc);

            FigureChar_Slot defaultSlot = defaultSlotDic[(FIGURE)i];
            FigureChar_Slot charSlot = new FigureChar_Slot();

            m_SlotDic.Add((FIGURE)i, charSlot);
            m_SlotDic[(FIGURE)i].m_Figure = defaultSlot.m_Figure;
            m_SlotDic[(FIGURE)i].m_HairSlot = defaultSlot.m_HairSlot;
            m_SlotDic[(FIGURE)i].m_FaceSlot = defaultSlot.m_FaceSlot;
            m_SlotDic[(FIGURE)i].m_TunicSlot = defaultSlot.m_TunicSlot;
            m_SlotDic[(FIGURE)i].m_PantsSlot = defaultSlot.m_PantsSlot;
            m_SlotDic[(FIGURE)i].m_ShoesSlot = defaultSlot.m_ShoesSlot;
            m_SlotDic[(FIGURE)i].m_Acc = CopyAcc(defaultSlot.m_Acc);
        }

        // The gender the player is not starts at a fixed figure (F2 for female, M1 for male) until
        // another figure of that gender is previewed.
        if (PlayerInfo.Inst.Gender == GENDER.MALE)
        {
            m_FemaleFigure = FIGURE.F2;
            m_MaleFigure = PlayerInfo.Inst.Figure;
        }
        else
        {
            m_FemaleFigure = PlayerInfo.Inst.Figure;
            m_MaleFigure = FIGURE.M1;
        }

        m_ShopFigure = PlayerInfo.Inst.Figure;
        m_InvenFigure = PlayerInfo.Inst.Figure;

        // GetInt returns 0 for a missing key, so only a stored 1 starts on the inventory record;
        // any other value starts on the shop record. Both are the player's own figure.
        if (PlayerPrefs.GetInt("ShopState") != 1)
        {
            m_Now = m_CharDic[m_ShopFigure];
        }
        else
        {
            m_Now = m_InvenDic[m_InvenFigure];
        }

        // m_Focusing is the object returned by GetUsedItemSlot, not an m_SlotDic entry. A figure
        // value of 0 means it carries no figure, so m_Now's figure is filled in.
        m_Focusing = ItemManager.Inventory.GetUsedItemSlot();

        if ((int)m_Focusing.m_Figure == 0)
        {
            m_Focusing.m_Figure = m_Now.m_Figure;
        }

        PlayerInfo.Inst.SetFigureCharSlot(ItemManager.Inventory.GetUsedItemSlot());

        FIGURE figure = m_Focusing.m_Figure;

        // Copies the slots in use into the stored slot record of that figure, so the inventory
        // slots match what the player wears.
        m_SlotDic[m_Focusing.m_Figure].m_Figure = figure;
        m_SlotDic[figure].m_HairSlot = m_Focusing.m_HairSlot;
        m_SlotDic[figure].m_FaceSlot = m_Focusing.m_FaceSlot;
        m_SlotDic[figure].m_TunicSlot = m_Focusing.m_TunicSlot;
        m_SlotDic[figure].m_PantsSlot = m_Focusing.m_PantsSlot;
        m_SlotDic[figure].m_ShoesSlot = m_Focusing.m_ShoesSlot;
        m_SlotDic[figure].m_SetSlot = m_Focusing.m_SetSlot;
        m_SlotDic[figure].m_SetType = m_Focusing.m_SetType;
        m_SlotDic[figure].m_Acc = CopyAcc(m_Focusing.m_Acc);

        // Runs last so the player's own outfit overwrites the defaults written above. Because
        // m_Now is that figure's record, m_Now shows the outfit too.
        DefaultInfo();
    }

    /// <summary>
    /// Writes the player's worn figure, parts, set and accessories into both the shop and inventory
    /// records of the player's figure.
    /// </summary>
    private void DefaultInfo()
    {
        m_CharDic[PlayerInfo.Inst.Figure].m_Figure = PlayerInfo.Inst.Figure;
        m_CharDic[PlayerInfo.Inst.Figure].m_Hair = PlayerInfo.Inst.ID_Hair;
        m_CharDic[PlayerInfo.Inst.Figure].m_Face = PlayerInfo.Inst.ID_Face;
        m_CharDic[PlayerInfo.Inst.Figure].m_Tunic = PlayerInfo.Inst.ID_Tunic;
        m_CharDic[PlayerInfo.Inst.Figure].m_Pants = PlayerInfo.Inst.ID_Pants;
        m_CharDic[PlayerInfo.Inst.Figure].m_Shoes = PlayerInfo.Inst.ID_Shoes;
        m_CharDic[PlayerInfo.Inst.Figure].m_Set = PlayerInfo.Inst.ID_Set;
        m_CharDic[PlayerInfo.Inst.Figure].m_SetType = PlayerInfo.Inst.GetSetType;
        m_CharDic[PlayerInfo.Inst.Figure].m_Acc = CopyAcc(PlayerInfo.Inst.Info_Accesory);

        m_InvenDic[PlayerInfo.Inst.Figure].m_Figure = PlayerInfo.Inst.Figure;
        m_InvenDic[PlayerInfo.Inst.Figure].m_Hair = PlayerInfo.Inst.ID_Hair;
        m_InvenDic[PlayerInfo.Inst.Figure].m_Face = PlayerInfo.Inst.ID_Face;
        m_InvenDic[PlayerInfo.Inst.Figure].m_Tunic = PlayerInfo.Inst.ID_Tunic;
        m_InvenDic[PlayerInfo.Inst.Figure].m_Pants = PlayerInfo.Inst.ID_Pants;
        m_InvenDic[PlayerInfo.Inst.Figure].m_Shoes = PlayerInfo.Inst.ID_Shoes;
        m_InvenDic[PlayerInfo.Inst.Figure].m_Set = PlayerInfo.Inst.ID_Set;
        m_InvenDic[PlayerInfo.Inst.Figure].m_SetType = PlayerInfo.Inst.GetSetType;
        m_InvenDic[PlayerInfo.Inst.Figure].m_Acc = CopyAcc(PlayerInfo.Inst.Info_Accesory);

        // m_AccList is not cleared here, so each worn accessory ID is appended only when missing,
        // keeping one copy per ID in both lists.
        foreach (var acc in m_CharDic[PlayerInfo.Inst.Figure].m_Acc.Values)
        {
            if (!m_CharDic[PlayerInfo.Inst.Figure].m_AccList.Contains(acc.ID))
            {
                m_CharDic[PlayerInfo.Inst.Figure].m_AccList.Add(acc.ID);
            }

            if (!m_InvenDic[PlayerInfo.Inst.Figure].m_AccList.Contains(acc.ID))
            {
                m_InvenDic[PlayerInfo.Inst.Figure].m_AccList.Add(acc.ID);
            }
        }
    }

    /// <summary>
    /// Sets one part's slot number in the figure's stored slot record. Any PARTS_TYPE outside the
    /// five listed is ignored.
    /// </summary>
    public void SetDefaultPartsSlot(FIGURE _figure, PARTS_TYPE _type, int _slotNumber)
    {
        FigureChar_Slot slot = m_SlotDic[_figure];

        switch (_type)
        {
            case PARTS_TYPE.PART_HAIR:
                {
                    slot.m_HairSlot = _slotNumber;
                    break;
                }
            case PARTS_TYPE.PART_FACE:
                {
                    slot.m_FaceSlot = _slotNumber;
                    break;
                }
            case PARTS_TYPE.PART_TUNIC:
                {
                    slot.m_TunicSlot = _slotNumber;
                    break;
                }
            case PARTS_TYPE.PART_PANTS:
                {
                    slot.m_PantsSlot = _slotNumber;
                    break;
                }
            case PARTS_TYPE.PART_SHOES:
                {
                    slot.m_ShoesSlot = _slotNumber;
                    break;
                }
        }
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if the figure already has a slot for this accessory
    /// type, so this only fills empty types.
    /// </summary>
    public void SetDefaultAccSlot(FIGURE _figure, ACCESSORY_TYPE _type, int _slotNumber)
    {
        FigureChar_Slot slot = m_SlotDic[_figure];
        slot.m_Acc.Add(_type, _slotNumber);
    }

    /// <summary>
    /// Redraw entry point for nearly every change. It closes the balloon and brooch previews, shows
    /// an overlay, hands m_Now to the model, moves the camera and starts Check to drop the overlay.
    /// </summary>
    private void UpdateChar()
    {
        EventHub.Balloon_ShopClose();
        EventHub.Brooch_ShopClose();
        // A change of figure, set or ride counts as a full reload and shows the overlay with its
        // image, unless the coordination UI is loaded. Any other change shows the overlay without
        // an image.
        if (m_CharInfo.Figure != m_Now.m_Figure ||
            m_CharInfo.Set != m_Now.m_Set ||
            m_CharInfo.GetCurrentRideID() != m_Now.GetRideID())
        {
            if (UIManager.Inst.Loaded(UITYPE.COORDINATION) == false)
            {
                CharacterWindowLoading.Inst.StartLoading(CharacterWindowLoading.ShowPoint.Default);
            }
            else
            {
                CharacterWindowLoading.Inst.StartLoading_NoImage();
            }
        }
        else
        {
            CharacterWindowLoading.Inst.StartLoading_NoImage();
        }

        // Rare and the last flag are false here. SetTempChar is the other SetEquip call in this
        // class and passes its own values.
        m_CharInfo.SetEquip(m_Now, false, false);

        // The camera is repositioned right after the equip call, while the model may still be
        // loading.
        m_ShopCamera.Reposition();
        StartCoroutine(Check());
    }

    /// <summary>
    /// Checks at each frame end until the model stops loading, then drops the overlay. UpdateChar
    /// and SetTempChar each start one of these.
    /// </summary>
    private IEnumerator Check()
    {
        while (m_CharInfo.NowLoading)
        {
            yield return Yielders.EndOfFrame;
        }

        CharacterWindowLoading.Inst.EndLoadingImmediately();
    }

    public bool IsInven()
    {
        return m_ShopCtrl.State == NOWSHOPSTATE.INVEN;
    }

    /// <summary>
    /// Unlike UpdateWear, this keys on the previewed Gender, so the figure is stored under its own
    /// gender.
    /// </summary>
    public void SaveFigure()
    {
        if (Gender == GENDER.MALE)
        {
            m_MaleFigure = m_Now.m_Figure;
        }
        else
        {
            m_FemaleFigure = m_Now.m_Figure;
        }
    }

    /// <summary>
    /// Preview of a clicked item. A figure-bound item first moves the preview to its figure, so it
    /// is drawn on a body that can wear it. COMMON items stay on the current figure.
    /// </summary>
    public void Equip(EquipInfo _info)
    {
        EventHub.Balloon_ShopClose();
        EventHub.Brooch_ShopClose();
        if (_info.Figure != FIGURE.COMMON && _info.Figure != m_Now.m_Figure)
        {
            ChangeFigure(_info.Figure);
        }

        // Any shown quiz table is removed without a redraw. Each branch below redraws on its own,
        // except balloon and brooch accessories, which fire preview events instead.
        DestroyQuizTable(false);

        // The casts rely on TableType matching the object's real type; a mismatch throws
        // InvalidCastException.
        switch (_info.TableType)
        {
            case TABLE_TYPE.PARTS:
                Equip((PartsInfo)_info);
                break;
            case TABLE_TYPE.ACCESSORY:
                Equip((AccessoryInfo)_info);
                break;
            case TABLE_TYPE.GENERAL:
                Equip((GeneralInfo)_info);
                break;
            case TABLE_TYPE.SET:
                Equip((SetInfo)_info);
                break;
        }
    }

    /// <summary>
    /// Slot-aware twin of Equip(EquipInfo) that also records the inventory slot. It does not close
    /// the balloon and brooch previews itself, but UpdateChar closes them on redraw.
    /// </summary>
    public void Equip(EquipInfo _info, int _slotNumber)
    {
        if (_info.Figure != FIGURE.COMMON && _info.Figure != m_Now.m_Figure)
        {
            ChangeFigure(_info.Figure);
        }

        DestroyQuizTable(false);

        switch (_info.TableType)
        {
            case TABLE_TYPE.PARTS:
                Equip((PartsInfo)_info, _slotNumber);
                break;
            case TABLE_TYPE.ACCESSORY:
                Equip((AccessoryInfo)_info, _slotNumber);
                break;
            // General items carry no slot. The figure switch above is their whole effect apart
            // from the redraw.
            case TABLE_TYPE.GENERAL:
                Equip((GeneralInfo)_info);
                break;
            case TABLE_TYPE.SET:
                Equip((SetInfo)_info, _slotNumber);
                break;
        }
    }

    /// <summary>
    /// Shop preview of a part, tracked by item ID only.
    /// </summary>
    private void Equip(PartsInfo _item)
    {
        switch (_item.Type)
        {
            case PARTS_TYPE.PART_HAIR:
                {
                    m_Now.m_Hair = _item.ID;
                    break;
                }
            case PARTS_TYPE.PART_FACE:
                {
                    m_Now.m_Face = _item.ID;
                    break;
                }
            case PARTS_TYPE.PART_TUNIC:
                {
                    m_Now.m_Tunic = _item.ID;
                    break;
                }
            case PARTS_TYPE.PART_PANTS:
                {
                    m_Now.m_Pants = _item.ID;
                    break;
                }
            case PARTS_TYPE.PART_SHOES:
                {
                    m_Now.m_Shoes = _item.ID;
                    break;
                }
        }

        // Wearing a part that the current set covers breaks the set, and any part still at -1 gets
        // the figure default. Example: with a set covering tunic and pants and m_Pants at -1,
        // equipping a tunic sets it, clears the set and fills pants from the defaults.
        if (Helper.IsContainSetParts(_item.Type, m_Now.m_SetType))
        {
            m_Now.m_Set = -1;
            m_Now.m_SetType = SET_TYPE.NONE;

            FigureChar defaultParts = ItemManager.Item.GetDefaultFigureInfo(m_Now.m_Figure);
            if (m_Now.m_Hair == -1)
            {
                m_Now.m_Hair = defaultParts.m_Hair;
            }
            if (m_Now.m_Face == -1)
            {
                m_Now.m_Face = defaultParts.m_Face;
            }
            if (m_Now.m_Tunic == -1)
            {
                m_Now.m_Tunic = defaultParts.m_Tunic;
            }
            if (m_Now.m_Pants == -1)
            {
                m_Now.m_Pants = defaultParts.m_Pants;
            }
            if (m_Now.m_Shoes == -1)
            {
                m_Now.m_Shoes = defaultParts.m_Shoes;
            }
        }

        UpdateChar();
    }

    /// <summary>
    /// Same as Equip(PartsInfo), but also records _slotNumber in m_Focusing and in the slot record
    /// keyed by _item.Figure.
    /// </summary>
    private void Equip(PartsInfo _item, int _slotNumber)
    {
        switch (_item.Type)
        {
            case PARTS_TYPE.PART_HAIR:
                {
                    m_Now.m_Hair = _item.ID;
                    m_Focusing.m_HairSlot = _slotNumber;
                    m_SlotDic[_item.Figure].m_HairSlot = _slotNumber;
                    break;
                }
            case PARTS_TYPE.PART_FACE:
                {
                    m_Now.m_Face = _item.ID;
                    m_Focusing.m_FaceSlot = _slotNumber;
                    m_SlotDic[_item.Figure].m_FaceSlot = _slotNumber;
                    break;
                }
            case PARTS_TYPE.PART_TUNIC:
                {
                    m_Now.m_Tunic = _item.ID;
                    m_Focusing.m_TunicSlot = _slotNumber;
                    m_SlotDic[_item.Figure].m_TunicSlot = _slotNumber;
                    break;
                }
            case PARTS_TYPE.PART_PANTS:
                {
                    m_Now.m_Pants = _item.ID;
                    m_Focusing.m_PantsSlot = _slotNumber;
                    m_SlotDic[_item.Figure].m_PantsSlot = _slotNumber;
                    break;
                }
            case PARTS_TYPE.PART_SHOES:
                {
                    m_Now.m_Shoes = _item.ID;
                    m_Focusing.m_ShoesSlot = _slotNumber;
                    m_SlotDic[_item.Figure].m_ShoesSlot = _slotNumber;
                    break;
                }
        }

        // Breaking the set also clears its slot (-1, NONE). Each part refilled from defaults takes
        // the default slot number too, so slot and ID stay paired.
        if (Helper.IsContainSetParts(_item.Type, m_Now.m_SetType))
        {
            m_Now.m_Set = -1;
            m_Now.m_SetType = SET_TYPE.NONE;
            m_Focusing.m_SetSlot = -1;
            m_Focusing.m_SetType = SET_TYPE.NONE;

            m_SlotDic[_item.Figure].m_SetSlot = -1;
            m_SlotDic[_item.Figure].m_SetType = SET_TYPE.NONE;

            FigureChar    defaultParts = ItemManager.Item.GetDefaultFigureInfo(m_Now.m_Figure);
            FigureChar_Slot defaultPartsSlot = ItemManager.Item.GetDefaultFigureInfoSlot(m_Now.m_Figure);

            if (m_Now.m_Hair == -1)
            {
                m_Now.m_Hair = defaultParts.m_Hair;
                m_Focusing.m_HairSlot = defaultPartsSlot.m_HairSlot;
                m_SlotDic[_item.Figure].m_HairSlot = defaultPartsSlot.m_HairSlot;
            }
            if (m_Now.m_Face == -1)
            {
                m_Now.m_Face = defaultParts.m_Face;
                m_Focusing.m_FaceSlot = defaultPartsSlot.m_FaceSlot;
                m_SlotDic[_item.Figure].m_FaceSlot = defaultPartsSlot.m_FaceSlot;
            }
            if (m_Now.m_Tunic == -1)
            {
                m_Now.m_Tunic = defaultParts.m_Tunic;
                m_Focusing.m_TunicSlot = defaultPartsSlot.m_TunicSlot;
                m_SlotDic[_item.Figure].m_TunicSlot = defaultPartsSlot.m_TunicSlot;
            }
            if (m_Now.m_Pants == -1)
            {
                m_Now.m_Pants = defaultParts.m_Pants;
                m_Focusing.m_PantsSlot = defaultPartsSlot.m_PantsSlot;
                m_SlotDic[_item.Figure].m_PantsSlot = defaultPartsSlot.m_PantsSlot;
            }
            if (m_Now.m_Shoes == -1)
            {
                m_Now.m_Shoes = defaultParts.m_Shoes;
                m_Focusing.m_ShoesSlot = defaultPartsSlot.m_ShoesSlot;
                m_SlotDic[_item.Figure].m_ShoesSlot = defaultPartsSlot.m_ShoesSlot;
            }
        }

        UpdateChar();
    }

    private void Equip(AccessoryInfo _item)
    {
        // Table and TeamTable accessories are separate scene objects, so they take the quiz-table
        // path and skip the handling below.
        if (_item.Type == ACCESSORY_TYPE.Table || _item.Type == ACCESSORY_TYPE.TeamTable)
        { // 테이블 분기!
            EquipQuizTable(_item);
            return;
        }
        // RIDING and DUALRIDING exclude each other. The other one is unequipped without a redraw
        // and its key is removed, so the single redraw at the end covers both changes.
        if (_item.Type == ACCESSORY_TYPE.RIDING && m_Now.m_Acc.ContainsKey(ACCESSORY_TYPE.DUALRIDING))
        {
            Unequip(m_Now.m_Acc[ACCESSORY_TYPE.DUALRIDING], false);
            m_Now.m_Acc.Remove(ACCESSORY_TYPE.DUALRIDING);
        }
        else if (_item.Type == ACCESSORY_TYPE.DUALRIDING && m_Now.m_Acc.ContainsKey(ACCESSORY_TYPE.RIDING))
        {
            Unequip(m_Now.m_Acc[ACCESSORY_TYPE.RIDING], false);
            m_Now.m_Acc.Remove(ACCESSORY_TYPE.RIDING);
        }

        // m_AccList mirrors the IDs in m_Acc. On replacement the old ID is removed before the new
        // one is added; on a new type the ID is added only if missing.
        if (m_Now.m_Acc.ContainsKey(_item.Type))
        {
            if (m_Now.m_AccList.Contains(m_Now.m_Acc[_item.Type].ID))
            {
                m_Now.m_AccList.Remove(m_Now.m_Acc[_item.Type].ID);
            }
            m_Now.m_AccList.Add(_item.ID);
            m_Now.m_Acc[_item.Type] = _item;            
        }
        else
        {
            if (!m_Now.m_AccList.Contains(_item.ID))
            {
                m_Now.m_AccList.Add(_item.ID);
            }      
            m_Now.m_Acc.Add(_item.Type, _item);
        }

        // Balloons and brooches are shown through EventHub previews instead of a model redraw. The
        // balloon event takes the balloon table ID looked up from the accessory ID; the brooch
        // event takes the accessory ID itself.
        if (_item.Type == ACCESSORY_TYPE.BALLOON)
        {
            BalloonInfo balloon = TableManager.Inst.GetBalloonInfo_AccID(_item.ID);

            EventHub.Balloon_Shop(balloon.ID);
        }
        else if(_item.Type == ACCESSORY_TYPE.BROOCH)
        {
            EventHub.Brooch_Shop(_item.ID);
        }
        else
        {
            UpdateChar();      
        }
    }

    /// <summary>
    /// Slot-aware twin. m_Focusing.m_Acc must hold a slot for the riding type being removed,
    /// because its indexer throws KeyNotFoundException otherwise.
    /// </summary>
    private void Equip(AccessoryInfo _item, int _slotNumber)
    {
        if (_item.Type == ACCESSORY_TYPE.Table || _item.Type == ACCESSORY_TYPE.TeamTable)
        { // 테이블 분기!
            EquipQuizTable(_item, _slotNumber);
            return;
        }
        if (_item.Type == ACCESSORY_TYPE.RIDING && m_Now.m_Acc.ContainsKey(ACCESSORY_TYPE.DUALRIDING))
        {
            Unequip(m_Now.m_Acc[ACCESSORY_TYPE.DUALRIDING], m_Focusing.m_Acc[ACCESSORY_TYPE.DUALRIDING], false);
            m_Now.m_Acc.Remove(ACCESSORY_TYPE.DUALRIDING);
            m_Focusing.m_Acc.Remove(ACCESSORY_TYPE.DUALRIDING);
        }
        else if (_item.Type == ACCESSORY_TYPE.DUALRIDING && m_Now.m_Acc.ContainsKey(ACCESSORY_TYPE.RIDING))
        {
            Unequip(m_Now.m_Acc[ACCESSORY_TYPE.RIDING], m_Focusing.m_Acc[ACCESSORY_TYPE.RIDING], false);
            m_Now.m_Acc.Remove(ACCESSORY_TYPE.RIDING);
            m_Focusing.m_Acc.Remove(ACCESSORY_TYPE.RIDING);
        }

        if (m_Now.m_Acc.ContainsKey(_item.Type))
        {
            if (m_Now.m_AccList.Contains(m_Now.m_Acc[_item.Type].ID))
            {
                m_Now.m_AccList.Remove(m_Now.m_Acc[_item.Type].ID);
            }
            // Both the old and the new ID are removed before the add, so re-equipping the same
            // accessory leaves one entry.
            if (m_Now.m_AccList.Contains(_item.ID))
            {
                m_Now.m_AccList.Remove(_item.ID);
            }
            
            m_Now.m_AccList.Add(_item.ID);
            m_Now.m_Acc[_item.Type] = _item;
        }
        else
        {
            if (!m_Now.m_AccList.Contains(_item.ID))
            {
                m_Now.m_AccList.Add(_item.ID);
            }

            m_Now.m_Acc.Add(_item.Type, _item);
        }

        // Records the inventory slot for this type, replacing any earlier one.
        if (m_Focusing.m_Acc.ContainsKey(_item.Type))
        {
            m_Focusing.m_Acc[_item.Type] = _slotNumber;
        }
        else
        {
            m_Focusing.m_Acc.Add(_item.Type, _slotNumber);
        }

        // Same early exits as the non-slot version. The slot is stored before the preview event
        // fires.
        if (_item.Type == ACCESSORY_TYPE.BALLOON)
        {
            BalloonInfo balloon = TableManager.Inst.GetBalloonInfo_AccID(_item.ID);

            EventHub.Balloon_Shop(balloon.ID);
            return;
        }
        if (_item.Type == ACCESSORY_TYPE.BROOCH)
        {
            EventHub.Brooch_Shop(_item.ID);
            return;
        }
        UpdateChar();
    }

    /// <summary>
    /// A set changes only the set ID and type; the part IDs in m_Now keep their values.
    /// </summary>
    private void Equip(SetInfo _item)
    {
        m_Now.m_SetType = _item.Type;
        m_Now.m_Set = _item.ID;

        UpdateChar();
    }

    /// <summary>
    /// Also stores the set slot in m_Focusing and in the slot record of the current figure.
    /// </summary>
    private void Equip(SetInfo _item, int _slotNumber)
    {
        m_Now.m_Set = _item.ID;
        m_Now.m_SetType = _item.Type;
        m_Focusing.m_SetSlot = _slotNumber;
        m_Focusing.m_SetType = (SET_TYPE)_item.Type;
        m_SlotDic[m_Now.m_Figure].m_SetSlot = _slotNumber;
        m_SlotDic[m_Now.m_Figure].m_SetType = (SET_TYPE)_item.Type;

        UpdateChar();
    }

    /// <summary>
    /// The public Equip has already switched the figure, so this only redraws.
    /// </summary>
    private void Equip(GeneralInfo _item)
    {
        UpdateChar();
    }

    /// <summary>
    /// Tears down the shown quiz table, if any. It destroys the instance, unloads the encrypted
    /// bundle and the shared texture bundle, puts the model back at 0.05 up, clears the quiz state,
    /// and redraws only when asked.
    /// </summary>
    public void DestroyQuizTable(bool isUpdateChar = false)
    {
        if (selectQuizTable == null)
            return;

        GameObject.Destroy(selectQuizTable.m_GameObject);
        AssetBundleLoader.Inst.UnloadDecryptedAsset(selectQuizTable.m_Info.ABInfo);

        // The texture key is built the same way as in LoadQuizTable, so the bundle loaded there is
        // the one unloaded here.
        ABInfo sharedTexABInfo = TableManager.Inst.GetSharedTextureABInfo(selectQuizTable.m_Info.AssetName + "_1");

        AssetBundleLoader.Inst.UnloadAsset(sharedTexABInfo);

        // Cleared before the optional redraw, so a second call returns at once.
        selectQuizTable = null;

        m_CharInfo.transform.position = Vector3.up * 0.05f;

        m_CharInfo.isQuizTabeState = false;

        if (isUpdateChar)
        {
            UpdateChar();
        }
    }

    /// <summary>
    /// The shown table's instance and info, or null when none. LoadQuizTable sets it before the
    /// bundle callbacks run, so DestroyQuizTable can find it during loading.
    /// </summary>
    private LoadingAccItem selectQuizTable = null;
    /// <summary>
    /// Handle of the pending LoadQuizTable, so a newer table equip can stop it.
    /// </summary>
    private Coroutine m_QuizTableLoad = null;
    /// <summary>
    /// Removes any table of this type first (with a redraw), marks the model as in quiz-table state
    /// and redraws again. It then records the table in m_Now.m_Acc and, when a slot is given, in
    /// m_Focusing; -1 means no slot. The accessory enters m_Acc after UpdateChar, so that SetEquip
    /// call runs without it.
    /// </summary>
    private void EquipQuizTable(AccessoryInfo info, int _slotNumber = -1)
    {
        UnEquipQuizTable(info);

        m_CharInfo.isQuizTabeState = true;
        UpdateChar();

        if (!m_Now.m_Acc.ContainsKey(info.Type))
        {
            m_Now.m_Acc.Add(info.Type, info);
        }
        else
        {
            m_Now.m_Acc[info.Type] = info;
        }

        if (_slotNumber != -1)
        {
            if (m_Focusing.m_Acc.ContainsKey(info.Type))
            {
                m_Focusing.m_Acc[info.Type] = _slotNumber;
            }
            else
            {
                m_Focusing.m_Acc.Add(info.Type, _slotNumber);
            }
        }

        // The table loads asynchronously once the character has finished loading. A load still
        // waiting from an earlier equip is stopped first.
        if (m_QuizTableLoad != null)
        {
            StopCoroutine(m_QuizTableLoad);
        }
        // Stopping only matters while the coroutine still waits for the model. Once it calls
        // LoadEncryptedAsset it has ended, and the bundle callbacks still run.
        m_QuizTableLoad = StartCoroutine(LoadQuizTable(info));
    }

    /// <summary>
    /// Waits for the model, then builds the table from a Resources frame prefab plus an encrypted
    /// bundle and a shared texture, finishing in two nested callbacks.
    /// </summary>
    private IEnumerator LoadQuizTable(AccessoryInfo info)
    {
        while (m_CharInfo.NowLoading)
            yield return Yielders.EndOfFrame;

        CharacterWindowLoading.Inst.StartLoading_NoImage();
        m_CharInfo.transform.position = Vector3.up * 0.05f;

        var goTableFrame = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Quiz/Table_Frame"));
        // The prefab's first child is hidden; only the frame and the loaded table are shown.
        goTableFrame.transform.GetChild(0).gameObject.SetActive(false);

        // Parked at x = -9999 so it stays out of view until the texture callback moves it under
        // the model.
        goTableFrame.transform.position = new Vector3(-9999, 0, 0);
        goTableFrame.transform.rotation = Quaternion.Euler(new Vector3(-90f, -172f, 0f));

        // The model's world scale becomes the frame's local scale, which sizes the table to the
        // model because the frame has no parent.
        goTableFrame.transform.localScale = m_CharInfo.transform.lossyScale;

        // Registered before loading starts, so DestroyQuizTable can release it even if the
        // callbacks have not run.
        selectQuizTable = new LoadingAccItem(info);
        selectQuizTable.m_GameObject = goTableFrame;

        AssetBundleLoader.Inst.LoadEncryptedAsset(info.ABInfo, info.ID, (go, id) =>
        {
            Transform parent = go.transform;
            // The loaded object becomes a child of the frame at the origin with unit scale. Unity
            // composes the frame's Euler(-90, -172, 0) as Y then X then Z, so a local X turn of 90
            // leaves the table turned only -172 degrees about Y.
            parent.transform.SetParent(goTableFrame.transform, false);
            parent.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
            parent.transform.localPosition = Vector3.zero;
            parent.transform.localScale = Vector3.one;

            ABInfo sharedTexABInfo = TableManager.Inst.GetSharedTextureABInfo(info.AssetName + "_1");

            AssetBundleLoader.Inst.LoadSharedTexture(sharedTexABInfo, info.ID, null, info.AssetName, (mat, _tex, _id, _objectName) =>
            {
                // GetComponentInChildren also checks the frame itself and returns the first
                // renderer found. The shared texture is set as _MainTex on that renderer's
                // material instance.
                goTableFrame.GetComponentInChildren<MeshRenderer>().material.SetTexture("_MainTex", _tex);

                // Only now does the frame leave its parked spot and move to the model.
                goTableFrame.transform.position = m_CharInfo.transform.position;
                // For F3 and M3 the model is lifted to 0.05 + 0.65 × scale: scale 1 gives y = 0.7
                // and scale 2 gives y = 1.35. Other figures stay at 0.05.
                if (m_CharInfo.Figure == FIGURE.F3 || m_CharInfo.Figure == FIGURE.M3)
                {
                    m_CharInfo.transform.position = Vector3.up * (0.05f + 0.65f * m_CharInfo.transform.lossyScale.x);
                }

                // Ends the overlay opened at the start of this coroutine.
                CharacterWindowLoading.Inst.EndLoading();
            });
        });
    }

    /// <summary>
    /// Destroys any shown table with a redraw, then drops the type from m_Now. It drops the type
    /// from m_Focusing only when m_Now had it.
    /// </summary>
    private void UnEquipQuizTable(AccessoryInfo info)
    {
        DestroyQuizTable(true);
        if (m_Now.m_Acc.ContainsKey(info.Type))
        {
            m_Now.m_Acc.Remove(info.Type);
            if (m_Focusing.m_Acc.ContainsKey(info.Type))
            {
                m_Focusing.m_Acc.Remove(info.Type);
            }
        }
    }

    /// <summary>
    /// Plays the shop animation. Hair and face pass false as the last flag; every other part type
    /// passes true.
    /// </summary>
    public void Shop(PARTS_TYPE type)
    {
        switch (type)
        {
            case PARTS_TYPE.PART_FACE:
            case PARTS_TYPE.PART_HAIR:
                m_CharAni.PlayAni(AniState.Shop, true, false);
                break;
            default:
                m_CharAni.PlayAni(AniState.Shop, true, true);
                break;
        }
    }

    /// <summary>
    /// Dispatch by table type; general items have nothing to remove. Accessories redraw here,
    /// unlike the riding swap inside Equip, which passes false.
    /// </summary>
    public void Unequip(EquipInfo _info)
    {
        EventHub.Balloon_ShopClose();
        EventHub.Brooch_ShopClose();
        switch (_info.TableType)
        {
            case TABLE_TYPE.PARTS:
                Unequip((PartsInfo)_info);
                break;
            case TABLE_TYPE.ACCESSORY:
                Unequip((AccessoryInfo)_info, true);
                break;
            case TABLE_TYPE.GENERAL:
                break;
            case TABLE_TYPE.SET:
                Unequip((SetInfo)_info);
                break;
        }
    }

    /// <summary>
    /// Slot-aware dispatch, with the same mapping and redraw rules as Unequip(EquipInfo).
    /// </summary>
    public void Unequip(EquipInfo _info, int _slot)
    {
        EventHub.Balloon_ShopClose();
        EventHub.Brooch_ShopClose();
        switch (_info.TableType)
        {
            case TABLE_TYPE.PARTS:
                Unequip((PartsInfo)_info, _slot);
                break;
            case TABLE_TYPE.ACCESSORY:
                Unequip((AccessoryInfo)_info, _slot, true);
                break;
            case TABLE_TYPE.GENERAL:
                break;
            case TABLE_TYPE.SET:
                Unequip((SetInfo)_info, _slot);
                break;
        }
    }

    /// <summary>
    /// On the player's own figure, removing a part toggles between the worn part and the figure
    /// default. If the shown part is the worn one, or nothing is worn (-1), the default goes on;
    /// otherwise the worn part comes back. Example: worn hair 10, previewing 20: one unequip shows
    /// 10, a second shows the default. Other figures go straight to the default.
    /// </summary>
    private void Unequip(PartsInfo _info)
    {
        FigureChar charInfo = ItemManager.Item.GetDefaultFigureInfo(m_Now.m_Figure);

        if (m_Now.m_Figure == PlayerInfo.Inst.Figure)
        {
            switch (_info.Type)
            {
                case PARTS_TYPE.PART_HAIR:
                    {
                        if (m_Now.m_Hair == PlayerInfo.Inst.ID_Hair || PlayerInfo.Inst.ID_Hair == -1)
                        {
                            m_Now.m_Hair = charInfo.m_Hair;
                        }
                        else
                        {
                            m_Now.m_Hair = PlayerInfo.Inst.ID_Hair;
                        }
                        break;
                    }
                case PARTS_TYPE.PART_FACE:
                    {
                        if (m_Now.m_Face == PlayerInfo.Inst.ID_Face || PlayerInfo.Inst.ID_Face == -1)
                        {
                            m_Now.m_Face = charInfo.m_Face;
                        }
                        else
                        {
                            m_Now.m_Face = PlayerInfo.Inst.ID_Face;
                        }
                        break;
                    }
                case PARTS_TYPE.PART_TUNIC:
                    {
                        if (m_Now.m_Tunic == PlayerInfo.Inst.ID_Tunic || PlayerInfo.Inst.ID_Tunic == -1)
                        {
                            m_Now.m_Tunic = charInfo.m_Tunic;
                        }
                        else
                        {
                            m_Now.m_Tunic = PlayerInfo.Inst.ID_Tunic;
                        }
                        break;
                    }
                case PARTS_TYPE.PART_PANTS:
                    {
                        if (m_Now.m_Pants == PlayerInfo.Inst.ID_Pants || PlayerInfo.Inst.ID_Pants == -1)
                        {
                            m_Now.m_Pants = charInfo.m_Pants;
                        }
                        else
                        {
                            m_Now.m_Pants = PlayerInfo.Inst.ID_Pants;
                        }
                        break;
                    }
                case PARTS_TYPE.PART_SHOES:
                    {
                        if (m_Now.m_Shoes == PlayerInfo.Inst.ID_Shoes || PlayerInfo.Inst.ID_Shoes == -1)
                        {
                            m_Now.m_Shoes = charInfo.m_Shoes;
                        }
                        else
                        {
                            m_Now.m_Shoes = PlayerInfo.Inst.ID_Shoes;
                        }
                        break;
                    }
            }
        }
        else
        {
            switch (_info.Type)
            {
                case PARTS_TYPE.PART_HAIR:
                    {
                        m_Now.m_Hair = charInfo.m_Hair;
                        break;
                    }
                case PARTS_TYPE.PART_FACE:
                    {
                        m_Now.m_Face = charInfo.m_Face;
                        break;
                    }
                case PARTS_TYPE.PART_TUNIC:
                    {
                        m_Now.m_Tunic = charInfo.m_Tunic;
                        break;
                    }
                case PARTS_TYPE.PART_PANTS:
                    {
                        m_Now.m_Pants = charInfo.m_Pants;
                        break;
                    }
                case PARTS_TYPE.PART_SHOES:
                    {
                        m_Now.m_Shoes = charInfo.m_Shoes;
                        break;
                    }
            }
        }

        UpdateChar();
    }

    /// <summary>
    /// Same toggle, decided by slots: the focused slot is compared with the inventory's used slot.
    /// The part ID and its slot are then set together, from either the worn values or the figure
    /// defaults.
    /// </summary>
    private void Unequip(PartsInfo _info, int _slot)
    {
        FigureChar_Slot currentCharSlot = ItemManager.Inventory.GetUsedItemSlot();
        FigureChar_Slot defaultCharSlot = ItemManager.Item.GetDefaultFigureInfoSlot(m_Now.m_Figure);
        FigureChar charInfo = ItemManager.Item.GetDefaultFigureInfo(m_Now.m_Figure);

        if (m_Now.m_Figure == PlayerInfo.Inst.Figure)
        {
            switch (_info.Type)
            {
                case PARTS_TYPE.PART_HAIR:
                    {
                        if (m_Focusing.m_HairSlot == currentCharSlot.m_HairSlot || PlayerInfo.Inst.ID_Hair == -1)
                        {
                            m_Now.m_Hair = charInfo.m_Hair;
                            m_Focusing.m_HairSlot = defaultCharSlot.m_HairSlot;
                        }
                        else
                        {
                            m_Now.m_Hair = PlayerInfo.Inst.ID_Hair;
                            m_Focusing.m_HairSlot = currentCharSlot.m_HairSlot;
                        }
                        break;
                    }
                case PARTS_TYPE.PART_FACE:
                    {
                        if (m_Focusing.m_FaceSlot == currentCharSlot.m_FaceSlot || PlayerInfo.Inst.ID_Face == -1)
                        {
                            m_Now.m_Face = charInfo.m_Face;
                            m_Focusing.m_FaceSlot = defaultCharSlot.m_FaceSlot;
                        }
                        else
                        {
                            m_Now.m_Face = PlayerInfo.Inst.ID_Face;
                            m_Focusing.m_FaceSlot = currentCharSlot.m_FaceSlot;
                        }
                        break;
                    }
                case PARTS_TYPE.PART_TUNIC:
                    {
                        if (m_Focusing.m_TunicSlot == currentCharSlot.m_TunicSlot || PlayerInfo.Inst.ID_Tunic == -1)
                        {
                            m_Now.m_Tunic = charInfo.m_Tunic;
                            m_Focusing.m_TunicSlot = defaultCharSlot.m_TunicSlot;
                        }
                        else
                        {
                            m_Now.m_Tunic = PlayerInfo.Inst.ID_Tunic;
                            m_Focusing.m_TunicSlot = currentCharSlot.m_TunicSlot;
                        }
                        break;
                    }
                case PARTS_TYPE.PART_PANTS:
                    {
                        if (m_Focusing.m_PantsSlot == currentCharSlot.m_PantsSlot || PlayerInfo.Inst.ID_Pants == -1)
                        {
                            m_Now.m_Pants = charInfo.m_Pants;
                            m_Focusing.m_PantsSlot = defaultCharSlot.m_PantsSlot;
                        }
                        else
                        {
                            m_Now.m_Pants = PlayerInfo.Inst.ID_Pants;
                            m_Focusing.m_PantsSlot = currentCharSlot.m_PantsSlot;
                        }
                        break;
                    }
                case PARTS_TYPE.PART_SHOES:
                    {
                        if (m_Focusing.m_ShoesSlot == currentCharSlot.m_ShoesSlot || PlayerInfo.Inst.ID_Shoes == -1)
                        {
                            m_Now.m_Shoes = charInfo.m_Shoes;
                            m_Focusing.m_ShoesSlot = defaultCharSlot.m_ShoesSlot;
                        }
                        else
                        {
                            m_Now.m_Shoes = PlayerInfo.Inst.ID_Shoes;
                            m_Focusing.m_ShoesSlot = currentCharSlot.m_ShoesSlot;
                        }
                        break;
                    }
            }
        }
        else
        {
            switch (_info.Type)
            {
                case PARTS_TYPE.PART_HAIR:
                    {
                        m_Now.m_Hair = charInfo.m_Hair;
                        m_Focusing.m_HairSlot = defaultCharSlot.m_HairSlot;
                        break;
                    }
                case PARTS_TYPE.PART_FACE:
                    {
                        m_Now.m_Face = charInfo.m_Face;
                        m_Focusing.m_FaceSlot = defaultCharSlot.m_FaceSlot;
                        break;
                    }
                case PARTS_TYPE.PART_TUNIC:
                    {
                        m_Now.m_Tunic = charInfo.m_Tunic;
                        m_Focusing.m_TunicSlot = defaultCharSlot.m_TunicSlot;
                        break;
                    }
                case PARTS_TYPE.PART_PANTS:
                    {
                        m_Now.m_Pants = charInfo.m_Pants;
                        m_Focusing.m_PantsSlot = defaultCharSlot.m_PantsSlot;
                        break;
                    }
                case PARTS_TYPE.PART_SHOES:
                    {
                        m_Now.m_Shoes = charInfo.m_Shoes;
                        m_Focusing.m_ShoesSlot = defaultCharSlot.m_ShoesSlot;
                        break;
                    }
            }
        }

        UpdateChar();
    }

    /// <summary>
    /// On the player's figure, accessories toggle like parts. Removing the worn one clears the
    /// type; removing a previewed one brings back the worn one through GetAccItem. When the player
    /// wears this type, m_Now.m_Acc must hold it, because the indexer throws otherwise.
    /// </summary>
    private void Unequip(AccessoryInfo _info, bool _isUpdateChar)
    {
        if (_info.Type == ACCESSORY_TYPE.Table || _info.Type == ACCESSORY_TYPE.TeamTable)
        {
            UnEquipQuizTable(_info);
            return;
        }
        FigureChar charInfo = ItemManager.Item.GetDefaultFigureInfo(m_Now.m_Figure);

        if (m_Now.m_Figure == PlayerInfo.Inst.Figure)
        {
            if (PlayerInfo.Inst.ID_Accesory.ContainsKey(_info.Type))
            {
                int id = PlayerInfo.Inst.ID_Accesory[_info.Type];

                if (m_Now.m_Acc[_info.Type].ID == id)
                {
                    m_Now.m_Acc.Remove(_info.Type);
                    if (m_Now.m_AccList.Contains(_info.ID))
                    {
                        m_Now.m_AccList.Remove(_info.ID);
                    }
                }
                else
                {
                    m_Now.m_Acc[_info.Type] = ItemManager.Item.GetAccItem(id);
                }

                // COMMON accessories are shared by all figures, so the type is stripped from every
                // record in all three maps. This includes m_Now whenever it is one of those
                // records.
                if (_info.Figure == FIGURE.COMMON)
                {
                    foreach (var p in m_InvenDic)
                    {
                        if (p.Value.m_Acc.ContainsKey(_info.Type))
                        {
                            p.Value.m_Acc.Remove(_info.Type);
                        }
                    }
                    foreach (var p in m_SlotDic)
                    {
                        if (p.Value.m_Acc.ContainsKey(_info.Type))
                        {
                            p.Value.m_Acc.Remove(_info.Type);
                        }
                    }
                    foreach (var p in m_CharDic)
                    {
                        if (p.Value.m_Acc.ContainsKey(_info.Type))
                        {
                            p.Value.m_Acc.Remove(_info.Type);
                        }
                    }                    
                }
            }
            else
            {
                if (m_Now.m_AccList.Contains(_info.ID))
                {
                    m_Now.m_AccList.Remove(_info.ID);
                }
                m_Now.m_Acc.Remove(_info.Type);

                if (_info.Figure == FIGURE.COMMON)
                {
                    foreach (var p in m_InvenDic)
                    {
                        if (p.Value.m_Acc.ContainsKey(_info.Type))
                        {
                            p.Value.m_Acc.Remove(_info.Type);
                        }
                    }
                    foreach (var p in m_SlotDic)
                    {
                        if (p.Value.m_Acc.ContainsKey(_info.Type))
                        {
                            p.Value.m_Acc.Remove(_info.Type);
                        }
                    }
                    foreach (var p in m_CharDic)
                    {
                        if (p.Value.m_Acc.ContainsKey(_info.Type))
                        {
                            p.Value.m_Acc.Remove(_info.Type);
                        }
                    }
                }
            }
        }
        else
        {
            // On another figure, the default accessory of that type comes back, or the type is
            // removed. m_AccList is left as it is on this path.
            if (charInfo.m_Acc.ContainsKey(_info.Type))
            {
                m_Now.m_Acc[_info.Type] = charInfo.m_Acc[_info.Type];
            }
            else
            {
                m_Now.m_Acc.Remove(_info.Type);
            }
        }

        // Passing false lets Equip swap riding types and redraw only once.
        if (_isUpdateChar)
        {
            UpdateChar();
        }
    }

    /// <summary>
    /// Slot-aware version. The toggle compares the focused slot with the used slot for this type,
    /// so both maps must hold it. COMMON items are stripped from all records on both figure paths,
    /// and m_AccList is not touched.
    /// </summary>
    private void Unequip(AccessoryInfo _info, int _slot, bool _isUpdateChar)
    {
        if (_info.Type == ACCESSORY_TYPE.Table || _info.Type == ACCESSORY_TYPE.TeamTable)
        {
            UnEquipQuizTable(_info);
            return;
        }
        FigureChar_Slot currentCharSlot = ItemManager.Inventory.GetUsedItemSlot();
        FigureChar_Slot defaultCharSlot = ItemManager.Item.GetDefaultFigureInfoSlot(m_Now.m_Figure);
        FigureChar charInfo = ItemManager.Item.GetDefaultFigureInfo(m_Now.m_Figure);

        if (m_Now.m_Figure == PlayerInfo.Inst.Figure)
        {
            if (PlayerInfo.Inst.ID_Accesory.ContainsKey(_info.Type))
            {
                if (m_Focusing.m_Acc[_info.Type] == currentCharSlot.m_Acc[_info.Type])
                {
                    m_Now.m_Acc.Remove(_info.Type);
                    m_Focusing.m_Acc.Remove(_info.Type);
                }
                else
                {
                    int id = PlayerInfo.Inst.ID_Accesory[_info.Type];

                    m_Now.m_Acc[_info.Type] = ItemManager.Item.GetAccItem(id);
                    m_Focusing.m_Acc[_info.Type] = currentCharSlot.m_Acc[_info.Type];
                }
            }
            else
            {
                m_Now.m_Acc.Remove(_info.Type);
                m_Focusing.m_Acc.Remove(_info.Type);
            }

            if (_info.Figure == FIGURE.COMMON)
            {
                foreach (var p in m_InvenDic)
                {
                    if (p.Value.m_Acc.ContainsKey(_info.Type))
                    {
                        p.Value.m_Acc.Remove(_info.Type);
                    }
                }
                foreach (var p in m_SlotDic)
                {
                    if (p.Value.m_Acc.ContainsKey(_info.Type))
                    {
                        p.Value.m_Acc.Remove(_info.Type);
                    }
                }
                foreach (var p in m_CharDic)
                {
                    if (p.Value.m_Acc.ContainsKey(_info.Type))
                    {
                        p.Value.m_Acc.Remove(_info.Type);
                    }
                }
            }
        }
        else
        {
            if (charInfo.m_Acc.ContainsKey(_info.Type))
            {
                m_Now.m_Acc[_info.Type] = charInfo.m_Acc[_info.Type];
                m_Focusing.m_Acc[_info.Type] = defaultCharSlot.m_Acc[_info.Type];
            }
            else
            {
                m_Now.m_Acc.Remove(_info.Type);
                m_Focusing.m_Acc.Remove(_info.Type);
            }

            if (_info.Figure == FIGURE.COMMON)
            {
                foreach (var p in m_InvenDic)
                {
                    if (p.Value.m_Acc.ContainsKey(_info.Type))
                    {
                        p.Value.m_Acc.Remove(_info.Type);
                    }
                }
                foreach (var p in m_SlotDic)
                {
                    if (p.Value.m_Acc.ContainsKey(_info.Type))
                    {
                        p.Value.m_Acc.Remove(_info.Type);
                    }
                }
                foreach (var p in m_CharDic)
                {
                    if (p.Value.m_Acc.ContainsKey(_info.Type))
                    {
                        p.Value.m_Acc.Remove(_info.Type);
                    }
                }
            }
        }

        if (_isUpdateChar)
        {
            UpdateChar();
        }
    }

    /// <summary>
    /// On the player's figure, if the shown set is the worn set, the set is cleared and all five
    /// parts reset to figure defaults; otherwise the worn set comes back and the parts keep their
    /// values. Other figures return to their default set and type.
    /// </summary>
    private void Unequip(SetInfo _info)
    {
        FigureChar charInfo = ItemManager.Item.GetDefaultFigureInfo(m_Now.m_Figure);

        if (m_Now.m_Figure == PlayerInfo.Inst.Figure)
        {
            if (m_Now.m_Set == PlayerInfo.Inst.ID_Set && m_Now.m_SetType == PlayerInfo.Inst.GetSetType)
            {
                m_Now.m_Set = -1;
                m_Now.m_SetType = SET_TYPE.NONE;

                m_Now.m_Hair = charInfo.m_Hair;
                m_Now.m_Face = charInfo.m_Face;
                m_Now.m_Tunic = charInfo.m_Tunic;
                m_Now.m_Pants = charInfo.m_Pants;
                m_Now.m_Shoes = charInfo.m_Shoes;
            }
            else
            {
                m_Now.m_Set = PlayerInfo.Inst.ID_Set;
                m_Now.m_SetType = PlayerInfo.Inst.GetSetType;
            }   
        }
        else
        {
            m_Now.m_Set = charInfo.m_Set;
            m_Now.m_SetType = charInfo.m_SetType;
        }

        UpdateChar();
    }

    /// <summary>
    /// Same decisions applied to slot records too. Clearing the set also resets the five part slots
    /// to defaults; restoring takes the set slot from the used-item slot record.
    /// </summary>
    private void Unequip(SetInfo _info, int _slot)
    {
        FigureChar_Slot currentCharSlot = ItemManager.Inventory.GetUsedItemSlot();
        FigureChar_Slot defaultCharSlot = ItemManager.Item.GetDefaultFigureInfoSlot(m_Now.m_Figure);
        FigureChar charInfo = ItemManager.Item.GetDefaultFigureInfo(m_Now.m_Figure);

        if (m_Now.m_Figure == PlayerInfo.Inst.Figure)
        {
            if (m_Now.m_SetType == PlayerInfo.Inst.GetSetType && m_Now.m_Set == PlayerInfo.Inst.ID_Set)
            {
                m_Now.m_Set = -1;
                m_Now.m_SetType = SET_TYPE.NONE;
                m_Focusing.m_SetSlot = 0;
                m_Focusing.m_SetType = SET_TYPE.NONE;

                m_Now.m_Hair = charInfo.m_Hair;
                m_Now.m_Face = charInfo.m_Face;
                m_Now.m_Tunic = charInfo.m_Tunic;
                m_Now.m_Pants = charInfo.m_Pants;
                m_Now.m_Shoes = charInfo.m_Shoes;

                m_Focusing.m_HairSlot = defaultCharSlot.m_HairSlot;
                m_Focusing.m_FaceSlot = defaultCharSlot.m_FaceSlot;
                m_Focusing.m_TunicSlot = defaultCharSlot.m_TunicSlot;
                m_Focusing.m_PantsSlot = defaultCharSlot.m_PantsSlot;
                m_Focusing.m_ShoesSlot = defaultCharSlot.m_ShoesSlot;
            }
            else
            {
                m_Now.m_Set = PlayerInfo.Inst.ID_Set;
                m_Now.m_SetType = PlayerInfo.Inst.GetSetType;
                m_Focusing.m_SetSlot = currentCharSlot.m_SetSlot;
                m_Focusing.m_SetType = currentCharSlot.m_SetType;
            }
        }
        else
        {
            m_Now.m_Set = charInfo.m_Set;
            m_Now.m_SetType = charInfo.m_SetType;
            m_Focusing.m_SetSlot = defaultCharSlot.m_SetSlot;
            m_Focusing.m_SetType = defaultCharSlot.m_SetType;
        }

        UpdateChar();
    }

    /// <summary>
    /// Resets only the five part slot numbers of one figure. Accessory slots, the set slot and the
    /// inventory look keep their values.
    /// </summary>
    public void InitDefaultFigure(FIGURE _figure)
    {
        Dictionary<FIGURE, FigureChar_Slot> defaultSlotDic = ItemManager.Inventory.GetDefaultParts();
        FigureChar_Slot defaultSlot = defaultSlotDic[_figure];

        m_SlotDic[_figure].m_HairSlot = defaultSlot.m_HairSlot;
        m_SlotDic[_figure].m_FaceSlot = defaultSlot.m_FaceSlot;
        m_SlotDic[_figure].m_TunicSlot = defaultSlot.m_TunicSlot;
        m_SlotDic[_figure].m_PantsSlot = defaultSlot.m_PantsSlot;
        m_SlotDic[_figure].m_ShoesSlot = defaultSlot.m_ShoesSlot;
    }

    /// <summary>
    /// Switches m_Now to another figure's stored record without redrawing, so callers follow with
    /// UpdateChar. COMMON accessories worn now are collected first, because the new record may not
    /// show them, and are then put on it.
    /// </summary>
    private void ChangeFigure(FIGURE _figure)
    {
        // In the inventory, m_Focusing moves too, and only commons with a slot in the old
        // m_Focusing are carried. A stored slot of -1 is treated as no slot.
        if (m_ShopCtrl.State == NOWSHOPSTATE.INVEN)
        {
            List<AccessoryInfo> commonList = CheckCommon();

            Dictionary<AccessoryInfo, int> dic = new Dictionary<AccessoryInfo, int>();
            for (int i = 0; i < commonList.Count; i++)
            {
                int slot = m_Focusing.m_Acc.ContainsKey(commonList[i].Type) ? m_Focusing.m_Acc[commonList[i].Type] : -1;

                if (slot != -1 && !dic.ContainsKey(commonList[i]))
                {
                    dic.Add(commonList[i], slot);
                }
            }

            // The old records keep their contents; only the references move.
            m_Now = m_InvenDic[_figure];
            m_Focusing = m_SlotDic[_figure];

            m_InvenFigure = _figure;

            // Each carried common replaces any accessory of its type on the new record, keeps
            // m_AccList in step and copies its slot number.
            if (dic.Count != 0)
            {
                foreach (var p in dic)
                {
                    if (m_Now.m_Acc.ContainsKey(p.Key.Type))
                    {
                        if (m_Now.m_AccList.Contains(m_Now.m_Acc[p.Key.Type].ID))
                        {
                            m_Now.m_AccList.Remove(m_Now.m_Acc[p.Key.Type].ID);
                        }
                        if (m_Now.m_AccList.Contains(p.Key.ID))
                        {
                            m_Now.m_AccList.Remove(p.Key.ID);
                        }
                        m_Now.m_AccList.Add(p.Key.ID);
                        m_Now.m_Acc[p.Key.Type] = p.Key;
                    }
                    else
                    {
                        if (!m_Now.m_AccList.Contains(p.Key.ID))
                        {
                            m_Now.m_AccList.Add(p.Key.ID);
                        }
                        m_Now.m_Acc.Add(p.Key.Type, p.Key);
                    }

                    if (m_Focusing.m_Acc.ContainsKey(p.Key.Type))
                    {
                        m_Focusing.m_Acc[p.Key.Type] = p.Value;
                    }
                    else
                    {
                        m_Focusing.m_Acc.Add(p.Key.Type, p.Value);
                    }
                }
            }
        }
        else
        {
            // In the shop, commons are carried without slots.
            List<AccessoryInfo> commonList = CheckCommon();
            m_Now = m_CharDic[_figure];

            // Gender is read after m_Now moved, so it is the new figure's gender: ChangeFigure(F3)
            // stores F3 in m_FemaleFigure.
            if (Gender == GENDER.MALE)
            {
                m_MaleFigure = _figure;
            }
            else
            {
                m_FemaleFigure = _figure;
            }

            // m_ShopFigure follows only figures of the player's own gender. A female player
            // viewing M2 leaves m_ShopFigure as it was.
            if (PlayerInfo.Inst.Gender == CustomFunction.GetGender(_figure))
            {
                m_ShopFigure = _figure;
            }

            for (int i = 0; i < commonList.Count; i++)
            {
                if (m_Now.m_Acc.ContainsKey(commonList[i].Type))
                {
                    if (m_Now.m_AccList.Contains(m_Now.m_Acc[commonList[i].Type].ID))
                    {
                        m_Now.m_AccList.Remove(m_Now.m_Acc[commonList[i].Type].ID);
                    }
                    m_Now.m_AccList.Add(commonList[i].ID);
                    m_Now.m_Acc[commonList[i].Type] = commonList[i];
                }
                else
                {
                    if (!m_Now.m_AccList.Contains(commonList[i].ID))
                    {
                        m_Now.m_AccList.Add(commonList[i].ID);
                    }
                    m_Now.m_Acc.Add(commonList[i].Type, commonList[i]);
                }
            }
        }

        // The camera is reset for the new body on both paths.
        ResetCamera();
    }

    /// <summary>
    /// Looks up each accessory ID on m_Now and returns those not bound to a figure, each once as
    /// List.Contains judges. It must run before m_Now is reassigned.
    /// </summary>
    private List<AccessoryInfo> CheckCommon()
    {
        List<AccessoryInfo> commonList = new List<AccessoryInfo>();

        int[] accessory = m_Now.GetAll_AccID();
        for (int i = 0; i < accessory.Length; i++)
        {
            AccessoryInfo acc = ItemManager.Item.GetAccItem(accessory[i]);

            if (acc.Figure == FIGURE.COMMON && !commonList.Contains(acc))
            {
                commonList.Add(acc);
            }
        }

        return commonList;
    }

    /// <summary>
    /// If the previewed gender matches the player's, resets the preview to the player's real
    /// outfit; otherwise resets it to the current figure's defaults. It then redraws and, in the
    /// cart state, reloads the cart list, so a CartUI must exist in that state.
    /// </summary>
    public void Default()
    {
        if (Gender == PlayerInfo.Inst.Gender)
        {
            // In the inventory, the stored inventory and slot records of the player's figure are
            // overwritten from PlayerInfo first. They are then shown, through ChangeFigure when
            // the figure differs, so commons and the camera are handled.
            if (m_ShopCtrl.State == NOWSHOPSTATE.INVEN)
            {
                FigureChar char_info = m_InvenDic[PlayerInfo.Inst.Figure];

                char_info.m_Hair = PlayerInfo.Inst.ID_Hair;
                char_info.m_Face = PlayerInfo.Inst.ID_Face;
                char_info.m_Tunic = PlayerInfo.Inst.ID_Tunic;
                char_info.m_Pants = PlayerInfo.Inst.ID_Pants;
                char_info.m_Shoes = PlayerInfo.Inst.ID_Shoes;
                char_info.m_Acc = CopyAcc(PlayerInfo.Inst.Info_Accesory);
                char_info.m_Set = PlayerInfo.Inst.ID_Set;
                char_info.m_SetType = PlayerInfo.Inst.GetSetType;

                FigureChar_Slot slot_info = m_SlotDic[PlayerInfo.Inst.Figure];
                FigureChar_Slot player_slot_info = PlayerInfo.Inst.GetFigureCharSlot();

                slot_info.m_HairSlot = player_slot_info.m_HairSlot;
                slot_info.m_FaceSlot = player_slot_info.m_FaceSlot;
                slot_info.m_TunicSlot = player_slot_info.m_TunicSlot;
                slot_info.m_PantsSlot = player_slot_info.m_PantsSlot;
                slot_info.m_ShoesSlot = player_slot_info.m_ShoesSlot;
                slot_info.m_Acc = CopyAcc(player_slot_info.m_Acc);
                slot_info.m_SetSlot = player_slot_info.m_SetSlot;
                slot_info.m_SetType = player_slot_info.m_SetType;

                if (PlayerInfo.Inst.Figure != m_Now.m_Figure)
                {
                    ChangeFigure(PlayerInfo.Inst.Figure);
                }
                else
                {
                    m_Now = m_InvenDic[PlayerInfo.Inst.Figure];
                    m_Focusing = m_SlotDic[PlayerInfo.Inst.Figure];
                }
            }
            else
            {
                // In the shop, the figure is switched first, so the writes below land in the
                // m_CharDic record of the player's figure.
                if (PlayerInfo.Inst.Figure != m_Now.m_Figure)
                {
                    ChangeFigure(PlayerInfo.Inst.Figure);
                }

                m_Now.m_Hair = PlayerInfo.Inst.ID_Hair;
                m_Now.m_Face = PlayerInfo.Inst.ID_Face;
                m_Now.m_Tunic = PlayerInfo.Inst.ID_Tunic;
                m_Now.m_Pants = PlayerInfo.Inst.ID_Pants;
                m_Now.m_Shoes = PlayerInfo.Inst.ID_Shoes;
                m_Now.m_Acc = CopyAcc(PlayerInfo.Inst.Info_Accesory);
                m_Now.m_Set = PlayerInfo.Inst.ID_Set;
                m_Now.m_SetType = PlayerInfo.Inst.GetSetType;
            }
        }
        else
        {
            // For the other gender, the defaults are written into m_Now, which is the stored
            // record of the current figure.
            FigureChar default_info = ItemManager.Item.GetDefaultFigureInfo(m_Now.m_Figure);

            m_Now.m_Hair = default_info.m_Hair;
            m_Now.m_Face = default_info.m_Face;
            m_Now.m_Tunic = default_info.m_Tunic;
            m_Now.m_Pants = default_info.m_Pants;
            m_Now.m_Shoes = default_info.m_Shoes;
            m_Now.m_Acc = CopyAcc(default_info.m_Acc);
            m_Now.m_Set = default_info.m_Set;
            m_Now.m_SetType = default_info.m_SetType;
        }

        UpdateChar();

        if (m_ShopCtrl.State == NOWSHOPSTATE.CART)
        {
            FindObjectOfType<CartUI>().ReloadItem();
        }
    }

    /// <summary>
    /// Waits in FixedUpdate steps while the model loads, then moves the model's object to the
    /// "Default" layer through CustomFunction.
    /// </summary>
    private IEnumerator SetLayer()
    {
        while (m_CharInfo.NowLoading)
        {
            yield return Yielders.FixedUpdate;
        }

        CustomFunction.ChangeLayer(m_CharInfo.gameObject, "Default");
    }

    /// <summary>
    /// Shows the inventory record of the player's figure and redraws; m_Focusing stays where it
    /// was.
    /// </summary>
    private void DefalutPlayer()
    {
        m_Now = m_InvenDic[PlayerInfo.Inst.Figure];
        UpdateChar();
    }

    /// <summary>
    /// Clears a removed inventory slot from the stored records. If the item's figure shows the part
    /// from _slotNum, its slot number and part ID both return to defaults. There is no redraw, so
    /// when m_Now is that record the change appears on the next UpdateChar.
    /// </summary>
    public void UnWear(PartsInfo _info, int _slotNum)
    {
        PARTS_TYPE type = _info.Type;
        FIGURE     figure = _info.Figure;
        Dictionary<FIGURE, FigureChar_Slot> defaultSlotDic = ItemManager.Inventory.GetDefaultParts();
        FigureChar defaultChar = ItemManager.Item.GetDefaultFigureInfo(figure);

        switch (type)
        {
            case PARTS_TYPE.PART_HAIR:
                {
                    if (m_SlotDic[figure].m_HairSlot == _slotNum)
                    {
                        m_SlotDic[figure].m_HairSlot = defaultSlotDic[figure].m_HairSlot;
                        m_InvenDic[figure].m_Hair = defaultChar.m_Hair;
                    }
                    break;
                }
            case PARTS_TYPE.PART_FACE:
                {
                    if (m_SlotDic[figure].m_FaceSlot == _slotNum)
                    {
                        m_SlotDic[figure].m_FaceSlot = defaultSlotDic[figure].m_FaceSlot;
                        m_InvenDic[figure].m_Face = defaultChar.m_Face;
                    }
                    break;
                }
            case PARTS_TYPE.PART_TUNIC:
                {
                    if (m_SlotDic[figure].m_TunicSlot == _slotNum)
                    {
                        m_SlotDic[figure].m_TunicSlot = defaultSlotDic[figure].m_TunicSlot;
                        m_InvenDic[figure].m_Tunic = defaultChar.m_Tunic;
                    }
                    break;
                }
            case PARTS_TYPE.PART_PANTS:
                {
                    if (m_SlotDic[figure].m_PantsSlot == _slotNum)
                    {
                        m_SlotDic[figure].m_PantsSlot = defaultSlotDic[figure].m_PantsSlot;
                        m_InvenDic[figure].m_Pants = defaultChar.m_Pants;
                    }
                    break;
                }
            case PARTS_TYPE.PART_SHOES:
                {
                    if (m_SlotDic[figure].m_ShoesSlot == _slotNum)
                    {
                        m_SlotDic[figure].m_ShoesSlot = defaultSlotDic[figure].m_ShoesSlot;
                        m_InvenDic[figure].m_Shoes = defaultChar.m_Shoes;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// A COMMON accessory can sit in any figure's record, so all records are scanned. Removing from
    /// an entry's own accessory map does not change m_SlotDic itself, so the foreach stays valid.
    /// </summary>
    public void UnWear(AccessoryInfo _info, int _slotNum)
    {
        ACCESSORY_TYPE type = _info.Type;
        FIGURE         figure = _info.Figure;

        if (figure == FIGURE.COMMON)
        {
            foreach (var p in m_SlotDic)
            {
                if (!p.Value.m_Acc.ContainsKey(type))
                {
                    continue;
                }

                if (p.Value.m_Acc[type] == _slotNum)
                {
                    m_SlotDic[p.Key].m_Acc.Remove(type);
                    m_InvenDic[p.Key].m_Acc.Remove(type);
                }
            }
        }
        else if (m_SlotDic[figure].m_Acc.ContainsKey(type))
        {
            if (m_SlotDic[figure].m_Acc[type] == _slotNum)
            {
                m_SlotDic[figure].m_Acc.Remove(type);
                m_InvenDic[figure].m_Acc.Remove(type);
            }
        }
    }

    /// <summary>
    /// Same pattern for sets: matching slot records get -1 and the inventory look drops its set ID,
    /// while the set type keeps its value.
    /// </summary>
    public void UnWear(SetInfo _info, int _slotNum)
    {
        FIGURE figure = _info.Figure;

        if (figure == FIGURE.COMMON)
        {
            foreach (var p in m_SlotDic)
            {
                if (p.Value.m_SetSlot == _slotNum)
                {
                    m_SlotDic[p.Key].m_SetSlot = -1;
                    m_InvenDic[p.Key].m_Set = -1;
                }
            }
        }

        else if (m_SlotDic[figure].m_SetSlot == _slotNum)
        {
            m_SlotDic[figure].m_SetSlot = -1;
            m_InvenDic[figure].m_Set = -1;
        }
    }

    /// <summary>
    /// Tells whether an item is shown in the current preview, choosing the check by table type.
    /// Unknown types give false.
    /// </summary>
    public bool IsUsed(ItemInfo _info)
    {
        switch (_info.TableType)
        {
            case TABLE_TYPE.PARTS:
                return IsUsed((PartsInfo)_info);
            case TABLE_TYPE.ACCESSORY:
                return IsUsed((AccessoryInfo)_info);
            case TABLE_TYPE.GENERAL:
                return IsUsed((GeneralInfo)_info);
            case TABLE_TYPE.SET:
                return IsUsed((SetInfo)_info);
        }

        return false;
    }

    /// <summary>
    /// A part covered by the current set counts as unused, whatever its ID.
    /// </summary>
    private bool IsUsed(PartsInfo _info)
    {
        if (Helper.IsContainSetParts(_info.Type, m_Now.m_SetType))
        {
            return false;
        }

        switch (_info.Type)
        {
            case PARTS_TYPE.PART_HAIR:
                {
                    if (m_Now.m_Hair == _info.ID)
                        return true;
                    break;
                }
            case PARTS_TYPE.PART_FACE:
                {
                    if (m_Now.m_Face == _info.ID)
                        return true;
                    break;
                }
            case PARTS_TYPE.PART_TUNIC:
                {
                    if (m_Now.m_Tunic == _info.ID)
                        return true;
                    break;
                }
            case PARTS_TYPE.PART_PANTS:
                {
                    if (m_Now.m_Pants == _info.ID)
                        return true;
                    break;
                }
            case PARTS_TYPE.PART_SHOES:
                {
                    if (m_Now.m_Shoes == _info.ID)
                        return true;
                    break;
                }
        }

        return false;
    }

    private bool IsUsed(AccessoryInfo _info)
    {
        if (m_Now.m_Acc.ContainsKey(_info.Type) && m_Now.m_Acc[_info.Type].ID == _info.ID)
        {
            return true;
        }

        return false;
    }

    private bool IsUsed(SetInfo _info)
    {
        if (m_Now.m_SetType == _info.Type && m_Now.m_Set == _info.ID)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A general item is in use when its figure is the one previewed.
    /// </summary>
    private bool IsUsed(GeneralInfo _info)
    {
        if (m_Now.m_Figure == _info.Figure)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The slot versions compare m_Focusing slot numbers rather than item IDs, so copies of one
    /// item in different slots are told apart. General items ignore the slot.
    /// </summary>
    public bool IsUsed(ItemInfo _info, int _slotNumber)
    {
        switch (_info.TableType)
        {
            case TABLE_TYPE.PARTS:
                return IsUsed((PartsInfo)_info, _slotNumber);
            case TABLE_TYPE.ACCESSORY:
                return IsUsed((AccessoryInfo)_info, _slotNumber);
            case TABLE_TYPE.GENERAL:
                return IsUsed((GeneralInfo)_info);
            case TABLE_TYPE.SET:
                return IsUsed((SetInfo)_info, _slotNumber);
        }

        return false;
    }

    private bool IsUsed(PartsInfo _info, int _slotNumber)
    {
        if (Helper.IsContainSetParts(_info.Type, m_Now.m_SetType))
        {
            return false;
        }

        switch (_info.Type)
        {
            case PARTS_TYPE.PART_HAIR:
                {
                    if (m_Focusing.m_HairSlot == _slotNumber)
                        return true;
                    break;
                }
            case PARTS_TYPE.PART_FACE:
                {
                    if (m_Focusing.m_FaceSlot == _slotNumber)
                        return true;
                    break;
                }
            case PARTS_TYPE.PART_TUNIC:
                {
                    if (m_Focusing.m_TunicSlot == _slotNumber)
                        return true;
                    break;
                }
            case PARTS_TYPE.PART_PANTS:
                {
                    if (m_Focusing.m_PantsSlot == _slotNumber)
                        return true;
                    break;
                }
            case PARTS_TYPE.PART_SHOES:
                {
                    if (m_Focusing.m_ShoesSlot == _slotNumber)
                        return true;
                    break;
                }
        }

        return false;
    }

    private bool IsUsed(AccessoryInfo _info, int _slotNumber)
    {
        if (m_Focusing.m_Acc.ContainsKey(_info.Type) && m_Focusing.m_Acc[_info.Type] == _slotNumber)
        {
            return true;
        }

        return false;
    }

    private bool IsUsed(SetInfo _info, int _slotNumber)
    {
        if (m_Focusing.m_SetType == _info.Type && m_Focusing.m_SetSlot == _slotNumber)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds a fixed layout that SetAllEquip reads back: 0 hair, 1 face, 2 tunic, 3 pants, 4
    /// shoes, 5 set, 6 the figure's general item, then one entry per accessory in m_Acc enumeration
    /// order.
    /// </summary>
    public List<ItemTableClass> GetAllEquip()
    {
        List<ItemTableClass> list = new List<ItemTableClass>();

        list.Add(new ItemTableClass(TABLE_TYPE.PARTS, m_Now.m_Hair));
        list.Add(new ItemTableClass(TABLE_TYPE.PARTS, m_Now.m_Face));
        list.Add(new ItemTableClass(TABLE_TYPE.PARTS, m_Now.m_Tunic));
        list.Add(new ItemTableClass(TABLE_TYPE.PARTS, m_Now.m_Pants));
        list.Add(new ItemTableClass(TABLE_TYPE.PARTS, m_Now.m_Shoes));
        list.Add(new ItemTableClass(TABLE_TYPE.SET, m_Now.m_Set));
        list.Add(new ItemTableClass(TABLE_TYPE.GENERAL, ItemManager.Item.GetFigureID(m_Now.m_Figure)));

        foreach (var acc in m_Now.m_Acc.Values)
        {
            list.Add(new ItemTableClass(TABLE_TYPE.ACCESSORY, acc.ID));
        }

        return list;
    }

    /// <summary>
    /// Applies a list in GetAllEquip's layout to the shop record of its figure, so the list needs
    /// at least seven entries.
    /// </summary>
    public void SetAllEquip(List<ItemTableClass> _itemList)
    {
        if (_itemList[6].Figure != m_Now.m_Figure)
        {
            // The state is forced to SHOP so ChangeFigure takes the shop branch and m_ShopFigure
            // can follow.
            m_ShopCtrl.State = NOWSHOPSTATE.SHOP;
            ChangeFigure(_itemList[6].Figure);
        }

        FigureChar defaultChar = ItemManager.Item.GetDefaultFigureInfo(_itemList[6].Figure);

        m_Now = m_CharDic[_itemList[6].Figure];
        // A part the player's fame level cannot wear comes back from SetCoordiItem as -1 and is
        // replaced by the figure default.
        m_Now.m_Hair = SetCoordiItem(_itemList[0]);
        if (m_Now.m_Hair == -1)
        {
            m_Now.m_Hair = defaultChar.m_Hair;
        }
        m_Now.m_Face = SetCoordiItem(_itemList[1]);
        if (m_Now.m_Face == -1)
        {
            m_Now.m_Face = defaultChar.m_Face;
        }
        m_Now.m_Tunic = SetCoordiItem(_itemList[2]);
        if (m_Now.m_Tunic == -1)
        {
            m_Now.m_Tunic = defaultChar.m_Tunic;
        }
        m_Now.m_Pants = SetCoordiItem(_itemList[3]);
        if (m_Now.m_Pants == -1)
        {
            m_Now.m_Pants = defaultChar.m_Pants;
        }
        m_Now.m_Shoes = SetCoordiItem(_itemList[4]);
        if (m_Now.m_Shoes == -1)
        {
            m_Now.m_Shoes = defaultChar.m_Shoes;
        }

        m_Now.m_Set = _itemList[5].ID;
        // A set ID of 0 or below means no set. A set whose fame requirement is too high is dropped
        // with a message, and the parts its type covers return to defaults; for example, HAIR_TOP
        // resets only hair and tunic.
        if (m_Now.m_Set > 0)
        {
            SetInfo setInfo = ItemManager.Item.GetSetItem(_itemList[5].ID);
            
            m_Now.m_SetType = setInfo.Type;

            if (setInfo.FameInfoID != -1)
            {
                FamItemInfo fame_info = ItemManager.Item.GetFamInfo(setInfo.FameInfoID);

                if (fame_info.FamLevel > PlayerInfo.Inst.FamLevel)
                {
                    UIManager.Inst.Popup_Message(TextEnum.Cart_NotEnoughFamLevel);
                    m_Now.m_Set = -1;
                    switch (m_Now.m_SetType)
                    {
                        case SET_TYPE.ALL:
                            m_Now.m_Hair = defaultChar.m_Hair;
                            m_Now.m_Face = defaultChar.m_Face;
                            m_Now.m_Tunic = defaultChar.m_Tunic;
                            m_Now.m_Pants = defaultChar.m_Pants;
                            m_Now.m_Shoes = defaultChar.m_Shoes;
                            break;
                        case SET_TYPE.NONE_FACE:
                            m_Now.m_Hair = defaultChar.m_Hair;
                            m_Now.m_Tunic = defaultChar.m_Tunic;
                            m_Now.m_Pants = defaultChar.m_Pants;
                            m_Now.m_Shoes = defaultChar.m_Shoes;
                            break;
                        case SET_TYPE.HAIR_TOP:
                            m_Now.m_Hair = defaultChar.m_Hair;
                            m_Now.m_Tunic = defaultChar.m_Tunic;
                            break;
                        case SET_TYPE.HAIR_TOP_BOTTOM:
                            m_Now.m_Hair = defaultChar.m_Hair;
                            m_Now.m_Tunic = defaultChar.m_Tunic;
                            m_Now.m_Pants = defaultChar.m_Pants;
                            break;
                        case SET_TYPE.TOP_BOTTOM:
                            m_Now.m_Tunic = defaultChar.m_Tunic;
                            m_Now.m_Pants = defaultChar.m_Pants;
                            break;
                        case SET_TYPE.TOP_BOTTOM_SHOES:
                            m_Now.m_Tunic = defaultChar.m_Tunic;
                            m_Now.m_Pants = defaultChar.m_Pants;
                            m_Now.m_Shoes = defaultChar.m_Shoes;
                            break;
                        case SET_TYPE.BOTTOM_SHOES:
                            m_Now.m_Pants = defaultChar.m_Pants;
                            m_Now.m_Shoes = defaultChar.m_Shoes;
                            break;
                    }
                    m_Now.m_SetType = SET_TYPE.NONE;
                }
            }
        }
        else
        {
            m_Now.m_SetType = SET_TYPE.NONE;
        }

        int itemCount = _itemList.Count;
        // Accessories are rebuilt from index 7 onward through the AddAcc setter, and no fame check
        // is made for them here.
        m_Now.m_Acc.Clear();
        for (int i = 7; i < itemCount; i++)
        {
            m_Now.AddAcc = _itemList[i].ID;
        }

        // Redraws, then remembers the figure under its gender through SaveFigure.
        UpdateChar();

        SaveFigure();
    }

    /// <summary>
    /// Returns the item's ID, or -1 when it needs a fame level above the player's. A FameInfoID of
    /// -1 means no requirement. Example: required level 5 and player level 3 gives -1.
    /// </summary>
    private int SetCoordiItem(ItemTableClass item)
    {
        ItemInfo itemInfo = ItemManager.Item.GetItemInfo(item.TableType, item.ID);

        if (itemInfo.FameInfoID == -1)
        {
            return itemInfo.ID;
        }
        else
        {
            FamItemInfo fame_info = ItemManager.Item.GetFamInfo(itemInfo.FameInfoID);

            if (fame_info.FamLevel > PlayerInfo.Inst.FamLevel)
            {
                return -1;
            }

            return itemInfo.ID;
        }
    }

    /// <summary>
    /// Returns a detached copy of m_Focusing with its own accessory-slot map, so callers cannot
    /// change the preview's slots through it.
    /// </summary>
    public FigureChar_Slot GetFigureSlot()
    {
        FigureChar_Slot slot = new FigureChar_Slot();

        slot.m_Figure = m_Focusing.m_Figure;
        slot.m_HairSlot = m_Focusing.m_HairSlot;
        slot.m_FaceSlot = m_Focusing.m_FaceSlot;
        slot.m_TunicSlot = m_Focusing.m_TunicSlot;
        slot.m_PantsSlot = m_Focusing.m_PantsSlot;
        slot.m_ShoesSlot = m_Focusing.m_ShoesSlot;
        slot.m_SetSlot = m_Focusing.m_SetSlot;
        slot.m_SetType = m_Focusing.m_SetType;
        slot.m_Acc = CopyAcc(m_Focusing.m_Acc);

        return slot;
    }

    /// <summary>
    /// Returns the live record, so writes through it change both the preview and the stored map
    /// entry it belongs to.
    /// </summary>
    public FigureChar GetNowFigure()
    {
        return m_Now;
    }

    /// <summary>
    /// Copies the figure and the five part IDs into PlayerInfo, then adds each accessory through
    /// AddAcc.
    /// </summary>
    public void ConfirmChar()
    {
        PlayerInfo.Inst.Figure = m_Now.m_Figure;
        PlayerInfo.Inst.ID_Hair = m_Now.m_Hair;
        PlayerInfo.Inst.ID_Face = m_Now.m_Face;
        PlayerInfo.Inst.ID_Tunic = m_Now.m_Tunic;
        PlayerInfo.Inst.ID_Pants = m_Now.m_Pants;
        PlayerInfo.Inst.ID_Shoes = m_Now.m_Shoes;

        foreach (var acc in m_Now.m_Acc.Values)
        {
            PlayerInfo.Inst.AddAcc(acc);
        }
    }

    /// <summary>
    /// Builds a new map keyed by each accessory's own Type rather than the source keys; two values
    /// with one Type make Add throw. Adding or removing entries in the copy leaves the source map
    /// unchanged.
    /// </summary>
    public Dictionary<ACCESSORY_TYPE, AccessoryInfo> CopyAcc(Dictionary<ACCESSORY_TYPE, AccessoryInfo> _acc)
    {
        Dictionary<ACCESSORY_TYPE, AccessoryInfo> new_acc = new Dictionary<ACCESSORY_TYPE, AccessoryInfo>();

        foreach (var acc in _acc.Values)
        {
            new_acc.Add(acc.Type, acc);
        }

        return new_acc;
    }

    /// <summary>
    /// Copies the key and value pairs unchanged into a new map, so the copy can be edited without
    /// touching the source.
    /// </summary>
    public Dictionary<ACCESSORY_TYPE, int> CopyAcc(Dictionary<ACCESSORY_TYPE, int> _acc)
    {
        Dictionary<ACCESSORY_TYPE, int> new_acc = new Dictionary<ACCESSORY_TYPE, int>();

        foreach (var acc in _acc)
        {
            new_acc.Add(acc.Key, acc.Value);
        }

        return new_acc;
    }

    /// <summary>
    /// When the closet closes (false), the idle animation starts after 0.3 s. Invoke finds
    /// StartIdle by its name string, so renaming that method silently stops the call.
    /// </summary>
    private void MagicClosetButton(bool _isActive)
    {
        if (_isActive == false)
            Invoke("StartIdle", 0.3f);
    }

    private void StartIdle()
    {
        m_CharAni.PlayAni(AniState.IdleStart, true, true);
    }
}
