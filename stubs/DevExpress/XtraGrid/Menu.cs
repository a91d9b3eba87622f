// Stand-in for DevExpress (DevExpress.XtraGrid.Menu and .Localization): the grid's context
// menus, shown as WinForms ContextMenuStrips, and the localizer that supplies their texts.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Menu
{
	/// <summary>A grid menu: Init fills Items through CreateItems, Show opens them at a point of the grid.</summary>
	public class GridViewMenu
	{
		private readonly GridView _view;
		private readonly DXMenuItemCollection _items = new DXMenuItemCollection();
		private GridHitInfo _hitInfo;

		public GridViewMenu(GridView view)
		{
			_view = view;
		}

		public GridView View
		{
			get { return _view; }
		}

		public DXMenuItemCollection Items
		{
			get { return _items; }
		}

		protected GridHitInfo HitInfo
		{
			get { return _hitInfo; }
		}

		public void Init(GridHitInfo hitInfo)
		{
			_hitInfo = hitInfo;
			_items.Clear();
			CreateItems();
		}

		protected virtual void CreateItems()
		{
		}

		/// <summary>Runs for the items made by CreateMenuItem and CreateMenuCheckItem.</summary>
		protected virtual void OnMenuItemClick(object sender, EventArgs e)
		{
			RaiseClickEvent(sender, e);
		}

		/// <summary>Raises the view's GridMenuItemClick; true when a handler handled the item.</summary>
		protected bool RaiseClickEvent(object sender, EventArgs e)
		{
			return _view.RaiseGridMenuItemClick(this, sender as DXMenuItem);
		}

		protected DXMenuItem CreateMenuItem(string caption, Image image, object tag, bool beginGroup)
		{
			DXMenuItem item = new DXMenuItem(caption, OnMenuItemClick, image);
			item.Tag = tag;
			item.BeginGroup = beginGroup;
			return item;
		}

		protected DXMenuCheckItem CreateMenuCheckItem(string caption, bool check, Image image, object tag, bool beginGroup)
		{
			DXMenuCheckItem item = new DXMenuCheckItem(caption, check, image, OnMenuItemClick);
			item.Tag = tag;
			item.BeginGroup = beginGroup;
			return item;
		}

		/// <summary>Opens the menu at a point of the grid control's client area.</summary>
		public void Show(Point pt)
		{
			Control owner = _view.GridControl;
			if (owner == null || _items.Count == 0)
			{
				return;
			}
			ContextMenuStrip strip = new ContextMenuStrip();
			_items.Fill(strip.Items);
			strip.Closed += delegate { owner.BeginInvoke((MethodInvoker)strip.Dispose); };
			strip.Show(owner, pt);
		}

		internal static string Text(GridStringId id)
		{
			return GridLocalizer.Active.GetLocalizedString(id);
		}
	}

	/// <summary>The column header menu: sorting, grouping, the column chooser and best fit. Each item's Tag is its GridStringId.</summary>
	public class GridViewColumnMenu : GridViewMenu
	{
		public GridViewColumnMenu(GridView view)
			: base(view)
		{
		}

		public GridColumn Column
		{
			get { return HitInfo != null ? HitInfo.Column : null; }
		}

		/// <summary>
		/// DevExpress's column header menu also offers further items, such as clearing the sorting
		/// and hiding the column; this stub builds only these six.
		/// </summary>
		protected override void CreateItems()
		{
			Image[] images = GridMenuImages.Column.Images;
			Items.Add(CreateMenuItem(Text(GridStringId.MenuColumnSortAscending), images[0], GridStringId.MenuColumnSortAscending, false));
			Items.Add(CreateMenuItem(Text(GridStringId.MenuColumnSortDescending), images[1], GridStringId.MenuColumnSortDescending, false));
			Items.Add(CreateMenuItem(Text(GridStringId.MenuColumnGroup), null, GridStringId.MenuColumnGroup, true));
			Items.Add(CreateMenuItem(Text(GridStringId.MenuColumnColumnCustomization), images[3], GridStringId.MenuColumnColumnCustomization, true));
			Items.Add(CreateMenuItem(Text(GridStringId.MenuColumnBestFit), images[2], GridStringId.MenuColumnBestFit, true));
			Items.Add(CreateMenuItem(Text(GridStringId.MenuColumnBestFitAllColumns), null, GridStringId.MenuColumnBestFitAllColumns, false));
		}

		protected override void OnMenuItemClick(object sender, EventArgs e)
		{
			DXMenuItem item = sender as DXMenuItem;
			if (RaiseClickEvent(sender, e) || item == null || !(item.Tag is GridStringId))
			{
				return;
			}
			switch ((GridStringId)item.Tag)
			{
				case GridStringId.MenuColumnSortAscending:
				case GridStringId.MenuColumnSortDescending:
					if (Column != null)
					{
						View.SortInfo.ClearSorting();
						View.SortInfo.Add(new GridColumnSortInfo(Column, (GridStringId)item.Tag == GridStringId.MenuColumnSortAscending ?
							ColumnSortOrder.Ascending : ColumnSortOrder.Descending));
					}
					break;
				case GridStringId.MenuColumnGroup:
					// Groups the rows by the column, as a header dropped on the group panel does.
					View.GroupColumn = Column;
					break;
				case GridStringId.MenuColumnColumnCustomization:
					View.ColumnsCustomization();
					break;
				case GridStringId.MenuColumnBestFit:
					if (Column != null)
					{
						View.BestFit(Column);
					}
					break;
				case GridStringId.MenuColumnBestFitAllColumns:
					View.BestFit(null);
					break;
			}
		}
	}

	/// <summary>The footer menu: which summary a column shows.</summary>
	internal class GridViewFooterMenu : GridViewMenu
	{
		private static readonly GridStringId[] Ids = { GridStringId.MenuFooterSum, GridStringId.MenuFooterMin, GridStringId.MenuFooterMax,
			GridStringId.MenuFooterCount, GridStringId.MenuFooterAverage, GridStringId.MenuFooterNone };
		private static readonly SummaryItemType[] Types = { SummaryItemType.Sum, SummaryItemType.Min, SummaryItemType.Max,
			SummaryItemType.Count, SummaryItemType.Average, SummaryItemType.None };

		internal GridViewFooterMenu(GridView view)
			: base(view)
		{
		}

		protected override void CreateItems()
		{
			GridSummaryItem summary = GridView.GetSummaryItem(HitInfo.Column, false);
			SummaryItemType current = summary != null ? summary.SummaryType : SummaryItemType.None;
			Type type = Nullable.GetUnderlyingType(HitInfo.Column.ColumnType) ?? HitInfo.Column.ColumnType;
			bool numeric = type.IsPrimitive && type != typeof(bool) && type != typeof(char) || type == typeof(decimal);
			for (int i = 0; i < Ids.Length; i++)
			{
				DXMenuCheckItem item = CreateMenuCheckItem(Text(Ids[i]), Types[i] == current, null, Ids[i], i == Ids.Length - 1);
				item.Enabled = numeric || (Types[i] != SummaryItemType.Sum && Types[i] != SummaryItemType.Average);
				Items.Add(item);
			}
		}

		protected override void OnMenuItemClick(object sender, EventArgs e)
		{
			DXMenuItem item = sender as DXMenuItem;
			if (RaiseClickEvent(sender, e) || item == null)
			{
				return;
			}
			SummaryItemType type = Types[Array.IndexOf(Ids, (GridStringId)item.Tag)];
			GridSummaryItem summary = GridView.GetSummaryItem(HitInfo.Column, type != SummaryItemType.None);
			if (summary != null)
			{
				summary.SummaryType = type;
			}
			View.GridControl.InvalidateFooter();
		}
	}

	/// <summary>Images of the grid menus.</summary>
	public static class GridMenuImages
	{
		private static GridMenuImageList _column;

		/// <summary>Column menu images: 0 sort ascending, 1 sort descending, 2 best fit, 3 column chooser.</summary>
		public static GridMenuImageList Column
		{
			get { return _column ?? (_column = new GridMenuImageList()); }
		}
	}

	public class GridMenuImageList
	{
		private readonly Image[] _images = new Image[4];

		internal GridMenuImageList()
		{
			for (int i = 0; i < _images.Length; i++)
			{
				Bitmap bmp = new Bitmap(16, 16);
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.SmoothingMode = SmoothingMode.AntiAlias;
					switch (i)
					{
						case 0:
							g.FillPolygon(Brushes.Black, new Point[] { new Point(8, 3), new Point(13, 12), new Point(3, 12) });
							break;
						case 1:
							g.FillPolygon(Brushes.Black, new Point[] { new Point(3, 4), new Point(13, 4), new Point(8, 13) });
							break;
						case 2:
							g.DrawLine(Pens.Black, 2, 8, 14, 8);
							g.DrawLine(Pens.Black, 2, 4, 2, 12);
							g.DrawLine(Pens.Black, 14, 4, 14, 12);
							break;
						default:
							g.DrawRectangle(Pens.Black, 2, 2, 11, 11);
							g.DrawLine(Pens.Black, 6, 2, 6, 13);
							g.DrawLine(Pens.Black, 10, 2, 10, 13);
							break;
					}
				}
				_images[i] = bmp;
			}
		}

		public Image[] Images
		{
			get { return _images; }
		}
	}
}

