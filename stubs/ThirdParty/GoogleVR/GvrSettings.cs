// Stand-in for Google VR's GvrSettings: the headset's settings are kept, nothing is changed on a device.
public static class GvrSettings
{
    public static bool SustainedPerformanceMode { get; set; }
}
