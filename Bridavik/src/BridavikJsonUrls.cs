using System;

/// <summary>
/// The catalogue urls of one platform, one for each BridavikJsonURLModes that fetches one.
/// </summary>
[Serializable]
public class BridavikJsonUrls
{
    public string JSON_RELEASE;
    public string JSON_STAGING_PUBLIC;
    public string JSON_STAGING_INTERNAL;
}
