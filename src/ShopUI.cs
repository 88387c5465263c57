using UnityEngine;

public class ShopUI : ShopUI_Base
{
}
