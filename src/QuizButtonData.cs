/*
 * A MonoBehaviour that stores a single integer, intData, defaulting to zero.
 */
using UnityEngine;

public class QuizButtonData : MonoBehaviour
{
    public int intData = 0;
}
