/// <summary>
/// Chat channel. ALL and NORMAL are other names of General, the channel everyone in the room
/// hears: the ticker's ALL branch and the speech balloon's NORMAL test handle the lines that the
/// network hands on as General.
/// </summary>
public enum ChatType
{
    General = 0,
    ALL = General,
    NORMAL = General,

    Fam,
    Couple,
    Whisper,
    DJ,
}
