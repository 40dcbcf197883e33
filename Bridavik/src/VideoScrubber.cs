/*
 * A progress bar that can take focus: focus eases it to double height and blur eases it back.
 * SetProgress passes the play position to its material's _PlayProgress property.
 */
using UnityEngine;


public class VideoScrubber : MonoBehaviour, IFocusable {
    Material m;

    Vector3 baseScale;
    Vector3 focusScale;


    float targetScale;
    float scale;

    private void Awake() {
        // Renderer.material gives this renderer its own material instance, so the progress value
        // affects only this bar.
        m = GetComponent<Renderer>().material; 
        baseScale = transform.localScale;
        focusScale = transform.localScale;
        focusScale.y *= 2;
    }

    private void Update() {
        // Covers 20% of the remaining gap each frame, so going from 0 toward 1 passes 0.2 and then
        // 0.36; the speed depends on frame rate.
        scale += ( targetScale - scale ) * 0.2f;
        transform.localScale = Vector3.Lerp( baseScale, focusScale, scale );
    }

    public void SetProgress( float t ) {
        m.SetFloat("_PlayProgress", t);
    }

    public void SetLoadProgress( float t ) {
    }

    public void CreateTab( float delay = 0 ) {
    }

    public void DestroyTab( float delay = 0 ) {
    }

    /// <summary>
    /// Update eases scale toward this target, so the height grows over several frames.
    /// </summary>
    public void Focus() {
        targetScale = 1;
    }

    public void Blur() {
        targetScale = 0;
    }

    public Vector3 position { 
        get { return transform.position; }
    }


}
