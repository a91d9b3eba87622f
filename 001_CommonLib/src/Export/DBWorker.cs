/*
 * Copies the rows of a grid view into a database table over an ADO connection, and afterwards
 * mirrors that grid's table edits into the same table. The caller runs PrepareToStart, then
 * StartExport, then EndExport. PrepareToStart opens the connection and subscribes to the
 * DataTable's change events, and EndExport unsubscribes and closes it. Each row is upserted: a
 * SELECT by key decides between UPDATE and INSERT. Statements use positional "?" placeholders, so
 * each parameter must be appended in the same order its column appears in the SQL text. The column
 * lists and parameters come from the two ordered maps in DBExportParameters.
 */
using System;
using System.Windows.Forms;
using System.Data;
using DevExpress.XtraBars;
using System.Collections;
using SpbBSKnownLayer.Resources;
using ADODB;

namespace CommonLib.Export {
	#region DBExportParameters
	/// <summary>
	/// Saved export settings. DbFiledToViewField maps a database column to a grid column field
	/// name. DbFiledToPKField maps a database key column to a DataTable column name.
	/// </summary>
	public class DBExportParameters:ExportParameters {
		public string ConnectionString;
		public string DbTableName;
		public string DbName;
		public SerializedStringMap DbFiledToViewField = new SerializedStringMap();
		public SerializedStringMap DbFiledToPKField = new SerializedStringMap();
		/// <summary>
		/// When true, StartExport empties the target table before copying rows.
		/// </summary>
		public bool ClearTable = true;
	}
	#endregion
	#region SMap support classes
	/// <summary>
	/// An ordered list of key/value pairs searched linearly, kept as a list rather than a
	/// dictionary so it can be serialized to XML.
	/// </summary>
	public class SerializedStringMap {
		/// <summary>
		/// XmlSerializer needs the element type of the untyped ArrayList declared here to read and
		/// write Pair items.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItem(typeof(Pair))]
		public ArrayList _map = new ArrayList();
		public SerializedStringMap() {}
		/// <summary>
		/// Keys are compared as strings, so a non-string key fails the cast. A missing key reads as
		/// null. Setting a missing key appends a pair, and setting an existing one replaces its
		/// value in place, so insertion order and the Keys/Values alignment are preserved.
		/// </summary>
		public string this[object key] {
			get {
				foreach(Pair pair in _map) {
					if(pair.Key == (string)key)
						return pair.Value;
				}
				return null;
			}
			set {
				bool bFound = false;
				foreach(Pair pair in _map) {
					if(pair.Key == (string)key) { pair.Value = value; bFound  = true; break; }
				}
				if(!bFound) _map.Add(new Pair((string)key, value));
			}
		}
		public void Clear() {
			_map.Clear();
		}
		public int Count { get { return _map.Count; } }
		/// <summary>
		/// Returned in insertion order, which fixes the column order of every generated statement.
		/// </summary>
		public string[] Keys { 
			get {
				ArrayList alKeys = new ArrayList();
				foreach(Pair pair in _map)
					alKeys.Add(pair.Key);
				return (string[])alKeys.ToArray(typeof(string));
			}
		}
		public string[] Values { 
			get {
				ArrayList alKeys = new ArrayList();
				foreach(Pair pair in _map)
					alKeys.Add(pair.Value);
				return (string[])alKeys.ToArray(typeof(string));
			}
		}
	}
	public class Pair {
		public string Key, Value;
		public Pair(string strKey, string strValue) { Key = strKey; Value = strValue; }
		/// <summary>
		/// XmlSerializer needs this parameterless constructor.
		/// </summary>
		public Pair() { }
	}
	#endregion
	public class DBWorker : ExportBase {
		DataTable _dt;
		Connection _adoConn = null;
		DBExportParameters _exportParameters = null;

		/// <summary>
		/// The grid must be bound to a DataTable or a DataView; anything else throws. Stored DB
		/// settings are reused if the view has them, otherwise defaults are created.
		/// </summary>
		public DBWorker(GridViewEx gridView) : base(gridView) {
			_dt = _gridView.GridControl.DataSource as System.Data.DataTable;
			if(_dt == null) {
				DataView dataView = _gridView.GridControl.DataSource as DataView;
				if(dataView == null)
					throw new Exception( ResourceStrings.Instance.MSG_UNKNOWN_DATA_SOURCE_TYPE);
				_dt = dataView.Table;
			}
			_exportParameters = (DBExportParameters)gridView.GetExportParameters(ExportWorker.ExportMode.DB);
			if(_exportParameters == null) {
				_exportParameters = new DBExportParameters();
				_exportParameters.ExportType = ExportWorker.ExportMode.DB;
			}
			_adoConn = null;
		}

