// Stand-in server's entry point: `mono Server.exe [port]`. Settings come from ServerSettings.xml next to it.
using System;
using System.IO;
using System.Threading;
using System.Xml;

namespace Server
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			XmlDocument settings = new XmlDocument();
			settings.Load(Path.Combine(folder, "ServerSettings.xml"));
			XmlElement root = settings.DocumentElement;
			int port = args.Length > 0 ? int.Parse(args[0]) : int.Parse(root["Port"].InnerText);
			StandInServer server = new StandInServer(Path.Combine(folder, root["DataFile"].InnerText));
			server.Version = root["Version"].InnerText;
			server.ClientPackage = Path.Combine(folder, root["ClientPackage"].InnerText);
			server.Start(port);
			Console.WriteLine("Stand-in server on 127.0.0.1:" + server.Port + ", data " + root["DataFile"].InnerText);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
