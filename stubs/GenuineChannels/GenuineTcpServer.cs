// Stand-in for the server side of Belikov.GenuineChannels GTCP (the stand-in's own API, used by stubs/Server):
// listens on loopback, keeps one session per client channel across reconnects, checks ZPA proofs and hands
// each Direct Exchange message to the service registered under its name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using Belikov.GenuineChannels.DirectExchange;
using Belikov.GenuineChannels.Security.ZeroProofAuthorization;
using Belikov.GenuineChannels.TransportContext;

namespace Belikov.GenuineChannels.GenuineTcp
{
	public class GenuineTcpServer
	{
		private readonly Dictionary<string, ServerServiceHandler> _services = new Dictionary<string, ServerServiceHandler>();
		private readonly Dictionary<string, KeyProvider_ZpaServer> _keys = new Dictionary<string, KeyProvider_ZpaServer>();
		private readonly Dictionary<Guid, HostInformation> _sessions = new Dictionary<Guid, HostInformation>();
		private readonly List<TcpClient> _clients = new List<TcpClient>();
		private TcpListener _listener;

		/// <summary>The port listened on (the free one chosen when Start was given 0).</summary>
		public int Port { get; private set; }

		public void RegisterServerService(string name, ServerServiceHandler handler)
		{
			lock (_services)
				_services[name] = handler;
		}

		/// <summary>The key provider that checks proofs sent under the SecuritySessionParameters name.</summary>
		public void SetKeyProvider(string name, KeyProvider_ZpaServer provider)
		{
			lock (_keys)
				_keys[name] = provider;
		}

		public void Start(int port)
		{
			_listener = new TcpListener(IPAddress.Loopback, port);
			_listener.Start();
			Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
			Thread accept = new Thread(Accept);
			accept.IsBackground = true;
			accept.Name = "GTCP server " + Port;
			accept.Start(_listener);
		}

		/// <summary>Stops listening and closes every connection; sessions are forgotten.</summary>
		public void Stop()
		{
			if (_listener == null)
				return;
			_listener.Stop();
			_listener = null;
			lock (_clients)
			{
				foreach (TcpClient client in _clients)
					client.Close();
				_clients.Clear();
			}
			lock (_sessions)
				_sessions.Clear();
		}

		private void Accept(object state)
		{
			TcpListener listener = (TcpListener)state;
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					client.NoDelay = true;
					lock (_clients)
						_clients.Add(client);
					Thread serve = new Thread(Serve);
					serve.IsBackground = true;
					serve.Start(client);
				}
			}
			catch
			{
			}
		}

		private void Serve(object state)
		{
			TcpClient client = (TcpClient)state;
			try
			{
				Stream stream = client.GetStream();
				Guid id = new Guid(Frames.Read(stream));
				HostInformation session;
				bool resumed;
				lock (_sessions)
				{
					resumed = _sessions.TryGetValue(id, out session);
					if (!resumed)
					{
						session = new HostInformation("gtcp://" + client.Client.RemoteEndPoint, null);
						session.Nonce = NewNonce();
						_sessions.Add(id, session);
					}
				}
				byte[] ack = new byte[17];
				ack[0] = resumed ? (byte)1 : (byte)0;
				lock (session)
					session.Nonce.CopyTo(ack, 1);
				Frames.Write(stream, ack);
				while (true)
					Frames.Write(stream, Process(session, Frames.Read(stream)));
			}
			catch
			{
			}
			finally
			{
				client.Close();
				lock (_clients)
					_clients.Remove(client);
			}
		}

		private byte[] Process(HostInformation session, byte[] request)
		{
			BinaryReader r = new BinaryReader(new MemoryStream(request));
			string service = r.ReadString();
			bool auth = r.ReadBoolean();
			byte[] nonce = null;
			string refusal = null;
			if (auth)
			{
				string keyName = r.ReadString();
				string login = r.ReadString();
				byte[] proof = r.ReadBytes(32);
				KeyProvider_ZpaServer key;
				lock (_keys)
					_keys.TryGetValue(keyName, out key);
				lock (session)
				{
					refusal = key == null ? "Unknown security key " + keyName : key.Check(login, session.Nonce, proof);
					session.Login = refusal == null ? login : null;
					session.Nonce = nonce = NewNonce();
				}
			}
			byte status = 0;
			string message = null;
			byte[] result = null;
			if (refusal != null)
			{
				status = 2;
				message = refusal;
			}
			else
			{
				ServerServiceHandler handler;
				lock (_services)
					_services.TryGetValue(service, out handler);
				try
				{
					if (handler == null)
						throw new InvalidOperationException("Unknown service " + service);
					MemoryStream reply = new MemoryStream();
					handler(new MemoryStream(r.ReadBytes(request.Length - (int)r.BaseStream.Position)), session).CopyTo(reply);
					result = reply.ToArray();
				}
				catch (Exception ex)
				{
					status = 1;
					message = ex.Message;
				}
			}
			MemoryStream body = new MemoryStream();
			BinaryWriter w = new BinaryWriter(body);
			w.Write(status);
			if (auth)
				w.Write(nonce);
			if (status == 0)
				w.Write(result);
			else
				w.Write(message);
			return body.ToArray();
		}

		private static byte[] NewNonce()
		{
			byte[] nonce = new byte[16];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
				rng.GetBytes(nonce);
			return nonce;
		}
	}
}
