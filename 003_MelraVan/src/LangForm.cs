/*
 * Defines a fixed-size, centered dialog with two language radio buttons and an OK button. The
 * button closes the dialog with DialogResult.OK, and the public radio fields let the caller read
 * which language was chosen.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Drawing;
using System.ComponentModel;

namespace MelraVan
{
	public class LangForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		public System.Windows.Forms.RadioButton _rbEN;
		public System.Windows.Forms.RadioButton _rbRU;
		private DevExpress.XtraEditors.SimpleButton _btnOK;

		public LangForm()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this._rbEN = new System.Windows.Forms.RadioButton();
			this._rbRU = new System.Windows.Forms.RadioButton();
			this._btnOK = new DevExpress.XtraEditors.SimpleButton();
			this.SuspendLayout();
			// 
			// _rbEN
			// 
			this._rbEN.AutoSize = true;
			this._rbEN.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this._rbEN.Location = new System.Drawing.Point(40, 16);
			this._rbEN.Name = "_rbEN";
			this._rbEN.Size = new System.Drawing.Size(40, 17);
			this._rbEN.TabIndex = 32;
			this._rbEN.TabStop = true;
			this._rbEN.Text = "EN";
			this._rbEN.UseVisualStyleBackColor = true;
			// 
			// _rbRU
			// 
			this._rbRU.AutoSize = true;
			this._rbRU.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this._rbRU.Location = new System.Drawing.Point(120, 16);
			this._rbRU.Name = "_rbRU";
			this._rbRU.Size = new System.Drawing.Size(41, 17);
			this._rbRU.TabIndex = 31;
			this._rbRU.TabStop = true;
			this._rbRU.Text = "RU";
			this._rbRU.UseVisualStyleBackColor = true;
			// 
			// _btnOK
			// 
			this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this._btnOK.Location = new System.Drawing.Point(56, 56);
			this._btnOK.Name = "_btnOK";
			this._btnOK.Size = new System.Drawing.Size(72, 26);
			this._btnOK.TabIndex = 33;
			this._btnOK.Text = "OK";
			// 
			// LangForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(201, 101);
			this.Controls.Add(this._btnOK);
			this.Controls.Add(this._rbEN);
			this.Controls.Add(this._rbRU);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LangForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select Language:";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
