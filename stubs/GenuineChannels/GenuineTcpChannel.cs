// Stand-in for Belikov.GenuineChannels' GenuineTcpChannel, BasicChannelWithSecurity and GenuineUtility:
// a client channel that registers with .NET Remoting and carries Direct Exchange messages over TCP.
using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using Belikov.GenuineChannels.TransportContext;

namespace Belikov.GenuineChannels
{
	public static class GenuineUtility
	{
		/// <summary>
		/// Splits "gtcp://host:port/dxchs" into "gtcp://host:port" (returned) and "dxchs". Null for a url without a scheme.
		/// </summary>
		public static string Parse(string url, out string objectUri)
		{
			objectUri = null;
			int scheme = url.IndexOf("://", StringComparison.Ordinal);
			if (scheme < 0)
				return null;
			int slash = url.IndexOf('/', scheme + 3);
			if (slash < 0)
				return url;
			objectUri = url.Substring(slash + 1);
			return url.Substring(0, slash);
		}
	}
}

namespace Belikov.GenuineChannels.DotNetRemotingLayer
{
	/// <summary>
	/// A channel with its transport context. It carries no remoting calls (CreateMessageSink gives null), only
	/// the context's Direct Exchange messages. It is a receiver only so that UnregisterChannel (which calls
	/// StopListening) closes its connections.
	/// </summary>
	public abstract class BasicChannelWithSecurity : IChannelSender, IChannelReceiver
	{
		private readonly string _name = "gtcp";
		private readonly TcpTransportContext _context;

		/// <param name="properties">"Name"; "InvocationTimeout" in ms (default 30000). Others are ignored.</param>
		protected BasicChannelWithSecurity(IDictionary properties)
		{
			int timeout = 30000;
			if (properties != null)
			{
				if (properties["Name"] != null)
					_name = Convert.ToString(properties["Name"]);
				if (properties["InvocationTimeout"] != null)
					timeout = Convert.ToInt32(properties["InvocationTimeout"]);
			}
			_context = new TcpTransportContext(timeout);
		}

		public ITransportContext ITransportContext
		{
			get { return _context; }
		}

		public string ChannelName
		{
			get { return _name; }
		}

		public int ChannelPriority
		{
			get { return 1; }
		}

		public string Parse(string url, out string objectURI)
		{
			return GenuineUtility.Parse(url, out objectURI);
		}

		public IMessageSink CreateMessageSink(string url, object remoteChannelData, out string objectURI)
		{
			objectURI = null;
			return null;
		}

		public object ChannelData
		{
			get { return null; }
		}

		public string[] GetUrlsForUri(string objectURI)
		{
			return new string[0];
		}

		public void StartListening(object data)
		{
		}

		public void StopListening(object data)
		{
			_context.KnownHosts.CloseAll();
		}
	}
}

namespace Belikov.GenuineChannels.GenuineTcp
{
	using Belikov.GenuineChannels.DotNetRemotingLayer;

	/// <summary>
	/// Client side of GTCP: one TCP connection per known host, opened on the first message and again on the
	/// first message after it broke. The server side is GenuineTcpServer.
	/// </summary>
	public class GenuineTcpChannel : BasicChannelWithSecurity
	{
		public GenuineTcpChannel(IDictionary properties, IClientChannelSinkProvider clientSinkProvider, IServerChannelSinkProvider serverSinkProvider)
			: base(properties)
		{
		}
	}
}
