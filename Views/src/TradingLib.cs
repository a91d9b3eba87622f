using System;
using System.Data;
using System.Windows.Forms;
using ClientLoader;
using CommonLib;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Resources;

namespace Views
{
	/// <summary>
	/// The trading views' library (Components.xml): its menu and shared toolbar buttons open the views in panels of
	/// the active workspace, and a restored workspace gets them back by type name. It opens the messages panel for
	/// the host's status-bar icon.
	/// </summary>
	public class TradingLib : ControlLibBase, IMsgHelper
	{
		protected override void InitComponent()
		{
			OrderFormWorker.Instance.Init(_iBSHost);
			_iBSHost.SetMsgHelper(this);
		}

		public override void AddToViewMenu(BarSubItem barParent, bool bCreateSubMenu)
		{
			CreateMenu(barParent, bCreateSubMenu, T("Торговля", "Trading"),
				new string[] { QuotationsView.Caption, OrdersView.Caption, MyDealsView.Caption, MessagesView.Caption,
					ChartView.Caption, OrderBookView.Caption, GatewaysView.Caption },
				new ItemClickEventHandler[] {
					delegate { Open(typeof(QuotationsView), QuotationsView.Caption); },
					delegate { Open(typeof(OrdersView), OrdersView.Caption); },
					delegate { Open(typeof(MyDealsView), MyDealsView.Caption); },
					delegate { ShowMsgPanel(); },
					delegate { OpenForTicker(typeof(ChartView), ChartView.Caption); },
					delegate { OpenForTicker(typeof(OrderBookView), OrderBookView.Caption); },
					delegate { Open(typeof(GatewaysView), GatewaysView.Caption); } });
		}

		public override void AddToToolBar(Bar toolBar)
		{
			// ControlLibBase enables "Новая заявка" by the user's right to change orders.
			CreateToolBarButtons(toolBar, new string[] { T("Новая заявка", "New order"), QuotationsView.Caption, ChartView.Caption },
				new ItemClickEventHandler[] {
					delegate { NewOrder(); },
					delegate { Open(typeof(QuotationsView), QuotationsView.Caption); },
					delegate { OpenForTicker(typeof(ChartView), ChartView.Caption); } },
				null);
		}

		/// <summary>A view of this library by its full type name (case ignored), made for the host; null for another name.</summary>
		public override object CreateObject(string strTypeControl)
		{
			Type type = GetType().Assembly.GetType(strTypeControl, false, true);
			if (type == null || !type.IsSubclassOf(typeof(RSUserControl)))
				return null;
			return Activator.CreateInstance(type, _iBSHost);
		}

		public void ShowMsgPanel()
		{
			Open(typeof(MessagesView), MessagesView.Caption);
		}

		/// <summary>The view's panel on the active workspace, brought forward if it is already there.</summary>
		private object Open(Type type, string caption)
		{
			return Open(type, caption, false);
		}

		private object Open(Type type, string caption, bool bCreateNew)
		{
			try
			{
				return ShowNewPanel(type.FullName, caption, bCreateNew);
			}
			catch (Exception ex)
			{
				ClientLogger.ShowError(_iBSHost.GetMainWnd(), ex);
				return null;
			}
		}

