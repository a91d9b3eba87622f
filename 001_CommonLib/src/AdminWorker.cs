/*
 * Exposes administration of users, groups, gateways and permissions to COM callers, working on the
 * shared ClientDataCache dataset. The constructor refuses to build the object unless the cache's
 * import event allows it, and creates the holder that turns a gateway's typeName into its
 * configuration object. The Get* list methods wrap every row of one table in a BSDataRow. The two
 * writing methods first move onto the thread of the cache's SyncControl and edit the tables there.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.InteropServices;
using ClientLoader;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Services;

namespace CommonLib {
    /// <summary>
    /// Администрирование: пользователи, группы, шлюзы и права.
    /// </summary>
    [Guid("282ADE55-EF41-4c2d-BC2E-A687841AFC45")]
    [ComVisible(true)]
    public class AdminWorker : IAdminWorker {
        /// <summary>
        /// Интерфейс представляющий функциональность конфигурирования.
        /// </summary>
        private GateModulesHolder _cfgModule;

        /// <summary>
        /// Конструктор
        /// </summary>
        public AdminWorker() {
            // Construction throws when FireDoImportONEvent returns false, so no instance exists
            // without that permission.
            if(!ClientDataCache.Instance.DataCache.FireDoImportONEvent()) {
                throw new Exception("Вам отказано в динамическом импорте транзакций.");
            }
            // GetGateway uses this holder to turn a gateway row's typeName into that gateway's
            // configuration object.
            this._cfgModule = new GateModulesHolder();
        }

        /// <summary>
        /// Получить список пользователей
        /// </summary>
        public ArrayList GetUsers() {
            // Each row is wrapped in a BSDataRow; an empty UserTable yields an empty list, not
            // null. The other list methods follow the same pattern for their own tables.
            ArrayList list = new ArrayList();
            foreach(MainDataset.UserTableRow r in ClientDataCache.Instance.DataSet.UserTable) {
                list.Add(new BSDataRow(r));
            }
            return list;
        }

        /// <summary>
        /// Получить список шлюзов
        /// </summary>
        public ArrayList GetGateways()
        {
            ArrayList list = new ArrayList();
            foreach (MainDataset.GatewayTableRow r in ClientDataCache.Instance.DataSet.GatewayTable)
            {
                list.Add(new BSDataRow(r));
            }
            return list;
        }

        /// <summary>
        /// Получить список прав
        /// </summary>
        public ArrayList GetPermissions()
        {
            ArrayList list = new ArrayList();
            foreach (MainDataset.PermissionsTableRow r in ClientDataCache.Instance.DataSet.PermissionsTable)
            {
                list.Add(new BSDataRow(r));
            }
            return list;
        }

        /// <summary>
        /// Получить список групп
        /// </summary>
        public ArrayList GetGroups()
        {
            ArrayList list = new ArrayList();
            foreach (MainDataset.UserGroupTableRow r in ClientDataCache.Instance.DataSet.UserGroupTable)
            {
                list.Add(new BSDataRow(r));
            }
            return list;
        }

        /// <summary>
        /// Matches CreateUserClient's signature so the method can be passed to SyncControl.Invoke.
        /// </summary>
        delegate string CreateUserClientDelegate(Guid parentGroupId, Guid permissonsId, string login, string pwd, bool changePasswordOnNextLogin);

        /// <summary>
        /// Получить объект конфигурирования для шлюза по id шлюза.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public object GetGateway(Guid id)
        {
            // Returns null when no gateway row has this id; otherwise it returns what the holder
            // gives for the row's typeName, which AddClientToGroup casts to IGateWorker.
            object ret = null;
            MainDataset.GatewayTableRow row = null;
            row = ClientDataCache.Instance.DataSet.GatewayTable.FindByid(id);
            if (row != null)
            {
                ret = this._cfgModule.GetClientMainModuleObject(row.typeName);
            }

            return ret;
        }
       
        /// <summary>
        /// Создать пользователя
        /// </summary>
        public string CreateUserClient(Guid parentGroupId, Guid permissonsId, string login, string pwd, bool changePasswordOnNextLogin)
        {
            // Off the SyncControl thread, the method calls itself through Invoke with the same
            // arguments and returns that call's string, so the tables are edited only on that
            // thread.
            if(ClientDataCache.Instance.DataCache.SyncControl.InvokeRequired) {
                return (string)ClientDataCache.Instance.DataCache.SyncControl.Invoke(new CreateUserClientDelegate(CreateUserClient), new object[] {parentGroupId,permissonsId,login, pwd, changePasswordOnNextLogin});
            }
            else{
                MainDataset.UserGroupTableRow groupRow = null;
                MainDataset.UserTableRow userRow = null;
                // This id becomes the new group's key, the user's groupId and the return value;
                // the user row gets a separate id of its own.
                Guid id = Guid.NewGuid();
                try {
                    // A personal group named after the login is created with the caller's parent
                    // group and permissions, and the user row then points to it. For login
                    // "trader1", the group name, user login and user name all become "trader1".
                    groupRow = ClientDataCache.Instance.DataSet.UserGroupTable.NewUserGroupTableRow();
                    userRow = ClientDataCache.Instance.DataSet.UserTable.NewUserTableRow();
                    groupRow.id = id;
                    groupRow.parentGroupId = parentGroupId;
                    groupRow.permissionsId = permissonsId;
                    groupRow.name = login;
                    groupRow.deleted = false;
                    groupRow.updTime = -1;
                    ClientDataCache.Instance.DataSet.UserGroupTable.Rows.Add(groupRow);
                    userRow.id = Guid.NewGuid();
                    userRow.deleted = false;
                    userRow.updTime = -1;
                    userRow.login = login;
                    userRow.name = login;
                    userRow.description = "";
                    userRow.disabled = false;
                    userRow.SetdisableTimeNull();
                    // The row stores only the CommonHelper.Encode result of the password.
                    userRow.password = CommonHelper.Encode(pwd);
                    userRow.changePasswordOnNextLogin = changePasswordOnNextLogin;
                    userRow.groupId = id;
                    ClientDataCache.Instance.DataSet.UserTable.Rows.Add(userRow);

                }
                catch {
                    // On failure, RejectChanges is called on each row that was created, which
                    // removes a row already added to its table in the Added state, and then the
                    // original exception is rethrown.
                    if(groupRow != null) {
                        groupRow.RejectChanges();
                    }
                    if(userRow != null) {
                        userRow.RejectChanges();
                    }
                    throw;
                }
                // The group id, not the user id, is returned; the new rows stay in the local
                // dataset, and no SendChanges is made here.
                return id.ToString();
            }
        }
       
        /// <summary>
        /// Дополнительная функция для вызова из jscript
        /// </summary>
        public string CreateUserClient2(string parentGroupId, string permissonsId, string login, string pwd, bool changePasswordOnNextLogin)
        {
            // Takes the ids as strings for script callers. new Guid throws FormatException on a
            // malformed id and ArgumentNullException on null, before any row is created.
            return CreateUserClient(new Guid(parentGroupId), new Guid(permissonsId), login, pwd, changePasswordOnNextLogin);
        }

        private delegate void AddClientToGroupDelegate(Guid gateId, string groupId, Guid brokerId, string clientCode);

        /// <summary>
        /// Добавить счет в группу
        /// </summary>
        public void AddClientToGroup(Guid gateId, string groupId, Guid brokerId, string clientCode) {
            // As in CreateUserClient, the method runs itself through SyncControl.Invoke when it is
            // called from another thread.
            if (ClientDataCache.Instance.DataCache.SyncControl.InvokeRequired)
            {
                ClientDataCache.Instance.DataCache.SyncControl.Invoke(new AddClientToGroupDelegate(AddClientToGroup), new object[] { gateId, groupId, brokerId, clientCode });
            }
            else
            {
                Guid clientId = Guid.Empty;
                // The gateway id must exist. Otherwise GetGateway returns null, and the first call
                // on gateWorker throws as soon as ClientTable has a row.
                IGateWorker gateWorker = (IGateWorker)this.GetGateway(gateId);
                foreach (MainDataset.ClientTableRow row in ClientDataCache.Instance.DataSet.ClientTable)
                {
                    // The first client whose external data the gateway decodes to this broker id
                    // and display code is taken; later matches are ignored.
                    if(gateWorker.GetBrokerIdOfClient(row.externalData) == brokerId && gateWorker.GetDisplayClientCode(row.externalData) == clientCode) {
                        clientId = row.id;
                        break;
                    }
                }
                // When nothing matches, including when ClientTable is empty, the method throws
                // with the message that the account was not found.
                if(clientId == Guid.Empty) {
                    throw new Exception("Счет не найден.");
                }
                // The link is created only when this client and group pair is absent, so a
                // repeated call adds no duplicate and sends nothing.
                if (ClientDataCache.Instance.DataSet.GroupToClientsTable.FindByclientIdgroupId(clientId, new Guid(groupId)) == null)
                {
                    MainDataset.GroupToClientsTableRow gr = ClientDataCache.Instance.DataSet.GroupToClientsTable.NewGroupToClientsTableRow();
                    gr.clientId = clientId;
                    gr.groupId = new Guid(groupId);
                    gr.updTime = -1;
                    gr.deleted = false;
                    ClientDataCache.Instance.DataSet.GroupToClientsTable.Rows.Add(gr);
                    // The new link is pushed out immediately, which CreateUserClient does not do.
                    ClientDataCache.Instance.DataCache.SendChanges();
                }
            }

        }
    }
}
