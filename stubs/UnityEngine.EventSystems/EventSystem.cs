// Stand-in for Unity's EventSystem: the selected object, raycasts, and the input module it runs each frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        GameObject selected;
        bool selecting;

        public GameObject firstSelectedGameObject;
        public int pixelDragThreshold = 10;

        /// <summary>The first enabled event system; setting one puts it first.</summary>
        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
            set
            {
                systems.Remove(value);
                if (value != null) systems.Insert(0, value);
            }
        }

        public GameObject currentSelectedGameObject { get { return selected; } }

        public BaseInputModule currentInputModule { get; private set; }

        public bool alreadySelecting { get { return selecting; } }

        /// <summary>Deselects the old object and selects the new one, each through its handlers.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            selecting = true;
            if (selected != this.selected)
            {
                ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.deselectHandler);
                this.selected = selected;
                ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            }
            selecting = false;
        }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        /// <summary>What the pointer hits, nearest first; at equal distance the graphic drawn last comes first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster raycaster in BaseRaycaster.active.ToArray())
            {
                if (raycaster.IsActive()) raycaster.Raycast(eventData, raycastResults);
            }
            raycastResults.Sort((a, b) => System.Math.Abs(a.distance - b.distance) > 1e-4f ? a.distance.CompareTo(b.distance) : b.depth.CompareTo(a.depth));
        }

        protected override void OnEnable() { systems.Add(this); }

        protected override void OnDisable()
        {
            systems.Remove(this);
            if (currentInputModule != null)
            {
                currentInputModule.DeactivateModule();
                currentInputModule = null;
            }
        }

        /// <summary>The current event system picks its first module that should be active, and runs it.</summary>
        protected virtual void Update()
        {
            if (current != this) return;
            BaseInputModule[] modules = GetComponents<BaseInputModule>().Where(m => m.IsActive()).ToArray();
            foreach (BaseInputModule m in modules)
            {
                m.UpdateModule();
            }
            BaseInputModule next = modules.FirstOrDefault(m => m.IsModuleSupported() && m.ShouldActivateModule());
            if (next != currentInputModule)
            {
                currentInputModule?.DeactivateModule();
                currentInputModule = next;
                next?.ActivateModule();
            }
            currentInputModule?.Process();
        }
    }
}
