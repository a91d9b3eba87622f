/*
 * Mutable holder of public fields, including a context menu, a type code, a row id, a data row and
 * a UnitWorker, kept together as one tag object.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace CommonLib
{
	public class ExNodeTag
	{
		public ContextMenuWithSecurity _contextMenu;
		public int			_Type;
		public object		_rowUID;
		public Guid			_nodeID;
		public DataRow      _dr;
		public UnitWorker	_unitWorker;
		public ExNodeTag	_innerTag;
		public string		_strText;
		
		public ExNodeTag()
		{
			_contextMenu = null;
			_Type = 9999;
			_rowUID = Guid.Empty;
			_dr = null;
			_innerTag = null;
		}

		/// <summary>
		/// Copies five fields from this tag onto the tag passed in; _nodeID, _innerTag and _strText
		/// are left unchanged on the target.
		/// </summary>
		public void Copy(ExNodeTag exNodeTag)
		{ 
			exNodeTag._contextMenu = this._contextMenu;
			exNodeTag._Type = this._Type;
			exNodeTag._rowUID = this._rowUID;
			exNodeTag._dr = this._dr;			
			exNodeTag._unitWorker = this._unitWorker;
		}

	}
}
