using CommonLib;
using ClientLoader;
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraTab;
using DevExpress.XtraBars;
using System.Xml;
using System.Runtime.InteropServices;

namespace MelraVan
{
	/// <summary>
	/// Workspace that hosts its panels as MDI child forms.
	/// </summary>
	public class BSFormsWorkspace : BSWorkspace
	{
		/// <summary>
		/// Forms hash table
		/// </summary>
		Hashtable _forms;
		Guid _id;

		#region Locals for Panels
		IBSPanel _curActivePanel;
		#endregion

		#region For IBSPanel members

		IBSHost _iBSHost;
		/// <summary>
		/// Freezes redrawing of the given window while many child forms move. Passing IntPtr.Zero
		/// unfreezes it. Win32 allows only one window to be locked at a time.
		/// </summary>
		[DllImport("User32.dll",EntryPoint="LockWindowUpdate")]
		static extern bool LockWindowUpdate(IntPtr handle);
		/// <summary>
		/// Initialize a new workspace panel
		/// </summary>
		/// <param name="guid" type="Guid">
		/// <para>
		/// Guid for the new panel
		/// </para>
		/// </param>
		/// <param name="iBSHost" type="IBSHost">
		/// <para>
		/// Host object pointer
		/// </para>
		/// </param>
		public BSFormsWorkspace(Guid guid,IBSHost iBSHost)
		{
			Init(iBSHost);
			_id = guid;
		}

		/// <summary>
		/// Initialize a new workspace panel
		/// </summary>
		/// <param name="iBSHost" type="IBSHost">
		/// <para>
		/// Host object pointer
		/// </para>
		/// </param>
		public BSFormsWorkspace(IBSHost iBSHost)
		{
			Init(iBSHost);
			_id = Guid.NewGuid();
		}

		private void Init(IBSHost iBSHost)
		{
			_iBSHost = iBSHost;
			// Keys are the panel forms and values are the Location each form had when last
			// recorded. ShowAllPanel moves forms back to these values.
			_forms = new Hashtable();
			_curActivePanel = null;
		}

		/// <summary>
		/// Get the workspace ID.
		/// </summary>
		public override Guid ID
		{
			get { return _id; }
		}

