// Stand-in for Unity's Time: the frame clock that the loop advances.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // No timeScale here: deltaTime always equals unscaledDeltaTime, unlike Unity.
            deltaTime = dt;
            time += deltaTime;
        }
    }
}
