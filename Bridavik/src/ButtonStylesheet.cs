/*
 * Loops a loading arc on the downloading CircleButton: its end tweens from 0 to 1 over four
 * seconds, then its start follows over one second and the arc collapses, and Reset sets both back
 * to 0 to begin again.
 */
using UnityEngine;

public class ButtonStylesheet : MonoBehaviour {
	public CircleButton downloading;
	private float start, end;
	// Use this for initialization
	void Start () {
		Reset();
	}

	private void Reset(){
		start = 0; end = 0;
		BuildUp();
	}

	private void BuildUp(){
		LeanTween.value(this.gameObject, 0, 1, 4).setOnUpdate(UpdateEnd).setOnComplete(BuildDown);
	}

	private void BuildDown(){
		LeanTween.value(this.gameObject, 0, 1, 1).setOnUpdate(UpdateStart).setOnComplete(Reset);
	}

	private void UpdateStart(float t){
		start = t;
	}

	private void UpdateEnd(float t){
		end = t;

	}

	// Update is called once per frame
	void Update () {
		downloading.SetStartEnd(start, end);
	}
}
