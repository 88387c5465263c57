using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The collection tab of the character info: one row per collection with its items and bonus. A
/// tap on an item puts it on the character shown (the figure given by SetFigureChar).
/// </summary>
public class Collection_UI : MonoBehaviour
{
    public UIGrid m_Grid;
    public GameObject m_RowPrefab;

    private List<CollectionItemContainer> m_Rows = new List<CollectionItemContainer>();
    private FigureChar m_Figure;
    private uint m_UID;

    /// <summary> Shows the collections of the player _uid. </summary>
    public void SetCollection(Dictionary<uint, CollectionData_User> _collections, uint _uid)
    {
        m_UID = _uid;
        int index = 0;
        if (_collections != null)
        {
            foreach (CollectionData_User data in _collections.Values)
            {
                Row(index++).SetInfo(data);
            }
        }
        for (int i = index; i < m_Rows.Count; i++)
            m_Rows[i].SetOff();
        m_Grid.Reposition();
    }

    /// <summary> The costume the character shown wears now. </summary>
    public void SetFigureChar(FigureChar _figure)
    {
        m_Figure = _figure;
    }

    /// <summary> Puts the item of a collection on the character shown. </summary>
    public void TryOn(ItemInfo _item)
    {
        if (_item == null || CharacterInfo_UI.Inst == null)
            return;
        FigureChar figure = CustomFunction.CopyFigureChar(m_Figure != null ? m_Figure : PlayerInfo.Inst.GetFigureChar());
        switch (_item.TableType)
        {
            case TABLE_TYPE.PARTS:
                {
                    PartsInfo parts = (PartsInfo)_item;
                    switch (parts.Type)
                    {
                        case PARTS_TYPE.PART_HAIR: figure.m_Hair = parts.ID; break;
                        case PARTS_TYPE.PART_FACE: figure.m_Face = parts.ID; break;
                        case PARTS_TYPE.PART_TUNIC: figure.m_Tunic = parts.ID; break;
                        case PARTS_TYPE.PART_PANTS: figure.m_Pants = parts.ID; break;
                        case PARTS_TYPE.PART_SHOES: figure.m_Shoes = parts.ID; break;
                    }
                    figure.m_Set = -1;
                }
                break;
            case TABLE_TYPE.SET:
                figure.m_Set = _item.ID;
                break;
            case TABLE_TYPE.ACCESSORY:
                figure.AddAcc = _item.ID;
                break;
            default:
                return;
        }
        CharacterInfo_UI.Inst.CollectionRenderingChar(figure);
    }

    private CollectionItemContainer Row(int _index)
    {
        while (m_Rows.Count <= _index)
        {
            GameObject obj = m_RowPrefab != null ? NGUITools.AddChild(m_Grid.gameObject, m_RowPrefab) : NGUITools.AddChild(m_Grid.gameObject);
            obj.SetActive(true);
            CollectionItemContainer row = obj.GetComponent<CollectionItemContainer>();
            if (row == null)
                row = obj.AddComponent<CollectionItemContainer>();
            m_Rows.Add(row);
        }
        return m_Rows[_index];
    }
}
