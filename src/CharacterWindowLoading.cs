using UnityEngine;

public class CharacterWindowLoading : MonoBehaviour
{
    public static CharacterWindowLoading Inst;
}
