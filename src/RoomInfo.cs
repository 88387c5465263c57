public class RoomInfo : UnityEngine.MonoBehaviour {}
