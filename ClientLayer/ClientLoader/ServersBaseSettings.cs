/*
 * Holds the process-wide server table, kept in an XML file and exposed through a replaceable
 * static instance. Load builds a new instance for a folder, reads the file if it exists, accepts
 * the rows as unchanged and only then swaps the instance in. Reading with IgnoreSchema keeps the
 * columns and key set up in the constructor. Static helpers read and write a row's columns.
 */
using System;
using System.Data;
using System.IO;

namespace ClientLoader
{
	/// <summary>
	/// The server list the login window offers: Servers.xml in the install folder, one Server element per entry
	/// (id, name, port, description).
	/// </summary>
	public class ServersBaseSettings
	{
		public const string FILE_NAME = "Servers.xml";
		/// <summary>
		/// Until Load runs, Instance is this empty table with a null path, so Save writes FILE_NAME
		/// relative to the current directory.
		/// </summary>
		private static ServersBaseSettings _instance = new ServersBaseSettings(null);
		private readonly DataSet _data = new DataSet("Servers");
		private readonly string _path;

		private ServersBaseSettings(string path)
		{
			_path = path;
			DataTable table = _data.Tables.Add("Server");
			DataColumn id = table.Columns.Add("id", typeof(int));
			// Auto-increment from 1 gives added rows an id, which is the primary key FindRowById
			// searches.
			id.AutoIncrement = true;
			id.AutoIncrementSeed = 1;
			table.PrimaryKey = new DataColumn[] { id };
			table.Columns.Add("name", typeof(string));
			table.Columns.Add("port", typeof(int));
			table.Columns.Add("description", typeof(string));
		}

		public static ServersBaseSettings Instance
		{
			get { return _instance; }
		}

		/// <summary>Columns id (int, the lookup's value), name, port, description (the lookup's text).</summary>
		public DataTable SettingdsTable
		{
			get { return _data.Tables[0]; }
		}

		public static void Load(string folder)
		{
			ServersBaseSettings settings = new ServersBaseSettings(Path.Combine(folder, FILE_NAME));
			if (File.Exists(settings._path))
				settings._data.ReadXml(settings._path, XmlReadMode.IgnoreSchema);
			settings._data.AcceptChanges();
			_instance = settings;
		}

		public void Save()
		{
			_data.WriteXml(_path ?? FILE_NAME);
		}

		public DataRow FindRowById(int id)
		{
			return SettingdsTable.Rows.Find(id);
		}

		public DataRow FindServerByNameAndPort(string name, int port)
		{
			foreach (DataRow row in SettingdsTable.Rows)
			{
				// Deleted rows are skipped because reading their columns throws; names match
				// ignoring case.
				if (row.RowState != DataRowState.Deleted && string.Equals(GetServerName(row), name, StringComparison.OrdinalIgnoreCase) && GetServerPort(row) == port)
					return row;
			}
			return null;
		}

		public static int GetID(DataRow row)
		{
			return (int)row["id"];
		}

		public static string GetServerName(DataRow row)
		{
			return row["name"] as string;
		}

		public static int GetServerPort(DataRow row)
		{
			// A null or non-int port reads as 0.
			return row["port"] is int ? (int)row["port"] : 0;
		}

		public static string GetServerDescription(DataRow row)
		{
			return row["description"] as string;
		}

		public static void SetServerName(DataRow row, string name)
		{
			row["name"] = name;
		}

		public static void SetServerPort(DataRow row, int port)
		{
			row["port"] = port;
		}

		public static void SetServerDescription(DataRow row, string description)
		{
			row["description"] = description;
		}
	}
}
