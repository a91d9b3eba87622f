/*
 * Holds the client's permission model and a grid context menu that uses it, plus two plain state
 * holders for chart toolbars. ClientSecurity is created once on first use: LoadAccessMatrix must
 * run first to find the user's group, permissions row and admin status, and AccessCheck then
 * answers mode/object questions from that permissions row's flag columns. ObjFromTableName turns a
 * grid's table name into an AccessObject, which is how ContextMenuEx ties its Add, Edit, Delete
 * and View items to that model when it builds them. ContextMenuEx listens to a GridViewEx's right
 * clicks and context-menu key, remembers the row that was hit, rebuilds and shows the menu, and on
 * popup enables items from its ActionSupported flags. DevExpressMenuItem is a bar button that
 * carries an access mode and access objects along with its caption and click handler.
 */
using System;
using System.Windows.Forms;
using ClientLoader;
using SpbBSKnownLayer.Resources;
using DevExpress;
using SpbBSKnownLayer.Framework;
using static SpbBSKnownLayer.MainDataset;
using DevExpress.XtraBars;
using System.Data;
using DevExpress.XtraEditors;

namespace CommonLib
{
    /// <summary>
    /// Pairs an apply flag with the chart navigation control it targets; the flag is false from
    /// construction until Init is called.
    /// </summary>
    public class ChartApplyParams
    {
        public bool _bApply;
        public ControlChartNavigation _currentControl;

        public ChartApplyParams()
        {
            this._currentControl = null;
        }

        /// <summary>
        /// Marks the parameters as to be applied and stores the target control; calling it again
        /// replaces the control and leaves the flag true.
        /// </summary>
        public void Init(ControlChartNavigation controlNavigation)
        {
            this._bApply = true;
            this._currentControl = controlNavigation;
        }
    }

    /// <summary>
    /// Snapshot of which chart toolbar commands are available, plus the current interval and three
    /// pressed-state flags for toggle buttons.
    /// </summary>
    public class ChartActionSupported
    {
        public AcrQuotationFactory.IntervalType _currentInterval;
        public bool _barAddHLine_Enabled;
        public bool _barAddVLine_Enabled;
        public bool _barAutoScroll_Enabled;
        public bool _barAutoScroll_Pressed;
        public bool _barCross_Enabled;
        public bool _barCross_Pressed;
        public bool _barD1_Enabled;
        public bool _barDrawingLine_Enabled;
        public bool _barDrawingLine_Pressed;
        public bool _barH1_Enabled;
        public bool _barH4_Enabled;
        public bool _barM1_Enabled;
        public bool _barM15_Enabled;
        public bool _barM30_Enabled;
        public bool _barM5_Enabled;
        public bool _barZoomIn_Enabled;
        public bool _barZoomOut_Enabled;

        /// <summary>
        /// A new instance starts on the one-minute interval with all fourteen enabled flags set;
        /// the three pressed flags keep their default of false.
        /// </summary>
        public ChartActionSupported()
        {
            this._currentInterval = AcrQuotationFactory.IntervalType.MINUTE1;
            this.EnableAll(true);
        }

        /// <summary>
        /// Sets the fourteen enabled flags together; the pressed flags and _currentInterval are
        /// left as they are.
        /// </summary>
        public void EnableAll(bool bEnable)
        {
            this._barZoomIn_Enabled = bEnable;
            this._barZoomOut_Enabled = bEnable;
            this._barM1_Enabled = bEnable;
            this._barM5_Enabled = bEnable;
            this._barM15_Enabled = bEnable;
            this._barM30_Enabled = bEnable;
            this._barH1_Enabled = bEnable;
            this._barH4_Enabled = bEnable;
            this._barD1_Enabled = bEnable;
            this._barDrawingLine_Enabled = bEnable;
            this._barAutoScroll_Enabled = bEnable;
            this._barCross_Enabled = bEnable;
            this._barAddHLine_Enabled = bEnable;
            this._barAddVLine_Enabled = bEnable;
        }

