// Stand-in for the trading server: listens on 127.0.0.1, keeps its tables in a MainDataset XML data file and
// answers the client's DX queries (one QueryHandler per query type) from them.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Belikov.GenuineChannels.GenuineTcp;
using Belikov.GenuineChannels.Security.ZeroProofAuthorization;
using Belikov.GenuineChannels.TransportContext;
using CylevoData;
using DXChannels;
using DXChannels.DXQueries;
using LanveViaCompressor;
using SpbBSKnownLayer;

namespace Server
{
	public class StandInServer
	{
		public const string SERVICE = "dxchs";
		public const string ZPA_KEY = "/LanveVia/Login/ZPA";
		private readonly string _dataFile;
		private readonly GenuineTcpServer _tcp = new GenuineTcpServer();
		private readonly RSACryptoServiceProvider _rsa = new RSACryptoServiceProvider(1024);
		private readonly Dictionary<HostInformation, ClientSession> _sessions = new Dictionary<HostInformation, ClientSession>();
		private readonly Dictionary<Type, QueryHandler> _handlers = QueryHandler.FindAll();

		public StandInServer(string dataFile)
		{
			_dataFile = Path.GetFullPath(dataFile);
			Data = new MainDataset();
			Data.ReadXml(_dataFile);
			MoveToToday();
			Data.AcceptChanges();
			_tcp.SetKeyProvider(ZPA_KEY, new KeyProvider_ZpaServer(GetVerifier, "Неверное имя пользователя или пароль"));
			_tcp.RegisterServerService(SERVICE, Handle);
		}

		/// <summary>The server's tables; handlers run locked on it.</summary>
		public MainDataset Data { get; private set; }
		/// <summary>The client version offered at login.</summary>
		public string Version { get; set; } = "2.1.20.10";
		/// <summary>The file whose size is reported as that version's size (missing: 0).</summary>
		public string ClientPackage { get; set; }

		public int Port
		{
			get { return _tcp.Port; }
		}

		/// <summary>Listens on 127.0.0.1:port (0: a free port, see Port).</summary>
		public void Start(int port)
		{
			_tcp.Start(port);
		}

		public void Stop()
		{
			_tcp.Stop();
		}

		/// <summary>Writes the tables back to the data file (after every change the server accepts).</summary>
		public void Save()
		{
			lock (Data)
				Data.WriteXml(_dataFile);
		}

		/// <summary>
		/// The data file's market days are moved, whole days at a time, so that its last deal falls on the latest day
		/// before now: the trading tables' times (not the 2000-01-01 "no delay" mark) and the sessions in the CalraNor
		/// gateway's ticker data shift by the same days.
		/// </summary>
		private void MoveToToday()
		{
			if (Data.DealTable.Count == 0)
				return;
			DateTime last = Data.DealTable.Cast<MainDataset.DealTableRow>().Max(d => d.orderTime);
			int days = (DateTime.Today - last.Date).Days;
			if (last.AddDays(days) > DateTime.Now)
				days--;
			if (days == 0)
				return;
			DataTable[] tables = { Data.DealTable, Data.OrderTable, Data.QuotationTable, Data.MessagesTable, Data.AdrDealsMessagesTable };
			foreach (DataTable table in tables)
			{
				foreach (DataColumn column in table.Columns.Cast<DataColumn>().Where(c => c.DataType == typeof(DateTime)))
				{
					foreach (DataRow row in table.Rows)
					{
						if (row[column] is DateTime && (DateTime)row[column] > new DateTime(2000, 1, 1))
							row[column] = ((DateTime)row[column]).AddDays(days);
					}
				}
			}
			foreach (MainDataset.TickerTableRow ticker in Data.TickerTable)
			{
				MainDataset.GatewayTableRow gateway = Data.GatewayTable.FindByid(ticker.gatewayId);
				if (ticker.externalData == null || gateway == null || gateway.typeName != "CalraNor.GatewayModule")
					continue;
				CylevoTickerData session = new CylevoTickerData(ticker.externalData);
				session.StartSession = ShiftDays(session.StartSession, days);
				session.EndSession = ShiftDays(session.EndSession, days);
				session.MainSessionEndTime = ShiftDays(session.MainSessionEndTime, days);
				ticker.externalData = session.ToBytes();
			}
		}

