/*
 * Dialog that collects load-test settings in text boxes and a checkbox, and starts or stops a
 * single order worker for the user given to the constructor. The OK button is the accept button
 * and closes the dialog with DialogResult.OK; the robot buttons act while the form stays open.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using CommonLib;

namespace MelraVan
{
	/// <summary>
	/// Debug form for load testing and starting the order robot.
	/// </summary>
	public class DebugForm : DevExpress.XtraEditors.XtraForm
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button _btnOK;
		/// <summary>
		/// Public, so code holding the form can read the entered values; the designer sets their
		/// defaults to 10, 500 and 100000.
		/// </summary>
		public System.Windows.Forms.TextBox _tbthreadCount;
		public System.Windows.Forms.TextBox _tbSleep;
		public System.Windows.Forms.TextBox _tbCallNumber;
		public System.Windows.Forms.CheckBox _cbAddOrder;
		private System.Windows.Forms.Button _btnStartRobot;
		private System.Windows.Forms.Button _btnStopRobot;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Null while no robot runs; the start and stop handlers use it so each form runs at most
		/// one worker.
		/// </summary>
		private MelraVan.LanveViaRobot.OrderWorker _orderWorker = null;
		private Guid _userId;

		public DebugForm(Guid userId)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			_userId = userId;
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
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this._btnOK = new System.Windows.Forms.Button();
			this._tbthreadCount = new System.Windows.Forms.TextBox();
			this._tbSleep = new System.Windows.Forms.TextBox();
			this._tbCallNumber = new System.Windows.Forms.TextBox();
			this._cbAddOrder = new System.Windows.Forms.CheckBox();
			this._btnStartRobot = new System.Windows.Forms.Button();
			this._btnStopRobot = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 26);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 25);
			this.label1.TabIndex = 0;
			this.label1.Text = "Количество потоков:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 60);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(248, 25);
			this.label2.TabIndex = 1;
			this.label2.Text = "Интервал между вызовом функций в потоке:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 95);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(216, 25);
			this.label3.TabIndex = 2;
			this.label3.Text = "Количество вызовов в каждом потоке:";
			// 
			// _btnOK
			// 
			this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOK.Location = new System.Drawing.Point(163, 168);
			this._btnOK.Name = "_btnOK";
			this._btnOK.Size = new System.Drawing.Size(75, 25);
			this._btnOK.TabIndex = 3;
			this._btnOK.Text = "Start";
			// 
			// _tbthreadCount
			// 
			this._tbthreadCount.Location = new System.Drawing.Point(280, 26);
			this._tbthreadCount.Name = "_tbthreadCount";
			this._tbthreadCount.TabIndex = 4;
			this._tbthreadCount.Text = "10";
			// 
			// _tbSleep
			// 
			this._tbSleep.Location = new System.Drawing.Point(280, 60);
			this._tbSleep.Name = "_tbSleep";
			this._tbSleep.TabIndex = 5;
			this._tbSleep.Text = "500";
			// 
			// _tbCallNumber
			// 
			this._tbCallNumber.Location = new System.Drawing.Point(280, 95);
			this._tbCallNumber.Name = "_tbCallNumber";
			this._tbCallNumber.TabIndex = 6;
			this._tbCallNumber.Text = "100000";
			// 
			// _cbAddOrder
			// 
			this._cbAddOrder.Location = new System.Drawing.Point(16, 120);
			this._cbAddOrder.Name = "_cbAddOrder";
			this._cbAddOrder.Size = new System.Drawing.Size(208, 24);
			this._cbAddOrder.TabIndex = 7;
			this._cbAddOrder.Text = "Выставлять заявки";
			// 
			// _btnStartRobot
			// 
			this._btnStartRobot.Location = new System.Drawing.Point(16, 232);
			this._btnStartRobot.Name = "_btnStartRobot";
			this._btnStartRobot.Size = new System.Drawing.Size(136, 23);
			this._btnStartRobot.TabIndex = 8;
			this._btnStartRobot.Text = "Запустить робота";
			this._btnStartRobot.Click += new System.EventHandler(this._btnStartRobot_Click);
			// 
			// _btnStopRobot
			// 
			this._btnStopRobot.Location = new System.Drawing.Point(16, 264);
			this._btnStopRobot.Name = "_btnStopRobot";
			this._btnStopRobot.Size = new System.Drawing.Size(136, 23);
			this._btnStopRobot.TabIndex = 9;
			this._btnStopRobot.Text = "Остановить робота";
			this._btnStopRobot.Click += new System.EventHandler(this._btnStopRobot_Click);
			// 
			// DebugForm
			// 
			this.AcceptButton = this._btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(400, 293);
			this.Controls.Add(this._btnStopRobot);
			this.Controls.Add(this._btnStartRobot);
			this.Controls.Add(this._tbCallNumber);
			this.Controls.Add(this._tbSleep);
			this.Controls.Add(this._tbthreadCount);
			this.Controls.Add(this._cbAddOrder);
			this.Controls.Add(this._btnOK);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Name = "DebugForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DebugForm";
			this.ResumeLayout(false);

		}
		#endregion

		private void _btnStartRobot_Click(object sender, System.EventArgs e)
		{
			// Repeated start clicks while a worker exists do nothing.
			if (_orderWorker == null)
			{
				Guid id = new Guid("B5D735DB-6F4E-4961-B675-04FCB7C89D71");
				_orderWorker = new MelraVan.LanveViaRobot.OrderWorker(this, id, _userId, 1, 3000);
				_orderWorker.Start();
			}
		}

		private void _btnStopRobot_Click(object sender, System.EventArgs e)
		{
			if (this._orderWorker != null)
			{
				_orderWorker.Stop();
				// Clearing the field lets the next start click create a fresh worker.
				_orderWorker = null;
			}
		}
	}
}
