using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ClientLoader;
using CommonLib;
using CommonLib.Export;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using MelraVan;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;
using Views;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The four exports as the main window starts them: a view's grid to Excel and to a database table from the grid
	/// toolbar, MetaStock files from its button, the Talneza report. The database export needs the database of
	/// stubs/ADODB/db.sh (CI starts it).
	/// </summary>
	public class ExportTests : ServerTest
	{
		/// <summary>
		/// The test's own connection and the export parameters both use this string, so the test
		/// reads the same table the export writes.
		/// </summary>
		private const string Odbc = "Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=5433;Database=tradex;Uid=tradex;Pwd=tradex";
		private static readonly Guid Gazprom = new Guid("7d6e0a06-0000-4000-8000-000000000002");

		/// <summary>The quotations view with the grid toolbar following it; the server's bid of Sber then changes.</summary>
		private GridViewEx Quotations(MainForm form)
		{
			GridViewEx grid = FocusTicker(form, Sber);
			// The server's handlers run locked on Data, so this edit can't interleave with a query
			// being answered.
			lock (_server.Data)
			{
				// 2911 is the bid that both refresh tests wait for in their output.
				_server.Data.QuotationTable.FindBytickerId(Sber).bidPrice = 2911m;
				_server.Data.QuotationTable.FindBytickerId(Sber).quotTime = DateTime.Now;
			}
			return grid;
		}

		/// <summary>
		/// Dialog callback: the Excel and database property dialogs are confirmed by invoking their
		/// private OK handler, so DialogResult comes from the dialog's own code; any other dialog
		/// gets Usual's answer.
		/// </summary>
		private static DialogResult Ok(Form dialog)
		{
			if (!(dialog is SelectExcelProp || dialog is SelectDBProp))
				return Usual(dialog);
			dialog.GetType().GetMethod("_btnOK_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(dialog, new object[] { dialog, EventArgs.Empty });
			return dialog.DialogResult;
		}

		/// <summary>
		/// If the folder is missing the result is empty, so the first export's file still shows up
		/// in the difference.
		/// </summary>
		private static string[] Workbooks()
		{
			string folder = Microsoft.Office.Interop.Excel.Application.Folder;
			return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xlsx") : new string[0];
		}

		/// <summary>A sheet of an .xlsx file: the text of each written cell by its address ("B7").</summary>
		private static Dictionary<string, string> ReadSheet(string file, int sheet)
		{
			// A fresh GUID-named folder, deleted in finally even when the sheet file is missing or
			// fails to load.
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			try
			{
				ZipFile.ExtractToDirectory(file, dir);
				XNamespace m = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
				// Only cells present in the sheet XML become keys, so an absent address means an
				// unwritten cell.
				return XDocument.Load(Path.Combine(dir, "xl/worksheets/sheet" + sheet + ".xml")).Descendants(m + "c")
					.ToDictionary(c => (string)c.Attribute("r"), c => c.Value);
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		private static decimal Number(string text)
		{
			// Invariant culture, so a number with a dot parses the same on any machine locale.
			return decimal.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>The quotations go to a workbook that follows the view's refreshes.</summary>
		[Fact]
		public void ViewGoesToExcelAndFollowsRefreshes()
		{
			string file = null;
			Session(form =>
			{
				string[] before = Workbooks();
				GridViewEx grid = Quotations(form);
				BarItem excel = Field<BarItem>(Field<GridNavigation>(form, "_gridNavigation"), "_barExcel");
				Click(excel);
				// Single fails the test unless the click produced exactly one new workbook.
				file = Workbooks().Except(before).Single();
				Dictionary<string, string> cells = ReadSheet(file, 1);
				Assert.Equal(new[] { "Инструмент", "Покупка", "Продажа", "Последняя", "Время" }, new[] { "A1", "B1", "C1", "D1", "E1" }.Select(a => cells[a]));
				// The header takes row 1, so with RowCount rows the last data row is RowCount + 1.
				Assert.True(cells.ContainsKey("A" + (grid.RowCount + 1)));
				// The focused ticker's row, matched by its name or by its id as text.
				int sber = Enumerable.Range(2, grid.RowCount).Single(r => cells["A" + r] == "Сбербанк ао" || cells["A" + r] == Sber.ToString());
				// An IOException while the workbook is being rewritten just makes this poll false
				// until the next try.
				Pump(() => { try { return Number(ReadSheet(file, 1)["B" + sber]) == 2911m; } catch (IOException) { return false; } });
				Click(excel);
			}, Ok);
			// file is set inside the callback, so deletion waits until the session has closed.
			File.Delete(file);
		}

		/// <summary>The quotations go to a database table (its former rows cleared), which follows the view's refreshes.</summary>
		[Fact]
		public void ViewGoesToADatabaseTableAndFollowsRefreshes()
		{
			using (OdbcConnection db = new OdbcConnection(Odbc))
			{
				db.Open();
				// The table is recreated on each run, and a seeded row with a random id and a bid
				// of 1 lets the final count show that former rows were cleared.
				new OdbcCommand("DROP TABLE IF EXISTS export_quotes", db).ExecuteNonQuery();
				new OdbcCommand("CREATE TABLE export_quotes (ticker_id uuid PRIMARY KEY, bid numeric(18,4), ask numeric(18,4))", db).ExecuteNonQuery();
				OdbcCommand insert = new OdbcCommand("INSERT INTO export_quotes (ticker_id, bid) VALUES (?, ?)", db);
				insert.Parameters.AddWithValue("ticker_id", Guid.NewGuid().ToString());
				insert.Parameters.AddWithValue("bid", 1m);
				insert.ExecuteNonQuery();
				OdbcCommand select = new OdbcCommand("SELECT bid FROM export_quotes WHERE ticker_id = ?", db);
				select.Parameters.AddWithValue("ticker_id", Sber.ToString());
				Session(form =>
				{
					GridViewEx grid = Quotations(form);
					DBExportParameters parameters = new DBExportParameters();
					parameters.ExportType = ExportWorker.ExportMode.DB;
					parameters.ConnectionString = Odbc;
					parameters.DbTableName = "export_quotes";
					// Database column to view field: ticker_id is the key matched against
					// tickerId, while bid and ask take bidPrice and askPrice.
					parameters.DbFiledToPKField["ticker_id"] = "tickerId";
					parameters.DbFiledToViewField["bid"] = "bidPrice";
					parameters.DbFiledToViewField["ask"] = "askPrice";
					grid.SetExportParameters(parameters);
					BarItem odbc = Field<BarItem>(Field<GridNavigation>(form, "_gridNavigation"), "_barODBC");
					Click(odbc);
					// ExecuteScalar gives null until the row exists, and the as-cast turns that
					// into a false poll.
					Pump(() => select.ExecuteScalar() as decimal? == 2911m);
					Click(odbc);
					// The count equals the grid's rows only if the seeded row is gone and each
					// view row was written once.
					Assert.Equal(grid.RowCount, Convert.ToInt32(new OdbcCommand("SELECT count(*) FROM export_quotes", db).ExecuteScalar()));
				}, Ok);
			}
		}

		[Fact]
		public void MetaStockFilesHoldTheServersCandles()
		{
			// A unique folder for the data files, removed in finally whatever the outcome.
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(dir);
			string secName = null;
			try
			{
				Session(form =>
				{
					string paramFile = form.GetPathToUserSetting("ms.xml");
					AcrQuotationFactory.IntervalType day = AcrQuotationFactory.IntervalType.DAY1;

					// Two securities made as the program makes them, each with its data file.
					MetaStockHelper helper = new MetaStockHelper(dir);
					foreach (string name in new[] { "SBER", "GAZP" })
					{
						// The dialog callback reads secName and types it into the form's name box
						// before confirming.
						secName = name;
						new CreateMetaStockSecForm(dir, SelectMetaStockProp.ExportUnit.Quotations, day).ShowDialog(form);
					}
					MetaStockDatFile[] files = helper.GetAllDatFiles();
					Assert.Equal(new[] { "SBER", "GAZP" }, files.Select(f => f.SecName));
					Assert.All(files, f => Assert.Equal(day, f.IntervalType));

					// The saved choice the toolbar button's worker loads, then starts with; pressed again, it ends.
					MetaStockExportParameters parameters = new MetaStockExportParameters();
					parameters.MetaStockDirectory = dir;
					// Each ticker is tied to the data file made for it, in the order the files
					// came back (checked above).
					parameters._dtTickerForQuot.Rows.Add(Sber, files[0].SecName, files[0].FileName, (int)day);
					parameters._dtTickerForQuot.Rows.Add(Gazprom, files[1].SecName, files[1].FileName, (int)day);
					new MetaStockWorker(null, paramFile, form).SaveExportParameters(parameters);
					BarItem button = Field<GridNavigation>(form, "_gridNavigation")._barMetaStock;
					Click(button);
					Assert.NotNull(Field<MetaStockWorker>(form, "_metaStockExportWorker"));
					Click(button);
					Assert.Null(Field<MetaStockWorker>(form, "_metaStockExportWorker"));

					Guid[] tickers = { Sber, Gazprom };
					for (int i = 0; i < 2; i++)
					{
						// Both sides are rounded through float before they are compared, so a
						// price that float can't hold exactly matches what the file gives back.
						MainDataset.ArcCandelsTemplDataTable server = ClientDataCache.Instance.DataCache.GetArcQuotationData(tickers[i], 0, day);
						MainDataset.ArcCandelsTemplDataTable written = new MainDataset.ArcCandelsTemplDataTable();
						helper.ReadQuotDataFromFile(files[i].FileName, day, written);
						// A non-empty server table keeps the comparison below from passing on two
						// empty sequences.
						Assert.NotEqual(0, server.Count);
						Func<MainDataset.ArcCandelsTemplRow, string> candle = c => string.Join(" ", c.intervalNumber,
							(decimal)(float)c.openPrice, (decimal)(float)c.highPrice, (decimal)(float)c.lowPrice, (decimal)(float)c.closePrice, c.volume);
						Assert.Equal(server.Cast<MainDataset.ArcCandelsTemplRow>().Select(candle), written.Cast<MainDataset.ArcCandelsTemplRow>().Select(candle));
					}
				}, d =>
				{
					if (d is CreateMetaStockSecForm)
						Field<TextEdit>(d, "_teName").Text = secName;
					if (d is CreateMetaStockSecForm || d is SelectMetaStockProp)
						Call(d, "_btnOK_Click", d, EventArgs.Empty);
					return d is CreateMetaStockSecForm || d is SelectMetaStockProp ? d.DialogResult : Usual(d);
				});
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void TalnezaReportHasItsThreeSectionsWithTotals()
		{
			// Today: the report's own trade (orders 11-13, deals 41-43, message 3); the rest goes back a day.
			lock (_server.Data)
			{
				// Rows are recognised by the end of their id. The report's own rows move to today
				// and keep their time of day, while other rows dated today move back a day, so
				// only the own rows count as today's trade.
				foreach (DataTable table in new DataTable[] { _server.Data.OrderTable, _server.Data.DealTable, _server.Data.AdrDealsMessagesTable })
				{
					string time = table == _server.Data.AdrDealsMessagesTable ? "msgTime" : "orderTime";
					foreach (DataRow row in table.Rows)
					{
						string id = row["id"].ToString();
						bool own = table == _server.Data.AdrDealsMessagesTable ? id.EndsWith("0003") : table == _server.Data.DealTable
							? id.EndsWith("0041") || id.EndsWith("0042") || id.EndsWith("0043") : id.EndsWith("0011") || id.EndsWith("0012") || id.EndsWith("0013");
						DateTime t = (DateTime)row[time];
						if (own)
							row[time] = DateTime.Today + t.TimeOfDay;
						else if (t.Date == DateTime.Today)
							row[time] = t.AddDays(-1);
					}
				}
			}
			Session(form =>
			{
				MainDataset ds = ClientDataCache.Instance.DataSet;
				// The report is built from the client cache, so the test waits until deals,
				// messages and addressed orders have arrived.
				Pump(() => ds.DealTable.Count > 0 && ds.AdrDealsMessagesTable.Count > 0 && OrderDataCache.Instance.MyAddrOrdersTable.Count > 0);
				string[] before = Workbooks();
				// The menu item's handler is called directly with a null sender and null args.
				Call(form, "_barBtnTalnezaReport_ItemClick", null, null);
				string file = Workbooks().Except(before).Single();
				try
				{
					Dictionary<string, string> c = ReadSheet(file, 1);
					// at gives "" for an unwritten cell, so expected blanks such as A14 can be
					// checked without a KeyNotFoundException.
					Func<string, string> at = a => c.ContainsKey(a) ? c[a] : "";

					// 1: bids addressed to the user's clients, with the counter bid of the same sender.
					Assert.StartsWith("1.Спрос", c["A4"]);
					Assert.Equal(new[] { "Инструмент", "Спрос", "Цена", "Отправитель", "Встр. объем", "Встр. цена" },
						new[] { "A5", "B5", "C5", "D5", "F5", "G5" }.Select(at));
					// The order of rows 6 to 8 isn't fixed, so the senders are sorted before they
					// are compared.
					Assert.Equal(new[] { "Pelbera Trading Ltd", "АО «Бета Капитал»", "ПАО «Сургутнефтегаз»" }, new[] { 6, 7, 8 }.Select(r => c["D" + r]).OrderBy(s => s));
					// The row whose counter-bid figures are checked next.
					int pelbera = new[] { 6, 7, 8 }.Single(r => c["D" + r] == "Pelbera Trading Ltd");
					Assert.Equal("Пшеница 3 класса", c["A" + pelbera]);
					Assert.Equal(new[] { 50m, 16150m, 40m, 16180m }, new[] { "B", "C", "F", "G" }.Select(col => Number(c[col + pelbera])));

					// 2: today's deals but those Pelbera bought, a subtotal for the product and the grand total.
					Assert.StartsWith("2.Продажи", c["A10"]);
					// The two deals are compared in sorted order; they sum to the 50 in the
					// subtotal below.
					Assert.Equal(new[] { 20m, 30m }, new[] { Number(c["B12"]), Number(c["B13"]) }.OrderBy(n => n));
					Assert.Equal("", at("A14"));
					// The product subtotal (blank first column) and the grand total in the next
					// row hold the same values, because only one product is left.
					Assert.Equal(new[] { 50m, 805200m }, new[] { Number(c["B14"]), Number(c["D14"]) });
					Assert.Equal("Итого:", c["A15"]);
					Assert.Equal(new[] { 50m, 805200m }, new[] { Number(c["B15"]), Number(c["D15"]) });

					// 3: today's deal messages from Pelbera.
					Assert.StartsWith("3. Предложение", c["A17"]);
					Assert.Equal("Пшеница 3 класса", c["A19"]);
					Assert.Equal(new[] { 60m, 16200m }, new[] { Number(c["B19"]), Number(c["C19"]) });
					// No A20 means section 3 holds exactly one message.
					Assert.False(c.ContainsKey("A20"));
				}
				finally
				{
					File.Delete(file);
				}
			});
		}
	}
}
