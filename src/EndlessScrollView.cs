/*
 * Holds four edge transforms and an orientation flag, with no behavior of its own.
 */
using UnityEngine;

public class EndlessScrollView : MonoBehaviour 
{
	public Transform TopObj;
	public Transform OverTopObj;
	public Transform BottomObj;
	public Transform OverBottomObj;

	public bool IsHorizental;
}
