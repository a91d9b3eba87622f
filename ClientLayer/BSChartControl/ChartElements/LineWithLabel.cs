using BSChartTypes;

namespace BSChartControl.ChartElements
{
	/// <summary>A horizontal line at a price or a vertical line at a time, with its value written on a label.</summary>
	public class LineWithLabel
	{
		internal LineWithLabel(bool isHorizontal, double price, long time, LabelPosition labelPosition, bool movable)
		{
			IsHorizontal = isHorizontal;
			Price = price;
			Time = time;
			LabelPosition = labelPosition;
			Movable = movable;
		}

		internal bool IsHorizontal { get; private set; }
		/// <summary>A horizontal line's price.</summary>
		internal double Price { get; set; }
		/// <summary>A vertical line's time (ticks).</summary>
		internal long Time { get; set; }
		internal LabelPosition LabelPosition { get; private set; }
		/// <summary>The user may drag the line with the mouse.</summary>
		internal bool Movable { get; private set; }
	}

	/// <summary>A line the user drew from one (time, price) point to another.</summary>
	internal class DrawnLine
	{
		public long Time1, Time2;
		public double Price1, Price2;
	}
}
