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
using DevExpress.XtraEditors;
using MelraVan;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Resources;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The main window's own jobs, run through MainForm as Main opens it after a login against the in-process
	/// stand-in server; its dialogs are answered as a user would.
	/// </summary>
	public class MainJobsTests : ServerTest
	{
		/// <summary>The usual answers: Yes to a question, OK to other dialogs; a workspace name dialog gets the name and its OK button.</summary>
		private static DialogResult Usual(Form dialog, string workspaceName)
		{
			WSNameForm names = dialog as WSNameForm;
			if (names == null)
				return Usual(dialog);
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
			Session(form =>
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
			}, d => Usual(d, name));
			Session(form =>
			{
				BSWorkspaceManager manager = Field<BSWorkspaceManager>(form, "_workspaceManager");
				Assert.Equal(new[] { "Gamma", "Alpha" }, manager.BSWorkspaces.Select(w => w.Text));
				Assert.Equal(alpha, manager.BSWorkspaces[1].ID);
				Assert.Equal("Gamma", manager.SelectedTabPage.Text);
				Assert.Equal("3", form.GetTemplateData(alpha, "Views.QuotationsView").GetAttribute("columns"));
			}, d => Usual(d, name));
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
				Login();
				Ui(() => new MainForm().Dispose());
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
			Session(form =>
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
			});
			Session(form =>
			{
				Assert.Contains(fresh, UserTickersHolder.Instance.QuotationUserTickers.TickersGuidArray);
				Assert.Empty(Application.OpenForms.OfType<NewInstrForm>());
			});
		}
		/// <summary>
		/// A quotation changed on the server reaches the client by polling; the server stops and starts again: the
		/// client sees the drop, logs in anew and loads its tables (the deals too) again; the gateways view shows the gateway
		/// once.
		/// </summary>
		[Fact]
		public void PollingAndLogingInAgainWhenTheServerComesBack()
		{
			// The data file's deals end on the latest trading day, which is yesterday before its last deal's time.
			MainSettings.Instance.CurrentDownloadHistoryDealsType = MainSettings.DownloadHistoryDealsType.COUNT_DAYS;
			MainSettings.Instance.DownloadHistoryPeriodVal = 10;
			Session(form =>
			{
				BarStaticItem state = Field<BarStaticItem>(form, "_connectionStatePanelDev");
				object login = RemoteServices.Instance.ServerLoginResult;
				int port = _server.Port;
				Pump(() => ClientDataCache.Instance.DataSet.DealTable.Count > 0);
				int deals = ClientDataCache.Instance.DataSet.DealTable.Count;
				Open<Views.QuotationsView>(form, Views.QuotationsView.Caption);
				TreeView gateways = Open<Views.GatewaysView>(form, Views.GatewaysView.Caption).Controls.OfType<TreeView>().Single();
				Pump(() => ClientDataCache.Instance.DataSet.QuotationTable.FindBytickerId(Sber) != null);
				lock (_server.Data)
					_server.Data.QuotationTable.FindBytickerId(Sber).bidPrice = 2901m;
				Pump(() => ClientDataCache.Instance.DataSet.QuotationTable.FindBytickerId(Sber).bidPrice == 2901m);

				_server.Stop();
				Pump(() => state.Caption == ResourceStrings.Instance.MSG_DISCONNECTED);
				_server = new Server.StandInServer(_dataFile);
				_server.Start(port);
				Pump(() => RemoteServices.Instance.ServerLoginResult != login && !ClientDataCache.Instance.DataCache.ConnectionLost
					&& ClientDataCache.Instance.DataSet.TickerTable.Count > 0 && ClientDataCache.Instance.DataSet.DealTable.Count == deals, 60);
				Assert.Equal(ResourceStrings.Instance.MSG_CONNECTED, state.Caption);
				// The gateway's node is made again from its row loaded anew, in place of the former one.
				Assert.Equal(new[] { "Шлюз «КАЛРА-НОР»" }, gateways.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
				Assert.DoesNotContain(gateways.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>(), n => n.Text == "Шлюз «КАЛРА-НОР»");
			});
		}

		/// <summary>An error of a background job is listed with the status-bar icon lit; Details shows the full description, Clear empties the list.</summary>
		[Fact]
		public void BackgroundErrorIsListedWithDetails()
		{
			string details = null;
			Session(form =>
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
			}, d =>
			{
				if (d is ErrorForm)
					details = d.Controls.OfType<TextBox>().Single().Text;
				return Usual(d);
			});
		}

		/// <summary>
		/// The program's settings dialog of the Functions menu (in either language) changes a setting, which form.bin brings
		/// back at the next start.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void SettingChangedInTheDialogIsBackAfterExit(bool english)
		{
			bool before = MainSettings.Instance.WarningOrder;
			if (english)
			{
				// As the program started in English: no localizer of a Russian window before.
				ResourceStrings.Instance.Localizer = new SpbBSLocalizer(SpbBSLocalizer.LANGUAGE.LANGUAGE_ENGLISH);
				DevExpress.XtraBars.Localization.BarLocalizer.Active = null;
			}
			try
			{
				Session(form =>
				{
					Click(Field<BarItem>(form, "_barSettings"));
					Assert.Equal(!before, MainSettings.Instance.WarningOrder);
				}, d =>
				{
					if (d.Controls.Find("_ceWarningOrder", true).Length == 0)
						return Usual(d);
					CheckEdit warning = (CheckEdit)Find(d, "_ceWarningOrder");
					warning.Checked = !warning.Checked;
					return DialogResult.OK;
				});
				MainSettings.Instance.WarningOrder = before;
				Session(form => Assert.Equal(!before, MainSettings.Instance.WarningOrder));
			}
			finally
			{
				ResourceStrings.Instance.Localizer = null;
				if (Directory.Exists(_userDir + "EN"))
					Directory.Delete(_userDir + "EN", true);
			}
		}

		/// <summary>An outside program's transaction import (the COM TransactionWorker) happens only if the user says yes.</summary>
		[Fact]
		public void ImportAsksTheUser()
		{
			DialogResult reply = DialogResult.No;
			int asked = 0;
			Session(form =>
			{
				MainSettings.Instance.WarningImportON = true;
				Assert.ThrowsAny<Exception>(() => new TransactionWorker());
				reply = DialogResult.Yes;
				new TransactionWorker();
				Assert.Equal(2, asked);
			}, d =>
			{
				if (d.GetType().Name != "MessageBoxForm")
					return Usual(d);
				asked++;
				return reply;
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
				Ui(delegate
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
				}, 60000);
				Assert.True(upgraded);
				Assert.Equal(package, File.ReadAllBytes(Path.Combine(update, "MelraVan.exe")));

				Directory.Move(update, Path.Combine(install, UpgradeClientForm.UPDATE_FOLDER));
				// Unlike an .exe, which Mono runs, the script needs the executable bit.
				Process.Start("chmod", "+x " + Path.Combine(install, UpgradeClientForm.UPDATE_FOLDER, "MelraVan.exe")).WaitForExit();
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bsclientstarter.exe"), Path.Combine(install, "bsclientstarter.exe"));
				Process starter = Process.Start(new ProcessStartInfo(Path.Combine(install, "bsclientstarter.exe")) { UseShellExecute = false, WorkingDirectory = install });
				Assert.True(starter.WaitForExit(30000));
				Assert.True(SpinWait.SpinUntil(() => File.Exists(marker), 10000));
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
