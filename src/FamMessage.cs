/// <summary>
/// One message on the fam board. Day is the written date as text sorting like a timestamp;
/// a system message (isSpeechBalloonSystem, or writer UID 0) is drawn as the operator's.
/// </summary>
public class FamMessage
{
    public ulong MessageUID;
    public uint FamUID;
    public uint Writer_UID;
    public string Writer_Name;
    public string Day;
    public string Message;
    public bool isSpeechBalloonSystem;
}
