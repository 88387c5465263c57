/// <summary>
/// How players are grouped in a mode (CustomFunction.GetModeTeam): alone, in two teams or in
/// three.
/// </summary>
public enum GAMEMODE_TEAM
{
    NONE = 0,
    INDIVIDUAL,
    TEAM,
    TRIPLE,
}
