/*
 * Four query messages of the login session, each writing its fields to a BinaryWriter and reading
 * them back in the same order, so Serialize and Deserialize must change together. DXLogin carries
 * the client version, DXSetSessionKey the encrypted key and IV, DXChangePassword two strings, and
 * DXLogout has no fields. The private constructors leave the properties unset for Deserialize to
 * fill.
 */
using System.IO;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Logger;
using SpbBSKnownLayer.Resources;

namespace DXChannels.DXQueries
{
	/// <summary>Opens the session of the user the ZPA key proved; the reply is a DXServerLoginResult.</summary>
	public class DXLogin : DXQuery
	{
		private DXLogin()
		{
		}

		public DXLogin(string clientVersion)
		{
			ClientVersion = clientVersion;
		}

		public string ClientVersion { get; private set; }

		public string GetDescriptionString(ILogProvider logProvider)
		{
			// Any language other than RUS gets the English line.
			return ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS
				? "Вход в систему (версия клиента " + ClientVersion + ")"
				: "Login (client version " + ClientVersion + ")";
		}

		public override void Serialize(BinaryWriter writer)
		{
			// A null version goes out as an empty string, so the reader gets "" and never null.
			writer.Write(ClientVersion ?? "");
		}

		public override void Deserialize(BinaryReader reader)
		{
			ClientVersion = reader.ReadString();
		}
	}

	/// <summary>Ends the session.</summary>
	public class DXLogout : DXQuery
	{
	}

	/// <summary>The session's TripleDES key and IV, each encrypted with the server's RSA public key.</summary>
	public class DXSetSessionKey : DXQuery
	{
		private DXSetSessionKey()
		{
		}

		public DXSetSessionKey(byte[] key, byte[] iv)
		{
			Key = key;
			IV = iv;
		}

		public byte[] Key { get; private set; }
		public byte[] IV { get; private set; }

		public override void Serialize(BinaryWriter writer)
		{
			// Each array is prefixed with its Int32 length so Deserialize knows how many bytes to
			// read; Key and IV must not be null here.
			writer.Write(Key.Length);
			writer.Write(Key);
			writer.Write(IV.Length);
			writer.Write(IV);
		}

		public override void Deserialize(BinaryReader reader)
		{
			Key = reader.ReadBytes(reader.ReadInt32());
			IV = reader.ReadBytes(reader.ReadInt32());
		}
	}

	/// <summary>Old and new password, both as CommonHelper.Encode gives them.</summary>
	public class DXChangePassword : DXQuery
	{
		private DXChangePassword()
		{
		}

		public DXChangePassword(string oldPassword, string newPassword)
		{
			OldPassword = oldPassword;
			NewPassword = newPassword;
		}

		public string OldPassword { get; private set; }
		public string NewPassword { get; private set; }

		public override void Serialize(BinaryWriter writer)
		{
			// As in DXLogin, a null password goes out as an empty string.
			writer.Write(OldPassword ?? "");
			writer.Write(NewPassword ?? "");
		}

		public override void Deserialize(BinaryReader reader)
		{
			OldPassword = reader.ReadString();
			NewPassword = reader.ReadString();
		}
	}
}
