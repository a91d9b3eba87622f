/*
 * Gives a host admin tree its gateway branch and the menu actions for it. FillDataForNode and
 * UpdateNode build nodes under gateway or client rows, using the shared client data cache. Each
 * node gets an ExNodeTag holding its row, id, type number, menu and unit worker, and the menu
 * handlers read that tag from the selected node. GetImageList must run first because it creates
 * the type numbers that every tree builder and handler compares against. InitComponents must also
 * run before any tree is built, since it creates the menus and workers that get copied into the
 * tags. The check for new clients runs on a pool thread and comes back through Invoke, and
 * _isUpdateNewClients stops rebuilds of the tree until it finishes.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

using SpbBSKnownLayer;
using CommonLib;
using CylevoData;
using ClientLoader;
using SpbBSKnownLayer.Resources;
using DevExpress.XtraBars;
using System.Threading;
using DXChannels.DXQueries;



namespace CalraNor
{
	/// <summary>
	/// Implements the host's gateway worker contract. Its state lives in its fields, so one
	/// instance serves one tree and one host.
	/// </summary>
	public class GatewayModule : CommonLib.IGateWorker
	{
		/// <summary>
		/// Owner window for dialogs and error boxes. It stays null until ParentWnd is set.
		/// </summary>
		private IWin32Window	_parentWnd;

		/// <summary>
		/// Menu for gateway nodes, built in Init. Its items are enabled or disabled in
		/// _gateContextMenu_Popup, based on the gateway's running state.
		/// </summary>
		private CommonLib.ContextMenuWithSecurity	        _gateContextMenu;
		/// <summary>
		/// Menu placed in the tags of client nodes built by RefreshClients and CreateTreeForClient.
		/// </summary>
		private CommonLib.ContextMenuWithSecurity	        _clientContextMenu;
		/// <summary>
		/// Worker stored in gateway tags; handlers call Edit and Delete on it through the tag.
		/// </summary>
		private GatewayUnitWorker                           _gatewayUnitWorker;
		/// <summary>
		/// Worker stored in client tags; EditNode calls its Edit overload that also takes the
		/// parent gateway tag.
		/// </summary>
		private ClientUnitWorker                            _clientUnitWorker;

		/// <summary>
		/// Taken from the first node passed to FillDataForNode. Every handler reads the selected
		/// node from it, and while it is null they do nothing.
		/// </summary>
		private TreeView                                    _treeView;
		/// <summary>
		/// Type numbers for TS, broker, client and locked client nodes. It is null until
		/// GetImageList runs, and any comparison against it before then throws.
		/// </summary>
		private CustomAdminNodeType                         _customAdminNodeType;

		/// <summary>
		/// Holds the image list returned by GetImageList; node image indexes point into it.
		/// </summary>
		private ResourceForm                                _resForm;

        /// <summary>
        /// Refreshes only the client table and the group-to-client link table. Its lifetime ends
        /// when the tree is disposed.
        /// </summary>
        private CommonLib.TableRefresher                    _clientsRefresher;

        /// <summary>
        /// Toggled in _clientContextMenu_Popup by the client's locked state.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem           _deleteClient;
        /// <summary>
        /// Kept so the popup handler can turn Start and Stop on or off apart from the other gateway
        /// items.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem           _miStartGateway;
        private DevExpress.XtraBars.BarButtonItem           _miStopGateway;
        /// <summary>
        /// Disabled in the popup while a new-client update is running.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem           _miUpdateClients;

        /// <summary>
        /// True from queuing UpdateNewClients until UpdateNewClientsDone ends. While true,
        /// CreateTreeForGateway does nothing.
        /// </summary>
        bool                                                _isUpdateNewClients;

		public GatewayModule()
		{
			_parentWnd = null;
			_resForm = new ResourceForm();
		}

		/// <summary>
		/// Builds the gateway menu on the host's bar manager. Each item carries an access mode and
		/// an access object for the security layer. It also creates the workers and the client
		/// refresher.
		/// </summary>
		protected void Init(CommonLib.IBSHost iBSHost)
		{
			_gateContextMenu = new CommonLib.ContextMenuWithSecurity(iBSHost.BarManager);
            // Each handler acts on the tree's selected node and not on the menu's own target.
            _miUpdateClients = _gateContextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_CHECK_NEW_CLIENTS,           OnRefreshNewClients,            CommonLib.ClientSecurity.AccessMode.Execute, CommonLib.ClientSecurity.AccessObject.Update);
            _gateContextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_REFRESH_CLIENTS,       OnRefreshClients,               CommonLib.ClientSecurity.AccessMode.Execute, CommonLib.ClientSecurity.AccessObject.Action);
            _miStopGateway   = _gateContextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_STOP, true,                  OnStopGateway,                  CommonLib.ClientSecurity.AccessMode.Modify, CommonLib.ClientSecurity.AccessObject.CommandExpertAdviser);
            _miStartGateway  = _gateContextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_START,                      OnStartGateway,                 CommonLib.ClientSecurity.AccessMode.Modify, CommonLib.ClientSecurity.AccessObject.CommandEnableAdviser);
            _gateContextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_EDIT,       true,                 OnEditNode,                     CommonLib.ClientSecurity.AccessMode.Read,   CommonLib.ClientSecurity.AccessObject.AdviserSettings);
            _gateContextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_DELETE,                           OnDeleteNode,                   CommonLib.ClientSecurity.AccessMode.Write,  CommonLib.ClientSecurity.AccessObject.AdviserSettings);
			_gateContextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_VIEW,                             OnViewNode,                     CommonLib.ClientSecurity.AccessMode.Read,   CommonLib.ClientSecurity.AccessObject.AdviserSettings);
			_gateContextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_ADD_BROKER, true,                 OnAddNewBS,                     CommonLib.ClientSecurity.AccessMode.Write,  CommonLib.ClientSecurity.AccessObject.Broker);
            // The popup handler recomputes which items are enabled each time the menu opens.
            _gateContextMenu.Popup += new EventHandler(_gateContextMenu_Popup);
			// The workers get _parentWnd as it is now. Setting ParentWnd later changes this field
			// but not the value already passed to them.
			_gatewayUnitWorker = new GatewayUnitWorker(_parentWnd);
            _clientUnitWorker = new ClientUnitWorker(_parentWnd);

            _clientsRefresher = new CommonLib.TableRefresher();
            // Only these two tables are reloaded when SyncRefresh is called on this refresher.
            _clientsRefresher.TablesForRefresh.Add(ClientDataCache.Instance.DataSet.ClientTable.TableName);
            _clientsRefresher.TablesForRefresh.Add(ClientDataCache.Instance.DataSet.GroupToClientsTable.TableName);
            // The RefreshOK handler is empty, so the tree is rebuilt explicitly by the callers of
            // SyncRefresh.
            _clientsRefresher.RefreshOK += new EventHandler(_clientsRefresher_RefreshOK);
		}

		protected void OnAddNewTS(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
		{
        }

		/// <summary>
		/// Opens the broker creation dialog for the selected gateway node and rebuilds that node's
		/// children when the dialog returns OK.
		/// </summary>
		protected void OnAddNewBS(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
		{
			try
			{
				if (_treeView != null && _treeView.SelectedNode != null && _treeView.SelectedNode.Tag != null)
				{
					TreeNode nodeGateway = _treeView.SelectedNode;
					// The cast assumes the selected node is a gateway node. Any other row type
					// throws InvalidCastException, which the catch below shows to the user.
					MainDataset.GatewayTableRow rowGateway = (MainDataset.GatewayTableRow)((ExNodeTag)nodeGateway.Tag)._dr;
					using (CreateBrokerForm form = new CreateBrokerForm(rowGateway))
					{
						// The form sends the broker to the server; the gateway's nodes show it.
						if (form.ShowDialog(_parentWnd) == DialogResult.OK)
							RefreshClients(nodeGateway, rowGateway);
					}
				}
			}
			catch (Exception e)
			{
				// Every failure, including the form's own, ends here as an error box, and the tree
				// is left as it was.
				ClientLogger.ShowError(_parentWnd, e);
			}
        }

		protected void OnAddNewClient(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
		{
		}

		protected void OnEditClientLimits(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
		{
		}

		/// <summary>
		/// Client nodes are edited together with their parent gateway tag, and the gateway's
		/// children are rebuilt unless the edit stayed read-only. Every other node type, locked
		/// clients included, is edited through its own tag alone, with no rebuild.
		/// </summary>
		protected void EditNode(bool bReadOnly)
		{
			ExNodeTag tag = null;
			ExNodeTag tagParent = null;
            if (_treeView != null && _treeView.SelectedNode != null && _treeView.SelectedNode.Tag != null)
            { 
                tag = (ExNodeTag) _treeView.SelectedNode.Tag;
                if (tag != null)
                {
                    // Only the active client type takes this branch. A locked client falls to the
                    // else branch, which calls the two-argument Edit.
                    if (tag._Type == _customAdminNodeType.Client)
                    {
                        if (_treeView.SelectedNode.Parent != null && _treeView.SelectedNode.Parent.Tag != null)
                        {
                            tagParent = (ExNodeTag)_treeView.SelectedNode.Parent.Tag;
                            if (tagParent != null)
                            {
                                // bReadOnly is passed by ref, so the worker can change it. For
                                // example, View passes true, and if the worker leaves it true
                                // nothing is rebuilt.
                                tag._unitWorker.Edit(tagParent, tag, ref bReadOnly);
                                if (!bReadOnly)
                                    RefreshClients(_treeView.SelectedNode.Parent, (MainDataset.GatewayTableRow)tagParent._dr);
                            }
                        }
                    }
                    else
                        tag._unitWorker.Edit(tag, bReadOnly);
                }
			}
		}

		/// <summary>
		/// Menu entry for editing. It is the same as OnViewNode except that it passes false.
		/// </summary>
		protected void OnEditNode(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
		{
			try
			{
				EditNode(false);
			}
			catch (Exception e)
			{
				ClientLogger.ShowError(_parentWnd, e);
			}
		}

		/// <summary>
		/// Menu entry for read-only viewing through the same EditNode path.
		/// </summary>
		protected void OnViewNode(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
		{
			try
			{
				EditNode(true);
			}
			catch (Exception e)
			{
				ClientLogger.ShowError(_parentWnd, e);
			}
		}

		/// <summary>
		/// Deletes the selected node through its own worker. For a client or locked client it then
		/// rebuilds the parent gateway's children, which also removes the deleted client's node.
		/// </summary>
		protected void OnDeleteNode(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
		{
			ExNodeTag tag    = null;
            ExNodeTag tagBS = null;

			try
			{
                if (_treeView != null && _treeView.SelectedNode != null && _treeView.SelectedNode.Tag != null)
				{
					tag = (ExNodeTag)_treeView.SelectedNode.Tag;
                    // Delete is called for any node type; the refresh below happens only for
                    // client types.
                    tag._unitWorker.Delete(tag);

                    // Other node types get no rebuild, so their node stays in the tree until
                    // something else refreshes it.
                    if (tag._Type == _customAdminNodeType.Client || tag._Type == _customAdminNodeType.LockedClient)
                        if (_treeView.SelectedNode.Parent != null && _treeView.SelectedNode.Parent.Tag != null)
                        {
                            tagBS = (ExNodeTag)_treeView.SelectedNode.Parent.Tag;
                            RefreshClients(_treeView.SelectedNode.Parent, (MainDataset.GatewayTableRow)tagBS._dr);
                        }
				}
			}
			catch (Exception e)
			{
				ClientLogger.ShowError(_parentWnd, e);
			}
		}

		/// <summary>
		/// Unlocks a locked client by clearing its disabled flag, sending the change through the
		/// data cache, and rebuilding the gateway's children. After the rebuild the client shows
		/// with the active client image.
		/// </summary>
		protected void OnUnlockClient(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
		{
			ExNodeTag tag    = null;
			ExNodeTag tagBS = null;

			try
			{
				if (_treeView != null && _treeView.SelectedNode != null && _treeView.SelectedNode.Tag != null)
				{
					tag = (ExNodeTag)_treeView.SelectedNode.Tag;

					// Nodes of any other type are ignored without any message.
					if (tag._Type == _customAdminNodeType.LockedClient)
					{
						MainDataset.ClientTableRow row = (MainDataset.ClientTableRow) tag._dr;
						row.disabled = false;

						// If sending throws, the catch shows the error and the rebuild below does
						// not run.
						ClientDataCache.Instance.DataCache.SendChanges();

						if (_treeView.SelectedNode.Parent != null && _treeView.SelectedNode.Parent.Tag != null)
						{
							tagBS = (ExNodeTag)_treeView.SelectedNode.Parent.Tag;
							RefreshClients(_treeView.SelectedNode.Parent, (MainDataset.GatewayTableRow)tagBS._dr);
						}
					}
				}
			}
			catch (Exception e)
			{
				ClientLogger.ShowError(_parentWnd, e);
			}
		}

        /// <summary>
        /// Reloads the client tables and rebuilds the selected node's children. While the reload
        /// runs, a single placeholder node is shown.
        /// </summary>
        protected void OnRefreshClients(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            ExNodeTag tag = null;
			TreeNode refreshNode = null;

			TreeNode exNode = null;

            try
            {
                if (_treeView != null && _treeView.SelectedNode != null && _treeView.SelectedNode.Tag != null)
                {
                    refreshNode = _treeView.SelectedNode;
                    tag = (ExNodeTag)_treeView.SelectedNode.Tag;
					// The children are replaced by one placeholder node. When SyncRefresh returns
					// false, that placeholder remains the only child.
					refreshNode.Nodes.Clear();
					exNode = refreshNode.Nodes.Add(ResourceStrings.Instance.MSG_TEXT_REFRESH_NODE);
					exNode.ImageIndex = 9999;
					exNode.SelectedImageIndex = 9999;

		            // Only a true result clears the placeholder and rebuilds the node.
		            if (_clientsRefresher.SyncRefresh(null))
					{
						refreshNode.Nodes.Clear();
	                    // The tag's row is cast to GatewayTableRow, so this handler expects a
	                    // gateway node to be selected.
	                    RefreshClients(refreshNode, (MainDataset.GatewayTableRow)tag._dr);
					}
                }
            }
            catch (Exception e)
            {
                ClientLogger.ShowError(_parentWnd, e);
            }
        }

        /// <summary>
        /// Starts a background check for new clients, only on a gateway node of type 6, the type
        /// OnStartGateway sets after sending Run. The node shows a placeholder until
        /// UpdateNewClientsDone rebuilds it.
        /// </summary>
        protected void OnRefreshNewClients(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            ExNodeTag tag = null;
			TreeNode refreshNode = null;

			TreeNode exNode = null;

            try
            {
                if (_treeView != null && _treeView.SelectedNode != null && _treeView.SelectedNode.Tag != null)
                {
                    refreshNode = _treeView.SelectedNode;
                    tag = (ExNodeTag)refreshNode.Tag;
                    // A gateway of type 7, the paused state, is left alone without any message.
                    if (tag._Type == 6)
                    {
                        refreshNode.Nodes.Clear();
                        exNode = refreshNode.Nodes.Add(ResourceStrings.Instance.MSG_TEXT_REFRESH_NODE);
                        exNode.ImageIndex = 9999;
                        exNode.SelectedImageIndex = 9999;

                        // The node itself is passed as the work item state; UpdateNewClients reads
                        // the gateway id from its tag.
                        ThreadPool.QueueUserWorkItem(UpdateNewClients, refreshNode);                        
                        // Once set, the flag blocks CreateTreeForGateway and greys out this menu
                        // item until the completion handler clears it.
                        _isUpdateNewClients = true;
                    }
                }
            }
            catch (Exception e)
            {
                // On failure the gateway's children are rebuilt so the placeholder goes away.
                // CreateTreeForGateway returns early if the flag was already set. Errors from the
                // rebuild are swallowed so that the original error is the one shown.
                try
                {
                    if (refreshNode != null && tag != null)
                    {
                        refreshNode.Nodes.Clear();
                        CreateTreeForGateway(refreshNode, tag._dr);
                    }
                }
                catch { }

                ClientLogger.ShowError(_parentWnd, e);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and asks the data cache to update the clients of the
        /// gateway whose id is in the node's tag.
        /// </summary>
        private void UpdateNewClients(object o)
        {
            bool bDone = false;
            TreeNode node = null;

            try
            {
                node = (TreeNode)o;
                // The tag's _rowUID must be a Guid here; for a gateway tag it holds the gateway
                // row id.
                Guid gatewayId = (Guid)((ExNodeTag)node.Tag)._rowUID;

                ClientDataCache.Instance.DataCache.UpdateClients(gatewayId);
                bDone = true;
            }
            catch (Exception exc)
            {
                ClientLogger.ShowError(_parentWnd, exc);
            }
            finally
            {
                // The finally block makes the completion handler run after success or failure
                // alike, so the flag is always cleared.
                UpdateNewClientsDone(bDone, node);
            }            
        }

        /// <summary>
        /// Signature used to marshal UpdateNewClientsDone onto the tree's thread through Invoke.
        /// </summary>
        private delegate void UpdateNewClientsDoneDelegate(bool bDone, TreeNode node); 

        /// <summary>
        /// Moves to the tree's UI thread if needed, then reloads the client tables and rebuilds the
        /// gateway node.
        /// </summary>
        private void UpdateNewClientsDone(bool bDone, TreeNode node)
        {
            if (_treeView.InvokeRequired)
            {
                // Invoke blocks the pool thread until the marshalled call returns; the recursive
                // call then takes the non-Invoke path.
                _treeView.Invoke(new UpdateNewClientsDoneDelegate(UpdateNewClientsDone), new object[] { bDone, node });
                return;
            }

            ExNodeTag exTag     = null;

            try
            {
                if (_clientsRefresher.SyncRefresh(null))
                {
                    node.Nodes.Clear();
                    exTag = (ExNodeTag)node.Tag;

                    // The flag is cleared before CreateTreeForGateway is called, because that
                    // method returns without doing anything while the flag is set.
                    _isUpdateNewClients = false;
                    CreateTreeForGateway(node, exTag._dr);
                }
            }
            catch (Exception exc)
            {
                ClientLogger.ShowError(_parentWnd, exc);
            }
            finally
            {
                // The flag is also cleared when SyncRefresh returns false or throws. In those
                // cases the placeholder node stays under the gateway.
                _isUpdateNewClients = false;
            }   
        }

        /// <summary>
        /// Pauses a running gateway, type 6. It sends Pause through the data cache and then marks
        /// the node as type 7, updating both the tag and the image.
        /// </summary>
        protected void OnStopGateway(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            ExNodeTag tag    = null;
            TreeNode refreshNode = null;

            try
            {
                if (_treeView != null && _treeView.SelectedNode != null && _treeView.SelectedNode.Tag != null)
                {
                    refreshNode = _treeView.SelectedNode;
                    tag = (ExNodeTag)_treeView.SelectedNode.Tag;
                    if (tag._Type == 6)
                    {
                        // The type and image change only after this call returns. If it throws,
                        // the node stays type 6.
                        ClientDataCache.Instance.DataCache.UpdateGatewayState(((Guid)tag._rowUID), DXGatewayState.GatewayAction.Pause);
                        tag._Type = 7;
                        refreshNode.ImageIndex = tag._Type;
                        refreshNode.SelectedImageIndex = tag._Type;
                    }
                }
            }
            catch (Exception e)
            {
                ClientLogger.ShowError(_parentWnd, e);
            }
        }

        /// <summary>
        /// Restarts a paused gateway, type 7, by sending Run and then marking the node as type 6.
        /// It mirrors OnStopGateway.
        /// </summary>
        protected void OnStartGateway(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            ExNodeTag tag = null;
            TreeNode refreshNode = null;

            try
            {
                if (_treeView != null && _treeView.SelectedNode != null && _treeView.SelectedNode.Tag != null)
                {
                    refreshNode = _treeView.SelectedNode;
                    tag = (ExNodeTag)_treeView.SelectedNode.Tag;
                    if (tag._Type == 7)
                    {
                        ClientDataCache.Instance.DataCache.UpdateGatewayState(((Guid)tag._rowUID), DXGatewayState.GatewayAction.Run);
                        tag._Type = 6;
                        refreshNode.ImageIndex = tag._Type;
                        refreshNode.SelectedImageIndex = tag._Type;
                    }
                }
            }
            catch (Exception e)
            {
                ClientLogger.ShowError(_parentWnd, e);
            }
        }
    
		/// <summary>
		/// Rebuilds the children of a gateway node: its trading system with the brokers, then the
		/// clients. A user with no resolvable group sees no clients. A group without a parent group
		/// sees every client. Other groups see only clients linked to their group in
		/// GroupToClientsTable.
		/// </summary>
		private void RefreshClients(TreeNode nodeBS, MainDataset.GatewayTableRow gatewayRow)
		{
			ExNodeTag			tag;
            // One decoder instance is reloaded for each client row that passes the group filter,
            // including rows on other gateways.
            CylevoExternalClientData tagCylevoExternalData = new CylevoExternalClientData ();

			// The children are replaced: broker nodes come first, then the clients that pass the
			// filter.
			nodeBS.Nodes.Clear();
			AddBrokerNodes(nodeBS, gatewayRow);

            int nImage;
            bool bAdmin = false;
            Guid groupAdm = Guid.Empty;

            // The user and group are looked up on every call. If either is missing, groupAdm stays
            // Guid.Empty and the method returns after adding only the broker nodes.
            MainDataset.UserTableRow rowUser = ClientDataCache.Instance.DataSet.UserTable.FindByid(ClientDataCache.Instance.DataCache.UserId);
            if (rowUser != null)
            {
                MainDataset.UserGroupTableRow rowUserGroup = ClientDataCache.Instance.DataSet.UserGroupTable.FindByid(rowUser.groupId);
                if (rowUserGroup != null)
                {
                    groupAdm = rowUserGroup.id;
                    if (rowUserGroup.IsparentGroupIdNull())
                        bAdmin = true;
                }
            }

            if (groupAdm == Guid.Empty)
                return;

            foreach (MainDataset.ClientTableRow row in ClientDataCache.Instance.DataSet.ClientTable.Rows)
            {
                // An admin group skips the link check. Other groups need a GroupToClientsTable row
                // for the pair of client id and group id.
                if (bAdmin || ClientDataCache.Instance.DataSet.GroupToClientsTable.FindByclientIdgroupId(row.id, groupAdm) != null)
                {
                    tagCylevoExternalData.Load (row.externalData);

                    if (row.gatewayId == gatewayRow.id)
                    {
                        if (!row.disabled)
                            nImage = _customAdminNodeType.Client;
                        else
                            nImage = _customAdminNodeType.LockedClient;

                        // Every link row of the client is scanned, and each one with a known
                        // section overwrites the code, so the last match in table order wins. For
                        // example, sections A then B give "B: name"; a client with no section gets
                        // ": name".
                        string sSectionCode = "";
                        foreach (MainDataset.ClientToSectionsTableRow rowCS in ClientDataCache.Instance.DataSet.ClientToSectionsTable)
                        {
                            if (rowCS.clientId == row.id)
                            {
                                MainDataset.SectionsTableRow rowS = ClientDataCache.Instance.DataSet.SectionsTable.FindByid(rowCS.sectionId);
                                if (rowS != null)
                                    sSectionCode = rowS.code;
                            }
                        }

                        tag = new ExNodeTag();
                        TreeNode nodeClient = nodeBS.Nodes.Add(sSectionCode + ": " + row.name);
                        tag._contextMenu      = _clientContextMenu;
                        tag._dr               = row;
                        tag._rowUID           = row.id;
                        // The display text kept in the tag is the client id from the decoded
                        // external data, not the row name.
                        tag._strText          = tagCylevoExternalData.ClientId.ToString();
                        tag._unitWorker       = _clientUnitWorker;
                        // The same number serves as the tag type and the image index, so locked
                        // clients look different and are handled differently.
                        tag._Type             = nImage;
                        nodeClient.Tag        = tag;
                        nodeClient.ImageIndex = nImage;
			            nodeClient.SelectedImageIndex = nImage;
                    }
                }
            }
        }

		/// <summary>
		/// Adds under the gateway node its trading system, from the gateway's public data, with a
		/// node for each broker; a gateway without a trading system gets none. The nodes carry the
		/// gateway row and have no menu; a broker node's id is the broker's, the trading system's
		/// its code.
		/// </summary>
		private void AddBrokerNodes(TreeNode nodeGateway, MainDataset.GatewayTableRow gatewayRow)
		{
			CylevoPublicCfgData publicData = new CylevoPublicCfgData();
			publicData.Load(gatewayRow.publicData);
			// An empty TS code means the gateway gets no TS node and no broker nodes.
			if (publicData.TSCode.Length == 0)
				return;
			// The TS node's id is the code string, not a Guid, so code that casts _rowUID to Guid
			// cannot be used on it.
			TreeNode nodeTS = AddNode(nodeGateway, publicData.TSCode + ": " + publicData.TSName, _customAdminNodeType.TS, gatewayRow, publicData.TSCode);
			foreach (CylevoBrokerData broker in publicData.Brokers)
				AddNode(nodeTS, broker.Code + ": " + broker.Name, _customAdminNodeType.BS, gatewayRow, broker.Id);
		}

		/// <summary>
		/// Creates a child node whose tag has a type, a row and an id but no menu and no worker.
		/// Its image indexes equal the type number, and the new node is returned so children can be
		/// added under it.
		/// </summary>
		private static TreeNode AddNode(TreeNode parent, string text, int type, DataRow dr, object id)
		{
			ExNodeTag tag = new ExNodeTag();
			tag._Type = type;
			tag._dr = dr;
			tag._rowUID = id;
			TreeNode node = parent.Nodes.Add(text);
			node.Tag = tag;
			node.ImageIndex = type;
			node.SelectedImageIndex = type;
			return node;
		}

        /// <summary>
        /// Rebuilds a gateway node's children through RefreshClients. It does nothing while a
        /// new-client update is running or when the row is null.
        /// </summary>
        public void CreateTreeForGateway(TreeNode node, DataRow dr)
		{
            if (_isUpdateNewClients)
                return;

			MainDataset.GatewayTableRow rowGateway;
			CylevoPublicCfgData           tagCylevoPublicCfgData = new CylevoPublicCfgData();
			CylevoExternalClientData      tagCylevoExternalData = new CylevoExternalClientData();

			if (dr == null) return;

			node.Nodes.Clear();

			// The cast throws if dr is not a gateway row.
			rowGateway = (MainDataset.GatewayTableRow) dr;
			tagCylevoPublicCfgData.Load(rowGateway.publicData);

			RefreshClients(node, rowGateway);
		}


		/// <summary>
		/// Used when a client row is the tree root. The given node becomes a gateway-typed node
		/// (state 6, gateway context menu) with a single child for the client. The gateway tag gets
		/// the gateway unit worker.
		/// </summary>
		public void CreateTreeForClient(TreeNode node, DataRow dr)
		{
			MainDataset.GatewayTableRow	rowGateway = null;
			MainDataset.ClientTableRow      rowClient = null;

			CylevoPublicCfgData           tagCylevoPublicCfgData		= new CylevoPublicCfgData();
			CylevoExternalClientData      tagCylevoExternalData			= new CylevoExternalClientData();

			if (dr == null)
				return;

			node.Nodes.Clear();

			rowClient = (MainDataset.ClientTableRow) dr;

            // The client's gateway is found by its gatewayId.
            if (rowClient != null)
                rowGateway = ClientDataCache.Instance.DataSet.GatewayTable.FindByid(rowClient.gatewayId);

            // When that lookup fails, the node is left with no children and its tag unchanged.
            if (rowGateway == null)
				return;

			ExNodeTag tag = new ExNodeTag();
			tag._contextMenu      = _gateContextMenu;
			tag._unitWorker       = _gatewayUnitWorker;
			tag._Type             = 6;
			tag._dr               = rowGateway;
			tag._rowUID           = rowGateway.id;
			node.Tag              = tag;

			tagCylevoPublicCfgData.Load(rowGateway.publicData);
			tagCylevoExternalData.Load(rowClient.externalData);

            int nImage;
            if (!rowClient.disabled)
                nImage = _customAdminNodeType.Client;
            else
                nImage = _customAdminNodeType.LockedClient;

            tag = new ExNodeTag();
			// Here the client text is the plain name, without the section prefix that
			// RefreshClients adds.
			TreeNode nodeClient   = node.Nodes.Add(rowClient.name);
			tag._contextMenu      = _clientContextMenu;
			tag._dr               = rowClient;
			tag._rowUID           = rowClient.id;
			tag._strText          = tagCylevoExternalData.ClientId.ToString();
            tag._unitWorker       = _clientUnitWorker;
            tag._Type             = nImage;
            nodeClient.Tag        = tag;
            nodeClient.ImageIndex = nImage;
			nodeClient.SelectedImageIndex = nImage;		
		}

		public IWin32Window ParentWnd
		{
			set
			{
				_parentWnd = value;
			}
			get
			{
				return _parentWnd;
			}
		}

		/// <summary>
		/// Public entry point for Init. It needs to run before trees are built so that tags get the
		/// menus and workers.
		/// </summary>
		public void InitComponents(CommonLib.IBSHost iBSHost)
		{
			Init(iBSHost);
		}

		/// <summary>
		/// Shows the gateway creation dialog for the given type name as a modal window; the result
		/// is not read.
		/// </summary>
		public void CreateGateway(string strTypeName)
		{
			CreateGatewayForm createGatewayForm = new CreateGatewayForm(strTypeName);
			createGatewayForm.ShowDialog(_parentWnd);
		}

		/// <summary>
		/// Host entry point for filling a node from a row. Gateway rows get a gateway tag and a
		/// rebuild; client rows go to CreateTreeForClient; other row types and null arguments do
		/// nothing.
		/// </summary>
		public void FillDataForNode(TreeNode node, DataRow dr)
		{
			if (node == null || dr == null)
				return;

			if (_treeView == null)
			{
				// The first node's tree is kept for the life of this object. Its disposal is
				// hooked to end the refresher.
				_treeView = node.TreeView;
                _treeView.Disposed += new EventHandler(_treeView_Disposed);
			}

			ExNodeTag tag          = new ExNodeTag();
            
			// The check compares exact types, so a subclass of the row type matches neither
			// branch.
			if (dr.GetType() == typeof(MainDataset.GatewayTableRow))
			{
				MainDataset.GatewayTableRow rowGateway = (MainDataset.GatewayTableRow) dr;

				// The tag type comes from the node's current image index. OnStartGateway,
				// OnStopGateway and the popup compare it with 6 and 7.
				tag._Type             = node.ImageIndex;
				tag._contextMenu      = _gateContextMenu;
				tag._dr               = dr;
				tag._rowUID           = rowGateway.id;
				tag._unitWorker       = _gatewayUnitWorker;
				// The children are built before the tag is assigned. Neither CreateTreeForGateway
				// nor RefreshClients reads the given node's own tag.
				CreateTreeForGateway(node, dr);

				node.Tag              = tag;
			}
			else if (dr.GetType() == typeof(MainDataset.ClientTableRow))
			{
                MainDataset.ClientTableRow rowClient = (MainDataset.ClientTableRow)dr;
				CreateTreeForClient(node, dr);
			}
		}

		/// <summary>
		/// For gateway rows only, copies the gateway's name to the node and rebuilds its children.
		/// During a new-client update only the name changes.
		/// </summary>
		public void UpdateNode(TreeNode node, DataRow dr)
		{
			if (dr.GetType() == typeof(MainDataset.GatewayTableRow))
			{
				MainDataset.GatewayTableRow rowGateway = (MainDataset.GatewayTableRow) dr;
				node.Text = rowGateway.name;
				CreateTreeForGateway(node, dr);
			}
		}

		/// <summary>
		/// Sets the node type numbers from the seed, which must happen before any tree is built,
		/// and returns the shared image list. For example, seed 10 gives TS 10, broker 11, client
		/// 12 and locked client 13.
		/// </summary>
		public ImageList GetImageList(int nSeed)
		{
			_customAdminNodeType = new CustomAdminNodeType(nSeed);

			return _resForm._imageList;
        }

        /// <summary>
        /// Добавляет(если их нет) и пометит на удаление (если их нет в массиве) 'просмотренные'(не развернутые) клиенты, отображаемые node
        /// для группы, выбранной в текущий момент, и обновляет таблицу связи GroupToClientsTable
        /// </summary>
        public void ChangeClientsInGroup(TreeNode nodeNew, TreeNode nodeOld, Guid groupId, Guid gatewayId)
        {
            ArrayList clientNodesNew = new ArrayList();
            ArrayList clientNodesOld = new ArrayList();

            // Only client nodes directly under a gateway node with this id are collected from each
            // tree.
            FindClientNodes(nodeNew, gatewayId, clientNodesNew);
            FindClientNodes(nodeOld, gatewayId, clientNodesOld);
            
            ExNodeTag tag;
            MainDataset.GroupToClientsTableRow newRow;
            TreeNode compareNode;
            MainDataset.GroupToClientsTableRow oldRow;

            foreach (TreeNode clientNodeNew in clientNodesNew)
            {
                if (clientNodeNew.Tag != null)
                {
                    tag = (ExNodeTag)clientNodeNew.Tag;
                    // A new client gets a link row if it has none. updTime of -1 and deleted false
                    // mark the row as not yet sent. An existing link that was earlier marked
                    // deleted has its deleted flag cleared.
                    oldRow = ClientDataCache.Instance.DataSet.GroupToClientsTable.FindByclientIdgroupId((Guid)tag._rowUID, groupId);
                    if (oldRow == null)
                    {
                        newRow = ClientDataCache.Instance.DataSet.GroupToClientsTable.NewGroupToClientsTableRow();
                        newRow.clientId = (Guid)tag._rowUID;
                        newRow.groupId = groupId;
                        newRow.updTime = -1;
                        newRow.deleted = false;
                        ClientDataCache.Instance.DataSet.GroupToClientsTable.Rows.Add(newRow);
                    }
                    else if (oldRow.deleted)
                        oldRow.deleted = false;

                    // The first old node with the same client id is found and removed, so it is
                    // not marked deleted in the loop below.
                    compareNode = null;
                    foreach (TreeNode clientNodeOld in clientNodesOld)
                    {
                        if (clientNodeOld.Tag != null && ((Guid)((ExNodeTag)(clientNodeOld.Tag))._rowUID).ToString() ==
                             ((Guid)tag._rowUID).ToString())
                        {
                            compareNode = clientNodeOld;
                            break;
                        }
                    }
                    if (compareNode != null)
                    {
                        clientNodesOld.Remove(compareNode);
                    }
                }
            }

            // Whatever is left in the old list was not in the new tree. Its link row, if one
            // exists, is marked deleted; with no row, nothing changes.
            foreach (TreeNode clientNodeOld in clientNodesOld)
            {
                if (clientNodeOld.Tag != null)
                {
                    tag = (ExNodeTag)clientNodeOld.Tag;
                    oldRow = ClientDataCache.Instance.DataSet.GroupToClientsTable.FindByclientIdgroupId((Guid)tag._rowUID, groupId);
                    if (oldRow != null)
                    {
                        oldRow.deleted = true;
                    }
                }
            }
            
         }

        /// <summary>
        /// Показывает спецификацию для контракта
        /// </summary>
        public void ShowContractSpecifications(System.Guid tickerId)
        {
            // Shows the specification dialog as a modal window; any failure, including in the
            // constructor, becomes an error box.
            try
            {
                ContractSpecificationsForm form = new ContractSpecificationsForm(tickerId);
                form.ShowDialog(_parentWnd);
            }
            catch (Exception e)
            {
                ClientLogger.ShowError(_parentWnd, e);
            }
        }

        /// <summary>
        /// Получить время начала и окончания сессии
        /// </summary>
        public void GetSessionTime(System.Guid tickerId, out DateTime startTime, out DateTime endTime, out DateTime mainSessionEndTime)
        {
            // All three times stay DateTime.MinValue when the ticker is not in the cache.
            mainSessionEndTime = startTime = endTime = DateTime.MinValue;

            MainDataset.TickerTableRow tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid(tickerId);
            if (tickerRow != null)
            {
                // The session times come from the decoded external data of the ticker row.
                CylevoTickerData tickerCylevoData = new CylevoTickerData(tickerRow.externalData);
                startTime = tickerCylevoData.StartSession;
                endTime = tickerCylevoData.EndSession;
                mainSessionEndTime = tickerCylevoData.MainSessionEndTime;
            }
        }

        public string GetDisplayClientCode(byte[] clientExternalData)
        {
            // Decodes the client's external data and returns its display code.
            return new CylevoExternalClientData(clientExternalData).Code;
        }

        public System.Guid GetBrokerIdOfClient(byte[] clientExternalData)
        {
            // Decodes the client's external data and returns the broker id it holds.
            return new CylevoExternalClientData(clientExternalData).BrokerId;
        }

        /// <summary>
        /// получить список всех торговых систем
        /// </summary>
        /// <param name="gateId"></param>
        /// <returns></returns>
        public System.Collections.ArrayList GetAllTS(Guid gateId)
        {
            return new ArrayList();
        }

        /// <summary>
        /// получить список всех  брокеров
        /// </summary>
        /// <param name="gateId"></param>
        /// <param name="tsId"></param>
        /// <returns></returns>
        public System.Collections.ArrayList GetAllBrokers(Guid gateId, Guid tsId)
        {
            return new ArrayList();
        }

        /// <summary>
        /// получить список всех виртуальных счетов
        /// </summary>
        /// <param name="gateId"></param>
        /// <param name="tsId"></param>
        /// <param name="brokerId"></param>
        /// <returns></returns>
        public System.Collections.ArrayList GetAllClients(Guid gateId, Guid tsId, Guid brokerId)
        {
            // Collects the decoded external data of each client row on the gateway, filtered only
            // by gateway id. An unknown gateway gives an empty list.
            ArrayList arr = new ArrayList();
            MainDataset.GatewayTableRow rowGateway = null;
            CylevoPublicCfgData publicData = new CylevoPublicCfgData();
            rowGateway = ClientDataCache.Instance.DataSet.GatewayTable.FindByid(gateId);
            if (rowGateway != null)
            {
                publicData.Load(rowGateway.publicData);
                foreach(MainDataset.ClientTableRow rowClient in ClientDataCache.Instance.DataSet.ClientTable)
                     if (rowClient.gatewayId == rowGateway.id)
                     {
                        CylevoExternalClientData cylevoExternalData = new CylevoExternalClientData(rowClient.externalData);
                        arr.Add(cylevoExternalData);
                     }    
            }
            return arr;
        }

        /// <summary>
        /// получить публичные данные шлюза(конфигурация)
        /// </summary>
        /// <param name="gateId"></param>
        /// <returns></returns>
        public object GetPublicData(Guid gateId)
        {
            MainDataset.GatewayTableRow rowGateway;
            
            // A config object is always returned; it stays unloaded when the gateway is not found.
            CylevoPublicCfgData publicData = new CylevoPublicCfgData();
            rowGateway = ClientDataCache.Instance.DataSet.GatewayTable.FindByid(gateId);
            if (rowGateway != null)
                publicData.Load(rowGateway.publicData);
            return publicData;
        }

        /// <summary>
        /// Order in orders pack ?
        /// </summary>
        /// <param name="orderExternalData"></param>
        /// <returns></returns>
        public bool IsInPack(byte[] orderExternalData)
        {
            // Decodes the order's external data and reports its pack flag.
            CylevoOrderData cylevoOrderData = new CylevoOrderData(orderExternalData);
            return cylevoOrderData.IsPack;
        }

        /// <summary>
        /// Рекурсивно собирает узлы клиентов заданного шлюза
        /// </summary>
        private void FindClientNodes(TreeNode node, Guid gatewayId, ArrayList clientNodes)
        {
            if (node != null)
            {
                ExNodeTag tag;
                foreach (TreeNode nodeChild in node.Nodes)
                {
                    if (nodeChild.Tag != null)
                    {
                        tag = (ExNodeTag)nodeChild.Tag;
                        if (tag._Type == _customAdminNodeType.Client || tag._Type == _customAdminNodeType.LockedClient)
                        {

                            // The parent tag's _rowUID is cast to Guid, so a client node's direct
                            // parent must carry a Guid id.
                            if (node != null && node.Tag != null && ((Guid)((ExNodeTag)(node.Tag))._rowUID).ToString() == gatewayId.ToString())
                                clientNodes.Add(nodeChild);
                            continue;
                        }
                    }

                    // Non-client nodes with children are searched recursively, so gateway nodes at
                    // any depth are found.
                    if (nodeChild.Nodes != null && nodeChild.Nodes.Count > 0)
                        FindClientNodes(nodeChild, gatewayId, clientNodes); 
                }
            }
        }


        private void _clientsRefresher_RefreshOK(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The refresher's lifetime is tied to the tree it serves.
        /// </summary>
        private void _treeView_Disposed(object sender, EventArgs e)
        {
            _clientsRefresher.Destroy();
        }

        /// <summary>
        /// Enables delete for an active client and disables it for a locked one; other node types
        /// leave it as it is.
        /// </summary>
        void _clientContextMenu_Popup(object sender, EventArgs e)
        {
            try
            {
                if (_treeView != null && _treeView.SelectedNode != null && _treeView.SelectedNode.Tag != null) 
                {
                    ExNodeTag exTag = (ExNodeTag)_treeView.SelectedNode.Tag;

                    if (exTag._Type == _customAdminNodeType.Client)
                    {
                        _deleteClient.Enabled = true;
                    }
                    else if (exTag._Type == _customAdminNodeType.LockedClient)
                    {
                        _deleteClient.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError (_parentWnd, ex);
            }
        }

        /// <summary>
        /// Sets item states by gateway type each time the menu opens. Type 6 enables every item
        /// except Start, and also disables the new-client check while an update runs. Type 7
        /// disables every item except Start. Other types leave the previous states.
        /// </summary>
        void _gateContextMenu_Popup(object sender, EventArgs e)
        {
            try
            {
                if (_treeView != null && _treeView.SelectedNode != null && _treeView.SelectedNode.Tag != null)
                {
                    ExNodeTag exTag = (ExNodeTag)_treeView.SelectedNode.Tag;

                    if (exTag._Type == 6)
                    {
                        foreach (DevExpress.XtraBars.BarButtonItemLink link in _gateContextMenu.BarItemLinks)
                        {
                            link.Item.Enabled = true;
                        }

                        if (_isUpdateNewClients)
                            _miUpdateClients.Enabled = false;

                        _miStartGateway.Enabled = false;
                    }
                    else if (exTag._Type == 7)
                    {
                        foreach (DevExpress.XtraBars.BarButtonItemLink link in _gateContextMenu.BarItemLinks)
                        {
                            link.Item.Enabled = false;
                        }
                        _miStartGateway.Enabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(_parentWnd, ex);
            }
        }
    }

    /// <summary>
    /// Four node type numbers shifted by a seed. They serve both as tag types and as image indexes
    /// into the list from GetImageList.
    /// </summary>
    public class CustomAdminNodeType : CommonLib.AdminNodeType
    {
        public readonly int TS = 0;
        public readonly int BS = 1;
        public readonly int Client = 2;
        public readonly int LockedClient = 3;

        /// <summary>
        /// The field initializers run first, so each number ends up as its base value plus nSeed;
        /// seed 0 keeps 0 to 3.
        /// </summary>
        public CustomAdminNodeType(int nSeed)
        {
            TS += nSeed;
            BS += nSeed;
            Client += nSeed;
            LockedClient += nSeed;
        }
    }
}
