using System;
using System.IO;
using System.Xml;

namespace SpbBSKnownLayer.Framework
{
	/// <summary>
	/// The client's data folder (Documents\Tradex\) and the shared settings file in it,
	/// Settings\CommonSettings.xml, whose root holds one element per settings section.
	/// </summary>
	public class AppParams
	{
		private const string ROOT = "CommonSettings";
		private static readonly AppParams _instance = new AppParams();

		public static AppParams Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Set false when the client works through a server adapter; nothing here depends on it.
		/// </summary>
		public bool ServerMode { get; set; }

		/// <summary>
		/// Documents\Tradex\, ending with a separator.
		/// </summary>
		public string ApplicationData
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Tradex") + Path.DirectorySeparatorChar;
			}
		}

		private string SettingsFile
		{
			get { return Path.Combine(Path.Combine(ApplicationData, "Settings"), "CommonSettings.xml"); }
		}

		/// <summary>
		/// The section element from the settings file, or null when the file or the section is missing.
		/// </summary>
		public XmlElement GetCommonSettingNode(string sectionName)
		{
			XmlDocument doc = LoadSettings();
			return doc.DocumentElement[sectionName];
		}

		/// <summary>
		/// Replaces the section with the root element of the given document (a section not there yet is added)
		/// and writes the file.
		/// </summary>
		public void UpdateCommonSettings(string sectionName, XmlDocument section)
		{
			XmlDocument doc = LoadSettings();
			XmlNode node = doc.ImportNode(section.DocumentElement, true);
			XmlElement old = doc.DocumentElement[sectionName];
			if (old != null)
				doc.DocumentElement.ReplaceChild(node, old);
			else
				doc.DocumentElement.AppendChild(node);
			Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
			doc.Save(SettingsFile);
		}

		private XmlDocument LoadSettings()
		{
			XmlDocument doc = new XmlDocument();
			if (File.Exists(SettingsFile))
				doc.Load(SettingsFile);
			else
				doc.AppendChild(doc.CreateElement(ROOT));
			return doc;
		}
	}
}
