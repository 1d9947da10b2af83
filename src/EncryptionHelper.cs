using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts stored values with AES under a key derived from a constant, as Base64 text. The same
/// text always gives the same result, so stored values can be compared. The placeholder
/// "{playerId}" stays plain between dots, so RetryingPostManager can replace it in the encrypted
/// text: "a{playerId}b" gives "A.{playerId}.B", where A and B are the encrypted parts.
/// </summary>
public class EncryptionHelper
{
	private const string placeholder = "{playerId}";
	private static readonly Aes aes = createAes();

	private static Aes createAes()
	{
		Rfc2898DeriveBytes derived = new Rfc2898DeriveBytes("penalty-progress-key", Encoding.UTF8.GetBytes("progress-salt"), 1000);
		Aes result = Aes.Create();
		result.Key = derived.GetBytes(32);
		result.IV = derived.GetBytes(16);
		return result;
	}

	public static string EncryptString(string text)
	{
		string[] parts = text.Split(new string[] { placeholder }, StringSplitOptions.None);
		for (int i = 0; i < parts.Length; i++)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(parts[i]);
			parts[i] = Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
		}
		return string.Join("." + placeholder + ".", parts);
	}

	/// <summary>
	/// Decrypts every other dot-separated part and keeps the text between them as it is. Text that
	/// was not made by EncryptString gives null.
	/// </summary>
	public static string DecryptString(string text)
	{
		try
		{
			string[] parts = text.Split('.');
			for (int i = 0; i < parts.Length; i += 2)
			{
				byte[] bytes = Convert.FromBase64String(parts[i]);
				parts[i] = Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
			}
			return string.Concat(parts);
		}
		catch (Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// A new random string on every call.
	/// </summary>
	public static string CreateUniqueString()
	{
		return Guid.NewGuid().ToString("N");
	}
}
