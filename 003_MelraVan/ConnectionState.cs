namespace MelraVan
{
	/// <summary>
	/// State of the connection to the server, shown in the status bar.
	/// </summary>
	public enum ConnectionState
	{
		Connected,
		Disconnected
	}
}
