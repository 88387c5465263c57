using UnityEngine;

public class CharacterWindowUI_Slide : MonoBehaviour
{
}
