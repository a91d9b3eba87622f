/*
 * Lets the user see, add and remove one chart's indicators. The constructor builds and wires the
 * controls and then selects the first supported indicator. OnAdd and OnRemove change the chart
 * first and then call Reload(null), so the list is rebuilt from the chart rather than patched.
 * UpdateButtons keeps the period box and both buttons in step with the two selections.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BSChartControl.ChartElements;

namespace BSChartControl.ManageIndicators
{
	/// <summary>The chart's indicators: lists those on the chart by area and adds or removes them.</summary>
	public class IndicatorsManageForm : Form
	{
		/// <summary>An indicator on the chart, with its area.</summary>
		private class Entry
		{
			public IndicatorsArea Area;
			public ChartIndicator Indicator;
			public string Text;

			/// <summary>
			/// The list box shows an item through ToString, so each entry appears as its prepared
			/// area-and-indicator text.
			/// </summary>
			public override string ToString()
			{
				return Text;
			}
		}

		private readonly BSChart _chart;
		private readonly ListBox _lbChart = new ListBox();
		private readonly ListBox _lbSupported = new ListBox();
		private readonly NumericUpDown _nudPeriod = new NumericUpDown();
		private readonly Button _btnAdd = new Button();
		private readonly Button _btnRemove = new Button();

		public IndicatorsManageForm(BSChart chart)
		{
			_chart = chart;
			Text = "Индикаторы";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(580, 280);

			AddLabel("На графике:", 10, 10);
			_lbChart.SetBounds(10, 30, 280, 200);
			AddLabel("Доступные:", 300, 10);
			_lbSupported.SetBounds(300, 30, 270, 140);
			_lbSupported.Items.AddRange(BSChart.GetSupportedIndicators());
			AddLabel("Период:", 300, 182);
			_nudPeriod.SetBounds(370, 180, 60, 20);
			// Value throws outside Minimum..Maximum, so the default period of an indicator with a
			// period must lie in 2..500 when OnSupportedSelected copies it in.
			_nudPeriod.Minimum = 2;
			_nudPeriod.Maximum = 500;
			_btnAdd.SetBounds(460, 178, 110, 24);
			_btnAdd.Text = "Добавить";
			_btnRemove.SetBounds(10, 240, 110, 26);
			_btnRemove.Text = "Удалить";
			Button close = new Button();
			close.SetBounds(470, 240, 100, 26);
			close.Text = "Закрыть";
			close.DialogResult = DialogResult.OK;
			AcceptButton = close;
			CancelButton = close;
			Controls.AddRange(new Control[] { _lbChart, _lbSupported, _nudPeriod, _btnAdd, _btnRemove, close });

			_lbSupported.SelectedIndexChanged += new EventHandler(OnSupportedSelected);
			_lbChart.SelectedIndexChanged += delegate { UpdateButtons(); };
			_btnAdd.Click += new EventHandler(OnAdd);
			_btnRemove.Click += new EventHandler(OnRemove);
			// This must come after the handlers above: changing the index raises
			// SelectedIndexChanged, which fills the period and sets the buttons before the form is
			// shown.
			_lbSupported.SelectedIndex = 0;
		}

		private void AddLabel(string text, int x, int y)
		{
			Label label = new Label();
			label.Text = text;
			label.AutoSize = true;
			label.Location = new Point(x, y);
			Controls.Add(label);
		}

		/// <summary>Fills the list from the chart; the first indicator of the selected area (if any) is selected.</summary>
		public void Reload(SelectedObjects selected)
		{
			_lbChart.Items.Clear();
			for (int a = 0; a < _chart.Areas.Count; a++)
			{
				IndicatorsArea area = _chart.Areas[a];
				foreach (ChartIndicator indicator in area.Indicators)
				{
					Entry entry = new Entry { Area = area, Indicator = indicator };
					entry.Text = (area.IsMain ? "Основное окно" : "Окно " + (a + 1)) + ": " + indicator;
					_lbChart.Items.Add(entry);
					// Items.Clear reset the selection, so only the first match is picked. Example:
					// the main area has two indicators, the second area one, and the second area
					// is selected; entries 0 and 1 fail the test, entry 2 is selected, and later
					// entries are skipped because an index is already set.
					if (selected != null && selected._indArea == area && _lbChart.SelectedIndex < 0)
						_lbChart.SelectedIndex = _lbChart.Items.Count - 1;
				}
			}
			UpdateButtons();
		}

		private void UpdateButtons()
		{
			ChartIndicator indicator = _lbSupported.SelectedItem as ChartIndicator;
			_nudPeriod.Enabled = indicator != null && indicator.HasPeriod;
			_btnAdd.Enabled = indicator != null;
			_btnRemove.Enabled = _lbChart.SelectedItem != null;
		}

		/// <summary>A newly selected indicator shows its default period.</summary>
		private void OnSupportedSelected(object sender, EventArgs e)
		{
			ChartIndicator indicator = _lbSupported.SelectedItem as ChartIndicator;
			if (indicator != null && indicator.HasPeriod)
				_nudPeriod.Value = indicator.Period;
			UpdateButtons();
		}

		private void OnAdd(object sender, EventArgs e)
		{
			ChartIndicator indicator = _lbSupported.SelectedItem as ChartIndicator;
			if (indicator == null)
				return;
			// The box's value is passed even for an indicator without a period, whose box is
			// disabled but keeps its last value.
			ChartIndicator added = indicator.Clone((int)_nudPeriod.Value);
			_chart.AddIndicator(added);
			Reload(null);
			// Reload(null) leaves nothing selected, so the new entry is found by reference to the
			// clone and selected to show what was added.
			for (int i = 0; i < _lbChart.Items.Count; i++)
			{
				if (((Entry)_lbChart.Items[i]).Indicator == added)
					_lbChart.SelectedIndex = i;
			}
		}

		private void OnRemove(object sender, EventArgs e)
		{
			Entry entry = _lbChart.SelectedItem as Entry;
			if (entry == null)
				return;
			_chart.RemoveIndicator(entry.Area, entry.Indicator);
			// After the rebuild nothing is selected, so Remove stays off until another entry is
			// chosen.
			Reload(null);
		}
	}
}
