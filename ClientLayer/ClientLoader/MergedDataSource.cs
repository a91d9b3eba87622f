using System.Collections;
using System.ComponentModel;
using System.Data;

namespace ClientLoader
{
	/// <summary>
	/// A grid data source showing the rows of several tables of one schema as one table (DataTable, named after
	/// the first), kept in step as the sources change.
	/// </summary>
	public class MergedDataSource : IListSource
	{
		private readonly DataTable[] _sources;

		public MergedDataSource(params DataTable[] sources)
		{
			_sources = sources;
			DataTable = sources[0].Clone();
			DataTable.PrimaryKey = null;
			foreach (DataTable source in sources)
			{
				source.RowChanged += Source_Changed;
				source.RowDeleted += Source_Changed;
				source.TableCleared += Source_Cleared;
			}
			Fill();
		}

		public DataTable DataTable { get; private set; }

		public bool ContainsListCollection
		{
			get { return false; }
		}

		public IList GetList()
		{
			return DataTable.DefaultView;
		}

		private void Source_Changed(object sender, DataRowChangeEventArgs e)
		{
			if (e.Action != DataRowAction.Commit)
				Fill();
		}

		private void Source_Cleared(object sender, DataTableClearEventArgs e)
		{
			Fill();
		}

		private void Fill()
		{
			DataTable.BeginLoadData();
			DataTable.Clear();
			foreach (DataTable source in _sources)
			{
				foreach (DataRow row in source.Rows)
				{
					if (row.RowState != DataRowState.Deleted)
						DataTable.ImportRow(row);
				}
			}
			DataTable.AcceptChanges();
			DataTable.EndLoadData();
		}
	}
}
