public class Singleton<T> : UnityEngine.MonoBehaviour where T : UnityEngine.MonoBehaviour { public static T Inst; }
public class ItemTable { }
