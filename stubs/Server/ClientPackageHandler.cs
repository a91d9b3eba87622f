// Stand-in server: serves the client version file (ServerSettings ClientPackage) in pieces.
using System;
using System.IO;
using DXChannels.DXQueries;

namespace Server
{
	public class ClientPackageHandler : QueryHandler<DXGetClientPackage>
	{
		protected override void Handle(DXGetClientPackage query, ClientSession session, BinaryWriter result)
		{
			if (session.UserId == Guid.Empty || session.Server.ClientPackage == null)
				throw new InvalidOperationException("Нет версии клиента для загрузки");
			using (FileStream file = File.OpenRead(session.Server.ClientPackage))
			{
				file.Seek(query.Offset, SeekOrigin.Begin);
				byte[] buffer = new byte[Math.Max(0, Math.Min(query.Count, file.Length - query.Offset))];
				int read = 0;
				while (read < buffer.Length)
					read += file.Read(buffer, read, buffer.Length - read);
				result.Write(buffer.Length);
				result.Write(buffer);
			}
		}
	}
}
