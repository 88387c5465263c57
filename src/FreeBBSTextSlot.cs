using UnityEngine;

public class FreeBBSTextSlot : MonoBehaviour
{
}