        /// <summary>
        /// Copies only the fourteen enabled flags from the source; _currentInterval and the pressed
        /// flags of this instance are not changed, so a caller that needs those must copy them
        /// separately.
        /// </summary>
        public void Load(ChartActionSupported actionSupported)
        {
            this._barZoomIn_Enabled = actionSupported._barZoomIn_Enabled;
            this._barZoomOut_Enabled = actionSupported._barZoomOut_Enabled;
            this._barM1_Enabled = actionSupported._barM1_Enabled;
            this._barM5_Enabled = actionSupported._barM5_Enabled;
            this._barM15_Enabled = actionSupported._barM15_Enabled;
            this._barM30_Enabled = actionSupported._barM30_Enabled;
            this._barH1_Enabled = actionSupported._barH1_Enabled;
            this._barH4_Enabled = actionSupported._barH4_Enabled;
            this._barD1_Enabled = actionSupported._barD1_Enabled;
            this._barDrawingLine_Enabled = actionSupported._barDrawingLine_Enabled;
            this._barAutoScroll_Enabled = actionSupported._barAutoScroll_Enabled;
            this._barCross_Enabled = actionSupported._barCross_Enabled;
            this._barAddHLine_Enabled = actionSupported._barAddHLine_Enabled;
            this._barAddVLine_Enabled = actionSupported._barAddVLine_Enabled;
        }
    }

   /// <summary>
   /// Permission state for the signed-in user, shared through Instance; its fields stay at their
   /// defaults (non-admin, empty ids) until LoadAccessMatrix succeeds.
   /// </summary>
   public class ClientSecurity
    {
        private static ClientSecurity _instance;
        private bool _bAdmin;
        private Guid _groupId = Guid.Empty;
        private Guid _permissionId = Guid.Empty;

        protected ClientSecurity()
        {
        }

        /// <summary>
        /// Matches the name against the table names of the cached dataset in order and returns the
        /// first hit, using ordinal, case-sensitive string equality; a name that matches nothing,
        /// null included, gives Unknown.
        /// </summary>
        public static ClientSecurity.AccessObject ObjFromTableName(string strTableName)
        {
            if (strTableName == ClientLoader.ClientDataCache.Instance.DataSet.OrderTable.TableName)
            {
                return ClientSecurity.AccessObject.OrderTable;
            }
            if (strTableName == ClientLoader.ClientDataCache.Instance.DataSet.ClientTable.TableName)
            {
                return ClientSecurity.AccessObject.ClientTable;
            }
            if (strTableName == ClientLoader.ClientDataCache.Instance.DataSet.UserTable.TableName)
            {
                return ClientSecurity.AccessObject.UserTable;
            }
            if (strTableName == ClientLoader.ClientDataCache.Instance.DataSet.UserGroupTable.TableName)
            {
                return ClientSecurity.AccessObject.UserGroupTable;
            }
            if (strTableName == ClientLoader.ClientDataCache.Instance.DataSet.PermissionsTable.TableName)
            {
                return ClientSecurity.AccessObject.PermissionsTable;
            }
            if (strTableName == ClientLoader.ClientDataCache.Instance.DataSet.GatewayTable.TableName)
            {
                return ClientSecurity.AccessObject.GatewayTable;
            }
            // Money rows are guarded by the same object as portfolio rows, so ClientMoneyTable,
            // ClientPortfolioTable and the literal view name below all share the
            // manageClientLimits flag in AccessCheck.
            if (strTableName == ClientLoader.ClientDataCache.Instance.DataSet.ClientMoneyTable.TableName)
            {
                return ClientSecurity.AccessObject.ClientPortfolioTable;
            }
            if (strTableName == ClientLoader.ClientDataCache.Instance.DataSet.ClientPortfolioTable.TableName)
            {
                return ClientSecurity.AccessObject.ClientPortfolioTable;
            }
            // A fixed name rather than a dataset table; this view is not a member of the cached
            // dataset read here, so it is matched as a literal.
            if (strTableName == "PortfolioViewTable")
            {
                return ClientSecurity.AccessObject.ClientPortfolioTable;
            }
            if (strTableName == ClientLoader.ClientDataCache.Instance.DataSet.CommissionTable.TableName)
            {
                return ClientSecurity.AccessObject.ManageCommissions;
            } 
            if (strTableName == ClientLoader.ClientDataCache.Instance.DataSet.OrganizationMoneyTable.TableName)
            {
                return ClientSecurity.AccessObject.ViewOrganizationMoney;
            }
            return ClientSecurity.AccessObject.Unknown;
        }

