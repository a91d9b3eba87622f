/*
 * Keeps a tree under a given root node in step with a DataTable by watching its RowChanged event.
 * Add and Change events only record a DataRowActionEx for each row object. The tree changes when
 * the row is committed, and a rollback drops the record. On commit, a new row becomes a node under
 * the node matching its parent Id column, and a changed row has its node text updated or the node
 * removed when the row is flagged deleted. Derived classes fill node data through FillDataForNode,
 * and Clear detaches the handler.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using ClientLoader;

namespace CommonLib
{
	/// <summary>
	/// Snapshot of a pending row change: the event type, the row's Id and the deleted flag at that
	/// moment.
	/// </summary>
	public class DataRowActionEx
	{
		public DataRowAction _action;
		public object _rowKey;
		public bool _bDeleted;
		public DataRowActionEx(DataRowAction action, object rowKey, bool bDeleted)
		{
			_action = action;
			_rowKey = rowKey;
			_bDeleted = bDeleted;
		}
	}

	
	public abstract class TreeViewNodeWorker
	{
        protected TreeNode _parent;
        protected string _strIDcolumn;
		protected string _strParentIDcolumn;
		protected string _strDeletedColumn;
        protected string[] _strTextColumns;
        protected string _strSeparator;

        /// <summary>
        /// Keyed by the DataRow object. A later Add or Change on the same row before commit
        /// replaces the earlier record, so an Add followed by a Change is applied as a Change.
        /// </summary>
        private Hashtable _rowToAction;
        private DataTable _dtSource;

		public abstract void FillDataForNode(TreeNode node, DataRow dr);
        public TreeViewNodeWorker(TreeNode parent, DataTable dtSource, string strIDcolumn, string strParentIDColumn, string strDeletedColumn, string[] strTextColumns, string strSeparator)
        {
            _parent = parent;
            _strIDcolumn = strIDcolumn;
            _strParentIDcolumn = strParentIDColumn;
            _strTextColumns = strTextColumns;
            _strSeparator = strSeparator;
			_strDeletedColumn = strDeletedColumn;
			_rowToAction = new Hashtable();
            dtSource.RowChanged += new DataRowChangeEventHandler( _dtSource_RowChanged );
            _dtSource = dtSource;
        }

        public void Clear()
        {
            _dtSource.RowChanged -= new DataRowChangeEventHandler( _dtSource_RowChanged );
        }

		private void _dtSource_RowChanged(object sender, DataRowChangeEventArgs  e)
		{
			try
			{
				switch(e.Action)
				{
					case DataRowAction.Add:
					case DataRowAction.Change:
						// фиксируем добавление/изменение в хеше этой записи
						_rowToAction[e.Row] = new DataRowActionEx(e.Action, e.Row[_strIDcolumn], (bool)e.Row[_strDeletedColumn]);
						break;
				
					case DataRowAction.Commit:
						DataRowActionEx action = ( DataRowActionEx )_rowToAction[e.Row];
						if( action == null )
						{
							break;
						}
						UpdateNode(e.Row, action);
						_rowToAction.Remove(e.Row);
						break;


					case DataRowAction.Rollback:
						_rowToAction.Remove(e.Row);
						break;
				}
			}
			catch( Exception ex )
			{
                ClientLogger.ShowError( _parent.TreeView, ex );
			}
		}

		/// <summary>
		/// Joins the text columns with the separator but skips it while the text is still empty.
		/// Values "A" and "B" with " - " give "A - B", while "" and "B" give "B".
		/// </summary>
		protected string GetNodeText(DataRow dr)
		{
			string nodeText = "";
			for(int i=0; i<_strTextColumns.GetLength(0); i++)
			{
				if( nodeText != "" )
				{
					nodeText += _strSeparator; 
				}
				nodeText += dr[_strTextColumns[i]].ToString();
			}
			return nodeText;
		}

		private void UpdateNode( DataRow dr, DataRowActionEx action )
		{
			bool bImageUpdated = false;
			TreeNode node = null;
			
			try
			{
				switch( action._action )
				{
					case DataRowAction.Add:
						// Reads the row's current deleted value, not the snapshot; a new row
						// already flagged deleted gets no node.
						if( !(bool)dr[ _strDeletedColumn ] )
						{
							AppendNode(dr);
						}
						break;


					case DataRowAction.Change:
						node = FindNode( _parent, action._rowKey );
						if( node != null )
						{
							bImageUpdated = true;
							if( action._bDeleted )
							{
								// удаляется
								RemoveNode( node.Parent, node );
							}
							else
							{
								// изменяется
								UpdateNode( node, dr );
							}
						}
						// A changed row that is not deleted and has no node yet gets one, which is
						// also how an Add replaced by a later Change ends up in the tree.
						if( !action._bDeleted && !bImageUpdated)
						{
							// в базе была удалена, но на клиенте нет. 
							AppendNode( dr );
						}

						break;
				}
			}
			catch( Exception ex )
			{
                ClientLogger.ShowError( _parent.TreeView, ex );
			}
		}		
		
        
        /// <summary>
        /// Функция поиска узла по ключевому реквизиту
        /// </summary>
        
        protected TreeNode FindNode( TreeNode node, object oID )
		{
			// Searches the children of node depth first, not node itself, comparing ToString forms
			// of each tag's row Id and inner tag Id with oID. Children without a Tag are skipped
			// along with their subtrees, and the first match wins.
			TreeNode fndNode = null;
			ExNodeTag tag = null;
			if( node != null )
			{
				for( int i = 0; i < node.Nodes.Count; i++ )
				{
					
                    if (node.Nodes[i].Tag != null)
                    {
                        tag = (ExNodeTag)node.Nodes[i].Tag;
                        if (tag._rowUID.ToString() == oID.ToString())
                        {
                            fndNode = node.Nodes[i];
                        }
                        else
                        {
                            // Поиск среди внутренних узлов
                            if (tag._innerTag != null && tag._innerTag._rowUID.ToString() == oID.ToString())
                            {
                                fndNode = node.Nodes[i];	
                                break;  
                            }
                            else
                            {
                                fndNode = FindNode(node.Nodes[i], oID);	
                            }
                        }
                        
                        if (fndNode != null) break;
                        
                    }
				}		
			}
			return fndNode;
		}
        
        /// <summary>
        /// Функция добавления узла
        /// </summary>
		protected virtual void AppendNode( DataRow dr )
		{
			TreeNode node = null;
            TreeNode parentNode = null;
            	
            _ = (ExNodeTag)_parent.Tag;
			// Rows whose parent Id matches no node are placed directly under the root node.
			parentNode = FindNode( _parent, dr[ _strParentIDcolumn ] );
			if ( parentNode == null )
			{
                parentNode = _parent; 
            }
            node = parentNode.Nodes.Add( GetNodeText(dr) );
			if( node != null )
			{
				// A node added here has no Tag until FillDataForNode sets one, and FindNode skips
				// untagged nodes, so later updates can only find it through what FillDataForNode
				// stores.
				FillDataForNode( node, dr );
			}
		}

		protected virtual void RemoveNode( TreeNode parent, TreeNode node )
		{
			parent.Nodes.Remove( node );
		}

        protected virtual void UpdateNode( TreeNode node, DataRow dr )
        {
            node.Text = GetNodeText( dr );
        }
    }


}
