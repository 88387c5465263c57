/// <summary>
/// Whisper kind of the keyboard opener. No caller names a value.
/// </summary>
public enum WhisperType
{
}
