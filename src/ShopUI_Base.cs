using UnityEngine;
using System.Collections.Generic;

public class ShopUI_Base : MonoBehaviour
{
    protected virtual void Awake() { }
    public virtual List<ItemTableClass> Filter() { return null; }
}
