// Stand-in for InControl: one gamepad read through Unity's Input (Action1 = joystick button 0, Action2 = button 1,
// Direction = the "Horizontal"/"Vertical" axes), so "key JoystickButton0" on the console presses Action1.
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        public static InputDevice ActiveDevice { get; } = new InputDevice();
    }

    public class InputDevice
    {
        public InputControl Action1 { get; } = new InputControl(KeyCode.JoystickButton0);
        public InputControl Action2 { get; } = new InputControl(KeyCode.JoystickButton1);
        public TwoAxisInputControl Direction { get; } = new TwoAxisInputControl("Horizontal", "Vertical");
    }

    public class InputControl
    {
        readonly KeyCode key;

        public InputControl(KeyCode key) { this.key = key; }

        public bool WasPressed { get { return Input.GetKeyDown(key); } }
        public bool WasReleased { get { return Input.GetKeyUp(key); } }
    }

    public class TwoAxisInputControl
    {
        readonly string xAxis, yAxis;

        /// <summary>A control bound to no axes: it stays at zero.</summary>
        public TwoAxisInputControl() { }

        public TwoAxisInputControl(string xAxis, string yAxis)
        {
            this.xAxis = xAxis;
            this.yAxis = yAxis;
        }

        public Vector2 Value
        {
            get { return xAxis == null ? Vector2.zero : new Vector2(Input.GetAxisRaw(xAxis), Input.GetAxisRaw(yAxis)); }
        }
    }
}
