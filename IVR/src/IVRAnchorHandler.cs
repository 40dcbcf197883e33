using UnityEngine;

namespace IVR
{
    /// <summary>
    /// Gives the touchpad's gestures to the VREventListener under the gaze: press then release
    /// clicks it, a scroll drags it, a swipe is an arrow key, a double tap Return and a long press
    /// Menu. A release over nothing while a panel is locked clicks that panel's listeners with a
    /// null sender.
    /// </summary>
    public class IVRAnchorHandler
    {
        private static IVRAnchorHandler mInstance;
        public static IVRAnchorHandler Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new IVRAnchorHandler();
                }
                return mInstance;
            }
        }

        private VREventListener mHovered;
        private bool mPressed;

        /// <summary>
        /// The gaze entered (state true) or left the listener.
        /// </summary>
        public void Hover(VREventListener listener, bool state)
        {
            if (state)
            {
                mHovered = listener;
            }
            else if (mHovered == listener)
            {
                mHovered = null;
            }
        }

        public void Run_onPressDown()
        {
            mPressed = true;
        }

        public void Run_OnPressUp()
        {
            if (!mPressed)
            {
                return;
            }
            mPressed = false;
            VREventListener target = Target();
            if (target != null)
            {
                if (target.OnClickEvent != null)
                {
                    target.OnClickEvent(target.gameObject);
                }
            }
            else if (IVRPanel.Locked != null)
            {
                foreach (VREventListener listener in IVRPanel.Locked.GetComponentsInChildren<VREventListener>())
                {
                    if (listener.OnClickEvent != null)
                    {
                        listener.OnClickEvent(null);
                    }
                }
            }
        }

        public void Run_onScroll(Vector2 wiper)
        {
            VREventListener target = Target();
            if (target != null && wiper != Vector2.zero && target.onDrag != null)
            {
                target.onDrag(target.gameObject, wiper);
            }
        }

        public void Run_onSwipe(SwipEnum swipe)
        {
            switch (swipe)
            {
                case SwipEnum.LEFT:
                    Key(KeyCode.LeftArrow);
                    break;
                case SwipEnum.RIGHT:
                    Key(KeyCode.RightArrow);
                    break;
                case SwipEnum.UP:
                    Key(KeyCode.UpArrow);
                    break;
                case SwipEnum.DOWN:
                    Key(KeyCode.DownArrow);
                    break;
            }
        }

        public void Run_onDoubleTap()
        {
            Key(KeyCode.Return);
        }

        public void Run_onLongPress()
        {
            Key(KeyCode.Menu);
        }

        private void Key(KeyCode code)
        {
            VREventListener target = Target();
            if (target != null && target.onKey != null)
            {
                target.onKey(target.gameObject, code);
            }
        }

        /// <summary>
        /// The hovered listener, unless a locked panel other than its own holds the input.
        /// </summary>
        private VREventListener Target()
        {
            if (mHovered == null)
            {
                return null;
            }
            if (IVRPanel.Locked != null && mHovered.m_panel != IVRPanel.Locked)
            {
                return null;
            }
            return mHovered;
        }
    }
}
