/*
 * Applies the same letterbox and pillarbox sizing in Start, but can confine the camera to the left
 * or right half of the kept area, as chosen by screenType.
 */
using UnityEngine;

public class CameraAspectRatio4 : CameraAspectRatio2
{
	public enum ScreenType
	{
		Full,
		HalfLeft,
		HalfRight,
	}
	
	public ScreenType screenType = ScreenType.Full;
	
	void Start()
	{
		float targetaspect = Width / Height;
		float windowaspect = (float)Screen.width / (float)Screen.height;
		float scaleheight = windowaspect / targetaspect;
		
		Camera camera = GetComponent<Camera>();
		
		if (scaleheight < 1.0f)
		{
			Rect rect = camera.rect;

            rect.x       = 0;
			if (screenType == ScreenType.HalfRight)
			{
                rect.x = 0.5f;
			}
			
            rect.y     = (1.0f - scaleheight) / 2.0f;
            
			rect.width = 1.0f;
			// Both half modes use width 0.5; HalfLeft keeps x at 0 and HalfRight starts at 0.5.
			if (screenType != ScreenType.Full)
			{
				rect.width = 0.5f;
			}
			rect.height = scaleheight;
			
			camera.rect = rect;
		}
		else // add pillarbox
		{
            float scalewidth = 1.0f / scaleheight;

			Rect rect = camera.rect;
			
			rect.x = (1.0f - scalewidth) / 2.0f;
			if (screenType == ScreenType.HalfRight)
			{
				// The halves split the centred pillar: with scalewidth 0.75, x is 0.125 for the
				// left half or 0.5 for the right, and width is 0.375.
				rect.x += scalewidth / 2.0f;
			}
			rect.y = 0;
			
            rect.width =  scalewidth;
			if (screenType != ScreenType.Full)
			{
				rect.width /= 2f;
			}
			
			rect.height = 1.0f;
               
			
			camera.rect = rect;
		}
	}
}
