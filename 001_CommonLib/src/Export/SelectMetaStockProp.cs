/*
 * A modal dialog that edits a MetaStockExportParameters object in place. The constructor binds
 * both grids directly to that object's deals and quote tables, so the add and delete buttons
 * change the caller's data at once, whether or not the dialog ends with OK. A chosen folder is
 * scanned by MetaStockHelper into _msdfs; when that is null, the add buttons rescan before opening
 * SelectTickerForMetaStockForm. OK checks that the folder exists, stores it with the refresh flag,
 * and closes with DialogResult.OK. The unbound grid columns get gateway and interval text from the
 * ticker cache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ClientLoader;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Resources;

namespace CommonLib.Export
{
	public class SelectMetaStockProp : DevExpress.XtraEditors.XtraForm
	{
		#region private controls members
		private System.ComponentModel.Container components = null;
		private DevExpress.XtraEditors.SimpleButton _btnSelectFile;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.FolderBrowserDialog _folderBrowserDialog;
		private DevExpress.XtraEditors.TextEdit _tbMetaStockDir;
		/// <summary>
		/// The object whose tables and settings this dialog edits; ExportParameters returns this
		/// same reference.
		/// </summary>
		private MetaStockExportParameters _exportParameters;
		private DevExpress.XtraEditors.SimpleButton _btnOK;
		private DevExpress.XtraEditors.SimpleButton _btnCancel;
		private MetaStockHelper		_metaStockHelper = null;
		private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
		private DevExpress.XtraTab.XtraTabPage _tpQuot;
		private DevExpress.XtraTab.XtraTabPage _tpDeals;
        private System.Windows.Forms.Button _btnDelTickerForDeals;
        private System.Windows.Forms.Button _btnAddTickerForDeals;
        private DevExpress.XtraGrid.GridControl _dealsGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView _dealsGridView;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn5;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView3;
        private System.Windows.Forms.Button _btnDelTickerForQuot;
        private System.Windows.Forms.Button _btnAddTickerForQuot;
        private DevExpress.XtraGrid.GridControl _quotGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView _quotGridView;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn6;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn8;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView5;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit _gateLookUpEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit _tickerLookUpEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit _gateLookUpEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit _tickerLookUpEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn colGateId;
        private DevExpress.XtraGrid.Columns.GridColumn colGateId1;
        private DevExpress.XtraGrid.Columns.GridColumn colSecInterval;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox _cbQuotIntervals;
        private CheckBox _cbRefreshAllQuot;

		#endregion

		/// <summary>
		/// The tables are bound without copying. A caller that wants to discard edits on Cancel
		/// therefore has to pass a copy, such as the one Clone returns, and keep the original.
		/// </summary>
		public SelectMetaStockProp(MetaStockExportParameters exportParameters)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			_exportParameters = exportParameters;

			// The lookup editors show the cached ticker and gateway names for the id values by
			// matching ValueMember "id" to DisplayMember "name".
			this._gateLookUpEdit.DataSource = ClientLoader.ClientDataCache.Instance.DataSet.GatewayTable;
			this._tickerLookUpEdit.DataSource = ClientLoader.ClientDataCache.Instance.DataSet.TickerTable;
			this._gateLookUpEdit1.DataSource = ClientLoader.ClientDataCache.Instance.DataSet.GatewayTable;
			this._tickerLookUpEdit1.DataSource = ClientLoader.ClientDataCache.Instance.DataSet.TickerTable;


			_dealsGridControl.DataSource = _exportParameters._dtTickerForDeals;
			_quotGridControl.DataSource = _exportParameters._dtTickerForQuot;

			// Three intervals are offered, and the quote grid's interval column shows text for
			// exactly these three values.
			_cbQuotIntervals.Items.Add(new MetastockIntervalItem(
				SpbBSKnownLayer.Resources.ResourceStrings.Instance.METASTOCK_INT_MINUTE,
				SpbBSKnownLayer.Framework.AcrQuotationFactory.IntervalType.MINUTE1));
			_cbQuotIntervals.Items.Add(new MetastockIntervalItem(
				SpbBSKnownLayer.Resources.ResourceStrings.Instance.METASTOCK_INT_HOUR,
				SpbBSKnownLayer.Framework.AcrQuotationFactory.IntervalType.HOUR1));
			_cbQuotIntervals.Items.Add(new MetastockIntervalItem(
				SpbBSKnownLayer.Resources.ResourceStrings.Instance.METASTOCK_INT_DAY,
				SpbBSKnownLayer.Framework.AcrQuotationFactory.IntervalType.DAY1));

			// The refresh flag is cleared each time the dialog opens, and only OK sets it again,
			// when the box is checked.
			_exportParameters.FullQuotRefresh = false;
			this._cbRefreshAllQuot.Checked = false;

			// With a stored directory, the folder is scanned at once. If that throws, the helper,
			// the file list and the text are cleared, so the add buttons later find an empty path
			// and ask for a folder.
			if (_exportParameters.MetaStockDirectory != null)
			{
				try
				{
					this._tbMetaStockDir.Text = _exportParameters.MetaStockDirectory;
					_metaStockHelper = new MetaStockHelper(_exportParameters.MetaStockDirectory);
					_msdfs = _metaStockHelper.GetAllDatFiles();
				}
				catch
				{
					_metaStockHelper = null;
					_msdfs = null;
					this._tbMetaStockDir.Text = "";
				}
			}
			else
			{
				// Without a directory, both tables are emptied and their changes are accepted.
				_exportParameters._dtTickerForDeals.Clear();
				_exportParameters._dtTickerForDeals.AcceptChanges();
				_exportParameters._dtTickerForQuot.Clear();
				_exportParameters._dtTickerForQuot.AcceptChanges();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectMetaStockProp));
            this._btnSelectFile = new DevExpress.XtraEditors.SimpleButton();
            this._tbMetaStockDir = new DevExpress.XtraEditors.TextEdit();
            this.label1 = new System.Windows.Forms.Label();
            this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this._btnOK = new DevExpress.XtraEditors.SimpleButton();
            this._btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this._tpQuot = new DevExpress.XtraTab.XtraTabPage();
            this._cbRefreshAllQuot = new System.Windows.Forms.CheckBox();
            this._btnDelTickerForQuot = new System.Windows.Forms.Button();
            this._btnAddTickerForQuot = new System.Windows.Forms.Button();
            this._quotGridControl = new DevExpress.XtraGrid.GridControl();
            this._quotGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn6 = new DevExpress.XtraGrid.Columns.GridColumn();
            this._tickerLookUpEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.colGateId1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this._gateLookUpEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.gridColumn8 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSecInterval = new DevExpress.XtraGrid.Columns.GridColumn();
            this._cbQuotIntervals = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.gridView5 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this._tpDeals = new DevExpress.XtraTab.XtraTabPage();
            this._btnDelTickerForDeals = new System.Windows.Forms.Button();
            this._btnAddTickerForDeals = new System.Windows.Forms.Button();
            this._dealsGridControl = new DevExpress.XtraGrid.GridControl();
            this._dealsGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this._tickerLookUpEdit = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.colGateId = new DevExpress.XtraGrid.Columns.GridColumn();
            this._gateLookUpEdit = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.gridColumn5 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridView3 = new DevExpress.XtraGrid.Views.Grid.GridView();
            ((System.ComponentModel.ISupportInitialize)(this._tbMetaStockDir.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this._tpQuot.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._quotGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._quotGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._tickerLookUpEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gateLookUpEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbQuotIntervals)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView5)).BeginInit();
            this._tpDeals.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dealsGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dealsGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._tickerLookUpEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gateLookUpEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView3)).BeginInit();
            this.SuspendLayout();
            // 
            // _btnSelectFile
            // 
            resources.ApplyResources(this._btnSelectFile, "_btnSelectFile");
            this._btnSelectFile.Name = "_btnSelectFile";
            this._btnSelectFile.Click += new System.EventHandler(this._btnSelectFile_Click);
            // 
            // _tbMetaStockDir
            // 
            resources.ApplyResources(this._tbMetaStockDir, "_tbMetaStockDir");
            this._tbMetaStockDir.Name = "_tbMetaStockDir";
            this._tbMetaStockDir.Properties.AccessibleDescription = resources.GetString("_tbMetaStockDir.Properties.AccessibleDescription");
            this._tbMetaStockDir.Properties.AccessibleName = resources.GetString("_tbMetaStockDir.Properties.AccessibleName");
            this._tbMetaStockDir.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_tbMetaStockDir.Properties.AppearanceDisabled.FontSizeDelta")));
            this._tbMetaStockDir.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_tbMetaStockDir.Properties.AppearanceDisabled.FontStyleDelta")));
            this._tbMetaStockDir.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_tbMetaStockDir.Properties.AppearanceDisabled.ForeColor")));
            this._tbMetaStockDir.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_tbMetaStockDir.Properties.AppearanceDisabled.GradientMode")));
            this._tbMetaStockDir.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_tbMetaStockDir.Properties.AppearanceDisabled.Image")));
            this._tbMetaStockDir.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._tbMetaStockDir.Properties.AutoHeight = ((bool)(resources.GetObject("_tbMetaStockDir.Properties.AutoHeight")));
            this._tbMetaStockDir.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_tbMetaStockDir.Properties.Mask.AutoComplete")));
            this._tbMetaStockDir.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_tbMetaStockDir.Properties.Mask.BeepOnError")));
            this._tbMetaStockDir.Properties.Mask.EditMask = resources.GetString("_tbMetaStockDir.Properties.Mask.EditMask");
            this._tbMetaStockDir.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_tbMetaStockDir.Properties.Mask.IgnoreMaskBlank")));
            this._tbMetaStockDir.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_tbMetaStockDir.Properties.Mask.MaskType")));
            this._tbMetaStockDir.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_tbMetaStockDir.Properties.Mask.PlaceHolder")));
            this._tbMetaStockDir.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_tbMetaStockDir.Properties.Mask.SaveLiteral")));
            this._tbMetaStockDir.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_tbMetaStockDir.Properties.Mask.ShowPlaceHolders")));
            this._tbMetaStockDir.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_tbMetaStockDir.Properties.Mask.UseMaskAsDisplayFormat")));
            this._tbMetaStockDir.Properties.NullValuePrompt = resources.GetString("_tbMetaStockDir.Properties.NullValuePrompt");
            this._tbMetaStockDir.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_tbMetaStockDir.Properties.NullValuePromptShowForEmptyValue")));
            this._tbMetaStockDir.Properties.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _folderBrowserDialog
            // 
            resources.ApplyResources(this._folderBrowserDialog, "_folderBrowserDialog");
            this._folderBrowserDialog.ShowNewFolderButton = false;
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
            // xtraTabControl1
            // 
            resources.ApplyResources(this.xtraTabControl1, "xtraTabControl1");
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this._tpQuot;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this._tpQuot,
            this._tpDeals});
            // 
            // _tpQuot
            // 
            resources.ApplyResources(this._tpQuot, "_tpQuot");
            this._tpQuot.Controls.Add(this._cbRefreshAllQuot);
            this._tpQuot.Controls.Add(this._btnDelTickerForQuot);
            this._tpQuot.Controls.Add(this._btnAddTickerForQuot);
            this._tpQuot.Controls.Add(this._quotGridControl);
            this._tpQuot.Name = "_tpQuot";
            // 
            // _cbRefreshAllQuot
            // 
            resources.ApplyResources(this._cbRefreshAllQuot, "_cbRefreshAllQuot");
            this._cbRefreshAllQuot.Name = "_cbRefreshAllQuot";
            // 
            // _btnDelTickerForQuot
            // 
            resources.ApplyResources(this._btnDelTickerForQuot, "_btnDelTickerForQuot");
            this._btnDelTickerForQuot.Name = "_btnDelTickerForQuot";
            this._btnDelTickerForQuot.Click += new System.EventHandler(this._btnDelTickerForQuot_Click);
            // 
            // _btnAddTickerForQuot
            // 
            resources.ApplyResources(this._btnAddTickerForQuot, "_btnAddTickerForQuot");
            this._btnAddTickerForQuot.Name = "_btnAddTickerForQuot";
            this._btnAddTickerForQuot.Click += new System.EventHandler(this._btnAddTickerForQuot_Click);
            // 
            // _quotGridControl
            // 
            resources.ApplyResources(this._quotGridControl, "_quotGridControl");
            // 
            // 
            // 
            this._quotGridControl.EmbeddedNavigator.AccessibleDescription = resources.GetString("_quotGridControl.EmbeddedNavigator.AccessibleDescription");
            this._quotGridControl.EmbeddedNavigator.AccessibleName = resources.GetString("_quotGridControl.EmbeddedNavigator.AccessibleName");
            this._quotGridControl.EmbeddedNavigator.AllowHtmlTextInToolTip = ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("_quotGridControl.EmbeddedNavigator.AllowHtmlTextInToolTip")));
            this._quotGridControl.EmbeddedNavigator.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_quotGridControl.EmbeddedNavigator.Anchor")));
            this._quotGridControl.EmbeddedNavigator.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_quotGridControl.EmbeddedNavigator.BackgroundImage")));
            this._quotGridControl.EmbeddedNavigator.BackgroundImageLayout = ((System.Windows.Forms.ImageLayout)(resources.GetObject("_quotGridControl.EmbeddedNavigator.BackgroundImageLayout")));
            this._quotGridControl.EmbeddedNavigator.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_quotGridControl.EmbeddedNavigator.ImeMode")));
            this._quotGridControl.EmbeddedNavigator.MaximumSize = ((System.Drawing.Size)(resources.GetObject("_quotGridControl.EmbeddedNavigator.MaximumSize")));
            this._quotGridControl.EmbeddedNavigator.TextLocation = ((DevExpress.XtraEditors.NavigatorButtonsTextLocation)(resources.GetObject("_quotGridControl.EmbeddedNavigator.TextLocation")));
            this._quotGridControl.EmbeddedNavigator.ToolTip = resources.GetString("_quotGridControl.EmbeddedNavigator.ToolTip");
            this._quotGridControl.EmbeddedNavigator.ToolTipIconType = ((DevExpress.Utils.ToolTipIconType)(resources.GetObject("_quotGridControl.EmbeddedNavigator.ToolTipIconType")));
            this._quotGridControl.EmbeddedNavigator.ToolTipTitle = resources.GetString("_quotGridControl.EmbeddedNavigator.ToolTipTitle");
            this._quotGridControl.MainView = this._quotGridView;
            this._quotGridControl.Name = "_quotGridControl";
            this._quotGridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._gateLookUpEdit1,
            this._tickerLookUpEdit1,
            this._cbQuotIntervals});
            this._quotGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._quotGridView,
            this.gridView5});
            // 
            // _quotGridView
            // 
            resources.ApplyResources(this._quotGridView, "_quotGridView");
            this._quotGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn6,
            this.colGateId1,
            this.gridColumn8,
            this.colSecInterval});
            this._quotGridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this._quotGridView.GridControl = this._quotGridControl;
            this._quotGridView.Name = "_quotGridView";
            this._quotGridView.OptionsBehavior.Editable = false;
            this._quotGridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this._quotGridView.OptionsSelection.EnableAppearanceFocusedRow = false;
            this._quotGridView.OptionsView.ShowGroupPanel = false;
            this._quotGridView.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this._quotGridView_CustomUnboundColumnData);
            // 
            // gridColumn6
            // 
            resources.ApplyResources(this.gridColumn6, "gridColumn6");
            this.gridColumn6.ColumnEdit = this._tickerLookUpEdit1;
            this.gridColumn6.FieldName = "tickerId";
            this.gridColumn6.Name = "gridColumn6";
            // 
            // _tickerLookUpEdit1
            // 
            resources.ApplyResources(this._tickerLookUpEdit1, "_tickerLookUpEdit1");
            this._tickerLookUpEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_tickerLookUpEdit1.Buttons"))))});
            this._tickerLookUpEdit1.DisplayMember = "name";
            this._tickerLookUpEdit1.Name = "_tickerLookUpEdit1";
            this._tickerLookUpEdit1.ValueMember = "id";
            // 
            // colGateId1
            // 
            resources.ApplyResources(this.colGateId1, "colGateId1");
            this.colGateId1.ColumnEdit = this._gateLookUpEdit1;
            this.colGateId1.FieldName = "colGateId";
            this.colGateId1.Name = "colGateId1";
            this.colGateId1.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            // 
            // _gateLookUpEdit1
            // 
            resources.ApplyResources(this._gateLookUpEdit1, "_gateLookUpEdit1");
            this._gateLookUpEdit1.DisplayMember = "name";
            this._gateLookUpEdit1.Name = "_gateLookUpEdit1";
            this._gateLookUpEdit1.ValueMember = "id";
            // 
            // gridColumn8
            // 
            resources.ApplyResources(this.gridColumn8, "gridColumn8");
            this.gridColumn8.FieldName = "secName";
            this.gridColumn8.Name = "gridColumn8";
            // 
            // colSecInterval
            // 
            resources.ApplyResources(this.colSecInterval, "colSecInterval");
            this.colSecInterval.ColumnEdit = this._cbQuotIntervals;
            this.colSecInterval.FieldName = "colSecInterval";
            this.colSecInterval.Name = "colSecInterval";
            this.colSecInterval.UnboundType = DevExpress.Data.UnboundColumnType.String;
            // 
            // _cbQuotIntervals
            // 
            resources.ApplyResources(this._cbQuotIntervals, "_cbQuotIntervals");
            this._cbQuotIntervals.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_cbQuotIntervals.Buttons"))))});
            this._cbQuotIntervals.Name = "_cbQuotIntervals";
            // 
            // gridView5
            // 
            resources.ApplyResources(this.gridView5, "gridView5");
            this.gridView5.GridControl = this._quotGridControl;
            this.gridView5.Name = "gridView5";
            // 
            // _tpDeals
            // 
            resources.ApplyResources(this._tpDeals, "_tpDeals");
            this._tpDeals.Controls.Add(this._btnDelTickerForDeals);
            this._tpDeals.Controls.Add(this._btnAddTickerForDeals);
            this._tpDeals.Controls.Add(this._dealsGridControl);
            this._tpDeals.Name = "_tpDeals";
            // 
            // _btnDelTickerForDeals
            // 
            resources.ApplyResources(this._btnDelTickerForDeals, "_btnDelTickerForDeals");
            this._btnDelTickerForDeals.Name = "_btnDelTickerForDeals";
            this._btnDelTickerForDeals.Click += new System.EventHandler(this._btnDelTickerForDeals_Click);
            // 
            // _btnAddTickerForDeals
            // 
            resources.ApplyResources(this._btnAddTickerForDeals, "_btnAddTickerForDeals");
            this._btnAddTickerForDeals.Name = "_btnAddTickerForDeals";
            this._btnAddTickerForDeals.Click += new System.EventHandler(this._btnAddTickerForDeals_Click);
            // 
            // _dealsGridControl
            // 
            resources.ApplyResources(this._dealsGridControl, "_dealsGridControl");
            // 
            // 
            // 
            this._dealsGridControl.EmbeddedNavigator.AccessibleDescription = resources.GetString("_dealsGridControl.EmbeddedNavigator.AccessibleDescription");
            this._dealsGridControl.EmbeddedNavigator.AccessibleName = resources.GetString("_dealsGridControl.EmbeddedNavigator.AccessibleName");
            this._dealsGridControl.EmbeddedNavigator.AllowHtmlTextInToolTip = ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("_dealsGridControl.EmbeddedNavigator.AllowHtmlTextInToolTip")));
            this._dealsGridControl.EmbeddedNavigator.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_dealsGridControl.EmbeddedNavigator.Anchor")));
            this._dealsGridControl.EmbeddedNavigator.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_dealsGridControl.EmbeddedNavigator.BackgroundImage")));
            this._dealsGridControl.EmbeddedNavigator.BackgroundImageLayout = ((System.Windows.Forms.ImageLayout)(resources.GetObject("_dealsGridControl.EmbeddedNavigator.BackgroundImageLayout")));
            this._dealsGridControl.EmbeddedNavigator.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_dealsGridControl.EmbeddedNavigator.ImeMode")));
            this._dealsGridControl.EmbeddedNavigator.MaximumSize = ((System.Drawing.Size)(resources.GetObject("_dealsGridControl.EmbeddedNavigator.MaximumSize")));
            this._dealsGridControl.EmbeddedNavigator.TextLocation = ((DevExpress.XtraEditors.NavigatorButtonsTextLocation)(resources.GetObject("_dealsGridControl.EmbeddedNavigator.TextLocation")));
            this._dealsGridControl.EmbeddedNavigator.ToolTip = resources.GetString("_dealsGridControl.EmbeddedNavigator.ToolTip");
            this._dealsGridControl.EmbeddedNavigator.ToolTipIconType = ((DevExpress.Utils.ToolTipIconType)(resources.GetObject("_dealsGridControl.EmbeddedNavigator.ToolTipIconType")));
            this._dealsGridControl.EmbeddedNavigator.ToolTipTitle = resources.GetString("_dealsGridControl.EmbeddedNavigator.ToolTipTitle");
            this._dealsGridControl.MainView = this._dealsGridView;
            this._dealsGridControl.Name = "_dealsGridControl";
            this._dealsGridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._gateLookUpEdit,
            this._tickerLookUpEdit});
            this._dealsGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._dealsGridView,
            this.gridView3});
            // 
            // _dealsGridView
            // 
            resources.ApplyResources(this._dealsGridView, "_dealsGridView");
            this._dealsGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn3,
            this.colGateId,
            this.gridColumn5});
            this._dealsGridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this._dealsGridView.GridControl = this._dealsGridControl;
            this._dealsGridView.Name = "_dealsGridView";
            this._dealsGridView.OptionsBehavior.Editable = false;
            this._dealsGridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this._dealsGridView.OptionsSelection.EnableAppearanceFocusedRow = false;
            this._dealsGridView.OptionsView.ShowGroupPanel = false;
            this._dealsGridView.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this._dealsGridView_CustomUnboundColumnData);
            // 
            // gridColumn3
            // 
            resources.ApplyResources(this.gridColumn3, "gridColumn3");
            this.gridColumn3.ColumnEdit = this._tickerLookUpEdit;
            this.gridColumn3.FieldName = "tickerId";
            this.gridColumn3.Name = "gridColumn3";
            // 
            // _tickerLookUpEdit
            // 
            resources.ApplyResources(this._tickerLookUpEdit, "_tickerLookUpEdit");
            this._tickerLookUpEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_tickerLookUpEdit.Buttons"))))});
            this._tickerLookUpEdit.DisplayMember = "name";
            this._tickerLookUpEdit.Name = "_tickerLookUpEdit";
            this._tickerLookUpEdit.ValueMember = "id";
            // 
            // colGateId
            // 
            resources.ApplyResources(this.colGateId, "colGateId");
            this.colGateId.ColumnEdit = this._gateLookUpEdit;
            this.colGateId.FieldName = "colGateId";
            this.colGateId.Name = "colGateId";
            this.colGateId.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            // 
            // _gateLookUpEdit
            // 
            resources.ApplyResources(this._gateLookUpEdit, "_gateLookUpEdit");
            this._gateLookUpEdit.DisplayMember = "name";
            this._gateLookUpEdit.Name = "_gateLookUpEdit";
            this._gateLookUpEdit.ValueMember = "id";
            // 
            // gridColumn5
            // 
            resources.ApplyResources(this.gridColumn5, "gridColumn5");
            this.gridColumn5.FieldName = "secName";
            this.gridColumn5.Name = "gridColumn5";
            // 
            // gridView3
            // 
            resources.ApplyResources(this.gridView3, "gridView3");
            this.gridView3.GridControl = this._dealsGridControl;
            this.gridView3.Name = "gridView3";
            // 
            // SelectMetaStockProp
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.xtraTabControl1);
            this.Controls.Add(this._tbMetaStockDir);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._btnSelectFile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectMetaStockProp";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._tbMetaStockDir.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this._tpQuot.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._quotGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._quotGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._tickerLookUpEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gateLookUpEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbQuotIntervals)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView5)).EndInit();
            this._tpDeals.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._dealsGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dealsGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._tickerLookUpEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gateLookUpEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView3)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        #region private event handlers
        /// <summary>
        /// On a confirmed folder, the path is shown and rescanned; cancelling the browser leaves
        /// everything unchanged. A failed scan clears the path and the file list and shows the
        /// error.
        /// </summary>
        private void _btnSelectFile_Click(object sender, EventArgs e)
		{
			try
			{
				if (_folderBrowserDialog.ShowDialog() == DialogResult.OK)
				{
					this._tbMetaStockDir.Text = _folderBrowserDialog.SelectedPath;
					_metaStockHelper = new MetaStockHelper(this._tbMetaStockDir.Text);
                    _msdfs = _metaStockHelper.GetAllDatFiles();
				}
			}
			catch (System.Exception ex)
			{
				this._tbMetaStockDir.Text = "";
				_msdfs = null;
				_metaStockHelper = null;

				ClientLogger.ShowError(this, ex);
			}
		}

        /// <summary>
        /// Fills the deals grid's unbound gateway column. ListSourceRowIndex indexes the bound
        /// DataTable's Rows directly. The value is the cached ticker's gatewayId, which
        /// _gateLookUpEdit turns into a name; a ticker missing from the cache leaves the cell
        /// empty.
        /// </summary>
        private void _dealsGridView_CustomUnboundColumnData(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs e)
		{
			try
			{
				if (e.IsGetData)
				{
					DataRow				row;
					MainDataset.TickerTableRow		tickerRow;

					row = ((System.Data.DataTable) _dealsGridControl.DataSource).Rows[e.ListSourceRowIndex];
					if (row != null)
					{
						if (e.Column.Equals(this.colGateId))
						{
							tickerRow = ClientLoader.ClientDataCache.Instance.DataSet.TickerTable.FindByid((Guid) row["tickerId"]);
							if (tickerRow != null)
								e.Value = tickerRow.gatewayId;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// On any error the handler detaches itself, so the grid stops calling it and the
				// message appears once instead of once per cell.
				this._dealsGridView.CustomUnboundColumnData -= new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this._dealsGridView_CustomUnboundColumnData);
				ClientLogger.ShowError(this, ex);
			}
		}

		/// <summary>
		/// Does the same gateway lookup for the quote grid and also fills the interval column: the
		/// stored int is cast back to IntervalType and shown as the matching resource string. For
		/// example, DAY1 shows METASTOCK_INT_DAY, and any other code leaves the cell blank.
		/// </summary>
		private void _quotGridView_CustomUnboundColumnData(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs e)
		{
			try
			{
				if (e.IsGetData)
				{
					DataRow		row;
					MainDataset.TickerTableRow		tickerRow;

					row = ((System.Data.DataTable) _quotGridControl.DataSource).Rows[e.ListSourceRowIndex];
					if (row != null)
					{
						if (e.Column.Equals(this.colGateId1))
						{
							tickerRow = ClientLoader.ClientDataCache.Instance.DataSet.TickerTable.FindByid((Guid) row["tickerId"]);
							if (tickerRow != null)
								e.Value = tickerRow.gatewayId;
						}
						else if (e.Column.Equals(this.colSecInterval))
						{
							switch ((SpbBSKnownLayer.Framework.AcrQuotationFactory.IntervalType) row["interval"])
							{
							case SpbBSKnownLayer.Framework.AcrQuotationFactory.IntervalType.MINUTE1:
								e.Value = SpbBSKnownLayer.Resources.ResourceStrings.Instance.METASTOCK_INT_MINUTE;
								break;
							case SpbBSKnownLayer.Framework.AcrQuotationFactory.IntervalType.HOUR1:
								e.Value = SpbBSKnownLayer.Resources.ResourceStrings.Instance.METASTOCK_INT_HOUR;
								break;
							case SpbBSKnownLayer.Framework.AcrQuotationFactory.IntervalType.DAY1:
								e.Value = SpbBSKnownLayer.Resources.ResourceStrings.Instance.METASTOCK_INT_DAY;
								break;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				this._quotGridView.CustomUnboundColumnData -= new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this._quotGridView_CustomUnboundColumnData);
				ClientLogger.ShowError(this, ex);
			}
		}

        /// <summary>
        /// Needs a scanned folder. If _msdfs is null, the text box path is rescanned when it
        /// exists; otherwise focus moves to the box and the catch shows the thrown message. The
        /// picker gets the folder, ExportUnit.Deals and the parameters, and on OK its ticker and
        /// dat file become a new deals row.
        /// </summary>
        private void _btnAddTickerForDeals_Click(object sender, EventArgs e)
		{
			try
			{
				if (_msdfs == null)
				{
					if (Directory.Exists(this._tbMetaStockDir.Text))
					{
						_metaStockHelper = new MetaStockHelper(this._tbMetaStockDir.Text);
                        _msdfs = _metaStockHelper.GetAllDatFiles();
					}
					else
					{
						_tbMetaStockDir.Select();
						throw new System.Exception(SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_NEED_SELECT_MS_FOLDER);
					}
				}

				SelectTickerForMetaStockForm		tickerMetaForm = new SelectTickerForMetaStockForm(this._tbMetaStockDir.Text, SelectMetaStockProp.ExportUnit.Deals, _exportParameters);

				if (tickerMetaForm.ShowDialog() == DialogResult.OK)
				{
					System.Data.DataRow		newRow = _exportParameters._dtTickerForDeals.NewRow();

					newRow["tickerId"] = tickerMetaForm.SelectedTickerId;
					newRow["datFile"] = tickerMetaForm.MetaStockDatFile.FileName;
					newRow["secName"] = tickerMetaForm.MetaStockDatFile.SecName;

					_exportParameters._dtTickerForDeals.Rows.Add(newRow);
					// AcceptChanges marks the new row Unchanged, the same state the table is left
					// in after a delete.
					newRow.AcceptChanges();
				}
			}
			catch (System.Exception ex)
			{
				ClientLogger.ShowError(this, ex);
			}
		}

        private void _btnDelTickerForDeals_Click(object sender, EventArgs e)
		{
			try
			{
				// int.MinValue is the grid's handle for no focused row, and deletion also needs
				// the user's Yes.
				if (this._dealsGridView.FocusedRowHandle != int.MinValue &&
					MessageBox.Show(ResourceStrings.Instance.MSG_DELETE_ROW,
					ResourceStrings.Instance.MSG_WARNING,
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question) == DialogResult.Yes)
				{
					// GetDataRow maps the focused grid row to its DataRow in the parameters table,
					// so the row leaves the caller's data directly.
					_exportParameters._dtTickerForDeals.Rows.Remove(_dealsGridView.GetDataRow(_dealsGridView.FocusedRowHandle));

					_exportParameters._dtTickerForDeals.AcceptChanges();
				}
			}
			catch (System.Exception ex)
			{
				ClientLogger.ShowError(this, ex);
			}
		}

        /// <summary>
        /// The folder is rescanned before it is accepted. If the rescan throws, the error is shown
        /// and DialogResult stays unset, so the dialog stays open. Only a successful pass stores
        /// the directory and the refresh flag and sets DialogResult, which closes the modal dialog.
        /// </summary>
        private void _btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				if (Directory.Exists(this._tbMetaStockDir.Text))
				{
					_metaStockHelper = new MetaStockHelper(this._tbMetaStockDir.Text);
                    _msdfs = _metaStockHelper.GetAllDatFiles();

					_exportParameters.MetaStockDirectory = this._tbMetaStockDir.Text;
					_exportParameters.FullQuotRefresh = this._cbRefreshAllQuot.Checked;
				}
				else
				{
					_tbMetaStockDir.Select();
					throw new System.Exception(ResourceStrings.Instance.MSG_NEED_SELECT_MS_FOLDER);
				}

				this.DialogResult = DialogResult.OK;
			}
			catch (System.Exception ex)
			{
				ClientLogger.ShowError(this, ex);
			}
		}

        /// <summary>
        /// Mirrors the deals add with ExportUnit.Quotations and also stores the picker's interval
        /// as an int in the interval column.
        /// </summary>
        private void _btnAddTickerForQuot_Click(object sender, EventArgs e)
		{
			try
			{
				if (_msdfs == null)
				{
					if (Directory.Exists(this._tbMetaStockDir.Text))
					{
						_metaStockHelper = new MetaStockHelper(this._tbMetaStockDir.Text);
                        _msdfs = _metaStockHelper.GetAllDatFiles();
					}
					else
					{
						_tbMetaStockDir.Select();
						throw new System.Exception(SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_NEED_SELECT_MS_FOLDER);
					}
				}

				SelectTickerForMetaStockForm		tickerMetaForm = new SelectTickerForMetaStockForm(this._tbMetaStockDir.Text, SelectMetaStockProp.ExportUnit.Quotations, _exportParameters);

				if (tickerMetaForm.ShowDialog() == DialogResult.OK)
				{
					System.Data.DataRow		newRow = _exportParameters._dtTickerForQuot.NewRow();

					newRow["tickerId"] = tickerMetaForm.SelectedTickerId;
					newRow["datFile"] = tickerMetaForm.MetaStockDatFile.FileName;
					newRow["secName"] = tickerMetaForm.MetaStockDatFile.SecName;
					newRow["interval"] = (int) tickerMetaForm.SelectedIntervalType;

					_exportParameters._dtTickerForQuot.Rows.Add(newRow);
					newRow.AcceptChanges();
				}
			}
			catch (System.Exception ex)
			{
				ClientLogger.ShowError(this, ex);
			}
		}

        /// <summary>
        /// Mirrors the deals delete for the quote table.
        /// </summary>
        private void _btnDelTickerForQuot_Click(object sender, EventArgs e)
		{
			try
			{
				if (this._quotGridView.FocusedRowHandle != int.MinValue &&
					MessageBox.Show(ResourceStrings.Instance.MSG_DELETE_ROW,
					ResourceStrings.Instance.MSG_WARNING,
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question) == DialogResult.Yes)
				{
					_exportParameters._dtTickerForQuot.Rows.Remove(_quotGridView.GetDataRow(_quotGridView.FocusedRowHandle));

					_exportParameters._dtTickerForQuot.AcceptChanges();
				}
			}
			catch (System.Exception ex)
			{
				ClientLogger.ShowError(this, ex);
			}
		}
        #endregion

        #region public properties, methods
        /// <summary>
        /// Tells SelectTickerForMetaStockForm which table the picked ticker is for.
        /// </summary>
        public enum ExportUnit
        {
            Quotations,
            Deals,
        }
        public MetaStockExportParameters ExportParameters
        {
            get
            {
                return _exportParameters;
            }
        }
        #endregion

        #region private members
        /// <summary>
        /// The result of the latest successful folder scan. It is null until a scan succeeds and
        /// again after a failed one, and while it is null the add buttons rescan first. The shown
        /// code only checks whether it is null.
        /// </summary>
        private MetaStockDatFile[]	_msdfs;
        #endregion
    }
}
