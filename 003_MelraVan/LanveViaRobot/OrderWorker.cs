using System;
using System.Collections.Generic;
using System.Threading;
using ClientLoader;
using SpbBSKnownLayer;

namespace MelraVan.LanveViaRobot
{
	/// <summary>
	/// Load-test robot of DebugForm: threads (_tbthreadCount of them) that each place _tbCallNumber
	/// orders of the ticker through DataCache.AddOrder10 (alternately buy and sell, amount lots at
	/// the ticker's last price, for the user's first client in the ticker's section) and sleep
	/// _tbSleep ms between calls, until the calls are done or Stop is called. With _cbAddOrder
	/// cleared a call only refreshes the order table. The first error ends the thread and is listed
	/// in the error panel.
	/// </summary>
	public class OrderWorker
	{
		private DebugForm _form;
		private Guid _tickerId;
		private Guid _userId;
		private int _amount;
		private int _defaultSleep;
		private List<Thread> _threads = new List<Thread>();
		private volatile bool _stop;

		public OrderWorker(DebugForm form, Guid tickerId, Guid userId, int amount, int defaultSleep)
		{
			_form = form;
			_tickerId = tickerId;
			_userId = userId;
			_amount = amount;
			_defaultSleep = defaultSleep;
		}

		public void Start()
		{
			int threads = ReadInt(_form._tbthreadCount.Text, 1);
			int calls = ReadInt(_form._tbCallNumber.Text, 0);
			int sleep = ReadInt(_form._tbSleep.Text, _defaultSleep);
			bool addOrder = _form._cbAddOrder.Checked;
			_stop = false;
			for (int i = 0; i < threads; i++)
			{
				Thread thread = new Thread(delegate() { Run(calls, sleep, addOrder); });
				thread.IsBackground = true;
				_threads.Add(thread);
				thread.Start();
			}
		}

		public void Stop()
		{
			_stop = true;
			foreach (Thread thread in _threads)
			{
				thread.Join(_defaultSleep + 1000);
			}
			_threads.Clear();
		}

		private static int ReadInt(string text, int defaultValue)
		{
			int value;
			return int.TryParse(text, out value) && value > 0 ? value : defaultValue;
		}

		private void Run(int calls, int sleep, bool addOrder)
		{
			try
			{
				DataCache cache = ClientDataCache.Instance.DataCache;
				MainDataset ds = ClientDataCache.Instance.DataSet;
				MainDataset.TickerTableRow ticker = ds.TickerTable.FindByid(_tickerId);
				if (ticker == null)
				{
					throw new Exception("Unknown ticker " + _tickerId);
				}
				Guid clientId = FindClient(ds, ticker.sectionId);
				bool isSell = false;
				for (int n = 0; !_stop && (calls == 0 || n < calls); n++)
				{
					if (addOrder)
					{
						MainDataset.QuotationTableRow quot = ds.QuotationTable.FindBytickerId(_tickerId);
						decimal price = quot != null && !quot.IslastPriceNull() ? quot.lastPrice : 0;
						cache.AddOrder10(null, _tickerId, clientId, _userId, 11, isSell, _amount, price, null, Guid.Empty, null,
							false, false, Guid.Empty, Guid.Empty, Guid.NewGuid(), null, null, Guid.Empty);
						isSell = !isSell;
					}
					else
					{
						cache.RefreshTable(ds.OrderTable.TableName);
					}
					Thread.Sleep(sleep);
				}
			}
			catch (Exception ex)
			{
				ClientLogger.ShowErrorInPanel(ex, false);
			}
		}

		private Guid FindClient(MainDataset ds, Guid sectionId)
		{
			MainDataset.UserTableRow user = ds.UserTable.FindByid(_userId);
			foreach (MainDataset.GroupToClientsTableRow link in ds.GroupToClientsTable)
			{
				if (user != null && link.groupId == user.groupId && ds.ClientToSectionsTable.FindByclientIdsectionId(link.clientId, sectionId) != null)
				{
					return link.clientId;
				}
			}
			throw new Exception("No client of the user trades in the ticker's section");
		}
	}
}
