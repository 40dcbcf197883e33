using UnityEngine;
using System.Collections;

	
/// <summary>
/// Loops music by alternating two sources. Each one begins fading out 9 seconds before its clip
/// ends.
/// </summary>
public class MusicCrossfade : MonoBehaviour {
	
	public AudioSource clipA;
	public AudioSource clipB;

	public float maxVolume = 1;
	
	private bool clipAActive = true;
	private bool transitioning = false;                    
	
	/// <summary>
	/// During a fade-down the volume drops by 1/transTime per second, so full volume 1 reaches 0 in
	/// 2 s.
	/// </summary>
	private float transTime = 2;   
	
	public float clipATime = 0;
	public float clipBTime = 0;
	
	public bool fadeDown = false;
	
	public static MusicCrossfade instance;
	
	// Use this for initialization
	IEnumerator Start () {

		// Static handle for other scripts; the last instance to start replaces it.
		instance = this;
		
		clipA.Play();

		//this gets around an audio glitch at start of music playback
		while (clipA.volume < maxVolume)
		{
			// Rises by 1/5 per second, so reaching 1 takes about 5 s.
			clipA.volume += Time.deltaTime / 5;
			yield return new WaitForEndOfFrame();
		}

		clipA.volume = maxVolume;

	}
		
	// ========================================
	// Update
	// ========================================
	void Update ()
	{
		//////// FADING DOWN OUT ONLY ///////
		if (fadeDown)
		{
			// Fading down halts the crossfade logic; sources keep playing at shrinking volume.
			if (transitioning)
			{
				clipA.volume -= Time.deltaTime / transTime;
				clipB.volume -= Time.deltaTime / transTime;
			}
			else
			{
				if (clipAActive) { clipA.volume -= Time.deltaTime / transTime; }
				else { clipB.volume -= Time.deltaTime / transTime; }
			}
		}
		else ///// CONTINUING WITH CROSSFADE LOOP /////
		{
			clipATime = clipA.time;
			clipBTime = clipB.time;
			
			if (clipAActive) ///// CLIP (A) IS CURRENTLY ACTIVE /////
			{
				///// Currently crossfading over to (B) /////
				if (transitioning)
				{
					// Remaining seconds over 9, e.g. 4.5 s left gives 0.5, so both sources play at
					// half of maxVolume.
					float normalizedTime = (clipA.clip.length - clipA.time) / 9;
					
					// Completion is normally seen once clipA stops at its end, which needs the
					// clip not to loop.
					if (normalizedTime != 0 && clipA.isPlaying)
					{
						clipA.volume = Mathf.SmoothStep(0, maxVolume, normalizedTime);
						clipB.volume = Mathf.SmoothStep(0, maxVolume, (1-normalizedTime));
					}
					else //crossfade complete
					{
						clipAActive = false;
						transitioning = false;
						clipA.volume = 0;
						clipB.volume = maxVolume;
					}
				}
				///// Continuing playback of clip (A) till 9 seconds from its end /////
				else
				{
					// This 9 must match the divisor above, or normalizedTime starts away from 1
					// and the volume jumps.
					if ((clipA.clip.length - clipA.time) < 9)
					{
						//begin transition
						transitioning = true;
						clipB.Play();
					}
				}
			}
			else ///// CLIP (B) IS CURRENTLY ACTIVE /////
			{
				///// Currently crossfading over to (A) /////
				if (transitioning)
				{
					float normalizedTime = (clipB.clip.length - clipB.time) / 9;
					
					if (normalizedTime != 0 && clipB.isPlaying)
					{
						clipB.volume = Mathf.SmoothStep(0, maxVolume, normalizedTime);
						clipA.volume = Mathf.SmoothStep(0, maxVolume, (1 - normalizedTime));
					}
					else //crossfade complete
					{
						clipAActive = true;
						transitioning = false;
						clipA.volume = maxVolume;
						clipB.volume = 0;
					}
				}
					///// Continuing playback of clip (B) till 9 seconds from its end /////
				else
				{
					if ((clipB.clip.length - clipB.time) < 9)
					{
						//begin transition
						transitioning = true;
						clipA.Play();
					}
				}
			}
		}
	}
}
