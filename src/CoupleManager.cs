using UnityEngine;

public class CoupleManager : MonoBehaviour
{
    public static CoupleManager Inst;
}
