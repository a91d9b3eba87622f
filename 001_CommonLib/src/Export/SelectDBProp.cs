#define _USE_NOT_ADO_SCHEME_CODE

using System;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using ADODB;
using System.Data;
using System.Windows.Forms;

using SpbBSKnownLayer.Resources;

namespace CommonLib.Export
{
	public class SelectDBProp : XtraForm
	{
		private System.Windows.Forms.Label label2;
		private DevExpress.XtraEditors.SimpleButton _btnOK;
		private DevExpress.XtraEditors.SimpleButton _btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private DevExpress.XtraGrid.Columns.GridColumn _PK;
		private DevExpress.XtraGrid.GridControl _gridControl;
		private DevExpress.XtraGrid.Views.Grid.GridView _gridView1;
		private DevExpress.XtraGrid.Columns.GridColumn _dbFieldName;
		private DevExpress.XtraGrid.Views.Grid.GridView _gridView;
		private DevExpress.XtraGrid.Columns.GridColumn _viewFieldName;
		private DataTable _dt;
		private DevExpress.XtraEditors.ComboBoxEdit _cbTableNames;
		private DevExpress.XtraEditors.Repository.RepositoryItemComboBox _cbDBColumns;

		//
		// Связь полей БД - полей представления экспорта 
		//
		private SerializedStringMap _dbFiledToViewField = new SerializedStringMap();
		//
		// Связь полей БД - ключевых полей представления экспорта 
		//
		private SerializedStringMap _dbFiledToPKField = new SerializedStringMap();
		//
		// Связь заголовков колонок с именами полей представления экспорта 
		//
		private System.Collections.Hashtable _viewCaptionToViewField = new System.Collections.Hashtable();

		private System.Windows.Forms.Label label1;
		private DBExportParameters _exportParameters = null;
		private bool _bNeedTableUpdate = false;
		private DevExpress.XtraGrid.Columns.GridColumn _viewFieldType;
		private DevExpress.XtraEditors.CheckEdit _cbClearTable;
		private DevExpress.XtraEditors.SimpleButton _btnDBName;
		private DevExpress.XtraEditors.TextEdit _teDBName;
		private bool _bNeedColumnsUpdate = false;

		private class DbColumnProperties : IConvertible
		{
			private string _strColumnName = null;
			private ADODB.DataTypeEnum _adoType = ADODB.DataTypeEnum.adEmpty;
			private string _strAdoType = null;

			public DbColumnProperties(string strColumnName, ADODB.DataTypeEnum adoType)
			{
				_strColumnName = strColumnName;
				_adoType = adoType;

				_strAdoType = _adoType.ToString();
				if(_strAdoType.Length > 2)
					_strAdoType = _strAdoType.Remove(0,2);
			}

			public DbColumnProperties(object oColumnName, object oAdoType)
			{
				_strColumnName = (string)oColumnName;
				_adoType = (ADODB.DataTypeEnum)oAdoType;

				_strAdoType = _adoType.ToString();
				if(_strAdoType.Length > 2)
					_strAdoType = _strAdoType.Remove(0,2);
			}

			public string ColumnName
			{
				get { return _strColumnName; }
			}

			public string ColumnType
			{
				get { return _adoType.ToString(); }
			}

			public override string ToString()
			{
				return String.Format("{0} (тип: {1})",_strColumnName, _strAdoType);
			}

			#region IConvertible Members

			public ulong ToUInt64(IFormatProvider provider)
			{
				return 0;
			}

			public sbyte ToSByte(IFormatProvider provider)
			{
				return 0;
			}

			public double ToDouble(IFormatProvider provider)
			{
				return 0;
			}

			public DateTime ToDateTime(IFormatProvider provider)
			{
				return default(DateTime);
			}

			public float ToSingle(IFormatProvider provider)
			{
				return 0;
			}

			public bool ToBoolean(IFormatProvider provider)
			{
				return false;
			}

			public int ToInt32(IFormatProvider provider)
			{
				return 0;
			}

			public ushort ToUInt16(IFormatProvider provider)
			{
				return 0;
			}

			public short ToInt16(IFormatProvider provider)
			{
				return 0;
			}

			string IConvertible.ToString(IFormatProvider provider)
			{
				return _strColumnName;
			}

