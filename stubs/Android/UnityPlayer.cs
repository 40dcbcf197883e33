// Replaces the Java class com.unity3d.player.UnityPlayer: the player's current activity.
using UnityEngine;

namespace com.unity3d.player
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public class UnityPlayer
    {
        public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();
    }
}
