/*
 * Keeps candles in a time-sorted list whose indices serve as x-axis slots, and maps slots to
 * pixels from the zoom step and _scrollBack. Measure lays out the areas, computes each indicator's
 * series once after any data or indicator change (cached in _series until it is set to null), and
 * fits each area's value range to the candles in view. OnPaint and the left-press handler call
 * Measure first, so bounds and scales are current. A left press starts drawing a line, dragging a
 * movable line or panning. SaveSettings and LoadSettings write and read the layout and lines as
 * XML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BSChartControl.ChartElements;
using BSChartTypes;

namespace BSChartControl
{
	/// <summary>One candle: the start of its interval (ticks) and its prices and volume.</summary>
	internal struct Candle
	{
		/// <summary>
		/// Time is in DateTime ticks, the unit every time on the chart uses.
		/// </summary>
		public long Time;
		public decimal Open, High, Low, Close, Volume;
	}

	/// <summary>
	/// The control-relative point of a mouse press, passed to ChartLeftMouseDown and
	/// ChartRightMouseDown.
	/// </summary>
	public class ChartMouseDownEventArgs : EventArgs
	{
		public ChartMouseDownEventArgs(int x, int y)
		{
			X = x;
			Y = y;
		}

		public int X { get; private set; }
		public int Y { get; private set; }
	}

	public delegate void OnChartMouseDownEventHandler(object sender, ChartMouseDownEventArgs e);

	/// <summary>
	/// Candle chart: the candles in the main area with a price axis on the right and a time axis below, indicator
	/// areas under it (volume by default), horizontal and vertical lines with labels, lines drawn with the mouse and
	/// a cross-hair. Zoom sets the candle spacing; the view is scrolled by dragging or with the wheel, and with
	/// auto-scroll it follows the last candle.
	/// </summary>
	public class BSChart : UserControl
	{
		/// <summary>
		/// Name of the element SaveSettings writes and LoadSettings looks for under the given node.
		/// </summary>
		private const string SETTINGS = "BSChart";
		/// <summary>
		/// Pixel sizes of the price-axis strip right of the plot, the time-axis strip below it, the
		/// title strip above it and the gap between stacked areas.
		/// </summary>
		private const int AXIS_WIDTH = 70, TIME_HEIGHT = 20, TITLE_HEIGHT = 18, GAP = 4;
		/// <summary>The candle spacing (pixels) of each zoom level.</summary>
		internal static readonly int[] ZoomSteps = { 2, 3, 4, 6, 8, 11, 15, 20, 28, 40 };
		/// <summary>
		/// An index into ZoomSteps, so the default spacing is 11 pixels per candle.
		/// </summary>
		internal const int DEFAULT_ZOOM = 5;
		private static readonly Color UpColor = Color.FromArgb(0, 150, 80), DownColor = Color.FromArgb(215, 45, 45);
		private static readonly Color LineColor = Color.DarkOrange, GridColor = Color.FromArgb(232, 232, 232);

		/// <summary>
		/// Kept sorted by Time with no two candles of the same time, which AddCandle's search
		/// relies on; a candle's index is its slot.
		/// </summary>
		private readonly List<Candle> _candles = new List<Candle>();
		/// <summary>
		/// Index 0 is always the main area: the constructor adds it first, LoadSettings puts one
		/// there, and neither remove method takes it out.
		/// </summary>
		private readonly List<IndicatorsArea> _areas = new List<IndicatorsArea>();
		/// <summary>Each indicator's values (null: to be computed again).</summary>
		private Dictionary<ChartIndicator, List<IndicatorSeries>> _series;
		/// <summary>The candles' interval (zero: not periodic, taken from the candles).</summary>
		private TimeSpan _interval;
		/// <summary>
		/// _volumeAnnounced makes OnVolumeAdded fire once for each appearance of a volume
		/// indicator; CheckVolume clears it when none is left.
		/// </summary>
		private bool _loading, _autoScroll = true, _cross, _drawing, _volumeAnnounced;
		private int _zoom = DEFAULT_ZOOM;
		/// <summary>The candles hidden right of the view.</summary>
		private int _scrollBack;
		/// <summary>
		/// The most decimals seen in any candle price; it only grows until ClearData, and it sets
		/// the precision of the main-area labels and the title.
		/// </summary>
		private int _digits;
		private string _chartName;
		/// <summary>
		/// The point -1, -1 marks the mouse as outside the control.
		/// </summary>
		private Point _mouse = new Point(-1, -1);
		/// <summary>
		/// The area where the current left press began; mouse move and mouse up use it for the new
		/// or dragged line.
		/// </summary>
		private IndicatorsArea _actionArea;
		/// <summary>
		/// The line being drawn while the button is down; OnMouseUp keeps it only if it spans more
		/// than 3 pixels.
		/// </summary>
		private DrawnLine _newLine;
		private LineWithLabel _dragLine;
		/// <summary>
		/// _panX is -1 when no pan is in progress; _panScroll is _scrollBack at the press, so
		/// panning is measured from there.
		/// </summary>
		private int _panX = -1, _panScroll;

		public event OnChartMouseDownEventHandler ChartRightMouseDown;
		public event OnChartMouseDownEventHandler ChartLeftMouseDown;

		public BSChart()
		{
			// Double buffering with all painting in OnPaint avoids flicker; ResizeRedraw repaints
			// on size changes, and Selectable lets the control take focus for wheel events.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint |
				ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			BackColor = Color.White;
			_areas.Add(new IndicatorsArea(this, true));
			// Volume is not an overlay, so it gets a second area under the main one.
			AddIndicator(new ChartIndicator(ChartIndicator.Kind.Volume, 0));
		}

		/// <summary>The indicators the chart can show, with their default periods.</summary>
		public static ChartIndicator[] GetSupportedIndicators()
		{
			// New instances are built on each call.
			return new ChartIndicator[]
			{
				new ChartIndicator(ChartIndicator.Kind.SMA, 14),
				new ChartIndicator(ChartIndicator.Kind.EMA, 14),
				new ChartIndicator(ChartIndicator.Kind.Volume, 0),
				new ChartIndicator(ChartIndicator.Kind.RSI, 14),
				new ChartIndicator(ChartIndicator.Kind.MACD, 0)
			};
		}

		#region Properties and modes

		public string ChartName
		{
			get { return _chartName; }
			set
			{
				_chartName = value;
				// Only repaints; the name starts the title line.
				Invalidate();
			}
		}

		public bool EnableAutoScroll
		{
			get { return _autoScroll; }
			set
			{
				_autoScroll = value;
				// Turning auto-scroll on jumps back to the last candle.
				if (value)
					_scrollBack = 0;
				Invalidate();
			}
		}

		public bool EnableCross
		{
			get { return _cross; }
			set
			{
				_cross = value;
				UpdateCursor();
				Invalidate();
			}
		}

		/// <summary>While on, dragging the left button in an area draws a line there.</summary>
		public void EnableDrawing(bool enable)
		{
			_drawing = enable;
			UpdateCursor();
		}

		private void UpdateCursor()
		{
			Cursor = _cross || _drawing ? Cursors.Cross : Cursors.Default;
		}

		public void ZoomIn()
		{
			// Repaints even when the zoom is already at the last step.
			if (IsAllowZoomIn())
				_zoom++;
			Invalidate();
		}

		public void ZoomOut()
		{
			if (IsAllowZoomOut())
				_zoom--;
			Invalidate();
		}

		public bool IsAllowZoomIn()
		{
			return _zoom < ZoomSteps.Length - 1;
		}

		public bool IsAllowZoomOut()
		{
			return _zoom > 0;
		}

		#endregion

		#region Data

		/// <summary>Loading: the chart shows a message instead of the candles until EndLoad.</summary>
		public void BeginLoad()
		{
			// While loading, AddCandle neither moves the view nor repaints, because Changed checks
			// _loading, so a bulk load costs one repaint in EndLoad.
			_loading = true;
			Invalidate();
		}

		public void EndLoad()
		{
			_loading = false;
			// Drops the indicator series so the next Measure computes them over the loaded
			// candles.
			_series = null;
			if (_autoScroll)
				_scrollBack = 0;
			// Keeps _scrollBack inside the candles now held, since a load can leave fewer than
			// before.
			ClampScroll();
			Invalidate();
			// The volume announcement waits until here because CheckVolume ignores calls while
			// loading or with no candles.
			CheckVolume();
		}

		public void ClearData()
		{
			_candles.Clear();
			_series = null;
			_scrollBack = 0;
			// _digits goes back to 0 so the next candles set the label precision afresh.
			_digits = 0;
			Invalidate();
		}

		/// <summary>Puts the candle in time order; a candle of a time already there replaces that one.</summary>
		public void AddCandle(long xTicks, decimal open, decimal high, decimal low, decimal close, decimal volume)
		{
			Candle candle = MakeCandle(xTicks, open, high, low, close, volume);
			// Binary search for the first candle not earlier than xTicks; example: with times 10,
			// 20 and 30, a new 25 gives lo 2, and a new 40 gives lo 3, the end.
			int lo = 0, hi = _candles.Count;
			while (lo < hi)
			{
				int mid = (lo + hi) / 2;
				if (_candles[mid].Time < xTicks)
					lo = mid + 1;
				else
					hi = mid;
			}
			if (lo < _candles.Count && _candles[lo].Time == xTicks)
				_candles[lo] = candle;
			else
			{
				_candles.Insert(lo, candle);
				// Without auto-scroll the view keeps its candles when a new last one comes.
				if (!_loading && !_autoScroll && lo == _candles.Count - 1 && lo > 0)
					_scrollBack++;
			}
			Changed();
		}

		public void ReplaceLastCandle(long xTicks, decimal open, decimal high, decimal low, decimal close, decimal volume)
		{
			// With no candles this falls back to AddCandle; otherwise the last candle is
			// overwritten in place, its time included, without the search AddCandle does.
			if (_candles.Count == 0)
				AddCandle(xTicks, open, high, low, close, volume);
			else
			{
				_candles[_candles.Count - 1] = MakeCandle(xTicks, open, high, low, close, volume);
				Changed();
			}
		}

		private Candle MakeCandle(long xTicks, decimal open, decimal high, decimal low, decimal close, decimal volume)
		{
			// Volume does not count towards _digits.
			_digits = Math.Max(_digits, Math.Max(Math.Max(Digits(open), Digits(high)), Math.Max(Digits(low), Digits(close))));
			return new Candle { Time = xTicks, Open = open, High = high, Low = low, Close = close, Volume = volume };
		}

		/// <summary>The decimals a price needs (at most 6).</summary>
		private static int Digits(decimal d)
		{
			// Example: 12.345 stays fractional at k 0, 1 and 2 (12.345, 123.45, 1234.5) and is
			// whole at k 3, so it needs 3 decimals.
			for (int k = 0; k < 6; k++, d *= 10)
			{
				if (d == decimal.Truncate(d))
					return k;
			}
			return 6;
		}

		private void Changed()
		{
			// Series are dropped even while loading, but the repaint and the jump to the last
			// candle wait until loading ends.
			_series = null;
			if (!_loading)
			{
				if (_autoScroll)
					_scrollBack = 0;
				Invalidate();
			}
		}

		/// <summary>The candles' interval; periodic false: the spacing is taken from the candles themselves.</summary>
		public void SetInterval(bool periodic, TimeSpan interval)
		{
			// periodic false stores zero, so SlotTicks falls back to the candles' own spacing.
			TimeSpan span = periodic ? interval : TimeSpan.Zero;
			// Another interval starts at the default zoom (the chart toolbar counts on it).
			if (_interval != TimeSpan.Zero && span != _interval)
			{
				// Example: switching from one-minute to one-hour candles, or from periodic to not,
				// resets zoom and scroll; the first interval set while it is zero does not.
				_zoom = DEFAULT_ZOOM;
				_scrollBack = 0;
			}
			_interval = span;
			Invalidate();
		}

		/// <summary>Called once candles are shown with a volume indicator on the chart (after a load, or when the user adds it).</summary>
		public virtual void OnVolumeAdded()
		{
		}

		private void CheckVolume()
		{
			// Clearing the flag when no area holds a volume indicator lets a later one be
			// announced again.
			if (!_areas.Any(a => a.Indicators.Any(i => i.Type == ChartIndicator.Kind.Volume)))
				_volumeAnnounced = false;
			else if (!_volumeAnnounced && !_loading && _candles.Count > 0)
			{
				_volumeAnnounced = true;
				OnVolumeAdded();
			}
		}

		#endregion

		#region Areas, indicators and lines

		internal IList<IndicatorsArea> Areas
		{
			get { return _areas; }
		}

		/// <summary>The area (with its price axis) at the point; null: none.</summary>
		public IndicatorsArea GetIndicatorsArea(int x, int y)
		{
			// Lays the areas out first so their Bounds match the current size even before a paint.
			LayoutAreas();
			foreach (IndicatorsArea area in _areas)
			{
				Rectangle r = area.Bounds;
				r.Width += AXIS_WIDTH;
				if (r.Contains(x, y))
					return area;
			}
			return null;
		}

		/// <summary>Removes an indicator area with its indicators and lines; the main area stays.</summary>
		public void RemoveIndicatorsArea(IndicatorsArea area)
		{
			// A null area, the main area or an area not in the list is ignored.
			if (area != null && !area.IsMain && _areas.Remove(area))
			{
				_series = null;
				Invalidate();
				CheckVolume();
			}
		}

		/// <summary>A moving average goes over the candles, any other indicator into a new area.</summary>
		internal void AddIndicator(ChartIndicator indicator)
		{
			// Overlays go to _areas[0], the main area; a non-overlay always gets a new area, even
			// when one of the same kind exists.
			if (indicator.IsOverlay)
				_areas[0].Indicators.Add(indicator);
			else
			{
				IndicatorsArea area = new IndicatorsArea(this, false);
				area.Indicators.Add(indicator);
				_areas.Add(area);
			}
			_series = null;
			Invalidate();
			CheckVolume();
		}

		/// <summary>Removes the indicator, and its area when nothing else is left there.</summary>
		internal void RemoveIndicator(IndicatorsArea area, ChartIndicator indicator)
		{
			area.Indicators.Remove(indicator);
			// The main area stays even when it holds no indicators.
			if (!area.IsMain && area.Indicators.Count == 0)
				_areas.Remove(area);
			_series = null;
			Invalidate();
			CheckVolume();
		}

		public void AddHLineToMainArea(LabelPosition labelPosition, bool movable)
		{
			_areas[0].AddHLineToCenter(labelPosition, movable);
		}

		public void AddVLineToMainArea(LabelPosition labelPosition, bool movable)
		{
			_areas[0].AddVLineToCenter(labelPosition, movable);
		}

		internal double RoundPrice(IndicatorsArea area, double value)
		{
			// Main-area prices round to the candles' decimals and other areas to 2; used when a
			// horizontal line is dragged.
			return Math.Round(value, area.IsMain ? _digits : 2);
		}

		#endregion

		#region Geometry

		private int Step
		{
			// Pixels per candle at the current zoom.
			get { return ZoomSteps[_zoom]; }
		}

		private Rectangle PlotRect
		{
			// The candle area runs from x 2 up to the price axis, between the title and the time
			// axis, and is never under 10 pixels either way.
			get { return new Rectangle(2, TITLE_HEIGHT, Math.Max(10, Width - AXIS_WIDTH - 2), Math.Max(10, Height - TITLE_HEIGHT - TIME_HEIGHT)); }
		}

		/// <summary>The x of a candle slot's centre: the last candle shown stands 2.5 slots from the price axis.</summary>
		private float SlotToX(double slot)
		{
			// Example: with PlotRect.Right 500, Step 11, 100 candles and _scrollBack 0, slot 99
			// lands at 472.5 and slot 98 at 461.5; with _scrollBack 3, slot 96 takes 472.5.
			return (float)(PlotRect.Right - (2.5 + _candles.Count - 1 - _scrollBack - slot) * Step);
		}

		private double XToSlot(int x)
		{
			// The fractional inverse of SlotToX; with the figures above, x 472 gives about 98.95.
			return _candles.Count - 1 - _scrollBack - ((PlotRect.Right - x) / (double)Step - 2.5);
		}

		/// <summary>The time between candles: the interval, or the candles' mean spacing.</summary>
		private long SlotTicks()
		{
			// A positive interval wins over the candles' spacing.
			if (_interval > TimeSpan.Zero)
				return _interval.Ticks;
			if (_candles.Count > 1)
				return Math.Max(1, (_candles[_candles.Count - 1].Time - _candles[0].Time) / (_candles.Count - 1));
			return TimeSpan.TicksPerMinute;
		}

		/// <summary>A time as a slot, between the candles around it; outside them by the interval.</summary>
		private double TimeToSlot(long time)
		{
			// Inside the list a time is interpolated between neighbouring candles, so a gap such
			// as a night between sessions still takes one slot; example: candles at 10:00 and
			// 10:05 in slots 4 and 5 put 10:02 at 4.4.
			int n = _candles.Count;
			if (n == 0)
				return 0;
			if (time <= _candles[0].Time)
				return (time - _candles[0].Time) / (double)SlotTicks();
			if (time >= _candles[n - 1].Time)
				return n - 1 + (time - _candles[n - 1].Time) / (double)SlotTicks();
			int lo = 0, hi = n - 1;
			// Narrows to two neighbouring candles, lo not later than time and hi later than it.
			while (hi - lo > 1)
			{
				int mid = (lo + hi) / 2;
				if (_candles[mid].Time <= time)
					lo = mid;
				else
					hi = mid;
			}
			return lo + (time - _candles[lo].Time) / (double)(_candles[hi].Time - _candles[lo].Time);
		}

		private long SlotToTime(double slot)
		{
			int n = _candles.Count;
			if (n == 0)
				return 0;
			// Before the first candle and after the last one the time is extrapolated by
			// SlotTicks, so slot -2 of minute candles is two minutes before the first candle.
			if (slot <= 0)
				return _candles[0].Time + (long)(slot * SlotTicks());
			if (slot >= n - 1)
				return _candles[n - 1].Time + (long)((slot - n + 1) * SlotTicks());
			// Inside the list this inverts TimeToSlot's interpolation between candle i and the
			// next.
			int i = (int)slot;
			return _candles[i].Time + (long)((slot - i) * (_candles[i + 1].Time - _candles[i].Time));
		}

		internal float TimeToX(long time)
		{
			return SlotToX(TimeToSlot(time));
		}

		/// <summary>The time of the candle slot at x.</summary>
		internal long XToTime(int x)
		{
			// Rounding snaps line ends and the cross-hair time to the nearest candle slot.
			return SlotToTime(Math.Round(XToSlot(x)));
		}

		private void ClampScroll()
		{
			// The range is 0 to Count-1; with no candles the upper bound is -1, and Max makes the
			// result 0.
			_scrollBack = Math.Max(0, Math.Min(_scrollBack, _candles.Count - 1));
		}

		/// <summary>Splits the plot among the areas: the main one three parts, each other one part.</summary>
		private void LayoutAreas()
		{
			Rectangle plot = PlotRect;
			// Example: a plot 400 pixels high with the main area and two others gives weights 5
			// and free 392, so the main area gets 235, the second 78 and the last the remaining
			// 79.
			int weights = _areas.Sum(a => a.IsMain ? 3 : 1);
			int free = plot.Height - GAP * (_areas.Count - 1);
			int y = plot.Top;
			for (int i = 0; i < _areas.Count; i++)
			{
				// The last area takes whatever is left, so integer division leaves no strip
				// unused.
				int h = i == _areas.Count - 1 ? plot.Bottom - y : free * (_areas[i].IsMain ? 3 : 1) / weights;
				_areas[i].Bounds = new Rectangle(plot.Left, y, plot.Width, Math.Max(1, h));
				y += h + GAP;
			}
		}

		/// <summary>Lays the areas out, computes the indicators and fits each area's scale to the candles in view.</summary>
		internal void Measure(out int first, out int last)
		{
			LayoutAreas();
			// Series are computed here only after something has set _series to null; they are read
			// by candle index below, and NaN marks a slot with no value.
			if (_series == null)
			{
				_series = new Dictionary<ChartIndicator, List<IndicatorSeries>>();
				foreach (IndicatorsArea area in _areas)
				{
					foreach (ChartIndicator indicator in area.Indicators)
						_series[indicator] = indicator.Calculate(_candles);
				}
			}
			Rectangle plot = PlotRect;
			// Floor and Ceiling include candles that are partly inside the plot; with no candles
			// last is -1, so every loop below is empty.
			first = Math.Max(0, (int)Math.Floor(XToSlot(plot.Left)));
			last = Math.Min(_candles.Count - 1, (int)Math.Ceiling(XToSlot(plot.Right)));
			foreach (IndicatorsArea area in _areas)
			{
				double min = double.MaxValue, max = double.MinValue;
				bool histogram = false, rsi = false;
				// Only the main area takes the candles' lows and highs; overlay series widen the
				// range further.
				for (int i = first; area.IsMain && i <= last; i++)
				{
					min = Math.Min(min, (double)_candles[i].Low);
					max = Math.Max(max, (double)_candles[i].High);
				}
				foreach (ChartIndicator indicator in area.Indicators)
				{
					rsi |= indicator.Type == ChartIndicator.Kind.RSI;
					foreach (IndicatorSeries s in _series[indicator])
					{
						histogram |= s.IsHistogram;
						for (int i = first; i <= last; i++)
						{
							if (!double.IsNaN(s.Values[i]))
							{
								min = Math.Min(min, s.Values[i]);
								max = Math.Max(max, s.Values[i]);
							}
						}
					}
				}
				// An area with RSI always spans 0 to 100, whatever else it holds.
				if (rsi)
				{
					min = 0;
					max = 100;
				}
				else
				{
					// With nothing visible to measure, min stays above max, and 0 to 1 is used
					// instead.
					if (min > max)
					{
						min = 0;
						max = 1;
					}
					// Histograms are drawn from zero, so zero is kept inside the range.
					if (histogram)
					{
						min = Math.Min(min, 0);
						max = Math.Max(max, 0);
					}
					// Example: values from 100 to 120 get a pad of 1, giving 99 to 121; a flat 50
					// also gets 1, because 1% of 50 is under 1.
					double pad = max > min ? (max - min) * 0.05 : Math.Max(1, Math.Abs(max) * 0.01);
					// A histogram with no negative values gets no pad below, so its bars start at
					// the bottom edge.
					if (!histogram || min < 0)
						min -= pad;
					max += pad;
				}
				area.Min = min;
				area.Max = max;
			}
		}

		internal void Measure()
		{
			int first, last;
			Measure(out first, out last);
		}

		#endregion

		#region Painting

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			int first, last;
			// Measured before drawing so area bounds and scales follow the current size, data and
			// scroll.
			Measure(out first, out last);
			DrawTitle(g);
			if (_loading)
			{
				DrawMessage(g, "Загрузка данных...");
				// While loading only the title and a message are drawn.
				return;
			}
			List<int> timeSlots = new List<int>();
			// Labels are kept at least 90 pixels apart: at Step 11, every is ceil(8.2), which is
			// 9.
			int every = Math.Max(1, (int)Math.Ceiling(90.0 / Step));
			for (int i = first; i <= last; i++)
			{
				// Testing the candle index rather than its position keeps each label on the same
				// candle while the view scrolls.
				if (i % every == 0)
					timeSlots.Add(i);
			}
			foreach (IndicatorsArea area in _areas)
				DrawArea(g, area, first, last, timeSlots);
			DrawTimeAxis(g, timeSlots, every);
			if (_candles.Count == 0)
				DrawMessage(g, "Нет данных");
			DrawCross(g);
		}

		private void DrawMessage(Graphics g, string text)
		{
			Rectangle plot = PlotRect;
			SizeF size = g.MeasureString(text, Font);
			g.DrawString(text, Font, Brushes.Gray, plot.Left + (plot.Width - size.Width) / 2, plot.Top + (plot.Height - size.Height) / 2);
		}

		/// <summary>The chart's name, then the candle under the cross-hair (or the last one).</summary>
		private void DrawTitle(Graphics g)
		{
			string text = _chartName ?? "";
			int ix = _candles.Count - 1;
			// With the cross-hair on and the mouse over the plot, the title shows the candle under
			// the mouse; an index off either end leaves only the name.
			if (_cross && PlotRect.Contains(_mouse))
				ix = (int)Math.Round(XToSlot(_mouse.X));
			if (!_loading && ix >= 0 && ix < _candles.Count)
			{
				Candle c = _candles[ix];
				// All four prices use _digits decimals, so 10 and 10.25 print as 10.00 and 10.25.
				string f = "F" + _digits;
				text += string.Format("   {0}   O {1}  H {2}  L {3}  C {4}  V {5}", FormatTime(c.Time), c.Open.ToString(f), c.High.ToString(f),
					c.Low.ToString(f), c.Close.ToString(f), c.Volume.ToString("0.##"));
			}
			g.DrawString(text, Font, Brushes.Black, 2, 2);
		}

		private void DrawArea(Graphics g, IndicatorsArea area, int first, int last, List<int> timeSlots)
		{
			Rectangle r = area.Bounds;
			using (Pen grid = new Pen(GridColor))
			{
				// About one grid line per 35 pixels and at least 3; example: 99 to 121 over 350
				// pixels asks for 2.2, NiceStep makes it 5, and the lines fall on 100, 105 and so
				// on up to 120.
				double step = NiceStep((area.Max - area.Min) / Math.Max(3, r.Height / 35));
				for (double k = Math.Ceiling(area.Min / step); k * step <= area.Max; k++)
				{
					float y = area.ValueToY(k * step);
					g.DrawLine(grid, r.Left, y, r.Right, y);
					// Labels near the area's edges are pushed inside it.
					float labelY = Math.Max(r.Top, Math.Min(r.Bottom - Font.Height, y - Font.Height / 2));
					g.DrawString(Format(area, k * step), Font, Brushes.Black, r.Right + 3, labelY);
				}
				foreach (int i in timeSlots)
					g.DrawLine(grid, SlotToX(i), r.Top, SlotToX(i), r.Bottom);
			}
			g.DrawRectangle(Pens.Gray, r);
			// Clipping keeps candles, series and drawn lines that reach past the area from
			// painting over its neighbours.
			g.SetClip(r);
			// The body is two thirds of a slot; at Step 4 that is 2, and DrawCandles then draws
			// wicks only.
			int body = Math.Max(1, Step * 2 / 3);
			if (area.IsMain)
				DrawCandles(g, area, first, last, body);
			foreach (ChartIndicator indicator in area.Indicators)
			{
				foreach (IndicatorSeries s in _series[indicator])
					DrawSeries(g, area, s, first, last, body);
			}
			using (Pen pen = new Pen(Color.MediumBlue, 1.5f))
			{
				foreach (DrawnLine l in area.DrawLines)
					g.DrawLine(pen, TimeToX(l.Time1), area.ValueToY(l.Price1), TimeToX(l.Time2), area.ValueToY(l.Price2));
				if (_newLine != null && _actionArea == area)
					g.DrawLine(pen, TimeToX(_newLine.Time1), area.ValueToY(_newLine.Price1), TimeToX(_newLine.Time2), area.ValueToY(_newLine.Price2));
			}
			g.ResetClip();
			// Drawn after ResetClip because their tags sit in the price-axis strip, outside the
			// area.
			foreach (LineWithLabel line in area.Lines)
				DrawLine(g, area, line);
			if (area.Indicators.Count > 0)
			{
				string names = string.Join(", ", area.Indicators.Select(i => i.ToString()).ToArray());
				SizeF size = g.MeasureString(names, Font);
				// A white box keeps the indicator names readable over the grid and the candles.
				g.FillRectangle(Brushes.White, r.Left + 1, r.Top + 1, size.Width + 4, size.Height + 2);
				g.DrawString(names, Font, Brushes.DimGray, r.Left + 3, r.Top + 2);
			}
		}

		private void DrawCandles(Graphics g, IndicatorsArea area, int first, int last, int body)
		{
			using (Pen up = new Pen(UpColor), down = new Pen(DownColor))
			using (Brush upFill = new SolidBrush(UpColor), downFill = new SolidBrush(DownColor))
			{
				for (int i = first; i <= last; i++)
				{
					Candle c = _candles[i];
					// A candle closing at its open counts as rising.
					bool rise = c.Close >= c.Open;
					// Rounding puts the wick on a whole pixel.
					float x = (float)Math.Round(SlotToX(i));
					float yo = area.ValueToY((double)c.Open), yc = area.ValueToY((double)c.Close);
					g.DrawLine(rise ? up : down, x, area.ValueToY((double)c.High), x, area.ValueToY((double)c.Low));
					// Bodies are at least 1 pixel high, so a candle whose open equals its close
					// still shows a bar.
					if (body >= 3)
						g.FillRectangle(rise ? upFill : downFill, x - body / 2, Math.Min(yo, yc), body, Math.Max(1, Math.Abs(yo - yc)));
				}
			}
		}

		private void DrawSeries(Graphics g, IndicatorsArea area, IndicatorSeries s, int first, int last, int body)
		{
			using (Pen pen = new Pen(s.Color, 1.5f))
			using (Brush fill = new SolidBrush(s.Color))
			{
				float zero = area.ValueToY(0);
				PointF prev = PointF.Empty;
				bool hasPrev = false;
				// One slot past each end of the view so lines run to the area's edges, but never
				// past the series' last value.
				for (int i = Math.Max(0, first - 1); i <= Math.Min(last + 1, s.Values.Length - 1); i++)
				{
					double v = s.Values[i];
					if (double.IsNaN(v))
					{
						// A NaN breaks the line, so no segment bridges a gap.
						hasPrev = false;
						continue;
					}
					PointF p = new PointF(SlotToX(i), area.ValueToY(v));
					if (s.IsHistogram)
						g.FillRectangle(fill, p.X - body / 2, Math.Min(p.Y, zero), body, Math.Max(1, Math.Abs(p.Y - zero)));
					else if (hasPrev)
						g.DrawLine(pen, prev, p);
					prev = p;
					hasPrev = true;
				}
			}
		}

		private void DrawLine(Graphics g, IndicatorsArea area, LineWithLabel line)
		{
			Rectangle r = area.Bounds;
			using (Pen pen = new Pen(LineColor))
			{
				if (line.IsHorizontal)
				{
					float y = area.ValueToY(line.Price);
					// A line whose price or time falls outside the area is skipped whole, tag
					// included.
					if (y < r.Top || y > r.Bottom)
						return;
					g.DrawLine(pen, r.Left, y, r.Right, y);
					// A right-labelled horizontal line puts its tag in the price-axis strip; a
					// left-labelled one puts it just inside the area.
					DrawTag(g, Format(area, line.Price), line.LabelPosition == LabelPosition.LP_RIGHT ? r.Right + 1 : r.Left + 1, y, false);
				}
				else
				{
					float x = TimeToX(line.Time);
					if (x < r.Left || x > r.Right)
						return;
					g.DrawLine(pen, x, r.Top, x, r.Bottom);
					string text = FormatTime(line.Time);
					float w = g.MeasureString(text, Font).Width;
					float left = line.LabelPosition == LabelPosition.LP_RIGHT ? x + 1 : x - w - 1;
					// The time tag sits at the bottom of the area, held inside it, on the side of
					// the line that LabelPosition picks.
					DrawTag(g, text, Math.Max(r.Left + 1, Math.Min(r.Right - w - 1, left)), r.Bottom - Font.Height, true);
				}
			}
		}

		/// <summary>A label on a filled box: left edge at x, centred on y (top at y when atTop).</summary>
		private void DrawTag(Graphics g, string text, float x, float y, bool atTop)
		{
			SizeF size = g.MeasureString(text, Font);
			float top = atTop ? y : y - size.Height / 2;
			g.FillRectangle(Brushes.DarkOrange, x, top, size.Width, size.Height);
			g.DrawString(text, Font, Brushes.White, x, top);
		}

		private void DrawTimeAxis(Graphics g, List<int> timeSlots, int every)
		{
			Rectangle plot = PlotRect;
			foreach (int i in timeSlots)
			{
				DateTime t = new DateTime(_candles[i].Time);
				string text;
				// From one day upward only the date is shown; otherwise the date appears on the
				// first label and wherever the day changed since the previous label, which is slot
				// i - every because labels fall on multiples of every.
				if (_interval >= TimeSpan.FromDays(1))
					text = t.ToString("dd.MM.yy");
				else if (i < every || new DateTime(_candles[i - every].Time).Date != t.Date)
					text = t.ToString("dd.MM HH:mm");
				else
					text = t.ToString("HH:mm");
				float x = SlotToX(i);
				g.DrawLine(Pens.Gray, x, plot.Bottom, x, plot.Bottom + 3);
				g.DrawString(text, Font, Brushes.Black, x - g.MeasureString(text, Font).Width / 2, plot.Bottom + 4);
			}
		}

		private void DrawCross(Graphics g)
		{
			if (!_cross || _candles.Count == 0)
				return;
			// Nothing is drawn while the mouse is over an axis or a gap, outside every area.
			IndicatorsArea area = _areas.FirstOrDefault(a => a.Bounds.Contains(_mouse));
			if (area == null)
				return;
			// The vertical line snaps to the nearest candle slot and crosses the whole plot; the
			// horizontal one stays in the area under the mouse, at the exact pointer height.
			double slot = Math.Round(XToSlot(_mouse.X));
			float x = SlotToX(slot);
			Rectangle plot = PlotRect;
			using (Pen pen = new Pen(Color.DimGray))
			{
				pen.DashStyle = DashStyle.Dash;
				g.DrawLine(pen, x, plot.Top, x, plot.Bottom);
				g.DrawLine(pen, area.Bounds.Left, _mouse.Y, area.Bounds.Right, _mouse.Y);
			}
			// The value tag sits in the price-axis strip and the time tag in the time-axis strip.
			string value = Format(area, area.YToValue(_mouse.Y));
			SizeF size = g.MeasureString(value, Font);
			g.FillRectangle(Brushes.DimGray, area.Bounds.Right + 1, _mouse.Y - size.Height / 2, size.Width, size.Height);
			g.DrawString(value, Font, Brushes.White, area.Bounds.Right + 1, _mouse.Y - size.Height / 2);
			string time = FormatTime(SlotToTime(slot));
			size = g.MeasureString(time, Font);
			g.FillRectangle(Brushes.DimGray, x - size.Width / 2, plot.Bottom + 2, size.Width, size.Height);
			g.DrawString(time, Font, Brushes.White, x - size.Width / 2, plot.Bottom + 2);
		}

		/// <summary>A round step (1, 2 or 5 times a power of ten) not under raw.</summary>
		private static double NiceStep(double raw)
		{
			// Written as !(raw > 0) so that zero, negative values and NaN all give 1.
			if (!(raw > 0))
				return 1;
			// Example: raw 2.2 gives exp 1 and f 2.2, so the step is 5; raw 0.037 gives exp 0.01
			// and f 3.7, so the step is 0.05.
			double exp = Math.Pow(10, Math.Floor(Math.Log10(raw)));
			double f = raw / exp;
			return (f <= 1 ? 1 : f <= 2 ? 2 : f <= 5 ? 5 : 10) * exp;
		}

		private string Format(IndicatorsArea area, double value)
		{
			if (area.IsMain)
				return value.ToString("F" + _digits);
			double abs = Math.Abs(value);
			// Other areas abbreviate: 2500000 prints as 2.5M, 25000 as 25K, and 9999 is printed
			// unchanged.
			if (abs >= 1e6)
				return (value / 1e6).ToString("0.##") + "M";
			if (abs >= 1e4)
				return (value / 1e3).ToString("0.##") + "K";
			return value.ToString("0.##");
		}

		private string FormatTime(long ticks)
		{
			// Negative ticks, which extrapolating before the first candle can give, are clamped to
			// zero because DateTime rejects them.
			DateTime t = new DateTime(Math.Max(0, ticks));
			// Candles of a day or longer need no time of day.
			return t.ToString(_interval >= TimeSpan.FromDays(1) ? "dd.MM.yyyy" : "dd.MM.yy HH:mm");
		}

		#endregion

		#region Mouse

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Taking focus lets the chart receive wheel events after a click.
			if (!Focused)
				Focus();
			_mouse = e.Location;
			if (e.Button == MouseButtons.Right)
			{
				if (ChartRightMouseDown != null)
					ChartRightMouseDown(this, new ChartMouseDownEventArgs(e.X, e.Y));
				// Right presses only raise ChartRightMouseDown; the chart's own modes start only
				// on left presses.
				return;
			}
			if (e.Button != MouseButtons.Left)
				return;
			if (ChartLeftMouseDown != null)
				ChartLeftMouseDown(this, new ChartMouseDownEventArgs(e.X, e.Y));
			// Makes area bounds and scales current before hit-testing and converting the press
			// point.
			Measure();
			IndicatorsArea area = _areas.FirstOrDefault(a => a.Bounds.Contains(e.Location));
			LineWithLabel line = area == null ? null : area.GetLine(e.X, e.Y);
			_actionArea = area;
			// Drawing mode comes before dragging a line and needs at least one candle for XToTime;
			// a press that starts neither mode pans.
			if (_drawing && area != null && _candles.Count > 0)
			{
				long t = XToTime(e.X);
				double p = area.YToValue(e.Y);
				_newLine = new DrawnLine { Time1 = t, Price1 = p, Time2 = t, Price2 = p };
			}
			else if (line != null && line.Movable)
				_dragLine = line;
			else
			{
				_panX = e.X;
				_panScroll = _scrollBack;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			_mouse = e.Location;
			if (_newLine != null)
			{
				_newLine.Time2 = XToTime(e.X);
				_newLine.Price2 = _actionArea.YToValue(e.Y);
			}
			else if (_dragLine != null)
			{
				if (_dragLine.IsHorizontal)
					_dragLine.Price = RoundPrice(_actionArea, _actionArea.YToValue(e.Y));
				else
					_dragLine.Time = XToTime(e.X);
			}
			else if (_panX >= 0)
			{
				int scroll = _scrollBack;
				// Dragging right raises _scrollBack and reveals earlier candles; example: with
				// Step 11, a 25-pixel drag moves two candles, since the division truncates.
				_scrollBack = _panScroll + (e.X - _panX) / Step;
				ClampScroll();
				// No repaint when the scroll did not change and no cross-hair needs moving.
				if (scroll == _scrollBack && !_cross)
					return;
			}
			else if (!_cross)
				return;
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// A new line is kept only if its ends are more than 3 pixels apart across or down, so
			// a plain click adds nothing.
			if (_newLine != null && (Math.Abs(TimeToX(_newLine.Time1) - TimeToX(_newLine.Time2)) > 3 ||
				Math.Abs(_actionArea.ValueToY(_newLine.Price1) - _actionArea.ValueToY(_newLine.Price2)) > 3))
				_actionArea.DrawLines.Add(_newLine);
			// Every release ends whichever mode the press started.
			_newLine = null;
			_dragLine = null;
			_panX = -1;
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			// Moving off the control hides the cross-hair and makes the title show the last candle
			// again.
			_mouse = new Point(-1, -1);
			if (_cross)
				Invalidate();
		}

		/// <summary>The wheel scrolls: up to earlier candles.</summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			// Three candles per wheel event, whatever the size of Delta.
			_scrollBack += e.Delta > 0 ? 3 : -3;
			ClampScroll();
			Invalidate();
		}

		#endregion

		#region Settings

		/// <summary>Writes the zoom, auto-scroll, interval, areas with their indicators and lines as a child element of node.</summary>
		public virtual void SaveSettings(XmlNode node)
		{
			// node may be the document itself, which has no OwnerDocument.
			XmlDocument doc = node as XmlDocument ?? node.OwnerDocument;
			XmlNode old = node.SelectSingleNode(SETTINGS);
			if (old != null)
				node.RemoveChild(old);
			XmlElement root = doc.CreateElement(SETTINGS);
			// Numbers are written in the invariant culture so they read back the same under any
			// locale.
			root.SetAttribute("Zoom", Str(_zoom));
			root.SetAttribute("AutoScroll", Str(_autoScroll ? 1 : 0));
			root.SetAttribute("Interval", Str(_interval.Ticks));
			foreach (IndicatorsArea area in _areas)
			{
				XmlElement a = Child(root, "Area");
				a.SetAttribute("Main", Str(area.IsMain ? 1 : 0));
				foreach (ChartIndicator indicator in area.Indicators)
				{
					XmlElement i = Child(a, "Indicator");
					i.SetAttribute("Name", indicator.Type.ToString());
					i.SetAttribute("Period", Str(indicator.Period));
				}
				foreach (LineWithLabel line in area.Lines)
				{
					XmlElement l = Child(a, "Line");
					l.SetAttribute("Horizontal", Str(line.IsHorizontal ? 1 : 0));
					l.SetAttribute("Price", Str(line.Price));
					l.SetAttribute("Time", Str(line.Time));
					l.SetAttribute("Label", line.LabelPosition.ToString());
					l.SetAttribute("Movable", Str(line.Movable ? 1 : 0));
				}
				foreach (DrawnLine line in area.DrawLines)
				{
					XmlElement l = Child(a, "DrawLine");
					l.SetAttribute("Time1", Str(line.Time1));
					l.SetAttribute("Price1", Str(line.Price1));
					l.SetAttribute("Time2", Str(line.Time2));
					l.SetAttribute("Price2", Str(line.Price2));
				}
			}
			node.AppendChild(root);
		}

		/// <summary>Reads what SaveSettings wrote; without it the chart keeps its settings.</summary>
		public virtual void LoadSettings(XmlNode node)
		{
			XmlElement root = node == null ? null : node.SelectSingleNode(SETTINGS) as XmlElement;
			if (root == null)
				return;
			// Clamped to ZoomSteps; a missing Zoom reads as 0, the smallest step.
			_zoom = Math.Max(0, Math.Min(ZoomSteps.Length - 1, (int)Num(root, "Zoom")));
			// Set through the property, so auto-scroll on also jumps to the last candle.
			EnableAutoScroll = Num(root, "AutoScroll") != 0;
			// A missing Interval reads as zero, meaning non-periodic.
			_interval = TimeSpan.FromTicks(Ticks(root, "Interval"));
			_areas.Clear();
			foreach (XmlElement a in root.SelectNodes("Area"))
			{
				// Only the first area can be main; a later area marked main is loaded as an
				// ordinary one.
				IndicatorsArea area = new IndicatorsArea(this, Num(a, "Main") != 0 && _areas.Count == 0);
				foreach (XmlElement i in a.SelectNodes("Indicator"))
				{
					ChartIndicator indicator = ChartIndicator.Create(i.GetAttribute("Name"), (int)Num(i, "Period"));
					// Overlays are kept only in the main area and other indicators only outside
					// it; an indicator for which Create returns null is skipped.
					if (indicator != null && indicator.IsOverlay == area.IsMain)
						area.Indicators.Add(indicator);
				}
				foreach (XmlElement l in a.SelectNodes("Line"))
				{
					LabelPosition position = l.GetAttribute("Label") == LabelPosition.LP_LEFT.ToString() ? LabelPosition.LP_LEFT : LabelPosition.LP_RIGHT;
					area.Lines.Add(new LineWithLabel(Num(l, "Horizontal") != 0, Num(l, "Price"), Ticks(l, "Time"), position, Num(l, "Movable") != 0));
				}
				foreach (XmlElement l in a.SelectNodes("DrawLine"))
				{
					area.DrawLines.Add(new DrawnLine
					{
						Time1 = Ticks(l, "Time1"), Price1 = Num(l, "Price1"), Time2 = Ticks(l, "Time2"), Price2 = Num(l, "Price2")
					});
				}
				// A non-main area left with no indicators is dropped, its lines with it.
				if (area.IsMain || area.Indicators.Count > 0)
					_areas.Add(area);
			}
			// A main area is put first when the XML had none.
			if (_areas.Count == 0 || !_areas[0].IsMain)
				_areas.Insert(0, new IndicatorsArea(this, true));
			_series = null;
			Invalidate();
		}

		private static XmlElement Child(XmlElement parent, string name)
		{
			return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
		}

		private static string Str(IConvertible value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		private static double Num(XmlElement e, string name)
		{
			double value;
			// A missing or unreadable attribute reads as 0.
			return double.TryParse(e.GetAttribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		private static long Ticks(XmlElement e, string name)
		{
			long value;
			// Ticks are parsed as a long rather than through Num, because a double cannot hold
			// every 18-digit tick value exactly.
			return long.TryParse(e.GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		#endregion
	}
}
