using BSChartControl.ChartElements;

namespace BSChartControl.ManageIndicators
{
	/// <summary>What a right click on the chart hit: the area, a line in it, or a drawn line's index (-1: none).</summary>
	public class SelectedObjects
	{
		public IndicatorsArea _indArea;
		public LineWithLabel _line;
		public int _selectedDrawLineIx = -1;
	}
}
