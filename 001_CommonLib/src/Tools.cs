/*
 * Declares a delegate that passes a row field's value out by ref and returns a bool.
 */
using System.Data;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ClientLoader;

namespace CommonLib
{
	public delegate bool GetRowCellValueDelegate(DataRow dr, string strViewColumnField, ref object oVal);

}
