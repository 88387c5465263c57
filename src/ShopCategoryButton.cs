/*
 * Holds the FILTER_TYPE a shop category button stands for.
 */
using UnityEngine;

public class ShopCategoryButton : MonoBehaviour 
{
	public FILTER_TYPE Type;
}
