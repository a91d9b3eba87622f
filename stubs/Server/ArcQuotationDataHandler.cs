// Stand-in server: archive candles, built from the ticker's deals: one per interval of the asked type that has
// deals (open and close the first and last deal's price, high and low the extremes, volume the lots), from the
// asked interval number on, a page at a time.
using System;
using System.IO;
using System.Linq;
using DXChannels;
using DXChannels.DXQueries;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;

namespace Server
{
	public class ArcQuotationDataHandler : QueryHandler<DXGetArcQuotationData>
	{
		public const int PAGE_SIZE = 500;

		protected override void Handle(DXGetArcQuotationData query, ClientSession session, BinaryWriter result)
		{
			MainDataset data = session.Server.Data;
			MainDataset.ArcCandelsTemplDataTable candles = new MainDataset.ArcCandelsTemplDataTable();
			var intervals = data.DealTable.Cast<MainDataset.DealTableRow>()
				.Where(d => d.tickerId == query.TickerId)
				.GroupBy(d => AcrQuotationFactory.DateToInterval(d.orderTime, query.IntervalType))
				.Where(g => g.Key >= query.FromIntervalNumber)
				.OrderBy(g => g.Key)
				.Take(PAGE_SIZE);
			foreach (var interval in intervals)
			{
				var deals = interval.OrderBy(d => d.orderTime).ToList();
				candles.AddArcCandelsTemplRow(interval.Key, deals[0].price, deals.Max(d => d.price), deals.Min(d => d.price),
					deals[deals.Count - 1].price, deals.Sum(d => d.amount));
			}
			DXRows.FromRows(candles, candles.Rows.Cast<System.Data.DataRow>(), System.Data.DataRowVersion.Current).Write(result);
		}
	}
}
