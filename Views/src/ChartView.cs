using System;
using System.Windows.Forms;
using System.Xml;
using CommonLib;
using ClientLoader;
using SpbBSKnownLayer.Framework;

namespace Views
{
	/// <summary>
	/// График: a ticker's candles from the archive, hourly until the chart toolbar changes the interval. The ticker,
	/// the interval and the chart's settings are saved with the layout.
	/// </summary>
	public class ChartView : RSUserControl
	{
		private readonly ChartEx _chart = new ChartEx();

		public static string Caption
		{
			get { return TradingLib.T("График", "Chart"); }
		}

		public ChartView(IBSHost iBSHost)
		{
			_chart.Dock = DockStyle.Fill;
			Controls.Add(_chart);
			ControlChartNavigation navigation = new ControlChartNavigation(_chart);
			_chart.Enter += _chart.ChartEx_Enter;
			_chart.Leave += _chart.ChartEx_Leave;
			// Under Mono the focus coming back to the chart (as ChartEx moves it away and back) raises no Enter.
			_chart.GotFocus += delegate { iBSHost.CurrentChartNavigation = navigation; };
			_chart.Init(navigation, this, iBSHost, ArcDataCache.TableType.ArcQuotation);
			_chart.CurrentInterval = AcrQuotationFactory.IntervalType.HOUR1;
			OptimalWidth = 600;
			OptimalHeight = 400;
		}

		/// <summary>Setting it loads the ticker's candles.</summary>
		public Guid TickerId
		{
			get { return _chart.ElementId; }
			set
			{
				_chart.ElementId = value;
				_chart.ChangeInterval(_chart.CurrentInterval);
			}
		}

		/// <summary>The workspace focuses the view when its panel becomes active; the chart takes the focus.</summary>
		public override void GotCtrlFocus()
		{
			_chart.Focus();
		}

		public override void SaveData(XmlNode node)
		{
			base.SaveData(node);
			XmlNode data = node.LastChild;
			AppendNode(data, "TickerId", TickerId.ToString());
			AppendNode(data, "Interval", _chart.CurrentInterval.ToString());
			_chart.SaveSettings(data);
		}

		public override void LoadData(XmlNode node)
		{
			base.LoadData(node);
			if (node == null)
				return;
			_chart.LoadSettings(node);
			XmlNode interval = node.SelectSingleNode("./Interval");
			if (interval != null)
				_chart.CurrentInterval = (AcrQuotationFactory.IntervalType)Enum.Parse(typeof(AcrQuotationFactory.IntervalType), interval.InnerText);
			XmlNode ticker = node.SelectSingleNode("./TickerId");
			if (ticker != null)
				TickerId = new Guid(ticker.InnerText);
		}
	}
}
