// Stand-in for DevExpress.XtraBars.Localization and .Customization of the DevExpress WinForms
// suite: the bar localizer and the customization control that BarManager.Customize shows.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Customization;
using DevExpress.XtraBars.Localization;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;

namespace DevExpress.XtraBars.Localization
{
	/// <summary>
	/// Imitates the DevExpress bar localizer and the customization control it creates. Most string
	/// ids give an empty string in this stub, whereas the DevExpress localizer returns an English
	/// text for every id.
	/// </summary>
	public enum BarString
	{
		Default, BrowseForCommand, DeleteUserBarQuestion, PropertiesForm, DeleteUserBarMenuItem, CustomizeMenuItem,
		ItemContextMenu, BarNameControlLabel, UserBarNamePrefix, XPropertiesForm, NewUserBarCaption,
		PropertiesMenuItemCaption, NoneVisualEffectsName, BarVisualEffectNone, BarVisualEffectSmooth,
		BarVisualEffectFade, BarVisualEffectSlide, BarVisualEffectRandom
	}

	/// <summary>Bar strings and the customization control; the project installs its own through Active.</summary>
	public class BarLocalizer
	{
		private static BarLocalizer _active = new BarLocalizer();

		public static BarLocalizer Active
		{
			get { return _active; }
			set { _active = value ?? new BarLocalizer(); }
		}

		public virtual string Language { get { return "English"; } }

		public virtual string GetLocalizedString(BarString id)
		{
			return id == BarString.PropertiesForm ? "Customization" : id == BarString.BarNameControlLabel ? "&Toolbar name:" : "";
		}

		protected virtual CustomizationControl CreateCustomizationControl()
		{
			return new CustomizationControl();
		}

		internal CustomizationControl CreateControl()
		{
			return CreateCustomizationControl();
		}
	}
}

namespace DevExpress.XtraBars.Customization
{
	/// <summary>
	/// Customization pages: Toolbars (reset or rename a bar), Commands (the items) and Options
	/// (tool tips on bars). Close closes the hosting form.
	/// </summary>
	public class CustomizationControl : UserControl
	{
		protected XtraTabControl tabControl;
		protected XtraTabPage tpOptions, tpCommands, tpToolbars;
		protected SimpleButton btClose, btNewBar, btDeleteBar, btRenameBar, btResetBar, btOptions_Reset;
		protected CheckEdit cbOptionsShowFullMenus, cbOptions_showFullMenusAfterDelay, cbOptions_showTips, cbOptions_ShowShortcutInTips, cbOptions_largeIcons;
		protected ComboBoxEdit cbOptions_MenuAnimation;
		protected TextEdit tbNBDlgName;
		protected ListBoxControl toolBarsList, lbCommands, lbCategories;
		protected LabelControl lbDescription, lbOptions_Other, lbOptions_PCaption;
		protected LabelControl lbDescCaption, lbCategoriesCaption, lbCommandsCaption, lbToolbarCaption, lbOptions_MenuAnimation, lCommands, lCategories, lbDivider3;
		protected PanelControl pnlNBDlg;

		internal BarManager Manager;

