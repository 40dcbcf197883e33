/*
 * Keeps one persistent render mode object: the first to start claims the static instance, later
 * ones destroy their GameObject, and the claimant then waits for the base startup.
 */
using UnityEngine;
using System.Collections;

public class CameraRenderMode : CameraRenderModePlatforms {

    public static CameraRenderMode instance = null;

    protected override IEnumerator Start() {
        if (instance == null) {
            instance = this;
        }
        else {
            Destroy(gameObject);
            yield break;
        }

        DontDestroyOnLoad(this);

        yield return StartCoroutine(base.Start());
    }
}
