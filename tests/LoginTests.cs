using System;
using System.IO;
using System.Windows.Forms;
using ClientLoader;
using DevExpress.XtraEditors;
using MelraVan;
using SpbBSKnownLayer.Resources;
using Xunit;

namespace Tests
{
	/// <summary>The login dialogs Main opens, LoginForm and FirstLoginForm, driven through their controls against the in-process stand-in server.</summary>
	public class LoginTests : ServerTest
	{
		private static void Type(Form form, string name, string text)
		{
			Find(form, name).Text = text;
		}

		/// <summary>
		/// The server is added to the list with AddServerForm from the login dialog (the list's file keeps it); a wrong
		/// password shows the server's message, the right one logs in and the choice is saved.
		/// </summary>
		[Fact]
		public void ServerAddedInTheLoginDialogIsLoggedInto()
		{
			foreach (string file in new[] { ServersBaseSettings.FILE_NAME, ClientBaseSettings.FILE_NAME })
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(_dir, file));
			ServersBaseSettings.Load(_dir);
			ClientBaseSettings.Load(_dir);
			string port = _server.Port.ToString();
			Ui(delegate
			{
				using (Timer answering = Answering(d =>
				{
					if (!(d is AddServerForm))
						return Usual(d);
					Type(d, "_teName", Host);
					Type(d, "_teDescription", "test");
					((CalcEdit)Find(d, "_cePort")).Value = _server.Port;
					Call(d, "_btnOK_Click", null, EventArgs.Empty);
					return d.DialogResult;
				}))
				using (LoginForm form = new LoginForm())
				{
					form.Show();
					((CheckEdit)Find(form, "_chkChangeServer")).Checked = true;
					Call(form, "_btnAddServer_Click", null, EventArgs.Empty);
					Assert.Contains(port, File.ReadAllText(Path.Combine(_dir, ServersBaseSettings.FILE_NAME)));
					((LookUpEdit)Find(form, "_lookUpServers")).EditValue = ServersBaseSettings.GetID(ServersBaseSettings.Instance.FindServerByNameAndPort(Host, _server.Port));

					Type(form, "_tbLogin", "admin");
					Type(form, "_tbPassword", "wrong");
					Call(form, "_btnOK_Click", null, EventArgs.Empty);
					Pump(() => _shown.ToString().Contains("Неверное имя пользователя или пароль") && Find(form, "_btnOK").Enabled);
					Type(form, "_tbPassword", "admin");
					Call(form, "_btnOK_Click", null, EventArgs.Empty);
					Pump(() => form.DialogResult == DialogResult.OK);
				}
			});
			Assert.Equal(AdminId, RemoteServices.Instance.ServerLoginResult.UserId);
			Assert.Contains("<Port>" + port + "</Port>", File.ReadAllText(Path.Combine(_dir, ClientBaseSettings.FILE_NAME)));
		}

		/// <summary>A user who must change the password does it in FirstLoginForm (a confirmation that differs is refused); then only the new one logs in.</summary>
		[Fact]
		public void ForcedPasswordChangeInFirstLoginForm()
		{
			Login("trader", "trader");
			Assert.True(RemoteServices.Instance.ServerLoginResult.ChangePwd);
			Ui(delegate
			{
				using (Timer answering = Answering(Usual))
				using (FirstLoginForm form = new FirstLoginForm(RemoteServices.Instance.GenuineTcpChannel, RemoteServices.Instance.HostInformation))
				{
					form.Show();
					Type(form, "_teOldPwd", "trader");
					Type(form, "_teNewPwd", "secret");
					Type(form, "_teConfirmPwd", "secrets");
					Call(form, "_btnOK_Click", null, EventArgs.Empty);
					Assert.Contains(ResourceStrings.Instance.MSG_PWD_NOT_CONFIRMED, _shown.ToString());
					Assert.NotEqual(DialogResult.OK, form.DialogResult);
					Type(form, "_teConfirmPwd", "secret");
					Call(form, "_btnOK_Click", null, EventArgs.Empty);
					Assert.Equal(DialogResult.OK, form.DialogResult);
				}
			});
			Assert.ThrowsAny<Exception>(() => Login("trader", "trader"));
			Login("trader", "secret");
			Assert.False(RemoteServices.Instance.ServerLoginResult.ChangePwd);
		}
	}
}
