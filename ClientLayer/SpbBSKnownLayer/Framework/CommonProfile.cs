using System;
using System.Globalization;

namespace SpbBSKnownLayer.Framework
{
	/// <summary>
	/// Converts the values kept in the XML settings files to and from text.
	/// </summary>
	public static class CommonProfile
	{
		public static string BooleanToString(bool value)
		{
			return value ? "true" : "false";
		}

		/// <summary>
		/// True for "true", "1" and the word Yes in either language (ResourceStrings.STRING_YES, which the
		/// MetaStock defaults store); anything else is false.
		/// </summary>
		public static bool ToBoolean(string value)
		{
			if (value == null)
				return false;
			switch (value.Trim().ToLowerInvariant())
			{
				case "true":
				case "1":
				case "yes":
				case "да":
					return true;
			}
			return false;
		}

		public static string GuidToString(Guid value)
		{
			return value.ToString();
		}

		public static Guid ToGuid(string value)
		{
			return new Guid(value.Trim());
		}

		public static int ToInt(string value)
		{
			return int.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}
	}
}
