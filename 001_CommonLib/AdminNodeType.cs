namespace CommonLib
{
	/// <summary>
	/// Base of a gateway module's node types in the administration tree (CalraNor.CustomAdminNodeType
	/// adds the values, offset by the seed the tree gives the module).
	/// </summary>
	public class AdminNodeType
	{
	}
}