		/// <summary>
		/// Get and set the active panel
		/// </summary>
		/// <returns>IBSPanel interface object</returns>
		public override IBSPanel BSActivePanel
		{
			// This is a stored field set by callers. ActivePanel, by contrast, reads the main
			// window's live active MDI child.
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
		/// Get all the panels in the current workspace, include the invisible, hidden panels.
		/// </summary>
		/// <returns>IBSPanel array object</returns>
		public override IBSPanel[] Panels
		{
			get
			{
				ArrayList panelArr = new ArrayList();

				// Each call wraps every form in a new BSFormPanel, so compare results by Form, not
				// by wrapper. Hashtable order is unspecified.
				foreach (Form keyForm in _forms.Keys)
				{
					panelArr.Add(new BSFormPanel(keyForm));
				}

				return (IBSPanel[])panelArr.ToArray(typeof(IBSPanel));
			}
		}

		/// <summary>
		/// Add a new panel in current workspace with default width and height.
		/// </summary>
		/// <param name="strName">Caption of the new panel</param>
		/// <param name="bShow">Whether show the panel or not</param>
		/// <returns>IBSPanel interface object</returns>
		public override IBSPanel AddPanel(string strName,bool bShow)
		{
			return AddPanel(strName,bShow,200,200);
		}

		/// <summary>
		/// Add a new panel in current workspace.
		/// </summary>
		/// <param name="strName">Caption of the new panel</param>
		/// <param name="bShow">Whether show the panel or not</param>
		/// <param name="nWidth">Width of new panel</param>
		/// <param name="nHeight">Height of new panel</param>
		/// <returns>IBSPanel interface object</returns>
		public override IBSPanel AddPanel(string strName,bool bShow,int nWidth,int nHeight)
		{
			Form panel = null;

			// A zero size falls back to 200. Negative values pass through unchanged.
			if(nWidth==0)
			{
				nWidth = 200;
			}
			if(nHeight==0)
			{
				nHeight = 200;
			}

			#region Create the panel

			panel = new System.Windows.Forms.Form();
			panel.MdiParent = _iBSHost.GetMainWnd();
			panel.Text = strName;
			// The form is registered before it is shown, so a hidden panel is still listed by
			// Panels and written by SaveToXml.
			_forms[panel] = panel.Location;
			panel.Closed +=new EventHandler(form_Closed);
			panel.Activated +=new EventHandler(form_Activated);
			panel.Deactivate += new EventHandler(form_Deactivate);
			panel.ShowInTaskbar = false;

			panel.Width = nWidth;
			panel.Height = nHeight;
			// SaveToXml and RestoreFromXml match XML items to forms by this Guid, and both cast
			// Tag to Guid.
			panel.Tag = Guid.NewGuid();

			if (bShow == true)
			{
				panel.Show();
			}

			return new BSFormPanel(panel);
			#endregion
		}

		/// <summary>
		/// Check if the panel exist in current workspace
		/// </summary>
		/// <param name="dockPanel">panel object</param>
		/// <returns>The result flag, true: exist, false: non-exist</returns>
		public override bool IsPanelExist(IBSPanel dockPanel)
		{
			bool bRet = false;

			foreach (Form f in _forms.Keys)
			{
				// A null dockPanel throws here as soon as _forms holds a form. An IBSPanel that is
				// not a BSFormPanel fails the cast.
				if (f ==((BSFormPanel)dockPanel).Form)
				{
					bRet = true;
					break;
				}
			}

			return bRet;
		}

		/// <summary>
		/// Get the active panel
		/// </summary>
		/// <returns>IBSPanel interface object</returns>
		public override IBSPanel ActivePanel
		{
			get
			{
				// This always returns a wrapper, even when no MDI child is active and the wrapped
				// form is null.
				return new BSFormPanel(_iBSHost.GetMainWnd().ActiveMdiChild);
			}
			set
			{
				// A null value is ignored and the active child is left unchanged.
				if(value!=null)
				{
					((BSFormPanel)value).Form.Activate();
				}
			}
		}

		/// <summary>
		/// Get the current usercontrol
		/// </summary>
		public override RSUserControl ActiveControl
		{
			get
			{
				RSUserControl ctrl = null;
				if(ActivePanel != null)
				{
					ctrl = ActivePanel.GetRSUserControl();
				}
				return ctrl;
			}
		}

		/// <summary>
		/// Get the WorkspacePane object
		/// </summary>
		/// <returns>Workspaceane object</returns>
		public override BSWorkspaceManager BSWorkspaceManager
		{
			get
			{
				return (BSWorkspaceManager)TabControl;
			}
		}

		/// <summary>
		/// Visible all the panel in current workspace
		/// </summary>
		public override void ShowAllPanel()
		{
			LockWindowUpdate(_iBSHost.GetMainWnd().Handle);
			foreach(Form form in _forms.Keys)
			{
				form.Show();
				// Location is reapplied after Show so that each form returns to where HideAllPanel
				// recorded it.
				form.Location = (System.Drawing.Point)_forms[form];
			}
			LockWindowUpdate(IntPtr.Zero);
		}

		/// <summary>
		/// Hide all the panel in current workspace
		/// </summary>
		public override void HideAllPanel()
		{
			// Locations are collected into a separate table and copied back afterwards, because
			// assigning into _forms while enumerating its Keys invalidates the enumerator. Each
			// location is read before Hide.
			Hashtable formsTmpTable = new Hashtable();
			foreach(Form form in _forms.Keys)
			{
				formsTmpTable[form] = form.Location;
				form.Hide();
			}
			foreach(Form form in formsTmpTable.Keys)
			{
				_forms[form] = (System.Drawing.Point)formsTmpTable[form];
			}
		}

		/// <summary>
		/// Auto arrange all the panels in a workspace finally according to some special algorithm by workspace.
		/// </summary>
		public override void AutoArrangePanels()
		{
			// This tiles every MDI child of the main window, not only the forms in _forms.
			_iBSHost.GetMainWnd().LayoutMdi(MdiLayout.TileHorizontal);
		}

		/// <summary>
		/// Save the work space to a XML node.
		/// </summary>
		/// <param name="nodeForSave">The node for save</param>
		public override void SaveToXml(XmlNode nodeForSave)
		{		
			System.IO.MemoryStream wsMemStream = new System.IO.MemoryStream();
			XmlDocument wsXmlDoc = new XmlDocument();

			Control ctrl = null;
			XmlNode panelsNode = null;
			XmlNode itemNode = null;
			XmlNode idNode = null;
			XmlNode nodeWSInfo = null;
			RSUserControl rsCtrl	=	null;

			Guid guidPanel;
			int nItemCount = 1;

			#region Build XML

			// Items are named Item1, Item2 and so on in Hashtable order. Two forms give Item1 and
			// Item2. The text is escaped, and the flags are written as True or False, which
			// bool.Parse reads back.
			string wsXmlStr =	"<XtraSerializer version=\"1.0\" application=\"DockManager\"><property name=\"Panels\">";
			foreach(Form form in _forms.Keys)
			{
				wsXmlStr += string.Format("<property name=\"{0}\">","Item" + nItemCount.ToString());

				wsXmlStr += string.Format("<property name=\"ID\">{0}</property>",(Guid)form.Tag);
				wsXmlStr += string.Format("<property name=\"Text\">{0}</property>",System.Security.SecurityElement.Escape(form.Text));
				wsXmlStr += string.Format("<property name=\"LocationX\">{0}</property>",form.Location.X);
				wsXmlStr += string.Format("<property name=\"LocationY\">{0}</property>",form.Location.Y);
				wsXmlStr += string.Format("<property name=\"Width\">{0}</property>",form.Width);
				wsXmlStr += string.Format("<property name=\"Height\">{0}</property>",form.Height);
				wsXmlStr += string.Format("<property name=\"Minimized\">{0}</property>",form.WindowState == FormWindowState.Minimized);
				wsXmlStr += string.Format("<property name=\"Maximized\">{0}</property>",form.WindowState == FormWindowState.Maximized);

				wsXmlStr += "</property>";
				nItemCount++;
			}
			wsXmlStr += "</property></XtraSerializer>";
			wsXmlDoc.LoadXml(wsXmlStr);
			#endregion

			#region Build the <WSInformation> tag
			// WSInformation is appended to the root after the Panels property, so the children of
			// Panels remain only the Item nodes.
			nodeWSInfo = AppendNode(wsXmlDoc.FirstChild,"WSInformation",null);
			AppendNode(nodeWSInfo,"Name",this.Text);
			AppendNode(nodeWSInfo,"ID",_id.ToString());
			#endregion
			
			panelsNode = wsXmlDoc.SelectSingleNode("//property[@name='Panels']");
			if(panelsNode!=null)
			{
				#region Save the usercontrol data for every tabpage
				foreach(XmlNode curItemNode in panelsNode.ChildNodes)
				{
					idNode = curItemNode.SelectSingleNode("./property[@name='ID']");
					if(idNode!=null)
					{
						guidPanel = new Guid(idNode.InnerText);
						foreach(Form xtraPanel in _forms.Keys)
						{
							// Only Controls[0] is saved. If it is not an RSUserControl the cast
							// throws and the save stops.
							if((Guid)xtraPanel.Tag == guidPanel &&xtraPanel.Controls!=null&&xtraPanel.Controls.Count>0)
							{
								ctrl = xtraPanel.Controls[0];
								if(ctrl!=null)
								{
									rsCtrl = (RSUserControl)ctrl;
									if(rsCtrl!=null)
									{
										rsCtrl.SaveData(curItemNode);
									}
								}
							}
						}
					}				
				}
				#endregion
			}

			// The nodes belong to wsXmlDoc, so they must be imported into the target document
			// before AppendChild.
			itemNode = nodeForSave.OwnerDocument.ImportNode(wsXmlDoc.FirstChild,true);
			nodeForSave.AppendChild(itemNode);
		}

		/// <summary>
		/// Restore the work space from a XML node.
		/// </summary>
		/// <param name="nodeForLoad">The node for restore</param>
		public override void RestoreFromXml(XmlNode nodeForLoad)
		{			
			XmlNode idNode = null;
			XmlNode rsUsercontrolNode = null;
			XmlNode rsUsercontrolFileLib = null;
			Guid guidCurPanel;
			object creatObj = null;
			RSUserControl rsControl = null;
			IControlLib iControlLib = null;
			XmlNode nodeWSInfo = null;
			XmlNode idTempNode = null;
			
			try
			{							
				LockWindowUpdate(_iBSHost.GetMainWnd().Handle);
				//Build the workspace document
				XmlDocument wsXmlDoc = new XmlDocument();
				System.IO.Stream initStream = new System.IO.MemoryStream();
				wsXmlDoc.LoadXml(nodeForLoad.OuterXml);
				wsXmlDoc.Save(initStream);
				initStream.Seek(0,System.IO.SeekOrigin.Begin);

				#region Reload the workspace information
				nodeWSInfo = wsXmlDoc.SelectSingleNode("//WSInformation");
				if(nodeWSInfo!=null)
				{
					idTempNode = nodeWSInfo.SelectSingleNode("./ID");
					if(idTempNode != null)
					{
						// The workspace takes the saved ID in place of the one given at
						// construction.
						_id = new Guid(idTempNode.InnerText);
					}
				}
				#endregion

				// nodeForLoad must be the XtraSerializer element itself, as SaveToXml appends it.
				// Without a Panels property this throws, and the finally block still unlocks
				// redrawing.
				foreach(XmlNode curItemNode in nodeForLoad.SelectSingleNode("./property[@name='Panels']").ChildNodes)
				{
					idNode = curItemNode.SelectSingleNode("./property[@name='ID']");
					if(idNode!=null)
					{
						// This creates and registers the form before the lookup below, so the
						// lookup finds it. Forms already in _forms stay, and any with the same
						// Guid are matched too.
						RestoreForm(curItemNode);
						//Find the right panel by its ID
						guidCurPanel = new Guid(idNode.InnerText);
						foreach(Form xtraPanel in _forms.Keys)
						{
							if((Guid)xtraPanel.Tag == guidCurPanel)
							{
								//Reload the user control
								rsUsercontrolNode = curItemNode.SelectSingleNode("./RSUserControl/Type");
								if(rsUsercontrolNode!=null)
								{
									rsUsercontrolFileLib = curItemNode.SelectSingleNode("./RSUserControl/FileLib");
									if(rsUsercontrolFileLib!=null)
									{
										if(this.BSWorkspaceManager.ControlLibs != null)
										{
											// Libraries are looked up by the lower-cased FileLib
											// text.
											iControlLib = (IControlLib)this.BSWorkspaceManager.ControlLibs[rsUsercontrolFileLib.InnerText.ToLower()];
											if(iControlLib!=null)
											{
												creatObj = iControlLib.CreateObject(rsUsercontrolNode.InnerText);
												//Create the control
												if(creatObj!=null)
												{
													rsControl = (RSUserControl)creatObj;
													// The control gets its host panel and its data
													// before it is added to the form and registered with
													// its library.
													rsControl.HostPanel = new BSFormPanel(xtraPanel);
													//Reload for it's data
													rsControl.LoadData(curItemNode.SelectSingleNode("./RSUserControl"));
													rsControl.Dock = DockStyle.Fill;
													xtraPanel.Controls.Add(rsControl);
													iControlLib.RegistryDockPanel((UserControl)rsControl,
														new BSFormPanel(xtraPanel));
												}
											}
										}
									}
								}
								// RestoreForm subscribes only Activated and Deactivate, so Closed
								// is attached here, once for each matching form.
								xtraPanel.Closed +=new EventHandler(form_Closed);
							}
						}

					}
				}
			}
			finally
			{
				LockWindowUpdate(IntPtr.Zero);
			}
		}

		/// <summary>
		/// A missing property or a parse failure is swallowed. If that happens before registration,
		/// no form is added for the item.
		/// </summary>
		private	void RestoreForm(XmlNode curItemNode)
		{
			try
			{
				XmlNode itemTempNode;
				Form form = new System.Windows.Forms.Form();
			
				itemTempNode = curItemNode.SelectSingleNode("./property[@name='ID']");
				form.Tag = new Guid(itemTempNode.InnerText);
				itemTempNode = curItemNode.SelectSingleNode("./property[@name='Text']");
				form.Text = itemTempNode.InnerText;
				itemTempNode = curItemNode.SelectSingleNode("./property[@name='LocationX']");
				int locationX =  int.Parse(itemTempNode.InnerText);
				itemTempNode = curItemNode.SelectSingleNode("./property[@name='LocationY']");
				int locationY =  int.Parse(itemTempNode.InnerText);
				itemTempNode = curItemNode.SelectSingleNode("./property[@name='Width']");
				int width =  int.Parse(itemTempNode.InnerText);
				itemTempNode = curItemNode.SelectSingleNode("./property[@name='Height']");
				int height =  int.Parse(itemTempNode.InnerText);
				itemTempNode = curItemNode.SelectSingleNode("./property[@name='Minimized']");
				bool isMin = bool.Parse(itemTempNode.InnerText);
				itemTempNode = curItemNode.SelectSingleNode("./property[@name='Maximized']");
				bool isMax = bool.Parse(itemTempNode.InnerText);
			
				form.Location = new Point(locationX,locationY);
				if(isMax)
				{
					// Maximized and minimized forms discard the saved position and size, using 0,0
					// and 400 by 200 instead.
					form.WindowState = FormWindowState.Maximized;
					form.Location = new Point(0,0);
					form.Width = 400;
					form.Height = 200;
				}
				else if(isMin)
				{
					form.WindowState = FormWindowState.Minimized;
					form.Location = new Point(0,0);
					form.Width = 400;
					form.Height = 200;
				}
				else
				{
					form.Width = width;
					form.Height = height;
				}
				// The location is recorded before Show, because Show places an MDI child at a
				// default position. It is reapplied below only for normal windows.
				_forms[form] = form.Location; 
				form.MdiParent = _iBSHost.GetMainWnd();
				form.ShowInTaskbar = false;
				form.Activated += new EventHandler(form_Activated);
				form.Deactivate += new EventHandler(form_Deactivate);
				form.Show();
				if(!isMax && !isMin)
				{
					form.Location = (System.Drawing.Point)_forms[form];
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The element takes the parent's namespace. A null strVal leaves it empty.
		/// </summary>
		private XmlNode AppendNode(XmlNode parent,string strNodeName,string strVal)
		{
			XmlNode itemNode =
				parent.OwnerDocument.CreateNode(XmlNodeType.Element, strNodeName,
				parent.NamespaceURI);
			if(itemNode!=null)
			{
				if(strVal!=null)
				{
					itemNode.InnerText = strVal;
				}
				parent.AppendChild(itemNode);
			}

			return itemNode;
		}

		#endregion

		#region Panel.BSPageViewInfo property


		/// <summary>
		/// Get the PageViewInfo object of the panel.
		/// </summary>
		/// <returns>PageViewInfo object</returns>
		public override DevExpress.XtraTab.ViewInfo.BaseTabPageViewInfo BSPageViewInfo
		{
			get
			{
				return base.PageViewInfo;
			}
		}


		#endregion


		#region Local Event Handlers

		private void form_Closed(object sender, System.EventArgs e)
		{
			try
			{
				#region Write the user data for panel
				XmlElement ele = null;
				Control ctrl = null;
				RSUserControl objCtrl = null;
				System.Xml.XmlDocument itemListDoc = new System.Xml.XmlDocument();

				// This saves the first child control's data to the host, keyed by the workspace ID
				// and the control's type name, then gives focus back to the main window.
				Form baseForm = (Form)sender;
				
				if(this.BSWorkspaceManager.GetHost() != null)
				{
					if(baseForm.Controls != null && baseForm.Controls.Count > 0)
					{
						ctrl = baseForm.Controls[0];
						if(ctrl!=null)
						{
							objCtrl = (RSUserControl)ctrl;
							if(objCtrl!=null)
							{
								itemListDoc.LoadXml("<Root/>");
								ele =  (XmlElement)itemListDoc.SelectSingleNode("//Root");
								objCtrl.SaveData(ele);
								#region Updata data to server
							
								this.BSWorkspaceManager.GetHost().SetTemplateData(this.ID,objCtrl.GetType().FullName,ele);

								#endregion
							}
						}
					}	

					this.BSWorkspaceManager.GetHost().GetMainWnd().Select();
					this.BSWorkspaceManager.GetHost().GetMainWnd().Focus();
				}
				#endregion
			}
			catch (Exception ex)
			{
				ClientLogger.ShowError(this,ex);
			}

			// Removal sits in its own try block, so the form leaves _forms even when saving fails.
			try
			{
				_forms.Remove(sender);
			}
			catch(Exception ex)
			{
				ClientLogger.ShowError(this,ex);
			}
		}

		private void form_Activated(object sender, System.EventArgs e)
		{
			try
			{
				// Focus changes are forwarded to the hosted control. Errors are ignored.
				RSUserControl ctrl = ((BSFormPanel)(new BSFormPanel((Form)sender))).GetRSUserControl();
				if(ctrl!=null)
				{
					ctrl.GotCtrlFocus();
				}
			}
			catch
			{
			}
		}

		private void form_Deactivate(object sender, System.EventArgs e)
		{
			try
			{
				RSUserControl ctrl = ((BSFormPanel)(new BSFormPanel((Form)sender))).GetRSUserControl();
				if(ctrl!=null)
				{
					ctrl.LostCtrlFocus();
				}
			}
			catch
			{
			}
		}

		#endregion
	}
}
