/// <summary>
/// The level-up effect on the game result screen: the same effect as the lobby's level-up popup.
/// Result rows wait on m_Wait while it plays (false when there was no level-up).
/// </summary>
public class GameResult_LevelUP : LevelUp_Popup
{
}
