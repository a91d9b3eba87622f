using System;
using System.IO;

namespace KamiData
{
	/// <summary>
	/// A contract's exchange terms as its gateway keeps them in TickerTable.externalData: the buyer's and the
	/// seller's collateral and the commission (type 0: a sum, 1: a share, where 0.05 is 5 %; commission 2: taken
	/// from the deal), comments (Comment may be a link "&lt;HREF=url&gt;caption&lt;/HREF&gt;", Comment1 and Comment2
	/// tell of shipping and payment) and the trading session (MinValue: not set).
	/// Layout (BinaryWriter, little-endian): version byte 1; LockType int32, LockMoney decimal, SellerLockType,
	/// SellerLockMoney, CommType, CommMoney; Comment, Comment1, Comment2 (length-prefixed UTF-8); StartSession,
	/// EndSession (DateTime.ToBinary). A gateway's own fields may follow (CylevoData.CylevoTickerData).
	/// No data (null or empty): no terms.
	/// </summary>
	public class KamiTickerData
	{
		private const byte VERSION = 1;

		public KamiTickerData()
		{
			Comment = Comment1 = Comment2 = "";
		}

		public KamiTickerData(byte[] externalData)
			: this()
		{
			if (externalData == null || externalData.Length == 0)
				return;
			using (BinaryReader reader = new BinaryReader(new MemoryStream(externalData)))
			{
				if (reader.ReadByte() != VERSION)
					throw new InvalidDataException("Неизвестный формат данных инструмента");
				Read(reader);
			}
		}

		public int LockType { get; set; }
		public decimal LockMoney { get; set; }
		public int SellerLockType { get; set; }
		public decimal SellerLockMoney { get; set; }
		public int CommType { get; set; }
		public decimal CommMoney { get; set; }
		public string Comment { get; set; }
		public string Comment1 { get; set; }
		public string Comment2 { get; set; }
		public DateTime StartSession { get; set; }
		public DateTime EndSession { get; set; }

		/// <summary>The bytes to store in TickerTable.externalData.</summary>
		public byte[] ToBytes()
		{
			MemoryStream stream = new MemoryStream();
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				writer.Write(VERSION);
				Write(writer);
			}
			return stream.ToArray();
		}

		protected virtual void Read(BinaryReader reader)
		{
			LockType = reader.ReadInt32();
			LockMoney = reader.ReadDecimal();
			SellerLockType = reader.ReadInt32();
			SellerLockMoney = reader.ReadDecimal();
			CommType = reader.ReadInt32();
			CommMoney = reader.ReadDecimal();
			Comment = reader.ReadString();
			Comment1 = reader.ReadString();
			Comment2 = reader.ReadString();
			StartSession = DateTime.FromBinary(reader.ReadInt64());
			EndSession = DateTime.FromBinary(reader.ReadInt64());
		}

		protected virtual void Write(BinaryWriter writer)
		{
			writer.Write(LockType);
			writer.Write(LockMoney);
			writer.Write(SellerLockType);
			writer.Write(SellerLockMoney);
			writer.Write(CommType);
			writer.Write(CommMoney);
			writer.Write(Comment ?? "");
			writer.Write(Comment1 ?? "");
			writer.Write(Comment2 ?? "");
			writer.Write(StartSession.ToBinary());
			writer.Write(EndSession.ToBinary());
		}
	}
}
