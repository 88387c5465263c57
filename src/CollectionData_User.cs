/*
 * Tracks which slots of one CollectionData the user has filled, as one bool per slot, and passes
 * through the definition's name, bonus and items. State is loaded either from a bitmask through
 * ChangeState or from a ready array through SetState. IsComplete is a cached flag that only
 * SetState and ResetState update.
 */
using UnityEngine;

public class CollectionData_User {
	private CollectionData Data;
	private bool[] State;
	private bool m_isComplete;

	public CollectionData_User (CollectionData data) {
		Data = data;
		State = new bool[Data.ItemCount];
	}

	public bool IsComplete {
		get {
			return m_isComplete;
		}
	}

	public int ItemCount {
		get {
			return Data.ItemCount;
		}
	}

	public int ActiveCount {
		get {
			int value = 0;
			for(int i = 0; i < State.Length; i++) {
				if(State[i]) {
					value += 1;
				}
			}
			return value;
		}
	}
	
	public CollectionBonus BonusType {
		get {
			return Data.BonusType;
		}
	}

	public float BonusValue {
		get {
			return Data.BonusValue;
		}
	}

	public uint UID {
		get {
			return Data.UID;
		}
	}

	public string CollectionName {
		get {
			return Data.CollectionName;
		}
	}

	/// <summary>
	/// Recomputed from the slot flags on every read, unlike IsComplete; a collection with no slots
	/// counts as complete.
	/// </summary>
	public bool Complete {
		get {
			for(int i = 0; i < State.Length; i++) {
				if(!State[i]) {
					return false;
				}
			}

			return true;
		}
	}

	public bool GetState(int _slot) {
		if(Data.ItemCount <= _slot) {
			DEBUG.Log(string.Format("컬렉션({0})에 해당하는 슬롯({1})이 없습니다.", Data.UID, _slot));
			return false;
		}
		return State[_slot];
	}

	public void ChangeState(uint _state) {
		// The completion message shows only when the cached flag is still false and every slot's
		// bit reads as set, and this method does not change the cached flag.
		bool bComplete = !m_isComplete;

		uint value = _state;
		for(int i = 0; i < ItemCount; i++) {
			State[i] = CustomFunction.ReadBit(value, i);
			if(!State[i]) {
				bComplete = false;
			}
		}

		if(bComplete) {
			UIManager.Inst.Popup_Message(TextEnum.Collection_CompleteMessage, new object[] { Data.CollectionName });
			EventHub.SystemMessage(TextManager.Inst.GetText(TextEnum.Collection_CompleteMessage, new string[] { Data.CollectionName }));
		}
	}

	/// <summary>
	/// Keeps the given array itself rather than a copy, so it must hold at least ItemCount entries;
	/// the flag ends true only if every slot is set.
	/// </summary>
	public void SetState(bool[] _state) {
		State = _state;
		m_isComplete = true;
		for(int i = 0; i < ItemCount; i++) {
			if(!State[i]) {
				m_isComplete = false;
				return;
			}
		}
	}

	public void ResetState() {
		m_isComplete = false;
		for(int i = 0; i < ItemCount; i++) {
			State[i] = false;
		}
	}

	/// <summary>
	/// Uses the gender that CollectionManager currently reports.
	/// </summary>
	public ItemInfo GetItem( int _slot ) {
		return Data.GetItem(_slot, CollectionManager.Inst.GetNowGender());
	}

	public ItemInfo GetItem( int _slot ,GENDER _gender ) {
		return Data.GetItem(_slot, _gender);
	}
}
