/// <summary>
/// Level range of a room's random song. Level1 to Level10 are 1 to 10: GameInfoBar appends the
/// number to "wait_option_star0" to name the star sprite. Sent and received as a byte.
/// </summary>
public enum LevelSection
{
    NONE = 0,

    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5,
    Level6 = 6,
    Level7 = 7,
    Level8 = 8,
    Level9 = 9,
    Level10 = 10,

    Level3_4,
    Level5_6,
    Level7_8,
    Level9_10,

    RANDOM,
}
