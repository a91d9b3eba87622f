/*
 * Base for edit actions on data rows or tree node tags. Every Add, Delete and Edit overload does
 * nothing here, so derived classes supply behaviour by overriding them. MainWnd returns the window
 * passed to the constructor.
 */
using System.Data;
using System.Windows.Forms;

namespace CommonLib
{
	public class UnitWorker
	{            	
		private IWin32Window _parent;

		public UnitWorker( IWin32Window parent )
		{			
			_parent = parent;
		}
		public virtual void Add( DataRow parentDr )
		{
		}
		public virtual void Delete( DataRow dr )
		{		
		}
		public virtual void Delete( DataRow dr1, DataRow dr2 )
		{		
		}
		public virtual void Delete( ExNodeTag exNodeTag )
		{		
		}
		public virtual void Edit( DataRow dr, bool bReadOnly, bool dblClick )
		{		
		}
		public virtual void Edit( DataRow dr1, DataRow dr2, bool bReadOnly )
		{		
		}
		public virtual void Edit( ExNodeTag exNodeTag, bool bReadOnly )
		{		
		}
		public virtual void Edit( ExNodeTag exNodeTag1, ExNodeTag exNodeTag2, ref bool bReadOnly )
		{		
		}
		public IWin32Window MainWnd
		{
			get{ return _parent; }
		}
	}
}
