namespace CommonLib
{
	/// <summary>
	/// Summary description for Enums.
	/// </summary>
	internal enum PanelSetting
	{
		/// <summary>
		/// Keys used for panel settings.
		/// </summary>
		Name,
		SettingObjects
	}

	internal enum SettingObject
	{
		Name,
		ColorProperties
	}

	/// <summary>
	/// Color properties kept for a setting object.
	/// </summary>
	internal enum ColorType
	{
		BackColor,
		BackColor1,
		GradientMode
	}
}
