/// <summary>
/// One keynote file of the keynote list: its lower-case file name, where the server has it, where
/// it is saved on the device, and its version.
/// </summary>
public class KeynoteDataObj
{
	public string FileName;
	public string ServerPath;
	public string SavePath;
	public int Version;
}
