/*
 * Gives the world-space box an orthographic camera views, centred on the camera, with zero depth.
 */
using UnityEngine;

static public class CameraExtensions
{
    public static Bounds OrthographicBounds(this Camera camera)
    {
        float screenAspect = (float)Screen.width / (float)Screen.height;
        // Orthographic size is half the view height, so size 5 gives height 10.
        float cameraHeight = camera.orthographicSize * 2;
        
        Bounds bounds = new Bounds(camera.transform.position, new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
        return bounds;
    }
}
