using System;
using System.Data;
using System.Runtime.InteropServices;

namespace SpbBSKnownLayer.Framework
{
	/// <summary>
	/// A table row handed to COM callers of AdminWorker, who read its columns by name.
	/// </summary>
	[ComVisible(true)]
	public class BSDataRow
	{
		private readonly DataRow _row;

		public BSDataRow(DataRow row)
		{
			_row = row;
		}

		public object this[string columnName]
		{
			get { return _row[columnName]; }
		}
	}
}
