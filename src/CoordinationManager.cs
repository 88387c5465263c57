using UnityEngine;

public class CoordinationManager : MonoBehaviour
{
    public static CoordinationManager Inst;
}
