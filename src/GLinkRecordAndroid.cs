/// <summary>
/// The Naver community's screen recording on Android; the widget itself starts recording.
/// </summary>
public class GLinkRecordAndroid : IGLinkRecord
{
}
