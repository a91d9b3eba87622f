using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using ClientLoader;
using CommonLib;
using CommonLib.Export;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using MelraVan;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
	/// <summary>
	/// The four exports as the program starts them, against the in-process stand-in server, each on a UI thread whose
	/// form is the cache's sync control; their dialogs are answered with OK. The database export needs the database of
	/// stubs/ADODB/db.sh.
	/// </summary>
	[Collection("RemoteServices")]
	public class ExportTests : ServerTest
	{
		private const string Odbc = "Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=5433;Database=tradex;Uid=tradex;Pwd=tradex";
		private static readonly Guid Gazprom = new Guid("7d6e0a06-0000-4000-8000-000000000002");
		private readonly ITestOutputHelper _output;

		public ExportTests(ITestOutputHelper output)
		{
			_output = output;
		}

		/// <summary>The next dialog of type T that shows is prepared and answered with its OK button.</summary>
		private static void Answer<T>(Action<T> prepare = null) where T : Form
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
				if (dialog == null)
					return;
				timer.Dispose();
				if (prepare != null)
					prepare(dialog);
				dialog.BeginInvoke(new Action(() => typeof(T).GetMethod("_btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(dialog, new object[] { dialog, EventArgs.Empty })));
			};
			timer.Start();
		}

		/// <summary>A grid of the table's name, precision, lot and e-sign columns on the form, as a view's designer makes one.</summary>
		private static GridViewEx Grid(Form form, DataTable table)
		{
			GridControlEx grid = new GridControlEx();
			GridViewEx view = new GridViewEx();
			grid.MainView = view;
			string[] fields = { "name", "precis", "lotSize", "needESign" };
			string[] captions = { "Инструмент", "Знаков", "Лот", "ЭП" };
			for (int i = 0; i < fields.Length; i++)
			{
				GridColumn column = new GridColumn();
				column.FieldName = fields[i];
				column.Caption = captions[i];
				column.Visible = true;
				column.VisibleIndex = i;
				view.Columns.Add(column);
			}
			grid.SetDataSource(table);
			grid.Dock = DockStyle.Fill;
			form.Controls.Add(grid);
			return view;
		}

		private static string[] Workbooks()
		{
			string folder = Microsoft.Office.Interop.Excel.Application.Folder;
			return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xlsx") : new string[0];
		}

		/// <summary>A sheet of an .xlsx file: the text of each written cell by its address ("B7").</summary>
		private static Dictionary<string, string> ReadSheet(string file, int sheet)
		{
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			try
			{
				ZipFile.ExtractToDirectory(file, dir);
				XNamespace m = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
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
			return decimal.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		[Fact]
		public void GridGoesToExcelAndFollowsRefreshes()
		{
			OnUiThread((form, ds) =>
			{
				SyncRefresh(null, ds.TickerTable.TableName);
				GridViewEx view = Grid(form, ds.TickerTable);
				string[] before = Workbooks();
				Answer<SelectExcelProp>();
				Assert.True(view.StartExport(ExportWorker.ExportMode.Excel));
				string file = Workbooks().Except(before).Single();
				try
				{
					Dictionary<string, string> cells = ReadSheet(file, 1);
					Assert.Equal(new[] { "Инструмент", "Знаков", "Лот", "ЭП" }, new[] { cells["A1"], cells["B1"], cells["C1"], cells["D1"] });
					Assert.Equal(ds.TickerTable.Cast<MainDataset.TickerTableRow>().Select(t => t.name).OrderBy(n => n), Enumerable.Range(2, ds.TickerTable.Count).Select(r => cells["A" + r]).OrderBy(n => n));
					int sber = Enumerable.Range(2, ds.TickerTable.Count).Single(r => cells["A" + r] == "Сбербанк ао");
					Assert.Equal(new[] { "1", "10" }, new[] { cells["B" + sber], cells["C" + sber] });

					// A change on the server reaches the file with the next refresh of the grid's table.
					lock (_server.Data)
						_server.Data.TickerTable.FindByid(Sber).lotSize = 100;
					SyncRefresh(null, ds.TickerTable.TableName);
					Assert.Equal("100", ReadSheet(file, 1)["C" + sber]);
					view.EndExport(ExportWorker.ExportMode.Excel);
				}
				finally
				{
					File.Delete(file);
				}
			}, null, true);
		}

		[Fact]
		public void GridGoesToADatabaseTableAndFollowsEdits()
		{
			using (OdbcConnection db = new OdbcConnection(Odbc))
			{
				try
				{
					db.Open();
				}
				catch (Exception ex)
				{
					_output.WriteLine("Skipped: the export database is not running (stubs/ADODB/db.sh start): " + ex.Message);
					return;
				}
				new OdbcCommand("DROP TABLE IF EXISTS export_tickers", db).ExecuteNonQuery();
				new OdbcCommand("CREATE TABLE export_tickers (id uuid PRIMARY KEY, name varchar(100), precis integer, lot_size numeric(18,4), need_esign boolean)", db).ExecuteNonQuery();
				new OdbcCommand("INSERT INTO export_tickers (id, name) VALUES ('" + Guid.NewGuid() + "', 'cleared')", db).ExecuteNonQuery();

				List<string> names = null;
				OnUiThread((form, ds) =>
				{
					SyncRefresh(null, ds.TickerTable.TableName);
					GridViewEx view = Grid(form, ds.TickerTable);
					DBExportParameters parameters = new DBExportParameters();
					parameters.ExportType = ExportWorker.ExportMode.DB;
					parameters.ConnectionString = Odbc;
					parameters.DbTableName = "export_tickers";
					parameters.DbFiledToPKField["id"] = "id";
					parameters.DbFiledToViewField["name"] = "name";
					parameters.DbFiledToViewField["precis"] = "precis";
					parameters.DbFiledToViewField["lot_size"] = "lotSize";
					parameters.DbFiledToViewField["need_esign"] = "needESign";
					view.SetExportParameters(parameters);
					Answer<SelectDBProp>();
					Assert.True(view.StartExport(ExportWorker.ExportMode.DB));

					// An edited row of the grid is updated in the table.
					ds.TickerTable.FindByid(Sber).name = "Сбербанк ао (изм.)";
					view.EndExport(ExportWorker.ExportMode.DB);
					names = ds.TickerTable.Cast<MainDataset.TickerTableRow>().Select(t => t.name).OrderBy(n => n).ToList();
				}, null, true);

				List<object[]> rows = new List<object[]>();
				using (OdbcDataReader reader = new OdbcCommand("SELECT name, precis, lot_size, need_esign, id FROM export_tickers ORDER BY name", db).ExecuteReader())
				{
					while (reader.Read())
						rows.Add(new object[] { reader.GetString(0), reader.GetInt32(1), reader.GetDecimal(2), reader.GetValue(3).ToString(), reader.GetValue(4).ToString() });
				}
				Assert.Equal(names, rows.Select(r => (string)r[0]).OrderBy(n => n));
				object[] sber = rows.Single(r => (string)r[0] == "Сбербанк ао (изм.)");
				Assert.Equal(new object[] { 1, 10m, Sber.ToString() }, new object[] { sber[1], sber[2], sber[4] });
			}
		}

		[Fact]
		public void MetaStockFilesHoldTheServersCandles()
		{
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			string paramFile = Path.GetTempFileName();
			Directory.CreateDirectory(dir);
			try
			{
				OnUiThread((form, ds) =>
				{
					SyncRefresh(null, ds.TickerTable.TableName);
					AcrQuotationFactory.IntervalType day = AcrQuotationFactory.IntervalType.DAY1;

					// Two securities made as the program makes them, each with its data file.
					MetaStockHelper helper = new MetaStockHelper(dir);
					foreach (string name in new[] { "SBER", "GAZP" })
					{
						Answer<CreateMetaStockSecForm>(f => Field<TextEdit>(f, "_teName").Text = name);
						new CreateMetaStockSecForm(dir, SelectMetaStockProp.ExportUnit.Quotations, day).ShowDialog(form);
					}
					MetaStockDatFile[] files = helper.GetAllDatFiles();
					Assert.Equal(new[] { "SBER", "GAZP" }, files.Select(f => f.SecName));
					Assert.All(files, f => Assert.Equal(day, f.IntervalType));

					// The saved choice the toolbar button's worker loads, then starts with.
					MetaStockExportParameters parameters = new MetaStockExportParameters();
					parameters.MetaStockDirectory = dir;
					parameters._dtTickerForQuot.Rows.Add(Sber, files[0].SecName, files[0].FileName, (int)day);
					parameters._dtTickerForQuot.Rows.Add(Gazprom, files[1].SecName, files[1].FileName, (int)day);
					new MetaStockWorker(null, paramFile, form).SaveExportParameters(parameters);
					MetaStockWorker worker = new MetaStockWorker(null, paramFile, form);
					Answer<SelectMetaStockProp>();
					Assert.True(worker.PrepareToStart());
					Assert.True(worker.StartExport());
					worker.EndExport();

					Guid[] tickers = { Sber, Gazprom };
					for (int i = 0; i < 2; i++)
					{
						MainDataset.ArcCandelsTemplDataTable server = ClientDataCache.Instance.DataCache.GetArcQuotationData(tickers[i], 0, day);
						MainDataset.ArcCandelsTemplDataTable written = new MainDataset.ArcCandelsTemplDataTable();
						helper.ReadQuotDataFromFile(files[i].FileName, day, written);
						Assert.NotEqual(0, server.Count);
						Func<MainDataset.ArcCandelsTemplRow, string> candle = c => string.Join(" ", c.intervalNumber,
							(decimal)(float)c.openPrice, (decimal)(float)c.highPrice, (decimal)(float)c.lowPrice, (decimal)(float)c.closePrice, c.volume);
						Assert.Equal(server.Cast<MainDataset.ArcCandelsTemplRow>().Select(candle), written.Cast<MainDataset.ArcCandelsTemplRow>().Select(candle));
					}
				}, null, true);
			}
			finally
			{
				Directory.Delete(dir, true);
				File.Delete(paramFile);
			}
		}

		[Fact]
		public void TalnezaReportHasItsThreeSectionsWithTotals()
		{
			// Today: the report's own trade (orders 11-13, deals 41-43, message 3); the rest goes back a day.
			lock (_server.Data)
			{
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
			OnUiThread((form, ds) =>
			{
				SyncRefresh(null, ds.ClientTable.TableName, ds.TickerTable.TableName, ds.DealTable.TableName, ds.AdrDealsMessagesTable.TableName,
					OrderDataCache.Instance.MyOrdersTable.TableName, OrderDataCache.Instance.MyAddrOrdersTable.TableName);
				string[] before = Workbooks();
				new TalnezaReportWorker().GenerateReport();
				string file = Workbooks().Except(before).Single();
				try
				{
					Dictionary<string, string> c = ReadSheet(file, 1);
					Func<string, string> at = a => c.ContainsKey(a) ? c[a] : "";

					// 1: bids addressed to the user's clients, with the counter bid of the same sender.
					Assert.StartsWith("1.Спрос", c["A4"]);
					Assert.Equal(new[] { "Инструмент", "Спрос", "Цена", "Отправитель", "Встр. объем", "Встр. цена" },
						new[] { "A5", "B5", "C5", "D5", "F5", "G5" }.Select(at));
					Assert.Equal(new[] { "Pelbera Trading Ltd", "АО «Бета Капитал»", "ПАО «Сургутнефтегаз»" }, new[] { 6, 7, 8 }.Select(r => c["D" + r]).OrderBy(s => s));
					int pelbera = new[] { 6, 7, 8 }.Single(r => c["D" + r] == "Pelbera Trading Ltd");
					Assert.Equal("Пшеница 3 класса", c["A" + pelbera]);
					Assert.Equal(new[] { 50m, 16150m, 40m, 16180m }, new[] { "B", "C", "F", "G" }.Select(col => Number(c[col + pelbera])));

					// 2: today's deals but those Pelbera bought, a subtotal for the product and the grand total.
					Assert.StartsWith("2.Продажи", c["A10"]);
					Assert.Equal(new[] { 20m, 30m }, new[] { Number(c["B12"]), Number(c["B13"]) }.OrderBy(n => n));
					Assert.Equal("", at("A14"));
					Assert.Equal(new[] { 50m, 805200m }, new[] { Number(c["B14"]), Number(c["D14"]) });
					Assert.Equal("Итого:", c["A15"]);
					Assert.Equal(new[] { 50m, 805200m }, new[] { Number(c["B15"]), Number(c["D15"]) });

					// 3: today's deal messages from Pelbera.
					Assert.StartsWith("3. Предложение", c["A17"]);
					Assert.Equal("Пшеница 3 класса", c["A19"]);
					Assert.Equal(new[] { 60m, 16200m }, new[] { Number(c["B19"]), Number(c["C19"]) });
					Assert.False(c.ContainsKey("A20"));
				}
				finally
				{
					File.Delete(file);
				}
			}, null, true);
		}
	}
}
