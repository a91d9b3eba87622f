/*
 * Describes the host to plug-in code: the current control wrapper, navigation, chart navigation
 * and action support; the shared BarManager and the user id; user setting paths; dock panels on
 * the active workspace; template XML stored by workspace id and type name; the main window, the
 * version and message-panel hooks.
 */
using System;
using DevExpress.XtraBars;
using System.Xml;
using System.Windows.Forms;

namespace CommonLib
{
	public interface IBSHost
	{
    UserControlWrapper CurrentControlWrapper
    {
      get;
      set;
    }
    ControlNavigation CurrentControlNavigation
    {
      get;
      set;
    }
    ControlChartNavigation CurrentChartNavigation
    {
      get;
      set;
    }

		void DeleteCurrentControlNavigation();
    void DeleteCurrentChartNavigation();

    ActionSupported CurrentActionSupported
    {
      get;
      set;
    }

    BarManager BarManager
    {
      get;
    }

    Guid UserId
    {
      get;
    }
    string GetPathToUserSetting(string strFile);
    IBSPanel CreateDockPanelOnActiveWS(string strPanelName, int nOptimalWidth, int nOptimalHeight);
    bool IsDockPanelExistOnActiveWS(IBSPanel dockPanel);
    Form GetMainWnd();

    void SetTemplateData(Guid wsId, string strTypeName, XmlElement xmlData);
    XmlElement GetTemplateData(Guid wsId, string strTypeName);

    void SelectNextWS();

    string GetVersion();

    void UpdateLastMsgCount();
    void SetMsgHelper(IMsgHelper iMsgHelper);
	}
}
