using UnityEngine;

public class RankingManager : MonoBehaviour
{
}
