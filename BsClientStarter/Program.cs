using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace BsClientStarter
{
	/// <summary>
	/// Started by the client after UpgradeClientForm has downloaded a new version into "update":
	/// waits for the client to exit, copies the downloaded files over the installed ones, removes
	/// the folder and starts the client again.
	/// </summary>
	internal static class Program
	{
		private static void Main()
		{
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			string update = Path.Combine(folder, "update");
			for (int i = 0; i < 50 && IsClientRunning(); i++)
			{
				Thread.Sleep(200);
			}
			if (Directory.Exists(update))
			{
				foreach (string file in Directory.GetFiles(update))
				{
					File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
				}
				Directory.Delete(update, true);
			}
			Process.Start(Path.Combine(folder, "MelraVan.exe"));
		}

		private static bool IsClientRunning()
		{
			int self = Process.GetCurrentProcess().Id;
			foreach (Process process in Process.GetProcesses())
			{
				try
				{
					// Under Mono the process is "mono" with the client's exe on its command line.
					string cmdline = "/proc/" + process.Id + "/cmdline";
					if (process.Id != self && (process.ProcessName == "MelraVan" || (File.Exists(cmdline) && File.ReadAllText(cmdline).Contains("MelraVan.exe"))))
						return true;
				}
				catch
				{
				}
			}
			return false;
		}
	}
}
