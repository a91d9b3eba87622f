// Stand-in server: login, session key, password change and logout.
using System;
using System.IO;
using DXChannels;
using DXChannels.DXQueries;
using SpbBSKnownLayer;

namespace Server
{
	/// <summary>Opens the session for the user the ZPA check accepted on this connection.</summary>
	public class LoginHandler : QueryHandler<DXLogin>
	{
		protected override void Handle(DXLogin query, ClientSession session, BinaryWriter result)
		{
			MainDataset.UserTableRow user = session.Host.Login == null ? null : session.Server.FindUser(session.Host.Login);
			if (user == null)
				throw new UnauthorizedAccessException("Неверное имя пользователя или пароль");
			session.UserId = user.id;
			session.Key = session.IV = null;
			string package = session.Server.ClientPackage;
			long size = package != null && File.Exists(package) ? new FileInfo(package).Length : 0;
			new DXServerLoginResult(user.id, user.changePasswordOnNextLogin, session.Server.Version, size,
				DXQueryTypesHolder.CreateTypeNamesToTypeId(), session.Server.PublicKey).Serialize(result);
		}
	}

	/// <summary>Later messages of the session are encrypted with this TripleDES key.</summary>
	public class SetSessionKeyHandler : QueryHandler<DXSetSessionKey>
	{
		protected override void Handle(DXSetSessionKey query, ClientSession session, BinaryWriter result)
		{
			byte[] key = session.Server.RSADecrypt(query.Key);
			byte[] iv = session.Server.RSADecrypt(query.IV);
			if ((key.Length != 16 && key.Length != 24) || iv.Length != 8)
				throw new ArgumentException("Неверный ключ сессии");
			session.Key = key;
			session.IV = iv;
		}
	}

	/// <summary>Checks the old password, stores the new one (both encoded) and clears the forced change.</summary>
	public class ChangePasswordHandler : QueryHandler<DXChangePassword>
	{
		protected override void Handle(DXChangePassword query, ClientSession session, BinaryWriter result)
		{
			MainDataset.UserTableRow user = session.User;
			if (user.password != query.OldPassword)
				throw new UnauthorizedAccessException("Неверный текущий пароль");
			user.password = query.NewPassword;
			user.changePasswordOnNextLogin = false;
			user.AcceptChanges();
			session.Server.Save();
		}
	}

	public class LogoutHandler : QueryHandler<DXLogout>
	{
		protected override void Handle(DXLogout query, ClientSession session, BinaryWriter result)
		{
			session.UserId = Guid.Empty;
			session.Key = session.IV = null;
		}
	}
}
