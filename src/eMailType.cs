/// <summary>
/// Kind of mail, sent and received as a byte.
/// </summary>
public enum eMailType
{
    Mail_Letter = 0,
    Mail_Gift,
    Mail_Gift2,
    Mail_Pester,
    Mail_Invite,
    Mail_NoticeBreakup,
    Mail_SuggestBreakup,
}
