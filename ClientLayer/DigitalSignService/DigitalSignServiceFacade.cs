using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace DigitalSignService
{
	/// <summary>
	/// Signs telegrams with the RSA private key of a certificate in the personal ("My") certificate store, found by
	/// its thumbprint: PKCS#1 v1.5 signature of the UTF-8 text with SHA-256.
	/// </summary>
	public class DigitalSignServiceFacade
	{
		private readonly StoreLocation _location;

		/// <param name="currentUser">The current user's store; false: the machine's.</param>
		public DigitalSignServiceFacade(bool currentUser)
		{
			_location = currentUser ? StoreLocation.CurrentUser : StoreLocation.LocalMachine;
		}

		/// <summary>The signature, or null and the reason.</summary>
		public Tuple<byte[], string> SignMessage(string telegram, string thumbprint)
		{
			string print = (thumbprint ?? "").Replace(" ", "").ToUpperInvariant();
			X509Store store = new X509Store(StoreName.My, _location);
			try
			{
				store.Open(OpenFlags.ReadOnly);
				X509Certificate2Collection found = store.Certificates.Find(X509FindType.FindByThumbprint, print, false);
				if (found.Count == 0)
					return Failed("Сертификат " + print + " не найден в личном хранилище сертификатов");
				X509Certificate2 cert = found[0];
				if (cert.NotAfter < DateTime.Now)
					return Failed("Срок действия сертификата " + cert.Subject + " истек " + cert.NotAfter.ToShortDateString());
				RSA key = cert.HasPrivateKey ? cert.GetRSAPrivateKey() : null;
				if (key == null)
					return Failed("Нет закрытого ключа RSA сертификата " + cert.Subject);
				byte[] sign = key.SignData(Encoding.UTF8.GetBytes(telegram ?? ""), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				return new Tuple<byte[], string>(sign, null);
			}
			catch (CryptographicException ex)
			{
				return Failed("Не удалось подписать заявку: " + ex.Message);
			}
			finally
			{
				store.Close();
			}
		}

		private static Tuple<byte[], string> Failed(string error)
		{
			return new Tuple<byte[], string>(null, error);
		}
	}
}
