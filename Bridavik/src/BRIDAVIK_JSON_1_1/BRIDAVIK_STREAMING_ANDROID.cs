namespace BRIDAVIK_JSON_1_1
{
    /// <summary>
    /// What streaming needs besides the video url: its format, and the audio files that must be
    /// downloaded before a streamed video plays (null when there are none).
    /// </summary>
    public class BRIDAVIK_STREAMING_ANDROID
    {
        public string[] audio;
        public string video_format;
    }
}
