/// <summary>
/// Font choices, numbered from 0 in declared order; ARLRDBD is 0.
/// </summary>
public enum FONTTYPE
{
    ARLRDBD,
    NanumGothic,
    NanumGothic_ExtraBold,
}
