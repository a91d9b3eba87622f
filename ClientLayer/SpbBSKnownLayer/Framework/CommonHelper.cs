using System;
using System.Security.Cryptography;
using System.Text;

namespace SpbBSKnownLayer.Framework
{
	public static class CommonHelper
	{
		/// <summary>
		/// The form a password is stored and sent in: the Base64 SHA-256 hash of its UTF-8 bytes. The same
		/// password always gives the same string, so the server compares encoded forms.
		/// </summary>
		public static string Encode(string pwd)
		{
			using (SHA256 sha = SHA256.Create())
			{
				return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(pwd ?? "")));
			}
		}
	}
}
