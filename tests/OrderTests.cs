using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using ClientLoader;
using DigitalSignService;
using SpbBSKnownLayer;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Signed orders (and, in OrderFormTests.cs, orders through the order form) against the in-process stand-in server,
	/// logged in as admin; each test on a UI thread of its own whose form is the cache's sync control and main window.
	/// </summary>
	[Collection("RemoteServices")]
	public partial class OrderTests : ServerTest
	{
		private static readonly Guid Wheat = new Guid("7d6e0a06-0000-4000-8000-000000000006");
		private static readonly Guid Petrov = new Guid("7d6e0a07-0000-4000-8000-000000000002");
		private static readonly Guid PetrovCert = new Guid("7d6e0a0c-0000-4000-8000-000000000003");

		/// <summary>The tables the tests load first.</summary>
		private static string[] Tables(MainDataset ds)
		{
			return new string[] { ds.TickerTable.TableName, ds.SectionsTable.TableName, ds.ClientToSectionsTable.TableName,
				ds.GatewayTable.TableName, ds.ClientTable.TableName, ds.UserTable.TableName, ds.UserGroupTable.TableName,
				ds.GroupToClientsTable.TableName, ds.CertificateTable.TableName, ds.AdrDealsMessagesTable.TableName };
		}

		/// <summary>
		/// The telegram is signed with the private key of the certificate found in the user's store by thumbprint, and the
		/// server takes an order that needs a signature only with a signature its copy of the certificate confirms.
		/// </summary>
		[Fact]
		public void SignedOrderIsCheckedWithTheCertificate()
		{
			// The user's certificate store of this test: a folder of its own, filled with the test certificate by Mono's certmgr.
			string store = Path.Combine(_dir, "config");
			string old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
			ProcessStartInfo certmgr = new ProcessStartInfo("certmgr", "-add -c -p \"\" My \"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OrderSign.pfx") + "\"");
			certmgr.UseShellExecute = false;
			certmgr.RedirectStandardOutput = true;
			certmgr.EnvironmentVariables["XDG_CONFIG_HOME"] = store;
			using (Process p = Process.Start(certmgr))
			{
				p.StandardOutput.ReadToEnd();
				p.WaitForExit();
			}
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", store);
			try
			{
				OnUiThread((mainWnd, ds) =>
				{
					DataCache cache = ClientDataCache.Instance.DataCache;
					MainDataset.CertificateTableRow cert = ds.CertificateTable.FindByid(PetrovCert);
					DigitalSignServiceFacade facade = new DigitalSignServiceFacade(true);
					Guid orderId = Guid.NewGuid();
					string telegram = DigitalSignUtil.GetTelegramm(DigitalSignUtil.Action.New_Order, DigitalSignUtil.OrderType.Base_Order, orderId,
						DigitalSignUtil.Side.Bid, Wheat, "Пшеница 3 класса", Petrov, "ИП Петров А.В.", Guid.Empty, "", 2, 16000m, DateTime.Now);
					Tuple<byte[], string> sign = facade.SignMessage(telegram, cert.thumbprint);
					Assert.Null(sign.Item2);
					RSA key = new X509Certificate2(cert.certData).GetRSAPublicKey();
					Assert.True(key.VerifyData(Encoding.UTF8.GetBytes(telegram), sign.Item1, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
					Assert.False(key.VerifyData(Encoding.UTF8.GetBytes(telegram.Replace("Amount=2", "Amount=3")), sign.Item1, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
					Assert.Null(facade.SignMessage(telegram, "00" + cert.thumbprint.Substring(2)).Item1);

					Assert.ThrowsAny<Exception>(() => cache.AddOrder10(null, Wheat, Petrov, AdminId, 11, false, 2, 16000m, new byte[] { 0 }, Guid.Empty,
						"", false, false, Guid.Empty, Guid.Empty, orderId, telegram, null, Guid.Empty));
					Assert.ThrowsAny<Exception>(() => cache.AddOrder10(null, Wheat, Petrov, AdminId, 11, false, 3, 16000m, new byte[] { 0 }, Guid.Empty,
						"", false, false, Guid.Empty, Guid.Empty, orderId, telegram.Replace("Amount=2", "Amount=3"), sign.Item1, cert.id));
					cache.AddOrder10(null, Wheat, Petrov, AdminId, 11, false, 2, 16000m, new byte[] { 0 }, Guid.Empty,
						"", false, false, Guid.Empty, Guid.Empty, orderId, telegram, sign.Item1, cert.id);
					Assert.False(_server.Data.OrderTable.FindByid(orderId).deleted);

					string withdrawal = DigitalSignUtil.GetTelegramm(DigitalSignUtil.Action.Delete_Order, DigitalSignUtil.OrderType.Base_Order, orderId,
						DigitalSignUtil.Side.Bid, Wheat, "Пшеница 3 класса", Petrov, "ИП Петров А.В.", Guid.Empty, "", 2, 16000m, DateTime.Now);
					cache.DelOrder(orderId, withdrawal, facade.SignMessage(withdrawal, cert.thumbprint).Item1, cert.id, 2);
					Assert.True(_server.Data.OrderTable.FindByid(orderId).deleted);
				}, Tables);
			}
			finally
			{
				Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old);
			}
		}
	}
}
