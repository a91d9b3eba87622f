// Stand-in for DevExpress.XtraEditors.Repository of the DevExpress WinForms suite: the settings
// objects behind each editor's Properties and behind grid column editors.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
	/// <summary>Editor settings. An editor listens to Changed and re-applies them; BeginInit/EndInit batch changes.</summary>
	public class RepositoryItem : Component, ISupportInitialize
	{
		private int _initCount;
		private bool _readOnly, _enabled = true, _enabledSet;
		private BorderStyles _borderStyle;
		private readonly AppearanceObject _appearance = new AppearanceObject();
		private readonly AppearanceObject _appearanceDisabled = new AppearanceObject();

		/// <summary>Raised after any setting that changes how the editor looks or behaves.</summary>
		internal event EventHandler Changed;

		public RepositoryItem()
		{
			AutoHeight = true;
			_appearance.Changed += delegate { OnChanged(); };
		}

		public string Name { get; set; }
		public string AccessibleDescription { get; set; }
		public string AccessibleName { get; set; }
		public bool AutoHeight { get; set; }
		/// <summary>
		/// This stub stores NullValuePrompt and NullValuePromptShowForEmptyValue without showing
		/// them. A DevExpress editor shows the prompt text while its value is empty.
		/// </summary>
		public string NullValuePrompt { get; set; }
		public bool NullValuePromptShowForEmptyValue { get; set; }
		public AppearanceObject Appearance { get { return _appearance; } }
		/// <summary>
		/// This stub never applies AppearanceDisabled to the control. DevExpress uses it to paint
		/// an editor that is disabled.
		/// </summary>
		public AppearanceObject AppearanceDisabled { get { return _appearanceDisabled; } }
		public bool ReadOnly { get { return _readOnly; } set { _readOnly = value; OnChanged(); } }
		public bool Enabled { get { return _enabled; } set { _enabled = value; _enabledSet = true; OnChanged(); } }
		public BorderStyles BorderStyle { get { return _borderStyle; } set { _borderStyle = value; OnChanged(); } }

		public event EventHandler EditValueChanged;

		internal void RaiseEditValueChanged(object editor)
		{
			if (EditValueChanged != null)
				EditValueChanged(editor, EventArgs.Empty);
		}

		public void BeginInit() { _initCount++; }

		public void EndInit()
		{
			if (_initCount > 0 && --_initCount == 0)
				OnChanged();
		}

		internal bool IsLoading { get { return _initCount > 0; } }

		protected internal void OnChanged()
		{
			if (_initCount == 0 && Changed != null)
				Changed(this, EventArgs.Empty);
		}

		/// <summary>Applies the common settings to a WinForms control.</summary>
		internal void ApplyTo(Control c)
		{
			c.AccessibleName = AccessibleName;
			c.AccessibleDescription = AccessibleDescription;
			if (_enabledSet && _initCount == 0)
			{
				c.Enabled = _enabled;
				_enabledSet = false;
			}
			if (_appearance.Options.UseBackColor && !_appearance.BackColor.IsEmpty)
				c.BackColor = _appearance.BackColor;
			if (_appearance.Options.UseForeColor && !_appearance.ForeColor.IsEmpty)
				c.ForeColor = _appearance.ForeColor;
			if (_appearance.Options.UseFont && _appearance.Font != null)
				c.Font = _appearance.Font;
		}
	}

	public class RepositoryItemTextEdit : RepositoryItem
	{
		private char _passwordChar;
		private CharacterCasing _casing;
		private readonly MaskProperties _mask = new MaskProperties();
		private readonly FormatInfo _displayFormat = new FormatInfo();

		public MaskProperties Mask { get { return _mask; } }
		public FormatInfo DisplayFormat { get { return _displayFormat; } }
		public char PasswordChar { get { return _passwordChar; } set { _passwordChar = value; OnChanged(); } }
		public CharacterCasing CharacterCasing { get { return _casing; } set { _casing = value; OnChanged(); } }
	}

	public class RepositoryItemMemoEdit : RepositoryItemTextEdit
	{
	}

	public class RepositoryItemButtonEdit : RepositoryItemTextEdit
	{
		private TextEditStyles _textEditStyle;
		/// <summary>
		/// No editor in this stub draws the Buttons collection. A DevExpress ButtonEdit shows these
		/// buttons beside its text.
		/// </summary>
		private readonly EditorButtonCollection _buttons = new EditorButtonCollection();

		public EditorButtonCollection Buttons { get { return _buttons; } }
		public TextEditStyles TextEditStyle { get { return _textEditStyle; } set { _textEditStyle = value; OnChanged(); } }
	}

	public class RepositoryItemComboBox : RepositoryItemButtonEdit
	{
		private readonly ComboBoxItemCollection _items = new ComboBoxItemCollection();

		public RepositoryItemComboBox()
		{
			_items.Changed += delegate { OnChanged(); };
		}

		public ComboBoxItemCollection Items { get { return _items; } }

		/// <summary>Raised before the list opens; setting Cancel keeps it closed.</summary>
		public event CancelEventHandler QueryPopUp;

		internal bool RaiseQueryPopUp(object editor)
		{
			CancelEventArgs e = new CancelEventArgs();
			if (QueryPopUp != null)
				QueryPopUp(editor, e);
			return !e.Cancel;
		}
	}

	/// <summary>Lookup settings: rows of DataSource, a value taken by ValueMember, a text by DisplayMember.</summary>
	public class RepositoryItemLookUpEdit : RepositoryItemButtonEdit
	{
		private object _dataSource;
		private IBindingList _boundList;
		private string _displayMember = "", _valueMember = "", _nullText;
		private readonly LookUpColumnInfoCollection _columns = new LookUpColumnInfoCollection();

		public RepositoryItemLookUpEdit()
		{
			_columns.Changed += delegate { OnChanged(); };
		}

		public LookUpColumnInfoCollection Columns { get { return _columns; } }

		public object DataSource
		{
			get { return _dataSource; }
			set
			{
				if (_boundList != null)
					_boundList.ListChanged -= OnListChanged;
				_dataSource = value;
				_boundList = GetList() as IBindingList;
				if (_boundList != null)
					_boundList.ListChanged += OnListChanged;
				OnChanged();
			}
		}

		public string DisplayMember { get { return _displayMember; } set { _displayMember = value ?? ""; OnChanged(); } }
		public string ValueMember { get { return _valueMember; } set { _valueMember = value ?? ""; OnChanged(); } }

		public string NullText
		{
			get { return _nullText ?? Localizer.Active.GetLocalizedString(StringId.LookUpNullText); }
			set { _nullText = value; OnChanged(); }
		}

		/// <summary>Raised when the rows of DataSource change (possibly on another thread).</summary>
		internal event EventHandler DataChanged;

		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			if (DataChanged != null)
				DataChanged(this, EventArgs.Empty);
		}

		/// <summary>The rows of DataSource (a list, a DataView, or a list source such as a DataTable).</summary>
		internal IList GetList()
		{
			IListSource src = _dataSource as IListSource;
			return src != null ? src.GetList() : _dataSource as IList;
		}

		internal object GetValue(object row) { return GetMember(row, _valueMember); }

		internal string GetDisplayText(object row)
		{
			object v = GetMember(row, _displayMember.Length > 0 ? _displayMember : _valueMember);
			return v == null ? "" : v.ToString();
		}

		/// <summary>The row whose ValueMember equals value, or null.</summary>
		internal object FindRow(object value)
		{
			IList list = GetList();
			if (list == null || value == null)
				return null;
			foreach (object row in list)
			{
				if (Equals(GetValue(row), value))
					return row;
			}
			return null;
		}

		/// <summary>Display text for an edit value (grid cells use this too).</summary>
		internal string GetDisplayTextByValue(object value)
		{
			if (value == null || value is DBNull)
				return NullText;
			object row = FindRow(value);
			return row != null ? GetDisplayText(row) : value.ToString();
		}

		/// <summary>A field or property of a row; a DataRowView is read by column.</summary>
		internal static object GetMember(object row, string member)
		{
			if (row == null || string.IsNullOrEmpty(member))
				return row;
			object v;
			DataRowView drv = row as DataRowView;
			if (drv != null)
				v = drv.Row.Table.Columns.Contains(member) ? drv[member] : null;
			else
			{
				PropertyDescriptor pd = TypeDescriptor.GetProperties(row).Find(member, true);
				if (pd != null)
					v = pd.GetValue(row);
				else
				{
					FieldInfo fi = row.GetType().GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase);
					v = fi != null ? fi.GetValue(row) : null;
				}
			}
			return v is DBNull ? null : v;
		}
	}

	public class RepositoryItemCalcEdit : RepositoryItemButtonEdit
	{
		private int _precision = 6;

		public int Precision { get { return _precision; } set { _precision = value; OnChanged(); } }
		public ShowDropDown ShowDropDown { get; set; }
	}

	public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
	{
		public event SpinEventHandler Spin;

		internal void RaiseSpin(object editor, SpinEventArgs e)
		{
			if (Spin != null)
				Spin(editor, e);
		}
	}

	public class RepositoryItemCheckEdit : RepositoryItem
	{
		private string _caption;

		public string Caption { get { return _caption; } set { _caption = value; OnChanged(); } }
		public string DisplayValueChecked { get; set; }
		public string DisplayValueGrayed { get; set; }
		public string DisplayValueUnchecked { get; set; }
	}

	public class RepositoryItemColorEdit : RepositoryItemButtonEdit
	{
		/// <summary>
		/// This stub stores ShowSystemColors but ColorEdit always uses the standard colour dialog.
		/// In DevExpress the setting decides whether the colour popup offers system colours.
		/// </summary>
		public bool ShowSystemColors { get; set; }
	}

	public class RepositoryItemHyperLinkEdit : RepositoryItemButtonEdit
	{
		private string _caption = "";

		public string Caption { get { return _caption; } set { _caption = value ?? ""; OnChanged(); } }
	}
}
