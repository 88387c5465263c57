/// <summary>
/// Button art of the yes/no popup: Normal shows yes/no, Commit shows confirm/cancel.
/// </summary>
public enum YesNoPopup_ButtonType
{
    Normal = 0,
    Commit = 1,
}
