/*
 * Collects the closet's items into icon slots, sums their indefinite cash prices, and turns that
 * total into a grade from 1 to 5 using thresholds from BinaryDataReader.RareGrade. The grade
 * controls the lucky-coin button and the box sprite. Spending a lucky coin is passed to the
 * inventory UI, which records the active state that BoxSprite and LuckyCoinSprite read.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicCloset_UI : MonoBehaviour
{
    public MagicCloset_SlotIcon[] m_Icon;

    public UISprite m_BoxSprite;
    public UIButton m_LuckyCoinButton;
    public GameObject m_LuckCoinButtonObj;
    public UILabel m_LuckyCoinLabel;

    public InventoryUI m_Inven;

    /// <summary>
    /// Indexes 1 to 4 are the cash thresholds for grades 2 to 5, and index 5 is the lucky-coin
    /// price; index 0 is not read here.
    /// </summary>
    int[] m_GradeValue;

    private int m_TotalCash;

    private int m_NowGrade;

    private int NowGrade
    {
        get
        {
            return m_NowGrade;
        }
        set
        {
            // Refreshes only when the grade changes. The lucky-coin button is shown only at grade
            // 5, and any active lucky coin is switched off. BoxSprite uses the same threshold
            // bands as the grade, so skipping it for an unchanged grade keeps it correct.
            if(m_NowGrade != value)
            {
                if (value == 5)
                {
                    NGUITools.SetActive(m_LuckCoinButtonObj, true);
                }
                else
                {
                    NGUITools.SetActive(m_LuckCoinButtonObj, false);
                }

                LuckyCoinOff();
                BoxSprite();
            }

            m_NowGrade = value;           
        }
    }

    public void Awake()
    {
        m_GradeValue = BinaryDataReader.RareGrade;
    }

    public void UpdateIcon( Dictionary<TABLE_TYPE, Dictionary<int, ItemTableClass>> _itemlist )
    {
        m_TotalCash = 0;

        int count = 0;
        if (_itemlist[TABLE_TYPE.GENERAL].Count != 0)
        {
            // Slots fill in table order GENERAL, PARTS, ACCESSORY, SET, so an item's slot index
            // depends on how many items came before it.
            foreach (ItemTableClass v in _itemlist[TABLE_TYPE.GENERAL].Values)
            {
                m_Icon[count].AddItem(v);
                m_TotalCash += v.Cash_Indefinite;
                ++count;
            }
        }

        if( _itemlist[TABLE_TYPE.PARTS].Count != 0 )
        {
            foreach( ItemTableClass v in _itemlist[TABLE_TYPE.PARTS].Values )
            {
                m_Icon[count].AddItem( v );
                m_TotalCash += v.Cash_Indefinite;
                ++ count;
            }
        }

        if ( _itemlist[TABLE_TYPE.ACCESSORY].Count != 0 )
        {
            foreach (ItemTableClass v in _itemlist[TABLE_TYPE.ACCESSORY].Values)
            {
                m_Icon[count].AddItem(v);
                m_TotalCash += v.Cash_Indefinite;
                ++count;
            }
        }

        if ( _itemlist[TABLE_TYPE.SET].Count != 0 )
        {
            foreach( ItemTableClass v in _itemlist[TABLE_TYPE.SET].Values )
            {
                m_Icon[count].AddItem( v );
                m_TotalCash += v.Cash_Indefinite;
                ++ count;
            }
        }

        // Slots past the last filled one are cleared, releasing icons left from an earlier, longer
        // list.
        for( int i = count ; i < m_Icon.Length ; ++ i )
        {
            m_Icon[i].Empty();
        }

        // The total is complete before NowGrade is set, so the setter's BoxSprite sees it. With
        // thresholds 100, 200, 300, 400 a total of 250 gives grade 3, and 400 or more gives grade
        // 5 and shows the coin price.
        if (m_TotalCash >= m_GradeValue[4])
        {
            m_LuckyCoinLabel.text = m_GradeValue[5].ToString();
            NowGrade = 5;
        }
        else if (m_TotalCash >= m_GradeValue[3])
        {
            m_LuckyCoinLabel.text = string.Empty;
            NowGrade = 4;
        }
        else if (m_TotalCash >= m_GradeValue[2])
        {
            m_LuckyCoinLabel.text = string.Empty;
            NowGrade = 3;
        }
        else if (m_TotalCash >= m_GradeValue[1])
        {
            m_LuckyCoinLabel.text = string.Empty;
            NowGrade = 2;
        }
        else
        {
            m_LuckyCoinLabel.text = string.Empty;
            NowGrade = 1;
        }
    }

    public void RemoveAll()
    {
        for (int i = 0; i < m_Icon.Length; ++i)
        {
            m_Icon[i].Empty();
        }

        // The total is cleared before the grade, so the setter redraws the box for an empty
        // closet.
        m_TotalCash = 0;
        NowGrade = 0;
    }

    public void RemoveItem(ItemTableClass _info)
    {
        m_Inven.MagicClosetRemoveItem(_info);
    }

    public void BoxSprite()
    {
        // An active lucky coin overrides every cash band with the level6 box.
        if (m_Inven.IsMagicClosetLuckyCoin == true)
        {
            m_BoxSprite.spriteName = "closet_popup_level6";
        }
        else if (m_TotalCash >= m_GradeValue[4])
        {
            m_BoxSprite.spriteName = "closet_popup_level5";
        }
        else if (m_TotalCash >= m_GradeValue[3])
        {
            m_BoxSprite.spriteName = "closet_popup_level4";
        }
        else if (m_TotalCash >= m_GradeValue[2])
        {
            m_BoxSprite.spriteName = "closet_popup_level3";
        }
        else if (m_TotalCash >= m_GradeValue[1])
        {
            m_BoxSprite.spriteName = "closet_popup_level2";
        }
        else
        {
            m_BoxSprite.spriteName = "closet_popup_level1";
        }

    }
    
    public void UseLuckyCoin()
    {
        // Blocks the coin when the player's mileage is below the price in index 5.
        if (PlayerInfo.Inst.Mileage < m_GradeValue[5])
        {
            UIManager.Inst.Popup_Message(TextEnum.MagicCloset_LuckyCoinError);
            return;
        }

        m_Inven.UseLuckyCoin(m_GradeValue[5]);
        LuckyCoinSprite();
    }

    void LuckyCoinOff()
    {
        // Passes false with the current total to the inventory UI, as opposed to the price passed
        // when the coin is used.
        m_Inven.UseLuckyCoin(m_TotalCash, false);
        LuckyCoinSprite();
    }


    void LuckyCoinSprite()
    {
        if (m_Inven.IsMagicClosetLuckyCoin == false)
        {
            m_LuckyCoinButton.normalSprite = "closet_popup_btn_lcoin";
        }
        else
        {
            m_LuckyCoinButton.normalSprite = "closet_popup_btn_lcoin_active";
        }

        BoxSprite();
    }

}