		/// <summary>
		/// Returns false with no connection opened when the dialog is cancelled. On OK the chosen
		/// settings are written back to the view, and the connection that StartExport and the event
		/// handlers use is opened.
		/// </summary>
		public override bool PrepareToStart() {
			bool bResult = false;
			SelectDBProp form = new SelectDBProp(_gridView, _dt.PrimaryKey, _exportParameters);
			
			if(form.ShowDialog() == DialogResult.OK) {
				_exportParameters = form.ExportParameters;
				_gridView.SetExportParameters(_exportParameters);
				_adoConn = new ConnectionClass();
				_adoConn.ConnectionString = _exportParameters.ConnectionString;
				_adoConn.Open(null, null, null, 0);
				// Subscribing here means later edits to the grid's table are written to the
				// database until EndExport.
				ConnectEvents();
				bResult = true;
			}
			return bResult;
		}

		public override bool StartExport() {
			if(_exportParameters.ClearTable) {
				object o;
				// No WHERE clause, so every existing row in the target table is removed.
				_adoConn.Execute("DELETE FROM "+ _exportParameters.DbTableName, out o, 0);
			}
			ExportAll();
			return true;
		}

		/// <summary>
		/// Walks the grid's rows rather than the DataTable, and treats each as an Add. Each row
		/// therefore costs one SELECT plus one INSERT or UPDATE.
		/// </summary>
		void ExportAll() {
			for(int i = 0; i < _gridView.RowCount; i++) {
				this.UpdateDB(_gridView.GetDataRow(i), System.Data.DataRowAction.Add);
			}
		}

		/// <summary>
		/// Add and Change behave the same way: update if the key already exists, otherwise insert.
		/// </summary>
		void UpdateDB(System.Data.DataRow dr, System.Data.DataRowAction rowAction) {
			switch(rowAction) {
				case System.Data.DataRowAction.Change:
					if(IsRowExistInDB(dr))
						UpdateDataRow(dr);
					else
						InsertDataRow(dr);
					break;
				case System.Data.DataRowAction.Delete:
					DeleteDataRow(dr);
					break;
				case System.Data.DataRowAction.Add:
					if(IsRowExistInDB(dr))
						UpdateDataRow(dr);
					else
						InsertDataRow(dr);
					break;
			}
		}

		void InsertDataRow(DataRow dr) {
			CommandClass cmd = new CommandClass();
			string strParams = "";
			// One placeholder per key column plus one per value column; for example one key and
			// two value columns give "?,?,?".
			for(int i = 0; i < (this._exportParameters.DbFiledToPKField.Count + this._exportParameters.DbFiledToViewField.Count); i++) {
				if(strParams.Length > 0)
					strParams += ",";
				strParams += "?";
			}
			// The column list and the placeholder count both come from the two maps, so they
			// always agree in length. A table without key columns lists only the value columns.
			string strColumns = GetPKColumnsForQuery(null, null);
			if(strColumns.Length > 0 && _exportParameters.DbFiledToViewField.Count > 0)
				strColumns += ",";
			cmd.CommandText = "INSERT INTO " + _exportParameters.DbTableName + " (" + strColumns + GetDBColumnsForQuery(null) + ")";
			cmd.CommandText += " VALUES (" + strParams + ")";

			// Key values are appended before value-column values because the column list starts
			// with the key columns. If the row has no handle in the view, nothing is executed.
			GetPKValuesForQuery(cmd, dr, System.Data.DataRowVersion.Current);
			if(GetParamsForQuery(cmd, GetRowHandle(dr))) {
				ExecuteScalar(cmd);
			}
		}

