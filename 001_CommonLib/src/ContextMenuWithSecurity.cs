/*
 * Wraps a DevExpress popup menu whose items each carry an access mode and one or more access
 * objects, and shows it only when at least one item may be used. Items are added at the end or
 * inserted at the front, and the bar manager is attached to the menu the first time an item is
 * added. Show re-enables every item and raises Popup so subscribers can disable items for the
 * current context. It then disables any still-enabled item that the ClientSecurity access check
 * rejects. The menu appears only if some item survived; its CloseUp is passed on to this class's
 * CloseUp subscribers.
 */
using DevExpress.XtraBars;
using System;
using System.Windows.Forms;

namespace CommonLib
{
    public class ContextMenuWithSecurity
    {
        /// <summary>
        /// The underlying popup. Its Manager stays unset until the first item is added, and then it
        /// is taken from _barManager.
        /// </summary>
        private PopupMenu _ctxtMenu;
        protected BarManager _barManager;
        public event EventHandler Popup;
        public event EventHandler CloseUp;

        /// <summary>
        /// Hooks BeforePopup and CloseUp once, so subscribers to this class's events never touch
        /// the inner menu directly.
        /// </summary>
        public ContextMenuWithSecurity(BarManager barManager)
        {
            _barManager = barManager;
            _ctxtMenu = new PopupMenu();
            _ctxtMenu.BeforePopup += new System.ComponentModel.CancelEventHandler(_ctxtMenu_Popup);
            _ctxtMenu.CloseUp += new EventHandler(_ctxtMenu_CloseUp);
        }

        /// <summary>
        /// Puts the new item ahead of the current first link. When beginGroup is true, the
        /// separator goes on the old first link, so a group line appears below the new item. On an
        /// empty menu the item is simply added and beginGroup has no effect.
        /// </summary>
        public DevExpress.XtraBars.BarButtonItem InsertMenuItemToBegin(string caption, bool beginGroup, DevExpress.XtraBars.ItemClickEventHandler onClick, ClientSecurity.AccessMode accessMode, ClientSecurity.AccessObject accessObject)
        {
            // An item can be linked into the popup only once the popup has a bar manager, so the
            // manager is assigned here on first use.
            if (_ctxtMenu.Manager == null)
                _ctxtMenu.Manager = _barManager;

            DevExpressMenuItem dNewMenuItem = new DevExpressMenuItem(caption, onClick, accessMode, accessObject);

            if (_ctxtMenu.ItemLinks != null && _ctxtMenu.ItemLinks.Count > 0)
            {
                if (beginGroup)
                    _ctxtMenu.ItemLinks[0].BeginGroup = true;
                _ctxtMenu.InsertItem(_ctxtMenu.ItemLinks[0], dNewMenuItem);
            }
            else
            {
                _ctxtMenu.AddItem(dNewMenuItem);
            }

            return dNewMenuItem;
        }

        public DevExpress.XtraBars.BarButtonItem AddMenuItem(string caption, DevExpress.XtraBars.ItemClickEventHandler onClick, ClientSecurity.AccessMode accessMode)
        {
            // Items added without an access object are checked against AccessObject.Unknown when
            // the menu is shown.
            return AddMenuItem(caption, onClick, accessMode, ClientSecurity.AccessObject.Unknown);
        }

        public DevExpress.XtraBars.BarButtonItem AddMenuItem(string caption, DevExpress.XtraBars.ItemClickEventHandler onClick, ClientSecurity.AccessMode accessMode, ClientSecurity.AccessObject accessObject)
        {
            if (_ctxtMenu.Manager == null)
                _ctxtMenu.Manager = _barManager;

            DevExpressMenuItem dNewMenuItem = new DevExpressMenuItem(caption, onClick, accessMode, accessObject);

            _ctxtMenu.AddItem(dNewMenuItem);

            return dNewMenuItem;
        }

