// Stand-in for DevExpress.Utils (appearance and format helpers) of the DevExpress WinForms suite.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DevExpress.Utils
{
	/// <summary>
	/// Holds appearance and format settings as plain values. Setting BackColor, ForeColor or Font
	/// also sets the matching Use flag, and each flag, gradient or alignment change raises Changed
	/// so the owner can react. FillBackground paints a solid or gradient fill with GDI+ brushes.
	/// FormatInfo turns a value into text with its format string, and gives "" for null or DBNull.
	/// </summary>
	public enum DefaultBoolean { True, False, Default }
	public enum FormatType { None, Numeric, DateTime, Custom }
	public enum HorzAlignment { Default, Near, Center, Far }
	public enum ToolTipIconType { None, Application, Asterisk, Error, Exclamation, Hand, Information, Question, Warning, WindowsLogo }

	/// <summary>Colours, font and gradient of an element; owners apply them on Changed.</summary>
	public class AppearanceObject
	{
		private Color _backColor = Color.Empty, _backColor2 = Color.Empty, _foreColor = Color.Empty;
		private Font _font;
		private LinearGradientMode _gradientMode = LinearGradientMode.Horizontal;
		private AppearanceOptions _options;
		private TextOptions _textOptions;

		internal event EventHandler Changed;

		public AppearanceObject()
		{
			_options = new AppearanceOptions(this);
			_textOptions = new TextOptions(this);
		}

		public Color BackColor { get { return _backColor; } set { _backColor = value; _options.UseBackColor = !value.IsEmpty; } }
		public Color BackColor2 { get { return _backColor2; } set { _backColor2 = value; OnChanged(); } }
		public Color ForeColor { get { return _foreColor; } set { _foreColor = value; _options.UseForeColor = !value.IsEmpty; } }
		public Font Font { get { return _font; } set { _font = value; _options.UseFont = value != null; } }
		public LinearGradientMode GradientMode { get { return _gradientMode; } set { _gradientMode = value; OnChanged(); } }
		public int FontSizeDelta { get; set; }
		public FontStyle FontStyleDelta { get; set; }
		public Image Image { get; set; }
		public AppearanceOptions Options { get { return _options; } }
		public TextOptions TextOptions { get { return _textOptions; } }

		internal void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		/// <summary>Fills rect with BackColor, or with the BackColor→BackColor2 gradient when both are set.</summary>
		internal bool FillBackground(Graphics g, Rectangle rect)
		{
			if (!_options.UseBackColor || _backColor.IsEmpty || rect.Width <= 0 || rect.Height <= 0)
				return false;
			if (_backColor2.IsEmpty || _backColor2 == _backColor)
			{
				using (SolidBrush b = new SolidBrush(_backColor))
					g.FillRectangle(b, rect);
			}
			else
			{
				using (LinearGradientBrush b = new LinearGradientBrush(rect, _backColor, _backColor2, _gradientMode))
					g.FillRectangle(b, rect);
			}
			return true;
		}
	}

	public class AppearanceOptions
	{
		private readonly AppearanceObject _owner;
		private bool _useBackColor, _useForeColor, _useFont, _useTextOptions;

		internal AppearanceOptions(AppearanceObject owner) { _owner = owner; }

		public bool UseBackColor { get { return _useBackColor; } set { _useBackColor = value; _owner.OnChanged(); } }
		public bool UseForeColor { get { return _useForeColor; } set { _useForeColor = value; _owner.OnChanged(); } }
		public bool UseFont { get { return _useFont; } set { _useFont = value; _owner.OnChanged(); } }
		public bool UseTextOptions { get { return _useTextOptions; } set { _useTextOptions = value; _owner.OnChanged(); } }
	}

	public class TextOptions
	{
		private readonly AppearanceObject _owner;
		private HorzAlignment _hAlignment;

		internal TextOptions(AppearanceObject owner) { _owner = owner; }

		public HorzAlignment HAlignment { get { return _hAlignment; } set { _hAlignment = value; _owner.OnChanged(); } }
	}

	/// <summary>Display format of an editor value.</summary>
	public class FormatInfo
	{
		public string FormatString { get; set; }
		public FormatType FormatType { get; set; }

		internal string Format(object value)
		{
			if (value == null || value is DBNull)
				return "";
			IFormattable f = value as IFormattable;
			if (FormatType != FormatType.None && f != null && !string.IsNullOrEmpty(FormatString))
			{
				string fmt = FormatString.IndexOf('{') >= 0 ? null : FormatString;
				return fmt != null ? f.ToString(fmt, null) : string.Format(FormatString, value);
			}
			return value.ToString();
		}
	}
}
