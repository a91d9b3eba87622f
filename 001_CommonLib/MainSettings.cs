/*
 * Holds the user's window, order-form and colour preferences in a single Values object behind one
 * process-wide instance, and saves or loads that object whole with BinaryFormatter. The preference
 * switches go through Set, which raises SettingsChanged only when the value really changes. The
 * deals-history pair raises DownloadHistoryChanged on every assignment. Load swaps in a new Values
 * object and raises SettingsChanged once; ResetWS and UserColorChanged are raised only when a
 * caller fires them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace CommonLib
{
	/// <summary>
	/// The user's own settings for the main window, order forms, grids and colours, kept per user and
	/// server in form.bin (Save/Load, a BinaryFormatter image of the values). Changing a preference
	/// raises SettingsChanged, changing the deals history choice raises DownloadHistoryChanged.
	/// </summary>
	public class MainSettings
	{
		public enum DownloadHistoryDealsType
		{
			NOT_DOWNLOAD,
			FROM_SOOB_DATE,
			COUNT_DAYS,
			MAX_COUNT
		}

		public enum OrderListStyle
		{
			NewStyle,
			OldStyle
		}

		/// <summary>
		/// Serializable because Save writes this object graph as a whole; Load replaces the
		/// instance, so a Hashtable taken from DefaultClientWithGate or UserColorSettings before a
		/// Load still points to the old values afterwards.
		/// </summary>
		[Serializable]
		private class Values
		{
			public Size WindowSize = new Size(1024, 768);
			public Point WindowLocation = new Point(50, 50);
			public bool Maximized;
			public bool IsSkin;
			public string BarStyle = "Office2003";
			public string Version;
			public string DocVersion;
			public string BarVersion;
			public bool UseOldStyle;
			public bool AutoSaveSettings = true;
			public bool LiveScroll = true;
			public bool FastMode;
			public bool CloseOrderWnd = true;
			public bool CalcSummOrders;
			public bool WarningOrder = true;
			public bool WarningConditionalOrder = true;
			public bool WarningImportON = true;
			public bool NotifyUser = true;
			public OrderListStyle CurrentOrderListStyle = OrderListStyle.NewStyle;
			public DownloadHistoryDealsType CurrentDownloadHistoryDealsType = DownloadHistoryDealsType.COUNT_DAYS;
			/// <summary>
			/// Typed object so it can hold either a date or a day count; the default is the boxed
			/// integer 0.
			/// </summary>
			public object DownloadHistoryPeriodVal = 0;
			public Hashtable DefaultClientWithGate = new Hashtable();
			public Guid DefaultUser = Guid.Empty;
			public Hashtable UserColorSettings;
		}

		/// <summary>
		/// The single instance, created with the type and handed out by Instance.
		/// </summary>
		private static readonly MainSettings _instance = new MainSettings();
		private Values _values = new Values();

		public event EventHandler ResetWS;
		public event EventHandler SettingsChanged;
		public event EventHandler DownloadHistoryChanged;
		public event EventHandler UserColorChanged;

		public static MainSettings Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// These properties store the value without raising any event, so listeners are not told of
		/// window, version or default-user changes.
		/// </summary>
		public Size WindowSize { get { return _values.WindowSize; } set { _values.WindowSize = value; } }
		public Point WindowLocation { get { return _values.WindowLocation; } set { _values.WindowLocation = value; } }
		public bool Maximized { get { return _values.Maximized; } set { _values.Maximized = value; } }
		public bool IsSkin { get { return _values.IsSkin; } set { _values.IsSkin = value; } }
		public string BarStyle { get { return _values.BarStyle; } set { _values.BarStyle = value; } }
		public string Version { get { return _values.Version; } set { _values.Version = value; } }
		public string DocVersion { get { return _values.DocVersion; } set { _values.DocVersion = value; } }
		public string BarVersion { get { return _values.BarVersion; } set { _values.BarVersion = value; } }
		public Hashtable DefaultClientWithGate { get { return _values.DefaultClientWithGate; } }
		public Guid DefaultUser { get { return _values.DefaultUser; } set { _values.DefaultUser = value; } }

		/// <summary>
		/// These go through Set, so assigning the value already held raises nothing.
		/// </summary>
		public bool UseOldStyle { get { return _values.UseOldStyle; } set { Set(ref _values.UseOldStyle, value); } }
		public bool AutoSaveSettings { get { return _values.AutoSaveSettings; } set { Set(ref _values.AutoSaveSettings, value); } }
		public bool LiveScroll { get { return _values.LiveScroll; } set { Set(ref _values.LiveScroll, value); } }
		public bool FastMode { get { return _values.FastMode; } set { Set(ref _values.FastMode, value); } }
		public bool CloseOrderWnd { get { return _values.CloseOrderWnd; } set { Set(ref _values.CloseOrderWnd, value); } }
		public bool CalcSummOrders { get { return _values.CalcSummOrders; } set { Set(ref _values.CalcSummOrders, value); } }
		public bool WarningOrder { get { return _values.WarningOrder; } set { Set(ref _values.WarningOrder, value); } }
		public bool WarningConditionalOrder { get { return _values.WarningConditionalOrder; } set { Set(ref _values.WarningConditionalOrder, value); } }
		public bool WarningImportON { get { return _values.WarningImportON; } set { Set(ref _values.WarningImportON, value); } }
		public bool NotifyUser { get { return _values.NotifyUser; } set { Set(ref _values.NotifyUser, value); } }
		public OrderListStyle CurrentOrderListStyle { get { return _values.CurrentOrderListStyle; } set { Set(ref _values.CurrentOrderListStyle, value); } }

		/// <summary>
		/// Which of the user's past deals are downloaded at login: none, from a date, for a number of
		/// days back, or as many as the server gives.
		/// </summary>
		public DownloadHistoryDealsType CurrentDownloadHistoryDealsType
		{
			get { return _values.CurrentDownloadHistoryDealsType; }
			set
			{
				// No equality check here: assigning the same choice again still raises
				// DownloadHistoryChanged.
				_values.CurrentDownloadHistoryDealsType = value;
				OnDownloadHistoryChanged();
			}
		}

		/// <summary>
		/// A DateTime for FROM_SOOB_DATE, an Int32 number of days for COUNT_DAYS.
		/// </summary>
		public object DownloadHistoryPeriodVal
		{
			get { return _values.DownloadHistoryPeriodVal; }
			set
			{
				_values.DownloadHistoryPeriodVal = value;
				OnDownloadHistoryChanged();
			}
		}

		/// <summary>
		/// The colour settings of the panels; null (after a reset) gives the defaults again.
		/// </summary>
		public Hashtable UserColorSettings
		{
			get
			{
				// Built lazily from a UserColorSettingsWrapper given null; setting the property to
				// null makes the next read build the defaults again.
				if (_values.UserColorSettings == null)
					_values.UserColorSettings = new UserColorSettingsWrapper(null).UserSettings;
				return _values.UserColorSettings;
			}
			set { _values.UserColorSettings = value; }
		}

		public void FireResetWSEvent()
		{
			// Copying the delegate first means an unsubscribe between the test and the call cannot
			// leave a null handler; the other raisers do the same.
			EventHandler handler = ResetWS;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public void FireUserColorChangedEvent()
		{
			EventHandler handler = UserColorChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Reads the settings saved by Save; a missing file leaves the current values.
		/// </summary>
		public void Load(string fileName)
		{
			if (!File.Exists(fileName))
				return;
			using (FileStream stream = File.OpenRead(fileName))
			{
				// If Deserialize throws, the exception leaves Load and _values keeps the old
				// object, since the assignment happens only after a successful read.
				_values = (Values)new BinaryFormatter().Deserialize(stream);
			}
			// Only SettingsChanged is raised, even when the loaded deals-history choice differs
			// from the one before.
			OnSettingsChanged();
		}

		public void Save(string fileName)
		{
			// The folder is created first because File.Create fails when its directory is missing;
			// File.Create also truncates an existing file.
			string dir = Path.GetDirectoryName(Path.GetFullPath(fileName));
			Directory.CreateDirectory(dir);
			using (FileStream stream = File.Create(fileName))
			{
				new BinaryFormatter().Serialize(stream, _values);
			}
		}

		private void Set<T>(ref T field, T value)
		{
			// object.Equals compares the boxed values, so an equal bool or enum value counts as no
			// change.
			if (!object.Equals(field, value))
			{
				field = value;
				OnSettingsChanged();
			}
		}

		private void OnSettingsChanged()
		{
			EventHandler handler = SettingsChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		private void OnDownloadHistoryChanged()
		{
			EventHandler handler = DownloadHistoryChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}
}
