using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SpbBSKnownLayer.Logger
{
	/// <summary>
	/// Encrypts log records so the log files are not readable as plain text: AES-256 with the client's
	/// log key, a fresh IV per record written before the cipher text.
	/// </summary>
	public static class LogCryptHelper
	{
		private static readonly byte[] _key = new Rfc2898DeriveBytes("SpbBSKnownLayer.Logger", Encoding.ASCII.GetBytes("TradexLog"), 1000).GetBytes(32);

		public static byte[] Encrypt(byte[] data)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = _key;
				aes.GenerateIV();
				using (MemoryStream ms = new MemoryStream())
				{
					ms.Write(aes.IV, 0, aes.IV.Length);
					using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
					{
						cs.Write(data, 0, data.Length);
					}
					return ms.ToArray();
				}
			}
		}
	}
}
