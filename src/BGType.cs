/// <summary>
/// Loading screen background per play mode; UIManager.SetLoadingBg picks the loading tips of the
/// eLoadingSceneType of the same name.
/// </summary>
public enum BGType
{
    None = 0,
    Individual,
    Title,
    ShowMeTheBeat_Classic,
    ShowMeTheBeat_Bubble,
    Bomb_Classic,
    FamBomb_Classic,
    Bomb_Bubble,
    FamBomb_Bubble,
    Team_Classic,
    Team_Bubble,
    Meeting_Classic,
    Meeting_Bubble,
    Zombie_Classic,
    Zombie_Bubble,
    QUIZ_KING,
    QUIZ_TEAM,
    RankingMatch,
    RankingMatch_Room,
    Challenge,
}
