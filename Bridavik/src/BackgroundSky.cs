/*
 * Sets the sky material's _Brightness from how squarely transform c faces toward the sun and from
 * a 0–1 detailOrGrid blend. Grid-state events start a half-second eased tween of that blend, each
 * step calling Fade.
 */
using UnityEngine;

public class BackgroundSky : MonoBehaviour {

	public Material m;
	public Transform sun;
	public Transform c;
	public float detailOrGrid;

	public void Fade()
	{
		// offset falls from 0.55 at detailOrGrid 0 to 0.1 at 1. With c facing straight into the
		// sun, dotProd is 2, so brightness runs from 3 × 0.55 = 1.65 down to 0.3.
		float offset = .1f + (.45f - (detailOrGrid * .45f));
		float lumFactor = 1;
		float dotProd = 1 + Vector3.Dot (c.forward.normalized, -sun.forward.normalized);
		m.SetFloat ("_Brightness", (lumFactor + dotProd) * offset);
	}

	void Start () {
		m.SetFloat ("_Brightness", 1);
		CanvasBasedGrid.OnChangedGridState += OnChangedGridScene;
	}

	void OnDestroy(){
		CanvasBasedGrid.OnChangedGridState -= OnChangedGridScene;
	}
	
	void Update () {
    
	}

	public void OnChangedGridScene(CanvasBasedGrid.GridState newGridState)
	{
		if (newGridState == CanvasBasedGrid.GridState.isTweeningToDetail) {
			// Each step of the tween sets detailOrGrid and recomputes the brightness through Fade.
			LeanTween.value(this.gameObject, OnUpdateDetailOrGrid, 0 ,1, 0.5f).setEase(LeanTweenType.easeInOutCubic);
		}else if (newGridState == CanvasBasedGrid.GridState.isTweeningToGrid) {
			LeanTween.value(this.gameObject, OnUpdateDetailOrGrid, 1 ,0, 0.5f).setEase(LeanTweenType.easeInOutCubic);
		}
	}

	public void OnUpdateDetailOrGrid(float val)
	{
		detailOrGrid = val;
		Fade();
	}
}