			public byte ToByte(IFormatProvider provider)
			{
				return 0;
			}

			public char ToChar(IFormatProvider provider)
			{
				return '\0';
			}

			public long ToInt64(IFormatProvider provider)
			{
				return 0;
			}

			public TypeCode GetTypeCode()
			{
				return TypeCode.Empty;
			}

			public decimal ToDecimal(IFormatProvider provider)
			{
				return 0;
			}

			public object ToType(Type conversionType, IFormatProvider provider)
			{
				return null;
			}

			public uint ToUInt32(IFormatProvider provider)
			{
				return 0;
			}

			#endregion
		}

		public SelectDBProp(GridViewEx gridView, DataColumn[] pk, DBExportParameters exportParameters)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			bool bFounded ;
			System.Collections.ArrayList exceptCaptions = new System.Collections.ArrayList();

			_dt = new DataTable();
			_gridControl.DataSource = _dt;
			
			//
			//Создаем текстовое представление табличного документа
			//
      _dt.Columns.Add("_PK",typeof(bool));            
			_dt.Columns.Add("_viewFieldName",typeof(System.String));
			_dt.Columns.Add("_viewFieldType",typeof(System.String));
			_dt.Columns.Add("_dbFieldName",typeof(System.String));
			int i;
			string strTypeName;

			//
			// Добавляем ключевые поля (ПЕРВЫЕ строки таблицы)
			//
			for(i = 0; i < pk.Length; i ++)
			{
				bFounded = false;
				for(int j = 0; j < gridView.Columns.Count; j ++)
				{
					if(
							gridView.Columns[j].Visible && 
							gridView.Columns[j].OptionsColumn.ShowInCustomizationForm &&
							(pk[i].ColumnName == gridView.Columns[j].FieldName)
						)
					{
						_dt.Rows.Add(new object[]{true, gridView.Columns[j].Caption, pk[i].DataType.Name, null});
						_viewCaptionToViewField[gridView.Columns[j].Caption] = gridView.Columns[j].FieldName;
						exceptCaptions.Add(gridView.Columns[j].FieldName);
						bFounded = true;
						break;
					}
				}

				if(!bFounded)
				{
					_dt.Rows.Add(new object[]{true, pk[i].Caption, pk[i].DataType.Name, null});
					_viewCaptionToViewField[pk[i].Caption] = pk[i].ColumnName;
				}
			}
			
			//
			// Добавляем неключевые поля
			//
			for(i = 0; i < gridView.Columns.Count; i ++)
			{
				if(
					gridView.Columns[i].Visible &&
					gridView.Columns[i].OptionsColumn.ShowInCustomizationForm
					)
				{
					bFounded = false;
					foreach(string strColName in exceptCaptions)
					{
						if(strColName == gridView.Columns[i].FieldName)
							bFounded = true;
					}
					if(!bFounded)
					{
						if(gridView.GetColumnType(gridView.Columns[i]) != null)
							strTypeName = gridView.GetColumnType(gridView.Columns[i]).Name;
						else
							strTypeName = gridView.Columns[i].ColumnType.Name;

                        _dt.Rows.Add(new object[] { false, gridView.Columns[i].Caption, strTypeName, null });
						_viewCaptionToViewField[gridView.Columns[i].Caption] = gridView.Columns[i].FieldName;
					}
				}
			}			
			
