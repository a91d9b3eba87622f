// Stand-in for Belikov.GenuineChannels' transport context: ITransportContext, KnownHosts, HostInformation,
// ConnectionManager and the global connection events. The client's GTCP connection lives here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security;
using System.Threading;
using Belikov.GenuineChannels.DirectExchange;
using Belikov.GenuineChannels.Security;
using Belikov.GenuineChannels.Security.ZeroProofAuthorization;

namespace Belikov.GenuineChannels.TransportContext
{
	public interface ITransportContext
	{
		KnownHosts KnownHosts { get; }
		DirectExchangeManager DirectExchangeManager { get; }
		ConnectionManager ConnectionManager { get; }
	}

	internal class TcpTransportContext : ITransportContext
	{
		public TcpTransportContext(int invocationTimeout)
		{
			InvocationTimeout = invocationTimeout;
			KnownHosts = new KnownHosts(this);
			DirectExchangeManager = new DirectExchangeManager();
			ConnectionManager = new ConnectionManager();
		}

		public int InvocationTimeout { get; private set; }
		public KnownHosts KnownHosts { get; private set; }
		public DirectExchangeManager DirectExchangeManager { get; private set; }
		public ConnectionManager ConnectionManager { get; private set; }
	}

	/// <summary>Traffic of a context's connections, length prefixes included.</summary>
	public class ConnectionManager
	{
		private long _sent;
		private long _received;

		public long BytesSent
		{
			get { return Interlocked.Read(ref _sent); }
		}

		public long BytesReceived
		{
			get { return Interlocked.Read(ref _received); }
		}

		internal void Count(long sent, long received)
		{
			Interlocked.Add(ref _sent, sent);
			Interlocked.Add(ref _received, received);
		}
	}

	/// <summary>The hosts a context talks to, by "gtcp://host:port" (a trailing "/service" is ignored).</summary>
	public class KnownHosts
	{
		private readonly TcpTransportContext _context;
		private readonly Dictionary<string, HostInformation> _hosts = new Dictionary<string, HostInformation>(StringComparer.OrdinalIgnoreCase);

		internal KnownHosts(TcpTransportContext context)
		{
			_context = context;
		}

		public HostInformation this[string url]
		{
			get { return Get(url); }
		}

		public HostInformation Get(string url)
		{
			string objectUri;
			string key = GenuineUtility.Parse(url, out objectUri) ?? url;
			lock (_hosts)
			{
				HostInformation host;
				if (!_hosts.TryGetValue(key, out host))
				{
					host = new HostInformation(key, new ClientConnection(key, _context));
					_hosts.Add(key, host);
				}
				return host;
			}
		}

		internal void CloseAll()
		{
			lock (_hosts)
			{
				foreach (HostInformation host in _hosts.Values)
					host.Connection.Close();
			}
		}
	}

	/// <summary>
	/// On the client: a server and the connection to it. On the server (GenuineTcpServer): one client's session,
	/// kept across reconnects.
	/// </summary>
	public class HostInformation
	{
		internal HostInformation(string url, ClientConnection connection)
		{
			Url = url;
			Connection = connection;
		}

		public string Url { get; private set; }

		/// <summary>Server side: the login the ZPA key provider accepted on this session; null if none.</summary>
		public string Login { get; internal set; }

		internal ClientConnection Connection { get; private set; }

		/// <summary>Server side: the challenge the next ZPA proof must answer.</summary>
		internal byte[] Nonce { get; set; }

		public override string ToString()
		{
			return Url;
		}
	}

	public delegate void GenuineChannelsGlobalEventHandler(object sender, GenuineEventArgs e);

	public enum GenuineEventType
	{
		/// <summary>The connection broke; the next message reconnects.</summary>
		ConnectionDropped,
		/// <summary>Reconnected and the server still had this client's session.</summary>
		ConnectionResumed,
		/// <summary>Reconnecting failed.</summary>
		ConnectionDroppedForever,
		/// <summary>Reconnected to a server that no longer knew the session (restarted): log in again.</summary>
		ConnectionRestored,
	}

	public class GenuineEventArgs : EventArgs
	{
		public GenuineEventArgs(GenuineEventType eventType, Exception sourceException, HostInformation hostInformation, object additionalInfo)
		{
			EventType = eventType;
			SourceException = sourceException;
			HostInformation = hostInformation;
			AdditionalInfo = additionalInfo;
		}

