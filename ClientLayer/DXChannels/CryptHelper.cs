using System.Security.Cryptography;

namespace DXChannels
{
	public static class CryptHelper
	{
		/// <summary>Encrypts with the server's RSA public key (OAEP padding).</summary>
		public static byte[] RSAEncrypt(byte[] data, RSAParameters key)
		{
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
			{
				rsa.ImportParameters(key);
				return rsa.Encrypt(data, true);
			}
		}
	}
}
