// Stand-in server: the new-client check of a gateway. The stand-in has no exchange to ask, so the gateway's
// clients are those of its ClientTable rows; a client linked to no group yet is new and is linked to the admin
// groups, so that the administrators see it.
using System;
using System.IO;
using System.Linq;
using DXChannels.DXQueries;
using SpbBSKnownLayer;

namespace Server
{
	public class UpdateClientsHandler : QueryHandler<DXUpdateClients>
	{
		protected override void Handle(DXUpdateClients query, ClientSession session, BinaryWriter result)
		{
			MainDataset data = session.Server.Data;
			if (!new UserScope(session).IsAdmin)
				throw new UnauthorizedAccessException("Проверять новых клиентов может только администратор");
			MainDataset.GatewayTableRow gateway = data.GatewayTable.FindByid(query.GatewayId);
			if (gateway == null || gateway.deleted)
				throw new ArgumentException("Не найден шлюз");
			if (gateway.paused)
				throw new InvalidOperationException("Шлюз " + gateway.name + " приостановлен");
			var linked = data.GroupToClientsTable.Cast<MainDataset.GroupToClientsTableRow>().Where(l => !l.deleted).Select(l => l.clientId).ToList();
			var newClients = data.ClientTable.Cast<MainDataset.ClientTableRow>().Where(c => c.gatewayId == gateway.id && !c.deleted && !linked.Contains(c.id)).ToList();
			foreach (MainDataset.ClientTableRow client in newClients)
			{
				foreach (MainDataset.UserGroupTableRow group in data.UserGroupTable.Cast<MainDataset.UserGroupTableRow>().Where(g => g.IsparentGroupIdNull() && !g.deleted))
					data.GroupToClientsTable.AddGroupToClientsTableRow(client.id, group.id, -1, false);
			}
			data.AcceptChanges();
			session.Server.Save();
			result.Write(newClients.Count);
		}
	}
}
