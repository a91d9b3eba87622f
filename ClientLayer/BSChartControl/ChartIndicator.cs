using System;
using System.Collections.Generic;
using System.Drawing;

namespace BSChartControl
{
	/// <summary>One line or histogram of an indicator: a value per candle (NaN: none).</summary>
	internal class IndicatorSeries
	{
		public double[] Values;
		public Color Color;
		public bool IsHistogram;
	}

	/// <summary>
	/// An indicator computed from the chart's candles: the moving averages are drawn over the candles, volume, RSI
	/// and MACD each in an area of their own.
	/// </summary>
	public class ChartIndicator
	{
		internal enum Kind
		{
			SMA,
			EMA,
			Volume,
			RSI,
			MACD
		}

		internal ChartIndicator(Kind type, int period)
		{
			Type = type;
			Period = HasPeriod ? Math.Max(2, period) : 0;
		}

		internal Kind Type { get; private set; }
		/// <summary>The candles averaged (0: the indicator has no period).</summary>
		internal int Period { get; private set; }

		internal bool HasPeriod
		{
			get { return Type == Kind.SMA || Type == Kind.EMA || Type == Kind.RSI; }
		}

		/// <summary>Drawn over the candles in the main area.</summary>
		internal bool IsOverlay
		{
			get { return Type == Kind.SMA || Type == Kind.EMA; }
		}

		internal ChartIndicator Clone(int period)
		{
			return new ChartIndicator(Type, period);
		}

		/// <summary>The indicator of a saved name (null: unknown).</summary>
		internal static ChartIndicator Create(string name, int period)
		{
			foreach (Kind kind in Enum.GetValues(typeof(Kind)))
			{
				if (kind.ToString() == name)
					return new ChartIndicator(kind, period);
			}
			return null;
		}

		public override string ToString()
		{
			switch (Type)
			{
				case Kind.SMA:
					return "Скользящее среднее (" + Period + ")";
				case Kind.EMA:
					return "Экспоненциальное среднее (" + Period + ")";
				case Kind.Volume:
					return "Объём";
				case Kind.RSI:
					return "RSI (" + Period + ")";
				default:
					return "MACD (12, 26, 9)";
			}
		}

		internal List<IndicatorSeries> Calculate(IList<Candle> candles)
		{
			double[] close = new double[candles.Count];
			for (int i = 0; i < close.Length; i++)
				close[i] = (double)candles[i].Close;
			List<IndicatorSeries> result = new List<IndicatorSeries>();
			switch (Type)
			{
				case Kind.SMA:
					result.Add(Series(Sma(close, Period), Color.RoyalBlue, false));
					break;
				case Kind.EMA:
					result.Add(Series(Ema(close, Period), Color.DarkOrange, false));
					break;
				case Kind.Volume:
					double[] volume = new double[candles.Count];
					for (int i = 0; i < volume.Length; i++)
						volume[i] = (double)candles[i].Volume;
					result.Add(Series(volume, Color.SteelBlue, true));
					break;
				case Kind.RSI:
					result.Add(Series(Rsi(close, Period), Color.Purple, false));
					break;
				case Kind.MACD:
					double[] fast = Ema(close, 12);
					double[] slow = Ema(close, 26);
					double[] macd = new double[close.Length];
					for (int i = 0; i < macd.Length; i++)
						macd[i] = fast[i] - slow[i];
					double[] signal = Ema(macd, 9);
					double[] hist = new double[close.Length];
					for (int i = 0; i < hist.Length; i++)
						hist[i] = macd[i] - signal[i];
					result.Add(Series(hist, Color.Silver, true));
					result.Add(Series(macd, Color.RoyalBlue, false));
					result.Add(Series(signal, Color.Red, false));
					break;
			}
			return result;
		}

		private static IndicatorSeries Series(double[] values, Color color, bool histogram)
		{
			return new IndicatorSeries { Values = values, Color = color, IsHistogram = histogram };
		}

		/// <summary>Simple average of the last n values; NaN until n values are there.</summary>
		internal static double[] Sma(double[] src, int n)
		{
			double[] res = new double[src.Length];
			double sum = 0;
			for (int i = 0; i < src.Length; i++)
			{
				sum += src[i];
				if (i >= n)
					sum -= src[i - n];
				res[i] = i >= n - 1 ? sum / n : double.NaN;
			}
			return res;
		}

		/// <summary>Exponential average with weight 2/(n+1), started by the simple average of the first n values.</summary>
		internal static double[] Ema(double[] src, int n)
		{
			double[] res = new double[src.Length];
			int start = 0;
			while (start < src.Length && double.IsNaN(src[start]))
				res[start++] = double.NaN;
			double k = 2.0 / (n + 1);
			double sum = 0;
			for (int i = start; i < src.Length; i++)
			{
				if (i < start + n - 1)
				{
					sum += src[i];
					res[i] = double.NaN;
				}
				else if (i == start + n - 1)
					res[i] = (sum + src[i]) / n;
				else
					res[i] = src[i] * k + res[i - 1] * (1 - k);
			}
			return res;
		}

		/// <summary>Wilder's relative strength index: 100 - 100 / (1 + average gain / average loss).</summary>
		internal static double[] Rsi(double[] src, int n)
		{
			double[] res = new double[src.Length];
			double gain = 0, loss = 0;
			for (int i = 0; i < src.Length; i++)
			{
				res[i] = double.NaN;
				if (i == 0)
					continue;
				double change = src[i] - src[i - 1];
				double up = Math.Max(change, 0), down = Math.Max(-change, 0);
				if (i <= n)
				{
					gain += up / n;
					loss += down / n;
					if (i < n)
						continue;
				}
				else
				{
					gain = (gain * (n - 1) + up) / n;
					loss = (loss * (n - 1) + down) / n;
				}
				res[i] = loss == 0 ? 100 : 100 - 100 / (1 + gain / loss);
			}
			return res;
		}
	}
}
