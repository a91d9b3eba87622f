// Stand-in for DevExpress.XtraBars bar items and links of the DevExpress WinForms suite. Each
// link shows as a ToolStripItem (menu item, tool button or status label) built by its owner.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// Bar items keep their settings and a list of their links, and every setter calls Update,
	/// which re-applies the settings to each link's current ToolStripItem. LinkList owns the links
	/// of one bar, sub-menu or popup menu. Insert and Remove keep the item's own link list in step
	/// and raise Changed so the owner rebuilds. Build swaps the target strip's items for new views,
	/// whose MouseDown, Click and DoubleClick reach ItemPress, PerformClick and ItemDoubleClick.
	/// Check-style buttons and check items flip their state before ItemClick is raised.
	/// </summary>
	public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }
	[Flags]
	public enum BarCanDockStyle { Floating = 1, Top = 2, Left = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }
	public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
	public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
	public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
	[Flags]
	public enum BarLinkUserDefines { None = 0, Caption = 1, Glyph = 2, PaintStyle = 4, Width = 8 }
	public enum BarStaticItemSize { None, Content, Spring }

	public class ItemClickEventArgs : EventArgs
	{
		public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
		public BarItem Item { get; private set; }
		public BarItemLink Link { get; private set; }
	}
	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	public class LinkEventArgs : EventArgs
	{
		public LinkEventArgs(BarItemLink link) { Link = link; }
		public BarItemLink Link { get; private set; }
	}
	public delegate void LinkEventHandler(object sender, LinkEventArgs e);

	public class BarShortcut
	{
		public BarShortcut(Keys key) { Key = key; }
		public Keys Key { get; private set; }
	}

	internal enum ViewKind { Menu, Tool, Status }

	/// <summary>A command shown by one or more links in bars, sub-menus and popup menus.</summary>
	public class BarItem : Component
	{
		private string _caption = "", _hint = "";
		private int _imageIndex = -1;
		private bool _enabled = true;
		private BarItemVisibility _visibility;
		internal readonly List<BarItemLink> Links = new List<BarItemLink>();

		public BarItem() { Id = -1; }

		internal BarManager Manager { get; set; }
		public int Id { get; set; }
		public string Name { get; set; }
		public object Tag { get; set; }
		public Guid CategoryGuid { get; set; }
		public string Caption { get { return _caption; } set { _caption = value ?? ""; Update(); } }
		public string Hint { get { return _hint; } set { _hint = value ?? ""; Update(); } }
		public int ImageIndex { get { return _imageIndex; } set { _imageIndex = value; Update(); } }
		public bool Enabled { get { return _enabled; } set { _enabled = value; Update(); } }
		public BarItemVisibility Visibility { get { return _visibility; } set { _visibility = value; Update(); } }

		/// <summary>Raised on a click, after ItemPress.</summary>
		public event ItemClickEventHandler ItemClick;
		/// <summary>Raised when the mouse button goes down on a link.</summary>
		public event ItemClickEventHandler ItemPress;
		public event ItemClickEventHandler ItemDoubleClick;

		internal void Update()
		{
			foreach (BarItemLink link in Links.ToArray())
				link.UpdateView();
		}

		internal virtual BarItemLink CreateLink() { return new BarItemLink(this); }

		internal virtual ToolStripItem CreateView(ViewKind kind)
		{
			return kind == ViewKind.Menu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
		}

		internal virtual void UpdateView(BarItemLink link, ToolStripItem v)
		{
			v.Text = _caption;
			v.ToolTipText = _hint.Length > 0 ? _hint : _caption;
			v.Enabled = _enabled;
			// Only Never hides a link here, so OnlyInCustomizing items stay visible at run time,
			// while DevExpress shows them only while the bars are being customized.
			v.Available = _visibility != BarItemVisibility.Never;
			BarManager m = link.Manager;
			// Only an ImageList yields images here. Any other Images source, such as a DevExpress
			// ImageCollection, leaves every link without an image, while DevExpress shows those
			// images.
			ImageList images = m != null ? m.Images as ImageList : null;
			bool hasImage = images != null && _imageIndex >= 0 && _imageIndex < images.Images.Count;
			object key = hasImage ? (object)_imageIndex : null;
			if (!Equals(link.ShownImage, key))
			{
				v.Image = hasImage ? images.Images[_imageIndex] : null;
				link.ShownImage = key;
			}
			if (!hasImage)
				v.DisplayStyle = ToolStripItemDisplayStyle.Text;
			else if (v.Owner is ToolStripDropDown || v.Owner is MenuStrip || link.PaintStyle == BarItemPaintStyle.CaptionGlyph || _caption.Length == 0)
				v.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			else
				v.DisplayStyle = ShowsCaptionWithImage ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
		}

		internal virtual bool ShowsCaptionWithImage { get { return false; } }

		internal void RaisePress(BarItemLink link)
		{
			if (ItemPress != null)
				ItemPress(this, new ItemClickEventArgs(this, link));
		}

		internal virtual void PerformClick(BarItemLink link)
		{
			if (ItemClick != null)
				ItemClick(this, new ItemClickEventArgs(this, link));
		}

		internal void RaiseDoubleClick(BarItemLink link)
		{
			if (ItemDoubleClick != null)
				ItemDoubleClick(this, new ItemClickEventArgs(this, link));
		}

		internal void RaiseCheckEvent(ItemClickEventHandler handler, BarItemLink link)
		{
			if (handler != null)
				handler(this, new ItemClickEventArgs(this, link));
		}
	}

	public class BarButtonItem : BarItem
	{
		private bool _down;
		private BarButtonStyle _buttonStyle;

		public BarButtonItem() { }

		public BarButtonItem(BarManager manager, string caption, int imageIndex)
		{
			Caption = caption;
			ImageIndex = imageIndex;
			if (manager != null)
				manager.Items.Add(this);
		}

		public BarButtonStyle ButtonStyle { get { return _buttonStyle; } set { _buttonStyle = value; Update(); } }
		/// <summary>Pressed state of a Check-style button; a click toggles it before ItemClick.</summary>
		public bool Down { get { return _down; } set { _down = value; Update(); } }
		public BarShortcut ItemShortcut { get; set; }

		internal override BarItemLink CreateLink() { return new BarButtonItemLink(this); }

		internal override void UpdateView(BarItemLink link, ToolStripItem v)
		{
			base.UpdateView(link, v);
			// DropDown and CheckDropDown give a plain button or menu item here with no drop-down
			// arrow part, unlike DevExpress, which draws a split button for them.
			bool check = _buttonStyle == BarButtonStyle.Check || _buttonStyle == BarButtonStyle.CheckDropDown;
			ToolStripButton b = v as ToolStripButton;
			if (b != null)
				b.Checked = check && _down;
			ToolStripMenuItem mi = v as ToolStripMenuItem;
			if (mi != null)
			{
				mi.Checked = check && _down;
				// The shortcut is only shown as text on menu items, and pressing the keys raises
				// nothing here, whereas in DevExpress an ItemShortcut runs the item's ItemClick.
				mi.ShortcutKeyDisplayString = ItemShortcut != null ? TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString(ItemShortcut.Key) : null;
			}
		}

		internal override void PerformClick(BarItemLink link)
		{
			if (_buttonStyle == BarButtonStyle.Check || _buttonStyle == BarButtonStyle.CheckDropDown)
				Down = !_down;
			base.PerformClick(link);
		}
	}

	public class BarCheckItem : BarItem
	{
		private bool _checked;

		public bool Checked
		{
			get { return _checked; }
			set
			{
				if (_checked == value)
					return;
				_checked = value;
				Update();
				RaiseCheckEvent(CheckedChanged, null);
			}
		}

		public bool BindableChecked { get { return Checked; } set { Checked = value; } }

		public event ItemClickEventHandler CheckedChanged;

		internal override void UpdateView(BarItemLink link, ToolStripItem v)
		{
			base.UpdateView(link, v);
			if (v is ToolStripButton)
				((ToolStripButton)v).Checked = _checked;
			if (v is ToolStripMenuItem)
				((ToolStripMenuItem)v).Checked = _checked;
		}

		internal override void PerformClick(BarItemLink link)
		{
			Checked = !_checked;
			base.PerformClick(link);
		}
	}

	/// <summary>Text (and image) panel, mostly in the status bar.</summary>
	public class BarStaticItem : BarItem
	{
		private BarStaticItemSize _autoSize = BarStaticItemSize.Content;
		private StringAlignment _textAlignment;
		private int _width = 32;

		public BarStaticItemSize AutoSize { get { return _autoSize; } set { _autoSize = value; Update(); } }
		public StringAlignment TextAlignment { get { return _textAlignment; } set { _textAlignment = value; Update(); } }
		public int Width { get { return _width; } set { _width = value; Update(); } }

		/// <summary>Repaints the links now.</summary>
		public void Refresh()
		{
			Update();
			foreach (BarItemLink link in Links)
			{
				if (link.View != null && link.View.Owner != null)
					link.View.Owner.Refresh();
			}
		}

		internal override bool ShowsCaptionWithImage { get { return true; } }

		internal override ToolStripItem CreateView(ViewKind kind)
		{
			if (kind == ViewKind.Menu)
				return new ToolStripMenuItem();
			ToolStripLabel label = kind == ViewKind.Status ? new ToolStripStatusLabel() : new ToolStripLabel();
			label.DoubleClickEnabled = true;
			return label;
		}

		internal override void UpdateView(BarItemLink link, ToolStripItem v)
		{
			base.UpdateView(link, v);
			v.TextAlign = _textAlignment == StringAlignment.Near ? ContentAlignment.MiddleLeft
				: _textAlignment == StringAlignment.Far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleCenter;
			v.ImageAlign = v.TextAlign;
			v.AutoSize = _autoSize != BarStaticItemSize.None;
			if (_autoSize == BarStaticItemSize.None)
				v.Width = _width;
			ToolStripStatusLabel sl = v as ToolStripStatusLabel;
			if (sl != null)
			{
				sl.Spring = _autoSize == BarStaticItemSize.Spring;
				sl.BorderSides = ToolStripStatusLabelBorderSides.All;
				sl.BorderStyle = Border3DStyle.SunkenOuter;
			}
		}
	}

	public class MenuAppearance
	{
		private readonly AppearanceObject _header = new AppearanceObject();
		public AppearanceObject HeaderItemAppearance { get { return _header; } }
	}

	/// <summary>Sub-menu: its links open as a drop-down; Popup is raised each time before it opens.</summary>
	public class BarSubItem : BarItem
	{
		internal readonly LinkList LinkList;
		private readonly LinksInfo _linksPersistInfo;
		private readonly MenuAppearance _menuAppearance = new MenuAppearance();

		public BarSubItem()
		{
			LinkList = new LinkList(this);
			_linksPersistInfo = new LinksInfo(LinkList);
			LinkList.Changed += delegate
			{
				foreach (BarItemLink link in Links.ToArray())
				{
					ToolStripDropDownItem dd = link.View as ToolStripDropDownItem;
					if (dd != null)
						LinkList.Build(dd.DropDown, ViewKind.Menu);
				}
			};
		}

		public BarSubItem(BarManager manager, string caption) : this()
		{
			Caption = caption;
			if (manager != null)
				manager.Items.Add(this);
		}

		public LinksInfo LinksPersistInfo { get { return _linksPersistInfo; } }
		public BarItemLinkCollection ItemLinks { get { return LinkList.Collection; } }
		public MenuAppearance MenuAppearance { get { return _menuAppearance; } }

		public event EventHandler Popup;

		public BarItemLink AddItem(BarItem item) { return LinkList.Insert(LinkList.Links.Count, item, false); }
		public BarItemLink InsertItem(BarItemLink beforeLink, BarItem item) { return LinkList.Insert(LinkList.IndexOf(beforeLink), item, false); }
		public void RemoveLink(BarItemLink link) { LinkList.Remove(link); }
		public void ClearLinks() { LinkList.Clear(); }

		internal override ToolStripItem CreateView(ViewKind kind)
		{
			ToolStripDropDownItem dd = kind == ViewKind.Menu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
			LinkList.Build(dd.DropDown, ViewKind.Menu);
			dd.DropDownOpening += delegate
			{
				if (Popup != null)
					Popup(this, EventArgs.Empty);
				LinkList.Build(dd.DropDown, ViewKind.Menu);
			};
			return dd;
		}
	}

	/// <summary>One placement of an item in a bar, sub-menu or popup menu.</summary>
	public class BarItemLink
	{
		private bool _beginGroup;
		private readonly BarItem _item;

		internal BarItemLink(BarItem item) { _item = item; }

		public BarItem Item { get { return _item; } }
		/// <summary>The bar holding this link; null for links in menus.</summary>
		public Bar Bar { get { return List != null ? List.Owner as Bar : null; } }
		public string Caption { get { return _item.Caption; } }
		public bool Enabled { get { return _item.Enabled; } }

		public bool BeginGroup
		{
			get { return _beginGroup; }
			set
			{
				_beginGroup = value;
				if (List != null)
					List.OnChanged();
			}
		}

		internal LinkList List;
		internal ToolStripItem View;
		internal object ShownImage;
		internal BarItemPaintStyle PaintStyle;

		internal BarManager Manager { get { return _item.Manager ?? (List != null ? List.Manager : null); } }

		internal void SetBeginGroup(bool value) { _beginGroup = value; }

		internal ToolStripItem CreateView(ViewKind kind)
		{
			ToolStripItem v = _item.CreateView(kind);
			View = v;
			ShownImage = null;
			v.Tag = this;
			if (!(_item is BarSubItem))
			{
				v.MouseDown += delegate(object s, MouseEventArgs e)
				{
					if (e.Button == MouseButtons.Left)
						_item.RaisePress(this);
				};
				v.Click += delegate { _item.PerformClick(this); };
				v.DoubleClick += delegate { _item.RaiseDoubleClick(this); };
			}
			return v;
		}

		internal void UpdateView()
		{
			if (View != null && !View.IsDisposed)
			{
				_item.UpdateView(this, View);
				if (List != null)
					List.OnViewUpdated();
			}
		}
	}

	public class BarButtonItemLink : BarItemLink
	{
		internal BarButtonItemLink(BarButtonItem item) : base(item) { }
		public new BarButtonItem Item { get { return (BarButtonItem)base.Item; } }
	}

	public class BarItemLinkCollection : IEnumerable
	{
		private readonly List<BarItemLink> _links;

		internal BarItemLinkCollection(List<BarItemLink> links) { _links = links; }

		public int Count { get { return _links.Count; } }
		public BarItemLink this[int index] { get { return _links[index]; } }
		public IEnumerator GetEnumerator() { return _links.ToArray().GetEnumerator(); }
	}

	/// <summary>Designer description of a link.</summary>
	public class LinkPersistInfo
	{
		public LinkPersistInfo(BarItem item) : this(item, false) { }
		public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
		public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, BarItemPaintStyle paintStyle)
		{
			Item = item;
			UserDefine = userDefine;
			PaintStyle = paintStyle;
		}
		public BarItem Item { get; private set; }
		public bool BeginGroup { get; private set; }
		public BarLinkUserDefines UserDefine { get; private set; }
		public BarItemPaintStyle PaintStyle { get; private set; }
	}

	/// <summary>The designer links of a bar or sub-menu; AddRange creates the links, Reset goes back to them.</summary>
	public class LinksInfo
	{
		private readonly List<LinkPersistInfo> _infos = new List<LinkPersistInfo>();
		private readonly LinkList _list;

		internal LinksInfo(LinkList list) { _list = list; }

		public int Count { get { return _infos.Count; } }

		public void AddRange(LinkPersistInfo[] infos)
		{
			_infos.AddRange(infos);
			foreach (LinkPersistInfo info in infos)
				Add(info);
		}

		private void Add(LinkPersistInfo info)
		{
			BarItemLink link = _list.Insert(_list.Links.Count, info.Item, info.BeginGroup);
			// Of the BarLinkUserDefines flags, only PaintStyle takes effect in this stub, while in
			// DevExpress the Caption, Glyph and Width flags let a link override the item's own
			// caption, image and width.
			if ((info.UserDefine & BarLinkUserDefines.PaintStyle) != 0)
				link.PaintStyle = info.PaintStyle;
		}

		internal void Reset()
		{
			_list.Clear();
			foreach (LinkPersistInfo info in _infos)
				Add(info);
		}
	}

	/// <summary>The links of one owner (Bar, BarSubItem or PopupMenu) and how they become ToolStripItems.</summary>
	internal sealed class LinkList
	{
		internal readonly List<BarItemLink> Links = new List<BarItemLink>();
		internal readonly object Owner;
		internal readonly BarItemLinkCollection Collection;
		internal event EventHandler Changed;
		internal event EventHandler ViewUpdated;
		internal Action<BarItemLink> Added;

		internal LinkList(object owner)
		{
			Owner = owner;
			Collection = new BarItemLinkCollection(Links);
		}

		internal BarManager Manager
		{
			get
			{
				if (Owner is Bar)
					return ((Bar)Owner).Manager;
				if (Owner is PopupMenu)
					return ((PopupMenu)Owner).Manager;
				return ((BarItem)Owner).Manager;
			}
		}

		internal int IndexOf(BarItemLink link)
		{
			int i = Links.IndexOf(link);
			return i < 0 ? Links.Count : i;
		}

		internal BarItemLink Insert(int index, BarItem item, bool beginGroup)
		{
			BarItemLink link = item.CreateLink();
			link.SetBeginGroup(beginGroup);
			link.List = this;
			Links.Insert(Math.Max(0, Math.Min(index, Links.Count)), link);
			item.Links.Add(link);
			OnChanged();
			if (Added != null)
				Added(link);
			return link;
		}

		internal void Remove(BarItemLink link)
		{
			if (link == null || !Links.Remove(link))
				return;
			Detach(link);
			OnChanged();
		}

		internal void Clear()
		{
			foreach (BarItemLink link in Links)
				Detach(link);
			Links.Clear();
			OnChanged();
		}

		private static void Detach(BarItemLink link)
		{
			link.Item.Links.Remove(link);
			link.List = null;
			link.View = null;
		}

		internal void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		internal void OnViewUpdated()
		{
			if (ViewUpdated != null)
				ViewUpdated(this, EventArgs.Empty);
		}

		/// <summary>Replaces target's items with fresh views of the links, a separator before each group.</summary>
		internal void Build(ToolStrip owner, ViewKind kind)
		{
			ToolStripItemCollection target = owner.Items;
			ToolStripItem[] old = new ToolStripItem[target.Count];
			target.CopyTo(old, 0);
			target.Clear();
			foreach (ToolStripItem v in old)
			{
				BarItemLink link = v.Tag as BarItemLink;
				if (link != null && link.View == v)
					link.View = null;
			}
			// Disposed later: the rebuild may run inside an event of an old item.
			MethodInvoker dispose = delegate
			{
				foreach (ToolStripItem v in old)
					v.Dispose();
			};
			if (owner.IsHandleCreated)
				owner.BeginInvoke(dispose);
			else
				dispose();
			foreach (BarItemLink link in Links)
			{
				if (link.BeginGroup && target.Count > 0)
					target.Add(new ToolStripSeparator());
				target.Add(link.CreateView(kind));
				link.UpdateView();
			}
		}
	}
}
