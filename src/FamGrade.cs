/// <summary>
/// Rank of a member in a fam, received as a byte.
/// </summary>
public enum FamGrade
{
    NORMAL = 0,
    SUBMASTER,
    MASTER,
}
