/// <summary>
/// Audio channel layouts a player can be set to, from mono to ambisonic.
/// </summary>
public enum AUDIOPLAYERFORMAT
{
    mono,
    stereo,
    binaural_1x8_embedded,
    binaural_4x2_embedded,
    binaural_4x2_individual,
    ambisonic_4_embedded,
    ambisonic_16_embedded
}
