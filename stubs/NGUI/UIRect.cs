// Stand-in for NGUI: the base of widgets and panels (an alpha and a cached transform); written from the callers in src/.

using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	public Transform cachedTransform { get { return transform; } }
}
