/// <summary>
/// A window that closes on the back key. It registers with SoftKey.AddBackEvent; the last one
/// registered is closed first.
/// </summary>
public interface IBack
{
    void BackClose();
}
