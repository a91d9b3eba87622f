using System;
using System.Collections.Generic;
using System.Drawing;
using BSChartTypes;

namespace BSChartControl.ChartElements
{
	/// <summary>
	/// A horizontal band of the chart with its own price scale: the main area holds the candles and the moving
	/// averages, each other area one indicator. Each area keeps its lines with labels and the lines drawn in it.
	/// </summary>
	public class IndicatorsArea
	{
		private const int HIT = 4;
		private readonly BSChart _chart;

		internal IndicatorsArea(BSChart chart, bool isMain)
		{
			_chart = chart;
			IsMain = isMain;
			Indicators = new List<ChartIndicator>();
			Lines = new List<LineWithLabel>();
			DrawLines = new List<DrawnLine>();
			Max = 1;
		}

		public bool IsMain { get; private set; }
		internal List<ChartIndicator> Indicators { get; private set; }
		internal List<LineWithLabel> Lines { get; private set; }
		internal List<DrawnLine> DrawLines { get; private set; }
		/// <summary>The plot rectangle, set by the chart's layout.</summary>
		internal Rectangle Bounds { get; set; }
		/// <summary>The values at the bottom and the top of the plot.</summary>
		internal double Min { get; set; }
		internal double Max { get; set; }

		public bool IsLineExist
		{
			get { return Lines.Count + DrawLines.Count > 0; }
		}

		internal float ValueToY(double value)
		{
			return (float)(Bounds.Bottom - (value - Min) / (Max - Min) * Bounds.Height);
		}

		internal double YToValue(int y)
		{
			return Min + (Bounds.Bottom - y) * (Max - Min) / Math.Max(1, Bounds.Height);
		}

		/// <summary>The line with a label within a few pixels of the point (null: none).</summary>
		public LineWithLabel GetLine(int x, int y)
		{
			if (!Bounds.Contains(x, y))
				return null;
			foreach (LineWithLabel line in Lines)
			{
				float d = line.IsHorizontal ? ValueToY(line.Price) - y : _chart.TimeToX(line.Time) - x;
				if (Math.Abs(d) <= HIT)
					return line;
			}
			return null;
		}

		/// <summary>The index of the drawn line within a few pixels of the point (-1: none).</summary>
		public int GetDrawLineIx(int x, int y)
		{
			for (int i = 0; i < DrawLines.Count; i++)
			{
				DrawnLine l = DrawLines[i];
				PointF a = new PointF(_chart.TimeToX(l.Time1), ValueToY(l.Price1));
				PointF b = new PointF(_chart.TimeToX(l.Time2), ValueToY(l.Price2));
				if (Distance(new PointF(x, y), a, b) <= HIT)
					return i;
			}
			return -1;
		}

		private static double Distance(PointF p, PointF a, PointF b)
		{
			double dx = b.X - a.X, dy = b.Y - a.Y;
			double len = dx * dx + dy * dy;
			double t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len));
			double ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y;
			return Math.Sqrt(ex * ex + ey * ey);
		}

		public void RemoveLine(LineWithLabel line)
		{
			Lines.Remove(line);
			_chart.Invalidate();
		}

		public void RemoveDrawLine(int ix)
		{
			if (ix >= 0 && ix < DrawLines.Count)
				DrawLines.RemoveAt(ix);
			_chart.Invalidate();
		}

		public void RemoveAllLines()
		{
			Lines.Clear();
			DrawLines.Clear();
			_chart.Invalidate();
		}

		/// <summary>Adds a horizontal line at the price in the middle of the area.</summary>
		public void AddHLineToCenter(LabelPosition labelPosition, bool movable)
		{
			_chart.Measure();
			Lines.Add(new LineWithLabel(true, _chart.RoundPrice(this, (Min + Max) / 2), 0, labelPosition, movable));
			_chart.Invalidate();
		}

		/// <summary>Adds a vertical line at the candle in the middle of the area.</summary>
		public void AddVLineToCenter(LabelPosition labelPosition, bool movable)
		{
			Lines.Add(new LineWithLabel(false, 0, _chart.XToTime(Bounds.Left + Bounds.Width / 2), labelPosition, movable));
			_chart.Invalidate();
		}
	}
}
