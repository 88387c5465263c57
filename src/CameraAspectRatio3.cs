/*
 * Start here only adjusts the vertical extent of the viewport, leaving the camera's x and width as
 * they are, so a viewport already placed horizontally keeps its place.
 */
using UnityEngine;

public class CameraAspectRatio3 : CameraAspectRatio2
{
    void Start()
    {
        float targetaspect = Width / Height;
        float windowaspect = (float)Screen.width / (float)Screen.height;
        float scaleheight = windowaspect / targetaspect;

        Camera camera = GetComponent<Camera>();

        if (scaleheight < 1.0f)
        {
            Rect rect = camera.rect;

            // rect is a copy of camera.rect, so this assignment and the one for x leave width and
            // x unchanged.
            rect.width = camera.rect.width;
            rect.height = scaleheight;
            rect.x = camera.rect.x;
            rect.y = (1.0f - scaleheight) / 2.0f;

            camera.rect = rect;
        }
        else
        {
            Rect rect = camera.rect;

            rect.width = camera.rect.width;
            rect.height = 1.0f;
            rect.x = camera.rect.x;
            rect.y = 0;

            camera.rect = rect;
        }
    }
}
