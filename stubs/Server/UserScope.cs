// Stand-in server: what the session's user may see and change. The admin group (no parent group) sees and
// changes everything; other users see their own user, group, permissions and certificates, the clients linked to
// their group and what belongs to them, and change only what their permissions allow.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SpbBSKnownLayer;

namespace Server
{
	public class UserScope
	{
		private readonly MainDataset _data;

		public UserScope(ClientSession session)
		{
			_data = session.Server.Data;
			User = session.User;
			if (User == null)
				throw new InvalidOperationException("Пользователь сессии не найден");
			Group = _data.UserGroupTable.FindByid(User.groupId);
			IsAdmin = Group != null && Group.IsparentGroupIdNull();
			Permissions = Group == null ? null : _data.PermissionsTable.FindByid(Group.permissionsId);
			Clients = new HashSet<Guid>(IsAdmin
				? _data.ClientTable.Cast<MainDataset.ClientTableRow>().Select(c => c.id)
				: _data.GroupToClientsTable.Cast<MainDataset.GroupToClientsTableRow>().Where(l => !l.deleted && Group != null && l.groupId == Group.id).Select(l => l.clientId));
		}

		public MainDataset.UserTableRow User { get; private set; }
		public MainDataset.UserGroupTableRow Group { get; private set; }
		public MainDataset.PermissionsTableRow Permissions { get; private set; }
		public bool IsAdmin { get; private set; }
		/// <summary>The clients the user works for.</summary>
		public HashSet<Guid> Clients { get; private set; }

		public bool IsOwn(object clientId)
		{
			return clientId is Guid && Clients.Contains((Guid)clientId);
		}

		public bool Sees(DataRow row)
		{
			if (IsAdmin)
				return true;
			if (row is MainDataset.UserTableRow)
				return ((MainDataset.UserTableRow)row).id == User.id;
			if (row is MainDataset.UserGroupTableRow)
				return Group != null && ((MainDataset.UserGroupTableRow)row).id == Group.id;
			if (row is MainDataset.PermissionsTableRow)
				return Group != null && ((MainDataset.PermissionsTableRow)row).id == Group.permissionsId;
			if (row is MainDataset.CertificateTableRow)
				return ((MainDataset.CertificateTableRow)row).userId == User.id;
			if (row is MainDataset.ClientTableRow)
				return Clients.Contains(((MainDataset.ClientTableRow)row).id);
			if (row is MainDataset.GroupToClientsTableRow)
				return Group != null && ((MainDataset.GroupToClientsTableRow)row).groupId == Group.id;
			if (row is MainDataset.ClientToSectionsTableRow)
				return Clients.Contains(((MainDataset.ClientToSectionsTableRow)row).clientId);
			MainDataset.OrderTableRow order = row as MainDataset.OrderTableRow;
			if (order != null && !order.IstargetClientIdNull())
				return IsOwn(order["clientId"]) || IsOwn(order.targetClientId);
			return true;
		}

		/// <summary>The row's values as the user may see them: no passwords, and no ids of other brokers' clients.</summary>
		public object[] Values(DataRow row)
		{
			object[] values = row.ItemArray;
			DataColumnCollection columns = row.Table.Columns;
			if (row is MainDataset.UserTableRow)
				values[columns["password"].Ordinal] = null;
			if (IsAdmin)
				return values;
			if (row is MainDataset.OrderTableRow && ((MainDataset.OrderTableRow)row).IstargetClientIdNull() && !IsOwn(row["clientId"]))
			{
				values[columns["clientId"].Ordinal] = null;
				values[columns["updUserId"].Ordinal] = null;
			}
			if (row is MainDataset.DealTableRow)
			{
				foreach (string column in new string[] { "buyerClientId", "sellerClientId" })
				{
					if (!IsOwn(row[column]))
						values[columns[column].Ordinal] = null;
				}
			}
			return values;
		}

		/// <summary>Throws unless the user may change the table's rows (orders, deals and quotes change only through their queries).</summary>
		public void CheckChange(DataTable table)
		{
			MainDataset ds = _data;
			if (table == ds.OrderTable || table == ds.DealTable || table == ds.QuotationTable || table == ds.ArcCandelsTempl)
				throw new UnauthorizedAccessException("Таблицу " + table.TableName + " нельзя изменять напрямую");
			if (IsAdmin || table == ds.AdrDealsMessagesTable)
				return;
			string permission = null;
			if (table == ds.UserTable)
				permission = "changeUsers";
			else if (table == ds.UserGroupTable)
				permission = "changeGroups";
			else if (table == ds.GroupToClientsTable)
				permission = "manageClientToGroupLinks";
			else if (table == ds.ClientTable)
				permission = "manageClientLimits";
			if (permission == null || Permissions == null || !(bool)Permissions[permission])
				throw new UnauthorizedAccessException("Недостаточно прав для изменения таблицы " + table.TableName);
		}

		/// <summary>Throws unless a non-admin's changed row (old or new values) belongs to the user's clients.</summary>
		public void CheckRow(DataRow row)
		{
			if (IsAdmin)
				return;
			bool own = true;
			if (row is MainDataset.AdrDealsMessagesTableRow)
				own = IsOwn(row["senderClientId"]);
			else if (row is MainDataset.ClientTableRow)
				own = IsOwn(row["id"]);
			else if (row is MainDataset.GroupToClientsTableRow)
				own = Group != null && row["groupId"].Equals(Group.id);
			if (!own)
				throw new UnauthorizedAccessException("Нет доступа к счету");
		}
	}
}
