using System.IO;
using UnityEngine;

/// <summary>
/// Appends text lines to a file under Application.persistentDataPath (the debug log's file).
/// </summary>
public class FileRW
{
	private readonly string m_FileName;

	public FileRW() : this("debuglog.txt")
	{
	}

	public FileRW(string _fileName)
	{
		m_FileName = _fileName;
	}

	public string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, m_FileName); }
	}

	public void WriteLine(string _line)
	{
		File.AppendAllText(FilePath, _line + "\n");
	}
}
