// Stand-in for DevExpress.XtraBars.Docking of the DevExpress WinForms suite: dock panels docked
// to the sides of a host control (with splitters), floating in their own forms, grouped side by
// side or as tabs in container panels, and closed; the layout is saved as XML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace DevExpress.XtraBars.Docking
{
	public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }
	public enum DockVisibility { Visible, Hidden, AutoHide }

	public class DockPanelEventArgs : EventArgs
	{
		public DockPanelEventArgs(DockPanel panel) { Panel = panel; }
		public DockPanel Panel { get; private set; }
	}
	public delegate void DockPanelEventHandler(object sender, DockPanelEventArgs e);

	public class DockPanelCancelEventArgs : DockPanelEventArgs
	{
		public DockPanelCancelEventArgs(DockPanel panel) : base(panel) { }
		public bool Cancel { get; set; }
	}
	public delegate void DockPanelCancelEventHandler(object sender, DockPanelCancelEventArgs e);

	public class ActivePanelChangedEventArgs : DockPanelEventArgs
	{
		public ActivePanelChangedEventArgs(DockPanel panel, DockPanel oldPanel) : base(panel) { OldPanel = oldPanel; }
		public DockPanel OldPanel { get; private set; }
	}
	public delegate void ActivePanelChangedEventHandler(object sender, ActivePanelChangedEventArgs e);

	public class EndDockingEventArgs : DockPanelEventArgs
	{
		public EndDockingEventArgs(DockPanel panel) : base(panel) { }
	}
	public delegate void EndDockingEventHandler(object sender, EndDockingEventArgs e);

	public class StartSizingEventArgs : DockPanelCancelEventArgs
	{
		public StartSizingEventArgs(DockPanel panel) : base(panel) { }
	}
	public delegate void StartSizingEventHandler(object sender, StartSizingEventArgs e);

	/// <summary>The client area of a dock panel, where its control goes.</summary>
	public class ControlContainer : Panel
	{
	}

	/// <summary>The window of a floating panel; closing it closes the panel.</summary>
	public class FloatForm : Form
	{
		internal FloatForm(DockPanel panel)
		{
			// Sizable, as the program makes it: Mono gives a tool window an X window of its whole size, read back as the client size once Sizable.
			FormBorderStyle = FormBorderStyle.Sizable;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Text = panel.Text;
			ResizeBegin += delegate
			{
				if (panel.DockManager != null)
					panel.DockManager.RaiseStartSizing(panel);
			};
			ResizeEnd += delegate
			{
				panel.FloatLocation = Location;
				panel.FloatSize = ClientSize;
			};
			Activated += delegate
			{
				if (panel.DockManager != null && (panel.DockManager.ActivePanel == null || panel.DockManager.ActivePanel.RootPanel != panel))
					panel.DockManager.ActivePanel = panel.FirstLeaf;
			};
			FormClosing += delegate(object s, FormClosingEventArgs e)
			{
				if (e.CloseReason == CloseReason.UserClosing)
				{
					e.Cancel = true;
					panel.Close();
				}
			};
		}

		/// <summary>Shown (again, e.g. as its workspace's tab is chosen), the window comes to the front.</summary>
		protected override void SetVisibleCore(bool value)
		{
			base.SetVisibleCore(value);
			if (value)
				BringToFront();
		}
	}

	/// <summary>A dockable window; container panels (Text "DockPanel") group other panels.</summary>
	public class DockPanel : Panel
	{
		private readonly Panel _caption = new Panel();
		private readonly Label _captionText = new Label();
		private ControlContainer _container;
		private Panel _childHost;
		private TabControl _tabs;
		internal readonly List<DockPanel> Children = new List<DockPanel>();
		private DockingStyle _dock = DockingStyle.Float;
		private DockingStyle _lastDock = DockingStyle.Left;
		private DockVisibility _visibility = DockVisibility.Visible;
		private FloatForm _floatForm;
		private Splitter _splitter;
		private Size _floatSize;
		internal bool Tabbed;

		internal DockPanel(DockManager manager, Guid id, bool isContainer)
		{
			DockManager = manager;
			ID = id;
			FloatSize = new Size(200, 200);
			base.Text = "DockPanel";
			if (isContainer)
			{
				_childHost = new Panel();
				_childHost.Dock = System.Windows.Forms.DockStyle.Fill;
				_childHost.Layout += delegate { ArrangeChildren(); };
				Controls.Add(_childHost);
				return;
			}
			_container = new ControlContainer();
			_container.Dock = System.Windows.Forms.DockStyle.Fill;
			Controls.Add(_container);
			_caption.Dock = System.Windows.Forms.DockStyle.Top;
			_caption.Height = 20;
			_caption.BackColor = SystemColors.InactiveCaption;
			_captionText.Dock = System.Windows.Forms.DockStyle.Fill;
			_captionText.TextAlign = ContentAlignment.MiddleLeft;
			_captionText.ForeColor = SystemColors.InactiveCaptionText;
			_captionText.Text = base.Text;
			Label close = new Label();
			close.Text = "\u00d7";
			close.Width = 18;
			close.Dock = System.Windows.Forms.DockStyle.Right;
			close.TextAlign = ContentAlignment.MiddleCenter;
			close.Click += delegate { Close(); };
			Label menu = new Label();
			menu.Text = "\u25be";
			menu.Width = 16;
			menu.Dock = System.Windows.Forms.DockStyle.Right;
			menu.TextAlign = ContentAlignment.MiddleCenter;
			menu.Click += delegate { ShowCaptionMenu(menu, new Point(0, menu.Height)); };
			_caption.Controls.Add(_captionText);
			_caption.Controls.Add(menu);
			_caption.Controls.Add(close);
			_captionText.MouseDown += delegate(object s, MouseEventArgs e)
			{
				if (DockManager != null)
					DockManager.ActivePanel = this;
				if (e.Button == MouseButtons.Right)
					ShowCaptionMenu(_captionText, e.Location);
			};
			_captionText.DoubleClick += delegate
			{
				if (_dock == DockingStyle.Float && ParentPanel == null)
					DockTo(_lastDock, -1);
				else
					MakeFloat();
			};
			Controls.Add(_caption);
		}

		public Guid ID { get; internal set; }
		public DockManager DockManager { get; internal set; }
		/// <summary>The client size of the panel's window when it floats; setting it resizes that window.</summary>
		public Size FloatSize
		{
			get { return _floatSize; }
			set
			{
				_floatSize = value;
				if (_floatForm != null && _floatForm.ClientSize != value)
					_floatForm.ClientSize = value;
			}
		}
		public Point FloatLocation { get; set; }
		/// <summary>The container panel holding this one, or null.</summary>
		public DockPanel ParentPanel { get; internal set; }
		/// <summary>The client area for the panel's control; null for container panels.</summary>
		public ControlContainer ControlContainer { get { return _container; } }
		/// <summary>The window of a floating panel, or null.</summary>
		public Form FloatForm { get { return _floatForm; } }
		public bool IsTab { get { return ParentPanel != null && ParentPanel.Tabbed; } }

		/// <summary>Where the panel is: floating, docked to a side or the rest (Fill) of the host; Fill inside a container.</summary>
		public new DockingStyle Dock { get { return _dock; } }

		public DockVisibility Visibility
		{
			get { return _visibility; }
			set
			{
				_visibility = value;
				// AutoHide is handled here just like Hidden: the panel, its splitter and any float
				// window are simply hidden. DevExpress instead collapses an auto-hidden panel to a
				// tab on the host's edge, and the panel slides out from that tab.
				bool show = value == DockVisibility.Visible;
				if (_floatForm != null)
				{
					if (show)
						ShowFloatForm();
					else
						_floatForm.Hide();
				}
				base.Visible = show;
				if (_splitter != null)
					_splitter.Visible = show;
				if (ParentPanel != null)
					ParentPanel.ArrangeChildren();
			}
		}

		/// <summary>The tab shown in a tabbed container, or the child last activated.</summary>
		public DockPanel ActiveChild
		{
			get
			{
				if (_tabs != null && _tabs.SelectedIndex >= 0 && _tabs.SelectedIndex < Children.Count)
					return Children[_tabs.SelectedIndex];
				return Children.Count > 0 ? Children[0] : null;
			}
			set
			{
				int i = Children.IndexOf(value);
				if (i >= 0 && _tabs != null && i < _tabs.TabPages.Count)
					_tabs.SelectedIndex = i;
			}
		}

		internal DockPanel RootPanel { get { return ParentPanel != null ? ParentPanel.RootPanel : this; } }
		internal DockPanel FirstLeaf { get { return Children.Count > 0 ? ActiveChild.FirstLeaf : this; } }
		internal bool IsContainer { get { return _childHost != null; } }

		public new void Show()
		{
			Visibility = DockVisibility.Visible;
			if (ParentPanel != null)
				ParentPanel.ActiveChild = this;
		}

		/// <summary>Raises ClosingPanel; unless cancelled the panel is hidden.</summary>
		public void Close()
		{
			DockPanelCancelEventArgs e = new DockPanelCancelEventArgs(this);
			if (ClosingPanel != null)
				ClosingPanel(this, e);
			if (e.Cancel || IsDisposed || DockManager == null)
				return;
			// Only ClosingPanel is raised in this stub. DevExpress also raises ClosedPanel once
			// the panel has been hidden.
			Visibility = DockVisibility.Hidden;
			if (DockManager.ActivePanel == this)
				DockManager.ActivePanel = null;
		}

		public event DockPanelCancelEventHandler ClosingPanel;

		public void MakeFloat()
		{
			if (_dock == DockingStyle.Float && ParentPanel == null && _floatForm != null)
			{
				// Already floating: its window comes to the front.
				_floatForm.BringToFront();
				return;
			}
			Point screen = IsHandleCreated && base.Visible ? PointToScreen(Point.Empty) : FloatLocation;
			Detach();
			FloatLocation = screen;
			Float();
			EndDock();
		}

		/// <summary>Docks the panel to a side of the host; index is its place among the docked panels.</summary>
		public void DockTo(DockingStyle style, int index)
		{
			if (style == DockingStyle.Float)
			{
				MakeFloat();
				return;
			}
			Detach();
			// The index argument is ignored in this stub. DevExpress uses it to set the panel's
			// place among the panels docked to the same side.
			DockRoot(style, IsHandleCreated ? (style == DockingStyle.Top || style == DockingStyle.Bottom ? Height : Width) : 0);
			EndDock();
		}

		/// <summary>Puts the panel into a container panel, or next to a panel in a container shared with it, at position index.</summary>
		public void DockTo(DockPanel panel, int index)
		{
			DockInto(panel, index, false);
		}

		internal void DockInto(DockPanel panel, int index, bool tabbed)
		{
			if (panel == null || panel == this || DockManager == null)
				return;
			Detach();
			DockPanel container = panel.IsContainer ? panel : panel.ParentPanel;
			if (container == null)
			{
				container = DockManager.CreatePanel(Guid.NewGuid(), true);
				container.Tabbed = tabbed;
				container.ReplaceRoot(panel);
				container.InsertChild(panel, 0);
			}
			container.InsertChild(this, index);
			EndDock();
		}

		private void EndDock()
		{
			if (DockManager != null)
				DockManager.RaiseEndDocking(this);
		}

		private void ShowFloatForm()
		{
			if (_floatForm.Owner == null && DockManager != null && DockManager.Form != null)
			{
				_floatForm.Owner = DockManager.Form.FindForm();
				// Mono stacks a window shown later above the ones before it: a panel restored while its owner
				// loads comes back to the front once the owner is up.
				if (_floatForm.Owner != null)
					_floatForm.Owner.Shown += OnOwnerShown;
			}
			_floatForm.Show();
		}

		private void OnOwnerShown(object sender, EventArgs e)
		{
			((Form)sender).Shown -= OnOwnerShown;
			if (_floatForm != null && _floatForm.Visible)
				_floatForm.BringToFront();
		}

		private void Float()
		{
			_dock = DockingStyle.Float;
			_floatForm = new FloatForm(this);
			_floatForm.Location = FloatLocation;
			_floatForm.ClientSize = FloatSize;
			base.Dock = System.Windows.Forms.DockStyle.Fill;
			_floatForm.Controls.Add(this);
			base.Visible = _visibility == DockVisibility.Visible;
			if (_visibility == DockVisibility.Visible)
				ShowFloatForm();
		}

		/// <summary>Docks this root panel to a side of the host with a splitter.</summary>
		internal void DockRoot(DockingStyle style, int size)
		{
			Control host = DockManager.Form;
			_dock = style;
			_lastDock = style == DockingStyle.Fill ? _lastDock : style;
			if (host == null)
				return;
			System.Windows.Forms.DockStyle side = ToDockStyle(style);
			if (size > 0)
			{
				if (style == DockingStyle.Top || style == DockingStyle.Bottom)
					Height = size;
				else
					Width = size;
			}
			else
			{
				Width = FloatSize.Width;
				Height = FloatSize.Height;
			}
			base.Dock = side;
			if (style != DockingStyle.Fill)
			{
				_splitter = new Splitter();
				_splitter.Dock = side;
				_splitter.MouseDown += delegate { DockManager.RaiseStartSizing(this); };
				host.Controls.Add(_splitter);
				host.Controls.Add(this);
			}
			else
			{
				host.Controls.Add(this);
				host.Controls.SetChildIndex(this, 0);
			}
			base.Visible = _visibility == DockVisibility.Visible;
			if (_splitter != null)
				_splitter.Visible = _visibility == DockVisibility.Visible;
		}

		private static System.Windows.Forms.DockStyle ToDockStyle(DockingStyle style)
		{
			switch (style)
			{
				case DockingStyle.Top: return System.Windows.Forms.DockStyle.Top;
				case DockingStyle.Bottom: return System.Windows.Forms.DockStyle.Bottom;
				case DockingStyle.Left: return System.Windows.Forms.DockStyle.Left;
				case DockingStyle.Right: return System.Windows.Forms.DockStyle.Right;
				default: return System.Windows.Forms.DockStyle.Fill;
			}
		}

		/// <summary>Takes the place (dock side or float window) of a root panel.</summary>
		private void ReplaceRoot(DockPanel panel)
		{
			DockingStyle style = panel._dock;
			FloatLocation = panel._floatForm != null ? panel._floatForm.Location : panel.FloatLocation;
			FloatSize = panel._floatForm != null ? panel._floatForm.ClientSize : panel.FloatSize;
			int size = style == DockingStyle.Top || style == DockingStyle.Bottom ? panel.Height : panel.Width;
			panel.Detach();
			if (style == DockingStyle.Float)
				Float();
			else
				DockRoot(style, size);
		}

		/// <summary>Takes the panel out of its container, float form or host side.</summary>
		internal void Detach()
		{
			if (ParentPanel != null)
			{
				ParentPanel.RemoveChild(this);
				return;
			}
			if (_splitter != null)
			{
				if (_splitter.Parent != null)
					_splitter.Parent.Controls.Remove(_splitter);
				_splitter.Dispose();
				_splitter = null;
			}
			if (Parent != null)
				Parent.Controls.Remove(this);
			if (_floatForm != null)
			{
				FloatLocation = _floatForm.Location;
				FloatSize = _floatForm.ClientSize;
				FloatForm f = _floatForm;
				_floatForm = null;
				if (f.Owner != null)
					f.Owner.Shown -= OnOwnerShown;
				f.Hide();
				f.Dispose();
			}
		}

		internal void InsertChild(DockPanel child, int index)
		{
			index = index < 0 || index > Children.Count ? Children.Count : index;
			Children.Insert(index, child);
			child.ParentPanel = this;
			child._dock = DockingStyle.Fill;
			child.base_Dock(System.Windows.Forms.DockStyle.None);
			RebuildChildren();
		}

		private void base_Dock(System.Windows.Forms.DockStyle d) { base.Dock = d; }

		private void RemoveChild(DockPanel child)
		{
			Children.Remove(child);
			child.ParentPanel = null;
			if (child.Parent != null)
				child.Parent.Controls.Remove(child);
			if (Children.Count == 1 && DockManager != null)
			{
				// A container left with one panel gives its place to that panel.
				DockPanel last = Children[0];
				Children.Clear();
				last.ParentPanel = null;
				if (last.Parent != null)
					last.Parent.Controls.Remove(last);
				DockingStyle style = _dock;
				int size = style == DockingStyle.Top || style == DockingStyle.Bottom ? Height : Width;
				Size floatSize = _floatForm != null ? _floatForm.ClientSize : FloatSize;
				Point floatLocation = _floatForm != null ? _floatForm.Location : FloatLocation;
				DockPanel parent = ParentPanel;
				int pos = parent != null ? parent.Children.IndexOf(this) : -1;
				DockManager.RemovePanel(this);
				if (parent != null)
					parent.InsertChild(last, pos);
				else if (style == DockingStyle.Float)
				{
					last.FloatSize = floatSize;
					last.FloatLocation = floatLocation;
					last.Float();
				}
				else
					last.DockRoot(style, size);
			}
			else
				RebuildChildren();
		}

		private void RebuildChildren()
		{
			_childHost.SuspendLayout();
			foreach (DockPanel child in Children)
			{
				if (child.Parent != null)
					child.Parent.Controls.Remove(child);
			}
			_childHost.Controls.Clear();
			if (_tabs != null)
			{
				_tabs.Dispose();
				_tabs = null;
			}
			if (Tabbed)
			{
				_tabs = new TabControl();
				_tabs.Dock = System.Windows.Forms.DockStyle.Fill;
				_tabs.Alignment = TabAlignment.Bottom;
				foreach (DockPanel child in Children)
				{
					TabPage page = new TabPage(child.Text);
					child.base_Dock(System.Windows.Forms.DockStyle.Fill);
					page.Controls.Add(child);
					_tabs.TabPages.Add(page);
				}
				_childHost.Controls.Add(_tabs);
			}
			else
			{
				foreach (DockPanel child in Children)
				{
					child.base_Dock(System.Windows.Forms.DockStyle.None);
					_childHost.Controls.Add(child);
				}
			}
			_childHost.ResumeLayout(true);
		}

		/// <summary>Shares the container's area evenly among its visible panels.</summary>
		internal void ArrangeChildren()
		{
			if (_childHost == null || Tabbed)
				return;
			List<DockPanel> shown = Children.FindAll(delegate(DockPanel p) { return p._visibility == DockVisibility.Visible; });
			bool vertical = _dock == DockingStyle.Left || _dock == DockingStyle.Right;
			Rectangle r = _childHost.ClientRectangle;
			for (int i = 0; i < shown.Count; i++)
			{
				if (vertical)
				{
					int h = r.Height / shown.Count;
					shown[i].SetBounds(r.Left, r.Top + i * h, r.Width, i == shown.Count - 1 ? r.Height - i * h : h);
				}
				else
				{
					int w = r.Width / shown.Count;
					shown[i].SetBounds(r.Left + i * w, r.Top, i == shown.Count - 1 ? r.Width - i * w : w, r.Height);
				}
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			_captionText.Text = Text;
			if (_floatForm != null)
				_floatForm.Text = Text;
			if (ParentPanel != null && ParentPanel._tabs != null)
			{
				int i = ParentPanel.Children.IndexOf(this);
				if (i >= 0 && i < ParentPanel._tabs.TabPages.Count)
					ParentPanel._tabs.TabPages[i].Text = Text;
			}
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			if (DockManager != null && !IsContainer)
				DockManager.ActivePanel = this;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// Mono stacks the windows it (re)creates for a host's children in creation order: once shown, a panel
			// filling the host goes back above the host's own controls it shares the area with.
			if (_dock == DockingStyle.Fill && ParentPanel == null)
				BeginInvoke(new MethodInvoker(delegate
				{
					Control host = Parent;
					if (host != null && !IsDisposed && _dock == DockingStyle.Fill && ParentPanel == null && host.Controls.Count > 1)
					{
						host.Controls.SetChildIndex(this, 1);
						host.Controls.SetChildIndex(this, 0);
					}
				}));
		}

		internal void ShowActive(bool active)
		{
			_caption.BackColor = active ? SystemColors.ActiveCaption : SystemColors.InactiveCaption;
			_captionText.ForeColor = active ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText;
		}

		/// <summary>Makes the panel visible and brings it to front (its window or its tab).</summary>
		internal void BringToView()
		{
			if (_visibility != DockVisibility.Visible)
				Visibility = DockVisibility.Visible;
			for (DockPanel p = this; p.ParentPanel != null; p = p.ParentPanel)
				p.ParentPanel.ActiveChild = p;
			DockPanel root = RootPanel;
			if (root._floatForm != null && root._floatForm.Visible)
			{
				root._floatForm.BringToFront();
				root._floatForm.Activate();
			}
		}

		private void ShowCaptionMenu(Control at, Point pt)
		{
			ContextMenuStrip menu = new ContextMenuStrip();
			menu.Items.Add("Float", null, delegate { MakeFloat(); });
			foreach (DockingStyle style in new DockingStyle[] { DockingStyle.Left, DockingStyle.Right, DockingStyle.Top, DockingStyle.Bottom, DockingStyle.Fill })
			{
				DockingStyle s = style;
				menu.Items.Add("Dock " + s, null, delegate { DockTo(s, -1); });
			}
			ToolStripMenuItem tabWith = new ToolStripMenuItem("Dock as Tab with");
			if (DockManager != null)
			{
				foreach (DockPanel other in DockManager.Panels)
				{
					DockPanel target = other;
					if (target != this && !target.IsContainer && target._visibility == DockVisibility.Visible)
						tabWith.DropDownItems.Add(target.Text, null, delegate { DockInto(target, -1, true); });
				}
			}
			tabWith.Enabled = tabWith.DropDownItems.Count > 0;
			menu.Items.Add(tabWith);
			menu.Items.Add(new ToolStripSeparator());
			menu.Items.Add("Close", null, delegate { Close(); });
			menu.Closed += delegate { at.BeginInvoke(new MethodInvoker(menu.Dispose)); };
			menu.Show(at, pt);
		}
	}

	public class DockPanelCollection : IEnumerable
	{
		private readonly List<DockPanel> _list;
		internal DockPanelCollection(List<DockPanel> list) { _list = list; }
		public int Count { get { return _list.Count; } }
		public DockPanel this[int index] { get { return _list[index]; } }
		public IEnumerator GetEnumerator() { return _list.ToArray().GetEnumerator(); }
	}

	/// <summary>Owns the dock panels of a host control (Form).</summary>
	public class DockManager : Component, ISupportInitialize
	{
		private readonly List<DockPanel> _panels = new List<DockPanel>();
		private readonly DockPanelCollection _collection;
		private readonly StringCollection _topZIndexControls = new StringCollection();
		private DockPanel _active;
		private int _counter;

		public DockManager()
		{
			_collection = new DockPanelCollection(_panels);
		}

		public Control Form { get; set; }
		/// <summary>
		/// MenuManager is only stored and never read here. The caption menu is always a plain
		/// ContextMenuStrip built by DockPanel.
		/// </summary>
		public object MenuManager { get; set; }
		/// <summary>
		/// This collection is never read in this stub, so listing control names in it changes
		/// nothing. DevExpress keeps the controls named there above the dock panels in z-order.
		/// </summary>
		public StringCollection TopZIndexControls { get { return _topZIndexControls; } }
		/// <summary>All panels, containers included.</summary>
		public DockPanelCollection Panels { get { return _collection; } }
		public int Count { get { return _panels.Count; } }

		public event ActivePanelChangedEventHandler ActivePanelChanged;
		public event EndDockingEventHandler EndDocking;
		public event DockPanelEventHandler RegisterDockPanel;
		public event StartSizingEventHandler StartSizing;

		/// <summary>
		/// BeginInit and EndInit do nothing in this stub. In DevExpress they bracket initialization
		/// of the manager and its panels, so setup between them is deferred.
		/// </summary>
		public void BeginInit() { }
		public void EndInit() { }

		/// <summary>The panel with the focus; setting it shows and activates the panel.</summary>
		public DockPanel ActivePanel
		{
			get { return _active; }
			set
			{
				if (value == _active)
					return;
				DockPanel old = _active;
				_active = value;
				if (old != null && !old.IsDisposed)
					old.ShowActive(false);
				if (value != null)
				{
					value.ShowActive(true);
					value.BringToView();
					if (!value.ContainsFocus)
						value.Focus();
				}
				if (ActivePanelChanged != null)
					ActivePanelChanged(this, new ActivePanelChangedEventArgs(value, old));
			}
		}

		/// <summary>Creates a floating panel at a screen point.</summary>
		public DockPanel AddPanel(Point floatLocation)
		{
			DockPanel panel = CreatePanel(Guid.NewGuid(), false);
			panel.Text = "dockPanel" + (++_counter).ToString(CultureInfo.InvariantCulture);
			panel.FloatLocation = floatLocation;
			panel.MakeFloat();
			return panel;
		}

		internal DockPanel CreatePanel(Guid id, bool isContainer)
		{
			DockPanel panel = new DockPanel(this, id, isContainer);
			_panels.Add(panel);
			if (RegisterDockPanel != null)
				RegisterDockPanel(this, new DockPanelEventArgs(panel));
			return panel;
		}

		/// <summary>Removes and disposes a panel (with the panels it contains).</summary>
		public void RemovePanel(DockPanel panel)
		{
			if (panel == null || !_panels.Contains(panel))
				return;
			foreach (DockPanel child in panel.Children.ToArray())
				RemovePanel(child);
			_panels.Remove(panel);
			panel.Detach();
			panel.DockManager = null;
			if (_active == panel)
				ActivePanel = null;
			panel.Dispose();
		}

		internal void RaiseStartSizing(DockPanel panel)
		{
			if (StartSizing != null)
				StartSizing(this, new StartSizingEventArgs(panel));
		}

		internal void RaiseEndDocking(DockPanel panel)
		{
			if (EndDocking != null)
				EndDocking(this, new EndDockingEventArgs(panel));
		}

		/// <summary>
		/// Writes the layout: an XtraSerializer element (no XML declaration) whose
		/// property[@name='Panels'] holds one property element per panel with ID, Text, Dock,
		/// Visibility, ParentID, Index, IsContainer, Tabbed, FloatLocation, FloatSize and Size.
		/// </summary>
		public void SaveToStream(Stream stream)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;
			settings.Encoding = new UTF8Encoding(false);
			settings.Indent = true;
			using (XmlWriter w = XmlWriter.Create(stream, settings))
			{
				w.WriteStartElement("XtraSerializer");
				w.WriteAttributeString("version", "1.0");
				w.WriteAttributeString("application", "DockManager");
				w.WriteStartElement("property");
				w.WriteAttributeString("name", "Panels");
				for (int i = 0; i < _panels.Count; i++)
				{
					DockPanel p = _panels[i];
					Form f = p.FloatForm;
					Point loc = f != null ? f.Location : p.FloatLocation;
					Size fsize = f != null ? f.ClientSize : p.FloatSize;
					w.WriteStartElement("property");
					w.WriteAttributeString("name", "Item" + (i + 1).ToString(CultureInfo.InvariantCulture));
					Write(w, "ID", p.ID.ToString());
					Write(w, "Text", p.Text);
					Write(w, "Dock", p.Dock.ToString());
					Write(w, "Visibility", p.Visibility.ToString());
					Write(w, "ParentID", p.ParentPanel != null ? p.ParentPanel.ID.ToString() : "");
					Write(w, "Index", (p.ParentPanel != null ? p.ParentPanel.Children.IndexOf(p) : i).ToString(CultureInfo.InvariantCulture));
					Write(w, "IsContainer", p.IsContainer ? "true" : "false");
					Write(w, "Tabbed", p.Tabbed ? "true" : "false");
					Write(w, "FloatLocation", string.Format(CultureInfo.InvariantCulture, "{0},{1}", loc.X, loc.Y));
					Write(w, "FloatSize", string.Format(CultureInfo.InvariantCulture, "{0},{1}", fsize.Width, fsize.Height));
					Write(w, "Size", string.Format(CultureInfo.InvariantCulture, "{0},{1}", p.Width, p.Height));
					w.WriteEndElement();
				}
				w.WriteEndElement();
				w.WriteEndElement();
			}
		}

		private static void Write(XmlWriter w, string name, string value)
		{
			w.WriteStartElement("property");
			w.WriteAttributeString("name", name);
			w.WriteString(value ?? "");
			w.WriteEndElement();
		}

		/// <summary>Replaces the panels with the layout written by SaveToStream; other elements are ignored.</summary>
		public void RestoreFromStream(Stream stream)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(stream);
			foreach (DockPanel p in _panels.ToArray())
			{
				if (p.ParentPanel == null)
					RemovePanel(p);
			}
			XmlNode panelsNode = doc.DocumentElement.SelectSingleNode("property[@name='Panels']");
			if (panelsNode == null)
				return;
			List<XmlNode> items = new List<XmlNode>();
			Dictionary<Guid, DockPanel> byId = new Dictionary<Guid, DockPanel>();
			foreach (XmlNode item in panelsNode.SelectNodes("property"))
			{
				string id = Prop(item, "ID");
				if (id.Length == 0)
					continue;
				DockPanel p = CreatePanel(new Guid(id), Prop(item, "IsContainer") == "true");
				p.Tabbed = Prop(item, "Tabbed") == "true";
				p.Text = Prop(item, "Text");
				p.FloatLocation = ParsePoint(Prop(item, "FloatLocation"));
				p.FloatSize = ParseSize(Prop(item, "FloatSize"), new Size(200, 200));
				string vis = Prop(item, "Visibility");
				if (vis.Length > 0)
					p.Visibility = (DockVisibility)Enum.Parse(typeof(DockVisibility), vis);
				byId[p.ID] = p;
				items.Add(item);
			}
			// Roots first, in file order; then each container's panels by Index.
			foreach (XmlNode item in items)
			{
				if (Prop(item, "ParentID").Length > 0)
					continue;
				DockPanel p = byId[new Guid(Prop(item, "ID"))];
				string dockText = Prop(item, "Dock");
				DockingStyle dock = dockText.Length > 0 ? (DockingStyle)Enum.Parse(typeof(DockingStyle), dockText) : DockingStyle.Float;
				Size size = ParseSize(Prop(item, "Size"), p.FloatSize);
				if (dock == DockingStyle.Float)
					p.MakeFloat();
				else
					p.DockRoot(dock, dock == DockingStyle.Top || dock == DockingStyle.Bottom ? size.Height : size.Width);
			}
			List<XmlNode> children = items.FindAll(delegate(XmlNode n) { return Prop(n, "ParentID").Length > 0; });
			children.Sort(delegate(XmlNode a, XmlNode b) { return int.Parse("0" + Prop(a, "Index")).CompareTo(int.Parse("0" + Prop(b, "Index"))); });
			foreach (XmlNode item in children)
			{
				DockPanel parent;
				if (byId.TryGetValue(new Guid(Prop(item, "ParentID")), out parent))
					parent.InsertChild(byId[new Guid(Prop(item, "ID"))], int.MaxValue);
			}
		}

		private static string Prop(XmlNode item, string name)
		{
			XmlNode n = item.SelectSingleNode("property[@name='" + name + "']");
			return n != null ? n.InnerText : "";
		}

		private static Point ParsePoint(string s)
		{
			string[] parts = s.Split(',');
			return parts.Length == 2 ? new Point(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture)) : Point.Empty;
		}

		private static Size ParseSize(string s, Size fallback)
		{
			string[] parts = s.Split(',');
			return parts.Length == 2 ? new Size(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture)) : fallback;
		}
	}
}
