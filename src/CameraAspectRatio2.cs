/*
 * Letterboxes or pillarboxes the camera once in Start so its viewport keeps the Width:Height
 * aspect, centred in the window; later resolution changes are not picked up.
 */
using UnityEngine;

public class CameraAspectRatio2 : MonoBehaviour
{

	public float Width = 1280f;
	public float Height = 720f;
	
	void Start()
	{
		float targetaspect = Width / Height;
		float windowaspect = (float)Screen.width / (float)Screen.height;
		// Below 1 the window is relatively narrower: a 4:3 window against 1280x720 gives
		// 1.333/1.778 = 0.75, so height 0.75 and y 0.125.
		float scaleheight = windowaspect / targetaspect;
		
		Camera camera = GetComponent<Camera>();
		
		if (scaleheight < 1.0f)
		{
			Rect rect = camera.rect;
			
			rect.width = 1.0f;
			rect.height = scaleheight;
			rect.x = 0;
			rect.y = (1.0f - scaleheight) / 2.0f;
			
			camera.rect = rect;
		}
		else // add pillarbox
		{
			float scalewidth = 1.0f / scaleheight;
			
			Rect rect = camera.rect;
			
			rect.width = scalewidth;
			rect.height = 1.0f;
			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.y = 0;
			
			camera.rect = rect;
		}
	}
}
