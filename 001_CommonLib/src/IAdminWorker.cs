/*
 * Declares administrative operations: listing users, gateways, permissions and groups as
 * ArrayLists, fetching one gateway by id, creating client users with Guid or string ids, and
 * adding clients to groups.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace CommonLib
{
	public interface IAdminWorker
	{
    ArrayList GetUsers();
		ArrayList GetGateways();
		ArrayList GetPermissions();
		ArrayList GetGroups();
    object GetGateway(Guid id);

    string CreateUserClient(Guid parentGroupId, Guid permissonsId, string login, string pwd, bool changePasswordOnNextLogin);
    string CreateUserClient2(string parentGroupId, string permissonsId, string login, string pwd, bool changePasswordOnNextLogin);
    void AddClientToGroup(Guid gateId, string groupId, Guid brokerId, string clientCode);
	}
}
