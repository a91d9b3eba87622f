using System;

namespace SpbBSKnownLayer.Framework
{
	/// <summary>
	/// Archive candles are keyed by an interval number: the count of whole intervals of the given type
	/// since the epoch (2000-01-01 00:00). TICKS counts seconds, so a tick keeps its time to the second.
	/// </summary>
	public static class AcrQuotationFactory
	{
		public enum IntervalType
		{
			TICKS,
			MINUTE1,
			MINUTE5,
			MINUTE15,
			MINUTE30,
			HOUR1,
			HOUR4,
			DAY1
		}

		private static readonly DateTime _epoch = new DateTime(2000, 1, 1);

		private static long IntervalTicks(IntervalType type)
		{
			switch (type)
			{
				case IntervalType.TICKS: return TimeSpan.TicksPerSecond;
				case IntervalType.MINUTE1: return TimeSpan.TicksPerMinute;
				case IntervalType.MINUTE5: return 5 * TimeSpan.TicksPerMinute;
				case IntervalType.MINUTE15: return 15 * TimeSpan.TicksPerMinute;
				case IntervalType.MINUTE30: return 30 * TimeSpan.TicksPerMinute;
				case IntervalType.HOUR1: return TimeSpan.TicksPerHour;
				case IntervalType.HOUR4: return 4 * TimeSpan.TicksPerHour;
				case IntervalType.DAY1: return TimeSpan.TicksPerDay;
			}
			throw new ArgumentOutOfRangeException("type");
		}

		/// <summary>
		/// The start of the interval with the given number.
		/// </summary>
		public static DateTime IntervalToDate(int intervalNumber, IntervalType type)
		{
			return _epoch.AddTicks(intervalNumber * IntervalTicks(type));
		}

		/// <summary>
		/// The number of the interval that holds the date (a date before the epoch gives a negative number).
		/// </summary>
		public static int DateToInterval(DateTime date, IntervalType type)
		{
			long size = IntervalTicks(type);
			long ticks = date.Ticks - _epoch.Ticks;
			long number = ticks / size;
			if (ticks % size < 0)
				number--;
			return checked((int)number);
		}
	}
}
