// The console as the controller and the screen (not a Unity API): typed or piped lines drive the app.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace UnityEngine
{
    public static class ConsoleController
    {
        static readonly Queue<string> lines = new Queue<string>();
        static float resumeAt;

        /// <summary>The commands: a name and what it does with the rest of the line; devices add their own.</summary>
        public static readonly Dictionary<string, Action<string>> Commands = new Dictionary<string, Action<string>>
        {
            { "click", name => Report(EventSystems.ConsolePointer.Click(name), name) },
            { "select", name => Report(EventSystems.ConsolePointer.Select(name), name) },
            { "key", key => Input.Press(((KeyCode)Enum.Parse(typeof(KeyCode), key, true)).ToString()) },
            { "button", Input.Press },
            { "head", VR.InputTracking.Turn },
            { "wait", seconds => resumeAt = Time.unscaledTime + float.Parse(seconds, CultureInfo.InvariantCulture) },
            { "screen", _ => Console.Out.WriteLine(EventSystems.ConsolePointer.Screen()) },
            { "quit", _ => Application.Quit() },
        };

        static void Report(bool found, string name)
        {
            if (!found) Console.Out.WriteLine("Nothing active is named '" + name + "'");
        }

        /// <summary>Reads lines from standard input on a thread of its own; at its end, quits.</summary>
        public static void ReadStandardInput()
        {
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    Enqueue(line);
                }
                Enqueue("quit");
            });
            reader.IsBackground = true;
            reader.Start();
        }

        public static void Enqueue(string line)
        {
            lock (lines) lines.Enqueue(line);
        }

        /// <summary>Runs the lines whose time has come: a "wait" holds back the lines after it.</summary>
        internal static void RunDueLines()
        {
            while (Time.unscaledTime >= resumeAt)
            {
                string line;
                lock (lines)
                {
                    if (lines.Count == 0) return;
                    line = lines.Dequeue().Trim();
                }
                if (line.Length == 0) continue;
                int space = line.IndexOf(' ');
                string command = space < 0 ? line : line.Substring(0, space);
                string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                if (!Commands.TryGetValue(command, out Action<string> run))
                {
                    Console.Out.WriteLine("Unknown command '" + command + "': " + string.Join(", ", Commands.Keys));
                    continue;
                }
                try
                {
                    run(rest);
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
                {
                    Console.Out.WriteLine("Cannot " + command + " '" + rest + "': " + e.Message);
                }
            }
        }
    }
}
