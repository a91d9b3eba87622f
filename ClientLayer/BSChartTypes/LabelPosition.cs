namespace BSChartTypes
{
	/// <summary>Where a line's label stands: at the left or the right end of a horizontal line, left or right of a vertical one.</summary>
	public enum LabelPosition
	{
		LP_LEFT,
		LP_RIGHT
	}
}
