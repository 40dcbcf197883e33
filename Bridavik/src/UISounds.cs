/*
 * Gives UI code a static entry point that maps select, move, back and pause events to one-shot
 * sounds played through SFXController.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class UISounds : MonoBehaviour
{
	public static UISounds Instance;

    public AudioClip select;
	public AudioClip back;
	public AudioClip move;
	public AudioClip pause;

	
	void Awake()
	{
		// Each Awake overwrites Instance, so the component that woke most recently is the one
		// used.
		Instance = this;
	}

    public void OnSelect()
    {
        SFXController.instance.PlayOneShot(SFXController.instance.Select, false);
    }

    /// <summary>
    /// The position and grid offsets are not used, and every move plays the same horizontal flip
    /// sound.
    /// </summary>
    public void OnMove(Vector3 p, int x=0, int y=0)
    {
        SFXController.instance.PlayOneShot(SFXController.instance.FlipHorizontal, false);
	}

    public void OnBack()
    {
        SFXController.instance.PlayOneShot(SFXController.instance.Cancel, false);
	}

    public void OnPause()
    {
        SFXController.instance.PlayOneShot(SFXController.instance.Pause, false);
	}
}
