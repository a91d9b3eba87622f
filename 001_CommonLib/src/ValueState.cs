namespace CommonLib
{
	/// <summary>
	/// Summary description for ValueState.
	/// </summary>
  public enum ValueState
  {
    /// <summary>
    /// Direction of the last change of a value.
    /// </summary>
    Up,
    Down,
    Nothing
  }
}
