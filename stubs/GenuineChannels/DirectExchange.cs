// Stand-in for Belikov.GenuineChannels' Direct Exchange Manager: byte messages to a named service on a host.
using System;
using System.IO;
using Belikov.GenuineChannels.TransportContext;

namespace Belikov.GenuineChannels.DirectExchange
{
	/// <summary>Server side: handles one message from a client session and returns the reply.</summary>
	public delegate Stream ServerServiceHandler(Stream request, HostInformation sender);

	public class DirectExchangeManager
	{
		internal DirectExchangeManager()
		{
		}

		/// <summary>
		/// Sends the rest of content to the service on the host's server and returns its reply. Inside a
		/// SecurityContextKeeper scope the message first proves the scope's key login and password to the server;
		/// a refusal throws SecurityException with the server's message.
		/// </summary>
		public Stream SendSync(HostInformation destination, string serviceName, Stream content)
		{
			if (destination.Connection == null)
				throw new NotSupportedException("Not a server host: " + destination.Url);
			MemoryStream data = new MemoryStream();
			content.CopyTo(data);
			return new MemoryStream(destination.Connection.Send(destination, serviceName, data.ToArray()), false);
		}
	}
}