		void UpdateDataRow(DataRow dr) {
			CommandClass cmd = new CommandClass();
			// The SET placeholders come first in the text, so the value-column parameters are
			// appended before the key parameters used by WHERE.
			cmd.CommandText = "UPDATE " + _exportParameters.DbTableName + " SET " + GetDBColumnsForQuery("=?") + " WHERE " + GetPKColumnsForQuery("=?", " AND ");
			if(GetParamsForQuery(cmd, GetRowHandle(dr))) {
				GetPKValuesForQuery(cmd, dr, System.Data.DataRowVersion.Current);
				ExecuteScalar(cmd);
			}
		}

		void DeleteDataRow(DataRow dr) {
			object pk = dr[0, System.Data.DataRowVersion.Original];
			CommandClass cmd = new CommandClass();
			cmd.CommandText = "DELETE FROM " + _exportParameters.DbTableName + " WHERE " + GetPKColumnsForQuery("=?", " AND ");
			// The Original version is used because the row is already marked deleted and no longer
			// has a Current version.
			GetPKValuesForQuery(cmd, dr, System.Data.DataRowVersion.Original);
			ExecuteScalar(cmd);
		}

		/// <summary>
		/// Returns true only when the command yields an open recordset with at least one row, which
		/// is how IsRowExistInDB detects a match. UPDATE, INSERT and DELETE callers ignore the
		/// result.
		/// </summary>
		bool ExecuteScalar(ADODB.Command cmd) {
			ADODB.Recordset rs = null;
			bool res = false;
			object RecordsAffected = Type.Missing;
			object canAffect = Type.Missing;
			cmd.ActiveConnection = _adoConn;
			rs = cmd.Execute(out RecordsAffected, ref canAffect, (int)CommandTypeEnum.adCmdText);
			if(rs != null && rs.State == (int)ObjectStateEnum.adStateOpen) {
				if(!rs.EOF) {
					res = true;
				}
				rs.Close();
			}
			return res;
		}

		bool IsRowExistInDB(DataRow dr) {
			CommandClass cmd = new CommandClass();
			cmd.CommandText = "SELECT " + GetPKColumnsForQuery(null, null) + " FROM " + _exportParameters.DbTableName + " WHERE " + GetPKColumnsForQuery("=?", " AND ");
			cmd.ActiveConnection = _adoConn;
			GetPKValuesForQuery(cmd, dr, System.Data.DataRowVersion.Current);
			return ExecuteScalar(cmd);
		}

		/// <summary>
		/// Wraps each value-column name in double quotes, doubling any embedded quote, and appends
		/// strParam after each name; for keys A and B with "=?" this gives "\"A\"=?,\"B\"=?".
		/// </summary>
		string GetDBColumnsForQuery(string strParam) {
			string res = "";
			foreach(String str in _exportParameters.DbFiledToViewField.Keys) {
				if(res.Length > 0)
					res += ",";
				res += "\"" + (str ?? "").Replace("\"", "\"\"") + "\"";
				if(strParam != null)
					res += strParam;
			}
			return res;
		}

		/// <summary>
		/// Works like GetDBColumnsForQuery over the key columns, with a choice of separator. For
		/// keys ID and Code, ("=?", " AND ") gives "\"ID\"=? AND \"Code\"=?", and (null, null)
		/// gives "\"ID\",\"Code\"".
		/// </summary>
		string GetPKColumnsForQuery(string strParam, string strDelimeter) {
			string res = "";
			foreach(String str in _exportParameters.DbFiledToPKField.Keys) {
				if(res.Length > 0) {
					if(strDelimeter == null)
						res += ",";
					else
						res += strDelimeter;
				}
				res += "\"" + (str ?? "").Replace("\"", "\"\"") + "\"";
				if(strParam != null)
					res += strParam;
			}
			return res;
		}