			_gridView = gridView;
			_exportParameters = exportParameters;
			_bNeedTableUpdate = false;
			_bNeedColumnsUpdate = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDBProp));
			DevExpress.XtraGrid.StyleFormatCondition styleFormatCondition1 = new DevExpress.XtraGrid.StyleFormatCondition();
			this._PK = new DevExpress.XtraGrid.Columns.GridColumn();
			this._btnOK = new DevExpress.XtraEditors.SimpleButton();
			this._btnCancel = new DevExpress.XtraEditors.SimpleButton();
			this._gridControl = new DevExpress.XtraGrid.GridControl();
			this._gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
			this._viewFieldName = new DevExpress.XtraGrid.Columns.GridColumn();
			this._viewFieldType = new DevExpress.XtraGrid.Columns.GridColumn();
			this._dbFieldName = new DevExpress.XtraGrid.Columns.GridColumn();
			this._cbDBColumns = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this._cbTableNames = new DevExpress.XtraEditors.ComboBoxEdit();
			this.label1 = new System.Windows.Forms.Label();
			this._cbClearTable = new DevExpress.XtraEditors.CheckEdit();
			this._btnDBName = new DevExpress.XtraEditors.SimpleButton();
			this._teDBName = new DevExpress.XtraEditors.TextEdit();
			((System.ComponentModel.ISupportInitialize)(this._gridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._gridView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._cbDBColumns)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._cbTableNames.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._cbClearTable.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._teDBName.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// _PK
			// 
			resources.ApplyResources(this._PK, "_PK");
			this._PK.FieldName = "_PK";
			this._PK.Name = "_PK";
			this._PK.OptionsColumn.AllowEdit = false;
			this._PK.OptionsColumn.FixedWidth = true;
			this._PK.OptionsColumn.ReadOnly = true;
			this._PK.OptionsFilter.AllowAutoFilter = false;
			this._PK.OptionsFilter.AllowFilter = false;
			// 
			// _btnOK
			// 
			resources.ApplyResources(this._btnOK, "_btnOK");
			this._btnOK.Name = "_btnOK";
			this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
			// 
			// _btnCancel
			// 
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Name = "_btnCancel";
			// 
			// _gridControl
			// 
			resources.ApplyResources(this._gridControl, "_gridControl");
			this._gridControl.EmbeddedNavigator.AccessibleDescription = resources.GetString("_gridControl.EmbeddedNavigator.AccessibleDescription");
			this._gridControl.EmbeddedNavigator.AccessibleName = resources.GetString("_gridControl.EmbeddedNavigator.AccessibleName");
			this._gridControl.EmbeddedNavigator.AllowHtmlTextInToolTip = ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("_gridControl.EmbeddedNavigator.AllowHtmlTextInToolTip")));
			this._gridControl.EmbeddedNavigator.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_gridControl.EmbeddedNavigator.Anchor")));
			this._gridControl.EmbeddedNavigator.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_gridControl.EmbeddedNavigator.BackgroundImage")));
			this._gridControl.EmbeddedNavigator.BackgroundImageLayout = ((System.Windows.Forms.ImageLayout)(resources.GetObject("_gridControl.EmbeddedNavigator.BackgroundImageLayout")));
			this._gridControl.EmbeddedNavigator.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_gridControl.EmbeddedNavigator.ImeMode")));
			this._gridControl.EmbeddedNavigator.MaximumSize = ((System.Drawing.Size)(resources.GetObject("_gridControl.EmbeddedNavigator.MaximumSize")));
			this._gridControl.EmbeddedNavigator.TextLocation = ((DevExpress.XtraEditors.NavigatorButtonsTextLocation)(resources.GetObject("_gridControl.EmbeddedNavigator.TextLocation")));
			this._gridControl.EmbeddedNavigator.ToolTip = resources.GetString("_gridControl.EmbeddedNavigator.ToolTip");
			this._gridControl.EmbeddedNavigator.ToolTipIconType = ((DevExpress.Utils.ToolTipIconType)(resources.GetObject("_gridControl.EmbeddedNavigator.ToolTipIconType")));
			this._gridControl.EmbeddedNavigator.ToolTipTitle = resources.GetString("_gridControl.EmbeddedNavigator.ToolTipTitle");
			this._gridControl.MainView = this._gridView1;
			this._gridControl.Name = "_gridControl";
			this._gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._cbDBColumns});
			this._gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._gridView1});
			// 
			// _gridView1
			// 
			resources.ApplyResources(this._gridView1, "_gridView1");
			this._gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this._PK,
            this._viewFieldName,
            this._viewFieldType,
            this._dbFieldName});
			this._gridView1.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
			styleFormatCondition1.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("resource.BackColor")));
			styleFormatCondition1.Appearance.BackColor2 = ((System.Drawing.Color)(resources.GetObject("resource.BackColor2")));
			styleFormatCondition1.Appearance.FontSizeDelta = ((int)(resources.GetObject("resource.FontSizeDelta")));
			styleFormatCondition1.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("resource.FontStyleDelta")));
			styleFormatCondition1.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("resource.GradientMode")));
			styleFormatCondition1.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
			styleFormatCondition1.Appearance.Options.UseBackColor = true;
			styleFormatCondition1.ApplyToRow = true;
			styleFormatCondition1.Column = this._PK;
			styleFormatCondition1.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
			styleFormatCondition1.Value1 = true;
			this._gridView1.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] {
            styleFormatCondition1});
			this._gridView1.GridControl = this._gridControl;
			this._gridView1.Name = "_gridView1";
			this._gridView1.OptionsDetail.EnableMasterViewMode = false;
			this._gridView1.OptionsFilter.AllowColumnMRUFilterList = false;
			this._gridView1.OptionsFilter.AllowMRUFilterList = false;
			this._gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
			this._gridView1.OptionsSelection.EnableAppearanceFocusedRow = false;
			this._gridView1.OptionsView.ColumnAutoWidth = false;
			this._gridView1.OptionsView.ShowGroupPanel = false;
			// 
			// _viewFieldName
			// 
			resources.ApplyResources(this._viewFieldName, "_viewFieldName");
			this._viewFieldName.FieldName = "_viewFieldName";
			this._viewFieldName.Name = "_viewFieldName";
			this._viewFieldName.OptionsColumn.AllowEdit = false;
			this._viewFieldName.OptionsColumn.FixedWidth = true;
			this._viewFieldName.OptionsColumn.ReadOnly = true;
			this._viewFieldName.OptionsFilter.AllowAutoFilter = false;
			this._viewFieldName.OptionsFilter.AllowFilter = false;
			// 
			// _viewFieldType
			// 
			resources.ApplyResources(this._viewFieldType, "_viewFieldType");
			this._viewFieldType.FieldName = "_viewFieldType";
			this._viewFieldType.Name = "_viewFieldType";
			this._viewFieldType.OptionsColumn.AllowEdit = false;
			this._viewFieldType.OptionsColumn.ReadOnly = true;
			// 
			// _dbFieldName
			// 
			resources.ApplyResources(this._dbFieldName, "_dbFieldName");
			this._dbFieldName.ColumnEdit = this._cbDBColumns;
			this._dbFieldName.FieldName = "_dbFieldName";
			this._dbFieldName.Name = "_dbFieldName";
			this._dbFieldName.OptionsColumn.FixedWidth = true;
			this._dbFieldName.OptionsFilter.AllowAutoFilter = false;
			this._dbFieldName.OptionsFilter.AllowFilter = false;
			// 
			// _cbDBColumns
			// 
			resources.ApplyResources(this._cbDBColumns, "_cbDBColumns");
			this._cbDBColumns.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_cbDBColumns.Buttons"))))});
			this._cbDBColumns.Name = "_cbDBColumns";
			this._cbDBColumns.QueryPopUp += new System.ComponentModel.CancelEventHandler(this._cbDBColumns_QueryPopUp);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _cbTableNames
			// 
			resources.ApplyResources(this._cbTableNames, "_cbTableNames");
			this._cbTableNames.Name = "_cbTableNames";
			this._cbTableNames.Properties.AccessibleDescription = resources.GetString("_cbTableNames.Properties.AccessibleDescription");
			this._cbTableNames.Properties.AccessibleName = resources.GetString("_cbTableNames.Properties.AccessibleName");
			this._cbTableNames.Properties.AutoHeight = ((bool)(resources.GetObject("_cbTableNames.Properties.AutoHeight")));
			this._cbTableNames.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_cbTableNames.Properties.Buttons"))))});
			this._cbTableNames.Properties.NullValuePrompt = resources.GetString("_cbTableNames.Properties.NullValuePrompt");
			this._cbTableNames.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_cbTableNames.Properties.NullValuePromptShowForEmptyValue")));
			this._cbTableNames.SelectedIndexChanged += new System.EventHandler(this._cbTableNames_SelectedIndexChanged);
			this._cbTableNames.QueryPopUp += new System.ComponentModel.CancelEventHandler(this._cbTableNames_QueryPopUp);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _cbClearTable
			// 
			resources.ApplyResources(this._cbClearTable, "_cbClearTable");
			this._cbClearTable.Name = "_cbClearTable";
			this._cbClearTable.Properties.AccessibleDescription = resources.GetString("_cbClearTable.Properties.AccessibleDescription");
			this._cbClearTable.Properties.AccessibleName = resources.GetString("_cbClearTable.Properties.AccessibleName");
			this._cbClearTable.Properties.AutoHeight = ((bool)(resources.GetObject("_cbClearTable.Properties.AutoHeight")));
			this._cbClearTable.Properties.Caption = resources.GetString("_cbClearTable.Properties.Caption");
			this._cbClearTable.Properties.DisplayValueChecked = resources.GetString("_cbClearTable.Properties.DisplayValueChecked");
			this._cbClearTable.Properties.DisplayValueGrayed = resources.GetString("_cbClearTable.Properties.DisplayValueGrayed");
			this._cbClearTable.Properties.DisplayValueUnchecked = resources.GetString("_cbClearTable.Properties.DisplayValueUnchecked");
			// 
			// _btnDBName
			// 
			resources.ApplyResources(this._btnDBName, "_btnDBName");
			this._btnDBName.Name = "_btnDBName";
			this._btnDBName.Click += new System.EventHandler(this._btnDBName_Click);
			// 
			// _teDBName
			// 
			resources.ApplyResources(this._teDBName, "_teDBName");
			this._teDBName.Name = "_teDBName";
			this._teDBName.Properties.AccessibleDescription = resources.GetString("_teDBName.Properties.AccessibleDescription");
			this._teDBName.Properties.AccessibleName = resources.GetString("_teDBName.Properties.AccessibleName");
			this._teDBName.Properties.AutoHeight = ((bool)(resources.GetObject("_teDBName.Properties.AutoHeight")));
			this._teDBName.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_teDBName.Properties.Mask.AutoComplete")));
			this._teDBName.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_teDBName.Properties.Mask.BeepOnError")));
			this._teDBName.Properties.Mask.EditMask = resources.GetString("_teDBName.Properties.Mask.EditMask");
			this._teDBName.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_teDBName.Properties.Mask.IgnoreMaskBlank")));
			this._teDBName.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_teDBName.Properties.Mask.MaskType")));
			this._teDBName.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_teDBName.Properties.Mask.PlaceHolder")));
			this._teDBName.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_teDBName.Properties.Mask.SaveLiteral")));
			this._teDBName.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_teDBName.Properties.Mask.ShowPlaceHolders")));
			this._teDBName.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_teDBName.Properties.Mask.UseMaskAsDisplayFormat")));
			this._teDBName.Properties.NullValuePrompt = resources.GetString("_teDBName.Properties.NullValuePrompt");
			this._teDBName.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_teDBName.Properties.NullValuePromptShowForEmptyValue")));
			// 
			// SelectDBProp
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._teDBName);
			this.Controls.Add(this._btnDBName);
			this.Controls.Add(this._cbClearTable);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._cbTableNames);
			this.Controls.Add(this.label2);
			this.Controls.Add(this._gridControl);
			this.Controls.Add(this._btnOK);
			this.Controls.Add(this._btnCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectDBProp";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.SelectDBProp_Load);
			((System.ComponentModel.ISupportInitialize)(this._gridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._gridView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._cbDBColumns)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._cbTableNames.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._cbClearTable.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._teDBName.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void _btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				_dbFiledToViewField.Clear();
				_dbFiledToPKField.Clear();

				bool bSetFiled = false;
				
				if((_exportParameters.ConnectionString == null) || (_exportParameters.ConnectionString.Length <= 0))
					throw new Exception(ResourceStrings.Instance.MSG_ERROR_UNKNOWN_BD);

				if((_cbTableNames.Text == null) || (_cbTableNames.Text.Length <= 0))
					throw new Exception(ResourceStrings.Instance.MSG_ERROR_UNKNOWN_TABLE_NAME);

				foreach(DataRow dr in _dt.Rows)
				{
					if((bool)dr[0])
					{
						if(dr[3].ToString().Length > 0)
						{
							if(_viewCaptionToViewField[dr[1]] != null)
								_dbFiledToPKField[dr[3]] = (string)_viewCaptionToViewField[dr[1]];
							else
								_dbFiledToPKField[dr[3]] = (string)dr[1];
						}
						else
							throw new Exception(ResourceStrings.Instance.MSG_ERROR_KEY);
					}
					else
					{
						if(dr[3].ToString().Length > 0)
						{
							_dbFiledToViewField[dr[3]] = (string)_viewCaptionToViewField[dr[1]];
							bSetFiled = true;
						}
					}
				}

				if(!bSetFiled)
					throw new Exception(ResourceStrings.Instance.MSG_ERROR_EMPTY_EXPORT_FIELD);

				if(_exportParameters == null)
					_exportParameters = new DBExportParameters();

				_exportParameters.ClearTable = _cbClearTable.Checked;
				_exportParameters.DbFiledToPKField = _dbFiledToPKField;

				_exportParameters.DbFiledToViewField = _dbFiledToViewField;
				_exportParameters.DbTableName = _cbTableNames.Text;
				_exportParameters.DbName = _teDBName.Text;
				_exportParameters.ExportType = ExportWorker.ExportMode.DB;

				this.DialogResult = DialogResult.OK;
			}
			catch(Exception ex)
			{
				ClientLoader.ClientLogger.ShowError(this, ex);
			}
		}

		private void SelectDBProp_Load(object sender, System.EventArgs e)
		{
			this._cbClearTable.Checked = _exportParameters.ClearTable;
			_dbFiledToPKField = _exportParameters.DbFiledToPKField;
			_dbFiledToViewField = _exportParameters.DbFiledToViewField;
			_cbTableNames.Text = _exportParameters.DbTableName;
			_teDBName.Text = _exportParameters.DbName;

			//
			// устанавливаем значения в таблице для ключевых полей
			//
			foreach(string dbKey in _dbFiledToPKField.Keys)
				foreach(DataRow dr in _dt.Rows)
				{
					if(((bool)dr[0] == true) && (dr[1] != null) && (_dbFiledToPKField[dbKey] != null))
					{
						if((string)dr[1] == _dbFiledToPKField[dbKey])
							dr[3] = dbKey;
						else
							if((string)_viewCaptionToViewField[(string)dr[1]] == _dbFiledToPKField[dbKey])
							dr[3] = dbKey;
					}
				}

			//
			// устанавливаем значения в таблице для остальных полей
			//
			foreach(string dbKey in _dbFiledToViewField.Keys)
				foreach(DataRow dr in _dt.Rows)
				{
					if((dr[1] != null) && (_dbFiledToViewField[dbKey] != null))
					{
						if((string)_viewCaptionToViewField[(string)dr[1]] == _dbFiledToViewField[dbKey])
							dr[3] = dbKey;
					}
				}
		
			if((_exportParameters.ConnectionString == null) || (_exportParameters.ConnectionString.Length <= 0))
			{
				_bNeedTableUpdate = false;
				_bNeedColumnsUpdate = false;

				_cbTableNames.Enabled = false;
				return;
			}
			else
			{
				_bNeedTableUpdate = true;
				_bNeedColumnsUpdate = true;
			}
		}
		
