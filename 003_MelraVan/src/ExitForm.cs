/*
 * An exit confirmation dialog with OK and Cancel buttons and a check box tied to
 * MainSettings.Instance.AutoSaveSettings. Load copies the setting into the check box, and each
 * CheckedChanged writes it straight back. As a result, a change to the setting takes effect even
 * if the user then presses Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CommonLib;
using DevExpress.XtraEditors;
using System.Runtime.InteropServices;

namespace MelraVan
{
	/// <summary>
	/// Summary description for ExitForm.
	/// </summary>
	public class ExitForm : DevExpress.XtraEditors.XtraForm
	{
		private DevExpress.XtraEditors.SimpleButton _btnCancel;
		private DevExpress.XtraEditors.SimpleButton _btnOK;
		private System.Windows.Forms.Label label1;
		private DevExpress.XtraEditors.CheckEdit _ceSaveSettings;
		private System.ComponentModel.Container components = null;

		[DllImport("User32")]
		private static extern IntPtr LoadIcon(IntPtr hInstance, int lpIconName);

		public ExitForm()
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
				if( components != null )
					components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExitForm));
            this._btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this._btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.label1 = new System.Windows.Forms.Label();
            this._ceSaveSettings = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this._ceSaveSettings.Properties)).BeginInit();
            this.SuspendLayout();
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
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOK.Name = "_btnOK";
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _ceSaveSettings
            // 
            resources.ApplyResources(this._ceSaveSettings, "_ceSaveSettings");
            this._ceSaveSettings.Name = "_ceSaveSettings";
            this._ceSaveSettings.Properties.AccessibleDescription = resources.GetString("_ceSaveSettings.Properties.AccessibleDescription");
            this._ceSaveSettings.Properties.AccessibleName = resources.GetString("_ceSaveSettings.Properties.AccessibleName");
            this._ceSaveSettings.Properties.AutoHeight = ((bool)(resources.GetObject("_ceSaveSettings.Properties.AutoHeight")));
            this._ceSaveSettings.Properties.Caption = resources.GetString("_ceSaveSettings.Properties.Caption");
            this._ceSaveSettings.Properties.DisplayValueChecked = resources.GetString("_ceSaveSettings.Properties.DisplayValueChecked");
            this._ceSaveSettings.Properties.DisplayValueGrayed = resources.GetString("_ceSaveSettings.Properties.DisplayValueGrayed");
            this._ceSaveSettings.Properties.DisplayValueUnchecked = resources.GetString("_ceSaveSettings.Properties.DisplayValueUnchecked");
            this._ceSaveSettings.CheckedChanged += new System.EventHandler(this._ceSaveSettings_CheckedChanged);
            // 
            // ExitForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._ceSaveSettings);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExitForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ExitForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this._ceSaveSettings.Properties)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		private void ExitForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Any exception is swallowed, leaving the check box in its designer state; if this
				// assignment changes the box, CheckedChanged fires and writes back the same value.
				_ceSaveSettings.Checked = MainSettings.Instance.AutoSaveSettings;				
			}
			catch
			{
			}
		}

		/// <summary>
		/// Writes the setting on every toggle instead of waiting for OK.
		/// </summary>
		private void _ceSaveSettings_CheckedChanged(object sender, System.EventArgs e)
		{
			MainSettings.Instance.AutoSaveSettings = _ceSaveSettings.Checked;
		}
		

		private void _btnOK_Click(object sender, System.EventArgs e)
		{
			
		}
		
	}
}
