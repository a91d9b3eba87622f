/*
 * Hosts the workspaces as tab pages, where each page is a BSWorkspace, and keeps their panels in
 * step with tab selection. AddWorkspace builds a dock-panel workspace, or a forms workspace when
 * IsOldMode is set, and selects it. OnSelectedPageChanged then hides the panels of the previous
 * page and shows those of the new one. SaveToXml and RestoreFromXml write all workspaces to one
 * XML file and rebuild them from it. The mouse handlers share the drag fields to reorder tabs, and
 * SetHost must run before the first right-click because it creates the context menu that
 * right-click shows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraTab;
using DevExpress.XtraTab.ViewInfo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using CommonLib;
using SpbBSKnownLayer.Resources;

namespace MelraVan
{
	/// <summary>
	///커스톰 Workspace - XtraTabControl을 상속 받고 있다.
	/// </summary>
	public class BSWorkspaceManager : DevExpress.XtraTab.XtraTabControl
	{
		#region Definition

		// 컨트럴 라이브러리들.
		private System.Collections.Hashtable _controlLibs;
		/// <summary>
		/// Index the dragged tab is treated as occupying during a drag; starts at -1 and is updated
		/// each time the tab is moved.
		/// </summary>
		private int _curSelTabPosition;
		/// <summary>
		/// Tab page being dragged; non-null only between a left mouse down over a tab and the next
		/// mouse up.
		/// </summary>
		private XtraTabPage _curReplacePage;
		/// <summary>
		/// X coordinate used to measure how far the cursor has travelled over a wider tab before a
		/// move; -1 means it has not been set yet.
		/// </summary>
		private int _nHeaderBorder;

		// ContextMenu
		private ContextMenuWithSecurity		_contextMenu;

		/// <summary>
		/// Supplies the BarManager for the context menu and is handed to forms workspaces, so it is
		/// null until SetHost.
		/// </summary>
		private IBSHost _iBSHost;

		// 초기화 여부
		private bool _bInit;
		// 기존모드
		private bool _isOldMode;

		#endregion

		#region Constructor

		public BSWorkspaceManager()
		{
			_controlLibs		= new System.Collections.Hashtable();
			_curSelTabPosition	= -1;
			_nHeaderBorder		= -1;
			_curReplacePage		= null;

			this.SelectedPageChanged	+= new TabPageChangedEventHandler(OnSelectedPageChanged);
			this.CloseButtonClick		+= new EventHandler(BSWorkspaceManager_CloseButtonClick);
			this.MouseDown				+= new MouseEventHandler(BSWorkspaceManager_MouseDown);
			this.MouseMove				+= new MouseEventHandler(BSWorkspaceManager_MouseMove);
			this.MouseUp				+= new MouseEventHandler(BSWorkspaceManager_MouseUp);

			_iBSHost = null;
			// While true, OnSelectedPageChanged ignores tab switches; AddWorkspace and
			// RestoreFromXml clear it.
			_bInit = true;
		}

		#endregion

		#region Properties

		/// <summary>
		/// 기존 모드 여부를 설정 또는 가져온다.
		/// </summary>
		public bool IsOldMode
		{
			get { return _isOldMode; }
			// Only true changes the layout (dock to the top, height 30); setting false leaves the
			// current dock and height unchanged.
			set
			{
				_isOldMode = value;
				if (_isOldMode)
				{
					this.Dock = DockStyle.Top;
					this.Height = 30;
				}
			}
		}

		/// <summary>
		/// 컨트롤 라이브러들.
		/// <example>"LIB_DB", ControlLibInfo</example>
		/// </summary>
		public System.Collections.Hashtable ControlLibs
		{
			set{ _controlLibs = value; }
			get{ return _controlLibs; }
		}

		/// <summary>
		/// Each call builds a new context menu with add, rename and delete items and subscribes its
		/// Popup handler.
		/// </summary>
		public void SetHost(IBSHost iBSHost)
		{
			_iBSHost = iBSHost;
			_contextMenu = new ContextMenuWithSecurity(_iBSHost.BarManager);
			_contextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_ADD, new ItemClickEventHandler(OnAddNewWS), ClientSecurity.AccessMode.ALL);
			_contextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_EDIT, new ItemClickEventHandler(OnRenameActiveWS), ClientSecurity.AccessMode.ALL);
			_contextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_DELETE, new ItemClickEventHandler(OnDeleteActiveWS), ClientSecurity.AccessMode.ALL);
			_contextMenu.Popup += new EventHandler(_contextMenu_Popup);
		}

		public IBSHost GetHost()
		{
			return _iBSHost;
		}
		#endregion

		#region Event-Handler

		/// <summary>
		/// Every page is cast to BSWorkspace. The new page's active panel is read before
		/// ShowAllPanel and assigned back afterwards, so the panel that was active before showing
		/// ends up active again.
		/// </summary>
		private void OnSelectedPageChanged(object sender, TabPageChangedEventArgs e)
		{
			if (_bInit == false)
			{
				IBSPanel activePanel = null;
				if (e.PrevPage != null)
				{
					((BSWorkspace)e.PrevPage).HideAllPanel();
				}
				if (e.Page != null)
				{
					activePanel = ((BSWorkspace)e.Page).BSActivePanel;
					((BSWorkspace)e.Page).ShowAllPanel();
					// Workspaces without panels skip restoring the active panel.
					if (((BSWorkspace)e.Page).Panels.Length > 0)
					{
						((BSWorkspace)e.Page).ActivePanel = activePanel;
					}
				}
			}
		}

		/// <summary>
		/// WS 전체를 지운다.
		/// </summary>
		public void ClearAll()
		{
			// Removes the pages only; _bInit keeps its current value.
			this.TabPages.Clear();
		}

		/// <summary>
		/// WS 추가
		/// </summary>
		/// <param name="strName">WS 명</param>
		public BSWorkspace AddWorkspace(string strName)
		{
			return this.AddWorkspace(strName, Guid.Empty);
		}

		/// <summary>
		/// WS 추가
		/// </summary>
		/// <param name="strName">WS 명</param>
		/// <param name="guid">WS GUID (Empty이면 자동 생성)</param>
		public BSWorkspace AddWorkspace(string strName, Guid guid)
		{
			// Cleared before validation, so panel show and hide follows tab switches from now on
			// even if the name check then throws.
			_bInit = false;

			// 예외 처리
			if ((strName == null) || (strName.Equals("")))
			{
				throw new Exception(ResourceStrings.Instance.MSG_ENTER_WS_NAME);
			}

			// 아이디 처리
			if (guid == Guid.Empty)
			{
				guid = Guid.NewGuid();
			}

			// 새로운 WS를 만든다.
			BSWorkspace newWS;
			// The workspace kind comes from IsOldMode at creation time; later changes to the mode
			// don't convert existing workspaces.
			if (!_isOldMode)
				newWS = new BSDockPanelsWorkspace(guid);
			else
				newWS = new BSFormsWorkspace(guid, this._iBSHost);

			newWS.Text = strName;
			this.Controls.Add(newWS);

			// 페이지에 추가 한다.
			this.TabPages.Add(newWS);
			// Selecting the new page raises SelectedPageChanged, which hides the previous
			// workspace's panels and shows the new one's.
			this.SelectedTabPage = newWS;
			return newWS;
		}

		public BSWorkspace ActiveBSWorkspace
		{
			get
			{
				// Null when no tab is selected.
				BSWorkspace workspace = null;
				if (this.SelectedTabPage != null)
				{
					workspace = (BSWorkspace)this.SelectedTabPage;
				}
				return workspace;
			}
			set { this.SelectedTabPage = value; }
		}

		public BSWorkspace[] BSWorkspaces
		{
			get
			{
				System.Collections.ArrayList DMList = new System.Collections.ArrayList();
				foreach (XtraTabPage page in this.TabPages)
				{
					// `as` yields null for a page that is not a BSWorkspace, so the array can hold
					// null entries.
					DMList.Add(page as BSWorkspace);
				}
				return (BSWorkspace[])DMList.ToArray(typeof(BSWorkspace));
			}
		}

		/// <summary>
		/// WS를 제거 한다.
		/// </summary>
		/// <param name="idWorkspace">WS ID</param>
		public void RemoveWorkspace(Guid idWorkspace)
		{
			// Stops after the first match, so the collection is not enumerated again after
			// removal; an unknown id removes nothing.
			foreach (BSWorkspace DM in this.TabPages)
			{
				if (DM.ID == idWorkspace)
				{
					this.TabPages.Remove(DM);
					break;
				}
			}
		}

		public IBSPanel AddPanelToActiveWS(string strName, bool bShow, int nOptimalWidth, int nOptimalHeight)
		{
			IBSPanel BSPanel = null;

			// Returns null when no tab is selected.
			if (this.SelectedTabPage != null)
			{
				BSPanel = ((BSWorkspace)this.SelectedTabPage).AddPanel(strName, bShow, nOptimalWidth, nOptimalHeight);
			}

			return BSPanel;
		}

		public IBSPanel AddPanelToWS(string strName, Guid idWorkspace, bool bShow)
		{
			BSWorkspace workspace = null;
			IBSPanel BSPanel = null;

			// 해당 ID WorkSpace를 찾는다.
			foreach (BSWorkspace DM in this.TabPages)
			{
				// Returns null when no workspace has this id.
				if (DM.ID == idWorkspace)
				{
					workspace = DM;
					break;
				}
			}

			// WorkSpace가 있을 경우 Panel 추가 후.
			if (workspace != null)
			{
				BSPanel = workspace.AddPanel(strName, bShow);
			}

			return BSPanel;
		}

		/// <summary>
		/// WS 관련 설정등을 XML로 저장 한다.
		/// </summary>
		/// <param name="strFile">xml 파일명</param>
		public void SaveToXml(string strFile)
		{
			if ((strFile == null) || (strFile.Equals("")))
			{
				throw new Exception(ResourceStrings.Instance.MSG_FILENAME_FOR_SAVE_NOTFOUND);
			}

			XmlDocument doc = new XmlDocument();

			// For example, with three tabs and the second one selected, the file gets
			// <SelectedPage>1</SelectedPage>; with no selection it gets 0.
			int selPage;
			if (this.SelectedTabPage != null)
				selPage = this.SelectedTabPageIndex;
			else
				selPage = 0;
			
			string strDoc = String.Format("<?xml version='1.0' ?>"
				+ "<DockManagers>"
				+ "<SelectedPage>{0}</SelectedPage>"
				+ "</DockManagers>"
				, selPage);
			doc.LoadXml(strDoc);
			System.Xml.XmlNode nodeDockManagers = doc.SelectSingleNode("//DockManagers");

			if (nodeDockManagers != null)
			{
				foreach (BSWorkspace ws in this.TabPages)
				{
					// Each workspace appends its own data under the DockManagers node; the file is
					// then overwritten.
					ws.SaveToXml(nodeDockManagers);
				}
			}
			doc.Save(strFile);
		}

		/// <summary>
		/// SaveToXml의 역순으로 WS를 모두 복원한다.
		/// </summary>
		/// <param name="strFile">xml 파일명</param>
		public bool RestoreFromXml(string strFile)
		{
			// Restored workspaces are added after any tabs already present. Any exception inside
			// this method is shown through ClientLogger and makes it return false.
			bool bResult = false;
			try
			{
				// 예외 처리
				if ((strFile == null) || (strFile.Equals("")))
				{
					throw new Exception(ResourceStrings.Instance.MSG_FILENAME_FOR_LOAD_NOTFOUND);
				}

				#region 실제 로드

				XmlDocument doc = new XmlDocument();
				XmlNode node;

				// 초기 설정
				int selPageIndex = 0;

				// 로드
				try
				{
					doc.Load(strFile);
				}
				catch
				{
					// An unreadable or malformed file returns false without a message; the finally
					// block still clears _bInit.
					return false;
				}

				// Each XtraSerializer element with application DockManager, at any depth, becomes
				// one workspace named from WSInformation/Name; elements without a name are
				// skipped.
				foreach (XmlNode nodeDM in doc.SelectNodes("//XtraSerializer[@application='DockManager']"))
				{

					// WS 이름 추출
					node = nodeDM.SelectSingleNode("./WSInformation/Name");

					// WS 생성 및 복원.
					if (node != null)
					{
						BSWorkspace w = this.AddWorkspace(node.InnerText);
						w.RestoreFromXml(nodeDM);
						// AddWorkspace selected and showed the new workspace, so its panels are
						// hidden again until the saved selection is applied.
						w.HideAllPanel();
					}
				}

				#region 페이지 인덱스 복원 (강제로 SelectedPageChanged Event 발생)

				// 페이지 인덱스 복원 (강제로 SelectedPageChanged Event 발생)
				for (int i = 0; i < this.TabPages.Count; i++)
				{
					// Selecting every index in turn raises SelectedPageChanged for each page, so
					// each one passes through the show-then-hide cycle.
					this.SelectedTabPageIndex = i;
				}
				// 저장될당시의 선택된 페이지를 선택하도록 한다.
				node = doc.SelectSingleNode("//DockManagers/SelectedPage");
				if (node != null)
				{
					if (this.TabPages.Count > 0)
					{
						// The saved index is parsed as base-10; a value outside the tab range
						// makes the indexer below throw, and the method then returns false.
						selPageIndex = Convert.ToInt32(node.InnerText, 10);
						this.SelectedTabPageIndex = selPageIndex;
						((BSWorkspace)this.TabPages[selPageIndex]).ShowAllPanel();
						bResult = true;
					}
				}

				#endregion

				#endregion
			}
			catch (System.Exception ex)
			{
				ClientLoader.ClientLogger.ShowError(this, ex);
			}
			finally
			{
				// Runs on every path, so later tab switches always toggle panels.
				_bInit = false;
			}

			return bResult;
		}

		#endregion

		#region New/Rename/DeleteActiveWS

		private void OnAddNewWS(object sender, ItemClickEventArgs e)
		{
			try
			{
				// The dialog receives this manager; any exception is shown rather than passed to
				// the caller.
				WSNameForm frm = new WSNameForm(this);
				frm.ShowDialog();
			}
			catch (System.Exception ex)
			{
				ClientLoader.ClientLogger.ShowError(this, ex);
			}
		}

		private void OnRenameActiveWS(object sender, ItemClickEventArgs e)
		{
			try
			{
				this.RenameActiveWS();
			}
			catch (System.Exception ex)
			{
				ClientLoader.ClientLogger.ShowError(this, ex);
			}
		}

		private void OnDeleteActiveWS(object sender, ItemClickEventArgs e)
		{
			try
			{
				DeleteActiveWS();
			}
			catch (System.Exception ex)
			{
				ClientLoader.ClientLogger.ShowError(this, ex);
			}
		}

		/// <summary>
		/// 현제 WS 이름 변경하기
		/// </summary>
		public void RenameActiveWS()
		{
			WSNameForm frm = null;
			if (this.SelectedTabPage != null)
			{
				frm = new WSNameForm(this, WSNameForm.WSAction.Rename);
				// The page text changes only when the dialog closes with OK, taking the dialog's
				// text box value.
				if (frm.ShowDialog() == DialogResult.OK)
				{
					this.SelectedTabPage.Text = frm._textWSName.Text;
				}
			}
		}

		/// <summary>
		/// 현제 WS 삭제하기
		/// </summary>
		public void DeleteActiveWS()
		{
			if (this.SelectedTabPage != null)
			{
				// The tab is removed only after the user answers Yes.
				if (XtraMessageBox.Show(String.Format(ResourceStrings.Instance.MSG_CLOSE_WS, this.SelectedTabPage.Text), ResourceStrings.Instance.MSG_WARNING, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					this.TabPages.Remove(this.SelectedTabPage);
				}
			}
		}
		#endregion

		#region WS 위치 이동
		/// <summary>
		/// Mouse Down 시 최초 선택된 WS 위치 기억
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BSWorkspaceManager_MouseDown(object sender, MouseEventArgs e)
		{
			// A left click over a tab records the page and its index to start a drag. A right
			// click selects the tab under the cursor, if any, and then shows the menu anyway.
			XtraTabHitInfo hitInfo = null;
			if (e.Button == MouseButtons.Left)
			{
				// WS 위치 이동 관련
				hitInfo = this.CalcHitInfo(new Point(e.X, e.Y));

				if (hitInfo.Page != null)
				{
					this._curSelTabPosition = this.TabPages.IndexOf(hitInfo.Page);
					this._curReplacePage = hitInfo.Page;
				}
			}
			else if (e.Button == MouseButtons.Right)
			{
				// 커서 위치의 Workspace 선택
				hitInfo = this.CalcHitInfo(new Point(e.X, e.Y));
				if (hitInfo.Page != null)
				{
					this.SelectedTabPage = hitInfo.Page;
				}

				// Context Menu
				_contextMenu.Show(this, new Point(e.X, e.Y));
			}
		}

		/// <summary>
		/// Mouse Move를 통한 위치 변경
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BSWorkspaceManager_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// WS 위치 이동 관련
				if (this._curReplacePage != null)
				{
					XtraTabHitInfo hitInfo = this.CalcHitInfo(new Point(e.X, e.Y));
					if (hitInfo.Page != null)
					{
						// Reordering starts only when the hovered tab's index differs from the
						// tracked position.
						if (this._curSelTabPosition != this.TabPages.IndexOf(hitInfo.Page))
						{
							// 판단 아이템이 선택된 아이템보다 클때
							if (((BSWorkspace)this._curReplacePage).BSPageViewInfo.Bounds.Width
								< ((BSWorkspace)hitInfo.Page).BSPageViewInfo.Bounds.Width)
							{
								// When the dragged tab is narrower, the move waits until the
								// cursor has travelled more than the width difference from
								// _nHeaderBorder. For example, widths of 60 and 100 give diff 40;
								// if the first hit is at X=200, a move happens once X exceeds 240
								// or drops below 160.
								int diff = ((BSWorkspace)hitInfo.Page).BSPageViewInfo.Bounds.Width
									- ((BSWorkspace)this._curReplacePage).BSPageViewInfo.Bounds.Width;

								if (this._nHeaderBorder < 0)
								{
									this._nHeaderBorder = hitInfo.HitPoint.X;
								}

								// 마우스 이동 방향
								if (e.X > this._nHeaderBorder)
								{
									// 이동 방향 확인과 이동 거리가 일정 길이 이상일 때...
									if (e.X - this._nHeaderBorder > diff)
									{
										// A hovered tab after the tracked position gives the
										// hovered index plus one as the target; otherwise the
										// target is the hovered index itself.
										if (this.TabPages.IndexOf(hitInfo.Page) > this._curSelTabPosition)
										{
											this._curSelTabPosition = this.TabPages.IndexOf(hitInfo.Page);
											this._curSelTabPosition++;
										}
										else
										{
											this._curSelTabPosition = this.TabPages.IndexOf(hitInfo.Page);
										}
										// After each move the border is reset to the current hit
										// point, so the next move is measured from here.
										this._nHeaderBorder = hitInfo.HitPoint.X;
										this.TabPages.Move(this._curSelTabPosition, this._curReplacePage);
									}
								}
								else
								{
									// 이동 방향 확인과 이동 거리가 일정 길이 이상일 때...
									if (this._nHeaderBorder - e.X > diff)
									{
										if (this.TabPages.IndexOf(hitInfo.Page) > this._curSelTabPosition)
										{
											this._curSelTabPosition = this.TabPages.IndexOf(hitInfo.Page);
											this._curSelTabPosition++;
										}
										else
										{
											this._curSelTabPosition = this.TabPages.IndexOf(hitInfo.Page);
										}
										this._nHeaderBorder = hitInfo.HitPoint.X;
										this.TabPages.Move(this._curSelTabPosition, this._curReplacePage);
									}
								}
							}
							else
							{
								// A dragged tab at least as wide as the hovered one moves at once,
								// with no distance threshold.
								if (this.TabPages.IndexOf(hitInfo.Page) > this._curSelTabPosition)
								{
									this._curSelTabPosition = this.TabPages.IndexOf(hitInfo.Page);
									this._curSelTabPosition++;
								}
								else
								{
									this._curSelTabPosition = this.TabPages.IndexOf(hitInfo.Page);
								}
								this._nHeaderBorder = hitInfo.HitPoint.X;
								this.TabPages.Move(this._curSelTabPosition, this._curReplacePage);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Mouse Up 시 선택 Data 정리
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BSWorkspaceManager_MouseUp(object sender, MouseEventArgs e)
		{
			// WS 이동 Data 정리
			this._curReplacePage = null;
			// _curSelTabPosition is left as is; the next left mouse down over a tab overwrites it.
			this._nHeaderBorder = -1;
		}
		#endregion

		#region WS 닫기, 컨텍스트 메뉴
		/// <summary>
		/// The close button takes the same path as the delete menu item, including the
		/// confirmation; the handler ignores its null arguments.
		/// </summary>
		private void BSWorkspaceManager_CloseButtonClick(object sender, EventArgs e)
		{
			// WS 닫기
			this.OnDeleteActiveWS(null, null);
		}

		private void _contextMenu_Popup(object sender, EventArgs e)
		{
			// With a tab selected all items are enabled. Otherwise every item whose caption
			// differs from the add caption is disabled, so matching is by caption text.
			if (this.SelectedTabPage != null)
			{
				// 모든 메뉴 활성화.
				foreach (BarItemLink link in this._contextMenu.BarItemLinks)
				{
					link.Item.Enabled = true;
				}
			}
			else
			{
				// WS 추가만 활성화.
				foreach (BarItemLink link in this._contextMenu.BarItemLinks)
				{
					if (link.Caption != ResourceStrings.Instance.CTXT_MENU_ADD)
						link.Item.Enabled = false;
				}
			}
		}
		#endregion
	}
}
