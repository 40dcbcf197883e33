// Stand-in for the SDK's Java debug switch com.nortavio.vr.debug.DebugController: on when IVR_DEBUG is 1 or true.
using System;

namespace IVR
{
    [UnityEngine.JavaClass("com.nortavio.vr.debug.DebugController")]
    public class DebugController
    {
        public DebugController(object activity) { }

        public bool isDebug()
        {
            string value = Environment.GetEnvironmentVariable("IVR_DEBUG");
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
