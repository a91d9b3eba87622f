// Stand-in for ADO (ADODB): connections, commands with "?" parameters, recordsets and schema rowsets, handed on to
// System.Data.Odbc (under Mono: unixODBC), so the connection string is an ODBC one (see db.sh for the database).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Reflection;

namespace ADODB
{
	public class Connection
	{
		private const int SQL_API_SQLCOLUMNS = 40;
		private const int SQL_API_SQLTABLES = 54;
		private OdbcConnection _odbc;

		public string ConnectionString { get; set; }

		public int State
		{
			get { return _odbc != null && _odbc.State == ConnectionState.Open ? (int)ObjectStateEnum.adStateOpen : (int)ObjectStateEnum.adStateClosed; }
		}

		/// <summary>The database the open connection works in.</summary>
		public string DefaultDatabase
		{
			get { return _odbc == null ? "" : _odbc.Database; }
		}

		internal OdbcConnection Odbc
		{
			get
			{
				if (State != (int)ObjectStateEnum.adStateOpen)
					throw new InvalidOperationException("Соединение с базой данных не открыто");
				return _odbc;
			}
		}

		/// <summary>Opens the ODBC connection of ConnectionString (or of the string given), with the user and password given.</summary>
		public void Open(string ConnectionString, string UserID, string Password, int Options)
		{
			if (!string.IsNullOrEmpty(ConnectionString))
				this.ConnectionString = ConnectionString;
			string odbc = this.ConnectionString;
			if (!string.IsNullOrEmpty(UserID))
				odbc += ";Uid=" + UserID;
			if (!string.IsNullOrEmpty(Password))
				odbc += ";Pwd=" + Password;
			Close();
			_odbc = new OdbcConnection(odbc);
			_odbc.Open();
		}

		/// <summary>
		/// Options is ignored, so CommandText always runs as SQL text; in ADO it can also name a
		/// table or a stored procedure.
		/// </summary>
		public Recordset Execute(string CommandText, out object RecordsAffected, int Options)
		{
			using (OdbcCommand command = new OdbcCommand(CommandText, Odbc))
				return Recordset.Run(command, out RecordsAffected);
		}

