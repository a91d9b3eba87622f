/*
 * Shows order rows from a DataView as list items, one subitem per configured field, and keeps the
 * list in step with the underlying table. Start sorts the view by id, rebuilds every item through
 * AddItem and then listens to the table's RowChanged and RowDeleted events. Those handlers add,
 * update or remove single items, but only for rows whose tickerId equals ElementId. The newest
 * sell item and the newest buy item are highlighted green and the ones they replace turn gray.
 * SetFilter narrows the view and reloads the list through the DataSource setter.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using static SpbBSKnownLayer.MainDataset;
using ClientLoader;
using System.Collections.Generic;
using DevExpress.XtraGrid.Views.Grid;

namespace CommonLib
{
	public class DataListView : ListViewEx
	{
		/// <summary>
		/// Set by Init, by DataSource or by SetFilter; Start sorts it by "id" so that Find can look
		/// rows up by id.
		/// </summary>
		private DataView				_dv;
		/// <summary>
		/// Field names in display order: an entry's position here is the index of its subitem, and
		/// AddItem relies on that when updating an item in place.
		/// </summary>
		private ArrayList				_fields;
		private Guid					_id;
		private	string					_strFormat;
		/// <summary>
		/// Most recently added sell item, which is shown with the green highlight; RemoveItem
		/// clears it when that item goes away.
		/// </summary>
		private ListViewItem			_lastForSell;
		private ListViewItem			_lastForBuy;

		public DataListView()
		{
			_fields = new ArrayList();
			_id = Guid.Empty;
		}

		/// <summary>
		/// Only creates the view and sets up the base control; no items appear until Start runs or
		/// DataSource is set.
		/// </summary>
		public void Init(IBSHost iBSHost, RSUserControl parentCtrl, DataTable table)
		{
			_dv = new DataView(table);
			this.Init(iBSHost, parentCtrl);
		}

		public DataView DataSource
		{
			get
			{
				return _dv;
			}
			set
			{
				// Assigning a view reloads the whole list at once through Start.
				_dv = value;
				this.Start();
			}
		}

		/// <summary>
		/// Rows whose tickerId differs from this value are ignored by Table_RowChanged; it starts
		/// as Guid.Empty.
		/// </summary>
		public Guid ElementId
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		public ListViewItem LastForSellItem
		{
			get
			{
				return _lastForSell;
			}
			set
			{
				// The old item is recolored gray and the new one green before the field changes,
				// so at most one sell item is green at a time.
				SetItemApperance(_lastForSell, value, true);
				_lastForSell = value;
			}
		}

		public ListViewItem LastForBuyItem
		{
			get
			{
				return _lastForBuy;
			}
			set
			{
				SetItemApperance(_lastForBuy, value, false);
				_lastForBuy = value;
			}
		}

		/// <summary>
		/// Expects at least five subitems. Subitems 2 and 4 always get the color and subitem 0
		/// always gets white; for a sell item subitem 3 is colored and subitem 1 is white, and for
		/// a buy item the reverse.
		/// </summary>
		public void SetItemColor(ListViewItem lvi, Color color, bool isSell)
		{
			lvi.SubItems[0].BackColor = Color.White;

			if (isSell)
			{
				lvi.SubItems[1].BackColor = Color.White;
				lvi.SubItems[3].BackColor = color;
			}
			else
			{
				lvi.SubItems[1].BackColor = color;
				lvi.SubItems[3].BackColor = Color.White;
			}

			lvi.SubItems[2].BackColor = color;
			lvi.SubItems[4].BackColor = color;
		}

		/// <summary>
		/// A failure in either recoloring step is shown in the error panel instead of being thrown
		/// to the caller.
		/// </summary>
		public void SetItemApperance(ListViewItem oldItem, ListViewItem newItem, bool isSell)
		{
			try
			{
				if (oldItem != null)
				{
					SetItemColor(oldItem, Color.LightGray, isSell);
				}

				if (newItem != null)
				{
					SetItemColor(newItem, Color.LightGreen, isSell);
				}
			}
			catch (Exception err)
			{
				ClientLogger.ShowErrorInPanel(err, false);
			}
		}

		public DataRow SelectedDataRow
		{
			get
			{
				DataRow dr = null;
				if (SelectedItems != null && SelectedItems.Count > 0) 
				{
					ListViewItem lvi = SelectedItems[0];
					if (lvi != null)
					{
						// The item's Tag holds the row id, and Rows.Find looks it up through the
						// table's primary key.
						dr = _dv.Table.Rows.Find((Guid)lvi.Tag);
					}
				}
				return dr;
			}
		}

		/// <summary>
		/// Fields should be added before Start, because items that already exist are not rebuilt
		/// when a field is added.
		/// </summary>
		public void AddField(string strFieldName)
		{
			_fields.Add(strFieldName);
		}

		public void Start()
		{
			if (_dv != null)
			{
				// Table_RowChanged locates rows with _dv.Find, which searches on the sort column,
				// so the view has to be sorted by id.
				_dv.Sort = "id";
				// Removing the handlers first stops repeated Start calls from stacking duplicate
				// subscriptions, and it also keeps events from arriving while the list is rebuilt.
				_dv.Table.RowChanged -= new DataRowChangeEventHandler(Table_RowChanged);
				_dv.Table.RowDeleted -= new DataRowChangeEventHandler(Table_RowDeleted);	

				LoadData();

				_dv.Table.RowDeleted += new DataRowChangeEventHandler(Table_RowDeleted);
				_dv.Table.RowChanged += new DataRowChangeEventHandler(Table_RowChanged);
			}
		}
		
		private void LoadData()
		{
			Items.Clear();

			foreach (DataRowView drView in _dv)
			{
				AddItem(drView.Row, false);
			}
		}
		
		/// <summary>
		/// Stores a numeric format for the price column and rebuilds every item so the format
		/// applies to all of them.
		/// </summary>
		public void SetDisplayColumnFormat(string srtFiled, string strFormat)
		{
			_strFormat = strFormat;
			this.Start();
		}

		/// <summary>
		/// Builds or updates the item for one row. With bFindExisting the row's current item is
		/// reused and its subitem texts are rewritten in place. A null column gives an empty
		/// subitem.
		/// </summary>
		private void AddItem(DataRow dr, bool bFindExisting)
		{
			OrderTableRow	orderRow = (OrderTableRow)dr;
			ClientTableRow	clientRow;
			
			ListViewItem	lvi = null;
			ArrayList		subItems = new ArrayList();

            string          strData;
			string          strFieldName;
			int				nSubItemIndex = 0;
			
			if (bFindExisting)
			{
				lvi = FindItem((Guid)dr["id"]);
				// An existing item whose order amount has dropped to zero is removed instead of
				// being updated.
				if (lvi != null && orderRow.amount == 0)
				{
					Items.Remove(lvi);
					return;
				}
			}
				
			foreach(String strCurFieldName in _fields)
			{
				strData = "";
				// Both amount fields read the same "amount" column, and the order's side decides
				// which of the two shows it. For example, a buy order of 5 shows "5" under
				// BuyAmount and "" under SellAmount.
				if (strCurFieldName == "BuyAmount" || strCurFieldName == "SellAmount")
				{
					strFieldName = "amount";
				}
				else
				{
					strFieldName = strCurFieldName;
				}
				if (dr.IsNull(strFieldName) == false)
				{
					if (strCurFieldName == "clientId")
					{
						clientRow = ClientDataCache.Instance.DataSet.ClientTable.FindByid(orderRow.clientId);
						if (clientRow != null)
						{
							strData = clientRow.name;
						}
					}
					else if (strCurFieldName == "BuyAmount")
					{
						if (orderRow.isSell == false)
						{
							strData = orderRow.amount.ToString();
						}
					}
					else if (strCurFieldName == "SellAmount")
					{
						if (orderRow.isSell == true)
						{
							strData = orderRow.amount.ToString();
						}
					}
					else if (strCurFieldName == "orderTime")
					{
						strData = orderRow.orderTime.ToLongTimeString();
					}
					else if (strCurFieldName == "price")
					{
						if (_strFormat != null)
						{
							strData = orderRow.price.ToString(_strFormat);
						}
						else
						{
							strData = orderRow.price.ToString();
						}
					}
					else
					{
						strData = dr[strCurFieldName].ToString();
					}
				}

				if (lvi == null)
				{
					subItems.Add(strData);
				}
				else
				{
					lvi.SubItems[nSubItemIndex].Text = strData;
					nSubItemIndex++;
				}
			}

			if (lvi == null)
			{
				lvi = new ListViewItem((string[])subItems.ToArray(typeof(string)));
				lvi.UseItemStyleForSubItems = false;
				lvi.Tag = dr["id"];
			
				// Every new item becomes the latest item of its side. So when LoadData adds sell
				// rows A and then B, A ends up gray and B green.
				if (orderRow.isSell == true)
				{
					LastForSellItem = lvi;
				}
				else
				{
					LastForBuyItem = lvi;
				}

				Items.Add(lvi);
			}
		}

		/// <summary>
		/// Clears the highlight reference first if it points at this item, which also repaints that
		/// item gray, and then removes it.
		/// </summary>
		private void RemoveItem(Guid id)
		{
			ListViewItem	lvi;

			lvi = FindItem(id);

			if (lvi != null)
			{
				if (lvi == LastForSellItem)
				{
					LastForSellItem = null;
				}

				if (lvi == LastForBuyItem)
				{
					LastForBuyItem = null;
				}
				Items.Remove(lvi);
			}
		}

		/// <summary>
		/// Linear scan comparing each item's Tag, the row id, with the given id; returns null when
		/// no item matches.
		/// </summary>
		private ListViewItem FindItem(Guid id)
		{
			ListViewItem		found = null;

			foreach (ListViewItem lvi in Items)
			{
				if (lvi.Tag != null)
				{
					if ((Guid)lvi.Tag == id)
					{
						found = lvi;
						break;
					}
				}
			}
			return found;
		}

		/// <summary>
		/// For an Add or Change on a tracked row, the item is updated, or it is removed when the
		/// row is marked deleted or no longer passes the view's filter. Errors are shown in the
		/// panel.
		/// </summary>
		private void Table_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			try
			{
				OrderTableRow		row = (OrderTableRow)e.Row;


				if (row != null && row.RowState != DataRowState.Detached)
				{
					if (row.tickerId == _id)
					{
                        int nPos = 0;
						switch (e.Action)
						{
							case DataRowAction.Change:
							case DataRowAction.Add:
                                if (row.deleted == false)
                                {
                                    // Find returns -1 when the row is filtered out of the view.
                                    // For example, a row that changed so that it no longer meets
                                    // SetFilter's condition loses its item.
                                    nPos = _dv.Find(row.id);
                                    if (nPos >= 0)
                                    {
                                        AddItem(_dv[nPos].Row, true);
                                    }
                                    else
                                    {
                                        RemoveItem(row.id);
                                    }
                                }
                                else
                                {
                                    RemoveItem(row.id);
                                }
								break;
						}
					}
				}
			}
			catch(Exception err)
			{
				ClientLogger.ShowErrorInPanel(err, false);
			}
		}

		private void Table_RowDeleted(object sender, DataRowChangeEventArgs e)
		{
			try
			{
				// Once a row is deleted its current values can no longer be read, so the id is
				// taken from the Original version.
				RemoveItem((Guid)e.Row["id", DataRowVersion.Original]);
			}
			catch(Exception err)
			{
				ClientLogger.ShowErrorInPanel(err, false);
			}
		}

		/// <summary>
		/// Builds an OR chain of id matches and ANDs it with "deleted = false", e.g. "((col = 'g1'
		/// OR col = 'g2') AND (deleted = false))". Assigning the view through DataSource then
		/// reloads the list.
		/// </summary>
		public void SetFilter(string strColumnName, Guid[] ids)
		{
            string strFilter = null;
            string strCondition = null;
            string strAdditionalFilter = null;

            DataView dv = this.DataSource;

            strAdditionalFilter = string.Format("{0} = false", "deleted");

            if (ids == null || ids.Length == 0)
            {
                // With no ids the list is limited to rows whose column holds Guid.Empty.
                strCondition = string.Format("{0} = '{1}'", strColumnName, Guid.Empty.ToString());
            }
            else
            {
                foreach (Guid id in ids)
                {
                    if (strCondition != null)
                    {
                        strCondition += " OR ";
                    }
                    strCondition += string.Format("{0} = '{1}'", strColumnName, id.ToString());
                } 
            }
            if (strAdditionalFilter != null && strAdditionalFilter.Length > 0)
            {
                strFilter = string.Format("(({0}) AND ({1}))", strCondition, strAdditionalFilter);
            }
            else
            {
                strFilter = string.Format("({0})", strCondition);
            }
            dv.RowFilter = strFilter;
            this.DataSource = dv;
		}
	}
}
