// Stand-in for Unity's Resources: assets the start registers by path, loaded by that path.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Makes an asset loadable by its path (not a Unity API: the start calls it).</summary>
        public static void Register(string path, Object asset) { assets[path] = asset; }

        /// <summary>The asset at that path, or null.</summary>
        public static Object Load(string path)
        {
            Object asset;
            return assets.TryGetValue(path, out asset) ? asset : null;
        }
    }
}
