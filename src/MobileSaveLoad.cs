using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Files the game keeps on the device, under Application.persistentDataPath: the bundle CRC lists
/// (objects written with the BinaryFormatter, as the table bundle's are) and the downloaded keynote
/// files (raw bytes, in a "keynote" folder). Paths are relative to that folder.
/// </summary>
public static class MobileSaveLoad
{
	private static string FullPath(string _path)
	{
		return Path.Combine(Application.persistentDataPath, _path);
	}

	public static bool Exists(string _path)
	{
		return File.Exists(FullPath(_path));
	}

	public static void CreatePath(string _folder)
	{
		Directory.CreateDirectory(FullPath(_folder));
	}

	/// <summary>
	/// The object kept in the file; the type's default (null) when there is no such file yet.
	/// </summary>
	public static T readBinaryFromFile<T>(string _path)
	{
		string path = FullPath(_path);
		if (!File.Exists(path))
			return default(T);

		using (FileStream stream = File.OpenRead(path))
		{
			BinaryFormatter bin = new BinaryFormatter();
			return (T)bin.Deserialize(stream);
		}
	}

	public static void writeBinaryToFile<T>(string _path, T _data)
	{
		string path = FullPath(_path);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		using (FileStream stream = File.Create(path))
		{
			BinaryFormatter bin = new BinaryFormatter();
			bin.Serialize(stream, _data);
		}
	}

	public static void writeBinaryToFile(string _path, byte[] _bytes)
	{
		string path = FullPath(_path);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, _bytes);
	}

	/// <summary>
	/// The file opened for reading, which the caller closes; null when it is not there.
	/// </summary>
	public static FileStream readBinaryFromFilestream(string _path)
	{
		string path = FullPath(_path);
		return File.Exists(path) ? File.OpenRead(path) : null;
	}
}