		/// <summary>
		/// Appends one parameter per value column, in map order. Returns false without appending
		/// anything when the row handle is invalid.
		/// </summary>
		bool GetParamsForQuery(ADODB.Command cmd, int nRowHandle) {
			bool res = false;
			if(nRowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle) {
				foreach(String str in _exportParameters.DbFiledToViewField.Keys) {
					object ob;

					Type colType = _gridView.Columns[_exportParameters.DbFiledToViewField[str]].ColumnType;
					// Bound columns are read straight from the grid. Unbound columns are offered
					// to the view's delegate first and fall back to the grid value if there is no
					// delegate or the delegate returns false.
					if(_gridView.Columns[_exportParameters.DbFiledToViewField[str]].UnboundType == DevExpress.Data.UnboundColumnType.Bound)
						ob = _gridView.GetRowCellValue(nRowHandle, 
							_gridView.Columns[_exportParameters.DbFiledToViewField[str]]);
					else {
						ob = null;
						if(_gridView.GetRowCellValueDelegate != null) {
							if(!_gridView.GetRowCellValueDelegate(_gridView.GetDataRow(nRowHandle),
								_exportParameters.DbFiledToViewField[str],
								ref ob))
								ob = _gridView.GetRowCellValue(nRowHandle, 
									_gridView.Columns[_exportParameters.DbFiledToViewField[str]]);
						}
						else
							ob = _gridView.GetRowCellValue(nRowHandle, 
								_gridView.Columns[_exportParameters.DbFiledToViewField[str]]);
					}
					// Null becomes DBNull, so CreateADOParameter takes the column's declared type
					// instead of the value's type.
					if(ob == null)
						ob = System.DBNull.Value;
					cmd.Parameters.Append(CreateADOParameter(ob, colType, "", cmd));
				}
				res = true;
			}
			return res;
		}

		bool GetPKValuesForQuery(ADODB.Command cmd, System.Data.DataRow dr, System.Data.DataRowVersion rowVersion) {
			bool res = false;
			foreach(String str in _exportParameters.DbFiledToPKField.Keys) {
				// Values are read by DataTable column name and the requested row version, in
				// key-map order.
				object ob = dr[_exportParameters.DbFiledToPKField[str], rowVersion];
				cmd.Parameters.Append(CreateADOParameter(ob, null, "", cmd));
			}
			return res;
		}

		/// <summary>
		/// Only reached for DBNull values. Key parameters pass a null type, so a DBNull key throws
		/// with "PK" as the type name.
		/// </summary>
		DataTypeEnum NetTypeToADOType(Type type) {
			DataTypeEnum dateType;
			if(type != null) {
				if(type == typeof(Guid))
					dateType = DataTypeEnum.adGUID;
				else if(type == typeof(Int32))
					dateType = DataTypeEnum.adInteger;
				else if(type == typeof(Decimal))
					dateType = DataTypeEnum.adNumeric;
				else if(type == typeof(String))
					dateType = DataTypeEnum.adVarChar;
				else if(type == typeof(DateTime))
					dateType = DataTypeEnum.adDBTimeStamp;
				else if(type == typeof(Boolean))
					dateType = DataTypeEnum.adBoolean;
				else
					throw new Exception(string.Format( ResourceStrings.Instance.MSG_ERROR_UNKNOWN_TYPE, type.ToString()));
			}
			else
				throw new Exception(string.Format( ResourceStrings.Instance.MSG_ERROR_UNKNOWN_TYPE, "PK"));
			return dateType;
		}

		/// <summary>
		/// The ADO type and size follow the runtime type of the value. Types not listed here, such
		/// as Int64 or Double, throw.
		/// </summary>
		ADODB.Parameter CreateADOParameter(object oData, Type columnType, string strName, ADODB.Command cmd) {
			ADODB.Parameter param;
			if(oData == System.DBNull.Value)
				param = cmd.CreateParameter(strName, NetTypeToADOType(columnType), ParameterDirectionEnum.adParamInput, -1, System.DBNull.Value);
			else if(oData.GetType() == typeof(System.Guid))
				param = cmd.CreateParameter(strName, DataTypeEnum.adGUID, ParameterDirectionEnum.adParamInput, 16, ((Guid)oData).ToString("B"));
			else if(oData.GetType() == typeof(System.Int32))
				param = cmd.CreateParameter(strName, DataTypeEnum.adInteger, ParameterDirectionEnum.adParamInput, -1, oData);
			else if(oData.GetType() == typeof(System.Decimal)) {
				param = cmd.CreateParameter(strName, DataTypeEnum.adNumeric, ParameterDirectionEnum.adParamInput, -1, oData);
				// Decimals are sent with a fixed precision of 18 and a scale of 4.
				param.Precision = 18;
				param.NumericScale  = 4;
			}
			else if(oData.GetType() == typeof(System.String))
				param = cmd.CreateParameter(strName, DataTypeEnum.adVarChar, ParameterDirectionEnum.adParamInput, ((String)oData).Length, oData);
			else if(oData.GetType() == typeof(System.DateTime))
				param = cmd.CreateParameter(strName, DataTypeEnum.adDBTimeStamp, ParameterDirectionEnum.adParamInput, -1, oData);
			else if(oData.GetType() == typeof(System.Boolean))
				param = cmd.CreateParameter(strName, DataTypeEnum.adBoolean, ParameterDirectionEnum.adParamInput, -1, oData);
			else
				throw new Exception(string.Format( ResourceStrings.Instance.MSG_ERROR_UNKNOWN_TYPE, oData.GetType().ToString()));
			return param;
		}
		/// <summary>
		/// Scans the view for the row by reference, using each index as a row handle. A row not
		/// shown in the view gives InvalidRowHandle.
		/// </summary>
		private int GetRowHandle(DataRow dr) {
			int rowHandle = DevExpress.XtraGrid.GridControl.InvalidRowHandle;
			for(int i = 0; i < _gridView.RowCount; i++) {
				if(_gridView.GetDataRow(i) == dr) {
					rowHandle = i;
						break;
				}
			}
			return rowHandle;
		}
		/// <summary>
		/// Unsubscribes before closing, so no edit arrives after the connection is gone. The
		/// connection is closed only if it is open.
		/// </summary>
		public override void EndExport() {
			DisconnectEvents();
			if(_adoConn != null && _adoConn.State == (int)ObjectStateEnum.adStateOpen)
				_adoConn.Close();
		}
		private void ConnectEvents() {
			_dt.RowChanged +=new DataRowChangeEventHandler(_dt_RowChanged);
			_dt.RowChanging +=new DataRowChangeEventHandler(_dt_RowChanging);
		}