		/// <summary>The time days later; MinValue (not set) stays.</summary>
		private static DateTime ShiftDays(DateTime time, int days)
		{
			return time == DateTime.MinValue ? time : time.AddDays(days);
		}

		public RSAParameters PublicKey
		{
			get { return _rsa.ExportParameters(false); }
		}

		public byte[] RSADecrypt(byte[] data)
		{
			lock (_rsa)
				return _rsa.Decrypt(data, true);
		}

		public MainDataset.UserTableRow FindUser(string login)
		{
			foreach (MainDataset.UserTableRow user in Data.UserTable)
			{
				if (!user.deleted && string.Equals(user.login, login, StringComparison.OrdinalIgnoreCase))
					return user;
			}
			return null;
		}

		/// <summary>ZPA: a user's password verifier is the SHA-256 that UserTable.password holds in Base64.</summary>
		private byte[] GetVerifier(string login)
		{
			lock (Data)
			{
				MainDataset.UserTableRow user = FindUser(login);
				if (user == null || user.password.Length == 0)
					return null;
				if (user.disabled)
					throw new Exception("Пользователь " + user.login + " заблокирован");
				return Convert.FromBase64String(user.password);
			}
		}

		/// <summary>
		/// One DX message: an encrypted request is decrypted with the session key and answered encrypted; the
		/// handler's result goes after the reply header, any error replaces it.
		/// </summary>
		private Stream Handle(Stream request, HostInformation sender)
		{
			ClientSession session;
			lock (_sessions)
			{
				if (!_sessions.TryGetValue(sender, out session))
					_sessions.Add(sender, session = new ClientSession(this, sender));
			}
			bool encrypted = request.ReadByte() == 1;
			request.Position = 0;
			MemoryStream reply = new MemoryStream();
			try
			{
				BinaryReader reader = new BinaryReader(LanveViaDataCompressor.Decompress(request, encrypted ? session.CreateDecryptor() : null));
				DXQuery query = DXChannelData.Deserialize(reader).Query;
				QueryHandler handler;
				if (!_handlers.TryGetValue(query.GetType(), out handler))
					throw new NotSupportedException("Запрос " + query.GetType().Name + " сервером не поддерживается");
				if (!(query is DXLogin) && session.UserId == Guid.Empty)
					throw new InvalidOperationException("Сессия не открыта: войдите в систему");
				BinaryWriter writer = new BinaryWriter(reply);
				DXReply.WriteResultHeader(writer, query);
				lock (Data)
					handler.Handle(query, session, writer);
				writer.Flush();
			}
			catch (Exception ex)
			{
				reply = new MemoryStream();
				DXReply.WriteError(new BinaryWriter(reply), ex);
			}
			reply.Position = 0;
			return LanveViaDataCompressor.Compress(reply, encrypted ? session.CreateEncryptor() : null);
		}
	}

	/// <summary>What the server knows of one client session (kept across reconnects of the same channel).</summary>
	public class ClientSession
	{
		public ClientSession(StandInServer server, HostInformation host)
		{
			Server = server;
			Host = host;
		}

		public StandInServer Server { get; private set; }
		/// <summary>Host.Login is the login the ZPA check accepted.</summary>
		public HostInformation Host { get; private set; }
		/// <summary>The logged-in user; empty until DXLogin.</summary>
		public Guid UserId { get; set; }
		/// <summary>TripleDES key and IV from DXSetSessionKey; null: the session talks in clear.</summary>
		public byte[] Key { get; set; }
		public byte[] IV { get; set; }

		public MainDataset.UserTableRow User
		{
			get { return Server.Data.UserTable.FindByid(UserId); }
		}

		public ICryptoTransform CreateEncryptor()
		{
			return Key == null ? null : TripleDES.Create().CreateEncryptor(Key, IV);
		}

		public ICryptoTransform CreateDecryptor()
		{
			return Key == null ? null : TripleDES.Create().CreateDecryptor(Key, IV);
		}
	}
}