		/// <summary>
		/// The tables (adSchemaTables) or columns (adSchemaColumns) of the database, from ODBC's SQLTables or SQLColumns,
		/// with ADO's column names (TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, then TABLE_TYPE or COLUMN_NAME and
		/// DATA_TYPE as a DataTypeEnum). Restrictions: catalog, schema, table, then table type or column; null for any.
		/// </summary>
		public Recordset OpenSchema(SchemaEnum Schema, object Restrictions, object SchemaID)
		{
			bool tables = Schema == SchemaEnum.adSchemaTables;
			object[] given = Restrictions as object[] ?? new object[0];
			object[] restrictions = new object[4];
			for (int i = 0; i < restrictions.Length && i < given.Length; i++)
				restrictions[i] = given[i] as string;
			DataTable odbc = new DataTable();
			using (OdbcCommand command = Odbc.CreateCommand())
			{
				// The catalog call OdbcConnection.GetSchema makes (Mono's GetSchema lacks its metadata file).
				MethodInfo call = typeof(OdbcCommand).GetMethod("ExecuteReaderFromSQLMethod", BindingFlags.NonPublic | BindingFlags.Instance);
				object api = Enum.ToObject(call.GetParameters()[1].ParameterType, tables ? SQL_API_SQLTABLES : SQL_API_SQLCOLUMNS);
				using (OdbcDataReader reader = (OdbcDataReader)call.Invoke(command, new object[] { restrictions, api }))
					odbc.Load(reader);
			}
			// Only these columns are filled, while ADO's schema rowsets carry more, such as
			// DESCRIPTION or ORDINAL_POSITION.
			DataTable result = new DataTable();
			foreach (string name in new string[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", tables ? "TABLE_TYPE" : "COLUMN_NAME" })
				result.Columns.Add(name, typeof(string));
			if (!tables)
				result.Columns.Add("DATA_TYPE", typeof(int));
			foreach (DataRow row in odbc.Rows)
			{
				DataRow r = result.NewRow();
				for (int i = 0; i < 4; i++)
					r[i] = row[i];
				if (!tables)
					r["DATA_TYPE"] = (int)FromOdbcType(Convert.ToInt32(row["DATA_TYPE"]));
				result.Rows.Add(r);
			}
			return new Recordset(result);
		}

		public void Close()
		{
			if (_odbc != null)
			{
				_odbc.Dispose();
				_odbc = null;
			}
		}

		/// <summary>ADO's type for an ODBC SQL type code.</summary>
		private static DataTypeEnum FromOdbcType(int sqlType)
		{
			switch (sqlType)
			{
				case 1: return DataTypeEnum.adChar;
				case 2: case 3: return DataTypeEnum.adNumeric;
				case 4: return DataTypeEnum.adInteger;
				case 5: return DataTypeEnum.adSmallInt;
				case 6: case 8: return DataTypeEnum.adDouble;
				case 7: return DataTypeEnum.adSingle;
				case 9: case 91: return DataTypeEnum.adDBDate;
				case 10: case 92: return DataTypeEnum.adDBTime;
				case 11: case 93: return DataTypeEnum.adDBTimeStamp;
				case 12: return DataTypeEnum.adVarChar;
				case -1: return DataTypeEnum.adLongVarChar;
				case -2: return DataTypeEnum.adBinary;
				case -3: return DataTypeEnum.adVarBinary;
				case -4: return DataTypeEnum.adLongVarBinary;
				case -5: return DataTypeEnum.adBigInt;
				case -6: return DataTypeEnum.adTinyInt;
				case -7: return DataTypeEnum.adBoolean;
				case -8: return DataTypeEnum.adWChar;
				case -9: return DataTypeEnum.adVarWChar;
				case -10: return DataTypeEnum.adLongVarWChar;
				case -11: return DataTypeEnum.adGUID;
				default: return DataTypeEnum.adEmpty;
			}
		}
	}

	public class ConnectionClass : Connection
	{
	}

	public class Command
	{
		private readonly Parameters _parameters = new Parameters();

		public string CommandText { get; set; }

		public Connection ActiveConnection { get; set; }

		public Parameters Parameters
		{
			get { return _parameters; }
		}

		public Parameter CreateParameter(string Name, DataTypeEnum Type, ParameterDirectionEnum Direction, int Size, object Value)
		{
			// Direction is dropped, so each parameter goes in as input; ADO also has output and
			// return-value parameters.
			return new Parameter(Name, Type, Size, Value);
		}

		/// <summary>Runs CommandText with the appended parameters in their order (the "?" marks).</summary>
		public Recordset Execute(out object RecordsAffected, ref object Parameters, int Options)
		{
			// The Parameters argument is ignored; in ADO an array passed there gives the parameter
			// values for this run.
			using (OdbcCommand command = new OdbcCommand(CommandText, ActiveConnection.Odbc))
			{
				foreach (Parameter p in _parameters.Items)
					command.Parameters.Add(p.ToOdbc());
				return Recordset.Run(command, out RecordsAffected);
			}
		}
	}

	public class CommandClass : Command
	{
	}

	public class Parameters
	{
		internal readonly List<Parameter> Items = new List<Parameter>();

		public void Append(object Object)
		{
			Items.Add((Parameter)Object);
		}
	}

	public class Parameter
	{
		private readonly string _name;
		private readonly DataTypeEnum _type;
		private readonly int _size;
		private readonly object _value;

		internal Parameter(string name, DataTypeEnum type, int size, object value)
		{
			_name = name;
			_type = type;
			_size = size;
			_value = value;
		}

		public byte Precision { get; set; }

		public byte NumericScale { get; set; }

		/// <summary>The ODBC parameter of the same type and value (a GUID may come as its text).</summary>
		internal OdbcParameter ToOdbc()
		{
			OdbcParameter p = new OdbcParameter(_name, TypeOf(_type));
			p.Value = _value;
			switch (_type)
			{
				case DataTypeEnum.adGUID:
					if (_value is string)
						p.Value = new Guid((string)_value);
					break;
				case DataTypeEnum.adNumeric:
					p.Precision = Precision;
					p.Scale = NumericScale;
					break;
				case DataTypeEnum.adVarChar:
					p.Size = Math.Max(_size, 1);
					break;
			}
			return p;
		}

		private static OdbcType TypeOf(DataTypeEnum type)
		{
			switch (type)
			{
				case DataTypeEnum.adGUID: return OdbcType.UniqueIdentifier;
				case DataTypeEnum.adInteger: return OdbcType.Int;
				case DataTypeEnum.adNumeric: return OdbcType.Numeric;
				case DataTypeEnum.adVarChar: return OdbcType.VarChar;
				case DataTypeEnum.adDBTimeStamp: return OdbcType.DateTime;
				case DataTypeEnum.adBoolean: return OdbcType.Bit;
				// Only the six types above can be sent; ADO accepts parameters of its other types
				// too.
				default: throw new NotSupportedException("Тип параметра " + type + " не поддерживается");
			}
		}
	}

	/// <summary>The rows a command returned, read one by one; a command without rows gives a closed one.</summary>
	public class Recordset
	{
		private DataTable _rows;
		private int _position;

		internal Recordset(DataTable rows)
		{
			_rows = rows;
		}

		internal static Recordset Run(OdbcCommand command, out object recordsAffected)
		{
			using (OdbcDataReader reader = command.ExecuteReader())
			{
				DataTable rows = null;
				if (reader.FieldCount > 0)
				{
					rows = new DataTable();
					rows.Load(reader);
				}
				recordsAffected = reader.RecordsAffected;
				return new Recordset(rows);
			}
		}

		public int State
		{
			get { return _rows == null ? (int)ObjectStateEnum.adStateClosed : (int)ObjectStateEnum.adStateOpen; }
		}

		public bool EOF
		{
			get { return _rows == null || _position >= _rows.Rows.Count; }
		}

		public Fields Fields
		{
			get { return new Fields(_rows.Rows[_position]); }
		}

		public void MoveNext()
		{
			// No bound check: moving past the end only keeps EOF true, where ADO raises an error
			// once EOF is already true.
			_position++;
		}

		public void Close()
		{
			_rows = null;
		}
	}

	public class Fields
	{
		private readonly DataRow _row;

		internal Fields(DataRow row)
		{
			_row = row;
		}

		/// <summary>A field by name or number.</summary>
		public Field this[object Index]
		{
			get { return new Field(Index is string ? _row[(string)Index] : _row[Convert.ToInt32(Index)]); }
		}
	}

	public class Field
	{
		private readonly object _value;

		internal Field(object value)
		{
			_value = value;
		}

		public object Value
		{
			get { return _value; }
		}
	}

	public enum ObjectStateEnum
	{
		adStateClosed = 0,
		adStateOpen = 1
	}

	public enum CommandTypeEnum
	{
		adCmdText = 1
	}

	public enum ParameterDirectionEnum
	{
		adParamInput = 1
	}

	public enum SchemaEnum
	{
		adSchemaColumns = 4,
		adSchemaTables = 20
	}

	public enum DataTypeEnum
	{
		adEmpty = 0,
		adSmallInt = 2,
		adInteger = 3,
		adSingle = 4,
		adDouble = 5,
		adBoolean = 11,
		adTinyInt = 16,
		adBigInt = 20,
		adGUID = 72,
		adBinary = 128,
		adChar = 129,
		adWChar = 130,
		adNumeric = 131,
		adDBDate = 133,
		adDBTime = 134,
		adDBTimeStamp = 135,
		adVarChar = 200,
		adLongVarChar = 201,
		adVarWChar = 202,
		adLongVarWChar = 203,
		adVarBinary = 204,
		adLongVarBinary = 205
	}
}
