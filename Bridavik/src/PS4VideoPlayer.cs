/*
 * On Awake, destroys the child object named "PS4", then removes this component.
 */
using Bridavik;
using UnityEngine;

public class PS4VideoPlayer : VideoPlayerController
{
    public AudioController360 AudioController;

	public static PS4VideoPlayer instance = null;
	private void Awake()
	{
		Destroy(transform.FindChild("PS4").gameObject);
		Destroy(this);
	}
}