namespace DevExpress.XtraGrid.Localization
{
	/// <summary>Supplies the grid's texts; set Active to a subclass to translate them.</summary>
	public class GridLocalizer
	{
		private static GridLocalizer _active;

		public static GridLocalizer Active
		{
			get { return _active ?? (_active = new GridLocalizer()); }
			set { _active = value; }
		}

		public virtual string Language
		{
			get { return "English"; }
		}

		public virtual string GetLocalizedString(GridStringId id)
		{
			switch (id)
			{
				case GridStringId.CustomizationCaption: return "Customization";
				case GridStringId.MenuColumnSortAscending: return "Sort Ascending";
				case GridStringId.MenuColumnSortDescending: return "Sort Descending";
				case GridStringId.MenuColumnColumnCustomization: return "Column Chooser";
				case GridStringId.MenuColumnBestFit: return "Best Fit";
				case GridStringId.MenuColumnBestFitAllColumns: return "Best Fit (all columns)";
				case GridStringId.MenuColumnGroup: return "Group By This Column";
				case GridStringId.GroupPanelText: return "Drag a column header here to group by that column";
				case GridStringId.MenuFooterSum: return "Sum";
				case GridStringId.MenuFooterMin: return "Min";
				case GridStringId.MenuFooterMax: return "Max";
				case GridStringId.MenuFooterCount: return "Count";
				case GridStringId.MenuFooterAverage: return "Average";
				case GridStringId.MenuFooterNone: return "None";
				case GridStringId.MenuColumnSum: return "SUM={0:#.##}";
				case GridStringId.MenuColumnMin: return "MIN={0}";
				case GridStringId.MenuColumnMax: return "MAX={0}";
				case GridStringId.MenuColumnCount: return "{0}";
				case GridStringId.MenuColumnAverage: return "AVG={0:#.##}";
			}
			// An id with no case here gives its enum name in this stub, while DevExpress's default
			// English localizer has a text for every id.
			return id.ToString();
		}
	}

