/*
 * Declares twelve public setting-object values, numbered from zero in declaration order, so
 * reordering them changes their integer values.
 */
namespace CommonLib
{
	/// <summary>
	/// Summary description for AllSettingObject.
	/// </summary>
	public enum AllSettingObject
	{
		NewOrders,
		MyOrders,
		QuotInc,
		QuotDec,
		MyOrder_active,
		MyOrder_noactive,
		MyOrder_exec,
    CondOrder_active,
    CondOrder_error,
    CondOrder_exec,
    BkSellOrder,
    BkBuyOrder
	}
}
