/*
 * Serves as the base for a control library plugged into an IBSHost. Init must run first: it stores
 * the host and creates the panel registry that RegistryDockPanel and ShowNewPanel rely on. Menu
 * and toolbar helpers build bar items from parallel arrays of captions, click handlers and
 * optional icons, registering each item and icon with the host's BarManager. ShowNewPanel reuses a
 * panel on the active workspace whose control matches. Otherwise it builds the control through the
 * subclass's CreateObject, docks it in a new panel, loads stored view data and registers it.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using System.Xml;
using SpbBSKnownLayer.Resources;

namespace CommonLib
{
	public abstract class ControlLibBase : IControlLib
	{
        /// <summary>
        /// Set by Init. The menu and panel helpers use it without a null check.
        /// </summary>
        public IBSHost _iBSHost = null;
        /// <summary>
        /// Holds PanelParam entries and is null until Init runs.
        /// </summary>
        protected ArrayList _panels = null;

        /// <summary>
        /// Ties a hosted control to its dock panel and an optional tag. An override of IsCtrlEqual
        /// can use the tag to tell apart panels of the same control type.
        /// </summary>
        protected class PanelParam
        {
            public UserControl _ctrl;
            public IBSPanel _panel;
            public object _oTag;
            public PanelParam(UserControl ctrl, IBSPanel panel, object oTag)
            {
                _ctrl = ctrl;
                _panel = panel;
                _oTag = oTag;
            }
        }

		protected ControlLibBase()
		{			
		}

        public void Init(IBSHost iBSHost)
        {
            _iBSHost = iBSHost;
            // The registry is created before InitComponent runs, so overrides can register panels
            // from there.
            _panels = new ArrayList();
            InitComponent();
        }

        public virtual void RegistryDockPanel(UserControl ctrl, IBSPanel dockPanel)
        {
            // Panels registered here carry no tag.
            _panels.Add(new PanelParam(ctrl, dockPanel, null));
        }        

        public virtual void AddToViewMenu(BarSubItem barParent, bool bCreateSubMenu)
        {
        }

        public virtual void AddToToolBar(Bar toolBar)
        {
        }

        public abstract object CreateObject(string strTypeControl);

        protected virtual void InitComponent()
        {
        }

        protected void CreateMenu(BarSubItem barParent, bool bCreateSubMenu, string strHeader, string[] strItems, DevExpress.XtraBars.ItemClickEventHandler[] eventHandlers)
        {
            CreateMenu(barParent, bCreateSubMenu, strHeader, strItems, eventHandlers, null);            
        }

        /// <summary>
        /// Each button's hint repeats its caption. Icons may be null or empty; otherwise their
        /// count must match the captions.
        /// </summary>
        protected void CreateToolBarButtons(Bar toolBar, string[] strItems, DevExpress.XtraBars.ItemClickEventHandler[] eventHandlers, System.Drawing.Icon[] icons)
        {
            BarButtonItem barButton = null;
            // A count mismatch throws before any button is created, so no partial toolbar is left
            // behind.
            if (strItems.GetLength(0) != eventHandlers.GetLength(0))
                throw (new Exception(ResourceStrings.Instance.MSG_ERROR_COL_MENU_ITEMS));
            if (icons != null && icons.Length > 0 && strItems.Length != icons.Length)
                throw (new Exception("Количество кнопок не совпадает с количеством иконок."));

            for (int i = 0; i < strItems.GetLength(0); i++)
            {
                barButton = new BarButtonItem();                
                barButton.Caption = strItems.GetValue(i).ToString();
                barButton.Id = _iBSHost.BarManager.GetNewItemId();
                barButton.Hint = strItems.GetValue(i).ToString();
                barButton.ItemClick += (DevExpress.XtraBars.ItemClickEventHandler)eventHandlers.GetValue(i);
                // Each icon is appended to the bar manager's ImageList and takes the last index.
                // For example, a list holding 5 images gives the new icon index 5. Missing icons
                // get -1, meaning no image.
                if (icons != null && i < icons.Length && icons[i] != null)
                {
                    ((ImageList)_iBSHost.BarManager.Images).Images.Add(icons[i]);
                    int size = ((ImageList)_iBSHost.BarManager.Images).Images.Count;
                    barButton.ImageIndex = size - 1;                    
                }
                else
                    barButton.ImageIndex = -1;
               
                // One button is gated by its caption. Its enabled state comes from a Change access
                // check on OrderTable, made once when the button is created.
                if (barButton.Hint == "Новая заявка")
                {
                    barButton.Enabled = ClientSecurity.Instance.AccessCheck(ClientSecurity.AccessMode.Change, ClientSecurity.AccessObject.OrderTable);
                }
                _iBSHost.BarManager.Items.Add(barButton);
                toolBar.AddItem(barButton);
            }
        }
        /// <summary>
        /// With bCreateSubMenu true, the items go into a new submenu titled strHeader, which is
        /// attached to barParent after it is filled. Otherwise the items are appended to barParent
        /// directly and strHeader is not used.
        /// </summary>
        protected void CreateMenu(BarSubItem barParent, bool bCreateSubMenu, string strHeader, string[] strItems, DevExpress.XtraBars.ItemClickEventHandler[] eventHandlers, System.Drawing.Icon[] icons)
        {
            BarSubItem subItem = null;
            BarButtonItem barButton = null;
            bool isCountIconsEqual = false;
            if (strItems.GetLength(0) != eventHandlers.GetLength(0))
                throw (new Exception(ResourceStrings.Instance.MSG_ERROR_COL_MENU_ITEMS));
            // An empty icon array counts as no icons. Only a non-empty array of matching length
            // sets isCountIconsEqual, and only then is ImageIndex touched.
            if (icons != null && icons.Length > 0)
            {
                if (strItems.Length != icons.Length)
                    throw (new Exception("Количество пунктов меню не совпадает с количеством иконок."));
                isCountIconsEqual = true;
            }

            if (bCreateSubMenu)
            {
                subItem = new BarSubItem();
                subItem.Caption = strHeader;
                subItem.Id = _iBSHost.BarManager.GetNewItemId();
            }
            else
                subItem = barParent;            

            // The submenu, whether new or barParent itself, is registered with the bar manager
            // before its children.
            _iBSHost.BarManager.Items.Add(subItem);
            for (int i = 0; i < strItems.GetLength(0); i++)
            {
                barButton = new BarButtonItem();                
                barButton.Caption = strItems.GetValue(i).ToString();
                barButton.Id = _iBSHost.BarManager.GetNewItemId();                
                barButton.ItemClick += (DevExpress.XtraBars.ItemClickEventHandler)eventHandlers.GetValue(i);
                if (isCountIconsEqual)
                {
                    if (icons[i] != null)
                    {
                        ((ImageList)_iBSHost.BarManager.Images).Images.Add(icons[i]);
                        int size = ((ImageList)_iBSHost.BarManager.Images).Images.Count;
                        barButton.ImageIndex = size - 1;
                    }
                    else
                        barButton.ImageIndex = -1;
                }                
                _iBSHost.BarManager.Items.Add(barButton);
                subItem.AddItem(barButton);
            }
            if (bCreateSubMenu)
                barParent.AddItem(subItem);            
        }

        /// <summary>
        /// By default, matches when the control's namespace-qualified type name equals strCtrlType,
        /// ignoring case. The tag is not used.
        /// </summary>
        protected virtual bool IsCtrlEqual(PanelParam curParam, string strCtrlType, object oTag)
        {
            return (string.Compare(curParam._ctrl.GetType().ToString(), strCtrlType, true) == 0);
        }

        protected Hashtable _controlToPanel = new Hashtable();

        public object ShowNewPanel(string strCtrlType, string strPanelName, bool bCreateNew)
        {
            return ShowNewPanel(strCtrlType, strPanelName, bCreateNew, null);
        }

        /// <summary>
        /// Returns the existing or new control, or null when CreateObject or the host yields
        /// nothing. bCreateNew true skips reuse and always builds a new panel.
        /// </summary>
        protected object ShowNewPanel(string strCtrlType, string strPanelName, bool bCreateNew, object oTag)
        {
            IBSPanel newPanel = null;
            object retCtrl = null;

            RSUserControl newCtrl = null;
            ArrayList registriesForDel = new ArrayList();
            object finishedCtrl = null;
            XmlElement dataElement = null;

            if (!bCreateNew && _iBSHost != null)
            {
                foreach (PanelParam item in _panels)
                {
                    // Only panels on the active workspace are candidates. The first match returns
                    // at once, so detached entries later in the list are not pruned on that call.
                    if (_iBSHost.IsDockPanelExistOnActiveWS(item._panel))
                    {
                        if (IsCtrlEqual(item, strCtrlType, oTag))
                        {
                            finishedCtrl = item._ctrl;
                            // For a tabbed panel, the parent container is shown and this tab is
                            // activated. A plain panel is just shown.
                            if (!item._panel.IsTab)
                            {
                                if (!item._panel.Visible)
                                    item._panel.Show();
                            }
                            else
                            {
                                if (!item._panel.ParentPanel.Visible)
                                    item._panel.ParentPanel.Show();
                                item._panel.SetActivedChild();
                            }
                            item._panel.SetFocusToUserControl();
                            return finishedCtrl;
                        }
                    }
                    // Detached panels are collected here and removed after the loop, because
                    // removing from the ArrayList during foreach would break its enumerator.
                    if (item._panel != null && item._panel.IsDetached)
                    {
                        registriesForDel.Add(item);
                    }
                }

                foreach (PanelParam fdel in registriesForDel)
                {
                    _panels.Remove(fdel);
                }
            }

            // A non-null object that is not an RSUserControl makes this cast throw
            // InvalidCastException.
            newCtrl = (RSUserControl)CreateObject(strCtrlType);
            if (newCtrl != null)
            {
                newCtrl.Dock = DockStyle.Fill;
                // The panel's initial size comes from the control's optimal width and height.
                newPanel = _iBSHost.CreateDockPanelOnActiveWS(strPanelName, newCtrl.OptimalWidth, newCtrl.OptimalHeight);
                if (newPanel != null)
                {
                    newPanel.AddRSUserControl(newCtrl);

                    if (newCtrl.ViewForSave != null)
                    {                        
                        // Stored view data is looked up by an empty Guid and the control's full
                        // type name, and is applied only if found.
                        dataElement = _iBSHost.GetTemplateData(Guid.Empty, newCtrl.GetType().FullName);
                        if (dataElement != null)
                        {
                            newCtrl.ViewForSave.LoadData(dataElement);
                        }
                    }

                    // The new panel is registered only after it exists, so later calls without
                    // bCreateNew can find it.
                    _panels.Add(new PanelParam(newCtrl, newPanel, oTag));
                    retCtrl = newCtrl;
                }
            }
            return retCtrl;
        }
	}
}
