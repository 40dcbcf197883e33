namespace BRIDAVIK_JSON_1_0
{
    /// <summary>
    /// The streamed video of a 1.0 entry and its format.
    /// </summary>
    public class BRIDAVIK_CAMERAS_ANDROID
    {
        public string streaming_video;
        public string streaming_video_format;
    }
}
