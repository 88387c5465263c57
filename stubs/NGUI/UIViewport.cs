// Stand-in for NGUI: fits the camera beside it to the screen area between two UI corner objects; written from the callers in src/.

using UnityEngine;

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;

	void LateUpdate()
	{
		if (sourceCamera == null || topLeft == null || bottomRight == null) return;
		Camera cam = GetComponent<Camera>();
		if (cam == null) return;
		Vector2 tl = UICamera.ScreenPositionOf(topLeft.gameObject);
		Vector2 br = UICamera.ScreenPositionOf(bottomRight.gameObject);
		float w = Mathf.Max(1, Screen.width), h = Mathf.Max(1, Screen.height);
		cam.rect = new Rect(tl.x / w, br.y / h, (br.x - tl.x) / w, (tl.y - br.y) / h);
	}
}