	public enum GridStringId
	{
		BandedGridPreviewSetupCaption,
		CardViewNewCard,
		CardViewPreviewSetupCaption,
		CardViewQuickCustomizationButton,
		ColumnViewExceptionMessage,
		ColumnsListBoxCaption,
		CustomFilterDialogFormCaption,
		CustomizationBands,
		CustomizationCaption,
		CustomizationColumns,
		DialogCustomizeFilter,
		FileIsNotFoundError,
		FilterEditorAnd,
		FilterEditorCancelButton,
		FilterEditorCaption,
		FilterEditorClearFilterButton,
		FilterEditorCreateFilterCaption,
		FilterEditorOkButton,
		FilterEditorOr,
		FilterIsEmpty,
		FilterIsNotNull,
		FilterIsNull,
		GridGroupIntervals,
		GroupPanelText,
		HtmlSortByLabel,
		MenuBandHeader,
		MenuBandedPreviewSetupCaption,
		MenuColumnAverage,
		MenuColumnBestFit,
		MenuColumnBestFitAllColumns,
		MenuColumnClearFilter,
		MenuColumnColumnCustomization,
		MenuColumnCount,
		MenuColumnFilter,
		MenuColumnGroup,
		MenuColumnMax,
		MenuColumnMin,
		MenuColumnSortAscending,
		MenuColumnSortDescending,
		MenuColumnSum,
		MenuColumnUnGroup,
		MenuFooterAverage,
		MenuFooterCount,
		MenuFooterCountDistinct,
		MenuFooterCountGroupFormat,
		MenuFooterMax,
		MenuFooterMin,
		MenuFooterNone,
		MenuFooterSum,
		MenuFooterSumFormat,
		MenuGroupPanelClearGrouping,
		MenuGroupPanelFullCollapse,
		MenuGroupPanelFullExpand,
		MenuGroupPanelHeader,
		MenuTabFormatPageCaption,
		NewItemCaption,
	}
}
