/*
 * A fixed-border dialog with no control box that shows a text label and OK and Cancel buttons,
 * which return DialogResult.OK and DialogResult.Cancel. On Load it fills its picture box with a
 * system icon obtained through the Win32 LoadIcon call.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Runtime.InteropServices;

namespace MelraVan
{
	/// <summary>
	/// Summary description for ErrorOverdraftForm.
	/// </summary>
	public class ErrorOverdraftForm : DevExpress.XtraEditors.XtraForm
	{
		private System.Windows.Forms.Label label1;
		private DevExpress.XtraEditors.SimpleButton _btnCancel;
		private DevExpress.XtraEditors.SimpleButton _btnOK;
		private System.Windows.Forms.PictureBox _pictureBox;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// When LoadIcon gets a null instance handle, it loads a predefined system icon by its
		/// integer ID.
		/// </summary>
		[DllImport("User32")]
		private static extern IntPtr LoadIcon(IntPtr hInstance, int lpIconName);

		public ErrorOverdraftForm()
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorOverdraftForm));
            this.label1 = new System.Windows.Forms.Label();
            this._btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this._btnOK = new DevExpress.XtraEditors.SimpleButton();
            this._pictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.Name = "_btnCancel";
            // 
            // _btnOK
            // 
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._btnOK, "_btnOK");
            this._btnOK.Name = "_btnOK";
            // 
            // _pictureBox
            // 
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.TabStop = false;
            // 
            // ErrorOverdraftForm
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this._pictureBox);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ErrorOverdraftForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ErrorOverdraftForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		private void ErrorOverdraftForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				// The icon handle is wrapped as an Icon, and its bitmap copy is shown in the
				// picture box.
				Icon ico = Icon.FromHandle(LoadIcon(IntPtr.Zero, 32515));
				_pictureBox.Image = ico.ToBitmap();
			}
			catch
			{
			}
		}
	}
}
