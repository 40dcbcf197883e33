/*
 * Holds zoom limits of 30 to 60, a speed and a last rotation; it declares no methods.
 */
using UnityEngine;

public class CameraSixAxisController : MonoBehaviour {

    int playerId;
    public static CameraSixAxisController instance = null;
    private Camera cam;

    int maxZoom = 60;
    int minZoom = 30;

    float speed = 1.25f;

    public Quaternion LastRotation;

}
