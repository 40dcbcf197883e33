namespace BRIDAVIK_JSON_1_1
{
    /// <summary>
    /// The video files of an entry. Formats are the alignment names VideoPlayerController reads,
    /// e.g. "mono" or "stereo_top_bottom".
    /// </summary>
    public class BRIDAVIK_CAMERAS_ANDROID
    {
        public string videoHD;
        public string video_formatHD;
        public string video;
        public string video_format;

        /// <summary>
        /// Audio files downloaded with the video; an empty entry drops the list when the entry is
        /// written back.
        /// </summary>
        public string[] audio;

        public BRIDAVIK_STREAMING_ANDROID streaming;
    }
}
