using System;
using System.Data;
using System.IO;
using ClientLoader;
using Xunit;

namespace Tests
{
	public class ServersBaseSettingsTests
	{
		/// <summary>Added, changed and deleted servers are kept in the list's file, as LoginForm and AddServerForm edit it.</summary>
		[Fact]
		public void EditsAreKeptInTheFile()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			try
			{
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ServersBaseSettings.FILE_NAME), Path.Combine(folder, ServersBaseSettings.FILE_NAME));
				ServersBaseSettings.Load(folder);
				Assert.NotNull(ServersBaseSettings.Instance.FindServerByNameAndPort("127.0.0.1", 8737));

				DataRow row = ServersBaseSettings.Instance.SettingdsTable.NewRow();
				ServersBaseSettings.SetServerName(row, "SRV2");
				ServersBaseSettings.SetServerPort(row, 9000);
				ServersBaseSettings.SetServerDescription(row, "second");
				ServersBaseSettings.Instance.SettingdsTable.Rows.Add(row);
				row.AcceptChanges();
				ServersBaseSettings.Instance.Save();
				int id = ServersBaseSettings.GetID(row);

				ServersBaseSettings.Load(folder);
				row = ServersBaseSettings.Instance.FindRowById(id);
				Assert.Equal("second", ServersBaseSettings.GetServerDescription(row));
				ServersBaseSettings.SetServerPort(row, 9001);
				row.AcceptChanges();
				ServersBaseSettings.Instance.Save();

				ServersBaseSettings.Load(folder);
				Assert.NotNull(ServersBaseSettings.Instance.FindServerByNameAndPort("srv2", 9001));
				ServersBaseSettings.Instance.SettingdsTable.Rows.Remove(ServersBaseSettings.Instance.FindRowById(id));
				ServersBaseSettings.Instance.SettingdsTable.AcceptChanges();
				ServersBaseSettings.Instance.Save();

				ServersBaseSettings.Load(folder);
				Assert.Null(ServersBaseSettings.Instance.FindRowById(id));
				Assert.Equal(1, ServersBaseSettings.Instance.SettingdsTable.Rows.Count);
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}
}
