using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ClientLoader;
using CommonLib;
using DevExpress.XtraEditors;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Resources;
using Xunit;

namespace Tests
{
	/// <summary>The order form, driven through its controls as a user does (fixture in OrderTests.cs).</summary>
	public partial class OrderTests
	{
		/// <summary>Clicks the button, answers the dialogs it opens with OK; the text of each (error or question) is returned.</summary>
		private static string Click(Form form, string button, Func<Form, bool> answer)
		{
			StringBuilder shown = new StringBuilder();
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form dialog in Application.OpenForms.Cast<Form>().ToArray())
				{
					if (dialog.Modal && dialog.Visible)
					{
						shown.Append(dialog is OrderMessageForm ? ((OrderMessageForm)dialog)._lbText.Text : dialog.Controls.OfType<Label>().First().Text);
						dialog.DialogResult = answer(dialog) ? DialogResult.OK : DialogResult.Cancel;
					}
				}
			};
			timer.Start();
			((Button)Find(form, button)).PerformClick();
			timer.Dispose();
			return shown.ToString();
		}

		private static OrderForm ShowForm(OrderFormWorker worker, Func<bool> load)
		{
			Assert.True(load());
			worker.Show();
			for (int i = 0; i < 10; i++)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return Application.OpenForms.OfType<OrderForm>().Single();
		}

		/// <summary>The form's checks refuse a quantity that is no lot multiple and an empty price; a buy order and its withdrawal reach the server.</summary>
		[Fact]
		public void FormRefusesBadOrdersAndPlacesAndWithdraws()
		{
			OnUiThread((host, ds) =>
			{
				host.Folder = _dir;
				UserTickersHolder.Instance.Init(host);
				MainSettings.Instance.WarningOrder = true;
				MainSettings.Instance.CloseOrderWnd = true;
				OrderFormWorker worker = OrderFormWorker.Instance;
				worker.Init(host);
				OrderForm form = ShowForm(worker, () => { worker.LoadData(Sber, false); return true; });
				((LookUpEdit)Find(form, "_clientLookUpEdit")).EditValue = Alpha;
				CalcEdit units = (CalcEdit)Find(form, "_txtCol");
				CalcEdit price = (CalcEdit)Find(form, "_txtPrice");

				units.Value = 25;   // lots of 10
				price.Value = 290;
				Assert.Equal("Кол-во в ед.изм. не соответствует кол-ву в лотах или оно 0", Click(form, "_btnOK", d => true));
				units.Value = 30;
				price.Value = 0;
				Assert.Equal(ResourceStrings.Instance.MSG_ORDER_BAD_PRICE, Click(form, "_btnOK", d => true));
				Assert.Empty(OrderDataCache.Instance.MyOrdersTable.Select("tickerId = '" + Sber + "' AND price = 2900"));

				price.Value = 290;
				Assert.Contains("Сбербанк ао", Click(form, "_btnOK", d => true));
				WaitFor(() => !form.Visible);
				MainDataset.OrderTableRow order = (MainDataset.OrderTableRow)OrderDataCache.Instance.MyOrdersTable.Select("tickerId = '" + Sber + "' AND price = 2900").Single();
				Assert.Equal(3, order.amount);
				Assert.False(order.isSell);
				Assert.Equal(Alpha, order.clientId);

				form = ShowForm(worker, () => worker.LoadData(ds.OrderTable.FindByid(order.id), OrderForm.FormMode.Del, false));
				Click(form, "_btnOK", d => true);
				WaitFor(() => _server.Data.OrderTable.FindByid(order.id).deleted);
				form.Dispose();
			}, Tables);
		}
	}
}