        /// <summary>
        /// Lazily creates the single instance on first read; the constructor is protected, so
        /// outside code cannot make a second one directly.
        /// </summary>
        public static ClientSecurity Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ClientSecurity();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Refreshes the permissions and user group tables synchronously, then follows the chain
        /// user row, group row, permissions row. Only when the whole chain resolves are the group
        /// id, permissions id and admin flag updated; if any link is missing the method throws and
        /// the fields keep their previous values.
        /// </summary>
        public void LoadAccessMatrix(Guid userId)
        {
            PermissionsTableRow permissionsRow = null;
            UserGroupTableRow userGroupRow = null;
            UserTableRow userRow = null;
            TableRefresher refresher = new TableRefresher {
                TablesForRefresh = {
                    ClientLoader.ClientDataCache.Instance.DataSet.PermissionsTable.TableName,
                    ClientLoader.ClientDataCache.Instance.DataSet.UserGroupTable.TableName
                }
            };
            // The user table is not in the refresh list, so the user row must already be in the
            // cache for FindByid to find it.
            refresher.SyncRefresh(null);
            userRow = ClientDataCache.Instance.DataSet.UserTable.FindByid(userId);
            if (userRow != null)
            {
                userGroupRow = ClientDataCache.Instance.DataSet.UserGroupTable.FindByid(userRow.groupId);
                if (userGroupRow != null)
                {
                    permissionsRow = ClientDataCache.Instance.DataSet.PermissionsTable.FindByid(userGroupRow.permissionsId);
                    if (permissionsRow != null)
                    {
                        this._groupId = userGroupRow.id;
                        this._permissionId = userGroupRow.permissionsId;
                        // A group without a parent group is the root of the hierarchy, and its
                        // members are treated as administrators; every group with a parent is
                        // non-admin.
                        if (userGroupRow.IsparentGroupIdNull())
                        {
                            this._bAdmin = true;
                        }
                        else
                        {
                            this._bAdmin = false;
                        }
                    }
                }
            }
            if (permissionsRow == null)
            {
                throw new Exception(ResourceStrings.Instance.MSG_ERR_UNK_PERMISSIONS);
            }
        }

