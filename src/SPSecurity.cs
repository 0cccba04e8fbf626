using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES (CBC, PKCS7) for the record files written to the device.
/// </summary>
public class SPSecurity
{
	// 기록 파일 공용 키 (AES-128).
	public static readonly byte[] COMMON_KEY = Encoding.ASCII.GetBytes("SPRecordCommKey1");
	public static readonly byte[] COMMON_IV = Encoding.ASCII.GetBytes("SPRecordCommIV01");

	static Aes CreateAes(byte[] key, byte[] iv)
	{
		Aes aes = Aes.Create();
		aes.Key = key;
		aes.IV = iv;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		return aes;
	}

	public static byte[] EncryptBytes(byte[] data, byte[] key, byte[] iv)
	{
		if (data == null)
			return null;

		using (Aes aes = CreateAes(key, iv))
		{
			using (ICryptoTransform encryptor = aes.CreateEncryptor())
			{
				return encryptor.TransformFinalBlock(data, 0, data.Length);
			}
		}
	}

	/// <summary>
	/// Returns null when the data does not decrypt with this key (a damaged or foreign file).
	/// </summary>
	public static byte[] DecryptBytes(byte[] data, byte[] key, byte[] iv)
	{
		if (data == null)
			return null;

		using (Aes aes = CreateAes(key, iv))
		{
			try
			{
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					return decryptor.TransformFinalBlock(data, 0, data.Length);
				}
			}
			catch (CryptographicException e)
			{
				Debug.LogError("SPSecurity.DecryptBytes : " + e.Message);
				return null;
			}
		}
	}
}
