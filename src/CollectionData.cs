/*
 * Holds one collection's fixed definition, which is parallel per-gender arrays of item IDs and
 * table types plus the bonus it grants, and resolves a slot to an ItemInfo for a given gender
 * through ItemManager.
 */
using UnityEngine;

[System.Serializable]
[Beebyte.Obfuscator.SkipRename]
public class CollectionData {
	private uint m_UID;
	private string m_CollectionName = string.Empty;
	private int m_Count;
	private int[] m_FemaleItemID;
	private TABLE_TYPE[] m_FemaleItemType;
	private int[] m_MaleItemID;
	private TABLE_TYPE[] m_MaleItemType;
	private CollectionBonus m_BonusType;
	private float m_BonusValue;
	public CollectionData (uint _uid, string _CollName, int _count, int[] _maleItemID, TABLE_TYPE[] _maleIttemType, int[] _femaleItemID, TABLE_TYPE[] _femaleItemType, CollectionBonus _bonusType, float _bonusValue) {
		m_UID = _uid;
		m_CollectionName = _CollName;
		m_Count = _count;
		m_MaleItemID = _maleItemID;
		m_MaleItemType = _maleIttemType;
		m_FemaleItemID = _femaleItemID;
		m_FemaleItemType = _femaleItemType;
		m_BonusType = _bonusType;
		m_BonusValue = _bonusValue;
	}

	public uint UID {
		get {
			return m_UID;
		}
	}

	public string CollectionName {
		get {
			return m_CollectionName;
		}
	}

	public CollectionBonus BonusType {
		get {
			return m_BonusType;
		}
	}

	public float BonusValue {
		get {
			return m_BonusValue;
		}
	}

	/// <summary>
	/// The slot count comes from the male ID array alone, but GetItem reads the female arrays with
	/// the same slot index, so they need at least this many entries.
	/// </summary>
	public int ItemCount {
		get {
			return m_MaleItemID.Length;
		}
	}

	public ItemInfo GetItem( int _slot, GENDER _gender ) {
		// A slot at or past ItemCount logs the collection UID and slot and returns null.
		if(_slot >= ItemCount) {
			DEBUG.Log(string.Format("컬렉션({0})에 해당하는 슬롯({1})이 없습니다.", m_UID, _slot));
			return null;
		}

		// Any gender other than MALE reads the female arrays.
		if(_gender == GENDER.MALE) {
			return ItemManager.Item.GetItemInfo(m_MaleItemType[_slot], m_MaleItemID[_slot]);
		}else {
			return ItemManager.Item.GetItemInfo(m_FemaleItemType[_slot], m_FemaleItemID[_slot]);
		}
	}
}
