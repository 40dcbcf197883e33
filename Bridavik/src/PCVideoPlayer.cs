/*
 * On Awake, destroys the child named "PC", then this component.
 */
using Bridavik;
using UnityEngine;

public class PCVideoPlayer : VideoPlayerController
{
	public BridavikStandaloneVideoPlayer MediaCtrl;

	private void Awake()
	{
		Destroy(transform.FindChild("PC").gameObject);
		Destroy(this);
	}
}
