using UnityEngine;

public class ItemSlot : MonoBehaviour
{
    protected virtual void Awake() { }
    protected virtual void Start() { }
    protected virtual void OnDestroy() { }
    public virtual void Focus() { }
    public virtual void FocusMessege() { }
    public virtual void SetInfo(ItemTableClass _item) { }
    public virtual bool PurchasedItem(int _itemID, TABLE_TYPE _type) { return false; }
}
