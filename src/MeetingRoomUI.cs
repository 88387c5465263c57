using UnityEngine;

public class MeetingRoomUI : MonoBehaviour
{
}
