/*
 * A dialog for choosing a section, a ticker in that section, an interval and a MetaStock data
 * file, and for checking that choice against the existing export parameters. The constructor reads
 * every data file in the given folder once and fills the section list with enabled sections.
 * Picking a section narrows the ticker list, and picking an interval narrows the file list. The OK
 * handler stores the selection only when every check passes, so callers should read
 * SelectedTickerId and MetaStockDatFile only after ShowDialog returns OK.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Data;
using ClientLoader;
using SpbBSKnownLayer.Resources;
using SpbBSKnownLayer.Framework;
using DevExpress.XtraEditors.Repository;

namespace CommonLib.Export
{
  /// <summary>
  /// Selects a ticker and a MetaStock data file for export.
  /// </summary>
  public class SelectTickerForMetaStockForm : DevExpress.XtraEditors.XtraForm
  {
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label2;
    private DevExpress.XtraEditors.LookUpEdit _gateLookUpEdit;
    private DevExpress.XtraEditors.SimpleButton _btnCancel;
    private DevExpress.XtraEditors.SimpleButton _btnOK;
    private LookUpEdit _tickerLookUpEdit;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private DataView _dvTickers;
    private Guid _selectedTickerId;
    /// <summary>
    /// Null until a successful OK, like _selectedTickerId, which stays Guid.Empty until then.
    /// </summary>
    private MetaStockDatFile _selectedMetaStockDatFile;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label1;
    private DevExpress.XtraEditors.ComboBoxEdit _cbInterval;
    private DevExpress.XtraEditors.LookUpEdit _secNameLookUpEdit;
    private MetaStockExportParameters _exportParameters;
    private SelectMetaStockProp.ExportUnit _exportUnit;
    private DevExpress.XtraEditors.SimpleButton _btnCreateSec;
    /// <summary>
    /// A snapshot of all data files in the folder, refreshed only after a new section is created
    /// through _btnCreateSec_Click.
    /// </summary>
    private MetaStockDatFile[] _msdfs;
    private MetaStockHelper _metaStockHelper;
    private DataView _dvSections;
    private System.Windows.Forms.GroupBox groupBox1;

    /// <summary>
    /// exportUnit must be Quotations or Deals; any other value throws ArgumentException after the
    /// controls are already built.
    /// </summary>
    public SelectTickerForMetaStockForm(string msDir, SelectMetaStockProp.ExportUnit exportUnit, MetaStockExportParameters exportParameters)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      _exportParameters = exportParameters;
      _metaStockHelper = new MetaStockHelper(msDir);
      _msdfs = _metaStockHelper.GetAllDatFiles();

      _dvSections = new DataView(ClientDataCache.Instance.DataSet.SectionsTable);
      // String.Format renders false as "False", so the filter keeps only rows whose disabled
      // column equals False.
      _dvSections.RowFilter = String.Format("{0} = '{1}'",
        ClientDataCache.Instance.DataSet.SectionsTable.disabledColumn.ColumnName, false);
      _gateLookUpEdit.Properties.DataSource = _dvSections;
      _dvTickers = new DataView(ClientDataCache.Instance.DataSet.TickerTable);
      // Filtering on the empty Guid means only tickers with an empty section id match until
      // _gateLookUpEdit_EditValueChanged installs the filter for a real section.
      _dvTickers.RowFilter = String.Format("{0} = '{1}'",
        ClientDataCache.Instance.DataSet.TickerTable.sectionIdColumn.ColumnName, Guid.Empty);
      _tickerLookUpEdit.Properties.DataSource = _dvTickers;
      _exportUnit = exportUnit;
      switch (_exportUnit)
      {
        case SelectMetaStockProp.ExportUnit.Quotations:
          {
            // Quotations offer minute, hour and day intervals, and the file list follows the
            // chosen one through _cbInterval_SelectedIndexChanged.
            _cbInterval.Enabled = true;
            _cbInterval.Properties.Items.Add(new MetastockIntervalItem(ResourceStrings.Instance.METASTOCK_INT_MINUTE, AcrQuotationFactory.IntervalType.MINUTE1));
            _cbInterval.Properties.Items.Add(new MetastockIntervalItem(ResourceStrings.Instance.METASTOCK_INT_HOUR, AcrQuotationFactory.IntervalType.HOUR1));
            _cbInterval.Properties.Items.Add(new MetastockIntervalItem(ResourceStrings.Instance.METASTOCK_INT_DAY, AcrQuotationFactory.IntervalType.DAY1));
            _cbInterval.SelectedIndex = 0;
            break;
          }
        case SelectMetaStockProp.ExportUnit.Deals:
          {
            // Deals have a single, locked TICKS interval, so the file list is set here directly to
            // the tick files.
            _cbInterval.Properties.Items.Add(new MetastockIntervalItem(ResourceStrings.Instance.METASTOCK_INT_TICKS, AcrQuotationFactory.IntervalType.TICKS));
            _cbInterval.SelectedIndex = 0;
            _cbInterval.Enabled = false;
            
            ArrayList arrD = new ArrayList();
            foreach (MetaStockDatFile msdf in _msdfs)
              if (msdf.IntervalType == AcrQuotationFactory.IntervalType.TICKS)
                arrD.Add(msdf);
            _secNameLookUpEdit.Properties.DataSource = arrD;
            break;
          }
        default:
          {
            throw new System.ArgumentException();
          }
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectTickerForMetaStockForm));
      this.label3 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this._gateLookUpEdit = new DevExpress.XtraEditors.LookUpEdit();
      this._btnCancel = new DevExpress.XtraEditors.SimpleButton();
      this._btnOK = new DevExpress.XtraEditors.SimpleButton();
      this._tickerLookUpEdit = new DevExpress.XtraEditors.LookUpEdit();
      this.label4 = new System.Windows.Forms.Label();
      this._secNameLookUpEdit = new DevExpress.XtraEditors.LookUpEdit();
      this.label1 = new System.Windows.Forms.Label();
      this._cbInterval = new DevExpress.XtraEditors.ComboBoxEdit();
      this._btnCreateSec = new DevExpress.XtraEditors.SimpleButton();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      ((System.ComponentModel.ISupportInitialize)(this._gateLookUpEdit.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._tickerLookUpEdit.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._secNameLookUpEdit.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._cbInterval.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // _gateLookUpEdit
      // 
      resources.ApplyResources(this._gateLookUpEdit, "_gateLookUpEdit");
      this._gateLookUpEdit.Name = "_gateLookUpEdit";
      this._gateLookUpEdit.Properties.AccessibleDescription = resources.GetString("_gateLookUpEdit.Properties.AccessibleDescription");
      this._gateLookUpEdit.Properties.AccessibleName = resources.GetString("_gateLookUpEdit.Properties.AccessibleName");
      this._gateLookUpEdit.Properties.AutoHeight = ((bool)(resources.GetObject("_gateLookUpEdit.Properties.AutoHeight")));
      this._gateLookUpEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_gateLookUpEdit.Properties.Buttons"))))});
      this._gateLookUpEdit.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("_gateLookUpEdit.Properties.Columns"), resources.GetString("_gateLookUpEdit.Properties.Columns1"))});
      this._gateLookUpEdit.Properties.DisplayMember = "name";
      this._gateLookUpEdit.Properties.NullText = resources.GetString("_gateLookUpEdit.Properties.NullText");
      this._gateLookUpEdit.Properties.NullValuePrompt = resources.GetString("_gateLookUpEdit.Properties.NullValuePrompt");
      this._gateLookUpEdit.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_gateLookUpEdit.Properties.NullValuePromptShowForEmptyValue")));
      this._gateLookUpEdit.Properties.ValueMember = "id";
      this._gateLookUpEdit.EditValueChanged += new System.EventHandler(this._gateLookUpEdit_EditValueChanged);
      // 
      // _btnCancel
      // 
      resources.ApplyResources(this._btnCancel, "_btnCancel");
      this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._btnCancel.Name = "_btnCancel";
      // 
      // _btnOK
      // 
      resources.ApplyResources(this._btnOK, "_btnOK");
      this._btnOK.Name = "_btnOK";
      this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
      // 
      // _tickerLookUpEdit
      // 
      resources.ApplyResources(this._tickerLookUpEdit, "_tickerLookUpEdit");
      this._tickerLookUpEdit.Name = "_tickerLookUpEdit";
      this._tickerLookUpEdit.Properties.AccessibleDescription = resources.GetString("_tickerLookUpEdit.Properties.AccessibleDescription");
      this._tickerLookUpEdit.Properties.AccessibleName = resources.GetString("_tickerLookUpEdit.Properties.AccessibleName");
      this._tickerLookUpEdit.Properties.AutoHeight = ((bool)(resources.GetObject("_tickerLookUpEdit.Properties.AutoHeight")));
      this._tickerLookUpEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_tickerLookUpEdit.Properties.Buttons"))))});
      this._tickerLookUpEdit.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("_tickerLookUpEdit.Properties.Columns"), resources.GetString("_tickerLookUpEdit.Properties.Columns1"))});
      this._tickerLookUpEdit.Properties.DisplayMember = "name";
      this._tickerLookUpEdit.Properties.NullText = resources.GetString("_tickerLookUpEdit.Properties.NullText");
      this._tickerLookUpEdit.Properties.NullValuePrompt = resources.GetString("_tickerLookUpEdit.Properties.NullValuePrompt");
      this._tickerLookUpEdit.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_tickerLookUpEdit.Properties.NullValuePromptShowForEmptyValue")));
      this._tickerLookUpEdit.Properties.ValueMember = "id";
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // _secNameLookUpEdit
      // 
      resources.ApplyResources(this._secNameLookUpEdit, "_secNameLookUpEdit");
      this._secNameLookUpEdit.Name = "_secNameLookUpEdit";
      this._secNameLookUpEdit.Properties.AccessibleDescription = resources.GetString("_secNameLookUpEdit.Properties.AccessibleDescription");
      this._secNameLookUpEdit.Properties.AccessibleName = resources.GetString("_secNameLookUpEdit.Properties.AccessibleName");
      this._secNameLookUpEdit.Properties.AutoHeight = ((bool)(resources.GetObject("_secNameLookUpEdit.Properties.AutoHeight")));
      this._secNameLookUpEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_secNameLookUpEdit.Properties.Buttons"))))});
      this._secNameLookUpEdit.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("_secNameLookUpEdit.Properties.Columns"), resources.GetString("_secNameLookUpEdit.Properties.Columns1"))});
      this._secNameLookUpEdit.Properties.DisplayMember = "SecName";
      this._secNameLookUpEdit.Properties.NullText = resources.GetString("_secNameLookUpEdit.Properties.NullText");
      this._secNameLookUpEdit.Properties.NullValuePrompt = resources.GetString("_secNameLookUpEdit.Properties.NullValuePrompt");
      this._secNameLookUpEdit.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_secNameLookUpEdit.Properties.NullValuePromptShowForEmptyValue")));
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      this.label1.Click += new System.EventHandler(this.label1_Click);
      // 
      // _cbInterval
      // 
      resources.ApplyResources(this._cbInterval, "_cbInterval");
      this._cbInterval.Name = "_cbInterval";
      this._cbInterval.Properties.AccessibleDescription = resources.GetString("_cbInterval.Properties.AccessibleDescription");
      this._cbInterval.Properties.AccessibleName = resources.GetString("_cbInterval.Properties.AccessibleName");
      this._cbInterval.Properties.AutoHeight = ((bool)(resources.GetObject("_cbInterval.Properties.AutoHeight")));
      this._cbInterval.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_cbInterval.Properties.Buttons"))))});
      this._cbInterval.Properties.NullValuePrompt = resources.GetString("_cbInterval.Properties.NullValuePrompt");
      this._cbInterval.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_cbInterval.Properties.NullValuePromptShowForEmptyValue")));
      this._cbInterval.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this._cbInterval.SelectedIndexChanged += new System.EventHandler(this._cbInterval_SelectedIndexChanged);
      // 
      // _btnCreateSec
      // 
      resources.ApplyResources(this._btnCreateSec, "_btnCreateSec");
      this._btnCreateSec.Name = "_btnCreateSec";
      this._btnCreateSec.Click += new System.EventHandler(this._btnCreateSec_Click);
      // 
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // SelectTickerForMetaStockForm
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.label4);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this._btnCreateSec);
      this.Controls.Add(this._cbInterval);
      this.Controls.Add(this.label1);
      this.Controls.Add(this._secNameLookUpEdit);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label2);
      this.Controls.Add(this._gateLookUpEdit);
      this.Controls.Add(this._btnCancel);
      this.Controls.Add(this._btnOK);
      this.Controls.Add(this._tickerLookUpEdit);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SelectTickerForMetaStockForm";
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.SelectTickerForm_Load);
      ((System.ComponentModel.ISupportInitialize)(this._gateLookUpEdit.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._tickerLookUpEdit.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._secNameLookUpEdit.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._cbInterval.Properties)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    public Guid SelectedTickerId
    {
      get { return _selectedTickerId; }
    }

    public MetaStockDatFile MetaStockDatFile
    {
      get { return _selectedMetaStockDatFile; }
    }

    /// <summary>
    /// Falls back to MINUTE1 when the combo is empty or nothing is selected; in Deals mode it
    /// returns TICKS.
    /// </summary>
    public AcrQuotationFactory.IntervalType SelectedIntervalType
    {
      get 
      { 
        if (_cbInterval.Properties.Items.Count > 0 && _cbInterval.SelectedItem != null)
          return ((MetastockIntervalItem)_cbInterval.SelectedItem).IntervalType;
        else
          return AcrQuotationFactory.IntervalType.MINUTE1;
      }
    }

    /// <summary>
    /// Rebuilds the ticker filter for the chosen section and clears the ticker choice, setting the
    /// null text to an empty-list message when no ticker matches and to a selection prompt
    /// otherwise. A null EditValue leaves the filter as it was. The cast assumes the section id
    /// value is a Guid.
    /// </summary>
    private void _gateLookUpEdit_EditValueChanged(object sender, System.EventArgs e)
    {
      string _parentRelationGTSS = ClientDataCache.Instance.DataSet.TickerTable.sectionIdColumn.ColumnName;
      if (_gateLookUpEdit.EditValue != null)
      {
        Guid id = (Guid)_gateLookUpEdit.EditValue;
        string filter = String.Format("{0} = '{1}'",
          _parentRelationGTSS, id);
        _dvTickers.RowFilter = filter;
        if (_dvTickers.Count <= 0)
        {
          _tickerLookUpEdit.EditValue = null;
          _tickerLookUpEdit.Properties.NullText = ResourceStrings.Instance.MSG_MYTICKERS_EMPTY;
        }
        else
        {
          _tickerLookUpEdit.EditValue = null;
          _tickerLookUpEdit.Properties.NullText = ResourceStrings.Instance.MSG_SELECT_TICKER;
        }
      }
    }

    /// <summary>
    /// Checks run in a fixed order: a ticker is chosen, that ticker is still in the cache table, a
    /// data file is chosen with non-empty text, its SecName is not already used, and the ticker is
    /// not already exported. The first failure throws an exception with a resource message, which
    /// is caught and shown, so DialogResult is not set and the dialog stays open.
    /// </summary>
    private void _btnOK_Click(object sender, System.EventArgs e)
    {
      try
      {
        if (_tickerLookUpEdit.EditValue != null)
        {
          if (ClientDataCache.Instance.DataSet.TickerTable.FindByid((Guid)_tickerLookUpEdit.EditValue) != null)
          {
            if (_secNameLookUpEdit.EditValue != null && _secNameLookUpEdit.Text != "")
            {
              // A data file whose SecName is already in the export parameters is refused, so one
              // section cannot serve two exports.
              if (!_exportParameters.IsSecExist(((MetaStockDatFile)_secNameLookUpEdit.EditValue).SecName))
              {
                switch (_exportUnit)
                {
                  case SelectMetaStockProp.ExportUnit.Quotations:
                    {
                      // Quotation exports are keyed by ticker and interval, so one ticker can
                      // appear once per interval; deal exports below are keyed by ticker alone.
                      if (_exportParameters.FindQuotExpParamRowByTickerIdAndInterval((Guid)_tickerLookUpEdit.EditValue, SelectedIntervalType) == null)
                      {
                        _selectedTickerId = (Guid)_tickerLookUpEdit.EditValue;
                        _selectedMetaStockDatFile = (MetaStockDatFile)_secNameLookUpEdit.EditValue;
                      }
                      else
                        throw new Exception(ResourceStrings.Instance.MSG_MS_TICKER_EXIST);
                      break;
                    }
                  case SelectMetaStockProp.ExportUnit.Deals:
                    {
                      if (_exportParameters.FindDealsExpParamRowByTickerId((Guid)_tickerLookUpEdit.EditValue) == null)
                      {
                        _selectedTickerId = (Guid)_tickerLookUpEdit.EditValue;
                        _selectedMetaStockDatFile = (MetaStockDatFile)_secNameLookUpEdit.EditValue;
                      }
                      else
                        throw new Exception(ResourceStrings.Instance.MSG_MS_TICKER_EXIST);
                      break;
                    }
                  default:
                    {
                      throw new System.ArgumentException();
                    }
                }
              }
              else
                throw new Exception(ResourceStrings.Instance.MSG_MS_SECNAME_EXIST);
            }
            else
              throw new Exception(ResourceStrings.Instance.MSG_NEED_SELECT_MS_DAT_FILE);
          }
          else
            throw new Exception(ResourceStrings.Instance.MSG_TICKER_NOTFOUND);
        }
        else
          throw new Exception(ResourceStrings.Instance.MSG_NEED_SELECT_TICKER);
        // Reached only when no check threw; setting DialogResult closes the modal dialog with OK.
        DialogResult = DialogResult.OK;
      }
      catch (Exception exc)
      {
        ClientLogger.ShowError(this, exc);
      }
    }

    private void SelectTickerForm_Load(object sender, System.EventArgs e)
    {
      // With a single section offered it is chosen and the editor locked.
      if (_dvSections.Count == 1)
      {
        // Setting EditValue raises EditValueChanged, which applies the ticker filter for this
        // section.
        _gateLookUpEdit.EditValue = _dvSections[0][ClientDataCache.Instance.DataSet.SectionsTable.idColumn.ColumnName];
        _gateLookUpEdit.Enabled = false;
      }

    }

    /// <summary>
    /// Rebuilds the file list so it holds only files whose interval matches the selected item, and
    /// clears the file choice when none match. It expects a selected item and is also called
    /// directly, with null arguments, after a section is created.
    /// </summary>
    private void _cbInterval_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      AcrQuotationFactory.IntervalType id = ((MetastockIntervalItem)_cbInterval.SelectedItem).IntervalType;
      ArrayList msdf = new ArrayList();
      foreach (MetaStockDatFile msd in _msdfs)
        if (msd.IntervalType == id)
          msdf.Add(msd);
      _secNameLookUpEdit.Properties.DataSource = msdf;
      if (msdf.Count <= 0)
        _secNameLookUpEdit.EditValue = null;
    }

    /// <summary>
    /// Opens the creation dialog for the current folder, unit and interval. On OK it re-reads the
    /// folder and reruns the interval filter so the new file can be picked.
    /// </summary>
    private void _btnCreateSec_Click(object sender, System.EventArgs e)
    {
      CreateMetaStockSecForm f = new CreateMetaStockSecForm(_metaStockHelper.MetaStockFolder, _exportUnit, ((MetastockIntervalItem)_cbInterval.SelectedItem).IntervalType);
      if (f.ShowDialog() == DialogResult.OK)
      {
        _msdfs = _metaStockHelper.GetAllDatFiles();
        _cbInterval_SelectedIndexChanged(null, null);
      }
    }

    private void label1_Click(object sender, System.EventArgs e)
    {

    }
  }

  /// <summary>
  /// Pairs display text with an interval; ToString returns the text, so the combo box shows the
  /// name while the code reads IntervalType.
  /// </summary>
  public class MetastockIntervalItem
  {
    private string _name;
    private AcrQuotationFactory.IntervalType _type;
    public MetastockIntervalItem(string name, AcrQuotationFactory.IntervalType type)
    {
      _name = name;
      _type = type;
    }

    public AcrQuotationFactory.IntervalType IntervalType
    {
      get { return _type; }
    }

    public override string ToString()
    {
      return _name;
    }
  }
}
