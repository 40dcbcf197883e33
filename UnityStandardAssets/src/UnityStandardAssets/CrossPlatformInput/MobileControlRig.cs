/*
 * Keeps a rig of on-screen controls usable: whenever it is enabled, including in the editor, it
 * switches on every direct child, and on Start it creates an EventSystem with a standalone input
 * module if the scene has none.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    [ExecuteInEditMode]
    public class MobileControlRig : MonoBehaviour
    {
        private void OnEnable()
        {
            CheckEnableControlRig();
        }


        private void Start()
        {
            EventSystem currentEventSystem = FindObjectOfType<EventSystem>();
            // Without an EventSystem, Unity UI controls in the rig get no pointer events.
            if (currentEventSystem == null)
            {
                //Create A New EventSystem
                GameObject eventSystem = new GameObject("EventSystem");
                eventSystem.AddComponent<EventSystem>();
                eventSystem.AddComponent<StandaloneInputModule>();
            }
        }


        private void CheckEnableControlRig()
        {
            EnableControlRig(true);
        }


        private void EnableControlRig(bool enabled)
        {
            // Iterating a Transform visits only direct children, not deeper descendants.
            foreach (Transform t in transform)
            {
                t.gameObject.SetActive(enabled);
            }
        }
    }
}
