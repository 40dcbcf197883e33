// Stand-in for the Google Analytics v3 plugin's component: a session and event hits, each logged to the console.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void StartSession()
    {
        Debug.Log("Analytics: session started");
    }

    public void LogEvent(EventHitBuilder builder)
    {
        Debug.Log("Analytics: event category=" + builder.category + " action=" + builder.action + " label=" + builder.label + " value=" + builder.value);
    }
}
