using System;
using System.Collections.Generic;
using System.Xml;
using BSChartControl;
using BSChartTypes;
using ClientLoader;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;
using Xunit;

namespace Tests
{
	/// <summary>The chart: its settings and zoom limits, and the candles of new deals on the server reaching it.</summary>
	[Collection("RemoteServices")]
	public class ChartTests : ServerTest
	{
		private static XmlElement Save(BSChart chart)
		{
			XmlElement node = new XmlDocument().CreateElement("Chart");
			chart.SaveSettings(node);
			return node;
		}

		[Fact]
		public void SettingsComeBackAndZoomStopsAtItsLimits()
		{
			using (BSChart chart = new BSChart())
			{
				for (int i = 0; i < 30; i++)
					chart.ZoomIn();
				Assert.False(chart.IsAllowZoomIn());
				Assert.True(chart.IsAllowZoomOut());
				chart.ZoomOut();
				chart.AddCandle(new DateTime(2026, 12, 1, 10, 0, 0).Ticks, 100.5m, 102m, 99m, 101.25m, 7);
				chart.AddCandle(new DateTime(2026, 12, 1, 11, 0, 0).Ticks, 101.25m, 103m, 100m, 102m, 3);
				chart.AddHLineToMainArea(LabelPosition.LP_RIGHT, true);
				chart.AddVLineToMainArea(LabelPosition.LP_LEFT, false);
				chart.EnableAutoScroll = false;
				XmlElement saved = Save(chart);

				using (BSChart restored = new BSChart())
				{
					restored.LoadSettings(saved);
					Assert.Equal(saved.OuterXml, Save(restored).OuterXml);
					Assert.False(restored.EnableAutoScroll);
					restored.ZoomIn();
					Assert.False(restored.IsAllowZoomIn());
				}
			}
		}

		/// <summary>A deal in a new hour adds a candle (ArcRowAdded), a deal in the same hour changes it (ArcRowChanged).</summary>
		[Fact]
		public void DealsOnTheServerReachAnOpenChart()
		{
			OnUiThread((host, ds) =>
			{
				try
				{
					Listener chart = new Listener();
					ArcDataCache.Instance.RegistryTicker(ArcDataCache.TableType.ArcQuotation, AcrQuotationFactory.IntervalType.HOUR1, Sber, chart);
					Pump(() => chart.Worker != null);
					ArcTableWorker worker = chart.Worker;
					int count = worker.ArcCandlesTable.Count;
					List<MainDataset.ArcCandelsTemplRow> added = new List<MainDataset.ArcCandelsTemplRow>();
					List<MainDataset.ArcCandelsTemplRow> changed = new List<MainDataset.ArcCandelsTemplRow>();
					worker.ArcRowAdded += r => added.Add(r);
					worker.ArcRowChanged += r => changed.Add(r);
					// As ChartEx.OnVolumeAdded: the ticker's deals are polled.
					ClientDataCache.Instance.DataCache.AutoRefreshTables.AddTableWithTickerIds(ds.DealTable.TableName, new Guid[] { Sber });

					DateTime next = DateTime.Now.AddHours(1);
					lock (_server.Data)
						_server.Data.DealTable.AddDealTableRow(Guid.NewGuid(), Sber, Guid.Empty, Guid.Empty, next, 2950m, 4, 295m, 40m, 11800m);
					Pump(() => added.Count > 0);
					Assert.Equal(count + 1, worker.ArcCandlesTable.Count);
					Assert.Equal(AcrQuotationFactory.DateToInterval(next, AcrQuotationFactory.IntervalType.HOUR1), added[0].intervalNumber);
					Assert.Empty(changed);

					lock (_server.Data)
						_server.Data.DealTable.AddDealTableRow(Guid.NewGuid(), Sber, Guid.Empty, Guid.Empty, next.AddSeconds(1), 2990m, 1, 299m, 10m, 2990m);
					Pump(() => changed.Count > 0);
					Assert.Single(added);
					Assert.Equal(count + 1, worker.ArcCandlesTable.Count);
					Assert.Equal(2950m, changed[0].openPrice);
					Assert.Equal(2990m, changed[0].closePrice);
					Assert.Equal(5, changed[0].volume);
				}
				finally
				{
					ClientDataCache.Instance.DataCache.AutoRefreshTables.Stop();
				}
			});
		}
	}
}
