using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Belikov.GenuineChannels.TransportContext;
using ClientLoader;
using CommonLib;
using DevExpress.XtraBars;
using MelraVan;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Resources;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The main window's own jobs, run through MainForm as Main opens it after a login against the in-process
	/// stand-in server; its dialogs are answered as a user would.
	/// </summary>
	[Collection("RemoteServices")]
	public class MainJobsTests : ServerTest
	{
		/// <summary>Logged in as "localhost": the user folder admin_localhost is the tests' own.</summary>
		private const string Host = "localhost";
		private readonly string _userDir;
		private readonly string _settingsServer = ClientBaseSettings.Instance.Server;
		private readonly int _settingsPort = ClientBaseSettings.Instance.Port;
		/// <summary>The error dialogs shown (a failure reports them).</summary>
		private readonly StringBuilder _shown = new StringBuilder();

		public MainJobsTests() : base(Host, false)
		{
			_userDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), MainForm.TRADEX_SETTING_FOLDER, "admin_" + Host);
			if (Directory.Exists(_userDir))
				Directory.Delete(_userDir, true);
			ClientBaseSettings.Instance.Server = Host;
			ClientBaseSettings.Instance.Port = _server.Port;
			Login();
		}

		public override void Dispose()
		{
			ClientLogger.SetErrorProvider(null);
			base.Dispose();
			ClientBaseSettings.Instance.Server = _settingsServer;
			ClientBaseSettings.Instance.Port = _settingsPort;
			if (Directory.Exists(_userDir))
				Directory.Delete(_userDir, true);
		}

		/// <summary>
		/// On a UI thread, each session opens the main window as Main does (a session after the first logs in
		/// again, as the next start does), runs, and closes it with File → Exit (which logs out). Every modal
		/// dialog that shows gets answer's reply.
		/// </summary>
		private void OnUiThread(Func<Form, DialogResult> answer, params Action<MainForm>[] sessions)
		{
			Sta(delegate()
			{
				System.Windows.Forms.Timer answering = new System.Windows.Forms.Timer();
				answering.Interval = 50;
				answering.Tick += delegate
				{
					foreach (Form dialog in Application.OpenForms.Cast<Form>().ToArray())
					{
						if (dialog.Modal && dialog.Visible)
						{
							if (dialog is ErrorForm)
								_shown.AppendLine(dialog.Controls.Cast<Control>().Aggregate("", (t, c) => t + c.Text + " | "));
							dialog.DialogResult = answer(dialog);
						}
					}
				};
				answering.Start();
				try
				{
					foreach (Action<MainForm> session in sessions)
					{
						if (session != sessions[0])
							Login();
						MainForm form = new MainForm();
						form.Show();
						Pump(() => !Field<bool>(form, "_errorLoadApp") || form.IsDisposed);
						Assert.False(form.IsDisposed, "the main window does not load: " + _shown);
						session(form);
						Call(form, "_barBtnExit_ItemClick", null, null);
						Pump(() => form.IsDisposed, 30, "the main window does not close");
						// The program ends with its window; the next window here must not meet this one's handler.
						typeof(GenuineGlobalEventProvider).GetField("GenuineChannelsGlobalEvent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
					}
				}
				finally
				{
					answering.Dispose();
				}
			}, 180000);
		}

		private void Pump(Func<bool> done, int seconds = 30, string what = "timed out")
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			Assert.True(done(), what + ": " + _shown);
		}

		private static object Call(object owner, string name, params object[] args)
		{
			return owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
		}

		/// <summary>The usual answers: Yes to a question, OK to other dialogs; a workspace name dialog gets the name and its OK button.</summary>
		private static DialogResult Usual(Form dialog, string workspaceName)
		{
			WSNameForm names = dialog as WSNameForm;
			if (names == null)
				return dialog.GetType().Name == "MessageBoxForm" ? DialogResult.Yes : DialogResult.OK;
			names._textWSName.Text = workspaceName;
			((Button)names.AcceptButton).PerformClick();
			return names.DialogResult;
		}

		/// <summary>
		/// Workspaces added from the Functions menu, renamed from the tab menu, reordered as a tab drag does, and a
		/// view template, are back in the next session: docs.xml, form.bin and templates.bin written at exit and read
		/// at start.
		/// </summary>
		[Fact]
		public void WorkspacesAndTemplatesComeBackAfterExit()
		{
			Guid alpha = Guid.Empty;
			string name = null;
			OnUiThread(d => Usual(d, name), form =>
			{
				BSWorkspaceManager manager = Field<BSWorkspaceManager>(form, "_workspaceManager");
				manager.ClearAll();
				name = "Alpha";
				Call(form, "barBtnAddWS_ItemClick", null, null);
				name = "Beta";
				Call(form, "barBtnAddWS_ItemClick", null, null);
				alpha = manager.BSWorkspaces[0].ID;
				name = "Gamma";
				manager.RenameActiveWS();
				manager.TabPages.Move(0, manager.SelectedTabPage);
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				doc.LoadXml("<Root><ViewForSave columns=\"3\"/></Root>");
				form.SetTemplateData(alpha, "Views.QuotationsView", doc.DocumentElement);
			}, form =>
			{
				BSWorkspaceManager manager = Field<BSWorkspaceManager>(form, "_workspaceManager");
				Assert.Equal(new[] { "Gamma", "Alpha" }, manager.BSWorkspaces.Select(w => w.Text));
				Assert.Equal(alpha, manager.BSWorkspaces[1].ID);
				Assert.Equal("Gamma", manager.SelectedTabPage.Text);
				Assert.Equal("3", form.GetTemplateData(alpha, "Views.QuotationsView").GetAttribute("columns"));
			});
		}

		/// <summary>The settings of an old install (a folder named after the login) reach the user folder at the first start.</summary>
		[Fact]
		public void OldUserFolderIsMovedAtTheFirstStart()
		{
			string old = Path.Combine(Environment.CurrentDirectory, "admin");
			string between = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "admin_" + Host);
			Directory.CreateDirectory(old);
			File.WriteAllText(Path.Combine(old, "docs.xml"), "<DockManagers/>");
			try
			{
				new MainForm().Dispose();
				Assert.Equal("<DockManagers/>", File.ReadAllText(Path.Combine(_userDir, "docs.xml")));
			}
			finally
			{
				Directory.Delete(old, true);
				if (Directory.Exists(between))
					Directory.Delete(between, true);
			}
		}

		/// <summary>
		/// A ticker missing from lastinstr.txt is offered 2 s after the start; Accept puts it into both of the
		/// user's ticker lists (tickers.dat), which the next start reads; lastinstr.txt then lists every ticker.
		/// </summary>
		[Fact]
		public void UnseenTickerIsOfferedAndAccepted()
		{
			Guid[] tickers = _server.Data.TickerTable.Cast<MainDataset.TickerTableRow>().Select(t => t.id).OrderBy(t => t).ToArray();
			Guid fresh = tickers.Last();
			Directory.CreateDirectory(_userDir);
			File.WriteAllLines(Path.Combine(_userDir, "lastinstr.txt"), tickers.Take(tickers.Length - 1).Select(t => t.ToString()));
			OnUiThread(d => Usual(d, null), form =>
			{
				Pump(() => Application.OpenForms.OfType<NewInstrForm>().Any());
				NewInstrForm offer = Application.OpenForms.OfType<NewInstrForm>().Single();
				Assert.Equal(new[] { fresh }, Field<List<MainForm.NewInstrInfo>>(offer, "_instrList").Select(i => i.ID));
				Field<Button>(offer, "_btnCheckAll").PerformClick();
				Field<Button>(offer, "_btnAccept").PerformClick();
				Assert.Contains(fresh, UserTickersHolder.Instance.QuotationUserTickers.TickersGuidArray);
				Assert.Contains(fresh, UserTickersHolder.Instance.DealUserTickers.TickersGuidArray);
				Assert.Equal(tickers, File.ReadAllLines(Path.Combine(_userDir, "lastinstr.txt")).Select(Guid.Parse).OrderBy(t => t));
				UserTickersHolder.Instance.QuotationUserTickers.ClearAll();
			}, form =>
			{
				Assert.Contains(fresh, UserTickersHolder.Instance.QuotationUserTickers.TickersGuidArray);
				Assert.Empty(Application.OpenForms.OfType<NewInstrForm>());
			});
		}

		/// <summary>The server stops and starts again: the client sees the drop, logs in anew and loads its tables (the deals too) again.</summary>
		[Fact]
		public void ClientLogsInAgainWhenTheServerComesBack()
		{
			OnUiThread(d => Usual(d, null), form =>
			{
				BarStaticItem state = Field<BarStaticItem>(form, "_connectionStatePanelDev");
				object login = RemoteServices.Instance.ServerLoginResult;
				int port = _server.Port;
				Pump(() => ClientDataCache.Instance.DataSet.DealTable.Count > 0);
				int deals = ClientDataCache.Instance.DataSet.DealTable.Count;
				_server.Stop();
				Pump(() => state.Caption == ResourceStrings.Instance.MSG_DISCONNECTED);
				_server = new Server.StandInServer(_dataFile);
				_server.Start(port);
				Pump(() => RemoteServices.Instance.ServerLoginResult != login && !ClientDataCache.Instance.DataCache.ConnectionLost
					&& ClientDataCache.Instance.DataSet.TickerTable.Count > 0 && ClientDataCache.Instance.DataSet.DealTable.Count == deals, 60);
				Assert.Equal(ResourceStrings.Instance.MSG_CONNECTED, state.Caption);
			});
		}

		/// <summary>An error of a background job is listed with the status-bar icon lit; Details shows the full description, Clear empties the list.</summary>
		[Fact]
		public void BackgroundErrorIsListedWithDetails()
		{
			string details = null;
			OnUiThread(d =>
			{
				if (d is ErrorForm)
					details = d.Controls.OfType<TextBox>().Single().Text;
				return Usual(d, null);
			}, form =>
			{
				ErrorListControl list = Field<ErrorListControl>(form, "_errControl");
				BarStaticItem icon = Field<BarStaticItem>(form, "_errStatusDev");
				Call(list, "_btnClearErrLog_ItemClick", null, null);
				Pump(() => icon.ImageIndex == (int)IconIndex.IEmptyStatusIconIndex);
				ThreadPool.QueueUserWorkItem(delegate
				{
					try
					{
						throw new InvalidOperationException("Сбой фоновой задачи");
					}
					catch (Exception ex)
					{
						ClientLogger.ShowErrorInPanel(ex, false);
					}
				});
				Pump(() => list.ErrorTable.Count == 1 && icon.ImageIndex == (int)IconIndex.ErrIconIndex);
				Assert.Equal("Сбой фоновой задачи", list.ErrorTable[0].message);
				details = null;
				list.SelectRow(0);
				list.ShowLastError();
				Assert.Contains("System.InvalidOperationException: Сбой фоновой задачи", details);
				Call(list, "_btnClearErrLog_ItemClick", null, null);
				Assert.Equal(0, list.ErrorTable.Count);
				Assert.Equal((int)IconIndex.IEmptyStatusIconIndex, icon.ImageIndex);
			});
		}

		/// <summary>An outside program's transaction import (the COM TransactionWorker) happens only if the user says yes.</summary>
		[Fact]
		public void ImportAsksTheUser()
		{
			DialogResult reply = DialogResult.No;
			int asked = 0;
			OnUiThread(d =>
			{
				if (d.GetType().Name != "MessageBoxForm")
					return Usual(d, null);
				asked++;
				return reply;
			}, form =>
			{
				MainSettings.Instance.WarningImportON = true;
				Assert.ThrowsAny<Exception>(() => new TransactionWorker());
				reply = DialogResult.Yes;
				new TransactionWorker();
				Assert.Equal(2, asked);
			});
		}

		/// <summary>
		/// A server that reports a newer version: the question answered yes, UpgradeClientForm downloads VersionSize
		/// bytes of the package, and bsclientstarter puts them in place of MelraVan.exe and starts it.
		/// </summary>
		[Fact]
		public void NewerVersionIsDownloadedAndStarted()
		{
			string install = Path.Combine(Path.GetTempPath(), "mainjobs-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(install);
			string marker = Path.Combine(install, "started");
			// A script stands in for the new client (in pieces: bigger than one 64 KB request).
			byte[] package = Encoding.ASCII.GetBytes("#!/bin/sh\necho ok > " + marker + "\nexit 0\n#" + new string('x', 150000) + "\n");
			File.WriteAllBytes(Path.Combine(install, "package"), package);
			_server.Version = "2.1.20.11";
			_server.ClientPackage = Path.Combine(install, "package");
			Login();
			string update = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, UpgradeClientForm.UPDATE_FOLDER);
			try
			{
				bool upgraded = false;
				Sta(delegate()
				{
					System.Windows.Forms.Timer answering = new System.Windows.Forms.Timer();
					answering.Interval = 50;
					answering.Tick += delegate
					{
						foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !(f is UpgradeClientForm)).ToArray())
							dialog.DialogResult = DialogResult.Yes;
					};
					answering.Start();
					object[] args = { false };
					upgraded = (bool)typeof(MainForm).GetMethod("UpgradeIfNeeded", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
					answering.Dispose();
				}, 60000, "the upgrade hangs");
				Assert.True(upgraded);
				Assert.Equal(package, File.ReadAllBytes(Path.Combine(update, "MelraVan.exe")));

				Directory.Move(update, Path.Combine(install, UpgradeClientForm.UPDATE_FOLDER));
				// Unlike an .exe, which Mono runs, the script needs the executable bit.
				Process.Start("chmod", "+x " + Path.Combine(install, UpgradeClientForm.UPDATE_FOLDER, "MelraVan.exe")).WaitForExit();
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bsclientstarter.exe"), Path.Combine(install, "bsclientstarter.exe"));
				Process starter = Process.Start(new ProcessStartInfo(Path.Combine(install, "bsclientstarter.exe")) { UseShellExecute = false, WorkingDirectory = install });
				Assert.True(starter.WaitForExit(30000));
				Pump(() => File.Exists(marker), 10);
				Assert.Equal(package, File.ReadAllBytes(Path.Combine(install, "MelraVan.exe")));
				Assert.False(Directory.Exists(Path.Combine(install, UpgradeClientForm.UPDATE_FOLDER)));
			}
			finally
			{
				if (Directory.Exists(update))
					Directory.Delete(update, true);
				Directory.Delete(install, true);
			}
		}
	}
}
