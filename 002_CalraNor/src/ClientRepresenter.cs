/*
 * Shows client rows as tree nodes. ClientNodeWorker builds a node for each row of the cached
 * client table. On each node it stores an ExNodeTag holding the row, its key, the client node
 * type, the shared context menu and a ClientUnitWorker. Commands raised on a client node reach
 * that unit worker through the tag.
 */
using System.Windows.Forms;
using System.Data;
using CommonLib;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using ClientLoader;

namespace CalraNor
{
    /// <summary>
    /// Unit worker for client nodes; one instance is passed to ClientNodeWorker and placed in every
    /// client node's tag.
    /// </summary>
    public class ClientUnitWorker : UnitWorker
    {
        public ClientUnitWorker(IWin32Window parent)
            : base(parent)
        {
        }
        public override void Add(DataRow parentDr)
        {
        }

        public override void Delete(ExNodeTag exNodeTag)
        {
        }
        public override void Edit(ExNodeTag gatewayExTag, ExNodeTag clientExTag, ref bool bReadOnly)
        {
        }
    }

    public class ClientNodeWorker : TreeViewNodeWorker
    {
        /// <summary>
        /// The same instance goes into the tag of every node this worker fills.
        /// </summary>
        private ClientUnitWorker _unitWorker;
        private ContextMenuWithSecurity _contextMenu;
        private CustomAdminNodeType _customAdminNodeType;

        /// <summary>
        /// The base worker gets the client table, its id column, its gateway id column as the parent
        /// key (new clients go under their gateway's node), the deleted column and the name column as
        /// display text.
        /// </summary>
        public ClientNodeWorker(TreeNode parent,
            ContextMenuWithSecurity contextMenu,
            ClientUnitWorker unitWorker,
            CustomAdminNodeType customAdminNodeType)
            : base(parent,
            ClientDataCache.Instance.DataSet.ClientTable,
            ClientDataCache.Instance.DataSet.ClientTable.idColumn.ColumnName,
            ClientDataCache.Instance.DataSet.ClientTable.gatewayIdColumn.ColumnName,
            ClientDataCache.Instance.DataSet.ClientTable.deletedColumn.ColumnName,
            new string[] { ClientDataCache.Instance.DataSet.ClientTable.nameColumn.ColumnName },
            "")
        {
            _unitWorker = unitWorker;
            _contextMenu = contextMenu;
            _customAdminNodeType = customAdminNodeType;
        }

        public override void FillDataForNode(TreeNode node, DataRow dr)
        {
            ExNodeTag exTag = new ExNodeTag();
            exTag._contextMenu = _contextMenu;
            exTag._Type = this._customAdminNodeType.Client;
            exTag._dr = dr;
            // The key is read from the row under the base worker's id column name.
            exTag._rowUID = dr[_strIDcolumn];
            exTag._unitWorker = _unitWorker;
            
            // The Client value serves as both the tag's node type and the node's image index, so
            // the type number doubles as an index into the tree's image list.
            node.ImageIndex = this._customAdminNodeType.Client;
            node.SelectedImageIndex = this._customAdminNodeType.Client;
            node.Tag = exTag;
        }
    }
}
