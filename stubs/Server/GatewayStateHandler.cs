// Stand-in server: a gateway paused or run again. A paused gateway takes no orders and no client checks.
using System;
using System.IO;
using DXChannels.DXQueries;
using SpbBSKnownLayer;

namespace Server
{
	public class GatewayStateHandler : QueryHandler<DXGatewayState>
	{
		protected override void Handle(DXGatewayState query, ClientSession session, BinaryWriter result)
		{
			if (!new UserScope(session).IsAdmin)
				throw new UnauthorizedAccessException("Управлять шлюзом может только администратор");
			MainDataset.GatewayTableRow gateway = session.Server.Data.GatewayTable.FindByid(query.GatewayId);
			if (gateway == null || gateway.deleted)
				throw new ArgumentException("Не найден шлюз");
			gateway.paused = query.Action == DXGatewayState.GatewayAction.Pause;
			gateway.AcceptChanges();
			session.Server.Save();
		}
	}
}
