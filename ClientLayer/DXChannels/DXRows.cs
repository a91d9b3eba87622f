/*
 * Converts DataTable rows to and from a tagged binary form and back. FromRows and KeysOf copy
 * values (every column, or only the primary key) into object arrays. Write emits the names, the
 * row count and one tagged value per cell, and Read rebuilds the same arrays. Get finds values by
 * column name, so callers need not know the column order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace DXChannels
{
	/// <summary>
	/// Rows of one table on the wire: Int32 column count and the names, Int32 row count, then per row one value per
	/// column, each a type tag byte (0 = null) and the value. Both ends share MainDataset, so columns go by name.
	/// </summary>
	public class DXRows
	{
		public DXRows(string[] columns)
		{
			Columns = columns;
			Rows = new List<object[]>();
		}

		public string[] Columns { get; private set; }
		public List<object[]> Rows { get; private set; }

		/// <summary>The given version of the rows, every column of the table.</summary>
		public static DXRows FromRows(DataTable table, IEnumerable<DataRow> rows, DataRowVersion version)
		{
			string[] names = new string[table.Columns.Count];
			for (int i = 0; i < names.Length; i++)
				names[i] = table.Columns[i].ColumnName;
			DXRows result = new DXRows(names);
			foreach (DataRow row in rows)
				result.Rows.Add(GetValues(row, table.Columns, version));
			return result;
		}

		/// <summary>The primary key values of the rows (deleted rows give their original version).</summary>
		public static DXRows KeysOf(DataTable table, IEnumerable<DataRow> rows)
		{
			DataColumn[] key = table.PrimaryKey;
			string[] names = new string[key.Length];
			for (int i = 0; i < key.Length; i++)
				names[i] = key[i].ColumnName;
			DXRows result = new DXRows(names);
			foreach (DataRow row in rows)
			{
				// A deleted row has no Current version and reading it throws, so its key is taken
				// from Original.
				DataRowVersion version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
				object[] values = new object[key.Length];
				for (int i = 0; i < key.Length; i++)
					values[i] = row[key[i], version];
				result.Rows.Add(values);
			}
			return result;
		}

		private static object[] GetValues(DataRow row, DataColumnCollection columns, DataRowVersion version)
		{
			object[] values = new object[columns.Count];
			for (int i = 0; i < values.Length; i++)
				values[i] = row[columns[i], version];
			return values;
		}

		public int IndexOf(string column)
		{
			return Array.IndexOf(Columns, column);
		}

		/// <summary>The value of the column in a row as the column's type; null for DBNull or an absent column.</summary>
		public object Get(object[] row, string column)
		{
			int i = IndexOf(column);
			// An absent column (-1), a null and a DBNull all give null.
			return i < 0 || row[i] == null || row[i] is DBNull ? null : row[i];
		}

		public void Write(BinaryWriter writer)
		{
			// Rows carry no length of their own; Read takes Columns.Length values per row, so
			// every row array must be exactly that long.
			writer.Write(Columns.Length);
			foreach (string name in Columns)
				writer.Write(name);
			writer.Write(Rows.Count);
			foreach (object[] row in Rows)
			{
				foreach (object value in row)
					WriteValue(writer, value);
			}
		}

		public static DXRows Read(BinaryReader reader)
		{
			string[] names = new string[reader.ReadInt32()];
			for (int i = 0; i < names.Length; i++)
				names[i] = reader.ReadString();
			DXRows result = new DXRows(names);
			int count = reader.ReadInt32();
			for (int r = 0; r < count; r++)
			{
				object[] row = new object[names.Length];
				for (int i = 0; i < row.Length; i++)
					row[i] = ReadValue(reader);
				result.Rows.Add(row);
			}
			return result;
		}

		/// <summary>
		/// For example, a row (Guid, "ab", DBNull) becomes tag 1 and 16 bytes, then tag 2, length
		/// byte 2 and "ab", then a lone tag 0. The tags here must match the cases in ReadValue.
		/// </summary>
		private static void WriteValue(BinaryWriter w, object value)
		{
			// Null and DBNull share tag 0 and both read back as null.
			if (value == null || value is DBNull)
				w.Write((byte)0);
			else if (value is Guid)
			{
				w.Write((byte)1);
				// ToByteArray always gives 16 bytes, which is what ReadValue reads back for tag 1.
				w.Write(((Guid)value).ToByteArray());
			}
			else if (value is string)
			{
				w.Write((byte)2);
				w.Write((string)value);
			}
			else if (value is bool)
			{
				w.Write((byte)3);
				w.Write((bool)value);
			}
			else if (value is int)
			{
				w.Write((byte)4);
				w.Write((int)value);
			}
			else if (value is decimal)
			{
				w.Write((byte)5);
				w.Write((decimal)value);
			}
			else if (value is DateTime)
			{
				w.Write((byte)6);
				// ToBinary keeps the Kind with the ticks, so FromBinary restores it on the reading
				// end.
				w.Write(((DateTime)value).ToBinary());
			}
			else if (value is byte[])
			{
				w.Write((byte)7);
				// Write(byte[]) writes only the raw bytes, so the length goes first for ReadBytes
				// to know how many to take.
				w.Write(((byte[])value).Length);
				w.Write((byte[])value);
			}
			else if (value is long)
			{
				w.Write((byte)8);
				w.Write((long)value);
			}
			else if (value is double)
			{
				w.Write((byte)9);
				w.Write((double)value);
			}
			else
				throw new NotSupportedException("A column value of type " + value.GetType().Name + " cannot be sent");
		}

		private static object ReadValue(BinaryReader r)
		{
			byte tag = r.ReadByte();
			switch (tag)
			{
				case 0: return null;
				case 1: return new Guid(r.ReadBytes(16));
				case 2: return r.ReadString();
				case 3: return r.ReadBoolean();
				case 4: return r.ReadInt32();
				case 5: return r.ReadDecimal();
				case 6: return DateTime.FromBinary(r.ReadInt64());
				case 7: return r.ReadBytes(r.ReadInt32());
				case 8: return r.ReadInt64();
				case 9: return r.ReadDouble();
			}
			// An unknown tag leaves the stream position unknown, so reading stops here.
			throw new InvalidDataException("Unknown value tag " + tag);
		}
	}
}