		public CustomizationControl()
		{
			tabControl = new XtraTabControl();
			tpOptions = new XtraTabPage();
			tpCommands = new XtraTabPage();
			tpToolbars = new XtraTabPage();
			tabControl.SetBounds(4, 4, 492, 272);
			tabControl.TabPages.AddRange(new XtraTabPage[] { tpToolbars, tpCommands, tpOptions });
			tpToolbars.Text = "Toolbars";
			tpCommands.Text = "Commands";
			tpOptions.Text = "Options";

			lbToolbarCaption = Label(tpToolbars, "Toolbars:", 8, 8, 122);
			toolBarsList = List(tpToolbars, 8, 26, 300, 200);
			btNewBar = Button(tpToolbars, "&New...", 320, 26);
			btRenameBar = Button(tpToolbars, "&Rename", 320, 56);
			btDeleteBar = Button(tpToolbars, "&Delete", 320, 86);
			btResetBar = Button(tpToolbars, "R&eset", 320, 116);
			// New and Delete stay disabled and have no handlers in this stub, unlike the
			// DevExpress dialog, where they add and remove user toolbars.
			btNewBar.Enabled = btDeleteBar.Enabled = false;
			pnlNBDlg = new PanelControl();
			pnlNBDlg.SetBounds(320, 150, 150, 50);
			tbNBDlgName = new TextEdit();
			tbNBDlgName.SetBounds(4, 22, 140, 20);
			pnlNBDlg.Controls.Add(tbNBDlgName);
			Label(pnlNBDlg, BarLocalizer.Active.GetLocalizedString(BarString.BarNameControlLabel), 4, 2, 140);
			tpToolbars.Controls.Add(pnlNBDlg);
			btResetBar.Click += delegate
			{
				Bar bar = SelectedBar();
				if (bar != null)
					bar.Reset();
			};
			btRenameBar.Click += delegate
			{
				Bar bar = SelectedBar();
				if (bar != null && tbNBDlgName.Text.Length > 0)
				{
					bar.Text = tbNBDlgName.Text;
					FillLists();
				}
			};

			lbCategoriesCaption = Label(tpCommands, "Categories:", 8, 8, 65);
			lCategories = Label(tpCommands, "", 8, 8, 200);
			lbCategories = List(tpCommands, 8, 26, 150, 160);
			lbCommandsCaption = Label(tpCommands, "Commands:", 170, 8, 57);
			lCommands = Label(tpCommands, "", 170, 8, 252);
			lbCommands = List(tpCommands, 170, 26, 300, 160);
			lbDescCaption = Label(tpCommands, "Description", 8, 196, 56);
			lbDescription = Label(tpCommands, "", 8, 214, 460);
			lbCommands.SelectedIndexChanged += delegate
			{
				BarItem item = lbCommands.SelectedItem as BarItem;
				lbDescription.Text = item != null ? item.Hint : "";
			};

			lbOptions_PCaption = Label(tpOptions, "Personalized Menus and Toolbars", 8, 8, 300);
			// Only Show ScreenTips and Reset my usage data have handlers in this stub; the other
			// options and the menu animation box change nothing, unlike DevExpress.
			cbOptionsShowFullMenus = Check(tpOptions, "Always show full menus", 16, 28);
			cbOptions_showFullMenusAfterDelay = Check(tpOptions, "Show full menus after a short delay", 16, 50);
			btOptions_Reset = Button(tpOptions, "&Reset my usage data", 16, 74);
			lbOptions_Other = Label(tpOptions, "Other", 8, 108, 88);
			lbDivider3 = Label(tpOptions, "", 8, 126, 388);
			cbOptions_largeIcons = Check(tpOptions, "&Large icons", 16, 132);
			cbOptions_showTips = Check(tpOptions, "Show ScreenTips on toolbars", 16, 154);
			cbOptions_ShowShortcutInTips = Check(tpOptions, "Show shortcut keys in ScreenTips", 32, 176);
			lbOptions_MenuAnimation = Label(tpOptions, "&Menu animations:", 16, 204, 90);
			cbOptions_MenuAnimation = new ComboBoxEdit();
			cbOptions_MenuAnimation.SetBounds(120, 200, 150, 20);
			tpOptions.Controls.Add(cbOptions_MenuAnimation);
			cbOptions_showTips.Checked = true;
			cbOptions_showTips.CheckedChanged += delegate
			{
				if (Manager == null)
					return;
				Manager.ShowToolTips = cbOptions_showTips.Checked;
				foreach (Bar bar in Manager.Bars)
				{
					if (bar.Strip != null)
						bar.Strip.ShowItemToolTips = cbOptions_showTips.Checked;
				}
			};
			btOptions_Reset.Click += delegate
			{
				if (Manager != null)
				{
					foreach (Bar bar in Manager.Bars)
						bar.Reset();
				}
			};

			btClose = new SimpleButton();
			btClose.SetBounds(388, 288, 100, 24);
			btClose.Text = "Close";
			btClose.Click += delegate
			{
				Form f = FindForm();
				if (f != null)
					f.Close();
			};
			Controls.Add(tabControl);
			Controls.Add(btClose);
			Size = new Size(505, 322);
			Load += delegate { FillLists(); };
		}

		private Bar SelectedBar()
		{
			return toolBarsList.SelectedItem is BarEntry ? ((BarEntry)toolBarsList.SelectedItem).Bar : null;
		}

		private class BarEntry
		{
			internal readonly Bar Bar;
			internal BarEntry(Bar bar) { Bar = bar; }
			public override string ToString() { return Bar.Text.Length > 0 ? Bar.Text : Bar.BarName; }
		}

		private void FillLists()
		{
			if (Manager == null)
				return;
			toolBarsList.Items.Clear();
			foreach (Bar bar in Manager.Bars)
				toolBarsList.Items.Add(new BarEntry(bar));
			lbCategories.Items.Clear();
			// Categories hold only (All) in this stub, while DevExpress lists the categories of
			// the bar manager's items.
			lbCategories.Items.Add("(All)");
			lbCommands.Items.Clear();
			lbCommands.DisplayMember = "Caption";
			foreach (BarItem item in Manager.Items)
			{
				if (item.Caption.Length > 0)
					lbCommands.Items.Add(item);
			}
		}

		private static LabelControl Label(Control parent, string text, int x, int y, int width)
		{
			LabelControl l = new LabelControl();
			l.SetBounds(x, y, width, 16);
			l.Text = text;
			parent.Controls.Add(l);
			return l;
		}

		private static SimpleButton Button(Control parent, string text, int x, int y)
		{
			SimpleButton b = new SimpleButton();
			b.SetBounds(x, y, 148, 24);
			b.Text = text;
			parent.Controls.Add(b);
			return b;
		}

		private static CheckEdit Check(Control parent, string caption, int x, int y)
		{
			CheckEdit c = new CheckEdit();
			c.SetBounds(x, y, 380, 19);
			c.Properties.Caption = caption;
			parent.Controls.Add(c);
			return c;
		}

		private static ListBoxControl List(Control parent, int x, int y, int width, int height)
		{
			ListBoxControl l = new ListBoxControl();
			l.SetBounds(x, y, width, height);
			l.IntegralHeight = false;
			parent.Controls.Add(l);
			return l;
		}
	}
}
