using System;
using System.Collections.Generic;

namespace SpbBSKnownLayer.Framework
{
	/// <summary>
	/// The interface language chosen at start (ClientBaseSettings.Culture). ResourceStrings answer in it,
	/// and Localize translates the menu names of Components.xml.
	/// </summary>
	public class SpbBSLocalizer
	{
		public enum LANGUAGE
		{
			RUS,
			LANGUAGE_ENGLISH
		}

		/// <summary>
		/// Menu names as written in Components.xml (language-neutral keys) with their Russian and English
		/// captions. A name not listed is shown as written.
		/// </summary>
		private static readonly Dictionary<string, string[]> _menuNames = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
		{
			{ "Trading", new string[] { "Торговля", "Trading" } }
		};

		private readonly LANGUAGE _language;

		public SpbBSLocalizer(LANGUAGE language)
		{
			_language = language;
		}

		public LANGUAGE Language
		{
			get { return _language; }
		}

		public string Localize(string name)
		{
			string[] texts;
			if (name == null || !_menuNames.TryGetValue(name, out texts))
				return name;
			return _language == LANGUAGE.RUS ? texts[0] : texts[1];
		}
	}
}