		public GenuineEventType EventType { get; private set; }
		public Exception SourceException { get; private set; }
		public HostInformation HostInformation { get; private set; }
		public object AdditionalInfo { get; private set; }
	}

	public static class GenuineGlobalEventProvider
	{
		public static event GenuineChannelsGlobalEventHandler GenuineChannelsGlobalEvent;

		/// <summary>Raised outside any connection lock; a failing handler does not stop the transport.</summary>
		internal static void Fire(GenuineEventType type, Exception ex, HostInformation host)
		{
			GenuineChannelsGlobalEventHandler handler = GenuineChannelsGlobalEvent;
			if (handler == null)
				return;
			try
			{
				handler(host, new GenuineEventArgs(type, ex, host, null));
			}
			catch
			{
			}
		}
	}

	/// <summary>Frames on the wire: Int32 length, then the body.</summary>
	internal static class Frames
	{
		public static void Write(Stream s, byte[] body)
		{
			byte[] frame = new byte[body.Length + 4];
			BitConverter.GetBytes(body.Length).CopyTo(frame, 0);
			body.CopyTo(frame, 4);
			s.Write(frame, 0, frame.Length);
			s.Flush();
		}

		public static byte[] Read(Stream s)
		{
			int length = BitConverter.ToInt32(ReadExactly(s, 4), 0);
			if (length < 0)
				throw new IOException("Bad frame length");
			return ReadExactly(s, length);
		}

		private static byte[] ReadExactly(Stream s, int count)
		{
			byte[] buffer = new byte[count];
			int done = 0;
			while (done < count)
			{
				int n = s.Read(buffer, done, count - done);
				if (n <= 0)
					throw new EndOfStreamException("Connection closed");
				done += n;
			}
			return buffer;
		}
	}

	/// <summary>
	/// The client's connection to one server. Hello: client sends its session Guid, the server answers
	/// (bool resumed, 16-byte nonce). Request: service name, bool auth [, key name, login, ZPA proof], payload.
	/// Reply: status (0 ok, 1 service error, 2 login refused) [, next nonce if auth], payload or message.
	/// One request at a time; a reader thread takes the replies and notices a drop while idle.
	/// </summary>
	internal class ClientConnection
	{
		private sealed class Link
		{
			public TcpClient Client;
			public Stream Stream;
			public byte[] Reply;
			public bool Broken;
			public bool Closed;
		}

		private readonly string _host;
		private readonly int _port;
		private readonly TcpTransportContext _context;
		private readonly Guid _sessionId = Guid.NewGuid();
		private readonly object _sendLock = new object();
		private readonly object _sync = new object();
		private Link _link;
		private bool _dropped;
		private bool _droppedForeverRaised;
		private byte[] _nonce;
		private string _authenticated;
		private HostInformation _hostInfo;

		public ClientConnection(string url, TcpTransportContext context)
		{
			Uri uri = new Uri(url);
			_host = uri.Host;
			_port = uri.Port;
			_context = context;
		}

		public byte[] Send(HostInformation hostInfo, string service, byte[] payload)
		{
			_hostInfo = hostInfo;
			List<GenuineEventType> events = new List<GenuineEventType>();
			try
			{
				lock (_sendLock)
					return SendLocked(service, payload, events);
			}
			finally
			{
				foreach (GenuineEventType type in events)
					GenuineGlobalEventProvider.Fire(type, null, hostInfo);
			}
		}

