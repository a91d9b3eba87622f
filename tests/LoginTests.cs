using System;
using System.IO;
using DXChannels;
using DXChannels.DXQueries;
using LanveViaCompressor;
using MelraVan;
using SpbBSKnownLayer.Framework;
using Xunit;

namespace Tests
{
	/// <summary>Logging in through RemoteServices, as LoginForm and FirstLoginForm do, against the in-process stand-in server.</summary>
	[Collection("RemoteServices")]
	public class LoginTests : ServerTest
	{
		public LoginTests() : base(login: false)
		{
		}

		/// <summary>Sends a query encrypted with the session key, as FirstLoginForm does; returns the raw reply.</summary>
		private static Stream Send(DXQuery query, bool encrypt = true)
		{
			MemoryStream request = new MemoryStream();
			new DXChannelData(query).Serialize(new BinaryWriter(request));
			request.Position = 0;
			RemoteServices rs = RemoteServices.Instance;
			return rs.GenuineTcpChannel.ITransportContext.DirectExchangeManager.SendSync(rs.HostInformation, "dxchs",
				LanveViaDataCompressor.Compress(request, encrypt ? rs.TDes.CreateEncryptor() : null));
		}

		[Fact]
		public void RightPasswordLogsIn()
		{
			Login("admin", "admin");
			Assert.Equal(AdminId, RemoteServices.Instance.ServerLoginResult.UserId);
			Assert.False(RemoteServices.Instance.ServerLoginResult.ChangePwd);
			Assert.Equal("2.1.20.10", RemoteServices.Instance.ServerLoginResult.Version);
		}

		[Fact]
		public void WrongPasswordIsRefusedWithServersMessage()
		{
			Exception ex = Assert.ThrowsAny<Exception>(() => Login("admin", "wrong"));
			Assert.Equal("Неверное имя пользователя или пароль", ex.Message);
		}

		[Fact]
		public void ForcedChangeThenNewPasswordWorks()
		{
			Login("trader", "trader");
			Assert.True(RemoteServices.Instance.ServerLoginResult.ChangePwd);
			DXReply.Read(Send(new DXChangePassword(CommonHelper.Encode("trader"), CommonHelper.Encode("secret"))), RemoteServices.Instance.TDes.CreateDecryptor());
			RemoteServices.Instance.Reset();

			Assert.ThrowsAny<Exception>(() => Login("trader", "trader"));
			RemoteServices.Instance.Reset();
			Login("trader", "secret");
			Assert.False(RemoteServices.Instance.ServerLoginResult.ChangePwd);
		}

		[Fact]
		public void SessionKeyEncryptsLaterMessages()
		{
			Login("admin", "admin");
			Stream reply = Send(new DXChangePassword(CommonHelper.Encode("wrong"), CommonHelper.Encode("new")));
			Assert.Equal(1, reply.ReadByte());
			reply.Position = 0;
			Exception ex = Assert.ThrowsAny<Exception>(() => DXReply.Read(reply, RemoteServices.Instance.TDes.CreateDecryptor()));
			Assert.Equal("Неверный текущий пароль", ex.Message);

			DXReply.Read(Send(new DXLogout()), RemoteServices.Instance.TDes.CreateDecryptor());
			ex = Assert.ThrowsAny<Exception>(() => DXReply.Read(Send(new DXChangePassword("a", "b"), false), null));
			Assert.Contains("Сессия не открыта", ex.Message);
		}
	}
}
