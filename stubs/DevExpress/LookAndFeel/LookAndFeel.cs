// Stand-in for DevExpress.LookAndFeel and DevExpress.Skins of the DevExpress WinForms suite:
// the look-and-feel settings are kept, no skins are drawn.
using System;
using System.Collections.Generic;

namespace DevExpress.LookAndFeel
{
	public class UserLookAndFeel
	{
		private static readonly UserLookAndFeel _default = new UserLookAndFeel();
		private string _skinName = "Caramel";

		public static UserLookAndFeel Default { get { return _default; } }

		public string SkinName { get { return _skinName; } set { _skinName = value ?? ""; } }
		public bool UseDefaultLookAndFeel { get; set; }
		internal bool UseSkin { get; private set; }

		public void SetSkinStyle(string skinName)
		{
			SkinName = skinName;
			UseSkin = true;
		}

		public void SetDefaultStyle()
		{
			UseSkin = false;
		}
	}
}

namespace DevExpress.Skins
{
	public class SkinContainer
	{
		internal SkinContainer(string name) { SkinName = name; }
		public string SkinName { get; private set; }
	}

	/// <summary>The registered skins; the stand-in draws none, so the list is empty.</summary>
	public class SkinManager
	{
		private static readonly SkinManager _default = new SkinManager();
		private readonly List<SkinContainer> _skins = new List<SkinContainer>();

		public static SkinManager Default { get { return _default; } }
		public IList<SkinContainer> Skins { get { return _skins; } }
	}
}
