/*
 * Adds or edits one server entry (name, port, description) in the shared table held by
 * ServersBaseSettings.Instance. With no LoadData call, OK creates a new row; after LoadData, OK
 * edits that row in place. A name and port pair that already exists is refused, and the dialog
 * closes with OK only when the write succeeds. The port editor cancels negative input as it is
 * typed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ClientLoader;
using SpbBSKnownLayer.Resources;

namespace MelraVan
{
	/// <summary>
	/// Summary description for AddServerForm.
	/// </summary>
	public class AddServerForm : DevExpress.XtraEditors.XtraForm
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private DevExpress.XtraEditors.TextEdit _teName;
		private DevExpress.XtraEditors.CalcEdit _cePort;
		private DevExpress.XtraEditors.TextEdit _teDescription;
		private DevExpress.XtraEditors.SimpleButton _btnCancel;
		private DevExpress.XtraEditors.SimpleButton _btnOK;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Null means add mode. LoadData sets it to the row being edited.
		/// </summary>
		private DataRow _settingRow = null;

		public AddServerForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddServerForm));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._teName = new DevExpress.XtraEditors.TextEdit();
            this._cePort = new DevExpress.XtraEditors.CalcEdit();
            this._teDescription = new DevExpress.XtraEditors.TextEdit();
            this._btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this._btnOK = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this._teName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cePort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._teDescription.Properties)).BeginInit();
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
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _teName
            // 
            resources.ApplyResources(this._teName, "_teName");
            this._teName.Name = "_teName";
            this._teName.Properties.AccessibleDescription = resources.GetString("_teName.Properties.AccessibleDescription");
            this._teName.Properties.AccessibleName = resources.GetString("_teName.Properties.AccessibleName");
            this._teName.Properties.AutoHeight = ((bool)(resources.GetObject("_teName.Properties.AutoHeight")));
            this._teName.Properties.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this._teName.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_teName.Properties.Mask.AutoComplete")));
            this._teName.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_teName.Properties.Mask.BeepOnError")));
            this._teName.Properties.Mask.EditMask = resources.GetString("_teName.Properties.Mask.EditMask");
            this._teName.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_teName.Properties.Mask.IgnoreMaskBlank")));
            this._teName.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_teName.Properties.Mask.MaskType")));
            this._teName.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_teName.Properties.Mask.PlaceHolder")));
            this._teName.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_teName.Properties.Mask.SaveLiteral")));
            this._teName.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_teName.Properties.Mask.ShowPlaceHolders")));
            this._teName.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_teName.Properties.Mask.UseMaskAsDisplayFormat")));
            this._teName.Properties.NullValuePrompt = resources.GetString("_teName.Properties.NullValuePrompt");
            this._teName.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_teName.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // _cePort
            // 
            resources.ApplyResources(this._cePort, "_cePort");
            this._cePort.Name = "_cePort";
            this._cePort.Properties.AccessibleDescription = resources.GetString("_cePort.Properties.AccessibleDescription");
            this._cePort.Properties.AccessibleName = resources.GetString("_cePort.Properties.AccessibleName");
            this._cePort.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("_cePort.Properties.Appearance.FontSizeDelta")));
            this._cePort.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_cePort.Properties.Appearance.FontStyleDelta")));
            this._cePort.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_cePort.Properties.Appearance.GradientMode")));
            this._cePort.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("_cePort.Properties.Appearance.Image")));
            this._cePort.Properties.Appearance.Options.UseTextOptions = true;
            this._cePort.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this._cePort.Properties.AutoHeight = ((bool)(resources.GetObject("_cePort.Properties.AutoHeight")));
            this._cePort.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_cePort.Properties.Mask.AutoComplete")));
            this._cePort.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_cePort.Properties.Mask.BeepOnError")));
            this._cePort.Properties.Mask.EditMask = resources.GetString("_cePort.Properties.Mask.EditMask");
            this._cePort.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_cePort.Properties.Mask.IgnoreMaskBlank")));
            this._cePort.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_cePort.Properties.Mask.MaskType")));
            this._cePort.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_cePort.Properties.Mask.PlaceHolder")));
            this._cePort.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_cePort.Properties.Mask.SaveLiteral")));
            this._cePort.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_cePort.Properties.Mask.ShowPlaceHolders")));
            this._cePort.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_cePort.Properties.Mask.UseMaskAsDisplayFormat")));
            this._cePort.Properties.NullValuePrompt = resources.GetString("_cePort.Properties.NullValuePrompt");
            this._cePort.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_cePort.Properties.NullValuePromptShowForEmptyValue")));
            this._cePort.Properties.Precision = 0;
            this._cePort.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this._cePort_EditValueChanging);
            // 
            // _teDescription
            // 
            resources.ApplyResources(this._teDescription, "_teDescription");
            this._teDescription.Name = "_teDescription";
            this._teDescription.Properties.AccessibleDescription = resources.GetString("_teDescription.Properties.AccessibleDescription");
            this._teDescription.Properties.AccessibleName = resources.GetString("_teDescription.Properties.AccessibleName");
            this._teDescription.Properties.AutoHeight = ((bool)(resources.GetObject("_teDescription.Properties.AutoHeight")));
            this._teDescription.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_teDescription.Properties.Mask.AutoComplete")));
            this._teDescription.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_teDescription.Properties.Mask.BeepOnError")));
            this._teDescription.Properties.Mask.EditMask = resources.GetString("_teDescription.Properties.Mask.EditMask");
            this._teDescription.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_teDescription.Properties.Mask.IgnoreMaskBlank")));
            this._teDescription.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_teDescription.Properties.Mask.MaskType")));
            this._teDescription.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_teDescription.Properties.Mask.PlaceHolder")));
            this._teDescription.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_teDescription.Properties.Mask.SaveLiteral")));
            this._teDescription.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_teDescription.Properties.Mask.ShowPlaceHolders")));
            this._teDescription.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_teDescription.Properties.Mask.UseMaskAsDisplayFormat")));
            this._teDescription.Properties.NullValuePrompt = resources.GetString("_teDescription.Properties.NullValuePrompt");
            this._teDescription.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_teDescription.Properties.NullValuePromptShowForEmptyValue")));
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
            // AddServerForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this._teDescription);
            this.Controls.Add(this._cePort);
            this.Controls.Add(this._teName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.SkinName = "The Asphalt World";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddServerForm";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._teName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cePort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._teDescription.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion

		public void LoadData(DataRow settingRow)
		{
			_settingRow = settingRow;
			_teName.Text = ServersBaseSettings.GetServerName(_settingRow);
			_teDescription.Text = ServersBaseSettings.GetServerDescription(_settingRow);
			_cePort.Value = ServersBaseSettings.GetServerPort(_settingRow);
		}

		private void _btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				bool bAdd = false;
				DataRow dataRow = _settingRow;
				// In add mode a duplicate name and port pair is refused before any row is created,
				// so a rejected attempt leaves the table unchanged.
				if(dataRow == null)
				{
					if(ClientLoader.ServersBaseSettings.Instance.FindServerByNameAndPort(_teName.Text, (int)_cePort.Value) != null)
					{
						throw new Exception(ResourceStrings.Instance.MSG_SERVER_EXIST);
					}
					else
					{
						bAdd = true;
						dataRow = ClientLoader.ServersBaseSettings.Instance.SettingdsTable.NewRow();
					}
				}
				else
				{
					// Edit mode checks for duplicates only when the name or port changed.
					// Otherwise the lookup would find this same row and refuse an unchanged save.
					if(ClientLoader.ServersBaseSettings.GetServerName(dataRow) != _teName.Text ||
						ClientLoader.ServersBaseSettings.GetServerPort(dataRow) != (int)_cePort.Value)
					{
						if(ClientLoader.ServersBaseSettings.Instance.FindServerByNameAndPort(_teName.Text, (int)_cePort.Value) != null)
						{
							throw new Exception(ResourceStrings.Instance.MSG_SERVER_EXIST);
						}
					}
				}
				ClientLoader.ServersBaseSettings.SetServerName(dataRow, _teName.Text);
				ClientLoader.ServersBaseSettings.SetServerDescription(dataRow, _teDescription.Text);
				ClientLoader.ServersBaseSettings.SetServerPort(dataRow, (int)_cePort.Value);
				if(bAdd)
				{
					ClientLoader.ServersBaseSettings.Instance.SettingdsTable.Rows.Add(dataRow);
				}
				// The row is committed only after every field is set and, when adding, after it
				// joins the table.
				dataRow.AcceptChanges();
				DialogResult = DialogResult.OK;
			}
			catch(Exception ex)
			{
				// RejectChanges restores the edited row's last accepted values, undoing any
				// setters that ran before the failure. The error is then shown and the dialog
				// stays open.
				if(_settingRow != null)
				{
					_settingRow.RejectChanges();
				}
				ClientLogger.ShowError(this, ex);
			}
		}

		private void _cePort_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
		{
			string strValue = Convert.ToString(e.NewValue);
			// Empty text is let through so the field can be cleared.
			if(strValue == "")
			{
				return;
			}
			// Any minus sign cancels the edit before parsing, so "-5" and "5-" are both refused.
			if(strValue.IndexOf('-') >= 0)
			{
				e.Cancel = true;
				return;
			}
			decimal dValue;
			try
			{
				// Parsing is tried first with dots turned into commas, then with commas turned
				// into dots, to fit the current culture's decimal separator. Text that fails both
				// attempts is not cancelled.
				dValue = decimal.Parse(strValue.Replace(".", ","));
			}
			catch
			{
				try
				{
					dValue = decimal.Parse(strValue.Replace(",", "."));
				}
				catch
				{
					return;
				}
			}
			if(dValue < 0)
			{
				e.Cancel = true;
				return;
			}
		}
	}
}
