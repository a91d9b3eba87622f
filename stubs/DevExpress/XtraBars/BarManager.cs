// Stand-in for DevExpress.XtraBars BarManager, Bar, BarDockControl and PopupMenu of the
// DevExpress WinForms suite: bars become a MenuStrip, ToolStrips and a StatusStrip placed in
// the BarDockControls of the manager's Form.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Utils;
using DevExpress.XtraBars.Customization;
using DevExpress.XtraBars.Localization;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// A manager turns its bars into a MenuStrip, a StatusStrip or ToolStrips once it has a Form
	/// and is outside BeginInit and EndInit. LayoutBars then creates four BarDockControls, docks
	/// them to the form's sides and puts each bar's strip in the one matching its DockStyle, where
	/// OnLayout stacks strips by DockRow and then DockCol. The layout here ignores OptionsBar,
	/// CanDockStyle and FloatLocation, which DevExpress honours. SaveToXml and RestoreFromXml use
	/// an XML layout of this stub's own.
	/// </summary>
	public class OptionsBar
	{
		public bool AllowQuickCustomization { get; set; }
		public bool DrawDragBorder { get; set; }
		public bool MultiLine { get; set; }
		public bool UseWholeRow { get; set; }
	}

	/// <summary>A toolbar, the main menu or the status bar of a BarManager.</summary>
	public class Bar : Component
	{
		internal readonly LinkList LinkList;
		private readonly LinksInfo _linksPersistInfo;
		private readonly OptionsBar _optionsBar = new OptionsBar();
		private string _text = "";
		private int _dockCol, _dockRow;
		private BarDockStyle _dockStyle = BarDockStyle.Top;
		internal BarManager Manager;
		internal ToolStrip Strip;

		public Bar()
		{
			LinkList = new LinkList(this);
			_linksPersistInfo = new LinksInfo(LinkList);
			LinkList.Changed += delegate { Rebuild(); };
			LinkList.ViewUpdated += delegate { Relayout(); };
			LinkList.Added = delegate(BarItemLink link)
			{
				if (LinkAdded != null)
					LinkAdded(this, new LinkEventArgs(link));
			};
		}

		public string BarName { get; set; }
		public BarCanDockStyle CanDockStyle { get; set; }
		public Point FloatLocation { get; set; }
		public OptionsBar OptionsBar { get { return _optionsBar; } }
		public LinksInfo LinksPersistInfo { get { return _linksPersistInfo; } }
		public BarItemLinkCollection ItemLinks { get { return LinkList.Collection; } }

		public string Text
		{
			get { return _text; }
			set
			{
				_text = value ?? "";
				if (Strip != null)
					Strip.Text = _text;
			}
		}

		public int DockCol { get { return _dockCol; } set { _dockCol = value; Replace(); } }
		public int DockRow { get { return _dockRow; } set { _dockRow = value; Replace(); } }
		public BarDockStyle DockStyle { get { return _dockStyle; } set { _dockStyle = value; Replace(); } }

		/// <summary>Raised for every link added to this bar.</summary>
		public event LinkEventHandler LinkAdded;

		public BarItemLink AddItem(BarItem item) { return LinkList.Insert(LinkList.Links.Count, item, false); }
		public BarItemLink InsertItem(BarItemLink beforeLink, BarItem item) { return LinkList.Insert(LinkList.IndexOf(beforeLink), item, false); }
		public void RemoveLink(BarItemLink link) { LinkList.Remove(link); }

		/// <summary>Puts back the links the bar was designed with.</summary>
		public void Reset() { _linksPersistInfo.Reset(); }

		internal ViewKind Kind
		{
			get
			{
				if (Manager != null && Manager.MainMenu == this)
					return ViewKind.Menu;
				return Manager != null && Manager.StatusBar == this ? ViewKind.Status : ViewKind.Tool;
			}
		}

		internal ToolStrip EnsureStrip()
		{
			if (Strip == null)
			{
				ViewKind kind = Kind;
				if (kind == ViewKind.Menu)
					Strip = new MenuStrip();
				else if (kind == ViewKind.Status)
					Strip = new StatusStrip();
				else
					Strip = new ToolStrip();
				Strip.AutoSize = false;
				Strip.Dock = System.Windows.Forms.DockStyle.None;
				Strip.Text = _text;
				Strip.Tag = this;
				Strip.ShowItemToolTips = Manager == null || Manager.ShowToolTips;
				Strip.RenderMode = Manager != null ? Manager.GetController().RenderMode : ToolStripRenderMode.ManagerRenderMode;
				LinkList.Build(Strip, kind);
			}
			return Strip;
		}

		private void Rebuild()
		{
			if (Strip != null)
			{
				LinkList.Build(Strip, Kind);
				Relayout();
			}
		}

		private void Relayout()
		{
			if (Strip != null && Strip.Parent != null)
				Strip.Parent.PerformLayout();
		}

		private void Replace()
		{
			if (Strip != null && Manager != null)
				Manager.LayoutBars();
		}
	}

	/// <summary>One side of the form where bars dock; stacks its bars in rows (DockRow) and columns (DockCol).</summary>
	public class BarDockControl : Panel
	{
		private readonly AppearanceObject _appearance = new AppearanceObject();

		public BarDockControl()
		{
			TabStop = false;
			CausesValidation = false;
		}

		public AppearanceObject Appearance { get { return _appearance; } }

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			bool vertical = Dock == DockStyle.Left || Dock == DockStyle.Right;
			SortedDictionary<int, List<ToolStrip>> rows = new SortedDictionary<int, List<ToolStrip>>();
			foreach (Control c in Controls)
			{
				ToolStrip s = c as ToolStrip;
				Bar bar = s != null ? s.Tag as Bar : null;
				if (bar == null)
					continue;
				s.LayoutStyle = vertical ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.HorizontalStackWithOverflow;
				if (s is MenuStrip || s is StatusStrip)
					s.LayoutStyle = s is StatusStrip ? ToolStripLayoutStyle.Table : ToolStripLayoutStyle.Flow;
				List<ToolStrip> row;
				if (!rows.TryGetValue(bar.DockRow, out row))
					rows[bar.DockRow] = row = new List<ToolStrip>();
				row.Add(s);
			}
			int pos = 0;
			int room = Math.Max(1, vertical ? Height : Width);
			foreach (List<ToolStrip> row in rows.Values)
			{
				row.Sort(delegate(ToolStrip a, ToolStrip b) { return ((Bar)a.Tag).DockCol.CompareTo(((Bar)b.Tag).DockCol); });
				// A row wider than the side wraps onto further lines.
				int along = 0, thick = 0;
				foreach (ToolStrip s in row)
				{
					Size p = s.GetPreferredSize(Size.Empty);
					int len = row.Count == 1 ? room : Math.Min(room, vertical ? p.Height : p.Width);
					if (along > 0 && along + len > room)
					{
						pos += thick;
						along = thick = 0;
					}
					int t = vertical ? p.Width : p.Height;
					if (vertical)
						s.SetBounds(pos, along, t, len);
					else
						s.SetBounds(along, pos, len, t);
					thick = Math.Max(thick, t);
					along += len;
				}
				pos += thick;
			}
			if (vertical && Width != pos)
				Width = pos;
			else if (!vertical && Height != pos)
				Height = pos;
		}
	}

	/// <summary>Context menu made of bar item links.</summary>
	public class PopupMenu : Component
	{
		internal readonly LinkList LinkList;
		private ContextMenuStrip _strip;

		public PopupMenu()
		{
			LinkList = new LinkList(this);
		}

		public BarManager Manager { get; set; }
		public BarItemLinkCollection ItemLinks { get { return LinkList.Collection; } }

		public event CancelEventHandler BeforePopup;
		public event EventHandler CloseUp;

		public BarItemLink AddItem(BarItem item) { return LinkList.Insert(LinkList.Links.Count, item, false); }
		public BarItemLink InsertItem(BarItemLink beforeLink, BarItem item) { return LinkList.Insert(LinkList.IndexOf(beforeLink), item, false); }
		public void ClearLinks() { LinkList.Clear(); }

		/// <summary>Opens the menu at a screen point unless BeforePopup cancels.</summary>
		public void ShowPopup(Point screenPoint)
		{
			CancelEventArgs e = new CancelEventArgs();
			if (BeforePopup != null)
				BeforePopup(this, e);
			if (e.Cancel)
				return;
			if (_strip == null)
			{
				_strip = new ContextMenuStrip();
				_strip.Closed += delegate
				{
					if (CloseUp != null)
						CloseUp(this, EventArgs.Empty);
				};
			}
			LinkList.Build(_strip, ViewKind.Menu);
			_strip.Show(screenPoint);
		}
	}

	/// <summary>Paint style shared by the manager's bars; "Office2000" draws them the system way.</summary>
	public class BarAndDockingController : Component
	{
		private readonly BarManager _manager;
		private string _paintStyleName = "Default";

		internal BarAndDockingController(BarManager manager) { _manager = manager; }

		public string PaintStyleName
		{
			get { return _paintStyleName; }
			set
			{
				_paintStyleName = value ?? "Default";
				ResetStyleDefaults();
				if (Changed != null)
					Changed(this, EventArgs.Empty);
			}
		}

		public event EventHandler Changed;

		internal ToolStripRenderMode RenderMode
		{
			// Only Office2000 maps to the system renderer. Every other name, such as Skin or
			// Office2003, gets the same Professional renderer, while DevExpress draws each paint
			// style its own way.
			get { return _paintStyleName == "Office2000" ? ToolStripRenderMode.System : ToolStripRenderMode.Professional; }
		}

		/// <summary>Re-applies the paint style to every bar.</summary>
		public void ResetStyleDefaults()
		{
			foreach (Bar bar in _manager.Bars)
			{
				if (bar.Strip != null)
					bar.Strip.RenderMode = RenderMode;
			}
		}
	}

	public class BarCollection : Collection<Bar>
	{
		private readonly BarManager _manager;
		internal BarCollection(BarManager manager) { _manager = manager; }

		public void AddRange(Bar[] bars)
		{
			foreach (Bar bar in bars)
				Add(bar);
		}

		protected override void InsertItem(int index, Bar item)
		{
			base.InsertItem(index, item);
			item.Manager = _manager;
			_manager.LayoutBars();
		}

		/// <summary>The bar with this BarName, or null.</summary>
		internal Bar Find(string name)
		{
			foreach (Bar bar in this)
			{
				if (bar.BarName == name)
					return bar;
			}
			return null;
		}
	}

	public class BarItems : Collection<BarItem>
	{
		private readonly BarManager _manager;
		internal BarItems(BarManager manager) { _manager = manager; }

		public void AddRange(BarItem[] items)
		{
			foreach (BarItem item in items)
				Add(item);
		}

		protected override void InsertItem(int index, BarItem item)
		{
			if (Contains(item))
				return;
			base.InsertItem(index, item);
			item.Manager = _manager;
			if (item.Id < 0)
				item.Id = _manager.GetNewItemId();
			item.Update();
		}
	}

	public class BarManager : Component, ISupportInitialize
	{
		private readonly BarCollection _bars;
		private readonly BarItems _items;
		private readonly Collection<BarDockControl> _dockControls = new Collection<BarDockControl>();
		private readonly BarAndDockingController _controller;
		private Control _form;
		private Bar _mainMenu, _statusBar;
		private int _initCount;

		public BarManager()
		{
			_bars = new BarCollection(this);
			_items = new BarItems(this);
			_controller = new BarAndDockingController(this);
			ShowToolTips = true;
		}

		public BarCollection Bars { get { return _bars; } }
		public BarItems Items { get { return _items; } }
		public Collection<BarDockControl> DockControls { get { return _dockControls; } }
		/// <summary>An ImageList whose images the items show by ImageIndex.</summary>
		public object Images { get; set; }
		public int MaxItemId { get; set; }
		public DevExpress.XtraBars.Docking.DockManager DockManager { get; set; }
		public Bar MainMenu { get { return _mainMenu; } set { _mainMenu = value; LayoutBars(); } }
		public Bar StatusBar { get { return _statusBar; } set { _statusBar = value; LayoutBars(); } }
		internal bool ShowToolTips { get; set; }

		/// <summary>The form (or control) whose BarDockControls hold the bars.</summary>
		public Control Form
		{
			get { return _form; }
			set { _form = value; LayoutBars(); }
		}

		public int GetNewItemId() { return MaxItemId++; }

		public BarAndDockingController GetController() { return _controller; }

		public void BeginInit() { _initCount++; }

		public void EndInit()
		{
			if (_initCount > 0 && --_initCount == 0)
				LayoutBars();
		}

		/// <summary>Builds every bar now.</summary>
		public void ForceInitialize()
		{
			int saved = _initCount;
			_initCount = 0;
			LayoutBars();
			_initCount = saved;
		}

		/// <summary>Opens the customization control of BarLocalizer.Active in a dialog.</summary>
		public void Customize()
		{
			CustomizationControl ctrl = BarLocalizer.Active.CreateControl();
			ctrl.Manager = this;
			using (Form form = new Form())
			{
				form.Text = BarLocalizer.Active.GetLocalizedString(BarString.PropertiesForm);
				form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
				form.ShowInTaskbar = false;
				form.StartPosition = FormStartPosition.CenterParent;
				form.ClientSize = ctrl.Size;
				form.Controls.Add(ctrl);
				Form owner = _form != null ? _form.FindForm() : null;
				form.ShowDialog(owner);
			}
		}

		internal void LayoutBars()
		{
			if (_initCount > 0 || _form == null)
				return;
			EnsureDockControls();
			foreach (Bar bar in _bars)
			{
				ToolStrip s = bar.EnsureStrip();
				BarDockControl dc = DockControlFor(bar.DockStyle);
				if (dc != null && s.Parent != dc)
					dc.Controls.Add(s);
				if (bar == _mainMenu && _form is Form)
					((Form)_form).MainMenuStrip = s as MenuStrip;
			}
			foreach (BarDockControl dc in _dockControls)
				dc.PerformLayout();
		}

		private void EnsureDockControls()
		{
			DockStyle[] sides = { DockStyle.Top, DockStyle.Bottom, DockStyle.Left, DockStyle.Right };
			if (_dockControls.Count == 0)
			{
				foreach (DockStyle side in sides)
					_dockControls.Add(new BarDockControl());
			}
			int next = 0;
			foreach (BarDockControl dc in _dockControls)
			{
				while (dc.Dock == DockStyle.None && next < sides.Length)
				{
					DockStyle side = sides[next++];
					if (DockControlFor(side) == null)
						dc.Dock = side;
				}
				if (dc.Parent == null)
					_form.Controls.Add(dc);
			}
		}

		private BarDockControl DockControlFor(BarDockStyle style)
		{
			// Floating (None) and Standalone bars find no dock control here, so their strips are
			// built but never placed on the form. DevExpress floats the former and puts the latter
			// in a StandaloneBarDockControl.
			DockStyle side = style == BarDockStyle.Bottom ? DockStyle.Bottom : style == BarDockStyle.Left ? DockStyle.Left
				: style == BarDockStyle.Right ? DockStyle.Right : style == BarDockStyle.Top ? DockStyle.Top : DockStyle.None;
			return DockControlFor(side);
		}

		private BarDockControl DockControlFor(DockStyle side)
		{
			foreach (BarDockControl dc in _dockControls)
			{
				if (side != DockStyle.None && dc.Dock == side)
					return dc;
			}
			return null;
		}

		/// <summary>Writes the bars (dock place and links) and the links of their sub-menus to an XML file.</summary>
		public void SaveToXml(string fileName)
		{
			// The file holds only dock places and links, in an element layout of this stub's own.
			// It is not the layout DevExpress writes, so a DevExpress layout file restores nothing
			// here.
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("BarManager");
			doc.AppendChild(root);
			List<BarSubItem> subs = new List<BarSubItem>();
			foreach (Bar bar in _bars)
			{
				XmlElement e = doc.CreateElement("Bar");
				e.SetAttribute("Name", bar.BarName ?? "");
				e.SetAttribute("DockStyle", bar.DockStyle.ToString());
				e.SetAttribute("DockRow", bar.DockRow.ToString(CultureInfo.InvariantCulture));
				e.SetAttribute("DockCol", bar.DockCol.ToString(CultureInfo.InvariantCulture));
				WriteLinks(e, bar.LinkList, subs);
				root.AppendChild(e);
			}
			for (int i = 0; i < subs.Count; i++)
			{
				XmlElement e = doc.CreateElement("SubItem");
				e.SetAttribute("Id", subs[i].Id.ToString(CultureInfo.InvariantCulture));
				WriteLinks(e, subs[i].LinkList, subs);
				root.AppendChild(e);
			}
			doc.Save(fileName);
		}

		private static void WriteLinks(XmlElement parent, LinkList list, List<BarSubItem> subs)
		{
			foreach (BarItemLink link in list.Links)
			{
				XmlElement e = parent.OwnerDocument.CreateElement("Link");
				e.SetAttribute("Id", link.Item.Id.ToString(CultureInfo.InvariantCulture));
				e.SetAttribute("Name", link.Item.Name ?? "");
				e.SetAttribute("BeginGroup", link.BeginGroup ? "true" : "false");
				e.SetAttribute("PaintStyle", link.PaintStyle.ToString());
				parent.AppendChild(e);
				BarSubItem sub = link.Item as BarSubItem;
				if (sub != null && !subs.Contains(sub))
					subs.Add(sub);
			}
		}

		/// <summary>Reads a file written by SaveToXml and re-creates the links of the bars and sub-menus it names.</summary>
		public void RestoreFromXml(string fileName)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(fileName);
			foreach (XmlElement e in doc.DocumentElement.SelectNodes("Bar"))
			{
				Bar bar = _bars.Find(e.GetAttribute("Name"));
				if (bar == null)
					continue;
				bar.DockStyle = (BarDockStyle)Enum.Parse(typeof(BarDockStyle), e.GetAttribute("DockStyle"));
				bar.DockRow = int.Parse(e.GetAttribute("DockRow"), CultureInfo.InvariantCulture);
				bar.DockCol = int.Parse(e.GetAttribute("DockCol"), CultureInfo.InvariantCulture);
				ReadLinks(e, bar.LinkList);
			}
			foreach (XmlElement e in doc.DocumentElement.SelectNodes("SubItem"))
			{
				BarSubItem sub = FindItem(e.GetAttribute("Id"), null) as BarSubItem;
				if (sub != null)
					ReadLinks(e, sub.LinkList);
			}
			LayoutBars();
		}

		private void ReadLinks(XmlElement parent, LinkList list)
		{
			list.Clear();
			foreach (XmlElement e in parent.SelectNodes("Link"))
			{
				BarItem item = FindItem(e.GetAttribute("Id"), e.GetAttribute("Name"));
				if (item == null)
					continue;
				BarItemLink link = list.Insert(list.Links.Count, item, e.GetAttribute("BeginGroup") == "true");
				link.PaintStyle = (BarItemPaintStyle)Enum.Parse(typeof(BarItemPaintStyle), e.GetAttribute("PaintStyle"));
			}
		}

		private BarItem FindItem(string id, string name)
		{
			foreach (BarItem item in _items)
			{
				if (item.Id.ToString(CultureInfo.InvariantCulture) == id && (string.IsNullOrEmpty(name) || name == item.Name))
					return item;
			}
			return null;
		}
	}
}
