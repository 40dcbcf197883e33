// Stand-in for Unity's StandaloneInputModule: submit and move events to the selected object from the input axes.
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : BaseInputModule
    {
        public string horizontalAxis = "Horizontal";
        public string verticalAxis = "Vertical";
        public string submitButton = "Submit";
        bool moving;

        public override void ActivateModule()
        {
            if (eventSystem.currentSelectedGameObject == null) eventSystem.SetSelectedGameObject(eventSystem.firstSelectedGameObject, GetBaseEventData());
        }

        /// <summary>
        /// Unlike Unity's module, this sends no mouse, touch or cancel events, and a held direction
        /// moves once rather than repeating.
        /// </summary>
        public override void Process()
        {
            GameObject selected = eventSystem.currentSelectedGameObject;
            var move = new Vector2(Input.GetAxisRaw(horizontalAxis), Input.GetAxisRaw(verticalAxis));
            bool wasMoving = moving;
            moving = move.magnitude > 0.6f;
            if (selected == null) return;
            if (Input.GetButtonDown(submitButton)) ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.submitHandler);
            if (moving && !wasMoving)
            {
                var axis = new AxisEventData(eventSystem) { moveVector = move };
                axis.moveDir = System.Math.Abs(move.x) > System.Math.Abs(move.y) ? (move.x > 0 ? MoveDirection.Right : MoveDirection.Left) : (move.y > 0 ? MoveDirection.Up : MoveDirection.Down);
                ExecuteEvents.Execute(selected, axis, ExecuteEvents.moveHandler);
            }
        }
    }
}
