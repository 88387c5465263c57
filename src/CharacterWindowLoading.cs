using UnityEngine;

public class CharacterWindowLoading : MonoBehaviour
{
}
