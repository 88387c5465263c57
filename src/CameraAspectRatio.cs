/*
 * Fits the attached camera's viewport to a centred 16:9 area by letterboxing or pillarboxing,
 * recomputed in Awake after caching the Camera that RequireComponent guarantees, and again on
 * every OnEnable.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraAspectRatio : MonoBehaviour
{
	private Camera m_Cam;
	
	void Awake ()
	{
		m_Cam = this.GetComponent<Camera> ();
		UpdateAspectRatio ();
	}
	
	void OnEnable ()
	{
		UpdateAspectRatio ();
	}
	
	void UpdateAspectRatio ()
	{
		double rangeBase = 16d / 9d;
		double rangeValue = ((double)Screen.width / (double)Screen.height);
		
		// Screens narrower than 16:9 keep full width; at 1280x1024 the ratio is 1, height is
		// 720/1024 ≈ 0.703 and y ≈ 0.148.
		if (rangeBase > rangeValue)
		{
            Rect rect = new Rect();

            double ratio = (double)(Screen.width / 1280d);

            rect.width = 1;
            rect.height = (float)(720d * ratio/ Screen.height);
            rect.x    = 0;
            rect.y    = (1-rect.height)*0.5f; 

            m_Cam.rect = rect;
        }
		else
		{
			// Get the value, use formula to get ratio!
			
            Rect rect = new Rect();

            // At 2560x1080 the ratio is 1.5, which gives width 1920/2560 = 0.75 and x = 0.125.
            double ratio = (double)(Screen.height / 720d);
            rect.width  = (float)(1280d * ratio/ Screen.width);
            rect.height = 1f;
            rect.x      = (1-rect.width)*0.5f;
            rect.y      = 0f;

            m_Cam.rect = rect;
        }
	}
}
