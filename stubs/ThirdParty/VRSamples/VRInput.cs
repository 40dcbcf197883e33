// Stand-in for the VR Samples' VRInput: turns the Daydream controller stand-in's touchpad into clicks and swipes.
using System;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    public class VRInput : MonoBehaviour
    {
        public enum SwipeDirection { NONE, UP, DOWN, LEFT, RIGHT }

        public event Action OnClick;
        public event Action<SwipeDirection> OnSwipe;

        /// <summary>Shortest finger travel, in touchpad widths, that counts as a swipe.</summary>
        public float swipeLength = 0.3f;

        Vector2 touchStart, touchLast;

        void Update()
        {
            if (GvrController.TouchDown) touchStart = GvrController.TouchPos;
            if (GvrController.IsTouching) touchLast = GvrController.TouchPos;
            if (GvrController.TouchUp && OnSwipe != null) OnSwipe(Swipe(touchLast - touchStart));
            if (GvrController.ClickButtonUp && OnClick != null) OnClick();
        }

        /// <summary>The touchpad's y grows downward, so a finger moving to a smaller y swipes up.</summary>
        SwipeDirection Swipe(Vector2 move)
        {
            if (move.magnitude < swipeLength) return SwipeDirection.NONE;
            if (Math.Abs(move.x) > Math.Abs(move.y)) return move.x > 0 ? SwipeDirection.RIGHT : SwipeDirection.LEFT;
            return move.y < 0 ? SwipeDirection.UP : SwipeDirection.DOWN;
        }
    }
}
