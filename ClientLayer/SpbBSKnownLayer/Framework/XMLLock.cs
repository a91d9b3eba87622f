using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace SpbBSKnownLayer.Framework
{
	/// <summary>
	/// Guards a settings file shared by several client processes: LockFile holds "file.lock" open for
	/// exclusive use until UnlockFile. A lock not obtained within two seconds is refused.
	/// </summary>
	public class XMLLock
	{
		private static readonly XMLLock _instance = new XMLLock();
		private readonly Dictionary<string, FileStream> _locks = new Dictionary<string, FileStream>(StringComparer.OrdinalIgnoreCase);

		public static XMLLock Instance
		{
			get { return _instance; }
		}

		public bool LockFile(string fileName)
		{
			string lockName = fileName + ".lock";
			string dir = Path.GetDirectoryName(Path.GetFullPath(lockName));
			if (!Directory.Exists(dir))
				Directory.CreateDirectory(dir);
			for (int attempt = 0; attempt < 20; attempt++)
			{
				lock (_locks)
				{
					if (!_locks.ContainsKey(fileName))
					{
						try
						{
							_locks[fileName] = new FileStream(lockName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
							return true;
						}
						catch (IOException)
						{
							// Held by another process.
						}
					}
				}
				Thread.Sleep(100);
			}
			return false;
		}

		public void UnlockFile(string fileName)
		{
			lock (_locks)
			{
				FileStream stream;
				if (_locks.TryGetValue(fileName, out stream))
				{
					_locks.Remove(fileName);
					stream.Close();
					try
					{
						File.Delete(fileName + ".lock");
					}
					catch (IOException)
					{
						// Another process has taken it meanwhile.
					}
				}
			}
		}
	}
}
