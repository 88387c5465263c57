/// <summary>
/// Which loading screen is shown. The value is the ID of the LoadingToolTip sheet's rows.
/// </summary>
public enum eLoadingSceneType
{
    None = 0,
    RankingRoom = 1,
}
