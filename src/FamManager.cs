using UnityEngine;

public class FamManager : MonoBehaviour
{
    public static FamManager Inst;
}
