/*
 * Login dialog for a client that connects to a remote server. The user picks a server from a
 * lookup bound to the shared server settings table, types a login and password, and can enable
 * signing with a container name and certificate password. OK copies the inputs into fields and
 * queues LoginThread on the thread pool. LoginThread calls back to LoginDone on the UI thread,
 * which saves the settings only when the login succeeded. The lower part of the form, from
 * groupBox1 down, starts collapsed and is toggled by the config button. Changing the language
 * saves a culture and restarts the application.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SpbBSKnownLayer.Resources;
using System.Threading;
using ClientLoader;
using SpbBSKnownLayer.Framework;

namespace MelraVan
{
  public class LoginForm : XtraForm
  {
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// True while the form is at full height; flipped only by _btnCfg_Click, which _btnOK_Click
    /// also calls to expand the form when no server is selected.
    /// </summary>
    private bool _bExpand = false;
    private TextEdit _tbLogin;
    private TextEdit _tbPassword;
    private CheckEdit _chkChangeServer;
    private SimpleButton _btnOK;
    private SimpleButton _btnCancel;
    private SimpleButton _btnCfg;
    private GroupBox groupBox1;
    /// <summary>
    /// Height in pixels of the part hidden when collapsed and the form height before collapsing;
    /// both are measured once in LoginForm_Load.
    /// </summary>
    int _nHideSize;
    int _nFullSize;
    /// <summary>
    /// Filled on the UI thread in _btnOK_Click before LoginThread is queued, so the worker thread
    /// reads these fields and not the controls.
    /// </summary>
    private string _strServer;
    private string _strServerDescription;
    private string _strPort;
    private string _strLogin;
    private CheckEdit _chkDownloadLastVer;
    private string _strPwd;
    private Label label5;
    private LookUpEdit _lookUpServers;
    private SimpleButton _btnAddServer;
    private SimpleButton _btnChangeServer;
    private SimpleButton _btnDelServer;
    private CheckEdit _ceUseSign;
    private Label label3;
    private TextEdit _teContName;
    private TextEdit _teCertPwd;
    private Label label4;
    private bool _bCrypt = true;
    private Label _labelTest;
    private Label label6;
    private ComboBoxEdit _cbLang;
    /// <summary>
    /// Raised while the constructor sets the language combo, so _cbLang_SelectedIndexChanged does
    /// not offer a restart for that initial selection.
    /// </summary>
    bool _bDisableWarningLang;

    public LoginForm()
    {
      InitializeComponent();

      this._labelTest.Visible = false;

      try
      {
        // Opening the file only tests that it is there; if it cannot be opened, the empty catch
        // leaves the label hidden.
        StreamReader sr = new StreamReader(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "testVer12.txt"));
        this._labelTest.Visible = true;
        sr.Close();
      }
      catch { }

      _tbLogin.Text = ClientBaseSettings.Instance.Login;
      _chkDownloadLastVer.Checked = false;
      _lookUpServers.Properties.DataSource = ServersBaseSettings.Instance.SettingdsTable;
      // A server is preselected only when the saved name is non-empty and the port is positive;
      // the name is uppercased before the lookup, and with no match the lookup stays empty.
      if (ClientBaseSettings.Instance.Server != null && ClientBaseSettings.Instance.Server.Length > 0 && ClientBaseSettings.Instance.Port > 0)
      {
        DataRow row = ServersBaseSettings.Instance.FindServerByNameAndPort(ClientBaseSettings.Instance.Server.ToUpper(), ClientBaseSettings.Instance.Port);
        if (row != null)
          _lookUpServers.EditValue = ServersBaseSettings.GetID(row);
      }
      _bDisableWarningLang = true;
      // Any language other than RUS maps to index 1.
      if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
        _cbLang.SelectedIndex = 1;
      else
        _cbLang.SelectedIndex = 0;
      _bDisableWarningLang = false;

      _ceUseSign.Checked = ClientBaseSettings.Instance.UseSign;
      _teContName.Text = ClientBaseSettings.Instance.ContName;
      // Called directly so the container name and certificate password fields match the checkbox
      // even when setting Checked raised no change event.
      _ceUseSign_CheckedChanged(null, null);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
        this.label1 = new System.Windows.Forms.Label();
        this.label2 = new System.Windows.Forms.Label();
        this._tbLogin = new DevExpress.XtraEditors.TextEdit();
        this._tbPassword = new DevExpress.XtraEditors.TextEdit();
        this._chkChangeServer = new DevExpress.XtraEditors.CheckEdit();
        this._btnOK = new DevExpress.XtraEditors.SimpleButton();
        this._btnCancel = new DevExpress.XtraEditors.SimpleButton();
        this._btnCfg = new DevExpress.XtraEditors.SimpleButton();
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this._chkDownloadLastVer = new DevExpress.XtraEditors.CheckEdit();
        this.label5 = new System.Windows.Forms.Label();
        this._lookUpServers = new DevExpress.XtraEditors.LookUpEdit();
        this._btnAddServer = new DevExpress.XtraEditors.SimpleButton();
        this._btnChangeServer = new DevExpress.XtraEditors.SimpleButton();
        this._btnDelServer = new DevExpress.XtraEditors.SimpleButton();
        this._ceUseSign = new DevExpress.XtraEditors.CheckEdit();
        this.label3 = new System.Windows.Forms.Label();
        this._teContName = new DevExpress.XtraEditors.TextEdit();
        this._teCertPwd = new DevExpress.XtraEditors.TextEdit();
        this.label4 = new System.Windows.Forms.Label();
        this._labelTest = new System.Windows.Forms.Label();
        this.label6 = new System.Windows.Forms.Label();
        this._cbLang = new DevExpress.XtraEditors.ComboBoxEdit();
        ((System.ComponentModel.ISupportInitialize)(this._tbLogin.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._tbPassword.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._chkChangeServer.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._chkDownloadLastVer.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._lookUpServers.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._ceUseSign.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._teContName.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._teCertPwd.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._cbLang.Properties)).BeginInit();
        this.SuspendLayout();
        // 
        // label1
        // 
        resources.ApplyResources(this.label1, "label1");
        this.label1.Name = "label1";
        // 
        // label2
        // 
        resources.ApplyResources(this.label2, "label2");
        this.label2.Name = "label2";
        // 
        // _tbLogin
        // 
        resources.ApplyResources(this._tbLogin, "_tbLogin");
        this._tbLogin.Name = "_tbLogin";
        this._tbLogin.Properties.AccessibleDescription = resources.GetString("_tbLogin.Properties.AccessibleDescription");
        this._tbLogin.Properties.AccessibleName = resources.GetString("_tbLogin.Properties.AccessibleName");
        this._tbLogin.Properties.AutoHeight = ((bool)(resources.GetObject("_tbLogin.Properties.AutoHeight")));
        this._tbLogin.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_tbLogin.Properties.Mask.AutoComplete")));
        this._tbLogin.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_tbLogin.Properties.Mask.BeepOnError")));
        this._tbLogin.Properties.Mask.EditMask = resources.GetString("_tbLogin.Properties.Mask.EditMask");
        this._tbLogin.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_tbLogin.Properties.Mask.IgnoreMaskBlank")));
        this._tbLogin.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_tbLogin.Properties.Mask.MaskType")));
        this._tbLogin.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_tbLogin.Properties.Mask.PlaceHolder")));
        this._tbLogin.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_tbLogin.Properties.Mask.SaveLiteral")));
        this._tbLogin.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_tbLogin.Properties.Mask.ShowPlaceHolders")));
        this._tbLogin.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_tbLogin.Properties.Mask.UseMaskAsDisplayFormat")));
        this._tbLogin.Properties.NullValuePrompt = resources.GetString("_tbLogin.Properties.NullValuePrompt");
        this._tbLogin.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_tbLogin.Properties.NullValuePromptShowForEmptyValue")));
        // 
        // _tbPassword
        // 
        resources.ApplyResources(this._tbPassword, "_tbPassword");
        this._tbPassword.Name = "_tbPassword";
        this._tbPassword.Properties.AccessibleDescription = resources.GetString("_tbPassword.Properties.AccessibleDescription");
        this._tbPassword.Properties.AccessibleName = resources.GetString("_tbPassword.Properties.AccessibleName");
        this._tbPassword.Properties.AutoHeight = ((bool)(resources.GetObject("_tbPassword.Properties.AutoHeight")));
        this._tbPassword.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_tbPassword.Properties.Mask.AutoComplete")));
        this._tbPassword.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_tbPassword.Properties.Mask.BeepOnError")));
        this._tbPassword.Properties.Mask.EditMask = resources.GetString("_tbPassword.Properties.Mask.EditMask");
        this._tbPassword.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_tbPassword.Properties.Mask.IgnoreMaskBlank")));
        this._tbPassword.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_tbPassword.Properties.Mask.MaskType")));
        this._tbPassword.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_tbPassword.Properties.Mask.PlaceHolder")));
        this._tbPassword.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_tbPassword.Properties.Mask.SaveLiteral")));
        this._tbPassword.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_tbPassword.Properties.Mask.ShowPlaceHolders")));
        this._tbPassword.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_tbPassword.Properties.Mask.UseMaskAsDisplayFormat")));
        this._tbPassword.Properties.NullValuePrompt = resources.GetString("_tbPassword.Properties.NullValuePrompt");
        this._tbPassword.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_tbPassword.Properties.NullValuePromptShowForEmptyValue")));
        this._tbPassword.Properties.PasswordChar = '*';
        // 
        // _chkChangeServer
        // 
        resources.ApplyResources(this._chkChangeServer, "_chkChangeServer");
        this._chkChangeServer.Name = "_chkChangeServer";
        this._chkChangeServer.Properties.AccessibleDescription = resources.GetString("_chkChangeServer.Properties.AccessibleDescription");
        this._chkChangeServer.Properties.AccessibleName = resources.GetString("_chkChangeServer.Properties.AccessibleName");
        this._chkChangeServer.Properties.AutoHeight = ((bool)(resources.GetObject("_chkChangeServer.Properties.AutoHeight")));
        this._chkChangeServer.Properties.Caption = resources.GetString("_chkChangeServer.Properties.Caption");
        this._chkChangeServer.Properties.DisplayValueChecked = resources.GetString("_chkChangeServer.Properties.DisplayValueChecked");
        this._chkChangeServer.Properties.DisplayValueGrayed = resources.GetString("_chkChangeServer.Properties.DisplayValueGrayed");
        this._chkChangeServer.Properties.DisplayValueUnchecked = resources.GetString("_chkChangeServer.Properties.DisplayValueUnchecked");
        this._chkChangeServer.CheckedChanged += new System.EventHandler(this._chkChangeServer_CheckedChanged);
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
        this._btnCancel.Name = "_btnCancel";
        this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
        // 
        // _btnCfg
        // 
        resources.ApplyResources(this._btnCfg, "_btnCfg");
        this._btnCfg.Name = "_btnCfg";
        this._btnCfg.Click += new System.EventHandler(this._btnCfg_Click);
        // 
        // groupBox1
        // 
        resources.ApplyResources(this.groupBox1, "groupBox1");
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.TabStop = false;
        // 
        // _chkDownloadLastVer
        // 
        resources.ApplyResources(this._chkDownloadLastVer, "_chkDownloadLastVer");
        this._chkDownloadLastVer.Name = "_chkDownloadLastVer";
        this._chkDownloadLastVer.Properties.AccessibleDescription = resources.GetString("_chkDownloadLastVer.Properties.AccessibleDescription");
        this._chkDownloadLastVer.Properties.AccessibleName = resources.GetString("_chkDownloadLastVer.Properties.AccessibleName");
        this._chkDownloadLastVer.Properties.AutoHeight = ((bool)(resources.GetObject("_chkDownloadLastVer.Properties.AutoHeight")));
        this._chkDownloadLastVer.Properties.Caption = resources.GetString("_chkDownloadLastVer.Properties.Caption");
        this._chkDownloadLastVer.Properties.DisplayValueChecked = resources.GetString("_chkDownloadLastVer.Properties.DisplayValueChecked");
        this._chkDownloadLastVer.Properties.DisplayValueGrayed = resources.GetString("_chkDownloadLastVer.Properties.DisplayValueGrayed");
        this._chkDownloadLastVer.Properties.DisplayValueUnchecked = resources.GetString("_chkDownloadLastVer.Properties.DisplayValueUnchecked");
        // 
        // label5
        // 
        resources.ApplyResources(this.label5, "label5");
        this.label5.Name = "label5";
        // 
        // _lookUpServers
        // 
        resources.ApplyResources(this._lookUpServers, "_lookUpServers");
        this._lookUpServers.Name = "_lookUpServers";
        this._lookUpServers.Properties.AccessibleDescription = resources.GetString("_lookUpServers.Properties.AccessibleDescription");
        this._lookUpServers.Properties.AccessibleName = resources.GetString("_lookUpServers.Properties.AccessibleName");
        this._lookUpServers.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_lookUpServers.Properties.AppearanceDisabled.FontSizeDelta")));
        this._lookUpServers.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_lookUpServers.Properties.AppearanceDisabled.FontStyleDelta")));
        this._lookUpServers.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_lookUpServers.Properties.AppearanceDisabled.ForeColor")));
        this._lookUpServers.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_lookUpServers.Properties.AppearanceDisabled.GradientMode")));
        this._lookUpServers.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_lookUpServers.Properties.AppearanceDisabled.Image")));
        this._lookUpServers.Properties.AppearanceDisabled.Options.UseForeColor = true;
        this._lookUpServers.Properties.AutoHeight = ((bool)(resources.GetObject("_lookUpServers.Properties.AutoHeight")));
        this._lookUpServers.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_lookUpServers.Properties.Buttons"))))});
        this._lookUpServers.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("_lookUpServers.Properties.Columns"), resources.GetString("_lookUpServers.Properties.Columns1"), ((int)(resources.GetObject("_lookUpServers.Properties.Columns2"))), ((DevExpress.Utils.FormatType)(resources.GetObject("_lookUpServers.Properties.Columns3"))), resources.GetString("_lookUpServers.Properties.Columns4"), ((bool)(resources.GetObject("_lookUpServers.Properties.Columns5"))), ((DevExpress.Utils.HorzAlignment)(resources.GetObject("_lookUpServers.Properties.Columns6"))), ((DevExpress.Data.ColumnSortOrder)(resources.GetObject("_lookUpServers.Properties.Columns7")))),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("_lookUpServers.Properties.Columns8"), resources.GetString("_lookUpServers.Properties.Columns9")),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("_lookUpServers.Properties.Columns10"), resources.GetString("_lookUpServers.Properties.Columns11"))});
        this._lookUpServers.Properties.DisplayMember = "description";
        this._lookUpServers.Properties.NullText = resources.GetString("_lookUpServers.Properties.NullText");
        this._lookUpServers.Properties.NullValuePrompt = resources.GetString("_lookUpServers.Properties.NullValuePrompt");
        this._lookUpServers.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_lookUpServers.Properties.NullValuePromptShowForEmptyValue")));
        this._lookUpServers.Properties.ValueMember = "id";
        this._lookUpServers.Properties.EditValueChanged += new System.EventHandler(this._lookUpServers_Properties_EditValueChanged);
        // 
        // _btnAddServer
        // 
        resources.ApplyResources(this._btnAddServer, "_btnAddServer");
        this._btnAddServer.Name = "_btnAddServer";
        this._btnAddServer.Click += new System.EventHandler(this._btnAddServer_Click);
        // 
        // _btnChangeServer
        // 
        resources.ApplyResources(this._btnChangeServer, "_btnChangeServer");
        this._btnChangeServer.Name = "_btnChangeServer";
        this._btnChangeServer.Click += new System.EventHandler(this._btnChangeServer_Click);
        // 
        // _btnDelServer
        // 
        resources.ApplyResources(this._btnDelServer, "_btnDelServer");
        this._btnDelServer.Name = "_btnDelServer";
        this._btnDelServer.Click += new System.EventHandler(this._btnDelServer_Click);
        // 
        // _ceUseSign
        // 
        resources.ApplyResources(this._ceUseSign, "_ceUseSign");
        this._ceUseSign.Name = "_ceUseSign";
        this._ceUseSign.Properties.AccessibleDescription = resources.GetString("_ceUseSign.Properties.AccessibleDescription");
        this._ceUseSign.Properties.AccessibleName = resources.GetString("_ceUseSign.Properties.AccessibleName");
        this._ceUseSign.Properties.AutoHeight = ((bool)(resources.GetObject("_ceUseSign.Properties.AutoHeight")));
        this._ceUseSign.Properties.Caption = resources.GetString("_ceUseSign.Properties.Caption");
        this._ceUseSign.Properties.DisplayValueChecked = resources.GetString("_ceUseSign.Properties.DisplayValueChecked");
        this._ceUseSign.Properties.DisplayValueGrayed = resources.GetString("_ceUseSign.Properties.DisplayValueGrayed");
        this._ceUseSign.Properties.DisplayValueUnchecked = resources.GetString("_ceUseSign.Properties.DisplayValueUnchecked");
        this._ceUseSign.CheckedChanged += new System.EventHandler(this._ceUseSign_CheckedChanged);
        // 
        // label3
        // 
        resources.ApplyResources(this.label3, "label3");
        this.label3.Name = "label3";
        // 
        // _teContName
        // 
        resources.ApplyResources(this._teContName, "_teContName");
        this._teContName.Name = "_teContName";
        this._teContName.Properties.AccessibleDescription = resources.GetString("_teContName.Properties.AccessibleDescription");
        this._teContName.Properties.AccessibleName = resources.GetString("_teContName.Properties.AccessibleName");
        this._teContName.Properties.AppearanceDisabled.BackColor = ((System.Drawing.Color)(resources.GetObject("_teContName.Properties.AppearanceDisabled.BackColor")));
        this._teContName.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_teContName.Properties.AppearanceDisabled.FontSizeDelta")));
        this._teContName.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_teContName.Properties.AppearanceDisabled.FontStyleDelta")));
        this._teContName.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_teContName.Properties.AppearanceDisabled.GradientMode")));
        this._teContName.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_teContName.Properties.AppearanceDisabled.Image")));
        this._teContName.Properties.AppearanceDisabled.Options.UseBackColor = true;
        this._teContName.Properties.AutoHeight = ((bool)(resources.GetObject("_teContName.Properties.AutoHeight")));
        this._teContName.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_teContName.Properties.Mask.AutoComplete")));
        this._teContName.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_teContName.Properties.Mask.BeepOnError")));
        this._teContName.Properties.Mask.EditMask = resources.GetString("_teContName.Properties.Mask.EditMask");
        this._teContName.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_teContName.Properties.Mask.IgnoreMaskBlank")));
        this._teContName.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_teContName.Properties.Mask.MaskType")));
        this._teContName.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_teContName.Properties.Mask.PlaceHolder")));
        this._teContName.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_teContName.Properties.Mask.SaveLiteral")));
        this._teContName.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_teContName.Properties.Mask.ShowPlaceHolders")));
        this._teContName.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_teContName.Properties.Mask.UseMaskAsDisplayFormat")));
        this._teContName.Properties.NullValuePrompt = resources.GetString("_teContName.Properties.NullValuePrompt");
        this._teContName.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_teContName.Properties.NullValuePromptShowForEmptyValue")));
        // 
        // _teCertPwd
        // 
        resources.ApplyResources(this._teCertPwd, "_teCertPwd");
        this._teCertPwd.Name = "_teCertPwd";
        this._teCertPwd.Properties.AccessibleDescription = resources.GetString("_teCertPwd.Properties.AccessibleDescription");
        this._teCertPwd.Properties.AccessibleName = resources.GetString("_teCertPwd.Properties.AccessibleName");
        this._teCertPwd.Properties.AppearanceDisabled.BackColor = ((System.Drawing.Color)(resources.GetObject("_teCertPwd.Properties.AppearanceDisabled.BackColor")));
        this._teCertPwd.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_teCertPwd.Properties.AppearanceDisabled.FontSizeDelta")));
        this._teCertPwd.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_teCertPwd.Properties.AppearanceDisabled.FontStyleDelta")));
        this._teCertPwd.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_teCertPwd.Properties.AppearanceDisabled.GradientMode")));
        this._teCertPwd.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_teCertPwd.Properties.AppearanceDisabled.Image")));
        this._teCertPwd.Properties.AppearanceDisabled.Options.UseBackColor = true;
        this._teCertPwd.Properties.AutoHeight = ((bool)(resources.GetObject("_teCertPwd.Properties.AutoHeight")));
        this._teCertPwd.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_teCertPwd.Properties.Mask.AutoComplete")));
        this._teCertPwd.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_teCertPwd.Properties.Mask.BeepOnError")));
        this._teCertPwd.Properties.Mask.EditMask = resources.GetString("_teCertPwd.Properties.Mask.EditMask");
        this._teCertPwd.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_teCertPwd.Properties.Mask.IgnoreMaskBlank")));
        this._teCertPwd.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_teCertPwd.Properties.Mask.MaskType")));
        this._teCertPwd.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_teCertPwd.Properties.Mask.PlaceHolder")));
        this._teCertPwd.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_teCertPwd.Properties.Mask.SaveLiteral")));
        this._teCertPwd.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_teCertPwd.Properties.Mask.ShowPlaceHolders")));
        this._teCertPwd.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_teCertPwd.Properties.Mask.UseMaskAsDisplayFormat")));
        this._teCertPwd.Properties.NullValuePrompt = resources.GetString("_teCertPwd.Properties.NullValuePrompt");
        this._teCertPwd.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_teCertPwd.Properties.NullValuePromptShowForEmptyValue")));
        this._teCertPwd.Properties.PasswordChar = '*';
        // 
        // label4
        // 
        resources.ApplyResources(this.label4, "label4");
        this.label4.Name = "label4";
        // 
        // _labelTest
        // 
        resources.ApplyResources(this._labelTest, "_labelTest");
        this._labelTest.ForeColor = System.Drawing.Color.Red;
        this._labelTest.Name = "_labelTest";
        // 
        // label6
        // 
        resources.ApplyResources(this.label6, "label6");
        this.label6.Name = "label6";
        // 
        // _cbLang
        // 
        resources.ApplyResources(this._cbLang, "_cbLang");
        this._cbLang.Name = "_cbLang";
        this._cbLang.Properties.AccessibleDescription = resources.GetString("_cbLang.Properties.AccessibleDescription");
        this._cbLang.Properties.AccessibleName = resources.GetString("_cbLang.Properties.AccessibleName");
        this._cbLang.Properties.AutoHeight = ((bool)(resources.GetObject("_cbLang.Properties.AutoHeight")));
        this._cbLang.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_cbLang.Properties.Buttons"))))});
        this._cbLang.Properties.Items.AddRange(new object[] {
            resources.GetString("_cbLang.Properties.Items"),
            resources.GetString("_cbLang.Properties.Items1")});
        this._cbLang.Properties.NullValuePrompt = resources.GetString("_cbLang.Properties.NullValuePrompt");
        this._cbLang.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_cbLang.Properties.NullValuePromptShowForEmptyValue")));
        this._cbLang.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        this._cbLang.SelectedIndexChanged += new System.EventHandler(this._cbLang_SelectedIndexChanged);
        // 
        // LoginForm
        // 
        this.AcceptButton = this._btnOK;
        resources.ApplyResources(this, "$this");
        this.Controls.Add(this._cbLang);
        this.Controls.Add(this.label6);
        this.Controls.Add(this._labelTest);
        this.Controls.Add(this._teCertPwd);
        this.Controls.Add(this.label4);
        this.Controls.Add(this._teContName);
        this.Controls.Add(this.label3);
        this.Controls.Add(this._ceUseSign);
        this.Controls.Add(this._btnDelServer);
        this.Controls.Add(this._btnChangeServer);
        this.Controls.Add(this._btnAddServer);
        this.Controls.Add(this._lookUpServers);
        this.Controls.Add(this.label5);
        this.Controls.Add(this._chkDownloadLastVer);
        this.Controls.Add(this.groupBox1);
        this.Controls.Add(this._btnCfg);
        this.Controls.Add(this._btnCancel);
        this.Controls.Add(this._btnOK);
        this.Controls.Add(this._chkChangeServer);
        this.Controls.Add(this._tbPassword);
        this.Controls.Add(this._tbLogin);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.label1);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.LookAndFeel.SkinName = "The Asphalt World";
        this.LookAndFeel.UseDefaultLookAndFeel = false;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "LoginForm";
        this.Closed += new System.EventHandler(this.LoginForm_Closed);
        this.Load += new System.EventHandler(this.LoginForm_Load);
        ((System.ComponentModel.ISupportInitialize)(this._tbLogin.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._tbPassword.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._chkChangeServer.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._chkDownloadLastVer.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._lookUpServers.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._ceUseSign.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._teContName.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._teCertPwd.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._cbLang.Properties)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// The server editing controls follow the checkbox, but edit and delete stay disabled while no
    /// server is selected.
    /// </summary>
    private void _chkChangeServer_CheckedChanged(object sender, EventArgs e)
    {
      _btnChangeServer.Enabled = _btnDelServer.Enabled = _lookUpServers.Enabled = _btnAddServer.Enabled = _chkChangeServer.Checked;
      if (_lookUpServers.EditValue == null)
        _btnDelServer.Enabled = _btnChangeServer.Enabled = false;
    }

    /// <summary>
    /// With no server selected, the form is expanded, server editing is switched on and the lookup
    /// is focused. The thrown message is then caught below and shown, so no login starts.
    /// </summary>
    private void _btnOK_Click(object sender, EventArgs e)
    {
      try
      {
        if (_lookUpServers.EditValue == null)
        {
          if (!_bExpand)
            _btnCfg_Click(null, null);
          _chkChangeServer.Checked = true;
          _lookUpServers.Select();
          throw new Exception(ResourceStrings.Instance.MSG_SELECT_SERVER);
        }

        // EditValue holds the row's id column, which is the lookup's ValueMember.
        DataRow row = ServersBaseSettings.Instance.FindRowById((int)_lookUpServers.EditValue);
        _strServer = ServersBaseSettings.GetServerName(row);
        _strServerDescription = ServersBaseSettings.GetServerDescription(row);
        _strPort = ServersBaseSettings.GetServerPort(row).ToString();
        _strLogin = _tbLogin.Text;
        _strPwd = _tbPassword.Text;
        _bCrypt = true;
        // Disables the inputs while the login runs, so a second attempt cannot start and the
        // copied values stay matched to the screen.
        EnableAll(false);
        ThreadPool.QueueUserWorkItem(new WaitCallback(LoginThread));
      }
      catch (Exception err)
      {
        ClientLogger.ShowError(this, err);
      }
    }

    /// <summary>
    /// Runs on a thread-pool thread. On any exception it shows the error and resets RemoteServices;
    /// in every case the finally block reports the result to the UI thread.
    /// </summary>
    private void LoginThread(object o)
    {
      bool bResult = false;
      try
      {
        RemoteServices.Instance.Login(_strServer, _strServerDescription, _strPort, _strLogin, _strPwd, _bCrypt, this);
        bResult = true;
      }
      catch (Exception err)
      {
        ClientLogger.ShowError(this, err);
        RemoteServices.Instance.Reset();
      }
      finally
      {
        // Invoke runs LoginDone on the form's thread and blocks this worker until it returns.
        Invoke(new LoginDoneDelegate(this.LoginDone), new object[] { bResult });
      }
    }

    delegate void LoginDoneDelegate(bool result);

    /// <summary>
    /// Re-enables the controls first. Only when the login succeeded does it store the selected
    /// server's name and port, the login, the checkbox states, the container name and the
    /// certificate password. It then closes with OK and saves. Exceptions here are swallowed, and
    /// on failure the form stays open.
    /// </summary>
    public void LoginDone(bool result)
    {
      try
      {
        EnableAll(true);
        if (result == true)
        {
          DataRow row = ServersBaseSettings.Instance.FindRowById((int)_lookUpServers.EditValue);
          ClientBaseSettings.Instance.Server = ServersBaseSettings.GetServerName(row);
          ClientBaseSettings.Instance.Port = ServersBaseSettings.GetServerPort(row);
          ClientBaseSettings.Instance.Login = _tbLogin.Text;
          ClientBaseSettings.Instance.DownloadLastVersion = _chkDownloadLastVer.Checked;
          ClientBaseSettings.Instance.IsCrypt = true;
          ClientBaseSettings.Instance.UseSign = _ceUseSign.Checked;
          ClientBaseSettings.Instance.ContName = _teContName.Text;
          ClientBaseSettings.Instance.CertPwd = _teCertPwd.Text;
          this.DialogResult = System.Windows.Forms.DialogResult.OK;
          this.Close();
          ClientBaseSettings.Instance.Save();
        }
      }
      catch { }
    }

    /// <summary>
    /// The server controls are touched only while change-server is checked. For example, with it
    /// unchecked, EnableAll(true) leaves the lookup disabled, as _chkChangeServer_CheckedChanged
    /// set it.
    /// </summary>
    private void EnableAll(bool bEnabled)
    {
      _btnOK.Enabled = bEnabled;
      _btnCancel.Enabled = bEnabled;
      _btnCfg.Enabled = bEnabled;
      _tbLogin.Enabled = bEnabled;
      _tbPassword.Enabled = bEnabled;
      _chkChangeServer.Enabled = bEnabled;
      _chkDownloadLastVer.Enabled = bEnabled;
      if (_chkChangeServer.Checked)
      {
        _lookUpServers.Enabled = bEnabled;
        _btnAddServer.Enabled = _btnChangeServer.Enabled = _btnDelServer.Enabled = bEnabled;
        if (_lookUpServers.EditValue == null)
          _btnDelServer.Enabled = _btnChangeServer.Enabled = false;
      }
    }

    private void _btnCancel_Click(object sender, EventArgs e)
    {
      this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.Close();
    }

    private void LoginForm_Closed(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Example: with a client height of 400 and groupBox1 at y=250, _nHideSize is 150, and the form
    /// shrinks by 150, hiding groupBox1 and everything below it.
    /// </summary>
    private void LoginForm_Load(object sender, EventArgs e)
    {
      SplashWorker.CloseSplash();
      int h = this.ClientSize.Height;
      int y = groupBox1.Location.Y;
      _nHideSize = h - y;
      _nFullSize = this.Height;
      this.Height -= _nHideSize;
    }

    /// <summary>
    /// Collapsing subtracts _nHideSize from the current height, while expanding restores the saved
    /// full height.
    /// </summary>
    private void _btnCfg_Click(object sender, EventArgs e)
    {
      if (_bExpand)
        this.Height -= _nHideSize;
      else
        this.Height = _nFullSize;
      _bExpand = !_bExpand;
    }

    /// <summary>
    /// The settings are saved only when the dialog returns OK. The lookup's data source is the same
    /// settings table.
    /// </summary>
    private void _btnAddServer_Click(object sender, EventArgs e)
    {
      try
      {
        AddServerForm dlg = new AddServerForm();
        if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
          ServersBaseSettings.Instance.Save();
        }
      }
      catch (Exception err)
      {
        ClientLogger.ShowError(this, err);
      }
    }

    /// <summary>
    /// Does nothing when no server is selected or its id no longer finds a row; otherwise it loads
    /// that row into the dialog for editing.
    /// </summary>
    private void _btnChangeServer_Click(object sender, EventArgs e)
    {
      try
      {
        if (_lookUpServers.EditValue != null)
        {
          AddServerForm dlg = new AddServerForm();
          DataRow row = ServersBaseSettings.Instance.FindRowById((int)_lookUpServers.EditValue);
          if (row != null)
          {
            dlg.LoadData(row);
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
              ServersBaseSettings.Instance.Save();
            }
          }
        }
      }
      catch (Exception err)
      {
        ClientLogger.ShowError(this, err);
      }
    }

    private void _btnDelServer_Click(object sender, EventArgs e)
    {
      try
      {
        if (_lookUpServers.EditValue != null)
        {
          DataRow row = ServersBaseSettings.Instance.FindRowById((int)_lookUpServers.EditValue);
          if (row != null)
          {
            if (System.Windows.Forms.DialogResult.Yes == XtraMessageBox.Show(ResourceStrings.Instance.MSG_DELETE_ROW,
              ResourceStrings.Instance.MSG_WARNING,
              System.Windows.Forms.MessageBoxButtons.YesNo,
              System.Windows.Forms.MessageBoxIcon.Question))
            {
              // The row is removed and AcceptChanges commits it before saving. Clearing EditValue
              // then raises EditValueChanged, which disables edit and delete.
              ServersBaseSettings.Instance.SettingdsTable.Rows.Remove(row);
              ServersBaseSettings.Instance.SettingdsTable.AcceptChanges();
              ServersBaseSettings.Instance.Save();
              _lookUpServers.EditValue = null;
            }
          }
        }
      }
      catch (Exception err)
      {
        ClientLogger.ShowError(this, err);
      }
    }

    /// <summary>
    /// Edit and delete are enabled only while change-server is checked and a server is selected.
    /// </summary>
    private void _lookUpServers_Properties_EditValueChanged(object sender, EventArgs e)
    {
      if (this._chkChangeServer.Checked == true)
      {
        if (_lookUpServers.EditValue == null)
        {
          _btnChangeServer.Enabled = false;
          _btnDelServer.Enabled = false;
        }
        else
        {
          _btnChangeServer.Enabled = true;
          _btnDelServer.Enabled = true;
        }
      }
    }

    private void _ceUseSign_CheckedChanged(object sender, EventArgs e)
    {
      _teContName.Enabled = _teCertPwd.Enabled = _ceUseSign.Checked;
    }

    /// <summary>
    /// Index 0 saves ru-RU and any other index saves en-EN, each after a Yes answer, followed by a
    /// restart. Answering No leaves the new index shown but saves nothing.
    /// </summary>
    private void _cbLang_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (this._bDisableWarningLang)
        return;

      if (this._cbLang.SelectedIndex == 0)
      {
        if (System.Windows.Forms.MessageBox.Show("Для смены языка необходимо перезапустить приложение. Выполнить?", "Внимание",
          MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
        {
          ClientBaseSettings.Instance.Culture = "ru-RU";
          ClientBaseSettings.Instance.Save();
          Application.Restart();
        }
      }
      else
      {
        if (System.Windows.Forms.MessageBox.Show("To change the language, you must restart the application. Restart?", "Warning",
          MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
        {
          ClientBaseSettings.Instance.Culture = "en-EN";
          ClientBaseSettings.Instance.Save();
          Application.Restart();
        }
      }
    }
  }
}
