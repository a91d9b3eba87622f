/*
 * Contract for a control library attached to an IBSHost: Init hands it the host, and the library
 * adds menu and toolbar items, creates objects by type name and registers dock panels.
 */
using System.Windows.Forms;
using DevExpress.XtraBars;

namespace CommonLib
{
	/// <summary>
	/// Summary description for IControlLib.
	/// </summary>
	public interface IControlLib
	{
    void Init(IBSHost iHost);
    void AddToViewMenu(DevExpress.XtraBars.BarSubItem barParent, bool bCreateSubMenu);
    void AddToToolBar(DevExpress.XtraBars.Bar toolBar);
    object CreateObject(string strTypeControl);
    void RegistryDockPanel(System.Windows.Forms.UserControl ctrl, IBSPanel dockPanel);
	}
}
