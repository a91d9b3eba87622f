// Stand-in for DevExpress (DevExpress.Utils.Menu): menu items that a grid menu shows as a
// WinForms ContextMenuStrip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
	/// <summary>
	/// Menu items stay plain objects until a collection's Fill turns them into new
	/// ToolStripMenuItems, putting a separator before each BeginGroup item unless the target is
	/// still empty. Later changes to Caption, Enabled or Checked show only at the next Fill. A
	/// click on a built item calls OnClick, where a check item flips Checked before its handlers
	/// run.
	/// </summary>
	public class DXMenuItem
	{
		public DXMenuItem()
			: this(string.Empty, null, null)
		{
		}

		public DXMenuItem(string caption)
			: this(caption, null, null)
		{
		}

		public DXMenuItem(string caption, EventHandler click, Image image)
		{
			Caption = caption;
			Image = image;
			Enabled = true;
			if (click != null)
			{
				Click += click;
			}
		}

		public string Caption { get; set; }
		public Image Image { get; set; }
		public object Tag { get; set; }
		public bool BeginGroup { get; set; }
		public bool Enabled { get; set; }

		public event EventHandler Click;

		protected internal virtual void OnClick()
		{
			EventHandler h = Click;
			if (h != null)
			{
				h(this, EventArgs.Empty);
			}
		}

		internal virtual ToolStripItem CreateToolStripItem()
		{
			ToolStripMenuItem item = new ToolStripMenuItem(Caption, Image);
			item.Enabled = Enabled;
			item.Click += delegate { OnClick(); };
			return item;
		}
	}

	public class DXMenuCheckItem : DXMenuItem
	{
		public DXMenuCheckItem()
		{
		}

		public DXMenuCheckItem(string caption, bool check, Image image, EventHandler checkedChanged)
			: base(caption, checkedChanged, image)
		{
			Checked = check;
		}

		public bool Checked { get; set; }

		/// <summary>A click toggles the check before the handlers run.</summary>
		protected internal override void OnClick()
		{
			Checked = !Checked;
			base.OnClick();
		}

		internal override ToolStripItem CreateToolStripItem()
		{
			ToolStripMenuItem item = (ToolStripMenuItem)base.CreateToolStripItem();
			item.Checked = Checked;
			return item;
		}
	}

	public class DXSubMenuItem : DXMenuItem
	{
		private readonly DXMenuItemCollection _items = new DXMenuItemCollection();

		public DXSubMenuItem()
		{
		}

		public DXSubMenuItem(string caption)
			: base(caption)
		{
		}

		public DXMenuItemCollection Items
		{
			get { return _items; }
		}

		internal override ToolStripItem CreateToolStripItem()
		{
			ToolStripMenuItem item = new ToolStripMenuItem(Caption, Image);
			item.Enabled = Enabled;
			_items.Fill(item.DropDownItems);
			return item;
		}
	}

	public class DXMenuItemCollection : IEnumerable<DXMenuItem>
	{
		private readonly List<DXMenuItem> _list = new List<DXMenuItem>();

		public int Count
		{
			get { return _list.Count; }
		}

		public DXMenuItem this[int index]
		{
			get { return _list[index]; }
		}

		public void Add(DXMenuItem item)
		{
			_list.Add(item);
		}

		public void Clear()
		{
			_list.Clear();
		}

		/// <summary>Puts the items into a WinForms menu, a separator before each BeginGroup item.</summary>
		internal void Fill(ToolStripItemCollection target)
		{
			foreach (DXMenuItem item in _list)
			{
				if (item.BeginGroup && target.Count > 0)
				{
					target.Add(new ToolStripSeparator());
				}
				target.Add(item.CreateToolStripItem());
			}
		}

		public IEnumerator<DXMenuItem> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}
}
