using System;
using System.Collections.Generic;
using System.IO;
using KamiData;

namespace CylevoData
{
	/// <summary>
	/// The CalraNor gateway's public settings (GatewayTable.publicData): the trading system (settlement firm) it
	/// serves and that firm's brokers. Layout: version byte 1; TSCode, TSName (length-prefixed UTF-8); broker count
	/// int32 and each CylevoBrokerData. No data: no trading system and no brokers.
	/// </summary>
	public class CylevoPublicCfgData
	{
		private const byte VERSION = 1;

		public CylevoPublicCfgData()
		{
			TSCode = TSName = "";
			Brokers = new List<CylevoBrokerData>();
		}

		public string TSCode { get; set; }
		public string TSName { get; set; }
		public List<CylevoBrokerData> Brokers { get; private set; }

		/// <summary>Replaces the settings with those of the data.</summary>
		public void Load(byte[] publicData)
		{
			TSCode = TSName = "";
			Brokers.Clear();
			BinaryReader reader = Cylevo.Open(publicData, VERSION);
			if (reader == null)
				return;
			TSCode = reader.ReadString();
			TSName = reader.ReadString();
			for (int i = reader.ReadInt32(); i > 0; i--)
				Brokers.Add(CylevoBrokerData.Read(reader));
		}

		public byte[] ToBytes()
		{
			return Cylevo.Write(VERSION, writer =>
			{
				writer.Write(TSCode ?? "");
				writer.Write(TSName ?? "");
				writer.Write(Brokers.Count);
				foreach (CylevoBrokerData broker in Brokers)
					broker.Write(writer);
			});
		}
	}

	/// <summary>
	/// A broker of the trading system: its id (CylevoExternalClientData.BrokerId), name, two-digit code, how the
	/// gateway logs in to the broker's system (Windows or a login with the password's CommonHelper.Encode form), and
	/// the user groups its new accounts join when AutoAssignment is on. Layout: id (16 bytes), Name, Code,
	/// IsWinLogon, Login, Password, AutoAssignment, group count int32 and the group ids.
	/// </summary>
	public class CylevoBrokerData
	{
		public CylevoBrokerData()
		{
			Name = Code = Login = Password = "";
			Groups = new List<Guid>();
		}

		public Guid Id { get; set; }
		public string Name { get; set; }
		public string Code { get; set; }
		public bool IsWinLogon { get; set; }
		public string Login { get; set; }
		public string Password { get; set; }
		public bool AutoAssignment { get; set; }
		public List<Guid> Groups { get; private set; }

		internal static CylevoBrokerData Read(BinaryReader reader)
		{
			CylevoBrokerData broker = new CylevoBrokerData();
			broker.Id = new Guid(reader.ReadBytes(16));
			broker.Name = reader.ReadString();
			broker.Code = reader.ReadString();
			broker.IsWinLogon = reader.ReadBoolean();
			broker.Login = reader.ReadString();
			broker.Password = reader.ReadString();
			broker.AutoAssignment = reader.ReadBoolean();
			for (int i = reader.ReadInt32(); i > 0; i--)
				broker.Groups.Add(new Guid(reader.ReadBytes(16)));
			return broker;
		}

		internal void Write(BinaryWriter writer)
		{
			writer.Write(Id.ToByteArray());
			writer.Write(Name ?? "");
			writer.Write(Code ?? "");
			writer.Write(IsWinLogon);
			writer.Write(Login ?? "");
			writer.Write(Password ?? "");
			writer.Write(AutoAssignment);
			writer.Write(Groups.Count);
			foreach (Guid group in Groups)
				writer.Write(group.ToByteArray());
		}
	}

	/// <summary>
	/// An account of the gateway (ClientTable.externalData): its number in the trading system, its broker and the
	/// code it is shown by. Layout: version byte 1; ClientId int32; BrokerId (16 bytes); Code. No data: number 0,
	/// no broker, no code.
	/// </summary>
	public class CylevoExternalClientData
	{
		private const byte VERSION = 1;

		public CylevoExternalClientData()
		{
			Code = "";
		}

		public CylevoExternalClientData(byte[] externalData)
			: this()
		{
			Load(externalData);
		}

		public int ClientId { get; set; }
		public Guid BrokerId { get; set; }
		public string Code { get; set; }

		public void Load(byte[] externalData)
		{
			ClientId = 0;
			BrokerId = Guid.Empty;
			Code = "";
			BinaryReader reader = Cylevo.Open(externalData, VERSION);
			if (reader == null)
				return;
			ClientId = reader.ReadInt32();
			BrokerId = new Guid(reader.ReadBytes(16));
			Code = reader.ReadString();
		}

		public byte[] ToBytes()
		{
			return Cylevo.Write(VERSION, writer =>
			{
				writer.Write(ClientId);
				writer.Write(BrokerId.ToByteArray());
				writer.Write(Code ?? "");
			});
		}
	}

	/// <summary>
	/// A contract of the gateway (TickerTable.externalData): the KAMI layout of the exchange terms followed by the
	/// end of the main session (DateTime.ToBinary), so the terms read the same through KamiTickerData.
	/// </summary>
	public class CylevoTickerData : KamiTickerData
	{
		public CylevoTickerData()
		{
		}

		public CylevoTickerData(byte[] externalData)
			: base(externalData)
		{
		}

		/// <summary>Orders after it are checked against the market price band; MinValue: not set.</summary>
		public DateTime MainSessionEndTime { get; set; }

		protected override void Read(BinaryReader reader)
		{
			base.Read(reader);
			MainSessionEndTime = DateTime.FromBinary(reader.ReadInt64());
		}

		protected override void Write(BinaryWriter writer)
		{
			base.Write(writer);
			writer.Write(MainSessionEndTime.ToBinary());
		}
	}

	/// <summary>
	/// An order's gateway data (OrderTable.externalData, the order form's gateData): one byte of flags, 1 an
	/// addressed order, 2 its addressee named, 4 the order is one of a pack.
	/// </summary>
	public class CylevoOrderData
	{
		private const byte PACK = 4;

		public CylevoOrderData(byte[] orderExternalData)
		{
			IsPack = orderExternalData != null && orderExternalData.Length > 0 && (orderExternalData[0] & PACK) != 0;
		}

		public bool IsPack { get; private set; }
	}

	/// <summary>The version-prefixed blobs' reading and writing.</summary>
	internal static class Cylevo
	{
		/// <summary>A reader after the version byte; null for no data.</summary>
		public static BinaryReader Open(byte[] data, byte version)
		{
			if (data == null || data.Length == 0)
				return null;
			BinaryReader reader = new BinaryReader(new MemoryStream(data));
			if (reader.ReadByte() != version)
				throw new InvalidDataException("Неизвестный формат данных шлюза");
			return reader;
		}

		public static byte[] Write(byte version, Action<BinaryWriter> write)
		{
			MemoryStream stream = new MemoryStream();
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				writer.Write(version);
				write(writer);
			}
			return stream.ToArray();
		}
	}
}
