using UnityEngine;

/// <summary>
/// A catalogue entry with its two images: icon0 the thumbnail, icon1 the detail image. The images
/// stay null until they have loaded.
/// </summary>
public class BRIDAVIK_VideoIcon
{
    public BRIDAVIK_VIDEODATA data;
    public Texture2D icon0;
    public Texture2D icon1;
}
