/// <summary>
/// One entry of the served bundle lists (startloadcrc, filecrc): where the bundle lies on the asset
/// server, its version and CRC. Lists are kept as Dictionary&lt;string, BundleInfo&gt; keyed by bundle name,
/// saved and read with BinaryFormatter.
/// </summary>
[System.Serializable]
[Beebyte.Obfuscator.SkipRename]
public class BundleInfo
{
	public string path;
	public int version;
	public uint crc;
}
