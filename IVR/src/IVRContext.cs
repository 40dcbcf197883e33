/*
 * Formats the fixed version as Max.Middle.Min, so the values here give "1.1.2".
 */
using UnityEngine;

namespace IVR
{
    public class IVRContext
    {
        public static readonly VersionContext version = new VersionContext {
            Max = 1,
            Middle = 1,
            Min = 2,
        };
        public static string getVersion ()
        {
            return version.Max 
                + "." + version.Middle 
                    + "." + version.Min;
        }
    }
}
