// Stand-in for the DevExpress.XtraEditors text editors (TextEdit, MemoEdit, CalcEdit, SpinEdit)
// of the DevExpress WinForms suite, built on TextBox and NumericUpDown.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	/// <summary>Shared tooltip for the editors' ToolTip property.</summary>
	internal static class EditorToolTip
	{
		private static ToolTip _tip;

		internal static void Set(Control c, string text)
		{
			if (_tip == null)
				_tip = new ToolTip();
			_tip.SetToolTip(c, text);
		}
	}

	/// <summary>Text editor. Typing raises EditValueChanging (cancel restores the old text) and then EditValueChanged.</summary>
	public class TextEdit : TextBox
	{
		private readonly RepositoryItemTextEdit _properties;
		private string _lastText = "";
		private bool _silent;

		public TextEdit() : this(new RepositoryItemTextEdit()) { }

		internal TextEdit(RepositoryItemTextEdit properties)
		{
			_properties = properties;
			_properties.Changed += delegate { ApplyProperties(); };
		}

		public RepositoryItemTextEdit Properties { get { return _properties; } }

		public event EventHandler EditValueChanged;
		public event ChangingEventHandler EditValueChanging;

		public virtual object EditValue
		{
			// EditValue is always the text string in this stub, so a number assigned to it comes
			// back as a string. The DevExpress editor keeps the object that was assigned.
			get { return Text; }
			set { Text = value == null ? "" : value.ToString(); }
		}

		/// <summary>Sets the text without raising EditValueChanging.</summary>
		internal void SetTextSilently(string text)
		{
			_silent = true;
			try
			{
				Text = text;
				_lastText = Text;
			}
			finally
			{
				_silent = false;
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			// This stub raises EditValueChanging only for text typed while focused, and only after
			// the text has changed; a cancel puts the old text back. DevExpress raises
			// EditValueChanging before the value changes.
			if (!_silent && Text != _lastText && Focused)
			{
				ChangingEventArgs args = new ChangingEventArgs(_lastText, Text);
				if (EditValueChanging != null)
					EditValueChanging(this, args);
				if (args.Cancel)
				{
					int pos = Math.Max(0, SelectionStart - (Text.Length - _lastText.Length));
					SetTextSilently(_lastText);
					SelectionStart = Math.Min(pos, Text.Length);
					return;
				}
			}
			_lastText = Text;
			base.OnTextChanged(e);
			if (!_silent)
			{
				OnTextAccepted();
				RaiseEditValueChanged();
			}
		}

		/// <summary>Called when new text is accepted, before EditValueChanged.</summary>
		internal virtual void OnTextAccepted() { }

		internal void RaiseEditValueChanged()
		{
			if (EditValueChanged != null)
				EditValueChanged(this, EventArgs.Empty);
			_properties.RaiseEditValueChanged(this);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (!_properties.Mask.Accepts(e.KeyChar, SelectionStart))
			{
				e.Handled = true;
				if (_properties.Mask.BeepOnError)
					System.Media.SystemSounds.Beep.Play();
			}
			base.OnKeyPress(e);
		}

		internal virtual void ApplyProperties()
		{
			RepositoryItemTextEdit p = _properties;
			p.ApplyTo(this);
			ReadOnly = p.ReadOnly;
			PasswordChar = p.PasswordChar;
			CharacterCasing = p.CharacterCasing;
			if (p.BorderStyle == BorderStyles.NoBorder)
				BorderStyle = BorderStyle.None;
			if (p.Appearance.Options.UseTextOptions)
			{
				switch (p.Appearance.TextOptions.HAlignment)
				{
					case DevExpress.Utils.HorzAlignment.Center: TextAlign = HorizontalAlignment.Center; break;
					case DevExpress.Utils.HorzAlignment.Far: TextAlign = HorizontalAlignment.Right; break;
					default: TextAlign = HorizontalAlignment.Left; break;
				}
			}
			if (p.Mask.MaskType == MaskType.Simple && !string.IsNullOrEmpty(p.Mask.EditMask))
				MaxLength = p.Mask.EditMask.Length;
		}
	}

	public class MemoEdit : TextEdit
	{
		public MemoEdit() : base(new RepositoryItemMemoEdit())
		{
			Multiline = true;
			ScrollBars = ScrollBars.Vertical;
		}

		public new RepositoryItemMemoEdit Properties { get { return (RepositoryItemMemoEdit)base.Properties; } }
	}

	/// <summary>Numeric editor: Value is a decimal kept in step with the text.</summary>
	public class CalcEdit : TextEdit
	{
		private decimal _value;
		private string _toolTip;

		/// <summary>
		/// This stub has no calculator drop-down, so Properties.ShowDropDown has no effect.
		/// DevExpress CalcEdit opens a calculator popup.
		/// </summary>
		public CalcEdit() : base(new RepositoryItemCalcEdit())
		{
			TextAlign = HorizontalAlignment.Right;
			SetTextSilently(Format(0m));
		}

		public new RepositoryItemCalcEdit Properties { get { return (RepositoryItemCalcEdit)base.Properties; } }

		public decimal Value
		{
			get { return _value; }
			set
			{
				value = Math.Round(value, Math.Max(0, Math.Min(28, Properties.Precision)));
				bool changed = value != _value || Text != Format(value);
				_value = value;
				if (changed)
				{
					SetTextSilently(Format(value));
					RaiseEditValueChanged();
				}
			}
		}

		public override object EditValue
		{
			get { return _value; }
			set { Value = value == null || value is DBNull ? 0m : Convert.ToDecimal(value); }
		}

		public string ToolTip
		{
			get { return _toolTip; }
			set { _toolTip = value; EditorToolTip.Set(this, value); }
		}

		internal override void OnTextAccepted()
		{
			decimal v;
			if (TryParse(Text, out v))
				_value = v;
			else if (Text.Trim().Length == 0)
				_value = 0m;
		}

		protected override void OnLeave(EventArgs e)
		{
			SetTextSilently(Format(_value));
			base.OnLeave(e);
		}

		internal override void ApplyProperties()
		{
			base.ApplyProperties();
			if (!Focused)
				SetTextSilently(Format(_value));
		}

		private string Format(decimal v)
		{
			MaskProperties m = Properties.Mask;
			if (m.MaskType == MaskType.Numeric && !string.IsNullOrEmpty(m.EditMask))
			{
				try
				{
					return v.ToString(m.EditMask);
				}
				catch (FormatException)
				{
				}
			}
			return Properties.DisplayFormat.Format(v);
		}

		internal static bool TryParse(string s, out decimal v)
		{
			s = s.Replace(" ", "").Replace("\u00a0", "");
			return decimal.TryParse(s, NumberStyles.Number, CultureInfo.CurrentCulture, out v)
				|| decimal.TryParse(s.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out v);
		}
	}

	/// <summary>Spin editor: the buttons raise Properties.Spin before the value steps.</summary>
	public class SpinEdit : NumericUpDown
	{
		private readonly RepositoryItemSpinEdit _properties = new RepositoryItemSpinEdit();
		private string _toolTip;

		public SpinEdit()
		{
			Minimum = -1000000000000m;
			Maximum = 1000000000000m;
			_properties.Changed += delegate
			{
				_properties.ApplyTo(this);
				ReadOnly = _properties.ReadOnly || _properties.TextEditStyle != TextEditStyles.Standard;
			};
		}

		public RepositoryItemSpinEdit Properties { get { return _properties; } }

		public string ToolTip
		{
			get { return _toolTip; }
			set { _toolTip = value; EditorToolTip.Set(this, value); }
		}

		public override void UpButton()
		{
			_properties.RaiseSpin(this, new SpinEventArgs(true));
			base.UpButton();
		}

		public override void DownButton()
		{
			_properties.RaiseSpin(this, new SpinEventArgs(false));
			base.DownButton();
		}
	}
}
