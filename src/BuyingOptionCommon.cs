using UnityEngine;

public class BuyingOptionCommon : MonoBehaviour
{
}
