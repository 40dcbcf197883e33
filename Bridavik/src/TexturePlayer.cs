using UnityEngine;

/// <summary>
/// The video player component of the Android video scene. It keeps the video source, its format
/// and the separate audio files, and while playing advances its position with the frame time
/// (Time.deltaTime), stopping at the end of the video. Times are in milliseconds.
/// </summary>
public class TexturePlayer : MonoBehaviour
{
    /// <summary>
    /// Length of the video in milliseconds; 0 while unknown, and then playing never ends by itself.
    /// </summary>
    public long VideoDuration;

    private string videoSource;
    private string videoFormat;
    private string[] audioPaths;
    private int audioSampleRate;
    private bool playing;
    private float position;

    public long CurrentPosition
    {
        get { return (long)position; }
    }

    public void SetVideoSource(string source)
    {
        videoSource = source;
        position = 0f;
    }

    public void SetVideoFormat(string format)
    {
        videoFormat = format;
    }

    public void SetNativeAudioSource(string[] paths, int sampleRate)
    {
        audioPaths = paths;
        audioSampleRate = sampleRate;
    }

    public void Play()
    {
        playing = true;
        Debug.Log("TexturePlayer: playing " + videoSource + " (" + videoFormat + ", " +
            (audioPaths == null ? "no separate audio" : audioPaths.Length + " audio files at " + audioSampleRate + " Hz") +
            ") from " + CurrentPosition + " ms");
    }

    public void Pause()
    {
        playing = false;
        Debug.Log("TexturePlayer: paused at " + CurrentPosition + " ms");
    }

    void Update()
    {
        if (!playing)
        {
            return;
        }

        position += Time.deltaTime * 1000f;

        if (VideoDuration > 0 && position >= VideoDuration)
        {
            position = VideoDuration;
            playing = false;
            Debug.Log("TexturePlayer: reached the end of " + videoSource);
        }
    }
}
