/*
 * A password-change dialog that sends its request through the channel and host supplied to the
 * constructor. OK checks the three fields and wraps the encoded old and new passwords in a
 * DXChangePassword query. It serializes the query, compresses it with optional encryption, sends
 * it synchronously and unpacks the reply. The reply's leading flag says whether the rest is a
 * server exception, which is rethrown; otherwise the form closes with OK. Cancel asks a question
 * and closes only on a No answer.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using CommonLib;
using Belikov.GenuineChannels.GenuineTcp;
using ClientLoader;
using DXChannels;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using DevExpress.XtraEditors;
using SpbBSKnownLayer.Framework;
using LanveViaCompressor;
using Convert = System.Convert;

namespace MelraVan
{
	/// <summary>
	/// Summary description for FirstLoginForm.
	/// </summary>
	public class FirstLoginForm : DevExpress.XtraEditors.XtraForm
	{
		private DevExpress.XtraEditors.TextEdit _teConfirmPwd;
		private DevExpress.XtraEditors.TextEdit _teNewPwd;
		private DevExpress.XtraEditors.TextEdit _teOldPwd;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private DevExpress.XtraEditors.SimpleButton _btnCancel;
		private DevExpress.XtraEditors.SimpleButton _btnOK;
		private System.Windows.Forms.Label label4;
		private System.ComponentModel.Container components = null;

		// Канал соединения.
		private GenuineTcpChannel _genuineTcpChannel;
		// Информация о хосте.
		private Belikov.GenuineChannels.TransportContext.HostInformation _hostInfo;


		/// <summary>
		/// Конструктор, инициализирующий переменные.
		/// </summary>
		/// <param name="genuineTcpChannel">Канал соединения.</param>
		/// <param name="hostInfo">Информация о хосте.</param>
		public FirstLoginForm(GenuineTcpChannel genuineTcpChannel, Belikov.GenuineChannels.TransportContext.HostInformation hostInfo)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Kept for the OK handler, which sends the request to this host over this channel's
			// transport context.
			_genuineTcpChannel = genuineTcpChannel;
			_hostInfo = hostInfo;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirstLoginForm));
            this._teConfirmPwd = new DevExpress.XtraEditors.TextEdit();
            this._teNewPwd = new DevExpress.XtraEditors.TextEdit();
            this._teOldPwd = new DevExpress.XtraEditors.TextEdit();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this._btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._teConfirmPwd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._teNewPwd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._teOldPwd.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // _teConfirmPwd
            // 
            resources.ApplyResources(this._teConfirmPwd, "_teConfirmPwd");
            this._teConfirmPwd.Name = "_teConfirmPwd";
            this._teConfirmPwd.Properties.PasswordChar = '*';
            // 
            // _teNewPwd
            // 
            resources.ApplyResources(this._teNewPwd, "_teNewPwd");
            this._teNewPwd.Name = "_teNewPwd";
            this._teNewPwd.Properties.PasswordChar = '*';
            // 
            // _teOldPwd
            // 
            resources.ApplyResources(this._teOldPwd, "_teOldPwd");
            this._teOldPwd.Name = "_teOldPwd";
            this._teOldPwd.Properties.PasswordChar = '*';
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
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // _btnCancel
            // 
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // _btnOK
            // 
            resources.ApplyResources(this._btnOK, "_btnOK");
            this._btnOK.Name = "_btnOK";
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // FirstLoginForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label4);
            this.Controls.Add(this._teConfirmPwd);
            this.Controls.Add(this._teNewPwd);
            this.Controls.Add(this._teOldPwd);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.SkinName = "The Asphalt World";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FirstLoginForm";
            ((System.ComponentModel.ISupportInitialize)(this._teConfirmPwd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._teNewPwd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._teOldPwd.Properties)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		private void _btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Checks run in a fixed order (old password filled, new filled, confirmation equal
				// to new, new different from old); the first failure focuses its field and throws,
				// and the catch below shows the message.
				if(_teOldPwd.Text == null || _teOldPwd.Text.Length <= 0)
				{
					_teOldPwd.Select();
					_teOldPwd.SelectAll();
					throw new Exception(SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_EMPTY_PWD);
				}

				if(_teNewPwd.Text == null || _teNewPwd.Text.Length <= 0)
				{
					_teNewPwd.Select();
					_teNewPwd.SelectAll();
					throw new Exception(SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_EMPTY_PWD);
				}
				
				// An empty confirmation also fails here, because the new password is already known
				// to be non-empty.
				if(_teConfirmPwd.Text != _teNewPwd.Text)
				{					
					_teConfirmPwd.Select();
					_teConfirmPwd.SelectAll();
					throw new Exception(SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_PWD_NOT_CONFIRMED);
				}

				// For example, old "abc" and new "abc" fail here even though the confirmation
				// matched.
				if(_teNewPwd.Text == _teOldPwd.Text)
				{					
					_teNewPwd.Select();
					_teNewPwd.SelectAll();
					throw new Exception(SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_PWD_EQUALS);
				}

				DXChannelData objChannelData = new DXChannelData(new DXChannels.DXQueries.DXChangePassword(CommonHelper.Encode(_teOldPwd.Text), CommonHelper.Encode(_teNewPwd.Text)) );
				// Сериализуем объект.
				MemoryStream memStr = new MemoryStream();
				BinaryWriter bw = new BinaryWriter(memStr);
				objChannelData.Serialize(bw);

				// Перемещаем указатель на начало данных.
				memStr.Seek(0, SeekOrigin.Begin);
				ICryptoTransform enc = null, dec = null;

				// When TDes is null, both transforms stay null and are passed as is to Compress
				// and Decompress.
				if(RemoteServices.Instance.TDes != null)
				{
					enc = RemoteServices.Instance.TDes.CreateEncryptor();
					dec = RemoteServices.Instance.TDes.CreateDecryptor();
				}
                // The outgoing stream was rewound before this call, so Compress reads the
                // serialized query from its start; the reply is decompressed with the matching
                // decryptor before reading.
                BinaryReader br = new BinaryReader(LanveViaDataCompressor.Decompress(_genuineTcpChannel.ITransportContext.DirectExchangeManager.SendSync(_hostInfo, "dxchs", LanveViaDataCompressor.Compress(memStr, enc)), dec));

				// Проверяем не получили ли ошибку с сервера.
				if(br.ReadBoolean())
				{
					// A true leading flag means the rest of the reply holds a serialized server
					// exception; it is deserialized with ServerExceptionBinder and rethrown with
					// the same message, so the catch shows it.
					BinaryFormatter bf = new BinaryFormatter();
					bf.Binder = new ServerExceptionBinder();
					Exception serverException = (Exception)bf.Deserialize(br.BaseStream);
					throw new Exception(serverException.Message, serverException);
				}

				XtraMessageBox.Show(this,SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_PWD_CHANGED_OK, SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_WARNING, MessageBoxButtons.OK, MessageBoxIcon.Information);
				// Setting DialogResult to OK lets the caller tell a successful change apart from a
				// cancel.
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			catch(Exception ex)
			{                
				// Validation errors and server errors both land here; the form stays open so the
				// user can retry.
				ClientLogger.ShowError(this, ex);
			}
		}

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			// A Yes answer keeps the form open, and only No closes it with DialogResult.Cancel.
			if(XtraMessageBox.Show(this, SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_CHANGE_PWD_CANCEL, SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_WARNING, MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
				== DialogResult.No)
			{
				this.DialogResult = DialogResult.Cancel;
				this.Close();
			}
				
		}

		private void label1_Click(object sender, System.EventArgs e)
		{
			
		}
       
	}
}
