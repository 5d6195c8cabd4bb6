using System;
using System.Security.Cryptography;
using System.Text;

namespace Welrinor
{
	/// <summary>
	/// Decrypts the downloaded config: Base64 of a 16-byte IV followed by the AES-CBC cipher text of UTF-8 text.
	/// </summary>
	public static class WelrinorCrypter
	{
		private const string KEY = "Welrinor-config-key-0123456789ab";

		public static string Decrypt(string text)
		{
			byte[] data = Convert.FromBase64String(text);
			using(Aes aes = Aes.Create())
			{
				aes.Key = Encoding.UTF8.GetBytes(KEY);
				aes.IV = data.AsSpan(0, 16).ToArray();
				return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), aes.IV));
			}
		}
	}
}