#if _USE_NOT_ADO_SCHEME_CODE
		//-------------------------------------------------------------------------------------------------------------

		private void FillTables(ADODB.Connection adoConn)
		{
			ADODB.Recordset rs = null;
			object oTableName = null;

			try
			{
				_cbTableNames.Properties.Items.Clear();
				rs = adoConn.OpenSchema(ADODB.SchemaEnum.adSchemaTables, new object[]{null,null,null,null},Type.Missing);
				while(!rs.EOF)
				{
					oTableName = rs.Fields["TABLE_NAME"].Value;
					_cbTableNames.Properties.Items.Add(oTableName);
					rs.MoveNext();
				}
			}
			catch(Exception ex)
			{
				ClientLoader.ClientLogger.ShowError(this, ex);
			}
			finally
			{
				if(rs != null && (rs.State == (int)ADODB.ObjectStateEnum.adStateOpen))
					rs.Close();
			}
		}

		private void FillColumns(ADODB.Connection adoConn)
		{
			ADODB.Recordset rs = null;
			object oColumnName = null;
			object oColumnType = null;

			try
			{
				_cbDBColumns.Items.BeginUpdate(); 
				_cbDBColumns.Items.Clear();
				rs = adoConn.OpenSchema(ADODB.SchemaEnum.adSchemaColumns, 
																	new object[]{ null, null, _cbTableNames.Text ,null},
																	Type.Missing);
				while(!rs.EOF)
				{
					oColumnName = rs.Fields["COLUMN_NAME"].Value;
					oColumnType = rs.Fields["DATA_TYPE"].Value;

					_cbDBColumns.Items.Add(new DbColumnProperties(oColumnName,oColumnType));
					rs.MoveNext();
				}
			}
			catch(Exception ex)
			{
				ClientLoader.ClientLogger.ShowError(this, ex);
			}
			finally
			{
				_cbDBColumns.Items.EndUpdate();
				if(rs != null && (rs.State == (int)ADODB.ObjectStateEnum.adStateOpen))
					rs.Close();
			}
		}
		private void _cbTableNames_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			_bNeedColumnsUpdate = true;
		}

		private void _cbTableNames_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ADODB.Connection adoConn = null;

			try
			{
				if(!_bNeedTableUpdate || (_exportParameters.ConnectionString == null) || (_exportParameters.ConnectionString.Length == 0))
					return;

				//
				// заполняем список таблиц 
				adoConn = new ADODB.ConnectionClass();
				adoConn.ConnectionString = _exportParameters.ConnectionString;
				adoConn.Open(null,null,null,0);
			
				FillTables(adoConn);
				_bNeedTableUpdate = false;
			}
			catch(Exception ex)
			{
				ClientLoader.ClientLogger.ShowError(this, ex);
			}
			finally
			{
				//
				// закрываем соединение с БД 
				if(adoConn != null && (adoConn.State == (int)ADODB.ObjectStateEnum.adStateOpen))
				{
					adoConn.Close();
					adoConn = null;
				}
			}
		}
		private void _cbDBColumns_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ADODB.Connection adoConn = null;

			try
			{
				if(!_bNeedColumnsUpdate || (_exportParameters.ConnectionString == null) || (_exportParameters.ConnectionString.Length == 0))
					return;

				//
				// заполняем список колонок 
				adoConn = new ADODB.ConnectionClass();
				adoConn.ConnectionString = _exportParameters.ConnectionString;
				adoConn.Open(null,null,null,0);
			
				FillColumns(adoConn);
				_bNeedColumnsUpdate = false;
			}
			catch(Exception ex)
			{
				ClientLoader.ClientLogger.ShowError(this, ex);
			}
			finally
			{
				//
				// закрываем соединение с БД 
				if(adoConn != null && (adoConn.State == (int)ADODB.ObjectStateEnum.adStateOpen))
				{
					adoConn.Close();
					adoConn = null;
				}
			}
		}
		//-------------------------------------------------------------------------------------------------------------
