/*
 * Identifies one grid cell by its DataRow and a column name so that it can serve as a Hashtable
 * key. Equality compares the row by reference and the name by string value, so two coordinates
 * built separately for the same row and column find the same entry.
 */
using System.Data;

namespace CommonLib
{
	public class CellViewCoordinate
	{
		private DataRow _dr;
		private string _columnName;
		
		public CellViewCoordinate(DataRow dr,string columnName)
		{
			_columnName = columnName;
			_dr = dr;
		}

		public bool IsValid
		{
			get
			{
				if(_dr != null &&
				   _columnName != null &&
				   _columnName.Length > 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		public string ColumnName
		{
			get
			{
				return _columnName;
			}
		}

		public DataRow DataRow
		{
			get
			{
				return _dr;
			}
		}
		#region overrides
		/// <summary>
		/// Dereferences both fields and so throws if either is null; GridViewCellWorker only stores
		/// or looks up coordinates that pass IsValid.
		/// </summary>
		public override int GetHashCode()
		{
			return _dr.GetHashCode() ^ _columnName.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			CellViewCoordinate cvc = obj as CellViewCoordinate;
			if (cvc == null)
				return false;
			return _dr == cvc.DataRow && _columnName == cvc.ColumnName;
		}

		#endregion
	}
}
