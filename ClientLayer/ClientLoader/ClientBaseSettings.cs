/*
 * Reads and writes the client's settings as XML through XmlSerializer. Load replaces the shared
 * instance with one read from the folder's file, or with defaults when the file is missing, and
 * keeps its path for Save. Before any Load, Save writes to the bare file name in the current
 * directory.
 */
using System.IO;
using System.Xml.Serialization;

namespace ClientLoader
{
	/// <summary>The client's settings: ClientSettings.xml in the install folder (missing file: defaults).</summary>
	[XmlRoot("ClientSettings")]
	public class ClientBaseSettings
	{
		public const string FILE_NAME = "ClientSettings.xml";
		private static ClientBaseSettings _instance = new ClientBaseSettings();
		private string _path;

		public static ClientBaseSettings Instance
		{
			get { return _instance; }
		}

		/// <summary>"ru-RU" or "en-EN".</summary>
		public string Culture { get; set; } = "ru-RU";
		/// <summary>The server of the last login.</summary>
		public string Server { get; set; }
		public int Port { get; set; }
		public string Login { get; set; }
		public bool DownloadLastVersion { get; set; }
		/// <summary>
		/// XmlSerializer builds the object with its parameterless constructor, so an element
		/// missing from the file keeps this initial value.
		/// </summary>
		public bool IsCrypt { get; set; } = true;
		public bool UseSign { get; set; }
		public string ContName { get; set; }
		public string CertPwd { get; set; }
		/// <summary>The TRADEX-GAS edition.</summary>
		public bool _isGAZ;

		public static void Load(string folder)
		{
			string path = Path.Combine(folder, FILE_NAME);
			ClientBaseSettings settings = new ClientBaseSettings();
			if (File.Exists(path))
			{
				using (FileStream file = File.OpenRead(path))
					settings = (ClientBaseSettings)new XmlSerializer(typeof(ClientBaseSettings)).Deserialize(file);
			}
			// Private fields are not serialized, so the path is set after reading and never
			// written to the file.
			settings._path = path;
			_instance = settings;
		}

		public void Save()
		{
			using (FileStream file = File.Create(_path ?? FILE_NAME))
				new XmlSerializer(typeof(ClientBaseSettings)).Serialize(file, this);
		}
	}
}
