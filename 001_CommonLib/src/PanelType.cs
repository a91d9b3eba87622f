namespace CommonLib
{
	/// <summary>
	/// Summary description for PanelType.
	/// </summary>
	public enum PanelType
	{
		/// <summary>
		/// Kinds of panels that can take settings.
		/// </summary>
		Orders,
		Quotations,
		MyOrders,
    CondOrders
	}
}