        public DevExpress.XtraBars.BarButtonItem AddMenuItem(string caption, DevExpress.XtraBars.ItemClickEventHandler onClick, ClientSecurity.AccessMode accessMode, ClientSecurity.AccessObject[] accessObjects)
        {
            if (_ctxtMenu.Manager == null)
                _ctxtMenu.Manager = _barManager;

            DevExpressMenuItem dNewMenuItem = new DevExpressMenuItem(caption, onClick, accessMode, accessObjects);

            _ctxtMenu.AddItem(dNewMenuItem);

            return dNewMenuItem;
        }

        public DevExpress.XtraBars.BarButtonItem AddMenuItem(string caption, bool beginGroup, DevExpress.XtraBars.ItemClickEventHandler onClick, ClientSecurity.AccessMode accessMode, ClientSecurity.AccessObject accessObject)
        {
            if (_ctxtMenu.Manager == null)
                _ctxtMenu.Manager = _barManager;

            DevExpressMenuItem dNewMenuItem = new DevExpressMenuItem(caption, onClick, accessMode, accessObject);

            // BeginGroup is set on the link that AddItem returns, which draws a separator above
            // this item.
            _ctxtMenu.AddItem(dNewMenuItem).BeginGroup = beginGroup;

            return dNewMenuItem;
        }

        public DevExpress.XtraBars.BarButtonItem AddMenuItem(string caption, bool beginGroup, DevExpress.XtraBars.ItemClickEventHandler onClick, ClientSecurity.AccessMode accessMode, ClientSecurity.AccessObject[] accessObjects)
        {
            if (_ctxtMenu.Manager == null)
                _ctxtMenu.Manager = _barManager;

            DevExpressMenuItem dNewMenuItem = new DevExpressMenuItem(caption, onClick, accessMode, accessObjects);

            _ctxtMenu.AddItem(dNewMenuItem).BeginGroup = beginGroup;

            return dNewMenuItem;
        }

        /// <summary>
        /// Once all links are removed, Show finds no enabled link and does not display the popup.
        /// </summary>
        public void ClearMenuItems()
        {
            _ctxtMenu.ClearLinks();
        }

        /// <summary>
        /// This is the menu's live collection. Show casts every linked item to DevExpressMenuItem,
        /// so anything linked through here must be of that type.
        /// </summary>
        public DevExpress.XtraBars.BarItemLinkCollection BarItemLinks { get { return _ctxtMenu.ItemLinks; } }

        public void Show(Control control, System.Drawing.Point pos)
        {
            bool needShow = false;

            // Resetting every item first keeps an item disabled at the previous Show, by a handler
            // or by security, from staying disabled now.
            foreach (DevExpress.XtraBars.BarItemLink link in _ctxtMenu.ItemLinks) { link.Item.Enabled = true; }

            // Handlers run after the reset and before the security pass. They can disable items by
            // context, and the security pass below never re-enables an item.
            if (Popup != null)
                Popup(_ctxtMenu, null);

            foreach (DevExpress.XtraBars.BarItemLink link in _ctxtMenu.ItemLinks)
            {
                if (link.Enabled)
                {
                    // Only links still enabled after the handlers are checked. The item's own
                    // access mode and objects decide its final state.
                    link.Item.Enabled = ClientSecurity.Instance.AccessCheck(((DevExpressMenuItem)link.Item).AccessMode, ((DevExpressMenuItem)link.Item).AccessObjects);
                }
            }

            // Example: with three items, where a Popup handler disables two and AccessCheck
            // rejects the third, needShow stays false and nothing is shown.
            foreach (DevExpress.XtraBars.BarItemLink link in _ctxtMenu.ItemLinks)
            {
                if (link.Enabled)
                {
                    needShow = true;
                    break;
                }
            }

            if (needShow)
                _ctxtMenu.ShowPopup(control.PointToScreen(pos));
        }

        private void _ctxtMenu_Popup(object sender, EventArgs e)
        {

        }

        private void _ctxtMenu_CloseUp(object sender, EventArgs e)
        {
            // Forwards the close with the inner menu as sender and null event args, matching how
            // Popup is raised.
            if (CloseUp != null)
                CloseUp(_ctxtMenu, null);
        }
    }
}
