// Stand-in for the DevExpress.XtraEditors list and choice editors (ComboBoxEdit, LookUpEdit,
// CheckEdit, ColorEdit, HyperLinkEdit, ListBoxControl) of the DevExpress WinForms suite.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	/// <summary>Combo box whose items live in Properties.Items.</summary>
	public class ComboBoxEdit : ComboBox
	{
		private readonly RepositoryItemComboBox _properties = new RepositoryItemComboBox();
		private object _pendingValue;

		public ComboBoxEdit()
		{
			_properties.Changed += delegate { ApplyProperties(); };
		}

		public RepositoryItemComboBox Properties { get { return _properties; } }

		public event CancelEventHandler QueryPopUp;

		/// <summary>The selected item, or the typed text when the editor is editable.</summary>
		public object EditValue
		{
			get
			{
				if (SelectedIndex >= 0)
					return SelectedItem;
				return DropDownStyle == ComboBoxStyle.DropDown ? Text : _pendingValue;
			}
			set
			{
				_pendingValue = value;
				int index = -1;
				for (int i = 0; value != null && i < Items.Count && index < 0; i++)
				{
					if (Equals(Items[i], value) || Items[i].ToString() == value.ToString())
						index = i;
				}
				SelectedIndex = index;
				if (index < 0 && DropDownStyle == ComboBoxStyle.DropDown)
					Text = value == null ? "" : value.ToString();
			}
		}

		protected override void OnDropDown(EventArgs e)
		{
			CancelEventArgs args = new CancelEventArgs();
			if (QueryPopUp != null)
				QueryPopUp(this, args);
			bool show = _properties.RaiseQueryPopUp(this) && !args.Cancel;
			base.OnDropDown(e);
			// A cancelled QueryPopUp in this stub lets the list open and then closes it through a
			// posted call, and cannot close it before the handle exists. DevExpress does not open
			// the popup at all when QueryPopUp is cancelled.
			if (!show && IsHandleCreated)
				BeginInvoke(new MethodInvoker(delegate { DroppedDown = false; }));
		}

		private void ApplyProperties()
		{
			_properties.ApplyTo(this);
			// Properties.ReadOnly only switches the style to DropDownList in this stub, so the
			// user can still pick another item. A read-only DevExpress ComboBoxEdit does not let
			// the user change its value.
			DropDownStyle = _properties.TextEditStyle == TextEditStyles.Standard && !_properties.ReadOnly
				? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
			ComboBoxItemCollection src = _properties.Items;
			bool prefix = Items.Count <= src.Count;
			for (int i = 0; prefix && i < Items.Count; i++)
				prefix = ReferenceEquals(Items[i], src[i]);
			if (prefix && Items.Count == src.Count)
				return;
			object sel = SelectedItem;
			BeginUpdate();
			if (!prefix)
				Items.Clear();
			for (int i = Items.Count; i < src.Count; i++)
				Items.Add(src[i]);
			EndUpdate();
			if (sel != null && Items.Contains(sel))
				SelectedItem = sel;
			else if (_pendingValue != null && SelectedIndex < 0)
				EditValue = _pendingValue;
		}
	}

	/// <summary>
	/// Lookup: lists the rows of Properties.DataSource showing DisplayMember (and the given
	/// Columns in the drop-down); EditValue is the ValueMember of the chosen row.
	/// </summary>
	public class LookUpEdit : ComboBox
	{
		private readonly RepositoryItemLookUpEdit _properties = new RepositoryItemLookUpEdit();
		private object _editValue;
		private bool _filling, _fillPending;

		private class Row
		{
			internal readonly object Data;
			private readonly string _text;
			internal Row(object data, string text) { Data = data; _text = text; }
			public override string ToString() { return _text; }
		}

		public LookUpEdit()
		{
			DropDownStyle = ComboBoxStyle.DropDownList;
			DrawMode = DrawMode.OwnerDrawFixed;
			_properties.Changed += delegate { Fill(); };
			// Row changes come in bursts, maybe from a worker thread: refill once, on the UI thread.
			_properties.DataChanged += delegate
			{
				if (!IsHandleCreated)
				{
					Fill();
					return;
				}
				if (_fillPending)
					return;
				_fillPending = true;
				BeginInvoke(new MethodInvoker(delegate
				{
					if (_fillPending)
						Fill();
				}));
			};
		}

		/// <summary>On the UI thread a pending refill is done first: the caller reads or sets the rows just changed.</summary>
		private void FillIfPending()
		{
			if (_fillPending && !InvokeRequired)
				Fill();
		}

		public RepositoryItemLookUpEdit Properties { get { return _properties; } }

		public event EventHandler EditValueChanged;

		public object EditValue
		{
			get { return _editValue; }
			set
			{
				if (value is DBNull)
					value = null;
				bool changed = !Equals(_editValue, value);
				_editValue = value;
				FillIfPending();
				SelectByValue();
				if (changed)
					RaiseEditValueChanged();
			}
		}

		/// <summary>Index of the chosen row in the data source; setting it chooses that row.</summary>
		public int ItemIndex
		{
			get { FillIfPending(); return SelectedIndex; }
			set { FillIfPending(); SelectedIndex = value < Items.Count ? value : -1; }
		}

		/// <summary>The data source row of the chosen value (a DataRowView for views and tables).</summary>
		public object GetSelectedDataRow()
		{
			FillIfPending();
			return SelectedIndex >= 0 ? ((Row)Items[SelectedIndex]).Data : null;
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			if (_filling)
				return;
			object v = SelectedIndex >= 0 ? _properties.GetValue(((Row)Items[SelectedIndex]).Data) : null;
			if (!Equals(v, _editValue))
			{
				_editValue = v;
				RaiseEditValueChanged();
			}
		}

		private void RaiseEditValueChanged()
		{
			if (EditValueChanged != null)
				EditValueChanged(this, EventArgs.Empty);
			_properties.RaiseEditValueChanged(this);
		}

		private void SelectByValue()
		{
			int index = -1;
			for (int i = 0; _editValue != null && i < Items.Count && index < 0; i++)
			{
				if (Equals(_properties.GetValue(((Row)Items[i]).Data), _editValue))
					index = i;
			}
			bool old = _filling;
			_filling = true;
			try
			{
				if (SelectedIndex != index)
					SelectedIndex = index;
			}
			finally
			{
				_filling = old;
			}
			Invalidate();
		}

		private void Fill()
		{
			_fillPending = false;
			// This stub never reads Properties.ReadOnly, so the user can still pick a row. A
			// read-only DevExpress LookUpEdit cannot be changed by the user.
			_properties.ApplyTo(this);
			_filling = true;
			try
			{
				BeginUpdate();
				Items.Clear();
				IList list = _properties.GetList();
				if (list != null)
				{
					foreach (object data in list)
						Items.Add(new Row(data, _properties.GetDisplayText(data)));
				}
				EndUpdate();
				int width = 0;
				foreach (LookUpColumnInfo col in VisibleColumns())
					width += ColumnWidth(col);
				DropDownWidth = Math.Max(Width, width);
			}
			finally
			{
				_filling = false;
			}
			SelectByValue();
		}

		private ArrayList VisibleColumns()
		{
			ArrayList cols = new ArrayList();
			foreach (LookUpColumnInfo col in _properties.Columns)
			{
				if (col.Visible)
					cols.Add(col);
			}
			return cols;
		}

		private static int ColumnWidth(LookUpColumnInfo col)
		{
			return Math.Max(col.Width, 80);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			Color fore = (e.State & DrawItemState.Selected) != 0 ? SystemColors.HighlightText : ForeColor;
			if (!Enabled)
				fore = SystemColors.GrayText;
			Rectangle r = e.Bounds;
			ArrayList cols = VisibleColumns();
			if (e.Index < 0 || e.Index >= Items.Count)
			{
				string text = _editValue == null ? _properties.NullText : _editValue.ToString();
				TextRenderer.DrawText(e.Graphics, text, Font, r, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			}
			else if ((e.State & DrawItemState.ComboBoxEdit) != 0 || cols.Count < 2)
			{
				TextRenderer.DrawText(e.Graphics, Items[e.Index].ToString(), Font, r, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			}
			else
			{
				object data = ((Row)Items[e.Index]).Data;
				int x = r.Left;
				foreach (LookUpColumnInfo col in cols)
				{
					object v = RepositoryItemLookUpEdit.GetMember(data, col.FieldName);
					string text = v == null ? "" : !string.IsNullOrEmpty(col.FormatString) && v is IFormattable
						? ((IFormattable)v).ToString(col.FormatString, null) : v.ToString();
					Rectangle cell = new Rectangle(x, r.Top, ColumnWidth(col), r.Height);
					TextRenderer.DrawText(e.Graphics, text, Font, cell, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
					x += cell.Width;
				}
			}
			e.DrawFocusRectangle();
			base.OnDrawItem(e);
		}
	}

	public class CheckEdit : CheckBox
	{
		private readonly RepositoryItemCheckEdit _properties = new RepositoryItemCheckEdit();

		public CheckEdit()
		{
			_properties.Changed += delegate
			{
				_properties.ApplyTo(this);
				if (_properties.Caption != null)
					Text = _properties.Caption;
				AutoCheck = !_properties.ReadOnly;
			};
		}

		public RepositoryItemCheckEdit Properties { get { return _properties; } }
	}

	/// <summary>Colour picker: shows the colour and opens a colour dialog on click.</summary>
	public class ColorEdit : Button
	{
		private readonly RepositoryItemColorEdit _properties = new RepositoryItemColorEdit();
		private Color _color = Color.Empty;

		public ColorEdit()
		{
			TextAlign = ContentAlignment.MiddleRight;
			_properties.Changed += delegate { _properties.ApplyTo(this); };
		}

		public RepositoryItemColorEdit Properties { get { return _properties; } }

		public event EventHandler EditValueChanged;

		public Color Color
		{
			get { return _color; }
			set
			{
				if (_color == value)
					return;
				_color = value;
				Text = value.IsEmpty ? "" : value.IsNamedColor ? value.Name : string.Format("{0}, {1}, {2}", value.R, value.G, value.B);
				Invalidate();
				if (EditValueChanged != null)
					EditValueChanged(this, EventArgs.Empty);
				_properties.RaiseEditValueChanged(this);
			}
		}

		public object EditValue
		{
			get { return _color; }
			set { Color = value is Color ? (Color)value : Color.Empty; }
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (_properties.ReadOnly)
				return;
			using (ColorDialog dlg = new ColorDialog())
			{
				dlg.Color = _color;
				dlg.FullOpen = true;
				if (dlg.ShowDialog(FindForm()) == DialogResult.OK)
					Color = dlg.Color;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle swatch = new Rectangle(4, 4, Math.Max(4, Height - 8) * 2, Math.Max(4, Height - 8));
			using (SolidBrush b = new SolidBrush(_color.IsEmpty ? BackColor : _color))
				e.Graphics.FillRectangle(b, swatch);
			e.Graphics.DrawRectangle(SystemPens.ControlDark, swatch);
		}
	}

	/// <summary>Link editor: shows Properties.Caption (or the link) and opens the link in Text on click.</summary>
	public class HyperLinkEdit : Panel
	{
		private readonly RepositoryItemHyperLinkEdit _properties = new RepositoryItemHyperLinkEdit();
		private readonly LinkLabel _link = new LinkLabel();
		private string _url = "";

		public HyperLinkEdit()
		{
			_link.Dock = DockStyle.Fill;
			_link.AutoEllipsis = true;
			_link.TextAlign = ContentAlignment.MiddleLeft;
			_link.LinkClicked += delegate
			{
				if (_url.Length > 0)
				{
					try
					{
						System.Diagnostics.Process.Start(_url);
					}
					catch (Exception)
					{
					}
				}
			};
			Controls.Add(_link);
			BorderStyle = BorderStyle.FixedSingle;
			_properties.Changed += delegate
			{
				_properties.ApplyTo(_link);
				BorderStyle = _properties.BorderStyle == BorderStyles.NoBorder ? BorderStyle.None : BorderStyle.FixedSingle;
				_link.Text = _properties.Caption.Length > 0 ? _properties.Caption : _url;
			};
		}

		public RepositoryItemHyperLinkEdit Properties { get { return _properties; } }

		public override string Text
		{
			get { return _url; }
			set
			{
				_url = value ?? "";
				_link.Text = _properties.Caption.Length > 0 ? _properties.Caption : _url;
			}
		}
	}

	public class ListBoxControl : ListBox, ISupportInitialize
	{
		private readonly AppearanceObject _appearance = new AppearanceObject();

		public ListBoxControl()
		{
			// Only Appearance.BackColor reaches the list in this stub. In DevExpress the fore
			// colour and font set in Appearance apply as well.
			_appearance.Changed += delegate
			{
				if (_appearance.Options.UseBackColor && !_appearance.BackColor.IsEmpty)
					BackColor = _appearance.BackColor;
			};
		}

		public AppearanceObject Appearance { get { return _appearance; } }

		/// <summary>
		/// BeginInit and EndInit do nothing in this stub. The DevExpress control uses them to hold
		/// back updates until initialization ends.
		/// </summary>
		public void BeginInit() { }
		public void EndInit() { }
	}
}
