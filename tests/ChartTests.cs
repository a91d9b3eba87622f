using System;
using System.Collections;
using System.Reflection;
using BSChartControl;
using ClientLoader;
using CommonLib;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;
using Views;
using Xunit;

namespace Tests
{
	/// <summary>The chart view of the main window (ChartEx) against the in-process stand-in server.</summary>
	public class ChartTests : ServerTest
	{
		/// <summary>
		/// The chart of the focused ticker draws the server's hourly candles; a deal in a new hour adds a candle, a deal
		/// in the same hour changes the last one.
		/// </summary>
		[Fact]
		public void ChartDrawsTheCandlesAndNewDealsReachIt()
		{
			Session(form =>
			{
				FocusTicker(form, Sber);
				ChartEx chart = Field<ChartEx>(Open<ChartView>(form, ChartView.Caption), "_chart");
				IList candles = (IList)typeof(BSChart).GetField("_candles", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(chart);
				Func<MainDataset.ArcCandelsTemplDataTable> table = () => Field<ArcTableWorker>(chart, "_arcTableWorker").ArcCandlesTable;
				Pump(() => candles.Count > 0 && candles.Count == table().Count);
				int count = candles.Count;

				DateTime next = DateTime.Now.AddHours(1);
				lock (_server.Data)
					_server.Data.DealTable.AddDealTableRow(Guid.NewGuid(), Sber, Guid.Empty, Guid.Empty, next, 2950m, 4, 295m, 40m, 11800m);
				Pump(() => candles.Count == count + 1);
				lock (_server.Data)
					_server.Data.DealTable.AddDealTableRow(Guid.NewGuid(), Sber, Guid.Empty, Guid.Empty, next.AddSeconds(1), 2990m, 1, 299m, 10m, 2990m);
				Func<MainDataset.ArcCandelsTemplRow> last = () => (MainDataset.ArcCandelsTemplRow)table().Select("", "intervalNumber DESC")[0];
				Pump(() => last().closePrice == 2990m);
				Assert.Equal(count + 1, candles.Count);
				Assert.Equal(AcrQuotationFactory.DateToInterval(next, AcrQuotationFactory.IntervalType.HOUR1), last().intervalNumber);
				Assert.Equal(new[] { 2950m, 5m }, new[] { last().openPrice, (decimal)last().volume });
			});
		}
	}
}
