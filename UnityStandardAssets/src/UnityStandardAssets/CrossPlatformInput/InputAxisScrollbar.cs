using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	// This script is attached to UI Scrollbars that need to be draggable
	// and set an input axis.
	// This is designed to be used with button graphics in a scrollbar,
	// although the buttons don't actually do anything.
	// Dragging the scrollbar will set the axis and therefore can
	// can be used for things like on-screen steering wheels, plane controllers
	// etc.
	// A scrollbar is used for the input because it prects many of the properties
	// of a joystick that would be difficult to achieve with a swipe gesture.
	// (eg, still gives feedback when keep finger at extent of its range)
	public class InputAxisScrollbar : MonoBehaviour
	{
		/// <summary>
		/// Name of the axis this scrollbar sets.
		/// </summary>
		public string axis;

		// Need this method so we can set the axis using the scrollbar's
		// OnValueChanged event in the inspector (can't set prameters
		// dynamically in the inspector for public method with a float param)
		public void HandleInput( float value )
		{
			// Scrollbar values run 0 to 1. This maps them to an axis of -1 to 1, so 0.5 gives 0
			// and 0.75 gives 0.5.
			CrossPlatformInputManager.SetAxis(axis, value*2 - 1);
		}

		void Update()
		{
			//nothing to do here - can remove update if you wish
		}
	}
}
