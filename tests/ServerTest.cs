using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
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
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The tests' in-process stand-in server (a copy of ServerData.xml in a folder of the test's own, on a free port) and
	/// the main window as Main opens it after a login to "localhost", whose user folder admin_localhost is the tests' own.
	/// All forms live on one UI thread for the whole run (Mono's WinForms takes badly to several).
	/// </summary>
	public abstract class ServerTest : IDisposable
	{
		protected const string Host = "localhost";
		protected static readonly Guid AdminId = new Guid("7d6e0a03-0000-4000-8000-000000000001");
		protected static readonly Guid Sber = new Guid("7d6e0a06-0000-4000-8000-000000000001");
		protected static readonly Guid Alpha = new Guid("7d6e0a07-0000-4000-8000-000000000001");
		private static readonly BlockingCollection<Action> UiWork = new BlockingCollection<Action>();
		private static Thread _ui;
		protected readonly string _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		protected readonly string _dataFile;
		protected readonly string _userDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), MainForm.TRADEX_SETTING_FOLDER, "admin_" + Host);
		/// <summary>The error dialogs shown (a failure reports them).</summary>
		protected readonly StringBuilder _shown = new StringBuilder();
		protected Server.StandInServer _server;

		protected ServerTest()
		{
			Directory.CreateDirectory(_dir);
			_dataFile = Path.Combine(_dir, "ServerData.xml");
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerData.xml"), _dataFile);
			_server = new Server.StandInServer(_dataFile);
			_server.Start(0);
			if (Directory.Exists(_userDir))
				Directory.Delete(_userDir, true);
			// Each test starts from the settings as they were: the client's of its own folder, the user's kept here.
			MainSettings.Instance.Save(Path.Combine(_dir, "form.bin"));
			ClientBaseSettings.Load(_dir);
			ClientBaseSettings.Instance.Server = Host;
			ClientBaseSettings.Instance.Port = _server.Port;
		}

		public virtual void Dispose()
		{
			RemoteServices.Instance.Reset();
			_server.Stop();
			ClientLogger.SetErrorProvider(null);
			MainSettings.Instance.Load(Path.Combine(_dir, "form.bin"));
			Directory.Delete(_dir, true);
			if (Directory.Exists(_userDir))
				Directory.Delete(_userDir, true);
		}

		/// <summary>Logs in (again: the channel of a former login is dropped first).</summary>
		protected void Login(string login = "admin", string password = "admin")
		{
			if (RemoteServices.Instance.GenuineTcpChannel != null)
				RemoteServices.Instance.Reset();
			RemoteServices.Instance.Login(Host, "test", _server.Port.ToString(), login, password, true, null);
		}

		/// <summary>Runs body on the UI thread; what it throws fails the test, and so does a body that outlasts timeout ms.</summary>
		protected static void Ui(Action body, int timeout = 180000)
		{
			lock (UiWork)
			{
				if (_ui == null)
				{
					_ui = new Thread(() => { foreach (Action work in UiWork.GetConsumingEnumerable()) work(); });
					_ui.IsBackground = true;
					_ui.SetApartmentState(ApartmentState.STA);
					_ui.Start();
				}
			}
			Exception failure = null;
			using (ManualResetEvent done = new ManualResetEvent(false))
			{
				UiWork.Add(delegate
				{
					try
					{
						body();
					}
					catch (Exception ex)
					{
						failure = ex;
					}
					finally
					{
						done.Set();
					}
				});
				Assert.True(done.WaitOne(timeout), "the test hangs");
			}
			if (failure != null)
				throw new Exception(failure.Message, failure);
		}

		/// <summary>
		/// Logs in and opens the main window as Main does, runs session on it and closes it with File → Exit (which logs
		/// out). Every modal dialog that shows meanwhile gets answer's reply (none: the usual one).
		/// </summary>
		protected void Session(Action<MainForm> session, Func<Form, DialogResult> answer = null)
		{
			Ui(delegate
			{
				System.Windows.Forms.Timer answering = Answering(answer ?? Usual);
				MainForm form = null;
				try
				{
					Login();
					form = new MainForm();
					form.Show();
					Pump(() => !Field<bool>(form, "_errorLoadApp") || form.IsDisposed);
					Assert.False(form.IsDisposed, "the main window does not load: " + _shown);
					session(form);
					Call(form, "_barBtnExit_ItemClick", null, null);
					Pump(() => form.IsDisposed, 30, "the main window does not close");
				}
				finally
				{
					answering.Dispose();
					if (form != null)
					{
						// The program ends with its window: its handler of connection events goes with it.
						GenuineGlobalEventProvider.GenuineChannelsGlobalEvent -= (GenuineChannelsGlobalEventHandler)Delegate.CreateDelegate(
							typeof(GenuineChannelsGlobalEventHandler), form, "GenuineTcpChannel_GenuineChannelsEvent");
						if (!form.IsDisposed)
							form.Dispose();
					}
					// Forms the window owned (the order form) go with it, as at the program's end.
					foreach (Form left in Application.OpenForms.Cast<Form>().ToArray())
						left.Dispose();
				}
			});
		}

		/// <summary>A timer of the UI thread that gives every modal dialog that shows answer's reply (error texts are kept).</summary>
		protected System.Windows.Forms.Timer Answering(Func<Form, DialogResult> answer)
		{
			System.Windows.Forms.Timer answering = new System.Windows.Forms.Timer();
			answering.Interval = 50;
			answering.Tick += delegate
			{
				foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToArray())
				{
					if (dialog is ErrorForm)
						_shown.AppendLine(dialog.Controls.Cast<Control>().Aggregate("", (t, c) => t + c.Text + " | "));
					try
					{
						dialog.DialogResult = answer(dialog);
					}
					catch (Exception ex)
					{
						_shown.AppendLine("answering " + dialog.GetType().Name + ": " + ex.Message);
						dialog.DialogResult = DialogResult.Cancel;
					}
				}
			};
			answering.Start();
			return answering;
		}

		/// <summary>Yes to a question, OK to other dialogs.</summary>
		protected static DialogResult Usual(Form dialog)
		{
			return dialog.GetType().Name == "MessageBoxForm" ? DialogResult.Yes : DialogResult.OK;
		}

		/// <summary>Pumps the UI thread's messages until done; fails after the seconds given.</summary>
		protected void Pump(Func<bool> done, int seconds = 30, string what = "timed out")
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			Assert.True(done(), what + ": " + _shown);
		}

		protected static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(owner);
		}

		protected static object Call(object owner, string name, params object[] args)
		{
			return owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
		}

		protected static Control Find(Control form, string name)
		{
			return form.Controls.Find(name, true).Single();
		}

		/// <summary>A click on the bar item (the stand-in's click is internal, as a user reaches it).</summary>
		protected static void Click(BarItem item)
		{
			typeof(BarItem).GetMethod("PerformClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, new object[] { null });
		}

		/// <summary>The main window's menu or toolbar item of that caption (the views' library adds them).</summary>
		protected static BarItem Item(MainForm form, string caption)
		{
			return form.BarManager.Items.Cast<BarItem>().First(i => i.Caption == caption);
		}

		protected static IEnumerable<RSUserControl> Panels(MainForm form)
		{
			return Field<BSWorkspaceManager>(form, "_workspaceManager").ActiveBSWorkspace.Panels.Select(p => p.GetRSUserControl());
		}

		/// <summary>Opens the view from the Trading menu; the chart and the order book are of the ticker focused in the quotations.</summary>
		protected T Open<T>(MainForm form, string caption) where T : RSUserControl
		{
			Click(Item(form, caption));
			Application.DoEvents();
			return Panels(form).OfType<T>().Last();
		}

		protected static GridViewEx Grid(RSUserControl view)
		{
			return (GridViewEx)view.Controls.OfType<GridControlEx>().Single().MainView;
		}

		/// <summary>The quotations' grid with the ticker's row focused, once the rows are in.</summary>
		protected GridViewEx FocusTicker(MainForm form, Guid ticker)
		{
			GridViewEx quotes = Grid(Open<Views.QuotationsView>(form, Views.QuotationsView.Caption));
			Pump(() => Enumerable.Range(0, quotes.RowCount).Any(h => (Guid)quotes.GetDataRow(h)["tickerId"] == ticker));
			quotes.FocusedRowHandle = Enumerable.Range(0, quotes.RowCount).Single(h => (Guid)quotes.GetDataRow(h)["tickerId"] == ticker);
			form.CurrentControlNavigation = quotes.ControlGridNavigation;
			// The navigation toolbar takes it on its timer's tick.
			Pump(() => Field<GridNavigation>(form, "_gridNavigation").CurrentActionSupported == quotes.ControlGridNavigation.GetActionSupported());
			return quotes;
		}
	}
}
