/*
 * Extends the DevExpress grid view with navigation-button state, a context menu for
 * add/edit/view/delete, per-mode export workers, localized scroll tips and layout persistence that
 * also carries export settings. Designer properties such as EnableContextMenu and the bar*_Enable
 * flags write into _actionSupported, and Init then copies that set into _originalActionSupported,
 * which becomes the baseline for both the context menu and per-row button state. Init must run
 * before row focus changes take effect, because the focus handler is gated on _bInit. Menu actions
 * and double-clicks go to the ControlGridNavigation object when one is set, and otherwise raise
 * the ContextMenu_* events. The view subscribes to the global settings object in Init and
 * unsubscribes in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraGrid.Views.Grid;
using ClientLoader;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using CommonLib.Export;
using DevExpress.XtraGrid.Columns;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Drawing;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Localization;
using SpbBSKnownLayer.Resources;
using SpbBSKnownLayer.Framework;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraEditors.ViewInfo;

namespace CommonLib
{
    public class GridViewEx : GridView
    {
        
        #region Own part
        
        /// <summary>
        /// Receives the add/edit/view/delete requests from the context menu and double-click; after
        /// Init it is non-null unless the ControlGridNavigation setter clears it.
        /// </summary>
        protected ControlGridNavigation    _controlGridNavigation;
        public event EventHandler ContextMenu_Add;
        public event EventHandler ContextMenu_Edit;
        public event EventHandler ContextMenu_Delete;
        public event EventHandler ContextMenu_View;
        /// <summary>
        /// Created only in Init and only when EnableContextMenu was already true, so it stays null
        /// otherwise.
        /// </summary>
        protected ContextMenuEx _userContextMenu;
        /// <summary>
        /// Caches one ExportWorker per ExportMode while that export is running; StartExport adds
        /// entries and EndExport removes them.
        /// </summary>
        protected Hashtable _exportModeToWorker = new Hashtable();
        protected bool      _bEnableContextMenu;
        protected bool      _bEnableNavigationToolBar;
        /// <summary>
        /// Live button state that the focus handler edits per row and hands to the host.
        /// </summary>
        protected ActionSupported _actionSupported;
        /// <summary>
        /// Baseline snapshot taken in Init; each focus change reloads _actionSupported from it
        /// before disabling edge buttons, so those edits never accumulate.
        /// </summary>
        protected ActionSupported _originalActionSupported;
        /// <summary>
        /// Set at the end of Init; until then FocusedRowChanged leaves the button state untouched.
        /// </summary>
        protected bool      _bInit;
        /// <summary>
        /// Export settings, at most one per ExportType when changed through SetExportParameters;
        /// SaveData and LoadData persist them next to the layout.
        /// </summary>
        public ExportParametersArray _exportParameters = new ExportParametersArray();

        public GridViewEx()
        {
            _bInit              = false;
            _actionSupported    = new ActionSupported();
            _originalActionSupported = new ActionSupported();

            ShowGridMenu += new GridMenuEventHandler(OnShowGridMenu);
            FocusedRowChanged += new FocusedRowChangedEventHandler(GridViewEx_FocusedRowChanged);
            this.DoubleClick += new EventHandler(GridViewEx_DoubleClick);

            this.CustomDrawRowIndicator += new RowIndicatorCustomDrawEventHandler(GridViewEx_CustomDrawRowIndicator);
            this.ShowCustomizationForm += new EventHandler(GridViewEx_ShowCustomizationForm);
        }
        

        /// <summary>
        /// Call once after the designer properties are set, because EnableContextMenu and the bar
        /// flags are read here. A null navigation argument gets a default ControlGridNavigation
        /// built over this view, so the null check below always passes.
        /// </summary>
        public void Init(ControlGridNavigation controlGridNavigation, RSUserControl rsControl)
        {
            //record current view in RSUserControl
            if (rsControl != null)
            {
                rsControl.ViewForSave = this;
            }
            if (controlGridNavigation != null)
            {
                _controlGridNavigation = controlGridNavigation;
            }
            else
            {
                _controlGridNavigation = new ControlGridNavigation(this, null) ;
            }
			if( _controlGridNavigation != null )
            {
                // The navigation object shares the live _actionSupported instance, and the
                // snapshot is taken only after that link exists.
                _controlGridNavigation.SetActionSupported( _actionSupported );
				// Для Host
				_originalActionSupported.Load( _actionSupported );
			}
            
            if (_bEnableContextMenu)
            {
                _userContextMenu = new ContextMenuEx(this);
                _userContextMenu.Add += new ItemClickEventHandler(_userContextMenu_Add);
                _userContextMenu.Edit += new ItemClickEventHandler(_userContextMenu_Edit);
                _userContextMenu.Delete += new ItemClickEventHandler(_userContextMenu_Delete);
                _userContextMenu.View += new ItemClickEventHandler(_userContextMenu_View);
                // The menu reads the Init-time snapshot, so later per-row disabling of
                // Begin/Prev/Next/End does not change the menu items.
                _userContextMenu.MenuActionSupported = _originalActionSupported;
            }

            // Any existing sorting is replaced by an ascending sort on the first column; a view
            // with no columns keeps its sort settings.
            if (Columns.Count>0)
            {
                SortInfo.ClearSorting();
                Columns[0].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                SortInfo.Add(new GridColumnSortInfo(Columns[0], DevExpress.Data.ColumnSortOrder.Ascending));
            }
            
            OptionsView.ShowGroupPanel = false;

            OptionsBehavior.Editable = false; 

            // Applies the current LiveScroll setting immediately; the subscription below then
            // keeps it in step with later changes.
            Instance_SettingsChanged(null, null);
            if( GridControl != null )
            {
                // The mouse-down hook opens the column-button menu; Init adds it again on every
                // call, so calling Init twice would show that menu twice.
                GridControl.MouseDown += OnGridControlMouseDown;
            }
            // The view stays subscribed to the global settings object until it is disposed.
            MainSettings.Instance.SettingsChanged += Instance_SettingsChanged;
            _bInit = true;
        }

        #region ContextMenu
        
        public ContextMenuEx ContextMenu
        {
            get { return _userContextMenu; }
        }
        #endregion
        //Точная подсказка при вертикальном скроллинге
        protected override string GetVertScrollTip(int visibleIndex)
        {
            // Converts the scrollbar position to a row handle. Group rows give "Group: <text>".
            // Data rows use the VertScrollTipFieldName column's display text when that field
            // exists, and otherwise the row handle number. For example, with no tip field and no
            // grouping, visible index 4 maps to handle 4 and shows "Row: 4". An invalid handle
            // over a non-empty view shows DataRowCount instead.
            int ind = GetVisibleRowHandle(visibleIndex);
            string res = string.Empty;
            if (IsGroupRow(ind))
            {
                if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                {
                    res = "Group: " + GetGroupRowDisplayText(ind);
                }
                else
                {
                    res = "Группа: " + GetGroupRowDisplayText(ind);
                }
            }
            else
            {
                // GetColumnIndex returns -1 when the field is not in the data controller, and that
                // value chooses the handle-number fallback below.
                int fieldInd = DataController.Columns.GetColumnIndex(VertScrollTipFieldName);
                string indText = string.Empty;
                if (fieldInd != -1)
                    indText = DataController.GetRowDisplayText(ind, fieldInd);
                else
                {
                    indText = ind.ToString();
                    if (ind == GridControl.InvalidRowHandle)
                    {
                        if (DataRowCount == 0)
                        {
                            res = "";
                        }
                        else
                        {
                            indText = DataRowCount.ToString();
                        }
                    }
                }
                if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                {
                    res = "Row: " + indText;
                }
                else
                {
                    res = "Строка: " + indText;
                }
            }
            return res;
        }

        #region GetRowCellValue delegate

        /// <summary>
        /// Stored for other code to read; nothing in this class calls it.
        /// </summary>
        private GetRowCellValueDelegate _getRowCellValueDelegate;
        public GetRowCellValueDelegate GetRowCellValueDelegate
        {
            get
            {
                return _getRowCellValueDelegate;
            }
            set
            {
                _getRowCellValueDelegate = value;
            }
        }

        #endregion

        private bool _bExportON = false;
        /// <summary>
        /// Reuses the cached worker for this mode or creates and caches a new one. If the worker
        /// reports false, the entry is removed so the next call starts fresh. If an exception is
        /// thrown, the error is shown and _bExportON keeps its earlier value, and the worker is
        /// dropped only when that value is false.
        /// </summary>
        public bool StartExport(ExportWorker.ExportMode mode)
        {
            ExportWorker worker = null;
            try
            {
                worker = (ExportWorker)_exportModeToWorker[mode];
                if (worker == null)
                {
                    worker = new ExportWorker(this, mode);
                    _exportModeToWorker[mode] = worker;
                }
                _bExportON = worker.StartExport();
            }
            catch (Exception err)
            {
                ClientLogger.ShowError(GridControl, err);
            }
            if (!_bExportON && worker != null)
            {
                _exportModeToWorker.Remove(mode);
            }
            return _bExportON;
        }
        
        /// <summary>
        /// Ends and forgets the worker for this mode. ExportON becomes false only when no mode is
        /// still exporting, so two overlapping exports keep it true until both have ended. A mode
        /// with no cached worker is ignored.
        /// </summary>
        public void EndExport(ExportWorker.ExportMode mode)
        {
            try
            {
                ExportWorker worker = (ExportWorker)_exportModeToWorker[mode];
                if (worker != null)
                {
                    worker.EndExport();
                    _exportModeToWorker.Remove(mode);
                    if (_exportModeToWorker.Count <= 0)
                    {
                        _bExportON = false;
                    }
                }
            }
            catch (Exception err)
            {
                ClientLogger.ShowError(GridControl, err);
            }
            
        }

        /// <summary>
        /// Returns the first entry whose ExportType matches, or null when none exists.
        /// </summary>
        public ExportParameters GetExportParameters(ExportWorker.ExportMode mode)
        {
            foreach (ExportParameters param in _exportParameters.ExportParamCollection)
            {
                if (param.ExportType == mode)
                    return param;
            }
            return null;
        }
        
        /// <summary>
        /// Replace-or-add by ExportType. The loop keeps the last match, and only that one entry is
        /// removed before the new one is appended, so the setting for this mode is always at the
        /// end of the collection.
        /// </summary>
        public void SetExportParameters(ExportParameters param)
        {
            ExportParameters existingParam = null;
            foreach (ExportParameters exParam in _exportParameters.ExportParamCollection)
            {
                if (exParam.ExportType == param.ExportType)
                    existingParam = exParam;
            }

            if (existingParam != null)
                _exportParameters.ExportParamCollection.Remove(existingParam);

            _exportParameters.ExportParamCollection.Add(param);
        }    

        /// <summary>
        /// Each menu handler prefers the navigation object and raises its ContextMenu_* event only
        /// when no navigation object is set. Subscribers therefore see these events only after the
        /// ControlGridNavigation property has been set to null.
        /// </summary>
        protected virtual void _userContextMenu_Delete(object sender, ItemClickEventArgs e)
        {
            if (_controlGridNavigation != null)
            {
                _controlGridNavigation.Navigate_Del();
            }
            else
            {
                if (ContextMenu_Delete != null)
                {
                    ContextMenu_Delete(this, null);
                }
            }
        }
        protected virtual void _userContextMenu_Edit(object sender, ItemClickEventArgs e)
        {
            if (_controlGridNavigation != null)
            {
                // false here and true on double-click distinguish a menu-triggered edit from a
                // mouse-triggered one inside the navigation object.
                _controlGridNavigation.Navigate_Edit(false);
                return;
            }
            if (ContextMenu_Edit != null)
            {
                ContextMenu_Edit(this, null);
            }
        }
        protected virtual void _userContextMenu_View(object sender, ItemClickEventArgs e)
        {
            if (_controlGridNavigation != null)
            {
                _controlGridNavigation.Navigate_View();
            }
            else
            {
                if (ContextMenu_View != null)
                {
                    ContextMenu_View(this, null);
                }
            }
        }
        protected virtual void _userContextMenu_Add(object sender, ItemClickEventArgs e)
        {
            if (_controlGridNavigation != null)
            {
                _controlGridNavigation.Navigate_Add();
            }
            else
            {
                if (ContextMenu_Add != null)
                {
                    ContextMenu_Add(this, null);
                }
            }
        }
        
        /// <summary>
        /// External properties
        /// </summary>
        #region External properties
        public bool ExportON
        {
            get
            {
                return _bExportON;
            }
        }
        
        /// <summary>
        /// Replacing the navigation object after Init does not pass it _actionSupported; only Init
        /// calls SetActionSupported.
        /// </summary>
        public ControlGridNavigation ControlGridNavigation
        {
            get
            {
                return _controlGridNavigation;
            }
            set
            {
                _controlGridNavigation = value;
            }
        }
        //Button Prev
        [Description("Button Prev"), Category("Extended properties")]
        public bool barPrev_Enable
        {
            // Each bar flag reads or writes the live set; values set before Init are captured into
            // the baseline snapshot.
            get { return this._actionSupported._barPrev_Enabled; }
            set { this._actionSupported._barPrev_Enabled = value; }
        }
        //Button Add
        [Description("Button Add"), Category("Extended properties")]
        public bool barAdd_Enable
        {
            get { return this._actionSupported._barAdd_Enabled; }
            set { this._actionSupported._barAdd_Enabled = value; }
        }
        //Button Edit
        [Description("Button Edit"), Category("Extended properties")]
        public bool barEdit_Enable
        {
            get { return this._actionSupported._barEdit_Enabled; }
            set { this._actionSupported._barEdit_Enabled = value; }
        }
        //Button View
        [Description("Button View"), Category("Extended properties")]
        public bool barView_Enable
        {
            get { return this._actionSupported._barView_Enabled; }
            set { this._actionSupported._barView_Enabled = value; }
        }
        //Button Delete
        [Description("Button Delete"), Category("Extended properties")]
        public bool barDelete_Enable {
            get { return this._actionSupported._barDelete_Enabled; }
            set { this._actionSupported._barDelete_Enabled = value; }
        }
        //Button Next
        [Description("Button Next"), Category("Extended properties")]
        public bool barNext_Enable
        {
            get { return this._actionSupported._barNext_Enabled; }
            set { this._actionSupported._barNext_Enabled = value; }
        }
        //Button End
        [Description("Button End"), Category("Extended properties")]
        public bool barEnd_Enable {
            get { return this._actionSupported._barEnd_Enabled; }
            set { this._actionSupported._barEnd_Enabled = value; }
        }
        //Button Begin
        [Description("Button Begin"), Category("Extended properties")]
        public bool barBegin_Enable
        {
            get { return this._actionSupported._barBegin_Enabled; }
            set { this._actionSupported._barBegin_Enabled = value; }
        }        
        //Button Excel
        [Description("Button Excel"), Category("Extended properties")]
        public bool barExcel_Enable
        {
            get { return this._actionSupported._barExcel_Enabled; }
            set { this._actionSupported._barExcel_Enabled = value; }
        }
        //Button ODBC
        [Description("Button ODBC"), Category("Extended properties")]
        public bool barODBC_Enable
        {
            get { return this._actionSupported._barODBC_Enabled; }
            set { this._actionSupported._barODBC_Enabled = value; }
        }
        
        [Description("Enable extended context menu"), Category("Extended properties")]
        public bool EnableContextMenu
        {
            get
            {
                return _bEnableContextMenu;
            }
            set
            {
                _bEnableContextMenu = value;
            }
        }
        [Description("Enable navigation tool bar"), Category("Extended properties")]
        [RefreshProperties(RefreshProperties.All)]
        public bool EnableNavigationToolBar
        {
            // Setting false disables every action in the live set, but setting true re-enables
            // nothing, so the individual bar flags must then be set again.
            get { return _bEnableNavigationToolBar; }
            set 
            { 
                _bEnableNavigationToolBar = value;
                if (!_bEnableNavigationToolBar)
                {
                    _actionSupported.EnableAll(_bEnableNavigationToolBar);
                }
            }
        }
        #endregion

        #region Внутренние переменные и функции, относящиеся к внешкнопкам и контекстному меню
        /// <summary>
        /// Runs only after Init, while the grid control has focus and the new handle is valid. It
        /// restores the baseline and then disables Begin/Prev on the first visible row and Next/End
        /// on the last. For example, with RowCount 1 the single row is both, so all four are
        /// disabled.
        /// </summary>
        void GridViewEx_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            {
                if (GridControl != null && GridControl.Focused && e.FocusedRowHandle != GridControl.InvalidRowHandle && _bInit)
                {
                    _actionSupported.Load(_originalActionSupported);
                    // Обработка кнопок
                    if (e.FocusedRowHandle == GetVisibleRowHandle(0))
                    {
                        _actionSupported._barBegin_Enabled = false;
                        _actionSupported._barPrev_Enabled = false;
                    }
                    if (e.FocusedRowHandle == GetVisibleRowHandle(RowCount-1))
                    {
                        _actionSupported._barNext_Enabled = false;
                        _actionSupported._barEnd_Enabled = false;
                    }
                    // The cast requires the hosting control to be a GridControlEx; the host
                    // receives the same live instance, not a copy.
                    if (GridControl != null && ((GridControlEx)GridControl).IBSHost != null )
                        ((GridControlEx)GridControl).IBSHost.CurrentActionSupported = _actionSupported;
                }
            }
        }

        void GridViewEx_DoubleClick(object sender, EventArgs e)
        {
            if (FocusedRowHandle != GridControl.InvalidRowHandle)
            {
                // The focused row alone is not enough: the mouse must also be over that row, so
                // double-clicks on headers or empty space do nothing.
                GridHitInfo info;
                Point pt = GridControl.PointToClient(Control.MousePosition);
                info = CalcHitInfo(pt);
                if (info != null)
                    if (info.InRow && FocusedRowHandle == info.RowHandle)
                    {
                        // The access checks use the control's TableName. Change rights open the
                        // editor; View rights are checked only when Change is denied. With neither
                        // right, the double-click does nothing.
                        if (ClientSecurity.Instance.AccessCheck(ClientSecurity.AccessMode.Change, ClientSecurity.ObjFromTableName(((GridControlEx)GridControl).TableName)))
                        {
                            if (_controlGridNavigation != null)
                            {
                                _controlGridNavigation.Navigate_Edit(true);
                                return;
                            }
                            if (ContextMenu_Edit != null)
                            {
                                ContextMenu_Edit(this, null);
                                return;
                            }
                        }
                        else
                            if (ClientSecurity.Instance.AccessCheck(ClientSecurity.AccessMode.View, ClientSecurity.ObjFromTableName(((GridControlEx)GridControl).TableName)))
                            {
                                if (_controlGridNavigation != null)
                                {
                                    _controlGridNavigation.Navigate_View();
                                    return;
                                }
                                if (ContextMenu_View != null)
                                {
                                    ContextMenu_View(this, null);
                                }

                            }

                    }
            }

        }
        #endregion

        #region Context Menu on Column
        /// <summary>
        /// For column header menus, adds a hook to the built-in Group item so grouping shows the
        /// group panel, then appends the fixed-width and show-summary check items. Any exception is
        /// swallowed so a failure cannot stop the menu from opening.
        /// </summary>
        void OnShowGridMenu(object sender, GridMenuEventArgs e)
        {
            try
            {
                if (e.MenuType == GridMenuType.Column)
                {
                    GridViewColumnMenu menu = e.Menu as GridViewColumnMenu;
                    foreach (DXMenuItem item in menu.Items)
                    {
                        if ((GridStringId)item.Tag == GridStringId.MenuColumnGroup)
                            item.Click += new EventHandler(OnMenuColumnGroup);

                    }
                    // CreateItem inverts its flag, so Fix width is checked when ColumnAutoWidth is
                    // off. The footer item passes !ShowFooter and so is checked when the footer is
                    // shown.
                    menu.Items.Add(CreateItem(ResourceStrings.Instance.MSG_CTXT_COLUMN_FIXWIDTH, 
                        new EventHandler(OnSetFixWidth), OptionsView.ColumnAutoWidth, true));
                    menu.Items.Add(CreateItem(ResourceStrings.Instance.MSG_CTXT_SHOW_SUMM, 
                        new EventHandler(OnShowFuter), !OptionsView.ShowFooter, true));
                }
            }
            catch { }
        }

        /// <summary>
        /// The check state is !bCheck, the opposite of the passed flag; callers pass the inverse of
        /// what they want checked.
        /// </summary>
        DXMenuItem CreateItem(string caption, EventHandler onClick, bool bCheck, bool beginGroup)
        {
            DXMenuItem item = new DXMenuCheckItem(caption, !bCheck, null, onClick);
            item.BeginGroup = beginGroup;
            return item;
        }
        void OnSetFixWidth(object sender, EventArgs e)
        {
            try
            {
                // Each click toggles the option, so the check mark and the grid stay in step
                // without extra state.
                OptionsView.ColumnAutoWidth = !OptionsView.ColumnAutoWidth;
            }
            catch (Exception err)
            {
                ClientLogger.ShowError(GridControl, err);
            }
        }

        void OnShowFuter(object sender, EventArgs e)
        {
            try
            {
                OptionsView.ShowFooter = !OptionsView.ShowFooter;
            }
            catch (Exception err)
            {
                ClientLogger.ShowError(GridControl, err);
            }
        }
        #endregion

        #region Context Menu on Column Button
        /// <summary>
        /// Both buttons are tested because the column button can be clicked with either one; the
        /// hit test decides whether a menu appears.
        /// </summary>
        void OnGridControlMouseDown(object sender, MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Right || e.Button == MouseButtons.Left)
                DoShowMenu(CalcHitInfo(new Point(e.X, e.Y)));
        }
        void DoShowMenu(GridHitInfo hi)
        {
            // Only clicks on the column button in the top-left corner open the column chooser
            // menu; other hits are ignored.
            if(hi.HitTest == GridHitTest.ColumnButton)
            {
                GridViewColumnButtonMenu menu = new GridViewColumnButtonMenu(this);
                menu.Init(hi);
                menu.Show(hi.HitPoint);
            }
        }
        public void SetEmptyFilter()
        {
            if (GridControl != null)
            {
                // The as-cast yields null for a host that is not a GridControlEx.
                GridControlEx control = GridControl as GridControlEx;
                control.SetEmptyFilter();
            }
        }

        /// <summary>
        /// Содержит соответствие поля грида и типа, используется для построения и интерпретации
        /// фильтрующего выражения при попытке создания фильтра для растущего списка 
        /// </summary>
        Hashtable _gridColumnToType = new Hashtable();
        public Type GetColumnType(GridColumn column)
        {
            Type type = _gridColumnToType[column] as Type;
            return type;
        }

        public void SetColumnType(GridColumn column, Type type)
        {
            _gridColumnToType[column] = type;
        }
        #endregion

        #region Save/Load data
        /// <summary>
        /// Writes the DevExpress layout to memory, loads it as XML, then serializes
        /// _exportParameters into a second document. The result is nested under an ExportParameters
        /// element appended to the layout root, which is returned.
        /// </summary>
        public virtual XmlElement SaveData()
        {
            XmlDocument xmlGridDoc = null;
            XmlDocument xmlExportDoc = null;
            MemoryStream stream = null;
            MemoryStream exportStream = null;

            xmlGridDoc = new XmlDocument();
            stream = new MemoryStream();
            SaveLayoutToStream(stream);
            stream.Seek(0, SeekOrigin.Begin);
            xmlGridDoc.Load(stream);

            exportStream = new MemoryStream();
            xmlExportDoc = new XmlDocument();
            System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(ExportParametersArray));
            
            try
            {
                ser.Serialize(exportStream, _exportParameters);
            }
            catch
            {
                // A serialization failure resets the settings to an empty array so that later
                // saves start from a serializable state.
                _exportParameters = new ExportParametersArray();
            }

            exportStream.Seek(0, SeekOrigin.Begin);
            xmlExportDoc.Load(exportStream);
            AppendElementToNode(xmlGridDoc.DocumentElement, "ExportParameters", xmlExportDoc.DocumentElement);
            
            return xmlGridDoc.DocumentElement;
        }
        /// <summary>
        /// Parses the inner XML of the given element, so that element must hold exactly one child
        /// element, the layout root. The layout is restored first; the first ExportParameters
        /// element found anywhere is then deserialized. If deserialization fails, the current
        /// export settings are kept.
        /// </summary>
        public virtual void LoadData(XmlElement xmlData)
        {
            MemoryStream stream = null;
            MemoryStream exportStream = null;
            XmlDocument xmlGridDoc = new XmlDocument();

            stream = new MemoryStream();
            xmlGridDoc.LoadXml(xmlData.InnerXml);
            xmlGridDoc.Save(stream);
            stream.Seek(0, SeekOrigin.Begin);
            RestoreLayoutFromStream(stream);

            XmlNode exportNode = xmlGridDoc.SelectSingleNode("//ExportParameters");
            if (exportNode != null)
            {
                exportStream = new MemoryStream();
                XmlDocument xmlExportDoc = new XmlDocument();
                // The wrapper's inner XML is the serialized ExportParametersArray root written by
                // SaveData.
                xmlExportDoc.LoadXml(exportNode.InnerXml);
                xmlExportDoc.Save(exportStream);
                exportStream.Seek(0, SeekOrigin.Begin);

                try
                {
                    System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(ExportParametersArray));
                    _exportParameters = (ExportParametersArray)ser.Deserialize(exportStream);
                }
                catch { }
            }
        }

        XmlNode AppendElementToNode(XmlNode parent, string strNodeName, XmlElement xmlElVal)
        {
            XmlNode xmlNode;
            // The wrapper takes the parent's namespace, so a later XPath lookup by plain name
            // still matches when the layout has no namespace.
            XmlNode xmlResult = parent.OwnerDocument.CreateNode(XmlNodeType.Element, strNodeName, parent.NamespaceURI);
            if (xmlResult != null)
            {
                // ImportNode is required because the element belongs to another XmlDocument;
                // appending it directly would throw.
                xmlNode = parent.OwnerDocument.ImportNode(xmlElVal, true);
                xmlResult.AppendChild(xmlNode);
                parent.AppendChild(xmlResult);
            }
            return xmlResult;
        }
        #endregion

        #region Безобразные обращения к Protected полям
        /// <summary>
        /// Exposes the protected ViewRect to callers outside the view class hierarchy.
        /// </summary>
        public Rectangle ViewRectangle
        {
            get
            {
                return ViewRect;
            }
        }
        #endregion

        void Instance_SettingsChanged(object sender, EventArgs e)
        {
            // Live mode redraws rows while both scrollbars are dragged; otherwise the grid
            // repaints when the drag ends.
            if (MainSettings.Instance.LiveScroll)
                ScrollStyle = ScrollStyleFlags.LiveHorzScroll | ScrollStyleFlags.LiveVertScroll;
            else
                ScrollStyle = ScrollStyleFlags.None;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The settings object is global, so without this removal it would keep the view
                // reachable after disposal.
                MainSettings.Instance.SettingsChanged -= Instance_SettingsChanged;
            }
            base.Dispose(disposing);
        }

        void GridViewEx_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
        {
            // Only the indicator cell with the invalid handle is custom drawn. The default look is
            // painted first and then a small black downward triangle. For bounds at (0,0) sized
            // 20×18, centerY = 0+9-1 = 8 and x = 0+10-2 = 8, giving points (8,8), (13,8) and
            // (10,11).
            if (e.RowHandle == DevExpress.XtraGrid.GridControl.InvalidRowHandle)
            {
                e.Handled = true;
                e.Painter.DrawObject(e.Info);
                Rectangle r = e.Bounds;
                int centerY = r.Y + r.Height / 2 - 1;
                int rightOfRect = r.X + r.Width / 2 - 2;

                Point pt1 = new Point(rightOfRect, centerY);
                Point pt2 = new Point(rightOfRect + 5, centerY);
                Point pt3 = new Point(rightOfRect + 2, centerY + 3);
                Point[] ps = new Point[]{pt1,pt2,pt3};

                e.Graphics.FillPolygon(new SolidBrush(Color.Black), ps);
            }
        }

        void GridViewEx_ShowCustomizationForm(object sender, EventArgs e)
        {
            try
            {
                // The caption follows the localizer language: Russian text for RUS and English for
                // every other language.
                if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                {
                    CustomizationForm.Text = "Move column heading here";
                }
                else
                {
                    CustomizationForm.Text = "Перенесите сюда заголовок столбца";
                }
            }
            catch
            {
            }
        }

        void OnMenuColumnGroup(object sender, EventArgs e)
        {
            try
            {
                // Attached in OnShowGridMenu to the built-in Group item, so grouping from the
                // header menu also makes the group panel visible.
                OptionsView.ShowGroupPanel = true;
            }
            catch
            {
            }
        }
        #endregion
    }
    /// <summary>
    /// Column chooser menu opened from the column button. It lists the columns that may appear in
    /// the customization form, with check marks for visible ones, and adds an entry that opens the
    /// customization form.
    /// </summary>
    public class GridViewColumnButtonMenu : GridViewMenu
    {
        public GridViewColumnButtonMenu(GridView view) : base(view) { }

        protected override void CreateItems()
        {
            // Cleared first because the base menu may already hold default items; this menu shows
            // only the items built here.
            this.Items.Clear();
            DXSubMenuItem columnsMenu = new DXSubMenuItem(ResourceStrings.Instance.MSG_CTXT_COLUMNS);
            this.Items.Add(columnsMenu);
            // The string tag "Customization" is what OnMenuItemClick matches to open the form.
            this.Items.Add(CreateMenuItem(ResourceStrings.Instance.MSG_CTXT_RUNTIME_COLUMNS_CUST, GridMenuImages.Column.Images[3], "Customization", true));
            foreach (GridColumn column in View.Columns)
            {
                if (!column.OptionsColumn.ShowInCustomizationForm) continue;
                // Each column item carries the column as its Tag, and checked means VisibleIndex
                // is 0 or more.
                columnsMenu.Items.Add(CreateMenuCheckItem(column.Caption, (column.VisibleIndex >= 0), null, column, true));
            }
        }

        protected override void OnMenuItemClick(object sender, EventArgs e)
        {
            // A subscriber that handles the click stops the default behaviour.
            if (RaiseClickEvent(sender, null)) return;
            DXMenuItem item = sender as DXMenuItem;
            if (item.Tag == null) return;
            if (item.Tag is GridColumn)
            {
                GridColumn column = item.Tag as GridColumn;
                // Hides a visible column with -1 or appends a hidden one after the last visible
                // column; for example, with 3 visible columns a shown column gets index 3.
                column.VisibleIndex = column.VisibleIndex >= 0 ? -1 : View.VisibleColumns.Count;
                return;
            }
            if (item.Tag.ToString() == "Customization")
            {
                View.ColumnsCustomization();
            }
        }
    }
}
