// Stand-in for NGUI: the UI event camera's statics (current touch, last positions, press delegate) and the tap dispatch the player uses; written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public delegate void BoolDelegate(GameObject go, bool state);

	/// <summary>One finger or the mouse: where it is and what it is over.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		/// <summary>Movement since the last event.</summary>
		public Vector2 delta;
		public GameObject current;

		/// <summary>True when the touch is over a UI object.</summary>
		public bool isOverUI { get { return current != null; } }
	}

	/// <summary>The UI cameras, in the order they woke.</summary>
	static readonly List<UICamera> mList = new List<UICamera>();

	public static List<MouseOrTouch> activeTouches = new List<MouseOrTouch>();

	/// <summary>The UI camera sending the current event.</summary>
	public static UICamera current;

	/// <summary>The touch of the current event; null between events.</summary>
	public static MouseOrTouch currentTouch;

	public static Vector2 lastEventPosition;
	public static Vector3 lastWorldPosition;

	/// <summary>Called for every press (true) and release (false), before the object's own OnPress.</summary>
	public static BoolDelegate onPress;

	static Camera mCurrentCamera;

	public static UICamera first { get { return mList.Count > 0 ? mList[0] : null; } }

	public static Camera mainCamera
	{
		get
		{
			UICamera cam = first;
			return cam != null ? cam.cachedCamera : null;
		}
	}

	/// <summary>The camera of the current (or last) event; the main UI camera before any event.</summary>
	public static Camera currentCamera
	{
		get { return mCurrentCamera != null ? mCurrentCamera : mainCamera; }
	}

	public static bool isOverUI { get { return currentTouch != null && currentTouch.isOverUI; } }

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	void Awake()
	{
		if (!mList.Contains(this)) mList.Add(this);
	}

	void OnDestroy()
	{
		mList.Remove(this);
	}

	/// <summary>Sends the message to the object, as NGUI does for every event; nothing is sent to an inactive object.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// A tap on the object, as a finger would make it: press, release, then click. The object gets OnPress(true),
	/// OnPress(false) and OnClick, so its UIButton runs onClick (when enabled) and its UIEventListener its delegates.
	/// currentTouch, current and the last positions are set while it runs. False when the object is missing, inactive, or
	/// out of a tap's reach (its collider off, not seen, or under another collider drawn above it).
	/// </summary>
	public static bool StandInClick(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		// A tap reaches an object only through a collider that is on (one the game switched off is not hit).
		foreach (Collider collider in go.GetComponents<Collider>())
			if (!collider.enabled) return false;
		if (!IsSeen(go) || CoveredBy(go) != null) return false;

		MouseOrTouch touch = new MouseOrTouch();
		touch.current = go;
		touch.pos = ScreenPositionOf(go);

		current = first;
		mCurrentCamera = mainCamera;
		currentTouch = touch;
		activeTouches.Add(touch);
		lastEventPosition = touch.pos;
		lastWorldPosition = go.transform.position;
		try
		{
			if (onPress != null) onPress(go, true);
			Notify(go, "OnPress", true);
			if (onPress != null) onPress(go, false);
			Notify(go, "OnPress", false);
			Notify(go, "OnClick", null);
		}
		finally
		{
			activeTouches.Remove(touch);
			currentTouch = null;
			current = null;
		}
		return true;
	}

	/// <summary>
	/// Whether a person sees the object, so a tap can reach it: not when its own widget is off, nor when it or a widget above it is
	/// transparent (alpha 0; NGUI multiplies a widget's alpha down the hierarchy, its finalAlpha), nor when a panel it is
	/// drawn in, its own or one above, is (a window hidden by its panel's alpha), nor when its position tween has left it off the screen.
	/// </summary>
	public static bool IsSeen(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			foreach (UIWidget widget in t.gameObject.GetComponents<UIWidget>())
				if (widget.enabled ? widget.alpha <= 0f : t == go.transform) return false;
			foreach (UIPanel panel in t.gameObject.GetComponents<UIPanel>())
				if (panel.alpha <= 0f) return false;
			// A window its position tween has slid off the screen and left there (a slide-in menu that is out).
			foreach (TweenPosition slide in t.gameObject.GetComponents<TweenPosition>())
				if (!slide.enabled && OffScreen(ScreenPositionOf(t.gameObject))) return false;
		}
		return true;
	}

	static bool OffScreen(Vector2 at)
	{
		return at.x < 0f || at.x > Screen.width || at.y < 0f || at.y > Screen.height;
	}

	/// <summary>
	/// Which other window's collider takes the tap first: NGUI sends it to the top-most collider under the finger, so a
	/// box collider that is on, in a panel drawn above the object's (a greater depth) and over its place, catches it (a
	/// screen-wide one such as the loading screen's keeps every tap from what lies under it). The window of that collider, or null.
	/// </summary>
	public static GameObject CoveredBy(GameObject go)
	{
		Vector2 at = ScreenPositionOf(go);
		int depth = PanelDepth(go.transform);
		Transform window = Window(go.transform);
		foreach (BoxCollider box in FindObjectsOfType<BoxCollider>())
		{
			GameObject other = box.gameObject;
			// NGUI passes over the collider of a widget that is not seen; a collider without a widget is hit as it is.
			if (!box.enabled || !other.activeInHierarchy || Window(other.transform) == window || PanelDepth(other.transform) <= depth
				|| (other.GetComponents<UIWidget>().Length > 0 && !IsSeen(other))) continue;
			Vector2 centre = ScreenPositionOf(other) + new Vector2(box.center.x, box.center.y);
			if (Mathf.Abs(at.x - centre.x) <= box.size.x * 0.5f && Mathf.Abs(at.y - centre.y) <= box.size.y * 0.5f) return Window(other.transform).gameObject;
		}
		return null;
	}

	/// <summary>The window an object belongs to: its ancestor that is a child of a UI root (the object itself at the top).</summary>
	static Transform Window(Transform t)
	{
		while (t.parent != null && t.parent.gameObject.GetComponents<UIRoot>().Length == 0) t = t.parent;
		return t;
	}

	/// <summary>The depth of the panel that draws the object: the nearest one up the hierarchy (0 where there is none).</summary>
	static int PanelDepth(Transform t)
	{
		for (; t != null; t = t.parent)
			foreach (UIPanel panel in t.gameObject.GetComponents<UIPanel>())
				return panel.depth;
		return 0;
	}

	/// <summary>Screen position of an object under a UI root (one UI unit a pixel, the root at the screen's centre).</summary>
	internal static Vector2 ScreenPositionOf(GameObject go)
	{
		Vector3 p = go.transform.position;
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		if (root != null) p = root.transform.InverseTransformPoint(p);
		return new Vector2(Screen.width * 0.5f + p.x, Screen.height * 0.5f + p.y);
	}
}
