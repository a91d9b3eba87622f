// Stand-in server: the client's DataSet changes, applied to the server's tables (while it runs) all together or,
// on any error, not at all.
using System;
using System.Data;
using System.IO;
using DXChannels;
using DXChannels.DXQueries;

namespace Server
{
	public class SendChangesHandler : QueryHandler<DXSendChanges>
	{
		protected override void Handle(DXSendChanges query, ClientSession session, BinaryWriter result)
		{
			DataSet data = session.Server.Data;
			UserScope scope = new UserScope(session);
			try
			{
				foreach (DXTableChanges changes in query.Tables)
				{
					DataTable table = data.Tables[changes.TableName];
					if (table == null)
						throw new ArgumentException("Неизвестная таблица: " + changes.TableName);
					scope.CheckChange(table);
					foreach (object[] values in changes.Changed.Rows)
						Apply(table, changes.Changed, values, scope);
					foreach (object[] key in changes.Deleted.Rows)
					{
						DataRow row = table.Rows.Find(key);
						if (row != null)
						{
							scope.CheckRow(row);
							row.Delete();
						}
					}
				}
				data.AcceptChanges();
			}
			catch
			{
				data.RejectChanges();
				throw;
			}
			session.Server.Save();
		}

		/// <summary>Updates the row with the values' key or adds it; an empty password leaves the stored one.</summary>
		private static void Apply(DataTable table, DXRows rows, object[] values, UserScope scope)
		{
			object[] key = new object[table.PrimaryKey.Length];
			for (int i = 0; i < key.Length; i++)
				key[i] = rows.Get(values, table.PrimaryKey[i].ColumnName);
			DataRow row = table.Rows.Find(key);
			bool added = row == null;
			if (added)
				row = table.NewRow();
			else
				scope.CheckRow(row);
			foreach (DataColumn column in table.Columns)
			{
				int i = rows.IndexOf(column.ColumnName);
				if (i < 0 || (column.ColumnName == "password" && string.IsNullOrEmpty(values[i] as string)))
					continue;
				row[column] = values[i] ?? DBNull.Value;
			}
			scope.CheckRow(row);
			if (added)
				table.Rows.Add(row);
		}
	}
}
