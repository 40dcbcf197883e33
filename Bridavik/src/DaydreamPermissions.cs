/*
 * Creates the Permissions singleton on Awake, then a coroutine waits two frames before asking it
 * to request permissions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BRIDAVIKControllerSystem;

public class DaydreamPermissions : MonoBehaviour {

    void Awake()
    {
        Permissions.Create();
        StartCoroutine(DoPermissions());
    }

    IEnumerator DoPermissions()
    {
        yield return null;
        yield return null;
        Permissions.Instance.RequestPermissions();
        yield return null;
    }
}
