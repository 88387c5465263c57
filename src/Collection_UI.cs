using UnityEngine;

public class Collection_UI : MonoBehaviour
{
}
