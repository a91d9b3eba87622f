using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace DXChannels
{
	/// <summary>
	/// The server's answer to DXLogin. Wire: UserId (Guid), ChangePwd, Version, VersionSize (Int64), the type-id
	/// map (Int32 count, then name and Int32 id each), the RSA public key (modulus, exponent; Int32 length + bytes).
	/// </summary>
	public class DXServerLoginResult
	{
		public DXServerLoginResult(Guid userId, bool changePwd, string version, long versionSize, Dictionary<string, int> typeNameToTypeId, RSAParameters rsaParameters)
		{
			UserId = userId;
			ChangePwd = changePwd;
			Version = version;
			VersionSize = versionSize;
			TypeNameToTypeId = typeNameToTypeId;
			RSAParameters = rsaParameters;
		}

		public DXServerLoginResult(BinaryReader reader)
		{
			UserId = new Guid(reader.ReadBytes(16));
			ChangePwd = reader.ReadBoolean();
			Version = reader.ReadString();
			VersionSize = reader.ReadInt64();
			int count = reader.ReadInt32();
			TypeNameToTypeId = new Dictionary<string, int>(count);
			for (int i = 0; i < count; i++)
				TypeNameToTypeId.Add(reader.ReadString(), reader.ReadInt32());
			RSAParameters rsa = new RSAParameters();
			rsa.Modulus = reader.ReadBytes(reader.ReadInt32());
			rsa.Exponent = reader.ReadBytes(reader.ReadInt32());
			RSAParameters = rsa;
		}

		public Guid UserId { get; private set; }
		/// <summary>The user must change the password before working.</summary>
		public bool ChangePwd { get; private set; }
		/// <summary>The client version the server offers ("a.b.c.d"; empty: no check).</summary>
		public string Version { get; private set; }
		/// <summary>Size in bytes of that client version's package.</summary>
		public long VersionSize { get; private set; }
		public Dictionary<string, int> TypeNameToTypeId { get; private set; }
		/// <summary>The server's RSA public key, for the session key.</summary>
		public RSAParameters RSAParameters { get; private set; }

		public void Serialize(BinaryWriter writer)
		{
			writer.Write(UserId.ToByteArray());
			writer.Write(ChangePwd);
			writer.Write(Version ?? "");
			writer.Write(VersionSize);
			writer.Write(TypeNameToTypeId.Count);
			foreach (KeyValuePair<string, int> pair in TypeNameToTypeId)
			{
				writer.Write(pair.Key);
				writer.Write(pair.Value);
			}
			writer.Write(RSAParameters.Modulus.Length);
			writer.Write(RSAParameters.Modulus);
			writer.Write(RSAParameters.Exponent.Length);
			writer.Write(RSAParameters.Exponent);
		}
	}
}
