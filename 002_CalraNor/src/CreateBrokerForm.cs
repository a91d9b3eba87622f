/*
 * A DevExpress dialog that gathers a new broker's name, code, authentication method and
 * auto-assignment groups for one gateway, then adds the broker to that gateway's stored public
 * configuration. The constructor keeps the gateway row and shows its trading-system code and name.
 * The Load handler sets the initial enabled states by calling the checkbox and radio handlers
 * directly. On OK, CheckData validates the input and SaveData reloads the public data from the
 * row, refuses a code the gateway already has, appends the broker, writes the bytes back and sends
 * the cache changes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using static SpbBSKnownLayer.MainDataset;
using SpbBSKnownLayer.Resources;

using CylevoData;
using ClientLoader;

namespace CalraNor
{
	public class CreateBrokerForm : DevExpress.XtraEditors.XtraForm
	{
		private DevExpress.XtraEditors.TextEdit _textConfirmPwd;
		private System.Windows.Forms.Label _labelConfirmPwd;
		private DevExpress.XtraEditors.TextEdit _textPwd;
		private DevExpress.XtraEditors.TextEdit _textLogin;
		private System.Windows.Forms.RadioButton _radioSQLAuth;
		private System.Windows.Forms.RadioButton _radioNTLM;
		private System.Windows.Forms.Label _labelPwd;
		private System.Windows.Forms.Label _labelLogin;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private DevExpress.XtraEditors.TextEdit _textTSCode;
		private DevExpress.XtraEditors.TextEdit _textBrokerCode;
		private DevExpress.XtraEditors.SimpleButton _btnCancel;
		private DevExpress.XtraEditors.SimpleButton _btnOK;
		/// <summary>
		/// Gateway row whose publicData bytes LoadGateway and SaveData read, and which SaveData
		/// replaces with the updated configuration.
		/// </summary>
		private GatewayTableRow _gatewayRow;

		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label label3;
		private DevExpress.XtraEditors.TextEdit _textBrokerName;
		/// <summary>
		/// When false, Load checks the change-password box and its handler will not let it be
		/// cleared, so the radios for choosing an authentication method stay enabled.
		/// </summary>
		private bool _bEditMode;
		private System.Windows.Forms.Label label4;
		private DevExpress.XtraEditors.TextEdit _textTSName;
		private DevExpress.XtraEditors.CheckEdit _checkAutoAssignment;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private DevExpress.XtraEditors.ListBoxControl _listBoxGroups;
		private System.Windows.Forms.GroupBox groupBox3;
		private DevExpress.XtraEditors.SimpleButton _btnAdd;
		private DevExpress.XtraEditors.SimpleButton _btnDel;
		private DevExpress.XtraEditors.CheckEdit _checkChangePwd;
		/// <summary>
		/// When true, Load disables every editor and the OK button after the normal enable logic
		/// has run.
		/// </summary>
		private bool _bReadOnly;

		/// <summary>
		/// InitializeComponent must run before LoadGateway, because LoadGateway writes into the
		/// trading-system text boxes that it creates.
		/// </summary>
		public CreateBrokerForm( GatewayTableRow gatewayRow )
		{
			InitializeComponent();

			_bEditMode = false;
			_bReadOnly = false;
			_gatewayRow = gatewayRow;
			LoadGateway();
		}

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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CreateBrokerForm));
			this._textConfirmPwd = new DevExpress.XtraEditors.TextEdit();
			this._labelConfirmPwd = new System.Windows.Forms.Label();
			this._textPwd = new DevExpress.XtraEditors.TextEdit();
			this._textLogin = new DevExpress.XtraEditors.TextEdit();
			this._radioSQLAuth = new System.Windows.Forms.RadioButton();
			this._radioNTLM = new System.Windows.Forms.RadioButton();
			this._labelPwd = new System.Windows.Forms.Label();
			this._labelLogin = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this._textTSCode = new DevExpress.XtraEditors.TextEdit();
			this.label2 = new System.Windows.Forms.Label();
			this._textBrokerCode = new DevExpress.XtraEditors.TextEdit();
			this._btnCancel = new DevExpress.XtraEditors.SimpleButton();
			this._btnOK = new DevExpress.XtraEditors.SimpleButton();
			this.label3 = new System.Windows.Forms.Label();
			this._textBrokerName = new DevExpress.XtraEditors.TextEdit();
			this.label4 = new System.Windows.Forms.Label();
			this._textTSName = new DevExpress.XtraEditors.TextEdit();
			this._checkAutoAssignment = new DevExpress.XtraEditors.CheckEdit();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this._listBoxGroups = new DevExpress.XtraEditors.ListBoxControl();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this._btnAdd = new DevExpress.XtraEditors.SimpleButton();
			this._btnDel = new DevExpress.XtraEditors.SimpleButton();
			this._checkChangePwd = new DevExpress.XtraEditors.CheckEdit();
			((System.ComponentModel.ISupportInitialize)(this._textConfirmPwd.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._textPwd.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._textLogin.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._textTSCode.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._textBrokerCode.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._textBrokerName.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._textTSName.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._checkAutoAssignment.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._listBoxGroups)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._checkChangePwd.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// _textConfirmPwd
			// 
			this._textConfirmPwd.EditValue = "";
			this._textConfirmPwd.Location = new System.Drawing.Point(176, 276);
			this._textConfirmPwd.Name = "_textConfirmPwd";
			this._textConfirmPwd.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.Black;
			this._textConfirmPwd.Properties.AppearanceDisabled.Options.UseForeColor = true;
			this._textConfirmPwd.Properties.PasswordChar = '*';
			this._textConfirmPwd.Size = new System.Drawing.Size(208, 22);
			this._textConfirmPwd.TabIndex = 9;
			// 
			// _labelConfirmPwd
			// 
			this._labelConfirmPwd.Enabled = false;
			this._labelConfirmPwd.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this._labelConfirmPwd.Location = new System.Drawing.Point(56, 276);
			this._labelConfirmPwd.Name = "_labelConfirmPwd";
			this._labelConfirmPwd.Size = new System.Drawing.Size(112, 24);
			this._labelConfirmPwd.TabIndex = 31;
			this._labelConfirmPwd.Text = "Повторите пароль:";
			this._labelConfirmPwd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _textPwd
			// 
			this._textPwd.EditValue = "";
			this._textPwd.Location = new System.Drawing.Point(176, 250);
			this._textPwd.Name = "_textPwd";
			this._textPwd.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.Black;
			this._textPwd.Properties.AppearanceDisabled.Options.UseForeColor = true;
			this._textPwd.Properties.PasswordChar = '*';
			this._textPwd.Size = new System.Drawing.Size(208, 22);
			this._textPwd.TabIndex = 8;
			// 
			// _textLogin
			// 
			this._textLogin.EditValue = "";
			this._textLogin.Location = new System.Drawing.Point(176, 224);
			this._textLogin.Name = "_textLogin";
			this._textLogin.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.Black;
			this._textLogin.Properties.AppearanceDisabled.Options.UseForeColor = true;
			this._textLogin.Size = new System.Drawing.Size(208, 22);
			this._textLogin.TabIndex = 7;
			// 
			// _radioSQLAuth
			// 
			this._radioSQLAuth.Enabled = false;
			this._radioSQLAuth.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this._radioSQLAuth.Location = new System.Drawing.Point(32, 198);
			this._radioSQLAuth.Name = "_radioSQLAuth";
			this._radioSQLAuth.Size = new System.Drawing.Size(168, 18);
			this._radioSQLAuth.TabIndex = 6;
			this._radioSQLAuth.Text = " SQL Server authentication";
			this._radioSQLAuth.EnabledChanged += new System.EventHandler(this._radioAuth_EnabledChanged);
			// 
			// _radioNTLM
			// 
			this._radioNTLM.Checked = true;
			this._radioNTLM.Enabled = false;
			this._radioNTLM.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this._radioNTLM.Location = new System.Drawing.Point(32, 172);
			this._radioNTLM.Name = "_radioNTLM";
			this._radioNTLM.Size = new System.Drawing.Size(144, 26);
			this._radioNTLM.TabIndex = 5;
			this._radioNTLM.TabStop = true;
			this._radioNTLM.Text = "Windows authentication";
			this._radioNTLM.EnabledChanged += new System.EventHandler(this._radioAuth_EnabledChanged);
			this._radioNTLM.CheckedChanged += new System.EventHandler(this.OnAuthTypeChanged);
			// 
			// _labelPwd
			// 
			this._labelPwd.Enabled = false;
			this._labelPwd.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this._labelPwd.Location = new System.Drawing.Point(56, 250);
			this._labelPwd.Name = "_labelPwd";
			this._labelPwd.Size = new System.Drawing.Size(80, 25);
			this._labelPwd.TabIndex = 30;
			this._labelPwd.Text = "Пароль:";
			this._labelPwd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _labelLogin
			// 
			this._labelLogin.Enabled = false;
			this._labelLogin.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this._labelLogin.Location = new System.Drawing.Point(56, 224);
			this._labelLogin.Name = "_labelLogin";
			this._labelLogin.Size = new System.Drawing.Size(80, 25);
			this._labelLogin.TabIndex = 28;
			this._labelLogin.Text = "Логин:";
			this._labelLogin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 69);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(128, 25);
			this.label1.TabIndex = 32;
			this.label1.Text = "Код расчетной фирмы:";
			// 
			// _textTSCode
			// 
			this._textTSCode.EditValue = "";
			this._textTSCode.Enabled = false;
			this._textTSCode.Location = new System.Drawing.Point(192, 69);
			this._textTSCode.Name = "_textTSCode";
			this._textTSCode.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.Black;
			this._textTSCode.Properties.AppearanceDisabled.Options.UseForeColor = true;
			this._textTSCode.Size = new System.Drawing.Size(75, 22);
			this._textTSCode.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 95);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 25);
			this.label2.TabIndex = 34;
			this.label2.Text = "Код брокера:";
			// 
			// _textBrokerCode
			// 
			this._textBrokerCode.EditValue = "";
			this._textBrokerCode.Location = new System.Drawing.Point(192, 95);
			this._textBrokerCode.Name = "_textBrokerCode";
			this._textBrokerCode.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.Black;
			this._textBrokerCode.Properties.AppearanceDisabled.Options.UseForeColor = true;
			this._textBrokerCode.Properties.Mask.EditMask = "99";
			this._textBrokerCode.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Simple;
			this._textBrokerCode.Size = new System.Drawing.Size(75, 22);
			this._textBrokerCode.TabIndex = 3;
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Location = new System.Drawing.Point(240, 491);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.Size = new System.Drawing.Size(96, 27);
			this._btnCancel.TabIndex = 14;
			this._btnCancel.Text = "Отменить";
			// 
			// _btnOK
			// 
			this._btnOK.Location = new System.Drawing.Point(104, 491);
			this._btnOK.Name = "_btnOK";
			this._btnOK.Size = new System.Drawing.Size(96, 27);
			this._btnOK.TabIndex = 13;
			this._btnOK.Text = "Подтвердить";
			this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 9);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 24);
			this.label3.TabIndex = 38;
			this.label3.Text = "Название:";
			// 
			// _textBrokerName
			// 
			this._textBrokerName.EditValue = "";
			this._textBrokerName.Location = new System.Drawing.Point(192, 9);
			this._textBrokerName.Name = "_textBrokerName";
			this._textBrokerName.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.Black;
			this._textBrokerName.Properties.AppearanceDisabled.Options.UseForeColor = true;
			this._textBrokerName.Size = new System.Drawing.Size(232, 22);
			this._textBrokerName.TabIndex = 0;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 43);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(176, 25);
			this.label4.TabIndex = 40;
			this.label4.Text = "Название расчетной фирмы:";
			// 
			// _textTSName
			// 
			this._textTSName.EditValue = "";
			this._textTSName.Enabled = false;
			this._textTSName.Location = new System.Drawing.Point(192, 43);
			this._textTSName.Name = "_textTSName";
			this._textTSName.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.Black;
			this._textTSName.Properties.AppearanceDisabled.Options.UseForeColor = true;
			this._textTSName.Size = new System.Drawing.Size(232, 22);
			this._textTSName.TabIndex = 1;
			// 
			// _checkAutoAssignment
			// 
			this._checkAutoAssignment.Location = new System.Drawing.Point(24, 327);
			this._checkAutoAssignment.Name = "_checkAutoAssignment";
			this._checkAutoAssignment.Properties.Caption = "Автоматически распределять счета в группы:";
			this._checkAutoAssignment.Size = new System.Drawing.Size(328, 18);
			this._checkAutoAssignment.TabIndex = 10;
			this._checkAutoAssignment.CheckedChanged += new System.EventHandler(this._checkAutoAssignment_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(8, 129);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(416, 9);
			this.groupBox1.TabIndex = 44;
			this.groupBox1.TabStop = false;
			// 
			// groupBox2
			// 
			this.groupBox2.Location = new System.Drawing.Point(16, 310);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(408, 9);
			this.groupBox2.TabIndex = 45;
			this.groupBox2.TabStop = false;
			// 
			// _listBoxGroups
			// 
			this._listBoxGroups.ItemHeight = 16;
			this._listBoxGroups.Location = new System.Drawing.Point(56, 353);
			this._listBoxGroups.Name = "_listBoxGroups";
			this._listBoxGroups.Size = new System.Drawing.Size(272, 103);
			this._listBoxGroups.TabIndex = 46;
			// 
			// groupBox3
			// 
			this.groupBox3.Location = new System.Drawing.Point(8, 465);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(416, 9);
			this.groupBox3.TabIndex = 47;
			this.groupBox3.TabStop = false;
			// 
			// _btnAdd
			// 
			this._btnAdd.Enabled = false;
			this._btnAdd.Location = new System.Drawing.Point(344, 353);
			this._btnAdd.Name = "_btnAdd";
			this._btnAdd.Size = new System.Drawing.Size(75, 25);
			this._btnAdd.TabIndex = 11;
			this._btnAdd.Text = "Добавить";
			this._btnAdd.Click += new System.EventHandler(this._btnAdd_Click);
			// 
			// _btnDel
			// 
			this._btnDel.Enabled = false;
			this._btnDel.Location = new System.Drawing.Point(344, 388);
			this._btnDel.Name = "_btnDel";
			this._btnDel.Size = new System.Drawing.Size(75, 24);
			this._btnDel.TabIndex = 12;
			this._btnDel.Text = "Удалить";
			this._btnDel.Click += new System.EventHandler(this._btnDel_Click);
			// 
			// _checkChangePwd
			// 
			this._checkChangePwd.Location = new System.Drawing.Point(8, 146);
			this._checkChangePwd.Name = "_checkChangePwd";
			this._checkChangePwd.Properties.Caption = "Изменить пароль";
			this._checkChangePwd.Size = new System.Drawing.Size(144, 18);
			this._checkChangePwd.TabIndex = 4;
			this._checkChangePwd.CheckedChanged += new System.EventHandler(this._checkChangePwd_CheckedChanged);
			// 
			// CreateBrokerForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(440, 533);
			this.Controls.Add(this._btnDel);
			this.Controls.Add(this._btnAdd);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this._listBoxGroups);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this._checkAutoAssignment);
			this.Controls.Add(this._textTSName);
			this.Controls.Add(this.label4);
			this.Controls.Add(this._textBrokerName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOK);
			this.Controls.Add(this._textBrokerCode);
			this.Controls.Add(this.label2);
			this.Controls.Add(this._textTSCode);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._textConfirmPwd);
			this.Controls.Add(this._labelConfirmPwd);
			this.Controls.Add(this._textPwd);
			this.Controls.Add(this._textLogin);
			this.Controls.Add(this._radioSQLAuth);
			this.Controls.Add(this._radioNTLM);
			this.Controls.Add(this._labelPwd);
			this.Controls.Add(this._labelLogin);
			this.Controls.Add(this._checkChangePwd);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CreateBrokerForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Новый брокер";
			this.Load += new System.EventHandler(this.CreateBrokerForm_Load);
			((System.ComponentModel.ISupportInitialize)(this._textConfirmPwd.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._textPwd.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._textLogin.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._textTSCode.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._textBrokerCode.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._textBrokerName.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._textTSName.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._checkAutoAssignment.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._listBoxGroups)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._checkChangePwd.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Saves the broker (SaveData) and closes the dialog with OK only when CheckData passes. A failed
		/// check or save shows the error and leaves the dialog open with the offending field focused.
		/// </summary>
		private void _btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Validation runs before saving, so a bad code or an unconfirmed password throws
				// before the row is touched. Each check focuses the offending field before it
				// throws, which leaves the user on that field once the error is shown.
				CheckData();
				SaveData();

				// Setting DialogResult on a modal form closes it. On an exception this line is
				// skipped and the dialog stays open.
				DialogResult = DialogResult.OK;
			}
			catch(Exception ex)
			{
				ClientLogger.ShowError( this, ex);
			}
		}

		/// <summary>Shows the trading system of the gateway the broker joins.</summary>
		private void LoadGateway()
		{
			CylevoPublicCfgData publicData = new CylevoPublicCfgData();
			// Parses the gateway's serialized public configuration so its trading-system code and
			// name can be displayed.
			publicData.Load(_gatewayRow.publicData);
			_textTSCode.Text = publicData.TSCode;
			_textTSName.Text = publicData.TSName;
		}

		/// <summary>
		/// Adds the broker to the gateway's public data and sends it to the server; a code the
		/// gateway already has is refused. A login's password is kept in its CommonHelper.Encode
		/// form.
		/// </summary>
		private void SaveData()
		{
			CylevoPublicCfgData publicData = new CylevoPublicCfgData();
			publicData.Load(_gatewayRow.publicData);
			// Exact string comparison against every broker already in the gateway's configuration.
			foreach (CylevoBrokerData existing in publicData.Brokers)
			{
				if (existing.Code == BSCode)
				{
					_textBrokerCode.Select();
					throw new Exception(ResourceStrings.Instance.MSG_BROKER_CODE_EXISTS);
				}
			}
			CylevoBrokerData broker = new CylevoBrokerData();
			// Every save creates a broker with a fresh Guid.
			broker.Id = Guid.NewGuid();
			broker.Name = BSName;
			broker.Code = BSCode;
			broker.IsWinLogon = IsWinLogon;
			// Login and encoded password are set only for SQL Server authentication. With Windows
			// authentication they are left at the new object's defaults.
			if (!IsWinLogon)
			{
				broker.Login = Login;
				broker.Password = SpbBSKnownLayer.Framework.CommonHelper.Encode(Password);
			}
			broker.AutoAssignment = _checkAutoAssignment.Checked;
			// Groups are copied from the list even when auto-assignment is unchecked.
			foreach (GroupItem item in _listBoxGroups.Items)
				broker.Groups.Add(item.GroupId);
			publicData.Brokers.Add(broker);
			// The row must hold the new bytes before SendChanges, or the cache would send the old
			// configuration.
			_gatewayRow.publicData = publicData.ToBytes();
			ClientDataCache.Instance.DataCache.SendChanges();
		}

		public void CheckData()
		{
			// The code must be exactly two characters, so "7" fails here while "07" passes on to
			// the parse below.
			if(BSCode.Length != 2)
			{
				_textBrokerCode.Select();
				throw new Exception(ResourceStrings.Instance.MSG_ERROR_BROKER_CODE);
			}

			// The confirmation is compared only when the password section is active and SQL Server
			// authentication is selected.
			if((_checkChangePwd.Checked == true) && (_radioSQLAuth.Checked == true) && (_textConfirmPwd.Text != _textPwd.Text))
			{
				_textPwd.Select();
				throw new Exception(ResourceStrings.Instance.MSG_PWD_NOT_CONFIRMED);
			}

			try
			{
				// The parsed value is discarded; only whether the text parses as base-10 matters.
				// For example, "a1" throws and is reported as a bad broker code.
				int id = Convert.ToInt32(BSCode, 10);
			}
			catch
			{
				_textBrokerCode.Select();
				throw new Exception(ResourceStrings.Instance.MSG_ERROR_BROKER_CODE);
			}
		}

		private void OnDataChanged(object sender, System.EventArgs e)
		{
			_btnOK.Enabled = true;
		}

		/// <summary>
		/// Wired to the Windows radio's CheckedChanged, which also fires when the SQL radio is
		/// chosen instead. Login and password fields are enabled only while Windows authentication
		/// is unchecked.
		/// </summary>
		private void OnAuthTypeChanged(object sender, System.EventArgs e)
		{
			_btnOK.Enabled = true;

			if(_radioNTLM.Checked)
			{
				_textLogin.Properties.Enabled = false;
				_textPwd.Properties.Enabled = false;
				_textConfirmPwd.Properties.Enabled = false;
				
				_labelLogin.Enabled = false;
				_labelPwd.Enabled = false;
				_labelConfirmPwd.Enabled = false;
			}
			else
			{
				_textLogin.Properties.Enabled = true;
				_textPwd.Properties.Enabled = true;
				_textConfirmPwd.Properties.Enabled	= true;
				_labelLogin.Enabled = true;
				_labelPwd.Enabled = true;
				_labelConfirmPwd.Enabled = true;
			}
		}

		/// <summary>
		/// Same field logic as OnAuthTypeChanged, applied once at load for the designer's default
		/// selection, which is Windows authentication.
		/// </summary>
		private void CreateBrokerForm_Load(object sender, System.EventArgs e)
		{
			_btnOK.Enabled = true;

			if(_radioNTLM.Checked)
			{
				_textLogin.Properties.Enabled = false;
				_textPwd.Properties.Enabled = false;
				_textConfirmPwd.Properties.Enabled = false;
				
				_labelLogin.Enabled = false;
				_labelPwd.Enabled = false;
				_labelConfirmPwd.Enabled = false;
			}
			else
			{
				_textLogin.Properties.Enabled = true;
				_textPwd.Properties.Enabled = true;
				_textConfirmPwd.Properties.Enabled	= true;
				_labelLogin.Enabled = true;
				_labelPwd.Enabled = true;
				_labelConfirmPwd.Enabled = true;
			}

			if(_bEditMode)
				_checkChangePwd.Checked = false;
			else
				_checkChangePwd.Checked = true;

			// Called directly so the dependent controls are set even when no Checked or Enabled
			// change raised these events.
			_checkAutoAssignment_CheckedChanged( null, null);
			_checkChangePwd_CheckedChanged( null, null);
			_radioAuth_EnabledChanged( null, null);

			// Runs last so it overrides everything the handlers above enabled.
			if(_bReadOnly)
			{
          _textBrokerName.Enabled = false;
          _textBrokerCode.Enabled = false;

          _btnAdd.Enabled = false;
          _btnDel.Enabled = false;

          _btnOK.Enabled = false;

          _checkAutoAssignment.Enabled = false;
          _checkChangePwd.Enabled = false;

          _listBoxGroups.Enabled = false;

          _radioNTLM.Enabled = false;
          _radioSQLAuth.Enabled = false;

          _textConfirmPwd.Enabled = false;
          _textLogin.Enabled = false;
          _textTSCode.Enabled = false;
          _textTSName.Enabled = false;
			}
		}

		#region Внутренние классы
		/// <summary>
		/// List-box entry: ToString supplies the displayed name, and GroupId is what SaveData
		/// stores on the broker.
		/// </summary>
		private class GroupItem
		{
			private string _strName;
			private System.Guid _groupId;

			public GroupItem()
			{
				_strName = null;
				_groupId = System.Guid.Empty;
			}

			public GroupItem( string strName, Guid groupId)
			{
				_strName = strName;
				_groupId = groupId;
			}

			public override string ToString()
			{
				return _strName;
			}

			public System.Guid GroupId
			{
				get { return _groupId; }
			}
		}
		#endregion

		private string BSName
		{
			get{ return _textBrokerName.Text; }
			set{ _textBrokerName.Text = value; }
		}
		private string BSCode
		{
			get{ return _textBrokerCode.Text; }
			set{ _textBrokerCode.Text = value; }
		}
		private string Login
		{
			get{ return _textLogin.Text; }
			set{ _textLogin.Text = value; }
		}
		private string Password
		{
			get{ return _textPwd.Text; }
		}
		private string TSCode
		{
			get{ return _textTSCode.Text; }
		}
		private string TSName
		{
			get{ return _textTSName.Text; }
		}

		/// <summary>
		/// Setting this to false only unchecks the Windows radio; it does not check the SQL radio.
		/// </summary>
		public bool IsWinLogon
		{
			get{ return _radioNTLM.Checked; }
			set{ _radioNTLM.Checked = value; }
		}

		/// <summary>
		/// Delete is enabled only when auto-assignment is on and the list has at least one group.
		/// </summary>
		private void _checkAutoAssignment_CheckedChanged(object sender, System.EventArgs e)
		{
			if(_checkAutoAssignment.Checked)
			{
				_listBoxGroups.Enabled = true;
				_btnAdd.Enabled = true;
				if( _listBoxGroups.Items.Count > 0)
					_btnDel.Enabled = true;
			}
			else
			{
				_listBoxGroups.Enabled = false;
				_btnAdd.Enabled = false;
				_btnDel.Enabled = false;
			}
		}

		private void _btnAdd_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Nothing is removed if no item is selected. Delete is disabled once the list is empty.
		/// </summary>
		private void _btnDel_Click(object sender, System.EventArgs e)
		{
			try
			{
				if( _listBoxGroups.SelectedItem != null)
					_listBoxGroups.Items.Remove( _listBoxGroups.SelectedItem);

				if( _listBoxGroups.Items.Count <= 0)
					_btnDel.Enabled = false;
			}
			catch( Exception ex)
			{
				ClientLogger.ShowError( this, ex);
			}
		}

		/// <summary>
		/// Looks up the group in the cached user-group table and returns null when the id is not
		/// found.
		/// </summary>
		private string GetGroupName( System.Guid groupId)
		{
			string strResult = null;
			UserGroupTableRow groupRow = ClientDataCache.Instance.DataSet.UserGroupTable.FindByid(groupId);
			if( groupRow != null)
				strResult = groupRow.name;
			return strResult;
		}

		/// <summary>
		/// The authentication radios follow this checkbox; their EnabledChanged handler then
		/// updates the login fields.
		/// </summary>
		private void _checkChangePwd_CheckedChanged(object sender, System.EventArgs e)
		{
			if(_checkChangePwd.Checked)
			{
				_radioNTLM.Enabled = true;
				_radioSQLAuth.Enabled = true;
			}
			else
			{
				_radioNTLM.Enabled = false;
				_radioSQLAuth.Enabled = false;
			}
			
			// Outside edit mode, clearing the box is refused. A warning is shown, the box is
			// re-checked and the handler rerun, and return stops this invocation from continuing
			// with the cleared state.
			if(!_bEditMode)
			{
				// Нельзя добавить объект без задания метода аутентификации
				if(!_checkChangePwd.Checked)
				{
					XtraMessageBox.Show(
						this, 
						ResourceStrings.Instance.MSG_ENTER_AUTH_METHOD, 
						ResourceStrings.Instance.MSG_WARNING, 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Warning
						);

					_checkChangePwd.Checked = true;
					_checkChangePwd_CheckedChanged( null, null);
					return;
				}

				_radioNTLM.Enabled = true;
				_radioSQLAuth.Enabled = true;
			}
		}

		/// <summary>
		/// Raised by either radio. While the SQL radio is enabled, the login fields follow the
		/// selected method; while it is disabled, they are off whatever is selected.
		/// </summary>
		private void _radioAuth_EnabledChanged(object sender, System.EventArgs e)
		{
			if(_radioSQLAuth.Enabled)
			{
				OnAuthTypeChanged( null, null);
			}
			else
			{
				_textLogin.Properties.Enabled = false;
				_textPwd.Properties.Enabled = false;
				_textConfirmPwd.Properties.Enabled	= false;
				
				_labelLogin.Enabled = false;
				_labelPwd.Enabled = false;
				_labelConfirmPwd.Enabled = false;
			}
		}
	}
}
