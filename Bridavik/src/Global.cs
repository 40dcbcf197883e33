/*
 * Static helpers for easing, linear remapping, a shared color, and placing an object level with
 * the camera in front of where it faces.
 */
using UnityEngine;

public class Global
{
    public static float smootherStep(float t)
    {
        // Computes 6t⁵ − 15t⁴ + 10t³: 0 at t=0, 0.5 at 0.5, 1 at 1, with flat first and second
        // derivatives at both ends. t is not clamped.
        return t * t * t * (t * (6f * t - 15f) + 10f);
    }

    public static float map(float oldMin, float oldMax, float newMin, float newMax, float value)
    {
        // Example: map(0, 10, 0, 100, 2.5) = 25. Values outside the old range extrapolate, and
        // oldMin == oldMax gives Infinity or NaN.
        return (((value - oldMin) / (oldMax - oldMin)) * (newMax - newMin)) + newMin;
    }

    /// <summary>
    /// Same formula as map, with the value passed first.
    /// </summary>
    public static float RemapValue(float value, float low1, float high1, float low2, float high2)
    {
        return low2 + (value - low1) * (high2 - low2) / (high1 - low1);
    }

    public static Color bridavikColor = new Color(62f / 255f, 182f / 255f, 182f / 255f);

    public static void CenterObjectWhereUserIsFacingWithCamAtDistance(Camera cam, float distance, Transform transformToRotate) {
		Ray camRay = new Ray ();
		camRay.direction = cam.transform.forward;
		camRay.origin = cam.transform.position;
		// The point is flattened to camera height, and a second ray rescales it to exactly
		// distance horizontally. For example, looking 60° down with distance 2, the first point
		// lies 1 unit out and the final one 2.
		Vector3 camCastPos = camRay.GetPoint(distance);
		
		camCastPos.y = cam.transform.position.y;
		
		Ray camCastRay = new Ray ();
		camCastRay.origin = cam.transform.position;
		camCastRay.direction = camCastPos - camCastRay.origin;
		camCastPos = camCastRay.GetPoint(distance);
		
		camCastPos.y = cam.transform.position.y;
		
		transformToRotate.position = camCastPos;
		transformToRotate.LookAt(cam.transform);
		// The object and camera share a height, so LookAt stays level. The 180° yaw then turns its
		// forward axis away from the camera.
		transformToRotate.Rotate(Vector3.up, 180f, Space.Self);
	}
}
