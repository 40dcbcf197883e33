/*
 * Holds compile-time string constants naming VR device kinds, including None and Unknown
 * fallbacks; the class has no behavior.
 */
using UnityEngine;

public class VRDeviceNames
{
    public const string None = "None";
    public const string Unknown = "Unknown";
    public const string Oculus = "Oculus";
    public const string PlayStationVR = "PlayStationVR";

    public const string Cardboard = "Cardboard";
    public const string Daydream = "Daydream";

    public const string Gear = "Gear";
    public const string Lormevan = "Lormevan";
}
