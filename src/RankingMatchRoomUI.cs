using UnityEngine;

public class RankingMatchRoomUI : MonoBehaviour
{
}