        /// <summary>
        /// Returns true only if every object passes for the given mode, stopping at the first
        /// denial; an empty array returns false because bRet starts false and the loop never runs.
        /// </summary>
        public bool AccessCheck(ClientSecurity.AccessMode accessMode, ClientSecurity.AccessObject[] accessObjects)
        {
            bool bRet = false;
            foreach (AccessObject accessObject in accessObjects)
            {
                bRet = this.AccessCheck(accessMode, accessObject);
                if (!bRet)
                {
                    break;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Admins are allowed everything without any table lookup. For others the result starts as
        /// true, so any mode or object without a matching case below is allowed; for example, View
        /// on ClientTable returns true, while Delete on ClientTable returns false.
        /// </summary>
        public bool AccessCheck(ClientSecurity.AccessMode accessMode, ClientSecurity.AccessObject accessObject)
        {
            bool bRet = true;
            if (!this._bAdmin)
            {
                // The permissions row is looked up again on every call rather than cached, so
                // changes to that row in the cache take effect on the next check.
                PermissionsTableRow permissionsRow = ClientDataCache.Instance.DataSet.PermissionsTable.FindByid(this._permissionId);
                if (permissionsRow == null)
                {
                    // This throw is outside the try block, so a missing permissions row reaches
                    // the caller as an exception instead of a false result.
                    throw new Exception(ResourceStrings.Instance.MSG_ERR_UNK_PERMISSIONS);
                }
                try
                {
                    switch (accessObject)
                    {
                        case ClientSecurity.AccessObject.ClientTable:
                            switch (accessMode)
                            {
                                case ClientSecurity.AccessMode.Add:
                                    // Within this non-admin branch _bAdmin is always false, so
                                    // every case that assigns it denies the listed modes to all
                                    // non-admins.
                                    bRet = this._bAdmin;
                                    break;

                                case ClientSecurity.AccessMode.Change:
                                    bRet = permissionsRow.manageClientLimits;
                                    break;

                                case ClientSecurity.AccessMode.Delete:
                                    bRet = this._bAdmin;
                                    break;
                            }
                            break;

                        // One of only four objects that also gate View; for the others View falls
                        // through to the default of true.
                        case ClientSecurity.AccessObject.CheckNewClients:
                            switch (accessMode)
                            {
                                case ClientSecurity.AccessMode.Add:
                                case ClientSecurity.AccessMode.Change:
                                case ClientSecurity.AccessMode.Delete:
                                case ClientSecurity.AccessMode.View:
                                    bRet = this._bAdmin;
                                    break;
                            }
                            break;

                        case ClientSecurity.AccessObject.UserTable:
                            switch (accessMode)
                            {
                                case ClientSecurity.AccessMode.Add:
                                    bRet = permissionsRow.addUsers;
                                    break;

                                case ClientSecurity.AccessMode.Change:
                                    bRet = permissionsRow.changeUsers;
                                    break;

                                case ClientSecurity.AccessMode.Delete:
                                    bRet = permissionsRow.delUsers;
                                    break;
                            }
                            break;

                        case ClientSecurity.AccessObject.UserGroupTable:
                            switch (accessMode)
                            {
                                case ClientSecurity.AccessMode.Add:
                                    bRet = permissionsRow.addGroups;
                                    break;

                                case ClientSecurity.AccessMode.Change:
                                    bRet = permissionsRow.changeGroups;
                                    break;

                                case ClientSecurity.AccessMode.Delete:
                                    bRet = permissionsRow.delGroups;
                                    break;
                            }
                            break;

                        case ClientSecurity.AccessObject.GroupToClientsLinks:
                            switch (accessMode)
                            {
                                case ClientSecurity.AccessMode.Add:
                                case ClientSecurity.AccessMode.Change:
                                case ClientSecurity.AccessMode.Delete:
                                    bRet = permissionsRow.manageClientToGroupLinks;
                                    break;
                            }
                            break;

                        // The three trading-system objects share one rule: only admins may add,
                        // change or delete them.
                        case ClientSecurity.AccessObject.TS:
                        case ClientSecurity.AccessObject.STOPTS:
                        case ClientSecurity.AccessObject.STARTTS:
                            switch (accessMode)
                            {
                                case ClientSecurity.AccessMode.Add:
                                case ClientSecurity.AccessMode.Change:
                                case ClientSecurity.AccessMode.Delete:
                                    bRet = this._bAdmin;
                                    break;
                            }
                            break;

                        case ClientSecurity.AccessObject.Broker:
                            switch (accessMode)
                            {
                                case ClientSecurity.AccessMode.Add:
                                case ClientSecurity.AccessMode.Change:
                                case ClientSecurity.AccessMode.Delete:
                                case ClientSecurity.AccessMode.View:
                                    bRet = this._bAdmin;
                                    break;
                            }
                            break;

                        case ClientSecurity.AccessObject.ClientPortfolioTable:
                            switch (accessMode)
                            {
                                case ClientSecurity.AccessMode.Add:
                                case ClientSecurity.AccessMode.Change:
                                case ClientSecurity.AccessMode.Delete:
                                    bRet = permissionsRow.manageClientLimits;
                                    break;
                            }
                            break;

                        case ClientSecurity.AccessObject.ManageCommissions:
                            switch (accessMode)
                            {
                                case ClientSecurity.AccessMode.Add:
                                case ClientSecurity.AccessMode.Change:
                                case ClientSecurity.AccessMode.Delete:
                                    bRet = permissionsRow.manageCommissions;
                                    break;
                            }
                            break;

                        case ClientSecurity.AccessObject.OrderTable:
                            switch (accessMode)
                            {
                                case ClientSecurity.AccessMode.Add:
                                case ClientSecurity.AccessMode.Change:
                                case ClientSecurity.AccessMode.Delete:
                                    bRet = permissionsRow.manageOrders;
                                    break;
                            }
                            break;

                        case ClientSecurity.AccessObject.PermissionsTable:
                            switch (accessMode)
                            {
                                case ClientSecurity.AccessMode.Add:
                                case ClientSecurity.AccessMode.Change:
                                case ClientSecurity.AccessMode.Delete:
                                    bRet = this._bAdmin;
                                    break;
                            }
                            break;

                        case ClientSecurity.AccessObject.GatewayTable:
                            switch (accessMode)
                            {
                                case ClientSecurity.AccessMode.Add:
                                case ClientSecurity.AccessMode.Change:
                                case ClientSecurity.AccessMode.Delete:
                                    bRet = this._bAdmin;
                                    break;
                            }
                            break;

                        case ClientSecurity.AccessObject.UploadClientVersions:
                            switch (accessMode)
                            {
                                case ClientSecurity.AccessMode.Add:
                                case ClientSecurity.AccessMode.Change:
                                case ClientSecurity.AccessMode.Delete:
                                    bRet = permissionsRow.uploadClientVersions;
                                    break;
                            }
                            break;

                         // All four modes, View included, depend on the single
                         // viewOrganizationMoney flag.
                         case ClientSecurity.AccessObject.ViewOrganizationMoney:
                            switch (accessMode)
                            {
                                case ClientSecurity.AccessMode.Add:
                                case ClientSecurity.AccessMode.Change:
                                case ClientSecurity.AccessMode.Delete:
                                case ClientSecurity.AccessMode.View:
                                    bRet = permissionsRow.viewOrganizationMoney;
                                    break;
                            }
                            break;
                    }
                }
                catch (Exception exception)
                {
                    // Any exception raised while reading the flags is shown to the user and the
                    // check denies rather than allowing.
                    bRet = false;
                    ClientLogger.ShowError(null, exception);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Guid.Empty until LoadAccessMatrix has resolved a permissions row.
        /// </summary>
        public Guid GroupId
        {
            get
            {
                return this._groupId;
            }
        }

        public bool IsAdmin
        {
            get
            {
                return this._bAdmin;
            }
        }

        /// <summary>
        /// Only Add, Change, Delete and View have cases in AccessCheck; the other modes always fall
        /// to its default and are allowed for non-admins.
        /// </summary>
        public enum AccessMode
        {
            Add,
            Change,
            Delete,
            View,
            ALL,
            Read,
            Write,
            Modify,
            Execute,
            imsSecAppendEdit
        }

        /// <summary>
        /// Unknown, DealTable, TickerTable and Refresh have no case in AccessCheck.
        /// For non-admins every mode on them is therefore allowed, and so is every table that
        /// ObjFromTableName maps to Unknown.
        /// </summary>
        public enum AccessObject
        {
            Unknown,
            ClientTable,
            UserTable,
            UserGroupTable,
            PermissionsTable,
            OrderTable,
            DealTable,
            GatewayTable,
            TickerTable,
            TS,
            STOPTS,
            STARTTS,
            GroupToClientsLinks,
            CheckNewClients,
            ClientPortfolioTable,
            ManageCommissions,
            Broker,
            Refresh,
            UploadClientVersions,
            ViewOrganizationMoney,
            Update,
            Action,
            CommandExpertAdviser,
            CommandEnableAdviser,
            AdviserSettings
        }
    }

    /// <summary>
    /// Grid context menu bound to one GridViewEx. It records the row and hit information at the
    /// moment it opens, so handlers can read SelRowHandle and HitInfo, and it raises Add, Edit,
    /// Delete and View through the items it builds.
    /// </summary>
    public class ContextMenuEx : ContextMenuWithSecurity
    {
        /// <summary>
        /// When false, ShowContextMenu does nothing, so clicks and the menu key are ignored.
        /// </summary>
        private bool _bEnabled;
        /// <summary>
        /// Set when the menu is built outside a row; OnPopup then appends Edit, Delete and View as
        /// disabled items and clears it.
        /// </summary>
        private bool _bIsDisableEditItems;
        private bool _bShowOnlyInRow;
        private GridViewEx _gridView;
        private DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo _hitInfo;
        protected ActionSupported _actionSupported;
        private bool _bUseDefaultMenu = true;
        /// <summary>
        /// Int32.MinValue is the "no row" sentinel, reset at the start of every mouse down and key
        /// up.
        /// </summary>
        private int _nSelRowHandle;

        public event DevExpress.XtraBars.ItemClickEventHandler Add;

        public event DevExpress.XtraBars.ItemClickEventHandler Delete;

        public event DevExpress.XtraBars.ItemClickEventHandler Edit;

        public event DevExpress.XtraBars.ItemClickEventHandler View;

        private string _strDataTableName;

        /// <summary>
        /// The bar manager comes from the grid control's host, so the view's GridControl must be a
        /// GridControlEx with a host set before this menu is created.
        /// </summary>
        public ContextMenuEx(GridViewEx gridView) : base(((GridControlEx)gridView.GridControl)._iBSHost.BarManager)
        {
            this.Init(gridView);
        }

        /// <summary>
        /// Init runs first and does not touch the options, so the values set after it are the ones
        /// in force.
        /// </summary>
        public ContextMenuEx(GridViewEx gridView, bool bUseDefaultMenu) : base(((GridControlEx)gridView.GridControl)._iBSHost.BarManager)
        {
            this.Init(gridView);
            this._bUseDefaultMenu = bUseDefaultMenu;
        }

        public ContextMenuEx(GridViewEx gridView, bool bUseDefaultMenu, bool bShowOnlyInRow) : base(((GridControlEx)gridView.GridControl)._iBSHost.BarManager)
        {
            this.Init(gridView);
            this._bUseDefaultMenu = bUseDefaultMenu;
            this._bShowOnlyInRow = bShowOnlyInRow;
        }

        public bool Enabled
        {
            get
            {
                return this._bEnabled;
            }
            set
            {
                this._bEnabled = value;
            }
        }

        public GridViewEx GridView
        {
            get
            {
                return this._gridView;
            }
        }

        /// <summary>
        /// Hooks the grid's mouse and key events, caches the table name used to pick the
        /// AccessObject for every menu item, and wires popup and close-up handling. The table name
        /// is read once here, so renaming the grid's table later does not change the access objects
        /// used.
        /// </summary>
        public void Init(GridViewEx gridView)
        {
            this._actionSupported = new ActionSupported();
            this._nSelRowHandle = Int32.MinValue;
            this._gridView = gridView;
            this._gridView.MouseDown += new MouseEventHandler(this._parent_MouseDown);
            this._gridView.KeyUp += new KeyEventHandler(this._parent_KeyUp);
            this._strDataTableName = ((GridControlEx)this._gridView.GridControl).TableName;
            this._bEnabled = true;
            this.CloseUp += new EventHandler(this.ContextMenuEx_CloseUp);
            this.Popup += new EventHandler(this.OnPopup);
        }

        /// <summary>
        /// The setter copies the flags into the existing ActionSupported via Load instead of
        /// replacing it, so any reference taken from the getter keeps seeing the current flags.
        /// </summary>
        public ActionSupported MenuActionSupported
        {
            get
            {
                return this._actionSupported;
            }
            set
            {
                this._actionSupported.Load(value);
            }
        }

        /// <summary>
        /// Only right clicks open the menu. A click on a data row records that row and shows the
        /// full menu; a click on the empty area below the rows shows the add-only menu; clicks
        /// anywhere else, such as headers, show nothing. Any exception is swallowed so a failed hit
        /// test never breaks the grid's own mouse handling.
        /// </summary>
        protected void _parent_MouseDown(object sender, MouseEventArgs e)
        {
            this._hitInfo = null;
            try
            {
                this._nSelRowHandle = Int32.MinValue;
                if (e.Button == MouseButtons.Right)
                {
                    System.Drawing.Point pt = new System.Drawing.Point(e.X, e.Y);
                    if (this._gridView != null)
                    {
                        this._hitInfo = this._gridView.CalcHitInfo(pt);
                        if (this._hitInfo != null)
                        {
                            if (this._hitInfo.InRow)
                            {
                                this._nSelRowHandle = this._hitInfo.RowHandle;
                                this.ShowContextMenu(pt, true);
                            }
                            else if (this._hitInfo.HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.EmptyRow)
                            {
                                this.ShowContextMenu(pt, false);
                            }
                        }
                    }
                    else
                    {
                        this.ShowContextMenu(pt, false);
                    }
                }
            }
            catch
            {
            }
        }

        public DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo HitInfo
        {
            get
            {
                return this._hitInfo;
            }
        }

        public int SelRowHandle
        {
            get
            {
                return this._nSelRowHandle;
            }
        }

        /// <summary>
        /// Handles the keyboard context-menu key. Since the key has no pointer position, it scans
        /// down from the top centre of the grid one pixel at a time until the hit test lands on the
        /// focused row, then opens the menu 20 pixels lower at x = 10; for a row whose top is at y
        /// = 57 the menu opens at (10, 77).
        /// </summary>
        protected void _parent_KeyUp(object sender, KeyEventArgs e)
        {
            this._nSelRowHandle = Int32.MinValue;
            this._hitInfo = null;
            if (e.KeyCode == Keys.Apps)
            {
                try
                {
                    this._gridView.GridControl.Focus();
                    if (this._gridView != null)
                    {
                        System.Drawing.Point pt = new System.Drawing.Point(this._gridView.GridControl.Width / 2, 0);
                        this._nSelRowHandle = this._gridView.FocusedRowHandle;
                        // With no focused row there is nothing to scan for, so no menu is shown.
                        if (this._nSelRowHandle != Int32.MinValue)
                        {
                            // If the focused row is scrolled out of view, no point matches and the
                            // loop ends at the grid's height without showing the menu.
                            while (pt.Y < this._gridView.GridControl.Height)
                            {
                                this._hitInfo = this._gridView.CalcHitInfo(pt);
                                if (((this._hitInfo != null) && this._hitInfo.InRow) && (this._hitInfo.RowHandle == this._nSelRowHandle))
                                {
                                    pt.Y += 20;
                                    pt.X = 10;
                                    this.ShowContextMenu(pt, true);
                                    break;
                                }
                                pt.Y++;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Rebuilds the default items from scratch. Each item is given the access mode and the
        /// AccessObject derived from this grid's table name; image indexes 4, 5, 6 and 11 select
        /// the add, edit, delete and view icons.
        /// </summary>
        protected void LoadMenu(bool bInRow)
        {
            this.ClearMenuItems();
            if (bInRow)
            {
                base.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_ADD, this.Add, ClientSecurity.AccessMode.Add, ClientSecurity.ObjFromTableName(this._strDataTableName)).ImageIndex = 4;
                base.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_EDIT, this.Edit, ClientSecurity.AccessMode.Change, ClientSecurity.ObjFromTableName(this._strDataTableName)).ImageIndex = 5;
                base.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_DELETE, this.Delete, ClientSecurity.AccessMode.Delete, ClientSecurity.ObjFromTableName(this._strDataTableName)).ImageIndex = 6;
                base.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_VIEW, this.View, ClientSecurity.AccessMode.View, ClientSecurity.ObjFromTableName(this._strDataTableName)).ImageIndex = 11;
            }
            else
            {
                // Outside a row only Add is meaningful; the other three items are appended later,
                // disabled, by OnPopup.
                base.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_ADD, this.Add, ClientSecurity.AccessMode.Add, ClientSecurity.ObjFromTableName(this._strDataTableName)).ImageIndex = 4;
                this._bIsDisableEditItems = true;
            }
        }

        /// <summary>
        /// Opens the menu if it is enabled and, when _bShowOnlyInRow is set, only for row hits. The
        /// clicked row is focused first so handlers act on it. Without the default menu the
        /// existing items are shown unchanged, so the caller must have added them.
        /// </summary>
        private void ShowContextMenu(System.Drawing.Point pt, bool bInRow)
        {
            if (this._bEnabled)
            {
                if (!bInRow && this._bShowOnlyInRow)
                {
                    return;
                }
                if (this._nSelRowHandle != Int32.MinValue)
                {
                    this._gridView.FocusedRowHandle = this._nSelRowHandle;
                }
                if (this._bUseDefaultMenu)
                {
                    this.LoadMenu(bInRow);
                }
                if (this._gridView != null)
                {
                    // Keeps the focused row in place if the data updates while the menu is open;
                    // ContextMenuEx_CloseUp turns this off again.
                    this._gridView.OptionsBehavior.KeepFocusedRowOnUpdate = true;
                }
                this.Show(this._gridView.GridControl, pt);
            }
        }

        /// <summary>
        /// Runs just before the menu appears. It enables the standard items from the
        /// ActionSupported flags, adds disabled placeholders after an out-of-row build, and adds a
        /// Refresh item when the nearest tagged parent control supports refresh.
        /// </summary>
        private void OnPopup(object sender, EventArgs e)
        {
            if (this._actionSupported != null)
            {
                foreach (BarItemLink link in base.BarItemLinks)
                {
                    // Items are matched by caption text, so any item whose caption equals one of
                    // the standard captions gets the same enabled state, whoever added it.
                    if (link.Caption == ResourceStrings.Instance.CTXT_MENU_ADD)
                    {
                        link.Item.Enabled = this._actionSupported._barAdd_Enabled;
                    }
                    else if (link.Caption == ResourceStrings.Instance.CTXT_MENU_EDIT)
                    {
                        link.Item.Enabled = this._actionSupported._barEdit_Enabled;
                    }
                    else if (link.Caption == ResourceStrings.Instance.CTXT_MENU_DELETE)
                    {
                        link.Item.Enabled = this._actionSupported._barDelete_Enabled;
                    }
                    else if (link.Caption == ResourceStrings.Instance.CTXT_MENU_VIEW)
                    {
                        link.Item.Enabled = this._actionSupported._barView_Enabled;
                    }
                }
            }
            // The flag is cleared first, so the placeholders are appended only once per out-of-row
            // LoadMenu.
            if (this._bIsDisableEditItems)
            {
                this._bIsDisableEditItems = false;
                BarItem item = base.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_EDIT, this.Edit, ClientSecurity.AccessMode.Change, ClientSecurity.ObjFromTableName(this._strDataTableName));
                item.ImageIndex = 5;
                item.Enabled = false;
                BarItem item2 = base.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_DELETE, this.Delete, ClientSecurity.AccessMode.Delete, ClientSecurity.ObjFromTableName(this._strDataTableName));
                item2.ImageIndex = 6;
                item2.Enabled = false;
                BarItem item3 = base.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_VIEW, this.View, ClientSecurity.AccessMode.View, ClientSecurity.ObjFromTableName(this._strDataTableName));
                item3.Enabled = false;
                item3.ImageIndex = 11;
            }
            if ((this._gridView != null) && (this._gridView.GridControl != null))
            {
                // Walks up from the grid's parent and uses only the first ancestor that has a Tag;
                // the method returns there even when refresh is not supported.
                for (System.Windows.Forms.Control control = this._gridView.GridControl.Parent; control != null; control = control.Parent)
                {
                    if (control.Tag != null)
                    {
                        // This is a direct cast, so a tagged ancestor must carry a
                        // UserControlWrapper in its Tag.
                        UserControlWrapper control2 = (UserControlWrapper) control.Tag;
                        if (control2 != null)
                        {
                            if (control2._actionSupported._bIsRefreshSupported)
                            {
                                // The click is routed straight to the wrapper's Refresh handler,
                                // not through this menu's events.
                                BarItem item4 = base.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_REFRESH, true, new ItemClickEventHandler(control2.Refresh), ClientSecurity.AccessMode.View, ClientSecurity.AccessObject.Refresh);
                                item4.ImageIndex = 0;
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Undoes the KeepFocusedRowOnUpdate setting made when the menu opened.
        /// </summary>
        private void ContextMenuEx_CloseUp(object sender, EventArgs e)
        {
            if (this._gridView != null)
            {
                this._gridView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
            }
        }
    }

    /// <summary>
    /// Bar button that records the access mode and access objects it was created for, next to its
    /// caption and click handler.
    /// </summary>
    public class DevExpressMenuItem : BarButtonItem
    {
        private ClientSecurity.AccessObject[] _accessObjects;
        private ClientSecurity.AccessMode _accessMode;

        public DevExpressMenuItem(string caption, DevExpress.XtraBars.ItemClickEventHandler onClick, ClientSecurity.AccessMode accessMode, ClientSecurity.AccessObject accessObject)
        {
            // A single object is wrapped in a one-element array, so AccessObjects always returns
            // an array for either constructor.
            this._accessObjects = new ClientSecurity.AccessObject[] { accessObject };
            this.Init(caption, onClick, accessMode);
        }

        public DevExpressMenuItem(string caption, DevExpress.XtraBars.ItemClickEventHandler onClick, ClientSecurity.AccessMode accessMode, ClientSecurity.AccessObject[] accessObjects)
        {
            // The passed array is stored as given, so later changes to it by the caller show
            // through AccessObjects.
            this._accessObjects = accessObjects;
            this.Init(caption, onClick, accessMode);
        }

        private void Init(string caption, DevExpress.XtraBars.ItemClickEventHandler onClick, ClientSecurity.AccessMode accessMode)
        {
            this.Caption = caption;
            // The click handler is attached to the item's own ItemClick event.
            base.ItemClick += onClick;
            this._accessMode = accessMode;
        }

        public ClientSecurity.AccessObject[] AccessObjects
        {
            get
            {
                return this._accessObjects;
            }
        }

        public ClientSecurity.AccessMode AccessMode
        {
            get
            {
                return this._accessMode;
            }
        }
    }
}
