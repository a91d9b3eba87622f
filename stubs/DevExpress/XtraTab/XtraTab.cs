// Stand-in for DevExpress.XtraTab of the DevExpress WinForms suite, built on TabControl: typed
// page collection with Move, page-changed event, hit info and a close button on the active tab.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTab.ViewInfo;

namespace DevExpress.XtraTab.ViewInfo
{
	public class BaseTabPageViewInfo
	{
		internal BaseTabPageViewInfo(Rectangle bounds) { Bounds = bounds; }
		/// <summary>The page's header rectangle in the tab control.</summary>
		public Rectangle Bounds { get; private set; }
	}

	public class XtraTabHitInfo
	{
		internal XtraTabHitInfo(XtraTabPage page, Point hitPoint) { Page = page; HitPoint = hitPoint; }
		/// <summary>The page whose header is under the point, or null.</summary>
		public XtraTabPage Page { get; private set; }
		public Point HitPoint { get; private set; }
	}
}

namespace DevExpress.XtraTab
{
	public class TabPageChangedEventArgs : EventArgs
	{
		public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
		public XtraTabPage PrevPage { get; private set; }
		public XtraTabPage Page { get; private set; }
	}
	public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

	public class XtraTabPage : TabPage
	{
		/// <summary>The tab control holding this page.</summary>
		public XtraTabControl TabControl { get { return Parent as XtraTabControl; } }

		protected BaseTabPageViewInfo PageViewInfo
		{
			get
			{
				XtraTabControl tc = TabControl;
				int i = tc != null ? tc.TabPages.IndexOf(this) : -1;
				return new BaseTabPageViewInfo(i >= 0 ? tc.GetTabRect(i) : Rectangle.Empty);
			}
		}
	}

	/// <summary>The pages of an XtraTabControl, kept in the base TabControl's page list.</summary>
	public class XtraTabPageCollection : IEnumerable
	{
		private readonly XtraTabControl _owner;

		internal XtraTabPageCollection(XtraTabControl owner) { _owner = owner; }

		private TabControl.TabPageCollection Pages { get { return ((TabControl)_owner).TabPages; } }

		public int Count { get { return Pages.Count; } }
		public XtraTabPage this[int index] { get { return (XtraTabPage)Pages[index]; } }
		public int IndexOf(XtraTabPage page) { return Pages.IndexOf(page); }
		public IEnumerator GetEnumerator() { return new ArrayList(Pages).GetEnumerator(); }

		/// <summary>Adds a page unless it is already there (adding it to Controls adds it too).</summary>
		public XtraTabPage Add(XtraTabPage page)
		{
			if (!Pages.Contains(page))
				Pages.Add(page);
			if (_owner.PendingPage == page)
				_owner.SelectedTabPage = page;
			return page;
		}

		public void AddRange(XtraTabPage[] pages)
		{
			foreach (XtraTabPage page in pages)
				Add(page);
		}

		public void Remove(XtraTabPage page)
		{
			if (page != null && Pages.Contains(page))
				Pages.Remove(page);
		}

		public void Clear() { Pages.Clear(); }

		/// <summary>Moves page so it stands before the page now at newIndex (at the end for Count).</summary>
		public void Move(int newIndex, XtraTabPage page)
		{
			int old = Pages.IndexOf(page);
			if (old < 0)
				return;
			if (newIndex > old)
				newIndex--;
			newIndex = Math.Max(0, Math.Min(newIndex, Pages.Count - 1));
			if (newIndex == old)
				return;
			_owner.MovePage(page, newIndex);
		}
	}

	public class XtraTabControl : TabControl, ISupportInitialize
	{
		private const int CloseSize = 10;
		private readonly XtraTabPageCollection _pages;
		private XtraTabPage _current;
		private int _silent;
		private EventHandler _closeButtonClick;
		internal XtraTabPage PendingPage;

		public XtraTabControl()
		{
			_pages = new XtraTabPageCollection(this);
		}

