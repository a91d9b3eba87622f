using System;
using System.Linq;
using ClientLoader;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The client's data layer against the in-process stand-in server: logged in through RemoteServices and set up as
	/// MainForm.LoadData does, each test on a UI thread of its own whose form is the cache's sync control.
	/// </summary>
	[Collection("RemoteServices")]
	public class DataCacheTests : ServerTest
	{
		private static readonly Guid Gamma = new Guid("7d6e0a07-0000-4000-8000-000000000004");

		[Fact]
		public void StartUpRefreshFillsWhatMainFormReads()
		{
			OnUiThread((host, ds) =>
			{
				// RefreshNeededData's two batches.
				SyncRefresh(null, ds.TickerTable.TableName, ds.PaperTable.TableName, ds.ClientToSectionsTable.TableName,
					ds.SectionsTable.TableName, ds.GatewayTable.TableName, ds.ClientTable.TableName);
				SyncRefresh(null, ds.UserTable.TableName, ds.UserGroupTable.TableName, ds.GroupToClientsTable.TableName);

				Assert.Equal(_server.Data.TickerTable.Count, ds.TickerTable.Count);
				Assert.Equal(_server.Data.ClientTable.Count, ds.ClientTable.Count);
				Assert.Equal("CalraNor.GatewayModule", ds.GatewayTable[0].typeName);
				MainDataset.UserTableRow user = ds.UserTable.FindByid(AdminId);
				Assert.Equal("admin", user.login);
				Assert.True(user.IspasswordNull());
				Assert.True(ds.UserGroupTable.FindByid(user.groupId).IsparentGroupIdNull());
				Assert.NotEqual(TimeSpan.MinValue, ClientDataCache.Instance.DataCache.ServTimeSpan);
			});
		}

		[Fact]
		public void ChangeIsSentAndComesBackWithTheNextRefresh()
		{
			OnUiThread((host, ds) =>
			{
				SyncRefresh(null, ds.ClientTable.TableName);
				ds.ClientTable.FindByid(Gamma).disabled = true;
				ClientDataCache.Instance.DataCache.SendChanges();
				Assert.True(_server.Data.ClientTable.FindByid(Gamma).disabled);

				ds.ClientTable.Clear();
				ds.ClientTable.AcceptChanges();
				SyncRefresh(null, ds.ClientTable.TableName);
				Assert.True(ds.ClientTable.FindByid(Gamma).disabled);
				Assert.False(ds.ClientTable.FindByid(Alpha).disabled);
			});
		}

		[Fact]
		public void OrderIsAddedAndWithdrawn()
		{
			OnUiThread((host, ds) =>
			{
				DataCache cache = ClientDataCache.Instance.DataCache;
				StandartFilterInfo sber = new StandartFilterInfo(new Guid[] { Sber });
				Guid orderId = Guid.NewGuid();
				cache.AddOrder10(null, Sber, Alpha, AdminId, 11, false, 3, 2900m, new byte[] { 0 }, Guid.Empty, "", false, false,
					Guid.Empty, Guid.Empty, orderId, "telegram", null, Guid.Empty);
				Assert.NotNull(OrderDataCache.Instance.MyOrdersTable.FindByid(orderId));

				SyncRefresh(sber, ds.OrderTable.TableName, ds.QuotationTable.TableName);
				Assert.Equal(30m, ds.OrderTable.FindByid(orderId).startAmountInUnits);
				Assert.Equal(2900m, ds.QuotationTable.FindBytickerId(Sber).bidPrice);

				Assert.ThrowsAny<Exception>(() => cache.DelOrder(orderId, "telegram", null, Guid.Empty, 2));
				cache.DelOrder(orderId, "telegram", null, Guid.Empty, 3);
				SyncRefresh(sber, ds.OrderTable.TableName, ds.QuotationTable.TableName);
				Assert.True(ds.OrderTable.FindByid(orderId).deleted);
				Assert.Equal(2895m, ds.QuotationTable.FindBytickerId(Sber).bidPrice);
			});
		}

		private static MainDataset.ArcCandelsTemplRow[] Rows(MainDataset.ArcCandelsTemplDataTable table)
		{
			return table.Cast<MainDataset.ArcCandelsTemplRow>().ToArray();
		}

		[Fact]
		public void CandlesComeByInterval()
		{
			OnUiThread((host, ds) =>
			{
				DataCache cache = ClientDataCache.Instance.DataCache;
				MainDataset.ArcCandelsTemplDataTable days = cache.GetArcQuotationData(Sber, 0, AcrQuotationFactory.IntervalType.DAY1);
				MainDataset.ArcCandelsTemplDataTable hours = cache.GetArcQuotationData(Sber, 0, AcrQuotationFactory.IntervalType.HOUR1);
				Assert.Equal(3, days.Count);
				Assert.True(hours.Count > days.Count);
				Assert.Equal(Rows(days).Sum(d => d.volume), Rows(hours).Sum(h => h.volume));
				Assert.Equal(days[0].openPrice, hours[0].openPrice);
				Assert.Equal(days[2].closePrice, hours[hours.Count - 1].closePrice);
				Assert.Equal(Rows(days).Max(d => d.highPrice), Rows(hours).Max(h => h.highPrice));
				Assert.Equal(0, cache.GetArcQuotationData(Sber, days[2].intervalNumber + 1, AcrQuotationFactory.IntervalType.DAY1).Count);

				// A chart's subscription: the same candles, handed over on the UI thread.
				Listener chart = new Listener();
				ArcDataCache.Instance.RegistryTicker(ArcDataCache.TableType.ArcQuotation, AcrQuotationFactory.IntervalType.DAY1, Sber, chart);
				Pump(() => chart.Worker != null);
				Assert.Equal(3, chart.Worker.ArcCandlesTable.Count);
			});
		}
	}
}