#endif
		private void _btnDBName_Click(object sender, System.EventArgs e)
		{
			MSDASC.DataLinks dlgDB = null;
			ADODB.Connection adoConn = null;
			object adoConnObject = null;

			try
			{
				dlgDB = new MSDASC.DataLinksClass();
				if((_exportParameters.ConnectionString == null) || (_exportParameters.ConnectionString.Length <= 0))
				{
          adoConn = ((ADODB.Connection)dlgDB.PromptNew());
				}
				else
				{
					adoConn = new ADODB.ConnectionClass();
					adoConn.ConnectionString = _exportParameters.ConnectionString;
					adoConnObject = adoConn;
				
					if(!dlgDB.PromptEdit(ref adoConnObject))
						return;
				}
				
				if(adoConn != null)
				{
					adoConn.Open(null,null,null,0);
					FillTables(adoConn);
					_exportParameters.ConnectionString = adoConn.ConnectionString;
					_teDBName.Text = adoConn.DefaultDatabase;
				}

				_cbTableNames.Enabled = true;

				_bNeedTableUpdate = true;
				_bNeedColumnsUpdate = true;
			}
			catch(Exception ex)
			{
				ClientLoader.ClientLogger.ShowError(this, ex);
			}
			finally
			{
				if(adoConn != null && (adoConn.State == (int)ADODB.ObjectStateEnum.adStateOpen))
				{
					adoConn.Close();
					adoConn = null;
				}
			}
		}

		public DBExportParameters ExportParameters
		{
			get
			{
				return _exportParameters;
			}
		}
	}
}
