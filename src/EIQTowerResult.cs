/// <summary>
/// Answer result of an IQ tower floor, sent by the server as a byte. NotAnswer is the state before
/// any result.
/// </summary>
public enum EIQTowerResult
{
    NotAnswer = 0,
    Success,
    Fail,
    Resurrection,
}
