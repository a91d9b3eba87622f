// Stand-in server: table refreshes. Each table's rows the user may see, filtered as the client asked (ids of a
// column, the user's clients in some columns, the newest since a time), after the server time.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DXChannels;
using DXChannels.DXQueries;

namespace Server
{
	public class RefreshTablesHandler : QueryHandler<DXRefreshTables>
	{
		protected override void Handle(DXRefreshTables query, ClientSession session, BinaryWriter result)
		{
			UserScope scope = new UserScope(session);
			List<DXRows> answers = query.Tables.Select(p => Select(session.Server.Data, p, scope)).ToList();
			// The server's wall clock as it is (the exchange's time), not turned into the client's zone.
			result.Write(DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified).ToBinary());
			foreach (DXRows rows in answers)
				rows.Write(result);
		}

		private static DXRows Select(DataSet data, DXTableParameters p, UserScope scope)
		{
			DataTable table = data.Tables[p.TableName];
			if (table == null)
				throw new ArgumentException("Неизвестная таблица: " + p.TableName);
			IEnumerable<DataRow> rows = table.Rows.Cast<DataRow>().Where(scope.Sees);
			if (p.FilterColumn.Length > 0)
			{
				DataColumn column = GetColumn(table, p.FilterColumn);
				HashSet<Guid> ids = new HashSet<Guid>(p.Ids);
				rows = rows.Where(r => r[column] is Guid && ids.Contains((Guid)r[column]));
			}
			if (p.ClientColumns.Length > 0)
			{
				DataColumn[] columns = p.ClientColumns.Select(c => GetColumn(table, c)).ToArray();
				rows = rows.Where(r => columns.Any(c => scope.IsOwn(r[c])));
			}
			if (p.TimeColumn.Length > 0)
			{
				DataColumn column = GetColumn(table, p.TimeColumn);
				rows = rows.Where(r => r[column] is DateTime && (DateTime)r[column] >= p.Since).OrderByDescending(r => (DateTime)r[column]);
				if (p.MaxCount >= 0)
					rows = rows.Take((int)Math.Min(p.MaxCount, int.MaxValue));
			}
			DXRows answer = DXRows.FromRows(table, new DataRow[0], DataRowVersion.Current);
			foreach (DataRow row in rows)
				answer.Rows.Add(scope.Values(row));
			return answer;
		}

		private static DataColumn GetColumn(DataTable table, string name)
		{
			DataColumn column = table.Columns[name];
			if (column == null)
				throw new ArgumentException("В таблице " + table.TableName + " нет колонки " + name);
			return column;
		}
	}
}
