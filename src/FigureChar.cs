/*
 * Holds one character's look: the figure, body parts, an outfit set and accessories. Write-only
 * properties take IDs, look each up through ItemManager.Item, log and drop any ID that has no
 * item, then store what was found. Accessories are kept twice: m_Acc holds one item per accessory
 * type, and m_AccList holds their IDs, so the setters remove a replaced item's ID to keep the two
 * in step. FigureChar_Slot stores slot values the same way, with -1 meaning unset.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Beebyte.Obfuscator;


[System.Serializable]
[SkipRename]
public class FigureChar
{
	// コスキャラ決定データ
	public FIGURE m_Figure;
	public SET_TYPE m_SetType;

	public int m_BroochID;

	/// <summary>
	/// -1 means no part is chosen; SetPart overwrites the field that matches the part's type.
	/// </summary>
	public int m_Hair = -1;
	public int m_Face = -1;
	public int m_Tunic = -1;
	public int m_Pants = -1;
	public int m_Shoes = -1;
	public int m_Set = -1;

	/// <summary>
	/// One entry per accessory type, and m_AccList mirrors its IDs, so any change must update both.
	/// </summary>
	public Dictionary<ACCESSORY_TYPE, AccessoryInfo> m_Acc = new Dictionary<ACCESSORY_TYPE, AccessoryInfo>();
	public List<int> m_AccList = new List<int>();

	public string m_Rare1 = string.Empty;
	public string m_Rare2 = string.Empty;
	
	public int AccCount
	{
		get{	return m_AccList.Count;		}
	}

	// ライドしているかどうか
	public int GetRideID()
	{
		// Returns the ID of the first riding or dual-riding accessory found, or -1 when there is
		// none; AddAcc removes one riding type when the other is added.
		foreach ( var info in m_Acc.Values )
		{
			if( info.Type == ACCESSORY_TYPE.RIDING || 
				info.Type == ACCESSORY_TYPE.DUALRIDING )
			{
				return info.ID;
			}
		}

		return -1;
	}

	/// <summary>
	/// Gives the dual-ride animation file name, or an empty string when no dual-riding accessory is
	/// stored.
	/// </summary>
	public string GetDualRideName()
	{
		foreach ( var info in m_Acc.Values )
		{
			if( info.Type == ACCESSORY_TYPE.DUALRIDING)
			{
				return info.AniFilename;
			}
		}

		return string.Empty;
	}


	public GENDER Gender
	{
		get	{ return CustomFunction.GetGender(m_Figure);	}
	}

	public AccessoryInfo[] GetAcc()
	{
		// Copies into a new array, so callers get a snapshot that does not change with m_Acc.
		AccessoryInfo[] info = new AccessoryInfo[m_Acc.Count];
		m_Acc.Values.CopyTo(info, 0);
		return info;
	}

	public int[] GetAll_AccID()
	{
		int[] result = new int[m_AccList.Count];
		m_AccList.CopyTo(result);
		return result;
	}

	public int AddAcc
	{
		set
		{
			// ID 0 is ignored without any log.
			if( value == 0 ) {
				return;
			}

			var info = ItemManager.Item.GetAccItem(value);
			if( info == null)
			{
				DEBUG.Log("해당하는 악세사리가 없습니다. : " + value);
				return;
			}
			// Adding a dual ride removes a single ride from both collections, and adding a single
			// ride removes a dual ride, so after AddAcc the two never coexist.
			if( info.Type == ACCESSORY_TYPE.DUALRIDING && m_Acc.ContainsKey(ACCESSORY_TYPE.RIDING) ) {
				if( m_AccList.Contains(m_Acc[ACCESSORY_TYPE.RIDING].ID) ) {
					m_AccList.Remove(m_Acc[ACCESSORY_TYPE.RIDING].ID);
				}
				m_Acc.Remove(ACCESSORY_TYPE.RIDING);
			}
			else if( info.Type == ACCESSORY_TYPE.RIDING && m_Acc.ContainsKey(ACCESSORY_TYPE.DUALRIDING) ) {
				if( m_AccList.Contains(m_Acc[ACCESSORY_TYPE.DUALRIDING].ID) ) {
					m_AccList.Remove(m_Acc[ACCESSORY_TYPE.DUALRIDING].ID);
				}
				m_Acc.Remove(ACCESSORY_TYPE.DUALRIDING);
			}
			else if( info.Type == ACCESSORY_TYPE.RARE_1 ) {
				// Rare accessories also cache their animation file name, which ResetAcc clears;
				// the brooch ID is kept there too but ResetAcc does not clear it.
				m_Rare1 = info.AniFilename;
			}
			else if( info.Type == ACCESSORY_TYPE.RARE_2 ) {
				m_Rare2 = info.AniFilename;
			}
			else if( info.Type == ACCESSORY_TYPE.BROOCH)
			{
				m_BroochID = info.ID;
			}

			// Replacing a type first drops the old ID from m_AccList; for example, adding IDs 12
			// then 15 of the same type leaves only 15.
			if( m_Acc.ContainsKey(info.Type) )
			{
				//このAcctypeがもう入っていたら入れ替え！！

				//● List削除
				if( m_AccList.Contains(m_Acc[info.Type].ID) == true ) {
					m_AccList.Remove( m_Acc[info.Type].ID );
				}

				//● コレクション差し替え
				m_Acc[info.Type] = info;
			}
			else
			{
				//無かったら追加
				m_Acc.Add(info.Type, info);
			}
			

			// Prevents a duplicate when the same ID is added again.
			if( m_AccList.Contains(value) == false )
			{
				m_AccList.Add(value);
			}
		}
	}

	public int SetPart
	{
		set
		{
			// A part whose type matches no case is looked up but stored nowhere.
			var info = ItemManager.Item.GetPartsItem(value);
			if( info == null)
			{
				DEBUG.Log("해당하는 파츠가 없습니다. : " + value);
				return;
			}

			switch( info.Type )
			{
				case PARTS_TYPE.PART_FACE:
					m_Face = value;
					break;
				case PARTS_TYPE.PART_HAIR:
					m_Hair = value;
					break;
				case PARTS_TYPE.PART_TUNIC:
					m_Tunic = value;
					break;
				case PARTS_TYPE.PART_PANTS:
					m_Pants = value;
					break;
				case PARTS_TYPE.PART_SHOES:
					m_Shoes = value;
					break;
			}
		}
	}

	public int SetSet
	{
		set
		{
			var info = ItemManager.Item.GetSetItem(value);
			if( info == null)
			{
				DEBUG.Log("해당하는 세트가 없습니다. : " + value);
				return;
			}

			// m_SetType is copied from the set item, so the two fields agree after a successful
			// call.
			m_Set = value;
			m_SetType = info.Type;
		}
	}

	public AccessoryInfo AddAccInfo
	{
		set
		{
			// Same replace-by-type logic as AddAcc, but it takes the info directly, with no
			// lookup, no riding exclusion and no rare or brooch caching.
			AccessoryInfo info = value;
			if( m_Acc.ContainsKey(info.Type) )
			{
				//このAcctypeがもう入っていたら入れ替え！！

				//● List削除
				if( m_AccList.Contains(m_Acc[info.Type].ID) == true ) {
					m_AccList.Remove( m_Acc[info.Type].ID );
				}

				//● コレクション差し替え
				m_Acc[info.Type] = info;
			}
			else
			{
				//無かったら追加
				m_Acc.Add(info.Type, info);
			}
			

			if( m_AccList.Contains(info.ID) == false )
			{
				m_AccList.Add(info.ID);
			}
		}
	}
	
	public void ResetAcc()
	{
		// m_BroochID and the part and set fields are left unchanged.
		m_Acc.Clear();
		m_AccList.Clear();
		m_Rare1 = string.Empty;
		m_Rare2 = string.Empty;
	}
}

// スロット番号
public class FigureChar_Slot
{
	// コスキャラ決定データ
	public FIGURE m_Figure;
	public SET_TYPE m_SetType;

	// スロット番号
	public int m_HairSlot = -1;
	public int m_FaceSlot = -1;
	public int m_TunicSlot = -1;
	public int m_PantsSlot = -1;
	public int m_ShoesSlot = -1;
	public int m_SetSlot = -1;
	/// <summary>
	/// Maps each accessory type to the last slot value given for it.
	/// </summary>
	public Dictionary<ACCESSORY_TYPE,int> m_Acc = new Dictionary<ACCESSORY_TYPE, int>();

	public void Clear()
	{
		// Restores the same unset values the field initializers use.
		m_Figure = FIGURE.NONE;
		m_HairSlot = -1;
		m_FaceSlot = -1;
		m_TunicSlot = -1;
		m_PantsSlot = -1;
		m_ShoesSlot = -1;
		m_SetSlot = -1;
		m_SetType = SET_TYPE.NONE;
		m_Acc.Clear();
	}


	public int AddAcc
	{
		set
		{
			// There is no zero or null check here, so the accessory type comes straight from the
			// lookup result.
			var info = ItemManager.Item.GetAccItem_Slot(value);

			if( m_Acc.ContainsKey(info.Type) )
			{
				m_Acc[info.Type] = value;
			}
			else
			{
				m_Acc.Add(info.Type, value);
			}
		}
	}


}
