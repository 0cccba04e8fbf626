using System;
using System.IO;

/// <summary>
/// Whole-file reads and writes for the record files.
/// </summary>
public class SPFileUtil
{
	public static void saveFile(byte[] data, string path)
	{
		if (string.IsNullOrEmpty(path) || data == null)
			return;

		try
		{
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
				Directory.CreateDirectory(dir);

			File.WriteAllBytes(path, data);
		}
		catch (Exception e)
		{
			Debug.LogError("SPFileUtil.saveFile : " + path + " " + e.Message);
		}
	}

	/// <summary>
	/// Null when the file does not exist or cannot be read.
	/// </summary>
	public static byte[] readFile(string path)
	{
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
			return null;

		try
		{
			return File.ReadAllBytes(path);
		}
		catch (Exception e)
		{
			Debug.LogError("SPFileUtil.readFile : " + path + " " + e.Message);
			return null;
		}
	}
}
