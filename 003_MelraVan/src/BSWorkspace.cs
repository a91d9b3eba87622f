using System;
using System.Xml;
using System.Windows.Forms;
using DevExpress.XtraTab;
using DevExpress.XtraTab.ViewInfo;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraEditors;
using CommonLib;

namespace MelraVan
{
	/// <summary>
	/// 기존 WorkspaceManager를 대신한다.
	/// </summary>
	public abstract class BSWorkspace : XtraTabPage
	{
		#region Virtual Function

		public abstract IBSPanel AddPanel(string strName, bool bShow);
		/// <summary>
		/// Overload that passes a preferred size; AddPanelToActiveWS uses it with optimal width and
		/// height.
		/// </summary>
		public abstract IBSPanel AddPanel(string strName, bool bShow, int nWidth, int nHeight);

		public abstract bool IsPanelExist(IBSPanel dockPanel);

		/// <summary>
		/// 자신의 Pane을 보여준다.
		/// </summary>
		public abstract void ShowAllPanel();

		/// <summary>
		/// 자신의 Pane을 숨긴다.
		/// </summary>
		public abstract void HideAllPanel();

		/// <summary>
		/// BSDockPanelsWorkspace에만 적용된다.
		/// </summary>
		public abstract void AutoArrangePanels();

		/// <summary>
		/// WS 관련 설정등을 XML로 저장 한다.
		/// </summary>
		/// <param name="nodeForSave">저장할 xml 노드</param>
		public abstract void SaveToXml(XmlNode nodeForSave);

		/// <summary>
		/// SaveToXml의 역순으로 WS를 모두 복원한다.
		/// </summary>
		/// <param name="nodeForLoad">복원할 xml 노드</param>
		public abstract void RestoreFromXml(XmlNode nodeForLoad);

		#endregion

		#region Property			

		public abstract Guid ID { get; }

		/// <summary>
		/// 활성화된 Pane을 설정 또는 가져 온다.
		/// </summary>
		public abstract IBSPanel ActivePanel
		{
			get;
			set;
		}

		/// <summary>
		/// 현재 활성화 된 컨트롤 가져 온다.
		/// </summary>
		public abstract RSUserControl ActiveControl
		{
			get;
		}

		public abstract BSWorkspaceManager BSWorkspaceManager { get; }

		// DockPanel의 속성 정보
		public abstract BaseTabPageViewInfo BSPageViewInfo { get; }
		/// <summary>
		/// Read before ShowAllPanel when the page is activated, so it must hold the last active
		/// panel even while the panels are hidden.
		/// </summary>
		public abstract IBSPanel BSActivePanel { get; set; }
		public abstract IBSPanel[] Panels { get; }

		#endregion
	}
}
