/*
 * Shows a name-and-description panel for a material or an item, made visible and hidden through
 * panel alpha rather than by activation. Awake expects child objects named "Background", "Name
 * Label" and "Description Label". Opening the same info object again closes the panel, so a second
 * tap on a slot toggles the panel off. While it is open, the Blueprint's close button is shown and
 * wired to Close, and drags on the Blueprint's slots also close it. Close hides the panel, forgets
 * both infos, and hides and clears the close button.
 */
using UnityEngine;

public class MaterialPopup : MonoBehaviour
{
    private UIPanel m_mainPanel;
    private Transform m_tr;
    private CustomButtonSingle m_backgroundButton;

    private UILabel m_nameLabel;
    private UILabel m_descriptionLabel;

    private Blueprint m_blueprint;

    private MaterialInfo m_matInfo;
    private ItemInfo m_itemInfo;
    private EventDelegate m_closeED;

    void Awake()
    {
        m_mainPanel = GetComponent<UIPanel>();
        m_mainPanel.alpha = 0;
        m_tr = transform;
        m_backgroundButton = m_tr.Find("Background").GetComponent<CustomButtonSingle>();
        m_nameLabel = m_tr.Find("Name Label").GetComponent<UILabel>();
        m_descriptionLabel = m_tr.Find("Description Label").GetComponent<UILabel>();

        // The same delegate is stored so it can be handed to Blueprint.UpdateDragEvent, making
        // slot drags close the popup.
        m_closeED = new EventDelegate(Close);
        m_backgroundButton.AddEvent(m_closeED);
    }

    public void SetBlueprint(Blueprint bp)
    {
        m_blueprint = bp;
    }

    public void Open(MaterialInfo _info, Vector3 _pos, Vector2 _localPos)
    {
        // Compares references so a repeat tap on the same material closes the popup instead of
        // reopening it.
        if ((object)m_matInfo == (object)_info)
        {
            Close();
            return;
        }
        m_matInfo = _info;

        m_nameLabel.text = _info.ItemName;
        m_descriptionLabel.text = _info.Description;

        // Moves to the slot's world position first, then adds the offset in local units.
        m_tr.position = _pos;
        Vector3 pos = m_tr.localPosition;
        pos.x += _localPos.x;
        pos.y += _localPos.y;
        m_tr.localPosition = pos;

        m_mainPanel.alpha = 1;

        if (m_blueprint != null)
        {
            NGUITools.SetActive(m_blueprint.CloseButton.gameObject, true);
            // Close is added to the close button on each open; DeleteEvent in Close removes it
            // again.
            m_blueprint.CloseButton.AddEvent(new EventDelegate(Close));
            m_blueprint.UpdateDragEvent(m_closeED);
        }
    }

    public void Open(ItemInfo _info, Vector3 _pos, Vector2 _localPos)
    {
        // Compares references so a repeat tap on the same item closes the popup instead of
        // reopening it.
        if ((object)m_itemInfo == (object)_info)
        {
            Close();
            return;
        }
        m_itemInfo = _info;

        m_nameLabel.text = _info.ItemName;
        m_descriptionLabel.text = _info.Description;

        m_tr.position = _pos;
        Vector3 pos = m_tr.localPosition;
        pos.x += _localPos.x;
        pos.y += _localPos.y;
        m_tr.localPosition = pos;

        m_mainPanel.alpha = 1;

        if (m_blueprint != null)
        {
            NGUITools.SetActive(m_blueprint.CloseButton.gameObject, true);
            m_blueprint.CloseButton.AddEvent(new EventDelegate(Close));
            m_blueprint.UpdateDragEvent(m_closeED);
            // Unlike the material overload, this one also unselects the material slots, so no
            // material stays highlighted while an item is shown.
            m_blueprint.UnSelectMeterialSlot();
        }
    }

    public void Close()
    {
        m_mainPanel.alpha = 0;

        // Clearing both infos lets a later tap on the same slot open the popup again instead of
        // closing it.
        m_matInfo = null;
        m_itemInfo = null;

        if (m_blueprint != null)
        {
            NGUITools.SetActive(m_blueprint.CloseButton.gameObject, false);
            m_blueprint.CloseButton.DeleteEvent();
            m_blueprint.UnSelectMeterialSlot();
        }
    }
}
