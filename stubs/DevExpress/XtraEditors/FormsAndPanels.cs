// Stand-in for DevExpress.XtraEditors forms, buttons, panels and message box of the DevExpress
// WinForms suite, built on Form, Button, Panel, GroupBox and Label.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
	public enum NavigatorButtonsTextLocation { None, Center, Begin, End }

	public class XtraForm : Form
	{
		private readonly UserLookAndFeel _lookAndFeel = new UserLookAndFeel();
		private bool _loaded;

		public UserLookAndFeel LookAndFeel { get { return _lookAndFeel; } }

		private bool _shown;
		private bool? _showInTaskbar;

		/// <summary>Mono raises Load again when a handle-recreating property is set during Load; the
		/// form loads once, as on Windows.</summary>
		protected override void OnLoad(EventArgs e)
		{
			if (_loaded)
				return;
			_loaded = true;
			base.OnLoad(e);
		}

		/// <summary>Set before the form is first shown, the value waits for Shown: Mono's handle
		/// recreation at that point leaves the old window on the screen.</summary>
		public new bool ShowInTaskbar
		{
			get { return _showInTaskbar ?? base.ShowInTaskbar; }
			set
			{
				if (IsHandleCreated && !_shown)
					_showInTaskbar = value;
				else
					base.ShowInTaskbar = value;
			}
		}

		protected override void OnShown(EventArgs e)
		{
			_shown = true;
			if (_showInTaskbar.HasValue)
			{
				// An MDI container keeps its handle (Mono's recreation leaves its MDI area unpainted): the flag
				// goes to the window style only.
				FieldInfo flag = typeof(Form).GetField("show_in_taskbar", BindingFlags.NonPublic | BindingFlags.Instance);
				if (IsMdiContainer && flag != null)
				{
					flag.SetValue(this, _showInTaskbar.Value);
					UpdateStyles();
				}
				else
					base.ShowInTaskbar = _showInTaskbar.Value;
			}
			_showInTaskbar = null;
			base.OnShown(e);
		}
	}

	/// <summary>Message box; returns the button the user pressed.</summary>
	public static class XtraMessageBox
	{
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(text, caption, buttons, icon);
		}

		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(owner, text, caption, buttons, icon);
		}
	}

	public class SimpleButton : Button
	{
		private readonly AppearanceObject _appearance = new AppearanceObject();
		private BorderStyles _buttonStyle;

		public SimpleButton()
		{
			_appearance.Changed += delegate
			{
				if (_appearance.Options.UseBackColor && !_appearance.BackColor.IsEmpty)
				{
					UseVisualStyleBackColor = false;
					BackColor = _appearance.BackColor;
				}
				if (_appearance.Options.UseForeColor && !_appearance.ForeColor.IsEmpty)
					ForeColor = _appearance.ForeColor;
				if (_appearance.Options.UseFont && _appearance.Font != null)
					Font = _appearance.Font;
				Invalidate();
			};
		}

		public AppearanceObject Appearance { get { return _appearance; } }

		public BorderStyles ButtonStyle
		{
			get { return _buttonStyle; }
			set
			{
				_buttonStyle = value;
				FlatStyle = value == BorderStyles.Flat || value == BorderStyles.UltraFlat || value == BorderStyles.HotFlat
					? FlatStyle.Flat : FlatStyle.Standard;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (!_appearance.BackColor2.IsEmpty && _appearance.Options.UseBackColor)
			{
				// A gradient background: fill inside the border, then redraw the caption.
				Rectangle r = Rectangle.Inflate(ClientRectangle, -3, -3);
				_appearance.FillBackground(e.Graphics, r);
				TextRenderer.DrawText(e.Graphics, Text, Font, r, Enabled ? ForeColor : SystemColors.GrayText,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
			}
		}
	}

	/// <summary>Panel with a DevExpress border style and a (gradient) background appearance.</summary>
	public class PanelControl : Panel, ISupportInitialize
	{
		private readonly AppearanceObject _appearance = new AppearanceObject();
		private BorderStyles _borderStyle;

		public PanelControl()
		{
			base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			_appearance.Changed += delegate { Invalidate(); };
		}

		public AppearanceObject Appearance { get { return _appearance; } }

		public new BorderStyles BorderStyle
		{
			get { return _borderStyle; }
			set
			{
				_borderStyle = value;
				base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None
					: value == BorderStyles.Style3D ? System.Windows.Forms.BorderStyle.Fixed3D : System.Windows.Forms.BorderStyle.FixedSingle;
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (!_appearance.FillBackground(e.Graphics, ClientRectangle))
				base.OnPaintBackground(e);
		}

		public void BeginInit() { }
		public void EndInit() { }
	}

	public class GroupControl : GroupBox, ISupportInitialize
	{
		private bool _showCaption = true;

		public bool ShowCaption
		{
			get { return _showCaption; }
			set { _showCaption = value; Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (_showCaption)
			{
				base.OnPaint(e);
				return;
			}
			Rectangle r = ClientRectangle;
			r.Width--;
			r.Height--;
			e.Graphics.DrawRectangle(SystemPens.ControlDark, r);
		}

		public void BeginInit() { }
		public void EndInit() { }
	}

	public class LabelControl : Label
	{
		private readonly AppearanceObject _appearance = new AppearanceObject();

		public LabelControl()
		{
			_appearance.Changed += delegate
			{
				if (_appearance.Options.UseBackColor)
					BackColor = _appearance.BackColor;
				if (_appearance.Options.UseForeColor && !_appearance.ForeColor.IsEmpty)
					ForeColor = _appearance.ForeColor;
			};
		}

		public AppearanceObject Appearance { get { return _appearance; } }
	}
}
