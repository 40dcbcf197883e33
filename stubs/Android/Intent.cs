// Replaces the Java class android.content.Intent: the activity (or package) to start, with its extras.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace android.content
{
    [JavaClass("android.content.Intent")]
    public class Intent
    {
        readonly string target;
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        /// <summary>An intent for the activity class cls (a Java class reaches here as its replacement's Type).</summary>
        public Intent(Context packageContext, Type cls)
        {
            target = JavaClassAttribute.NameOf(cls);
        }

        /// <summary>The launch intent of a package.</summary>
        internal Intent(string packageName)
        {
            target = packageName;
        }

        public Intent putExtra(string name, object value)
        {
            extras[name] = value;
            return this;
        }

        public override string ToString()
        {
            return "Intent { " + target + string.Concat(extras.Select(e => " " + e.Key + "=" + e.Value)) + " }";
        }
    }
}
