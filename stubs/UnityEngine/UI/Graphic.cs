// Stand-in for the Unity engine (UnityEngine.UI): base of the drawn UI parts; keeps its color, nothing is drawn.
// Written from the callers in src/, not from Unity.

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
