using System;
using System.Security.Cryptography;
using System.Text;

namespace DirecTemp.Model
{
	/// <summary>
	/// Encrypts the SMTP passwords that the alert settings keep in the registry. The output is
	/// Base64 text, so it can be stored as a registry string.
	/// </summary>
	public static class CEncryption
	{
		private static readonly byte[] Salt = Encoding.ASCII.GetBytes("DirecTemp.Alerts");

		private static SymmetricAlgorithm CreateAlgorithm()
		{
			Aes aes = Aes.Create();
			Rfc2898DeriveBytes keyBytes = new Rfc2898DeriveBytes("DirecTemp SMTP password", Salt, 1000);
			aes.Key = keyBytes.GetBytes(32);
			aes.IV = keyBytes.GetBytes(16);
			return aes;
		}

		public static string Encrypt(string text)
		{
			byte[] plain = Encoding.UTF8.GetBytes(text ?? "");
			using (SymmetricAlgorithm aes = CreateAlgorithm())
			using (ICryptoTransform encryptor = aes.CreateEncryptor())
			{
				return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
			}
		}

		/// <summary>
		/// A missing (null) or empty value gives an empty password.
		/// </summary>
		public static string Decrypt(string text)
		{
			if (String.IsNullOrEmpty(text))
				return "";
			byte[] cipher = Convert.FromBase64String(text);
			using (SymmetricAlgorithm aes = CreateAlgorithm())
			using (ICryptoTransform decryptor = aes.CreateDecryptor())
			{
				return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
			}
		}
	}
}
