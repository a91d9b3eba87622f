namespace MelraVan
{
	/// <summary>
	/// Indexes of the status-bar icons in MainForm's image list (err.ico, emptyIcon.ico, msg.ico).
	/// </summary>
	public enum IconIndex
	{
		ErrIconIndex = 12,
		IEmptyStatusIconIndex = 13,
		MsgIconIndex = 31
	}
}
