using System;

/// <summary>
/// Where an asset bundle entry lives: its asset name, bundle path, version and CRC.
/// Version and CRC are fields because loaders fill them through out arguments.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class ABInfo
{
	public string AssetName;
	public string Path;
	public int Version;
	public uint CRC;

	/// <summary>
	/// Set by the loader when the bundle was decrypted before loading, so it is unloaded the same way.
	/// </summary>
	[NonSerialized]
	public bool isDecrypted;
}