		public new XtraTabPageCollection TabPages { get { return _pages; } }

		public XtraTabPage SelectedTabPage
		{
			// Read by index: while the pages are being cleared Mono's SelectedTab indexes past the end.
			get { return SelectedIndex >= 0 && SelectedIndex < base.TabPages.Count ? base.TabPages[SelectedIndex] as XtraTabPage : null; }
			set
			{
				// A page not added yet is selected when it is added.
				PendingPage = value;
				if (value != null && base.TabPages.Contains(value))
				{
					PendingPage = null;
					SelectedTab = value;
				}
			}
		}

		public int SelectedTabPageIndex
		{
			get { return SelectedIndex; }
			set { SelectedIndex = value; }
		}

		public event TabPageChangedEventHandler SelectedPageChanged;

		/// <summary>Raised by the close glyph drawn on the active tab; the glyph shows while someone listens.</summary>
		public event EventHandler CloseButtonClick
		{
			add
			{
				_closeButtonClick += value;
				DrawMode = TabDrawMode.OwnerDrawFixed;
				Padding = new Point(6 + CloseSize, 3);
			}
			remove { _closeButtonClick -= value; }
		}

		public XtraTabHitInfo CalcHitInfo(Point pt)
		{
			for (int i = 0; i < base.TabPages.Count; i++)
			{
				if (GetTabRect(i).Contains(pt))
					return new XtraTabHitInfo((XtraTabPage)base.TabPages[i], pt);
			}
			return new XtraTabHitInfo(null, pt);
		}

		public void BeginInit() { }
		public void EndInit() { }

		internal void MovePage(XtraTabPage page, int index)
		{
			XtraTabPage sel = SelectedTabPage;
			_silent++;
			try
			{
				base.TabPages.Remove(page);
				base.TabPages.Insert(index, page);
				if (sel != null)
					SelectedTab = sel;
			}
			finally
			{
				_silent--;
			}
			_current = SelectedTabPage;
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			if (_silent > 0)
				return;
			XtraTabPage prev = _current;
			_current = SelectedTabPage;
			if (prev != _current && SelectedPageChanged != null)
				SelectedPageChanged(this, new TabPageChangedEventArgs(prev, _current));
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			// Removing the last page leaves no selection and raises no index change.
			if (_silent == 0 && e.Control == _current && !base.TabPages.Contains(_current) && SelectedTabPage == null)
			{
				XtraTabPage prev = _current;
				_current = null;
				if (SelectedPageChanged != null)
					SelectedPageChanged(this, new TabPageChangedEventArgs(prev, null));
			}
		}

		private Rectangle CloseRect(int index)
		{
			Rectangle r = GetTabRect(index);
			return new Rectangle(r.Right - CloseSize - 4, r.Top + (r.Height - CloseSize) / 2, CloseSize, CloseSize);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			base.OnDrawItem(e);
			if (e.Index < 0 || e.Index >= base.TabPages.Count)
				return;
			Rectangle r = e.Bounds;
			bool selected = e.Index == SelectedIndex;
			TextRenderer.DrawText(e.Graphics, base.TabPages[e.Index].Text, Font,
				new Rectangle(r.Left + 2, r.Top, r.Width - CloseSize - 6, r.Height), ForeColor,
				TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
			if (selected)
			{
				Rectangle c = CloseRect(e.Index);
				e.Graphics.DrawLine(SystemPens.ControlText, c.Left + 1, c.Top + 1, c.Right - 2, c.Bottom - 2);
				e.Graphics.DrawLine(SystemPens.ControlText, c.Left + 1, c.Bottom - 2, c.Right - 2, c.Top + 1);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (_closeButtonClick != null && e.Button == MouseButtons.Left && SelectedIndex >= 0
				&& CloseRect(SelectedIndex).Contains(e.Location))
			{
				_closeButtonClick(this, EventArgs.Empty);
				return;
			}
			base.OnMouseDown(e);
		}
	}
}
