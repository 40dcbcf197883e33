// The console's pointer and screen (not a Unity API): clicks and selects UI objects by name, and lists the visible UI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class ConsolePointer
    {
        static PointerEventData hover;

        /// <summary>Extra words for the screen about an object (null for none): a scene can name what its own components show.</summary>
        public static readonly List<Func<GameObject, string>> Describers = new List<Func<GameObject, string>>();

        /// <summary>An active object of that name, or else showing that text (a button's label), preferring one a pointer can reach.</summary>
        static GameObject Find(string name)
        {
            GameObject[] found = GameObject.All.Where(g => g.activeInHierarchy && g.name == name).ToArray();
            if (found.Length == 0) found = GameObject.All.Where(g => g.activeInHierarchy && (g.GetComponent<Text>()?.text == name || g.GetComponent<TMPro.TextMeshProUGUI>()?.text == name)).ToArray();
            return found.FirstOrDefault(Reachable) ?? found.FirstOrDefault();
        }

        /// <summary>A pointer reaches UI whose raycaster is enabled and whose canvas groups take raycasts; other objects always.</summary>
        static bool Reachable(GameObject go)
        {
            GraphicRaycaster raycaster = GraphicRaycaster.For(go);
            return (raycaster == null || raycaster.enabled) && CanvasGroup.Allows(go, false);
        }

        /// <summary>Pointer enter, down, up and submit or click on the object, each going up its hierarchy as a real pointer's
        /// would (an object with no handler of its own stands for the first child that takes clicks).</summary>
        public static bool Click(string name)
        {
            GameObject go = Find(name);
            if (go == null) return false;
            if (!Reachable(go))
            {
                Console.Out.WriteLine("'" + name + "' does not take input now");
                return true;
            }
            if (ExecuteEvents.GetEventHandler<IPointerClickHandler>(go) == null && ExecuteEvents.GetEventHandler<IPointerDownHandler>(go) == null)
            {
                go = go.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(ExecuteEvents.CanHandleEvent<IPointerClickHandler>) ?? go;
            }
            EventSystem es = EventSystem.current;
            if (hover == null) hover = new PointerEventData(es) { pointerId = -1 };
            var hit = new RaycastResult { gameObject = go, module = GraphicRaycaster.For(go), worldPosition = go.transform.position, worldNormal = -go.transform.forward };
            hover.pointerCurrentRaycast = hit;
            BaseInputModule.ExitAndEnter(hover, go);

            var data = new PointerEventData(es) { pointerId = -1, pointerCurrentRaycast = hit, pointerPressRaycast = hit, eligibleForClick = true, clickCount = 1, clickTime = Time.unscaledTime, pointerEnter = go };
            data.hovered.AddRange(hover.hovered);
            GameObject selectable = ExecuteEvents.GetEventHandler<ISelectHandler>(go);
            if (es != null && selectable != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
            GameObject clickTaker = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler) ?? clickTaker;
            data.pointerPress = pressed;
            data.rawPointerPress = go;
            ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            // As the app's input module does: a release submits up the hierarchy; a click goes where nothing took the submit.
            if (ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.submitHandler) == null && pressed != null && pressed == clickTaker)
            {
                ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
            }
            return true;
        }

        public static bool Select(string name)
        {
            GameObject go = Find(name);
            if (go == null) return false;
            if (EventSystem.current == null) Console.Out.WriteLine("No event system to select '" + name + "' with");
            else EventSystem.current.SetSelectedGameObject(go);
            return true;
        }

        /// <summary>The visible UI, one object a line, indented under the object it sits in: each canvas, then graphics
        /// outside any canvas; a line shows texts, image names, controls and the selection.</summary>
        public static string Screen()
        {
            var lines = new StringBuilder();
            GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            foreach (GameObject root in GameObject.All.Where(g => g.activeInHierarchy && g.GetComponent<Canvas>() != null && g.GetComponent<Canvas>().enabled && (g.transform.parent == null || g.transform.parent.GetComponentInParent<Canvas>() == null)).ToArray())
            {
                var shown = new StringBuilder();
                Walk(root.transform, 1, selected, shown);
                if (shown.Length > 0) lines.Append("[" + root.name + "]" + Environment.NewLine + shown);
            }
            GameObject[] loose = GameObject.All.Where(g => g.activeInHierarchy && g.GetComponent<Graphic>() != null && g.GetComponentInParent<Canvas>() == null).ToArray();
            if (loose.Length > 0) lines.AppendLine("[outside any canvas]");
            foreach (GameObject go in loose)
            {
                string line = Describe(go, selected);
                if (line != null) lines.AppendLine("  " + line);
            }
            lines.Append("Selected: " + (selected != null ? selected.name : "nothing"));
            return lines.ToString();
        }

        static void Walk(Transform t, int indent, GameObject selected, StringBuilder lines)
        {
            if (!t.gameObject.activeInHierarchy || CanvasGroup.Alpha(t.gameObject) <= 0f) return;
            string line = Describe(t.gameObject, selected);
            if (line != null) lines.AppendLine(new string(' ', indent * 2) + line);
            foreach (Transform child in t)
            {
                Walk(child, line != null ? indent + 1 : indent, selected, lines);
            }
        }

        /// <summary>The object's line, or null when it shows nothing a person would see or use.</summary>
        static string Describe(GameObject go, GameObject selected)
        {
            var words = new List<string>();
            float groupAlpha = CanvasGroup.Alpha(go);
            foreach (Graphic g in go.GetComponents<Graphic>())
            {
                if (!g.enabled || g.color.a * groupAlpha <= 0f) continue;
                if (g is Text text && !string.IsNullOrEmpty(text.text)) words.Add(Quote(text.text));
                if (g is TMPro.TextMeshProUGUI tmp && !string.IsNullOrEmpty(tmp.text)) words.Add(Quote(tmp.text));
                if (g is RawImage raw && raw.texture != null) words.Add("image " + raw.texture.name);
                if (g is Image image && image.sprite != null) words.Add("image " + image.sprite.name);
                if (g is Image filled && filled.fillAmount < 1f) words.Add("filled " + Mathf.RoundToInt(filled.fillAmount * 100) + "%");
            }
            foreach (Selectable s in go.GetComponents<Selectable>())
            {
                if (!s.enabled) continue;
                string kind = s is Slider slider ? "slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + " of " + slider.minValue.ToString("0.##", CultureInfo.InvariantCulture) + ".." + slider.maxValue.ToString("0.##", CultureInfo.InvariantCulture)
                    : s is Button ? "button" : "control";
                words.Add("[" + kind + (s.IsInteractable() ? "" : ", disabled") + "]");
            }
            foreach (Func<GameObject, string> describe in Describers)
            {
                string extra = describe(go);
                if (!string.IsNullOrEmpty(extra)) words.Add(extra);
            }
            if (go == selected) words.Add("<- selected");
            return words.Count == 0 ? null : go.name + ": " + string.Join("  ", words);
        }

        static string Quote(string text) { return "\"" + text.Replace("\r", "").Replace("\n", " / ") + "\""; }
    }
}
