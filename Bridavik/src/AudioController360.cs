/*
 * Keeps four AudioSources, one per compass direction, playing in step and pans between them by the
 * camera's yaw. Awake takes the sources from this GameObject's components and mutes them.
 * AudioClipCreate records the clip shape, and Update then builds one empty clip per frame, north
 * first and west last. Play, Pause and seeks are driven from the north source, and the other three
 * copy its sample position. LateUpdate turns the camera's y rotation into four direction weights
 * every frame, while SetData files incoming buffers into four per-direction lists by stream
 * number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Bundles one buffer passed to SetData with the offset and pts that came with it; sample holds the
/// caller's array itself, not a copy, so later writes to that array show through.
/// </summary>
public class AudioSample360
{
    public float[] sample;
    public float PTS;
    public int offset;
}

public class AudioController360 : MonoBehaviour
{
    public AudioSource audioSourceNorth;
    public AudioSource audioSourceEast;
    public AudioSource audioSourceSouth;
    public AudioSource audioSourceWest;

    public AudioClip audioClipNorth;
    public AudioClip audioClipEast;
    public AudioClip audioClipSouth;
    public AudioClip audioClipWest;

    public StaggeredAudioLoadingState staggeredLoadingState;

    /// <summary>
    /// Steps advance FirstCall, Two, Three, Four, Done, one per Update; None means no clip creation
    /// has been requested yet.
    /// </summary>
    public enum StaggeredAudioLoadingState
    {
        None,
        FirstCall,
        Two,
        Three,
        Four,
        Done
    }

    /// <summary>
    /// Direction weights last written by LateUpdate; each setter sends its weight times the negated
    /// volumeScalar to its source.
    /// </summary>
    public float _northVolume;
    public float _eastVolume;
    public float _southVolume;
    public float _westVolume;
    public float volumeScalar;
    /// <summary>
    /// Last requested position in samples, which Play applies again so a seek made before playback
    /// is kept.
    /// </summary>
    int _timeSamples;

    public int timeSamples
    {
        // Reads the north source only; the setter keeps the other three equal to it.
        get
        {
            return audioSourceNorth.timeSamples;
        }
        set
        {
            // Positions at or past the clip length are ignored with no message; _lengthSamples
            // stays 0 until AudioClipCreate, so every seek before then is dropped.
            if (value < _lengthSamples)
            {
                _timeSamples = value;
                if (audioSourceNorth != null)
                {
                    audioSourceNorth.timeSamples = _timeSamples;
                }
                if (audioSourceEast != null)
                {
                    // East, south and west copy north's actual position rather than the requested
                    // value, so all four sit on the same sample as north.
                    audioSourceEast.timeSamples = audioSourceNorth.timeSamples;
                }
                if (audioSourceSouth != null)
                {
                    audioSourceSouth.timeSamples = audioSourceNorth.timeSamples;
                }
                if (audioSourceWest != null)
                {
                    audioSourceWest.timeSamples = audioSourceNorth.timeSamples;
                }
            }
        }
    }

    public float timeSeconds
    {
        get
        {
            return audioSourceNorth.time;
        }
        set
        {
            // A NaN is logged and ignored, and the current position stays as it was.
            if (float.IsNaN(value))
            {
                Debug.LogWarning("ERROR: " + value + " is not a number, but trying to set it!");
            }
            else
            {
                if (audioSourceNorth != null)
                {
                    // Seeking north by time and then reading back its sample position keeps
                    // _timeSamples in samples, which Play needs; the other sources are then
                    // aligned in samples.
                    audioSourceNorth.time = value;
                    _timeSamples = audioSourceNorth.timeSamples;
                }
                if (audioSourceEast != null)
                {
                    audioSourceEast.timeSamples = audioSourceNorth.timeSamples;
                }
                if (audioSourceSouth != null)
                {
                    audioSourceSouth.timeSamples = audioSourceNorth.timeSamples;
                }
                if (audioSourceWest != null)
                {
                    audioSourceWest.timeSamples = audioSourceNorth.timeSamples;
                }
            }
        }
    }

    public float volume
    {
        get
        {
            return volumeScalar;
        }
        set
        {
            // Rescales all four at once from the stored weights. LateUpdate's weights are zero or
            // negative, so a weight of -0.707 with volumeScalar 1 gives a source volume of 0.707.
            volumeScalar = value;
            if (audioSourceNorth != null)
            {
                audioSourceNorth.volume = northVolume * -volumeScalar;
            }
            if (audioSourceEast != null)
            {
                audioSourceEast.volume = eastVolume * -volumeScalar;
            }
            if (audioSourceSouth != null)
            {
                audioSourceSouth.volume = southVolume * -volumeScalar;
            }
            if (audioSourceWest != null)
            {
                audioSourceWest.volume = westVolume * -volumeScalar;
            }
        }
    }

    /// <summary>
    /// Each direction setter updates only its own source; the volume setter reuses these weights to
    /// rescale all four.
    /// </summary>
    public float northVolume
    {
        get
        {
            return _northVolume;
        }
        set
        {
            _northVolume = value;
            if (audioSourceNorth != null)
            {
                audioSourceNorth.volume = _northVolume * -volumeScalar;
            }
        }
    }

    public float eastVolume
    {
        get
        {
            return _eastVolume;
        }
        set
        {
            _eastVolume = value;
            if (audioSourceEast != null)
            {
                audioSourceEast.volume = _eastVolume * -volumeScalar;
            }
        }
    }

    public float southVolume
    {
        get
        {
            return _southVolume;
        }
        set
        {
            _southVolume = value;
            if (audioSourceSouth != null)
            {
                audioSourceSouth.volume = _southVolume * -volumeScalar;
            }
        }
    }

    public float westVolume
    {
        get
        {
            return _westVolume;
        }
        set
        {
            _westVolume = value;
            if (audioSourceWest != null)
            {
                audioSourceWest.volume = _westVolume * -volumeScalar;
            }
        }
    }

    /// <summary>
    /// Unlike Play, a source is stopped even when it has no clip.
    /// </summary>
    public void Stop()
    {
        if (audioSourceNorth != null)
        {
            audioSourceNorth.Stop();
        }
        if (audioSourceEast != null)
        {
            audioSourceEast.Stop();
        }
        if (audioSourceSouth != null)
        {
            audioSourceSouth.Stop();
        }
        if (audioSourceWest != null)
        {
            audioSourceWest.Stop();
        }
    }

    /// <summary>
    /// The last position set through timeSamples or timeSeconds is applied again before starting. A
    /// Play in the few frames after AudioClipCreate starts only the clips made so far.
    /// </summary>
    public void Play()
    {
        if (audioSourceNorth != null && audioSourceNorth.clip != null)
        {
            // Going through the setter also realigns east, south and west to north before any of
            // them starts.
            timeSamples = _timeSamples;
            audioSourceNorth.Play();
        }
        else
        {
            Debug.Log("clip or audio source is null for north when trying to play!");
        }
        // East, south and west still start when north was skipped.
        if (audioSourceEast != null && audioSourceEast.clip != null)
        {
            audioSourceEast.Play();
        }
        if (audioSourceSouth != null && audioSourceSouth.clip != null)
        {
            audioSourceSouth.Play();
        }
        if (audioSourceWest != null && audioSourceWest.clip != null)
        {
            audioSourceWest.Play();
        }
    }

    /// <summary>
    /// True when at least one source is playing; all four sources must be assigned, because each is
    /// read directly.
    /// </summary>
    public bool isAnyPlaying()
    {
        return audioSourceNorth.isPlaying || audioSourceEast.isPlaying || audioSourceSouth.isPlaying || audioSourceWest.isPlaying;
    }

    /// <summary>
    /// True only when all four are playing, so it is false while any clip is still missing.
    /// </summary>
    public bool isAllPlaying()
    {
        return audioSourceNorth.isPlaying && audioSourceEast.isPlaying && audioSourceSouth.isPlaying && audioSourceWest.isPlaying;
    }

    /// <summary>
    /// Like Play, skips sources with no clip, but it does not apply the stored position again.
    /// </summary>
    public void UnPause()
    {
        if (audioSourceNorth != null && audioSourceNorth.clip != null)
        {
            audioSourceNorth.UnPause();
        }
        if (audioSourceEast != null && audioSourceEast.clip != null)
        {
            audioSourceEast.UnPause();
        }
        if (audioSourceSouth != null && audioSourceSouth.clip != null)
        {
            audioSourceSouth.UnPause();
        }
        if (audioSourceWest != null && audioSourceWest.clip != null)
        {
            audioSourceWest.UnPause();
        }
    }

    public void Pause()
    {
        if (audioSourceNorth != null)
        {
            audioSourceNorth.Pause();
        }
        if (audioSourceEast != null)
        {
            audioSourceEast.Pause();
        }
        if (audioSourceSouth != null)
        {
            audioSourceSouth.Pause();
        }
        if (audioSourceWest != null)
        {
            audioSourceWest.Pause();
        }
    }


    /// <summary>
    /// Set by AudioClipCreate and cleared by the next Update, which restarts clip creation from
    /// north.
    /// </summary>
    private bool AudioClipCreateOnDeck;

    /// <summary>
    /// Only records the clip shape; Update builds the clips over the next four frames. clipCreated
    /// becomes true here, before any clip exists, and _lengthSamples becomes the upper bound for
    /// timeSamples.
    /// </summary>
    public void AudioClipCreate(int lengthSamples, int channels, int sampleRate)
    {
        _lengthSamples = lengthSamples;
        _channels = channels;
        _sampleRate = sampleRate;
        AudioClipCreateOnDeck = true;
        clipCreated = true;
    }
    private int _lengthSamples;
    private int _channels;
    private int _sampleRate;

    /// <summary>
    /// Sources are assigned by component order: first north, second east, third south, fourth west.
    /// (int)AudioDirection.NORTH is 0 and (int)AudioDirection.WEST is 3, which match the first and
    /// fourth positions. Every source found, including any past the fourth, starts muted until
    /// LateUpdate sets weights.
    /// </summary>
    public void Awake()
    {
        AudioSource[] audioSources = GetComponents<AudioSource>();
        if (audioSources != null)
        {
            for (int i = 0; i < audioSources.Length; i++)
            {
                if (i == (int)AudioDirection.NORTH)
                {
                    audioSourceNorth = audioSources[i];
                }
                if (i == 1)
                {
                    audioSourceEast = audioSources[i];
                }
                if (i == 2)
                {
                    audioSourceSouth = audioSources[i];
                }
                if (i == (int)AudioDirection.WEST)
                {
                    audioSourceWest = audioSources[i];
                }
                audioSources[i].volume = 0;
            }
        }

        // Falls back to the main camera when none is assigned; LateUpdate reads this camera every
        // frame.
        if (cameraToRotateAudio == null)
        {
            cameraToRotateAudio = Camera.main;
        }
    }

    float halfPI;
    public Camera cameraToRotateAudio;
    public bool clipCreated;
    public bool AudioDataOnDeck;

    public void Start()
    {
        // LateUpdate's quarter-turn offsets use halfPI, and Start runs before this object's first
        // LateUpdate.
        halfPI = Mathf.PI * 0.5f;
        StartCoroutine(AudioWriter());
    }
    int _offset;
    public List<AudioSample360> westPts;
    public List<AudioSample360> eastPts;
    public List<AudioSample360> northPts;
    public List<AudioSample360> southPts;

    /// <summary>
    /// Stream numbers 1 to 4 go to north, east, south and west; any other number drops the sample.
    /// The lists are made on first use, so calls can arrive before AudioWriter's first frame.
    /// </summary>
    public void SetData(ref float[] data, int offset, int stream, float pts)
    {
        if (northPts == null)
        {
            westPts = new List<AudioSample360>();
            eastPts = new List<AudioSample360>();
            northPts = new List<AudioSample360>();
            southPts = new List<AudioSample360>();
        }
        AudioSample360 newAudioSample = new AudioSample360();
        newAudioSample.sample = data;
        newAudioSample.offset = offset;
        newAudioSample.PTS = pts;

        switch (stream)
        {
            case 1:
                northPts.Add(newAudioSample);
                break;
            case 2:
                eastPts.Add(newAudioSample);
                break;
            case 3:
                southPts.Add(newAudioSample);
                break;
            case 4:
                westPts.Add(newAudioSample);
                break;
        }
    }

    public void UpdateAudio()
    {
        AudioDataOnDeck = true;
    }

    /// <summary>
    /// Waits one frame, creates the four lists if SetData has not done so already, and then ends.
    /// </summary>
    IEnumerator AudioWriter()
    {
        yield return null;
        if (northPts == null)
        {
            westPts = new List<AudioSample360>();
            eastPts = new List<AudioSample360>();
            northPts = new List<AudioSample360>();
            southPts = new List<AudioSample360>();
        }
    }

    void Update()
    {
        // A new request resets the state to FirstCall, restarting from north even if an earlier
        // sequence was midway.
        if (AudioClipCreateOnDeck)
        {
            staggeredLoadingState = StaggeredAudioLoadingState.FirstCall;
            AudioClipCreateOnDeck = false;
        }
        switch (staggeredLoadingState)
        {
            case StaggeredAudioLoadingState.FirstCall:
                // Each clip is created empty and non-streamed, and the four clips are spread over
                // four frames, one per Update.
                audioClipNorth = AudioClip.Create("AUDIONORTH", _lengthSamples, _channels, _sampleRate, false);
                audioSourceNorth.clip = audioClipNorth;
                staggeredLoadingState = StaggeredAudioLoadingState.Two;
                break;
            case StaggeredAudioLoadingState.Two:
                audioClipEast = AudioClip.Create("AUDIOEAST", _lengthSamples, _channels, _sampleRate, false);
                audioSourceEast.clip = audioClipEast;
                staggeredLoadingState = StaggeredAudioLoadingState.Three;
                break;
            case StaggeredAudioLoadingState.Three:
                audioClipSouth = AudioClip.Create("AUDIOSOUTH", _lengthSamples, _channels, _sampleRate, false);
                audioSourceSouth.clip = audioClipSouth;
                staggeredLoadingState = StaggeredAudioLoadingState.Four;
                break;
            case StaggeredAudioLoadingState.Four:
                audioClipWest = AudioClip.Create("AUDIOWEST", _lengthSamples, _channels, _sampleRate, false);
                audioSourceWest.clip = audioClipWest;
                staggeredLoadingState = StaggeredAudioLoadingState.Done;
                break;
        }
    }

    /// <summary>
    /// Maps camera yaw to one weight per direction. Each quarter turn picks two adjacent
    /// directions, gives them the cos and sin of an offset angle and silences the other two; since
    /// cos² + sin² = 1, total power stays constant. For example, yaw 45 gives degrees 225 and
    /// radians 5π/4, so north = cos = -0.707 and east = sin = -0.707. The setters multiply by
    /// -volumeScalar, giving 0.707 each at volumeScalar 1.
    /// </summary>
    void LateUpdate()
    {
        float degrees;
        float radians;
        // This local hides the volume property, so the property's scalar reaches the sources only
        // through the direction setters.
        float volume = 1f;

        // localEulerAngles.y lies from 0 to 360, so degrees lies from 0 up to 360 and the last
        // branch catches everything past 270. Yaw 0 gives 180, which the second branch turns into
        // north = sin(-π/2) = -1, full north after negation.
        degrees = (cameraToRotateAudio.transform.localEulerAngles.y + 180) % 360;
        radians = degrees * Mathf.Deg2Rad;

        if (degrees <= 90)
        {
            //angle should be 0 - 90
            northVolume = 0;
            eastVolume = 0;
            // At degrees 0 (yaw 180), south = cos(-π) = -1 and west = sin(-π) = 0; at degrees 90
            // the two swap.
            southVolume = Mathf.Cos(((radians) - Mathf.PI)) * volume;
            westVolume = Mathf.Sin(((radians) - Mathf.PI)) * volume;
        }
        else if (degrees > 90 && degrees <= 180)
        {
            //angle should be around 90 - 180
            northVolume = Mathf.Sin(((radians) - Mathf.PI - halfPI)) * volume;
            eastVolume = 0;
            southVolume = 0;
            westVolume = Mathf.Cos(((radians) - Mathf.PI - halfPI)) * volume;
        }
        else if (degrees > 180 && degrees <= 270)
        {
            //angle should be 180 - 270
            northVolume = Mathf.Cos((radians)) * volume;
            eastVolume = Mathf.Sin((radians)) * volume;
            southVolume = 0;
            westVolume = 0;
        }
        else if (degrees > 270 && degrees <= 360)
        {
            //angle should be 270 - 360
            northVolume = 0;
            eastVolume = Mathf.Cos((radians) - halfPI) * volume;
            southVolume = Mathf.Sin((radians) - halfPI) * volume;
            westVolume = 0;
        }
    }
}
