using System;
using System.Drawing;
using System.IO;
using CommonLib;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Resources;
using SpbBSKnownLayer.Services;
using Xunit;

namespace Tests
{
	public class KnownLayerTests
	{
		[Fact]
		public void IntervalNumberCoversItsInterval()
		{
			DateTime time = new DateTime(2024, 3, 15, 10, 7, 30);
			int n = AcrQuotationFactory.DateToInterval(time, AcrQuotationFactory.IntervalType.MINUTE5);
			Assert.Equal(new DateTime(2024, 3, 15, 10, 5, 0), AcrQuotationFactory.IntervalToDate(n, AcrQuotationFactory.IntervalType.MINUTE5));
			Assert.Equal(new DateTime(2024, 3, 15, 10, 10, 0), AcrQuotationFactory.IntervalToDate(n + 1, AcrQuotationFactory.IntervalType.MINUTE5));
			int day = AcrQuotationFactory.DateToInterval(time, AcrQuotationFactory.IntervalType.DAY1);
			Assert.Equal(time.Date, AcrQuotationFactory.IntervalToDate(day, AcrQuotationFactory.IntervalType.DAY1));
		}

		[Fact]
		public void ResourceStringsAnswerInTheChosenLanguage()
		{
			SpbBSLocalizer saved = ResourceStrings.Instance.Localizer;
			try
			{
				ResourceStrings.Instance.Localizer = new SpbBSLocalizer(SpbBSLocalizer.LANGUAGE.RUS);
				Assert.Equal("Внимание", ResourceStrings.Instance.MSG_WARNING);
				Assert.Equal("Торговля", ResourceStrings.Instance.Localizer.Localize("Trading"));
				ResourceStrings.Instance.Localizer = new SpbBSLocalizer(SpbBSLocalizer.LANGUAGE.LANGUAGE_ENGLISH);
				Assert.Equal("Warning", ResourceStrings.Instance.MSG_WARNING);
				Assert.Equal("Trading", ResourceStrings.Instance.Localizer.Localize("Trading"));
			}
			finally
			{
				ResourceStrings.Instance.Localizer = saved;
			}
		}

		[Fact]
		public void OrderWarningsHoldTheWordReplacedForSpecialSectionOffers()
		{
			SpbBSLocalizer saved = ResourceStrings.Instance.Localizer;
			try
			{
				ResourceStrings.Instance.Localizer = new SpbBSLocalizer(SpbBSLocalizer.LANGUAGE.RUS);
				Assert.Contains("заявку", string.Format(ResourceStrings.Instance.MSG_WARNING_SET_BUY_ORDER, "SBER", 10, 250));
				ResourceStrings.Instance.Localizer = new SpbBSLocalizer(SpbBSLocalizer.LANGUAGE.LANGUAGE_ENGLISH);
				Assert.Contains("order", string.Format(ResourceStrings.Instance.MSG_WARNING_EDIT_SELL_ORDER, "SBER", 10));
			}
			finally
			{
				ResourceStrings.Instance.Localizer = saved;
			}
		}

		[Fact]
		public void MainSettingsComeBackFromFormBin()
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "form.bin");
			Guid gate = Guid.NewGuid(), client = Guid.NewGuid();
			MainSettings settings = MainSettings.Instance;
			settings.WindowSize = new Size(900, 600);
			settings.DefaultClientWithGate[gate] = client;
			settings.Save(file);
			settings.WindowSize = new Size(100, 100);
			settings.DefaultClientWithGate.Clear();
			settings.Load(file);
			Assert.Equal(new Size(900, 600), settings.WindowSize);
			Assert.Equal(client, settings.DefaultClientWithGate[gate]);
			Directory.Delete(Path.GetDirectoryName(file), true);
		}

		[Fact]
		public void GateModuleIsMadeOncePerTypeName()
		{
			GateModulesHolder holder = new GateModulesHolder();
			object module = holder.GetClientMainModuleObject(typeof(FakeGateModule).FullName);
			Assert.IsType<FakeGateModule>(module);
			Assert.Same(module, new GateModulesHolder().GetClientMainModuleObject(typeof(FakeGateModule).FullName));
			Assert.Null(holder.GetClientMainModuleObject("NoSuch.GatewayModule"));
		}

		[Fact]
		public void MainDatasetRowsAreTypedAndKeyed()
		{
			MainDataset ds = new MainDataset();
			MainDataset.TickerTableRow row = ds.TickerTable.NewTickerTableRow();
			row.id = Guid.NewGuid();
			row.gatewayId = Guid.NewGuid();
			row.name = "SBER";
			ds.TickerTable.Rows.Add(row);
			MainDataset.TickerTableRow found = ds.TickerTable.FindByid(row.id);
			Assert.Same(row, found);
			Assert.True(found.IssectionIdNull());
			Assert.Null(found.externalData);
			Assert.Equal(1m, found.lotSize);
			Assert.Equal("id", ds.TickerTable.idColumn.ColumnName);
		}
	}

	public class FakeGateModule
	{
	}
}
