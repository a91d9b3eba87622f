/*
 * A modal dialog that edits an ExcelExportParameters object in place. On load it copies the
 * object's values into the controls. On OK it validates the inputs, writes them back and closes
 * with DialogResult.OK. Cancel closes through the button's preset DialogResult and writes nothing
 * back. The two CheckedChanged handlers keep the template path box and browse button usable only
 * when a new workbook is chosen and the template box is ticked. The ExportParameters property
 * returns the same object that was passed to the constructor.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SpbBSKnownLayer.Resources;

namespace CommonLib.Export
{
  public class SelectExcelProp : DevExpress.XtraEditors.XtraForm
  {
    #region Components
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private SimpleButton _btnCancel;
    private SimpleButton _btnOK;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.RadioButton _rbNewExcel;
    private System.Windows.Forms.RadioButton _rbExistExcel;
    private TextEdit _tbStartRow;
    private TextEdit _tbStartColumn;
    private TextEdit _tbWb;
    private TextEdit _tbWs;
    private TextEdit _tbTemplateFile;
    /// <summary>
    /// Shared with the caller and changed directly, so the caller sees the edits through its own
    /// reference.
    /// </summary>
    private ExcelExportParameters _exportParameters;
    private CheckEdit _cbUseTemplateFile;
    private CheckEdit _cbPrintHeader;
    private SimpleButton _btnSelectFile;
    private System.ComponentModel.Container components;
    #endregion Components

    #region Control events
    /// <summary>
    /// The parameters are stored after InitializeComponent and are first read in the Load handler,
    /// which copies them into the controls.
    /// </summary>
    public SelectExcelProp(ExcelExportParameters exportParameters)
    {
      InitializeComponent();
      _exportParameters = exportParameters;
    }
    #endregion Control events

    #region Dispose
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
          components.Dispose();
      }
      base.Dispose( disposing );
    }
    #endregion Dispose

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectExcelProp));
      this._rbNewExcel = new System.Windows.Forms.RadioButton();
      this._rbExistExcel = new System.Windows.Forms.RadioButton();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this._btnCancel = new DevExpress.XtraEditors.SimpleButton();
      this._btnOK = new DevExpress.XtraEditors.SimpleButton();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this._tbWs = new DevExpress.XtraEditors.TextEdit();
      this._tbWb = new DevExpress.XtraEditors.TextEdit();
      this._tbStartColumn = new DevExpress.XtraEditors.TextEdit();
      this._tbStartRow = new DevExpress.XtraEditors.TextEdit();
      this.label4 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this._btnSelectFile = new DevExpress.XtraEditors.SimpleButton();
      this._cbUseTemplateFile = new DevExpress.XtraEditors.CheckEdit();
      this._tbTemplateFile = new DevExpress.XtraEditors.TextEdit();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this._cbPrintHeader = new DevExpress.XtraEditors.CheckEdit();
      this.groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._tbWs.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._tbWb.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._tbStartColumn.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._tbStartRow.Properties)).BeginInit();
      this.groupBox2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._cbUseTemplateFile.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._tbTemplateFile.Properties)).BeginInit();
      this.groupBox3.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._cbPrintHeader.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // _rbNewExcel
      // 
      resources.ApplyResources(this._rbNewExcel, "_rbNewExcel");
      this._rbNewExcel.Checked = true;
      this._rbNewExcel.Name = "_rbNewExcel";
      this._rbNewExcel.TabStop = true;
      this._rbNewExcel.CheckedChanged += new System.EventHandler(this._rbNewExcel_CheckedChanged);
      // 
      // _rbExistExcel
      // 
      resources.ApplyResources(this._rbExistExcel, "_rbExistExcel");
      this._rbExistExcel.Name = "_rbExistExcel";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      this.label1.Tag = "";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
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
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Controls.Add(this._tbWs);
      this.groupBox1.Controls.Add(this._tbWb);
      this.groupBox1.Controls.Add(this._tbStartColumn);
      this.groupBox1.Controls.Add(this._tbStartRow);
      this.groupBox1.Controls.Add(this.label4);
      this.groupBox1.Controls.Add(this.label3);
      this.groupBox1.Controls.Add(this.label1);
      this.groupBox1.Controls.Add(this.label2);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // _tbWs
      // 
      resources.ApplyResources(this._tbWs, "_tbWs");
      this._tbWs.Name = "_tbWs";
      this._tbWs.Properties.AccessibleDescription = resources.GetString("_tbWs.Properties.AccessibleDescription");
      this._tbWs.Properties.AccessibleName = resources.GetString("_tbWs.Properties.AccessibleName");
      this._tbWs.Properties.AutoHeight = ((bool)(resources.GetObject("_tbWs.Properties.AutoHeight")));
      this._tbWs.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_tbWs.Properties.Mask.AutoComplete")));
      this._tbWs.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_tbWs.Properties.Mask.BeepOnError")));
      this._tbWs.Properties.Mask.EditMask = resources.GetString("_tbWs.Properties.Mask.EditMask");
      this._tbWs.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_tbWs.Properties.Mask.IgnoreMaskBlank")));
      this._tbWs.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_tbWs.Properties.Mask.MaskType")));
      this._tbWs.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_tbWs.Properties.Mask.PlaceHolder")));
      this._tbWs.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_tbWs.Properties.Mask.SaveLiteral")));
      this._tbWs.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_tbWs.Properties.Mask.ShowPlaceHolders")));
      this._tbWs.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_tbWs.Properties.Mask.UseMaskAsDisplayFormat")));
      this._tbWs.Properties.NullValuePrompt = resources.GetString("_tbWs.Properties.NullValuePrompt");
      this._tbWs.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_tbWs.Properties.NullValuePromptShowForEmptyValue")));
      // 
      // _tbWb
      // 
      resources.ApplyResources(this._tbWb, "_tbWb");
      this._tbWb.Name = "_tbWb";
      this._tbWb.Properties.AccessibleDescription = resources.GetString("_tbWb.Properties.AccessibleDescription");
      this._tbWb.Properties.AccessibleName = resources.GetString("_tbWb.Properties.AccessibleName");
      this._tbWb.Properties.AutoHeight = ((bool)(resources.GetObject("_tbWb.Properties.AutoHeight")));
      this._tbWb.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_tbWb.Properties.Mask.AutoComplete")));
      this._tbWb.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_tbWb.Properties.Mask.BeepOnError")));
      this._tbWb.Properties.Mask.EditMask = resources.GetString("_tbWb.Properties.Mask.EditMask");
      this._tbWb.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_tbWb.Properties.Mask.IgnoreMaskBlank")));
      this._tbWb.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_tbWb.Properties.Mask.MaskType")));
      this._tbWb.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_tbWb.Properties.Mask.PlaceHolder")));
      this._tbWb.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_tbWb.Properties.Mask.SaveLiteral")));
      this._tbWb.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_tbWb.Properties.Mask.ShowPlaceHolders")));
      this._tbWb.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_tbWb.Properties.Mask.UseMaskAsDisplayFormat")));
      this._tbWb.Properties.NullValuePrompt = resources.GetString("_tbWb.Properties.NullValuePrompt");
      this._tbWb.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_tbWb.Properties.NullValuePromptShowForEmptyValue")));
      // 
      // _tbStartColumn
      // 
      resources.ApplyResources(this._tbStartColumn, "_tbStartColumn");
      this._tbStartColumn.Name = "_tbStartColumn";
      this._tbStartColumn.Properties.AccessibleDescription = resources.GetString("_tbStartColumn.Properties.AccessibleDescription");
      this._tbStartColumn.Properties.AccessibleName = resources.GetString("_tbStartColumn.Properties.AccessibleName");
      this._tbStartColumn.Properties.AutoHeight = ((bool)(resources.GetObject("_tbStartColumn.Properties.AutoHeight")));
      this._tbStartColumn.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_tbStartColumn.Properties.Mask.AutoComplete")));
      this._tbStartColumn.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_tbStartColumn.Properties.Mask.BeepOnError")));
      this._tbStartColumn.Properties.Mask.EditMask = resources.GetString("_tbStartColumn.Properties.Mask.EditMask");
      this._tbStartColumn.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_tbStartColumn.Properties.Mask.IgnoreMaskBlank")));
      this._tbStartColumn.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_tbStartColumn.Properties.Mask.MaskType")));
      this._tbStartColumn.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_tbStartColumn.Properties.Mask.PlaceHolder")));
      this._tbStartColumn.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_tbStartColumn.Properties.Mask.SaveLiteral")));
      this._tbStartColumn.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_tbStartColumn.Properties.Mask.ShowPlaceHolders")));
      this._tbStartColumn.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_tbStartColumn.Properties.Mask.UseMaskAsDisplayFormat")));
      this._tbStartColumn.Properties.NullValuePrompt = resources.GetString("_tbStartColumn.Properties.NullValuePrompt");
      this._tbStartColumn.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_tbStartColumn.Properties.NullValuePromptShowForEmptyValue")));
      // 
      // _tbStartRow
      // 
      resources.ApplyResources(this._tbStartRow, "_tbStartRow");
      this._tbStartRow.Name = "_tbStartRow";
      this._tbStartRow.Properties.AccessibleDescription = resources.GetString("_tbStartRow.Properties.AccessibleDescription");
      this._tbStartRow.Properties.AccessibleName = resources.GetString("_tbStartRow.Properties.AccessibleName");
      this._tbStartRow.Properties.AutoHeight = ((bool)(resources.GetObject("_tbStartRow.Properties.AutoHeight")));
      this._tbStartRow.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_tbStartRow.Properties.Mask.AutoComplete")));
      this._tbStartRow.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_tbStartRow.Properties.Mask.BeepOnError")));
      this._tbStartRow.Properties.Mask.EditMask = resources.GetString("_tbStartRow.Properties.Mask.EditMask");
      this._tbStartRow.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_tbStartRow.Properties.Mask.IgnoreMaskBlank")));
      this._tbStartRow.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_tbStartRow.Properties.Mask.MaskType")));
      this._tbStartRow.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_tbStartRow.Properties.Mask.PlaceHolder")));
      this._tbStartRow.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_tbStartRow.Properties.Mask.SaveLiteral")));
      this._tbStartRow.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_tbStartRow.Properties.Mask.ShowPlaceHolders")));
      this._tbStartRow.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_tbStartRow.Properties.Mask.UseMaskAsDisplayFormat")));
      this._tbStartRow.Properties.NullValuePrompt = resources.GetString("_tbStartRow.Properties.NullValuePrompt");
      this._tbStartRow.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_tbStartRow.Properties.NullValuePromptShowForEmptyValue")));
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // groupBox2
      // 
      resources.ApplyResources(this.groupBox2, "groupBox2");
      this.groupBox2.Controls.Add(this._btnSelectFile);
      this.groupBox2.Controls.Add(this._cbUseTemplateFile);
      this.groupBox2.Controls.Add(this._tbTemplateFile);
      this.groupBox2.Controls.Add(this._rbNewExcel);
      this.groupBox2.Controls.Add(this._rbExistExcel);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.TabStop = false;
      // 
      // _btnSelectFile
      // 
      resources.ApplyResources(this._btnSelectFile, "_btnSelectFile");
      this._btnSelectFile.Name = "_btnSelectFile";
      this._btnSelectFile.Click += new System.EventHandler(this._btnSelectFile_Click);
      // 
      // _cbUseTemplateFile
      // 
      resources.ApplyResources(this._cbUseTemplateFile, "_cbUseTemplateFile");
      this._cbUseTemplateFile.Name = "_cbUseTemplateFile";
      this._cbUseTemplateFile.Properties.AccessibleDescription = resources.GetString("_cbUseTemplateFile.Properties.AccessibleDescription");
      this._cbUseTemplateFile.Properties.AccessibleName = resources.GetString("_cbUseTemplateFile.Properties.AccessibleName");
      this._cbUseTemplateFile.Properties.AutoHeight = ((bool)(resources.GetObject("_cbUseTemplateFile.Properties.AutoHeight")));
      this._cbUseTemplateFile.Properties.Caption = resources.GetString("_cbUseTemplateFile.Properties.Caption");
      this._cbUseTemplateFile.Properties.DisplayValueChecked = resources.GetString("_cbUseTemplateFile.Properties.DisplayValueChecked");
      this._cbUseTemplateFile.Properties.DisplayValueGrayed = resources.GetString("_cbUseTemplateFile.Properties.DisplayValueGrayed");
      this._cbUseTemplateFile.Properties.DisplayValueUnchecked = resources.GetString("_cbUseTemplateFile.Properties.DisplayValueUnchecked");
      this._cbUseTemplateFile.CheckedChanged += new System.EventHandler(this._cbUseTemplateFile_CheckedChanged);
      // 
      // _tbTemplateFile
      // 
      resources.ApplyResources(this._tbTemplateFile, "_tbTemplateFile");
      this._tbTemplateFile.Name = "_tbTemplateFile";
      this._tbTemplateFile.Properties.AccessibleDescription = resources.GetString("_tbTemplateFile.Properties.AccessibleDescription");
      this._tbTemplateFile.Properties.AccessibleName = resources.GetString("_tbTemplateFile.Properties.AccessibleName");
      this._tbTemplateFile.Properties.AutoHeight = ((bool)(resources.GetObject("_tbTemplateFile.Properties.AutoHeight")));
      this._tbTemplateFile.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_tbTemplateFile.Properties.Mask.AutoComplete")));
      this._tbTemplateFile.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_tbTemplateFile.Properties.Mask.BeepOnError")));
      this._tbTemplateFile.Properties.Mask.EditMask = resources.GetString("_tbTemplateFile.Properties.Mask.EditMask");
      this._tbTemplateFile.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_tbTemplateFile.Properties.Mask.IgnoreMaskBlank")));
      this._tbTemplateFile.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_tbTemplateFile.Properties.Mask.MaskType")));
      this._tbTemplateFile.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_tbTemplateFile.Properties.Mask.PlaceHolder")));
      this._tbTemplateFile.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_tbTemplateFile.Properties.Mask.SaveLiteral")));
      this._tbTemplateFile.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_tbTemplateFile.Properties.Mask.ShowPlaceHolders")));
      this._tbTemplateFile.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_tbTemplateFile.Properties.Mask.UseMaskAsDisplayFormat")));
      this._tbTemplateFile.Properties.NullValuePrompt = resources.GetString("_tbTemplateFile.Properties.NullValuePrompt");
      this._tbTemplateFile.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_tbTemplateFile.Properties.NullValuePromptShowForEmptyValue")));
      // 
      // groupBox3
      // 
      resources.ApplyResources(this.groupBox3, "groupBox3");
      this.groupBox3.Controls.Add(this._cbPrintHeader);
      this.groupBox3.Controls.Add(this.groupBox1);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.TabStop = false;
      // 
      // _cbPrintHeader
      // 
      resources.ApplyResources(this._cbPrintHeader, "_cbPrintHeader");
      this._cbPrintHeader.Name = "_cbPrintHeader";
      this._cbPrintHeader.Properties.AccessibleDescription = resources.GetString("_cbPrintHeader.Properties.AccessibleDescription");
      this._cbPrintHeader.Properties.AccessibleName = resources.GetString("_cbPrintHeader.Properties.AccessibleName");
      this._cbPrintHeader.Properties.AutoHeight = ((bool)(resources.GetObject("_cbPrintHeader.Properties.AutoHeight")));
      this._cbPrintHeader.Properties.Caption = resources.GetString("_cbPrintHeader.Properties.Caption");
      this._cbPrintHeader.Properties.DisplayValueChecked = resources.GetString("_cbPrintHeader.Properties.DisplayValueChecked");
      this._cbPrintHeader.Properties.DisplayValueGrayed = resources.GetString("_cbPrintHeader.Properties.DisplayValueGrayed");
      this._cbPrintHeader.Properties.DisplayValueUnchecked = resources.GetString("_cbPrintHeader.Properties.DisplayValueUnchecked");
      // 
      // SelectExcelProp
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.groupBox3);
      this.Controls.Add(this.groupBox2);
      this.Controls.Add(this._btnOK);
      this.Controls.Add(this._btnCancel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SelectExcelProp";
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.SelectExcelProp_Load);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._tbWs.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._tbWb.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._tbStartColumn.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._tbStartRow.Properties)).EndInit();
      this.groupBox2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._cbUseTemplateFile.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._tbTemplateFile.Properties)).EndInit();
      this.groupBox3.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._cbPrintHeader.Properties)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion


    private void _btnOK_Click(object sender, System.EventArgs e)
    {
      try
      {
        // A template path is required only for a new workbook with the template box ticked. When
        // an existing workbook is chosen, the template field is not checked.
        if( _rbNewExcel.Checked && _cbUseTemplateFile.Checked )
        {
          if( (_tbTemplateFile.Text==null) || (_tbTemplateFile.Text.Length<=0) )
            throw new Exception( ResourceStrings.Instance.MSG_UNKNOWN_TEMPLATE_FILE );
        }
        if( (_tbWb.Text==null) || (_tbWb.Text.Length<=0) )
          throw new Exception( ResourceStrings.Instance.MSG_UNKNOWN_EXCEL_WB );

        if( (_tbWs.Text==null) || (_tbWs.Text.Length<=0) )
          throw new Exception( ResourceStrings.Instance.MSG_UNKNOWN_EXCEL_WS );
        // Any parse failure, such as empty or non-numeric text, and any value below 1 is rethrown
        // with the row message. For example, both "0" and "abc" end in MSG_UNKNOWN_EXCEL_ROW.
        try
        {
          if( Convert.ToInt32( _tbStartRow.Text, 10 ) < 1 )
            throw new Exception();
        }
        catch
        {
          throw new Exception( ResourceStrings.Instance.MSG_UNKNOWN_EXCEL_ROW );
        }
        try
        {
          if( Convert.ToInt32( _tbStartColumn.Text, 10 ) < 1 )
            throw new Exception();
        }
        catch
        {
          throw new Exception( ResourceStrings.Instance.MSG_UNKNOWN_EXCEL_COLUMN );
        }

        // Fields are written only after every check passes, so a rejected attempt leaves the
        // parameters unchanged. When an existing workbook is chosen, UseTemplateFile is cleared
        // but TemplateFile keeps its previous value.
        _exportParameters.NewExcel = _rbNewExcel.Checked;
        if( _exportParameters.NewExcel == true )
        {
          _exportParameters.UseTemplateFile = _cbUseTemplateFile.Checked;
          if( _exportParameters.UseTemplateFile == true )
            _exportParameters.TemplateFile = _tbTemplateFile.Text;
          else
            _exportParameters.TemplateFile = "";
        }
        else
          _exportParameters.UseTemplateFile = false;
        _exportParameters.PrintHeader = _cbPrintHeader.Checked;
        _exportParameters.StartRow = Convert.ToInt32( _tbStartRow.Text, 10 );
        _exportParameters.StartColumn = Convert.ToInt32( _tbStartColumn.Text, 10 );
        _exportParameters.WBName = _tbWb.Text;
        _exportParameters.WSName = _tbWs.Text;

        // Setting DialogResult closes the modal form. On a validation error the exception is shown
        // by the catch below instead, and the dialog stays open.
        DialogResult = System.Windows.Forms.DialogResult.OK;
      }
      catch(Exception ex)
      {
        ClientLoader.ClientLogger.ShowError( this, ex );
      }
    }


    private void _btnSelectFile_Click(object sender, System.EventArgs e)
    {
      try
      {
        // The chosen path only fills the text box. It is checked for non-emptiness when OK is
        // pressed.
        FileDialog fileDialog = new OpenFileDialog();
        fileDialog.Filter = "Excel файлы (*.xls)|*.xls|Все файлы (*.*)|*.*";
        fileDialog.FilterIndex = 1;
        fileDialog.RestoreDirectory = true;
        fileDialog.Title = "Выберите файл с шаблоном";

        if( fileDialog.ShowDialog( this ) == System.Windows.Forms.DialogResult.OK )
          _tbTemplateFile.Text = fileDialog.FileName;
      }
      catch (Exception ex)
      {
        ClientLoader.ClientLogger.ShowError( this, ex );
      }
    }

    /// <summary>
    /// Both radio buttons sit in the same group box, so this runs whichever one is picked. The
    /// template checkbox follows the radio, and the path box and browse button are enabled only
    /// when the radio and the checkbox are both on.
    /// </summary>
    private void _rbNewExcel_CheckedChanged(object sender, System.EventArgs e)
    {
      _cbUseTemplateFile.Enabled = _rbNewExcel.Checked;
      if( _cbUseTemplateFile.Checked==true )
      {
        _tbTemplateFile.Properties.Enabled = _rbNewExcel.Checked;
        _btnSelectFile.Enabled = _rbNewExcel.Checked;
      }
      else
      {
        _tbTemplateFile.Properties.Enabled = false;
        _btnSelectFile.Enabled = false;
      }
    }

    /// <summary>
    /// The path box follows the checkbox alone, while the browse button also needs the new-workbook
    /// radio.
    /// </summary>
    private void _cbUseTemplateFile_CheckedChanged(object sender, System.EventArgs e)
    {
      _tbTemplateFile.Properties.Enabled = _cbUseTemplateFile.Checked;
      _btnSelectFile.Enabled = _rbNewExcel.Checked && _cbUseTemplateFile.Checked;
    }

    /// <summary>
    /// The browse button starts disabled. Setting the radio and then the checkbox fires the
    /// handlers above, and the branches below then set the final enabled state from the stored
    /// parameters.
    /// </summary>
    private void SelectExcelProp_Load(object sender, System.EventArgs e)
    {
      _btnSelectFile.Enabled = false;

      _rbNewExcel.Checked = _exportParameters.NewExcel;
      if( _rbNewExcel.Checked == true )
      {
        _rbExistExcel.Checked = false;
        _cbUseTemplateFile.Checked = _exportParameters.UseTemplateFile;
        if( _cbUseTemplateFile.Checked == true )
        {
          _tbTemplateFile.Text = _exportParameters.TemplateFile;
          _tbTemplateFile.Enabled = true;
          _btnSelectFile.Enabled = true;
        }
        else
        {
          _tbTemplateFile.Text = "";
          _tbTemplateFile.Enabled = false;
        }
      }
      else
      {
        _rbExistExcel.Checked = true;
        _cbUseTemplateFile.Checked = false;
        _cbUseTemplateFile.Enabled = false;
        _tbTemplateFile.Text = "";
        _tbTemplateFile.Enabled = false;
      }
      _cbPrintHeader.Checked = _exportParameters.PrintHeader;
      // Row and column are shown as decimal text, which is the base-10 form that the OK handler
      // parses back.
      _tbStartRow.Text = _exportParameters.StartRow.ToString();
      _tbStartColumn.Text = _exportParameters.StartColumn.ToString();
      _tbWb.Text = _exportParameters.WBName;
      _tbWs.Text = _exportParameters.WSName;
    }


    /// <summary> Получение параметров экспорта </summary>
    public ExcelExportParameters ExportParameters { get { return _exportParameters; } }
  }
}
