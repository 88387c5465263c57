/// <summary>
/// Layout of the daily challenge popup (Popup_DailyChallengeRetry reads it from UIManager).
/// </summary>
public enum ChallengePopupType
{
    Retry = 0,
    OK = 1,
    YesOrNo = 2,
}
