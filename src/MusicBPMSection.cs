/// <summary>
/// BPM range of a room's random song, sent and received as a byte.
/// </summary>
public enum MusicBPMSection
{
    NONE = 0,
    BPM60_90,
    BPM90_110,
    BPM110_130,
    BPM130_150,
    BPM150_170,
    BPM170_200,
    BPM200_,

    RANDOM,
}
