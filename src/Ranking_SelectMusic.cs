using UnityEngine;

public class Ranking_SelectMusic : MonoBehaviour
{
}
