/*
 * Hosts dockable panels inside a workspace: a DevExpress DockManager is bound to a fill-docked
 * BackControl, and each DevExpress DockPanel is handed out wrapped in a BSDockPanel as an
 * IBSPanel. New panels float centred over the tab control. Closing a panel passes its
 * RSUserControl data to the host as template data before the panel is removed. SaveToXml and
 * RestoreFromXml write and read the dock layout together with a WSInformation node and each
 * panel's control data, and RestoreFromXml rebuilds the controls through the workspace manager's
 * control libraries. The _bInit flag mutes active-panel handling while panels are shown or a
 * layout is restored.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;
using System.Xml;
using System.IO;
using ClientLoader;

namespace MelraVan
{
	/// <summary>
	/// Описывает рабочую область BS приложения, связанную с DevExpress.XtraBars.Docking.DockManager
	/// </summary>
	public class BSDockPanelsWorkspace : BSWorkspace
	{
		#region "Fields"
		/// <summary>
		/// Owns every panel of the workspace; Init binds its Form to _ctrlHost, so docking happens
		/// inside this workspace's area.
		/// </summary>
		private DevExpress.XtraBars.Docking.DockManager _dockManager;
		private BackControl _ctrlHost;
		/// <summary>
		/// Replaced by RestoreFromXml when the saved XML holds a WSInformation/ID node.
		/// </summary>
		private System.Guid _id;
		/// <summary>
		/// Written by ActivePanelChanged or the BSActivePanel setter; ActivePanel reads the dock
		/// manager instead and can differ from this value.
		/// </summary>
		private IBSPanel _curActivePanel;

		/// <summary>
		/// Workspace size at the previous SizeChanged event; both stay zero until the first event,
		/// so that event only records the size.
		/// </summary>
		private int _nPrevWidth;
		private int _nPrevHeight;
		private Point _lastPt;

		/// <summary>
		/// While true, _dockManager_ActivePanelChanged returns at once. Init leaves it true, so
		/// activation handling stays off until ShowAllPanel or RestoreFromXml clears it.
		/// </summary>
		private bool _bInit;
		#endregion

		#region "Methods"	
		/// <summary>
		/// Keeps the caller's identifier; the parameterless constructor generates a new one
		/// instead.
		/// </summary>
		public BSDockPanelsWorkspace(System.Guid guid)
		{
			Init();

			_id = guid; 
		}

		public BSDockPanelsWorkspace() 
		{
			Init();

			_id = System.Guid.NewGuid();
		}
		private void Init()
		{
			 _ctrlHost = new BackControl();
			_ctrlHost.Dock = DockStyle.Fill;

			this.Controls.Add(_ctrlHost);

			_dockManager = new DevExpress.XtraBars.Docking.DockManager();
			_dockManager.Form = _ctrlHost;

			// StartSizing, RegisterDockPanel and EndDocking each set the float form's border back
			// to Sizable.
			_dockManager.StartSizing += new DevExpress.XtraBars.Docking.StartSizingEventHandler(_dockManager_StartSizing);
			_dockManager.RegisterDockPanel += new DevExpress.XtraBars.Docking.DockPanelEventHandler(_dockManager_RegisterDockPanel);
			_dockManager.EndDocking += new DevExpress.XtraBars.Docking.EndDockingEventHandler(_dockManager_EndDocking);

			_curActivePanel = null; 
			_dockManager.ActivePanelChanged += new DevExpress.XtraBars.Docking.ActivePanelChangedEventHandler(_dockManager_ActivePanelChanged);

			this.SizeChanged += new EventHandler(BSWorkspace_SizeChanged);

			_bInit = true;
		}

		/// <summary>
		/// Возвращает идентификатор рабочей области
		/// </summary>
		public override System.Guid ID { get { return _id; } }

		public override IBSPanel BSActivePanel
		{
			get
			{
				return _curActivePanel;
			}
			set
			{
				_curActivePanel = value;
			}
		}

		/// <summary>
		/// Each read builds new BSDockPanel wrappers, one per dock manager panel, in the manager's
		/// order.
		/// </summary>
		public override IBSPanel[] Panels
		{
			get
			{
				ArrayList panels = new ArrayList();
			
				foreach (DevExpress.XtraBars.Docking.DockPanel dockPanel in _dockManager.Panels)
				{
					panels.Add(new BSDockPanel(dockPanel));
				}

				return ((IBSPanel[])panels.ToArray(typeof(IBSPanel)));
			}
		}

		public override IBSPanel AddPanel(string strName, bool bShow) 
		{
			// Uses a 200 by 200 float size.
			return AddPanel(strName, bShow, 200, 200);
		}
		
		public override IBSPanel AddPanel(string strName, bool bShow, int nWidth, int nHeight)
		{
			DevExpress.XtraBars.Docking.DockPanel curPanel = null;
			// A width or height of zero falls back to 200, the same default as the two-argument
			// overload.
			if(nWidth==0)
				nWidth = 200;
			if(nHeight==0)
				nHeight = 200;

			// Центр полосы вкладок 
			Point curPointBS = new Point(TabControl.Left, TabControl.Top);
			// Converts the tab control's top-left corner to screen coordinates, because the panel
			// is placed as a floating window.
			Point floadPt = TabControl.Parent.PointToScreen(curPointBS);

			// Centres the panel over the tab control and clamps at zero. Example: tab control at
			// screen X 100, width 800, panel width 200 gives 100 + 400 - 100 = 400; at X 0, width
			// 100, it gives -50, clamped to 0.
			floadPt.X += TabControl.Width/2-nWidth/2;
			if(floadPt.X < 0)
				floadPt.X = 0;
			floadPt.Y += TabControl.Height/2-nHeight/2;
			if(floadPt.Y < 0)
				floadPt.Y = 0;

			curPanel = _dockManager.AddPanel(floadPt);
			if(curPanel!=null)
			{
				curPanel.FloatSize = new Size(nWidth, nHeight);
				if(strName!=null)
					curPanel.Text = strName;
				if(bShow)
					curPanel.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Visible;
				else
					curPanel.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Hidden;

				curPanel.ClosingPanel += new DevExpress.XtraBars.Docking.DockPanelCancelEventHandler(Panel_ClosingPanel);
				curPanel.SizeChanged += new EventHandler(curPanel_SizeChanged);
				
				if (curPanel.FloatForm != null)
					((Form)curPanel.FloatForm).FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;

			}

			return (IBSPanel)new BSDockPanel(curPanel);
		}

		/// <summary>
		/// Compares the underlying DockPanel by reference; the argument must be a BSDockPanel, or
		/// the cast throws InvalidCastException.
		/// </summary>
		public override bool IsPanelExist(IBSPanel dockPanel)
		{
			bool bExist = false;
			if(_dockManager!=null && _dockManager.Panels!=null)
			{
				for(int i=0; i<_dockManager.Panels.Count; i++)
				{
					if(_dockManager.Panels[i]==((BSDockPanel)dockPanel).DockPanel)
					{
						bExist = true;
						break;
					}
				}
			}

			return bExist;
		}

		/// <summary>
		/// Возвращает/Устанавливает активную панель рабочей области
		/// </summary>
		public override IBSPanel ActivePanel
		{
			get
			{
				return (IBSPanel)new BSDockPanel(_dockManager.ActivePanel);
			}
			set
			{
				// Null clears the dock manager's active panel; any other value must be a
				// BSDockPanel.
				if (value != null)
					_dockManager.ActivePanel = ((BSDockPanel)value).DockPanel;
				else
					_dockManager.ActivePanel = null;
			}
		}

		public override RSUserControl ActiveControl
		{
			get
			{
				RSUserControl rsControl = null;

				if (ActivePanel != null)
					rsControl = ActivePanel.GetRSUserControl();

				return rsControl;
			}
		}

		public override BSWorkspaceManager BSWorkspaceManager
		{
			get
			{
				// Casts through object, so a TabControl that is not a BSWorkspaceManager throws
				// InvalidCastException here.
				return (BSWorkspaceManager)(object)TabControl;
			}
		}

		/// <summary>
		/// Отобразить все панели
		/// </summary>
		public override void ShowAllPanel()
		{
			// Showing float forms can activate panels; the flag makes the active-panel handler
			// ignore those changes.
			_bInit = true;

			foreach(DevExpress.XtraBars.Docking.DockPanel dockPanel in _dockManager.Panels)
			{
				// Only floating panels are handled; docked panels are left as they are.
				if(dockPanel.Dock == DevExpress.XtraBars.Docking.DockingStyle.Float)
				{
					if (dockPanel.FloatForm != null)
					{
						if (((Form)dockPanel.FloatForm).FormBorderStyle != System.Windows.Forms.FormBorderStyle.Sizable)
							((Form)dockPanel.FloatForm).FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;

						dockPanel.FloatForm.Show();
					}
					else
						dockPanel.Show();
				}
			}
		
			_bInit = false;

		}

		/// <summary>
		/// Скрыть все панели
		/// </summary>
		public override void HideAllPanel()
		{
			// Only floating panels that have a float form are hidden; docked panels stay visible.
			foreach(DevExpress.XtraBars.Docking.DockPanel dockPanel in _dockManager.Panels)
			{
				if(dockPanel.Dock == DevExpress.XtraBars.Docking.DockingStyle.Float && dockPanel.FloatForm != null)
					dockPanel.FloatForm.Hide();
			}
		}
		
		public override void AutoArrangePanels()
		{
			DevExpress.XtraBars.Docking.DockPanel parentPanel = null;
			ArrayList levelUpPanels = new ArrayList();
			int nCount;
			// First makes every panel visible and floating, so the grouping below starts from a
			// flat set of panels.
			for (int i = 0; i < _dockManager.Count; i++)
			{
				_dockManager.Panels[i].Visibility = DevExpress.XtraBars.Docking.DockVisibility.Visible;
				_dockManager.Panels[i].MakeFloat();
			}
			nCount = _dockManager.Panels.Count;
			for (int i = 0; i < nCount; i++)
			{
				// Panels go in groups of three: indexes 0, 3, 6 and so on dock to the top at their
				// own index, and the next two dock into that panel, or into its parent container
				// once one exists.
				if (i % 3 == 0)
				{
					parentPanel = _dockManager.Panels[i];
					parentPanel.DockTo(DevExpress.XtraBars.Docking.DockingStyle.Top, i);
					// A last panel that starts a group on its own gets no container, so the panel
					// itself is recorded for the height split.
					if (i == nCount - 1)
					{
						levelUpPanels.Add(parentPanel);
					}
				}
				else 
					if (parentPanel.ParentPanel != null)
					{
						_dockManager.Panels[i].DockTo(parentPanel.ParentPanel, 0);
					}
					else
					{
						_dockManager.Panels[i].DockTo(parentPanel, 0);
						// If docking into the panel created a parent container, that container is
						// recorded as one row.
						if (parentPanel.ParentPanel != null)
							levelUpPanels.Add(parentPanel.ParentPanel);
					}
			}
			if (levelUpPanels.Count > 0)
			{
				// Recorded rows share the client height equally; for example 600 pixels and 3 rows
				// gives 200 each, and integer division drops any remainder.
				int nHeight = this.ClientRectangle.Height/levelUpPanels.Count;
				foreach (DevExpress.XtraBars.Docking.DockPanel dockPanelLevelUp in levelUpPanels)
					dockPanelLevelUp.Height = nHeight;
			}
		}

		public override void SaveToXml(XmlNode nodeForSave)
		{
			MemoryStream stmMem = new MemoryStream();
			XmlDocument docMain = new XmlDocument();
			Control ctrlHost = null;

			XmlNode nodeGuid = null;
			XmlNode nodeDockMan = null;

			XmlNode nodeCnt = null;
			RSUserControl rsControl = null;

			// The layout goes through a memory stream into an XmlDocument so that workspace and
			// control data can be added to it.
			_dockManager.SaveToStream(stmMem);
			stmMem.Seek(0, SeekOrigin.Begin);
			docMain.Load(stmMem);
				
			// WSInformation is appended under the layout's first node; RestoreFromXml looks for it
			// with //WSInformation.
			nodeDockMan = AppendNode(docMain.FirstChild, "WSInformation", null);
			AppendNode(nodeDockMan, "Name", this.Text);
			AppendNode(nodeDockMan, "ID", _id.ToString());

			System.Guid pnlGuid;

			// The layout must contain a Panels property, and each panel ID must be valid Guid
			// text, or this loop throws.
			foreach (XmlNode node in docMain.SelectSingleNode("//property[@name='Panels']").ChildNodes)
			{
				nodeGuid = node.SelectSingleNode("./property[@name='ID']");
				if (nodeGuid != null)
				{
					pnlGuid = new System.Guid(nodeGuid.InnerText);
					foreach (DevExpress.XtraBars.Docking.DockPanel dockPanel in _dockManager.Panels)
					{
						if (dockPanel.ID == pnlGuid)
						{
							if (dockPanel.ControlContainer != null && dockPanel.ControlContainer.Controls != null && dockPanel.ControlContainer.Controls.Count > 0)
							{
								// Only the first control in the panel's container is checked; if
								// it is an RSUserControl, it writes its data into that panel's
								// layout node.
								ctrlHost = dockPanel.ControlContainer.Controls[0];
								if (ctrlHost != null)
								{
									rsControl = ctrlHost as RSUserControl;
									if (rsControl != null)
									{
										rsControl.SaveData(node);
									}
								}
							}
						}
					}
				}
			}


			// The edited root is imported into nodeForSave's document, because a node from another
			// document cannot be appended directly.
			nodeCnt = nodeForSave.OwnerDocument.ImportNode(docMain.FirstChild, true);
			nodeForSave.AppendChild(nodeCnt);
		}

		/// <summary>
		/// Expects nodeForLoad to be the layout root that SaveToXml appended.
		/// </summary>
		public override void RestoreFromXml(XmlNode nodeForLoad)
		{
			XmlNode nodeGuid = null;
			XmlNode nodeRs = null;
			XmlNode nodeAss = null;

			System.Guid pnlGuid;

			object objTmp = null;
			RSUserControl rsControl = null;
			IControlLib controlLib = null;

			XmlNode nodeWSInfo = null;
			XmlNode nodeID = null;

			try
			{
				_bInit = true;

				XmlDocument xmlDoc = new XmlDocument();
				// RestoreFromStream reads a stream, so the node is copied into a fresh document
				// and saved to memory, then rewound.
				Stream stmMem = new MemoryStream();
				xmlDoc.LoadXml(nodeForLoad.OuterXml);
				xmlDoc.Save(stmMem);
				stmMem.Seek(0, SeekOrigin.Begin);

				nodeWSInfo = xmlDoc.SelectSingleNode("//WSInformation");
				if (nodeWSInfo != null)
				{
					nodeID = nodeWSInfo.SelectSingleNode("./ID");
					if (nodeID != null)
					{
						// The ID is read before the layout is applied; a missing WSInformation or
						// ID keeps the current identifier.
						_id = new System.Guid(nodeID.InnerText);
					}
				}

				_dockManager.RestoreFromStream(stmMem);


				// Saved panel nodes are matched to restored DockPanels by the ID property, as in
				// SaveToXml.
				foreach (XmlNode node in nodeForLoad.SelectSingleNode("./property[@name='Panels']").ChildNodes)
				{
					nodeGuid = node.SelectSingleNode("./property[@name='ID']");
					if (nodeGuid != null)
					{
						pnlGuid = new System.Guid(nodeGuid.InnerText);
						foreach (DevExpress.XtraBars.Docking.DockPanel dockPanel in _dockManager.Panels)
						{
							if (dockPanel.ID == pnlGuid)
							{
								nodeRs = node.SelectSingleNode("./RSUserControl/Type");
								if (nodeRs != null)
								{
									nodeAss = node.SelectSingleNode("./RSUserControl/FileLib");
									if (nodeAss != null && this.BSWorkspaceManager.ControlLibs != null)
									{
										// The FileLib text is lowercased before lookup, so keys in
										// ControlLibs must be lowercase to match.
										controlLib = (IControlLib)this.BSWorkspaceManager.ControlLibs[nodeAss.InnerText.ToLower()];
										if (controlLib != null)
										{
											objTmp = controlLib.CreateObject(nodeRs.InnerText);
											if (objTmp != null)
											{
												// CreateObject receives the saved Type text; an
												// object that is not an RSUserControl makes this
												// cast throw.
												rsControl = (RSUserControl)objTmp;
												// HostPanel is set before LoadData, so the control
												// already knows its panel while loading.
												rsControl.HostPanel = new BSDockPanel(dockPanel);

												rsControl.LoadData(node.SelectSingleNode("./RSUserControl"));
												rsControl.Dock = DockStyle.Fill;
												dockPanel.ControlContainer.Controls.Add(rsControl);

												controlLib.RegistryDockPanel(rsControl, new BSDockPanel(dockPanel));
												//Must after dockPanel.ControlContainer.Controls.Add(rsControl);
												if (dockPanel.FloatForm != null)
													((Form)dockPanel.FloatForm).FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
											}
										}
									}

								}
								// These handlers are attached to every matched panel, including
								// panels without a saved control.
								dockPanel.ClosingPanel += new DevExpress.XtraBars.Docking.DockPanelCancelEventHandler(Panel_ClosingPanel);
								dockPanel.SizeChanged += new EventHandler(curPanel_SizeChanged);
							}
						}
					}
				}


			}
			catch
			{
				throw;
			}
			finally
			{
				// Runs on success and on failure, so activation handling resumes even when the
				// restore throws.
				_bInit = false;
			}
		}

		private XmlNode AppendNode( XmlNode parent, String strNodeName, string strVal) 
		{ 
			// The element takes the parent's namespace; the node is returned so callers can nest
			// children under it, as done with WSInformation.
			XmlNode node = parent.OwnerDocument.CreateNode(XmlNodeType.Element,strNodeName,parent.NamespaceURI ); 
			if( node!=null) 
			{ 
				if( strVal!=null) 
					node.InnerText = strVal;
					
				parent.AppendChild( node); 
			} 
			
			return node; 
		} 


		private void Panel_ClosingPanel(object sender, DevExpress.XtraBars.Docking.DockPanelCancelEventArgs e)
		{
			try
			{
				XmlElement node = null;

				Control ctrlHost = null;
				RSUserControl rsControl = null;

				XmlDocument xmlDocument = new XmlDocument();

				// Saving and focus steps run only when the workspace manager has a host.
				if (this.BSWorkspaceManager.GetHost() != null)
				{
					//Со startUp уже реализована возможность выделения текущей панели и перерисовка
					//Select и Focus для этого делаются	
					if (e.Panel.ControlContainer != null && e.Panel.ControlContainer.Controls != null && e.Panel.ControlContainer.Controls.Count > 0)
					{
						ctrlHost = e.Panel.ControlContainer.Controls[0];
						if (ctrlHost != null)
						{
							rsControl = ctrlHost as RSUserControl;
							if (rsControl != null)
							{
								// The control's data goes into a fresh Root element, which the
								// host stores under this workspace's ID and the control's full
								// type name.
								xmlDocument.LoadXml("<Root/>");
								node = (XmlElement)xmlDocument.SelectSingleNode("//Root");
								rsControl.SaveData(node);
								this.BSWorkspaceManager.GetHost().SetTemplateData(this.ID, rsControl.GetType().FullName, node);
							}
						}
					}

					// After the panel's data is saved, the main window gets selection and focus.
					this.BSWorkspaceManager.GetHost().GetMainWnd().Select();
					this.BSWorkspaceManager.GetHost().GetMainWnd().Focus();

				}

			}
			catch (Exception ex)
			{
				ClientLogger.ShowError(this, ex);
			}


			// A separate try makes the panel removal run even when saving the template data
			// failed.
			try
			{
				_dockManager.RemovePanel(e.Panel);
			}
			catch(Exception ex)
			{
				ClientLogger.ShowError(this, ex);	
			}

		}

		private void _dockManager_ActivePanelChanged(object sender, DevExpress.XtraBars.Docking.ActivePanelChangedEventArgs e)
		{
			RSUserControl oldRsUserControl = null;
			if(_bInit)
				return;

			if(e.Panel != null)
			{
				// For floating panels, focus goes to the tab control first and then to the panel.
				if(e.Panel.Dock == DevExpress.XtraBars.Docking.DockingStyle.Float)
				{
					TabControl.Focus();
					e.Panel.Focus();
				}
				
				RSUserControl curControlActive = ActiveControl;
				if(curControlActive!=null)
					curControlActive.Focus();

				// _curActivePanel is updated only when a panel becomes active; a change to no
				// panel leaves the old value.
				_curActivePanel = new BSDockPanel(e.Panel);
			}

			try
			{
				if(e.OldPanel!=null)
				{
					//Перед возвращением фокуса дельегируем нужный метод
					oldRsUserControl = new BSDockPanel(e.OldPanel).GetRSUserControl();
					if(oldRsUserControl!=null)
						oldRsUserControl.LostCtrlFocus();
				}

				if (e.Panel != null)
				{
					RSUserControl rsUserControl = new BSDockPanel(e.Panel).GetRSUserControl();
					if (rsUserControl != null)
						rsUserControl.GotCtrlFocus();
				}

				} catch { }
		}

		public override DevExpress.XtraTab.ViewInfo.BaseTabPageViewInfo BSPageViewInfo
		{
			get
			{
				return base.PageViewInfo;
			}
		}
		
		#endregion

		private void BSWorkspace_SizeChanged(object sender, EventArgs e)
		{
			int nDisplacementWidth;
			int nDisplacementHeigth;

			DevExpress.XtraBars.Docking.DockPanel panelForWidth = null;
			DevExpress.XtraBars.Docking.DockPanel panelForHeigth = null;
			bool bCorrectWidth = true;
			try
			{
				if (this.Width != 0 && this.Height != 0 && _nPrevWidth != 0 && _nPrevHeight != 0)
				{
					if (_nPrevWidth != this.Width  || _nPrevHeight != this.Height)
					{
						nDisplacementWidth = this.Width - _nPrevWidth;
						nDisplacementHeigth = this.Height - _nPrevHeight;
						foreach (DevExpress.XtraBars.Docking.DockPanel dockPanel in _dockManager.Panels)
						{
							// Width growth goes to the narrowest panel, but only if no panel is
							// docked Top or Bottom; a shrink never changes widths.
							if (nDisplacementWidth > 0)
							{
								if (panelForWidth != null)
								{
									if (dockPanel.Width < panelForWidth.Width)
										panelForWidth = dockPanel;
								}
								else
									panelForWidth = dockPanel;
								if (dockPanel.Dock == DevExpress.XtraBars.Docking.DockingStyle.Bottom || dockPanel.Dock == DevExpress.XtraBars.Docking.DockingStyle.Top)
									bCorrectWidth = false;
							}
							else
								bCorrectWidth = false;

							// Height growth goes to the shortest panel docked Top or Bottom; a
							// shrink changes nothing. Example: height 600 to 650 adds 50 to that
							// panel.
							if (nDisplacementHeigth > 0)
							{	
								if (dockPanel.Dock == DevExpress.XtraBars.Docking.DockingStyle.Bottom || dockPanel.Dock == DevExpress.XtraBars.Docking.DockingStyle.Top)
								{
									if (panelForHeigth != null)
									{
										if (dockPanel.Height < panelForHeigth.Height)
											panelForHeigth = dockPanel;
									}
									else
										panelForHeigth = dockPanel;
								}
							}
						}
						// Resize failures here are ignored, so the new size is still recorded.
						try
						{
							if (panelForWidth != null)
							{
								if (bCorrectWidth)
									panelForWidth.Width = panelForWidth.Width + nDisplacementWidth;
							}
							if (panelForHeigth != null)
							{
								panelForHeigth.Height = panelForHeigth.Height + nDisplacementHeigth;
							}
						}
						catch{}

					}
				}
			}
			catch(Exception ex)
			{
				ClientLogger.ShowError(this, ex);
			}

			// Runs even after an error, so the next event measures from this size.
			_nPrevWidth = this.Width;
			_nPrevHeight = this.Height;

		
		}

		private void curPanel_SizeChanged(object sender, EventArgs e)
		{
		}

		private void _dockManager_StartSizing(object sender, DevExpress.XtraBars.Docking.StartSizingEventArgs e)
		{
			// For a panel with a float form, the border is made Sizable and the dock manager's own
			// sizing is cancelled; panels without one size normally.
			if (e.Panel.FloatForm != null)
			{
				if (((Form)e.Panel.FloatForm).FormBorderStyle != System.Windows.Forms.FormBorderStyle.Sizable)
					((Form)e.Panel.FloatForm).FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
				e.Cancel = true;
			}
		}

		private void dockPanel_MouseMove(object sender, MouseEventArgs e)
		{
		}

		private void _dockManager_EndDocking(object sender, DevExpress.XtraBars.Docking.EndDockingEventArgs e)
		{
			if (e.Panel.FloatForm != null && ((Form)e.Panel.FloatForm).FormBorderStyle != System.Windows.Forms.FormBorderStyle.Sizable)
				((Form)e.Panel.FloatForm).FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
		
		}

		/// <summary>
		/// Also runs for panels the dock manager creates itself; their default text "DockPanel" is
		/// replaced with a group caption, a Russian one when the culture is ru-RU and "Panel group"
		/// otherwise.
		/// </summary>
		private void _dockManager_RegisterDockPanel(object sender, DevExpress.XtraBars.Docking.DockPanelEventArgs e)
		{
			e.Panel.MouseMove += new MouseEventHandler(dockPanel_MouseMove);
			if (e.Panel.FloatForm != null && ((Form)e.Panel.FloatForm).FormBorderStyle != System.Windows.Forms.FormBorderStyle.Sizable)
				((Form)e.Panel.FloatForm).FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			if (e.Panel.Text == "DockPanel")
				if(ClientBaseSettings.Instance.Culture == "ru-RU")
					e.Panel.Text = "Группа окон";
				else
					e.Panel.Text = "Panel group";
		}

	}
}