		private void DisconnectEvents() {
			_dt.RowChanged -=new DataRowChangeEventHandler(_dt_RowChanged);
			_dt.RowChanging -=new DataRowChangeEventHandler(_dt_RowChanging);
		}

		/// <summary>
		/// Errors go to the log panel instead of propagating into the DataTable edit that raised
		/// the event.
		/// </summary>
		private void _dt_RowChanged(object sender, DataRowChangeEventArgs e) {
			try {
				switch(e.Action) {
					case System.Data.DataRowAction.Change:
					case System.Data.DataRowAction.Add:
						UpdateDB(e.Row, e.Action);
						break;
				}
			}
			catch(Exception ex) {
				ClientLoader.ClientLogger.ShowErrorInPanel(ex, false);
			}
		}
		/// <summary>
		/// Deletes are written when a deleted row is being committed. At that point the Original
		/// version still holds the key; after the commit the row is removed from the table.
		/// </summary>
		private void _dt_RowChanging(object sender, DataRowChangeEventArgs e) {
			try {
				switch(e.Action) {
					case System.Data.DataRowAction.Change:
						// A changed key is moved in the database before RowChanged looks the row
						// up by its new key.
						if(e.Row.HasVersion(System.Data.DataRowVersion.Proposed) && e.Row.HasVersion(System.Data.DataRowVersion.Current)) {
							// A difference in any key column counts as a key change.
							bool bKeyChanged = false;
							foreach(String str in _exportParameters.DbFiledToPKField.Values) {
								if(!object.Equals(e.Row[str, System.Data.DataRowVersion.Proposed], e.Row[str, System.Data.DataRowVersion.Current]))
									bKeyChanged = true;
							}
							if(bKeyChanged) {
								CommandClass cmd = new CommandClass();
								// The SET placeholders come first, so the Proposed key values are
								// appended before the Current values used by WHERE.
								cmd.CommandText = "UPDATE " + _exportParameters.DbTableName + " SET " + GetPKColumnsForQuery("=?", ",") + " WHERE " + GetPKColumnsForQuery("=?", " AND ");
								GetPKValuesForQuery(cmd, e.Row, System.Data.DataRowVersion.Proposed);
								GetPKValuesForQuery(cmd, e.Row, System.Data.DataRowVersion.Current);
								ExecuteScalar(cmd);
							}
						}
						break;
					case System.Data.DataRowAction.Commit:
						if(e.Row.RowState == System.Data.DataRowState.Deleted) {
							UpdateDB(e.Row, System.Data.DataRowAction.Delete);
						}
						break;
				}
			}
			catch(Exception ex) {
				ClientLoader.ClientLogger.ShowErrorInPanel(ex, false);
			}
		}
	}
}
