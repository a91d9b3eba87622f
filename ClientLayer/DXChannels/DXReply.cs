using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using LanveViaCompressor;

namespace DXChannels
{
	/// <summary>
	/// Replies (before compression): bool error; on error a BinaryFormatter System.Exception, else the query's
	/// type id (Int32) and then the query's result.
	/// </summary>
	public static class DXReply
	{
		public static void WriteResultHeader(BinaryWriter writer, DXQuery query)
		{
			writer.Write(false);
			writer.Write(DXQueryTypesHolder.GetTypeId(query.GetType()));
		}

		/// <summary>Only the message crosses, as a plain System.Exception.</summary>
		public static void WriteError(BinaryWriter writer, Exception ex)
		{
			writer.Write(true);
			writer.Flush();
			new BinaryFormatter().Serialize(writer.BaseStream, new Exception(ex.Message));
		}

		/// <summary>Decompresses a reply; throws the server's error, else returns a reader at the result.</summary>
		public static BinaryReader Read(Stream reply, ICryptoTransform decryptor)
		{
			BinaryReader reader = new BinaryReader(LanveViaDataCompressor.Decompress(reply, decryptor));
			if (reader.ReadBoolean())
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Binder = new ServerExceptionBinder();
				Exception ex = (Exception)formatter.Deserialize(reader.BaseStream);
				throw new Exception(ex.Message, ex);
			}
			reader.ReadInt32();
			return reader;
		}
	}
}
