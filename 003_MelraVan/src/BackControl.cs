using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CommonLib;

namespace MelraVan
{
	/// <summary>
	/// Background control filled with a plain panel.
	/// </summary>
	public class BackControl : UserControl
	{
		private DevExpress.XtraEditors.PanelControl panelControl1;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Holds a single PanelControl docked to fill, using the system control colour, so the
		/// whole area shows as a plain background.
		/// </summary>
		public BackControl()
		{
			// This call is required by the Windows.Forms Designer.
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.SuspendLayout();
			// 
			// panelControl1
			// 
			this.panelControl1.Appearance.BackColor = System.Drawing.SystemColors.Control;
			this.panelControl1.Appearance.Options.UseBackColor = true;
			this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelControl1.Location = new System.Drawing.Point(0, 0);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Size = new System.Drawing.Size(400, 256);
			this.panelControl1.TabIndex = 0;
			this.panelControl1.Text = "panelControl1";
			// 
			// BackControl
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.panelControl1);
			this.Name = "BackControl";
			this.Size = new System.Drawing.Size(400, 256);
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