		private byte[] SendLocked(string service, byte[] payload, List<GenuineEventType> events)
		{
			KeyProvider_ZpaClient key = null;
			SecuritySessionParameters parameters = SecurityContextKeeper.Current;
			if (parameters != null)
			{
				key = SecuritySessionServices.GetGlobalKey(parameters.Name);
				if (key == null)
					throw new SecurityException("No key provider is registered as " + parameters.Name);
			}
			Link link = Connect(events);
			string credentials = key == null ? null : parameters.Name + "\n" + key.Login + "\n" + key.Password;
			bool auth = key != null && credentials != _authenticated;

			MemoryStream body = new MemoryStream();
			BinaryWriter w = new BinaryWriter(body);
			w.Write(service);
			w.Write(auth);
			if (auth)
			{
				w.Write(parameters.Name);
				w.Write(key.Login ?? "");
				w.Write(KeyProvider_ZpaServer.MakeProof(KeyProvider_ZpaServer.MakeVerifier(key.Password), _nonce, key.Login ?? ""));
			}
			w.Write(payload);
			byte[] request = body.ToArray();
			byte[] reply;
			try
			{
				Frames.Write(link.Stream, request);
			}
			catch (Exception ex)
			{
				Drop(link, events);
				throw new IOException("Connection to " + _host + ":" + _port + " lost: " + ex.Message, ex);
			}
			_context.ConnectionManager.Count(request.Length + 4, 0);
			lock (link)
			{
				while (link.Reply == null && !link.Broken)
				{
					if (!Monitor.Wait(link, _context.InvocationTimeout))
						break;
				}
				reply = link.Reply;
				link.Reply = null;
			}
			if (reply == null)
			{
				Drop(link, events);
				throw new IOException(link.Broken ? "Connection to " + _host + ":" + _port + " lost" : "No reply within " + _context.InvocationTimeout + " ms");
			}

			BinaryReader r = new BinaryReader(new MemoryStream(reply));
			byte status = r.ReadByte();
			if (auth)
			{
				_nonce = r.ReadBytes(16);
				_authenticated = status == 0 ? credentials : null;
			}
			if (status == 2)
				throw new SecurityException(r.ReadString());
			if (status != 0)
				throw new Exception(r.ReadString());
			return r.ReadBytes(reply.Length - (int)r.BaseStream.Position);
		}

		/// <summary>The open link, or a new one; after a drop, notes Resumed/Restored (or DroppedForever once if it fails).</summary>
		private Link Connect(List<GenuineEventType> events)
		{
			lock (_sync)
			{
				if (_link != null)
					return _link;
			}
			Link link = new Link();
			try
			{
				link.Client = new TcpClient();
				link.Client.NoDelay = true;
				link.Client.Connect(_host, _port);
				link.Stream = link.Client.GetStream();
				link.Client.ReceiveTimeout = _context.InvocationTimeout;
				Frames.Write(link.Stream, _sessionId.ToByteArray());
				byte[] ack = Frames.Read(link.Stream);
				link.Client.ReceiveTimeout = 0;
				_context.ConnectionManager.Count(20, ack.Length + 4);
				bool resumed = ack[0] != 0;
				_nonce = new byte[16];
				Array.Copy(ack, 1, _nonce, 0, 16);
				if (!resumed)
					_authenticated = null;
				if (_dropped)
					events.Add(resumed ? GenuineEventType.ConnectionResumed : GenuineEventType.ConnectionRestored);
				_dropped = false;
				_droppedForeverRaised = false;
			}
			catch (Exception ex)
			{
				link.Client.Close();
				if (_dropped && !_droppedForeverRaised)
				{
					_droppedForeverRaised = true;
					events.Add(GenuineEventType.ConnectionDroppedForever);
				}
				throw new IOException("Cannot connect to " + _host + ":" + _port + ": " + ex.Message, ex);
			}
			lock (_sync)
				_link = link;
			Thread reader = new Thread(() => Read(link));
			reader.IsBackground = true;
			reader.Name = "GTCP reader " + _host + ":" + _port;
			reader.Start();
			return link;
		}

		private void Read(Link link)
		{
			try
			{
				while (true)
				{
					byte[] frame = Frames.Read(link.Stream);
					_context.ConnectionManager.Count(0, frame.Length + 4);
					lock (link)
					{
						link.Reply = frame;
						Monitor.PulseAll(link);
					}
				}
			}
			catch
			{
			}
			List<GenuineEventType> events = new List<GenuineEventType>();
			Drop(link, events);
			foreach (GenuineEventType type in events)
				GenuineGlobalEventProvider.Fire(type, null, _hostInfo);
		}

		/// <summary>Marks the link broken; notes ConnectionDropped once, unless it was closed on purpose.</summary>
		private void Drop(Link link, List<GenuineEventType> events)
		{
			lock (link)
			{
				link.Broken = true;
				Monitor.PulseAll(link);
			}
			lock (_sync)
			{
				if (_link != link)
					return;
				_link = null;
				if (!link.Closed)
				{
					_dropped = true;
					events.Add(GenuineEventType.ConnectionDropped);
				}
			}
			link.Client.Close();
		}

		/// <summary>Closes the connection without events (channel unregistered).</summary>
		public void Close()
		{
			Link link;
			lock (_sync)
			{
				link = _link;
				_link = null;
			}
			if (link != null)
			{
				link.Closed = true;
				link.Client.Close();
			}
		}
	}
}