		/// <summary>A new panel of the view for the ticker of the focused grid row.</summary>
		private void OpenForTicker(Type type, string caption)
		{
			Guid tickerId = FocusedTicker();
			MainDataset.TickerTableRow ticker = ClientDataCache.Instance.DataSet.TickerTable.FindByid(tickerId);
			if (ticker == null)
			{
				XtraMessageBox.Show(_iBSHost.GetMainWnd(), ResourceStrings.Instance.MSG_NEED_SELECT_TICKER, ResourceStrings.Instance.MSG_WARNING,
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			object view = Open(type, caption + ": " + ticker.name, true);
			if (view is ChartView)
				((ChartView)view).TickerId = tickerId;
			else if (view is OrderBookView)
				((OrderBookView)view).TickerId = tickerId;
		}

		private void NewOrder()
		{
			try
			{
				OrderFormWorker.Instance.LoadData(FocusedTicker(), false);
				OrderFormWorker.Instance.Show();
			}
			catch (Exception ex)
			{
				ClientLogger.ShowError(_iBSHost.GetMainWnd(), ex);
			}
		}

		/// <summary>The ticker of the row focused in the grid the navigation toolbar follows, or Guid.Empty.</summary>
		private Guid FocusedTicker()
		{
			ControlGridNavigation navigation = _iBSHost.CurrentControlNavigation as ControlGridNavigation;
			DataRow row = navigation == null ? null : navigation.GetFocusedRow();
			if (row == null || !row.Table.Columns.Contains("tickerId") || row.IsNull("tickerId"))
				return Guid.Empty;
			return (Guid)row["tickerId"];
		}

		internal static string T(string russian, string english)
		{
			return ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS ? russian : english;
		}

		/// <summary>
		/// Fills the view with a grid of the table: a column for each field and caption pair (tickers and clients by
		/// name), the navigation with the unit worker (none: no add or delete), refresh and font from the host's
		/// toolbar. bLoadRefresh: the grid loads the table when it is shown.
		/// </summary>
		internal static GridViewEx AddGrid(RSUserControl owner, IBSHost iBSHost, DataTable table, bool bLoadRefresh, UnitWorker unitWorker,
			params string[] columns)
		{
			GridControlEx grid = new GridControlEx();
			GridViewEx view = new GridViewEx();
			grid.Dock = DockStyle.Fill;
			grid.MainView = view;
			for (int i = 0; i < columns.Length; i += 2)
			{
				GridColumn column = new GridColumn();
				column.FieldName = columns[i];
				column.Caption = columns[i + 1];
				column.ColumnEdit = Lookup(columns[i]);
				view.Columns.Add(column);
				column.Visible = true;
			}
			// No view edits its rows; the quotations view only shows the ticker's contract. The row menu of the views
			// with row actions does what the navigation toolbar does.
			view.barEdit_Enable = false;
			view.barView_Enable = unitWorker is ContractUnitWorker;
			view.barAdd_Enable = view.barDelete_Enable = !view.barView_Enable;
			view.EnableContextMenu = unitWorker != null;
			owner.Controls.Add(grid);
			grid.Init(table, iBSHost, owner, bLoadRefresh);
			view.Init(new ControlGridNavigation(view, unitWorker), owner);
			owner.Tag = Wrapper(table.TableName, owner);
			owner.OptimalWidth = 600;
			owner.OptimalHeight = 300;
			return view;
		}

		/// <summary>The view's wrapper for the host: refresh reloads the table (none: the view's RefreshData), font changes.</summary>
		internal static UserControlWrapper Wrapper(string strTableName, RSUserControl owner)
		{
			UserControlWrapper wrapper = new UserControlWrapper(strTableName, owner);
			wrapper._actionSupported._bIsRefreshSupported = true;
			wrapper._actionSupported._bIsFontChangeSupported = true;
			return wrapper;
		}

		/// <summary>Shows a ticker or client id column by name.</summary>
		private static RepositoryItem Lookup(string field)
		{
			MainDataset ds = ClientDataCache.Instance.DataSet;
			DataTable source = null;
			if (field == ds.QuotationTable.tickerIdColumn.ColumnName)
				source = ds.TickerTable;
			else if (field.EndsWith("ClientId", StringComparison.OrdinalIgnoreCase))
				source = ds.ClientTable;
			if (source == null)
				return null;
			RepositoryItemLookUpEdit lookUp = new RepositoryItemLookUpEdit();
			lookUp.DataSource = source;
			lookUp.ValueMember = "id";
			lookUp.DisplayMember = "name";
			lookUp.NullText = "";
			return lookUp;
		}
	}
}
