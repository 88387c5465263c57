/*
 * Fills one collection row. The title shows the count of active items over the total, the effect
 * sprite depends on completion, and the bonus text depends on the bonus type. One item slot is
 * shown per collection item and the remaining slots are hidden.
 */
using UnityEngine;

//컬렉션 아이템에 들어갈 컨테이너 정보 입니다.
public class CollectionItemContainer : MonoBehaviour
{
    public UILabel m_Title;
    public UILabel m_Effect;
    public UISprite m_Active;
    public UIWidget m_Widget;
    public CollectionItemSlot[] m_ItemSlot;

    private CollectionData_User m_Data;

    /// <summary>
    /// Hides the row by making it fully transparent instead of deactivating it. SetInfo makes it
    /// visible again.
    /// </summary>
    public void SetOff()
    {
        m_Widget.alpha = 0;
    }

    public void SetInfo(CollectionData_User _data)
    {
        m_Widget.alpha = 1;

        m_Data = _data;

        // For example, 3 of 5 items active gives "Name (3/5)".
        m_Title.text = string.Format("{0} ({1}/{2})", _data.CollectionName, _data.ActiveCount, _data.ItemCount);

        if (_data.Complete)
        {
            m_Active.spriteName = "cha_collection_effect_on";
        }
        else
        {
            m_Active.spriteName = "cha_collection_effect_off";
        }

        // A bonus type not listed here leaves the previous effect text on the label.
        switch (_data.BonusType)
        {
            case CollectionBonus.None:
                m_Effect.text = TextManager.Inst.GetText(TextEnum.Collection_Bonus_0);
                break;
            case CollectionBonus.Exp:
                m_Effect.text = string.Format(TextManager.Inst.GetText(TextEnum.CollectionList_Bonus_1), _data.BonusValue);
                break;
            case CollectionBonus.Beat:
                m_Effect.text = string.Format(TextManager.Inst.GetText(TextEnum.CollectionList_Bonus_2), _data.BonusValue);
                break;
            case CollectionBonus.Love:
                m_Effect.text = string.Format(TextManager.Inst.GetText(TextEnum.CollectionList_Bonus_3), _data.BonusValue);
                break;
            case CollectionBonus.Fam:
                m_Effect.text = string.Format(TextManager.Inst.GetText(TextEnum.CollectionList_Bonus_4), _data.BonusValue);
                break;
        }

        // Slots 0 to ItemCount-1 are shown and filled, and the rest up to index 9 are hidden. For
        // example, ItemCount 4 fills slots 0–3 and hides 4–9. m_ItemSlot therefore needs at least
        // the larger of ItemCount and 10 entries.
        for (int i = 0; i < m_Data.ItemCount; i++)
        {
            m_ItemSlot[i].gameObject.SetActive(true);
            m_ItemSlot[i].SetItem(m_Data, i);
        }
        for (int i = m_Data.ItemCount; i < 10; i++)
        {
            m_ItemSlot[i].gameObject.SetActive(false);
        }
    }
}
