// Stand-in for Google VR's GvrController: the Daydream controller as a device driven by "controller ..." console lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public enum GvrConnectionState { Disconnected, Scanning, Connecting, Connected, Error }

public class GvrController : MonoBehaviour
{
    static readonly Queue<Action> pending = new Queue<Action>();
    static int clickDown = -1, clickUp = -1, appDown = -1, appUp = -1, touchDown = -1, touchUp = -1, recentered = -1;

    public static GvrController Instance { get; private set; }
    public static GvrConnectionState State { get; private set; } = GvrConnectionState.Connected;
    public static string ErrorDetails { get; private set; } = "";
    public static Quaternion Orientation { get; private set; } = Quaternion.identity;
    /// <summary>Finger position on the touchpad, 0..1 on each axis with (0,0) at the top left.</summary>
    public static Vector2 TouchPos { get; private set; }
    public static bool IsTouching { get; private set; }

    static bool Now(int frame) { return frame == Time.frameCount; }

    public static bool TouchDown { get { return Now(touchDown); } }
    public static bool TouchUp { get { return Now(touchUp); } }
    public static bool ClickButton { get { return Now(clickDown); } }
    public static bool ClickButtonDown { get { return Now(clickDown); } }
    public static bool ClickButtonUp { get { return Now(clickUp); } }
    /// <summary>Held from its down frame until its up frame.</summary>
    public static bool AppButton { get { return appDown <= Time.frameCount && Time.frameCount < appUp; } }
    public static bool AppButtonDown { get { return Now(appDown); } }
    public static bool AppButtonUp { get { return Now(appUp); } }
    public static bool Recentered { get { return Now(recentered); } }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    /// <summary>
    /// Adds the "controller" console command. Each change it makes takes a frame of its own, in the
    /// order typed (so "touch", "touch", "release" is a swipe and "click" is down one frame, up the next).
    /// </summary>
    public static void AddConsoleCommands()
    {
        if (ConsoleController.Commands.ContainsKey("controller")) return;
        ConsoleController.Commands["controller"] = Command;
        EngineLoop.Frame += () =>
        {
            // Applied after this frame's scripts ran, so its edges show during the whole next frame.
            if (pending.Count > 0) pending.Dequeue()();
        };
    }

    static void Command(string line)
    {
        string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        float Number(int i)
        {
            if (i >= a.Length) throw new ArgumentException("a value is missing");
            return float.Parse(a[i], CultureInfo.InvariantCulture);
        }
        string what = a.Length > 0 ? a[0].ToLowerInvariant() : "";
        switch (what)
        {
            case "click":
                pending.Enqueue(() => clickDown = Time.frameCount + 1);
                pending.Enqueue(() => clickUp = Time.frameCount + 1);
                break;
            case "app":
                // "app down" holds the button until "app up"; "app" alone is down one frame, up the next.
                string edge = a.Length > 1 ? a[1].ToLowerInvariant() : "";
                if (edge != "up") pending.Enqueue(() => { appDown = Time.frameCount + 1; appUp = int.MaxValue; });
                if (edge != "down") pending.Enqueue(() => appUp = Time.frameCount + 1);
                break;
            case "touch":
                var pos = new Vector2(Mathf.Clamp01(Number(1)), Mathf.Clamp01(Number(2)));
                pending.Enqueue(() =>
                {
                    if (!IsTouching) touchDown = Time.frameCount + 1;
                    IsTouching = true;
                    TouchPos = pos;
                });
                break;
            case "release":
                pending.Enqueue(() =>
                {
                    if (IsTouching) touchUp = Time.frameCount + 1;
                    IsTouching = false;
                    TouchPos = Vector2.zero;
                });
                break;
            case "orient":
                Quaternion q = Quaternion.Euler(Number(1), Number(2), Number(3));
                pending.Enqueue(() => Orientation = q);
                break;
            case "recenter":
                pending.Enqueue(() =>
                {
                    Orientation = Quaternion.identity;
                    recentered = Time.frameCount + 1;
                });
                break;
            case "state":
                if (a.Length < 2) throw new ArgumentException("a state is missing");
                var state = (GvrConnectionState)Enum.Parse(typeof(GvrConnectionState), a[1], true);
                string details = string.Join(" ", a, 2, a.Length - 2);
                pending.Enqueue(() =>
                {
                    State = state;
                    ErrorDetails = details;
                });
                break;
            default:
                throw new ArgumentException("use click, app [down|up], touch X Y, release, orient X Y Z, recenter or state NAME [DETAILS]");
        }
    }
}
