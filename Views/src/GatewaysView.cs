using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using CommonLib;
using ClientLoader;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Services;

namespace Views
{
	/// <summary>
	/// Шлюзы и счета: a node for each gateway, filled by its gateway module with the trading system, brokers and
	/// clients; the module's menu opens on a right click.
	/// </summary>
	public class GatewaysView : RSUserControl
	{
		private readonly TreeViewEx _tree = new TreeViewEx();
		private readonly GatewayNodeWorker _nodeWorker;

		public static string Caption
		{
			get { return TradingLib.T("Шлюзы и счета", "Gateways and accounts"); }
		}

		public GatewaysView(IBSHost iBSHost)
		{
			MainDataset.GatewayTableDataTable table = ClientDataCache.Instance.DataSet.GatewayTable;
			_tree.Dock = DockStyle.Fill;
			Controls.Add(_tree);
			_tree.Init(iBSHost, this);
			// The host's images come first (a gateway is 6 running, 7 paused), then each module's from its seed.
			_tree.AppendImageList((ImageList)iBSHost.BarManager.Images);
			_tree.MouseUp += Tree_MouseUp;
			TreeNode root = _tree.Nodes.Add(Caption);
			_nodeWorker = new GatewayNodeWorker(root, table, iBSHost);
			_nodeWorker.Fill();
			root.Expand();
			Disposed += delegate { _nodeWorker.Clear(); };
			Tag = TradingLib.Wrapper(table.TableName, this);
			OptimalWidth = 400;
			OptimalHeight = 400;
		}

		private void Tree_MouseUp(object sender, MouseEventArgs e)
		{
			TreeNode node = _tree.GetNodeAt(e.Location);
			ExNodeTag tag = node == null ? null : node.Tag as ExNodeTag;
			if (e.Button == MouseButtons.Right && tag != null && tag._contextMenu != null)
			{
				_tree.SelectedNode = node;
				tag._contextMenu.Show(_tree, e.Location);
			}
		}
	}

	/// <summary>Keeps the gateway nodes in step with the gateway table; each node's content comes from its module.</summary>
	internal class GatewayNodeWorker : TreeViewNodeWorker
	{
		private readonly MainDataset.GatewayTableDataTable _table;
		private readonly IBSHost _iBSHost;
		private readonly Hashtable _modules = new Hashtable();

		public GatewayNodeWorker(TreeNode root, MainDataset.GatewayTableDataTable table, IBSHost iBSHost)
			: base(root, table, table.idColumn.ColumnName, table.idColumn.ColumnName, table.deletedColumn.ColumnName,
				new string[] { table.nameColumn.ColumnName }, "")
		{
			_table = table;
			_iBSHost = iBSHost;
		}

		public void Fill()
		{
			foreach (MainDataset.GatewayTableRow row in _table)
			{
				if (!row.deleted)
					AppendNode(row);
			}
		}

		public override void FillDataForNode(TreeNode node, DataRow dr)
		{
			IGateWorker module = Module(dr);
			node.ImageIndex = node.SelectedImageIndex = ((MainDataset.GatewayTableRow)dr).paused ? 7 : 6;
			if (module != null)
				module.FillDataForNode(node, dr);
		}

		/// <summary>A reconnect clears the table and adds its rows again: the node of the row's earlier copy goes first.</summary>
		protected override void AppendNode(DataRow dr)
		{
			TreeNode old = FindNode(_parent, dr[_strIDcolumn]);
			if (old != null)
				old.Remove();
			base.AppendNode(dr);
		}

		protected override void UpdateNode(TreeNode node, DataRow dr)
		{
			IGateWorker module = Module(dr);
			if (module != null)
				module.UpdateNode(node, dr);
			else
				base.UpdateNode(node, dr);
		}

		/// <summary>
		/// The gateway's module for this tree, its images added to the tree the first time. A module works with the
		/// first tree it fills, so each tree has a module of its own, of the type GateModulesHolder finds.
		/// </summary>
		private IGateWorker Module(DataRow dr)
		{
			string typeName = dr["typeName"] as string;
			if (typeName == null)
				return null;
			IGateWorker module = (IGateWorker)_modules[typeName];
			if (module == null)
			{
				object shared = new GateModulesHolder().GetClientMainModuleObject(typeName);
				module = shared == null ? null : Activator.CreateInstance(shared.GetType()) as IGateWorker;
				if (module != null)
				{
					module.ParentWnd = _iBSHost.GetMainWnd();
					module.InitComponents(_iBSHost);
					TreeViewEx tree = (TreeViewEx)_parent.TreeView;
					tree.AppendImageList(module.GetImageList(tree.ImageList.Images.Count));
					_modules[typeName] = module;
				}
			}
			return module;
		}
	}
}
