/*
 * Empty MonoBehaviour with only a parameterless constructor and no behaviour.
 */
using UnityEngine;

public class MaxHeightChecker : MonoBehaviour
{


    public MaxHeightChecker()
    {

    }
}
