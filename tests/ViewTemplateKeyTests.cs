using System;
using System.Collections.Generic;
using MelraVan;
using Xunit;

namespace Tests
{
	public class ViewTemplateKeyTests
	{
		[Fact]
		public void OneTemplatePerViewTypeAndWorkspace()
		{
			Guid ws = Guid.NewGuid();
			var templates = new Dictionary<ViewTemplateKey, string>();
			templates[new ViewTemplateKey("Views.QuotationsView", ws)] = "first";
			templates[new ViewTemplateKey("Views.QuotationsView", ws)] = "second";
			templates[new ViewTemplateKey("Views.QuotationsView", Guid.Empty)] = "default";
			templates[new ViewTemplateKey("Views.OrdersView", ws)] = "orders";

			Assert.Equal(3, templates.Count);
			Assert.Equal("second", templates[new ViewTemplateKey("Views.QuotationsView", ws)]);
		}
	}
}
