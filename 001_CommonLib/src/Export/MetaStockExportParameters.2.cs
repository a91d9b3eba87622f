/*
 * Holds the settings for a MetaStock export: a target directory, a full-refresh flag, and two
 * in-memory ticker tables, one for deals (ticker id, dat file, security name) and one for quotes
 * (the same plus an interval code). Load reads them once from the common settings node
 * "MetaStock_Export_Form" and keeps only tickers found in the client data cache. Save writes them
 * back as XML under a file lock. The other public methods edit or duplicate the tables, which are
 * exposed internally so a dialog can bind grids to them.
 */
using System;
using System.IO;
using System.Data;
using System.Xml;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;
using ClientLoader;

namespace CommonLib.Export
{
	public class MetaStockExportParameters
	{
		/// <summary>
		/// Each instance starts with empty tables, so the column schema is built here before any
		/// row is added; every other member relies on the column names set up in
		/// GenerateExportDataTables.
		/// </summary>
		public MetaStockExportParameters()
		{
			if (_dtTickerForDeals.Columns.Count == 0)
				GenerateExportDataTables();
		}

		#region public properties
		public string MetaStockDirectory
		{
			set
			{
				_metaStockDirectory = value;
			}
			get
			{
				return _metaStockDirectory;
			}
		}

		public bool FullQuotRefresh
		{
			set
			{
				_fullQuotRefresh = value;
			}
			get
			{
				return _fullQuotRefresh;
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// Runs only while _xmlConfig is null, so a second call does nothing even if the stored
		/// settings changed; after Save has run, Load also reads nothing.
		/// </summary>
		public void Load()
		{
			if (_xmlConfig == null)
			{
				XmlNode		node;

				try
				{
					// Defaults come first so that a missing FullQuotRefresh or MetaStockDirectory
					// node leaves them in place.
					_fullQuotRefresh = true;
					_metaStockDirectory = "c:\\";

					_xmlConfig = AppParams.Instance.GetCommonSettingNode("MetaStock_Export_Form");
		
					if (_xmlConfig.SelectSingleNode("FullQuotRefresh") != null)
						_fullQuotRefresh = CommonProfile.ToBoolean(_xmlConfig.SelectSingleNode("FullQuotRefresh").InnerText);
					if (_xmlConfig.SelectSingleNode("MetaStockDirectory") != null)
						_metaStockDirectory = _xmlConfig.SelectSingleNode("MetaStockDirectory").InnerText;

					ClientDataCache		cache = ClientDataCache.Instance;
					XmlNodeList			nodes = _xmlConfig.SelectNodes("DealsTicker");
					MainDataset.TickerTableRow		tickerRow;
					DataRow		row;

					// Each DealsTicker node needs tracker, datFile and secName children; a missing
					// child makes node[...] return null, and the resulting exception drops to the
					// catch block. Nodes with empty content are skipped, and tickers whose id is
					// not in the cache are left out without notice.
					for (int i = 0; i < nodes.Count; i ++)
					{
						node = nodes[i];
						if (node.InnerXml != "")
						{
							tickerRow = cache.DataSet.TickerTable.FindByid(CommonProfile.ToGuid(node["tracker"].InnerText));
							if (tickerRow != null)
							{
								row = _dtTickerForDeals.NewRow();
								row["tickerId"] = tickerRow.id;
								row["datFile"] = node["datFile"].InnerText;
								row["secName"] = node["secName"].InnerText;
								_dtTickerForDeals.Rows.Add(row);
							}
						}
					}

					// QuotTicker nodes also need quotInterval, parsed into the integer interval
					// column; Save writes it back with int.ToString.
					nodes = _xmlConfig.SelectNodes("QuotTicker");
					for (int i = 0; i < nodes.Count; i ++)
					{
						node = nodes[i];
						if (node.InnerXml != "")
						{
							tickerRow = cache.DataSet.TickerTable.FindByid(CommonProfile.ToGuid(node["tracker"].InnerText));
							if (tickerRow != null)
							{
								row = _dtTickerForQuot.NewRow();
								row["tickerId"] = tickerRow.id;
								row["datFile"] = node["datFile"].InnerText;
								row["secName"] = node["secName"].InnerText;
								row["interval"] = CommonProfile.ToInt(node["quotInterval"].InnerText);
								_dtTickerForQuot.Rows.Add(row);
							}
						}
					}
				}
				catch (Exception)
				{
					// Any failure while reading resets both scalars to their defaults and replaces
					// _xmlConfig with a fresh element holding only the two scalar nodes. Rows
					// added to the tables before the exception are kept.
					_fullQuotRefresh = true;
					_metaStockDirectory = "c:\\";

					_xmlConfig = _xmlData.CreateElement("MetaStock_Export_Form");
					XmlElement			xmlElemSub;

					xmlElemSub = _xmlData.CreateElement("FullQuotRefresh");
					xmlElemSub.InnerText = SpbBSKnownLayer.Resources.ResourceStrings.Instance.STRING_YES;
					_xmlConfig.AppendChild(xmlElemSub);

					xmlElemSub = _xmlData.CreateElement("MetaStockDirectory");
					xmlElemSub.InnerText = _metaStockDirectory;
					_xmlConfig.AppendChild(xmlElemSub);
				}
			}
		}

		/// <summary>
		/// The config element is created in _xmlData, or imported there when another document owns
		/// it (such as the node from GetCommonSettingNode). The child elements below are created in
		/// _xmlData and can only be appended to a parent owned by that same document.
		/// </summary>
		public void Save()
		{
			if (_xmlConfig == null)
				_xmlConfig = _xmlData.CreateElement("MetaStock_Export_Form");
			else if (_xmlConfig.OwnerDocument != _xmlData)
				_xmlConfig = (XmlElement) _xmlData.ImportNode(_xmlConfig, true);

			XmlElement			xmlElemSub, xmlElem;
			DataRow				row;

			// When the cache has an AccServerAdapter, ServerMode is switched off before the
			// settings are written.
			if (ClientDataCache.Instance.AccServerAdapter != null)
				AppParams.Instance.ServerMode = false;

			if (_xmlConfig.SelectSingleNode("FullQuotRefresh") == null)
			{
				xmlElemSub = _xmlData.CreateElement("FullQuotRefresh");
				_xmlConfig.AppendChild(xmlElemSub);
			}
			else
				xmlElemSub = (XmlElement) _xmlConfig.SelectSingleNode("FullQuotRefresh");
			xmlElemSub.InnerText = CommonProfile.BooleanToString(_fullQuotRefresh);

			if (_xmlConfig.SelectSingleNode("MetaStockDirectory") == null)
			{
				xmlElemSub = _xmlData.CreateElement("MetaStockDirectory");
				_xmlConfig.AppendChild(xmlElemSub);
			}
			else
				xmlElemSub = (XmlElement) _xmlConfig.SelectSingleNode("MetaStockDirectory");
			xmlElemSub.InnerText = _metaStockDirectory;

			// All existing ticker nodes are removed, so each Save rewrites both ticker lists from
			// the tables instead of appending to the old entries.
			foreach (XmlNode node in _xmlConfig.SelectNodes("QuotTicker"))
				_xmlConfig.RemoveChild(node);

			foreach (XmlNode node in _xmlConfig.SelectNodes("DealsTicker"))
				_xmlConfig.RemoveChild(node);

			for (int i = 0; i < _dtTickerForDeals.Rows.Count; i ++)
			{
				row = _dtTickerForDeals.Rows[i];

				xmlElem = _xmlData.CreateElement("DealsTicker");
				_xmlConfig.AppendChild(xmlElem);

				xmlElemSub = _xmlData.CreateElement("tracker");
				xmlElemSub.InnerText = CommonProfile.GuidToString((Guid) row["tickerId"]);
				xmlElem.AppendChild(xmlElemSub);

				xmlElemSub = _xmlData.CreateElement("datFile");
				xmlElemSub.InnerText = (string) row["datFile"];
				xmlElem.AppendChild(xmlElemSub);

				xmlElemSub = _xmlData.CreateElement("secName");
				xmlElemSub.InnerText = (string) row["secName"];
				xmlElem.AppendChild(xmlElemSub);
			}

			for (int i = 0; i < _dtTickerForQuot.Rows.Count; i ++)
			{
				row = _dtTickerForQuot.Rows[i];

				xmlElem = _xmlData.CreateElement("QuotTicker");
				_xmlConfig.AppendChild(xmlElem);

				xmlElemSub = _xmlData.CreateElement("tracker");
				xmlElemSub.InnerText = CommonProfile.GuidToString((Guid) row["tickerId"]);
				xmlElem.AppendChild(xmlElemSub);

				xmlElemSub = _xmlData.CreateElement("datFile");
				xmlElemSub.InnerText = (string) row["datFile"];
				xmlElem.AppendChild(xmlElemSub);

				xmlElemSub = _xmlData.CreateElement("secName");
				xmlElemSub.InnerText = (string) row["secName"];
				xmlElem.AppendChild(xmlElemSub);

				xmlElemSub = _xmlData.CreateElement("quotInterval");
				xmlElemSub.InnerText =  ((int) row["interval"]).ToString();
				xmlElem.AppendChild(xmlElemSub);
			}

			string			xmlDocName = AppParams.Instance.ApplicationData + @"Settings\CommonSettings.xml";

			// The scratch document gets the config as its only root, so the XPath finds exactly
			// that element. Normalize and the OuterXml/LoadXml round trip leave a freshly parsed
			// copy containing only it.
			_xmlDataDoc.RemoveAll();
			_xmlDataDoc.AppendChild(_xmlDataDoc.ImportNode(_xmlConfig, true));

			XmlNodeList			nodes = _xmlDataDoc.SelectNodes("/MetaStock_Export_Form");

			if (nodes != null && nodes.Count > 0)
			{
				string			strUpdateBody;

				_xmlDataDoc.Normalize();
				strUpdateBody = _xmlDataDoc["MetaStock_Export_Form"].OuterXml;
				_xmlDataDoc.RemoveAll();
				_xmlDataDoc.LoadXml(strUpdateBody);

				// The update runs only if the lock is obtained; otherwise Save returns without
				// writing and without an error. The finally block releases the lock even when the
				// update throws.
				if (XMLLock.Instance.LockFile(xmlDocName))
				{
					try
					{
						AppParams.Instance.UpdateCommonSettings("MetaStock_Export_Form", _xmlDataDoc);
					}
					finally
					{
						XMLLock.Instance.UnlockFile(xmlDocName);
					}
				}
			}
		}

		/// <summary>
		/// Copies the flag, the directory and every row value into a new instance. The XML state is
		/// not carried over, so the clone's _xmlConfig is null and its Load will read from the
		/// settings.
		/// </summary>
		public MetaStockExportParameters Clone()
		{
			MetaStockExportParameters		newParams = new MetaStockExportParameters();
			DataRow		srcRow;
			DataRow		desText;

			newParams.FullQuotRefresh = this.FullQuotRefresh;
			newParams.MetaStockDirectory = this.MetaStockDirectory;

			for (int i = 0; i < this._dtTickerForDeals.Rows.Count; i ++)
			{
				srcRow = this._dtTickerForDeals.Rows[i];

				desText = newParams._dtTickerForDeals.NewRow();
				desText["tickerId"] = (Guid) srcRow["tickerId"];
				desText["datFile"] = (string) srcRow["datFile"];
				desText["secName"] = (string) srcRow["secName"];

				newParams._dtTickerForDeals.Rows.Add(desText);
			}

			for (int i = 0; i < this._dtTickerForQuot.Rows.Count; i ++)
			{
				srcRow = this._dtTickerForQuot.Rows[i];

				desText = newParams._dtTickerForQuot.NewRow();
				desText["tickerId"] = (Guid) srcRow["tickerId"];
				desText["datFile"] = (string) srcRow["datFile"];
				desText["secName"] = (string) srcRow["secName"];
				desText["interval"] = (int) srcRow["interval"];

				newParams._dtTickerForQuot.Rows.Add(desText);
			}

			return newParams;
		}

		/// <summary>
		/// Both tables are emptied before copying, so none of this instance's old rows survive. Its
		/// XML state is left unchanged.
		/// </summary>
		public void Copy(MetaStockExportParameters srcParams)
		{
			this.FullQuotRefresh = srcParams.FullQuotRefresh;
			this.MetaStockDirectory = srcParams.MetaStockDirectory;

			_dtTickerForDeals.Clear();
			_dtTickerForQuot.Clear();

			DataRow		srcRow;
			DataRow		desText;
			for (int i = 0; i < srcParams._dtTickerForDeals.Rows.Count; i ++)
			{
				srcRow = srcParams._dtTickerForDeals.Rows[i];

				desText = this._dtTickerForDeals.NewRow();
				desText["tickerId"] = (Guid) srcRow["tickerId"];
				desText["datFile"] = (string) srcRow["datFile"];
				desText["secName"] = (string) srcRow["secName"];

				this._dtTickerForDeals.Rows.Add(desText);
			}

			for (int i = 0; i < srcParams._dtTickerForQuot.Rows.Count; i ++)
			{
				srcRow = srcParams._dtTickerForQuot.Rows[i];

				desText = _dtTickerForQuot.NewRow();
				desText["tickerId"] = (Guid) srcRow["tickerId"];
				desText["datFile"] = (string) srcRow["datFile"];
				desText["secName"] = (string) srcRow["secName"];
				desText["interval"] = (int) srcRow["interval"];

				_dtTickerForQuot.Rows.Add(desText);
			}
		}

		/// <summary>
		/// Removes the first deals row and the first quote row that match both tickerId and
		/// datFile, then adds one deals row and one DAY1 quote row. For example, calling it twice
		/// with the same ticker and file leaves one matching row in each table. The break after
		/// Remove is required because changing Rows inside foreach makes the enumerator throw.
		/// </summary>
		public void AddTicker(Guid tickerId, string datFile, string secName)
		{
			// delete old row first

			foreach (DataRow row in this._dtTickerForDeals.Rows)
			{
				if ((Guid) row["tickerId"] == tickerId &&
					(string) row["datFile"] == datFile)
				{
					this._dtTickerForDeals.Rows.Remove(row);
					break;
				}
			}

			foreach (DataRow row in this._dtTickerForQuot.Rows)
			{
				if ((Guid) row["tickerId"] == tickerId &&
					(string) row["datFile"] == datFile)
				{
					this._dtTickerForQuot.Rows.Remove(row);
					break;
				}
			}


			DataRow		newRow = _dtTickerForDeals.NewRow();
			newRow["tickerId"] = tickerId;
			newRow["datFile"] = datFile;
			newRow["secName"] = secName;

			_dtTickerForDeals.Rows.Add(newRow);

			newRow = _dtTickerForQuot.NewRow();
			newRow["tickerId"] = tickerId;
			newRow["datFile"] = datFile;
			newRow["secName"] = secName;
			newRow["interval"] = (int) SpbBSKnownLayer.Framework.AcrQuotationFactory.IntervalType.DAY1;

			_dtTickerForQuot.Rows.Add(newRow);
		}

		/// <summary>
		/// Uses the cached ticker's name as both the dat file name and the description; an id
		/// missing from the cache adds nothing.
		/// </summary>
		public void AddTicker(Guid tickerId)
		{
			MainDataset.TickerTableRow		tickerRow = null;

			tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid(tickerId);
			if (tickerRow != null)
				AddTicker(tickerId, tickerRow.name, tickerRow.name);
		}

		/// <summary>
		/// Adds only a quote row for the given interval. The existing row for this ticker and
		/// interval is removed first, even when the ticker is not in the cache; in that case
		/// nothing is added back.
		/// </summary>
		public void AddTicker(Guid tickerId, SpbBSKnownLayer.Framework.AcrQuotationFactory.IntervalType interval)
		{
			// delete old row first

			this.DeleteTickerInterval(tickerId, interval);

			MainDataset.TickerTableRow		tickerRow = null;

			tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid(tickerId);
			if (tickerRow != null)
			{
				DataRow		newRow;

				newRow = _dtTickerForQuot.NewRow();
				newRow["tickerId"] = tickerId;
				newRow["datFile"] = tickerRow.name;
				newRow["secName"] = tickerRow.name;
				newRow["interval"] = (int) interval;

				_dtTickerForQuot.Rows.Add(newRow);
			}
		}

		/// <summary>
		/// Removes only the first row with this id from each table, so a ticker held with several
		/// intervals keeps its other quote rows. The break ends each loop right after the
		/// collection changes.
		/// </summary>
		public void DeleteTicker(Guid tickerId)
		{
			DataRow		deleteRow;

			foreach (DataRow row in this._dtTickerForDeals.Rows)
			{
				if ((Guid) row["tickerId"] == tickerId)
				{
					deleteRow = row;
					this._dtTickerForDeals.Rows.Remove(row);
					deleteRow.Delete();
					break;
				}
			}

			foreach (DataRow row in this._dtTickerForQuot.Rows)
			{
				if ((Guid) row["tickerId"] == tickerId )
				{
					deleteRow = row;
					this._dtTickerForQuot.Rows.Remove(row);
					deleteRow.Delete();
					break;
				}
			}
		}

		public void DeleteTickerInterval(Guid tickerId, SpbBSKnownLayer.Framework.AcrQuotationFactory.IntervalType interval)
		{
			DataRow		deleteRow;

			foreach (DataRow row in this._dtTickerForQuot.Rows)
			{
				if ((Guid) row["tickerId"] == tickerId && (int) row["interval"] == (int) interval)
				{
					deleteRow = row;
					this._dtTickerForQuot.Rows.Remove(row);
					deleteRow.Delete();
					break;
				}
			}
		}

		#endregion

		#region private methods
		/// <summary>
		/// These column names are the keys used throughout: Load, Save, Clone and Copy index rows
		/// by them, and the dialog's grid columns bind to tickerId and secName. Only the quote
		/// table has the Int32 interval column, which holds an IntervalType cast to int.
		/// </summary>
		private void GenerateExportDataTables()
		{
			DataColumn	column;

			//_dtTickerForDeals
			column = new DataColumn();
			column.ColumnName = "tickerId";
			column.Caption = "Ticker";
			column.DataType = System.Type.GetType("System.Guid");
			_dtTickerForDeals.Columns.Add(column);

			column = new DataColumn();
			column.ColumnName = "datFile";
			column.Caption = "Data File Name";
			column.DataType = System.Type.GetType("System.String");
			_dtTickerForDeals.Columns.Add(column);

			column = new DataColumn();
			column.ColumnName = "secName";
			column.Caption = "Description";
			column.DataType = System.Type.GetType("System.String");
			_dtTickerForDeals.Columns.Add(column);

			//_dtTickerForQuot
			column = new DataColumn();
			column.ColumnName = "tickerId";
			column.Caption = "Ticker";
			column.DataType = System.Type.GetType("System.Guid");
			_dtTickerForQuot.Columns.Add(column);

			column = new DataColumn();
			column.ColumnName = "datFile";
			column.Caption = "Data File Name";
			column.DataType = System.Type.GetType("System.String");
			_dtTickerForQuot.Columns.Add(column);

			column = new DataColumn();
			column.ColumnName = "secName";
			column.Caption = "Description";
			column.DataType = System.Type.GetType("System.String");
			_dtTickerForQuot.Columns.Add(column);

			column = new DataColumn();
			column.ColumnName = "interval";
			column.Caption = "Interval";
			column.DataType = System.Type.GetType("System.Int32");
			_dtTickerForQuot.Columns.Add(column);
		}
		#endregion

		#region private members

		/// <summary>
		/// Internal so that SelectMetaStockProp can bind its grids to these tables and add or
		/// remove rows itself.
		/// </summary>
		internal DataTable			_dtTickerForDeals = new DataTable();
		internal DataTable			_dtTickerForQuot = new DataTable();

		private string				_metaStockDirectory;
		private bool				_fullQuotRefresh;

		/// <summary>
		/// _xmlData only owns the elements built by Load and Save; _xmlDataDoc is scratch space
		/// that every Save rebuilds.
		/// </summary>
		private XmlDocument			_xmlData = new XmlDocument();
		private XmlDocument			_xmlDataDoc = new XmlDocument();
		private XmlElement			_xmlConfig = null;

		#endregion
	}
}
