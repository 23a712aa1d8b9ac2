/*
 * Letterboxes or pillarboxes the camera viewport to keep a 1080 by 1920 aspect. On a 1080x2400
 * screen scaleHeight is 0.45 / 0.5625 = 0.8, so the view uses 80% of the height, centred with y =
 * 0.1. On a wider screen the width shrinks instead and the view is centred horizontally.
 */
using UnityEngine;

public class ControllingCameraAspectScript : MonoBehaviour
{
    void Start()
    {
        float targetWidth = 1080f;
        // Canvas Scaler setting: Reference Resolution

        float targetHeight = 1920f;
        // Canvas Scaler setting: Reference Resolution

        float targetAspect = targetWidth / targetHeight;

        float windowAspect = (float)Screen.width / Screen.height;
        float scaleHeight = windowAspect / targetAspect;

        Camera camera = GetComponent<Camera>();
        if (scaleHeight < 1)
        {
            Rect rect = camera.rect;
            rect.width = 1;
            rect.height = scaleHeight;
            rect.x = 0;
            rect.y = (1 - scaleHeight) / 2;
            camera.rect = rect;
        }
        else
        {
            float scaleWidth = 1 / scaleHeight;
            Rect rect = camera.rect;
            rect.width = scaleWidth;
            rect.height = 1;
            rect.x = (1 - scaleWidth) / 2;
            rect.y = 0;
            camera.rect = rect;
        }
    }
}
