/*
 * A settings panel that extends the DevExpress bar customization control with its own tabs for
 * general options, warnings and panel colors, and writes each change straight into
 * MainSettings.Instance as it happens. The constructor builds the controls with Russian or English
 * captions according to the localizer, then takes the inherited commands and toolbars pages out of
 * the tab strip. On Load the combo boxes are filled with paint styles, skins, gradient modes and
 * colored panels, and the editors are set from the current settings. Only after that does _bLoad
 * drop to false, so that later edits count as user changes. The color tab runs a cascade: a panel
 * choice fills the object list, an object choice fills both color editors and the gradient mode,
 * and each editor redraws the sample panel and, outside loading, updates the selected object's
 * color properties. When colors were touched, closing the parent form raises the MainSettings
 * color event; the static BarManager must be assigned before Load.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using DevExpress.XtraBars.Customization;
using DevExpress.XtraBars;
using DevExpress.XtraTab;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Resources;

namespace CommonLib.Localization
{
	/// <summary>
	/// Members such as tabControl, tpOptions, tpCommands, tpToolbars, btClose and the cbOptions_
	/// check boxes come from CustomizationControl. This class only recaptions and resizes them in
	/// its initializers and adds its own pages beside them.
	/// </summary>
	public class RussianCustomizationControl : DevExpress.XtraBars.Customization.CustomizationControl
	{
		private DevExpress.XtraTab.XtraTabPage tpSkin;
		private System.Windows.Forms.Label label1;
		private DevExpress.XtraEditors.ComboBoxEdit _cbStyles;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Static, so one assignment through the BarManager property serves every instance of this
        /// control, and a later assignment from any instance replaces it for all of them. Load and
        /// the style combo handler call GetController() on it without a null check.
        /// </summary>
        private static DevExpress.XtraBars.BarManager _barManager;
        private XtraTabPage tpWarning;
        private CheckEdit _ceScroll;
        private CheckEdit _ceWarningOrder;
        private CheckEdit _ceCloseOrderWnd;
        private CheckEdit _ceFastOrders;
        private GroupControl groupControl1;
        private CheckEdit _ceWarningCondOrder;
        private GroupControl groupControl2;
        private CheckEdit _ceNotifyUser;
        private DevExpress.XtraTab.XtraTabPage _tabColorSettings;		
		private ComboBoxEdit _cbColorObjects;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private ComboBoxEdit _cbPanelForColor;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label7;		
		private ColorEdit _backColor;
		private ColorEdit _backColor1;
		private PanelControl _panelSample;
		private ComboBoxEdit _cbGradientMode;
		private SimpleButton _btnSetDefaultColor;
		private CheckEdit _cbUseBackColor1;
		private CheckEdit _cbUseBackColor;
		/// <summary>
		/// Set to true when a color, gradient mode or the color defaults change through this
		/// control, and never set back to false here. One such change at any point in the dialog's
		/// life is enough to make ParentForm_Closing raise the color event.
		/// </summary>
		private bool _bUserColorChanged;
        private CheckEdit _ceAutoSave;
        private CheckEdit _ceWarningImportON;
        private CheckEdit _ceUseOldStyle;


		/// <summary>
		/// Prefix that marks skin entries in _cbStyles. The constructor overwrites it with the text
		/// for the chosen language before any list is filled. The style handler both detects skins
		/// and strips them by it, so "View: " plus a skin name turns back into that skin name.
		/// </summary>
		private string _skinMask = "Вид: ";
		/// <summary>
		/// Guard that keeps programmatic editor changes from being treated as user edits. It starts
		/// true, so events raised while the initializer sets up the controls are ignored, and it
		/// stays true through Load. While it is true, the color handlers only redraw the preview,
		/// the radio handler writes nothing, and the window-style handler shows no notice.
		/// </summary>
		private bool _bLoad = true;
        private SimpleButton _btnSetDefaultWS;
        private RadioButton _radOldStyle;
        private RadioButton _radNewStyle;
        private Label label5;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;


		public RussianCustomizationControl()
		{
			// Any language value other than RUS selects the English captions and the English skin
			// prefix.
			if(ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
			{
				_skinMask  = "Вид: ";
				// _skinMask is assigned before the initializer runs and before Load fills the
				// style list. As a result, the prefix used to build the skin entries is the same
				// one later used to recognize them.
				InitializeComponentRU();
			}
			else
			{
				_skinMask  = "View: ";
				InitializeComponentEN();
			}
			// These removals run after the initializer because the initializer still sets captions
			// and suspends and resumes layout on both pages. Removing them only takes them out of
			// the tab strip; the inherited fields still refer to them.
			tabControl.TabPages.Remove(tpCommands);
			tabControl.TabPages.Remove(tpToolbars);
		}

        /// <summary>
        /// Must be assigned before the control's Load event fires, because Load calls
        /// GetController() on the value returned here.
        /// </summary>
        public BarManager BarManager
        {
            get
            {
                return _barManager;
            }
            set
            {
                _barManager = value;
            }
        }
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the container is disposed explicitly. The controls created by the initializers
			// are children of the tab pages, and base.Dispose disposes a control's child controls
			// in WinForms.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponentRU()
		{
			// Resource manager bound to this class's resource file. In this method it supplies
			// only the two picture box images, under the keys pictureBox1.Image and
			// pictureBox2.Image.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RussianCustomizationControl));
			// Creates the controls this class adds. The inherited controls are only reconfigured
			// further down, so they must already exist when this method runs, because it
			// dereferences them.
			this.tpSkin = new DevExpress.XtraTab.XtraTabPage();
            this._btnSetDefaultWS = new DevExpress.XtraEditors.SimpleButton();
            this._ceUseOldStyle = new DevExpress.XtraEditors.CheckEdit();
            this._ceAutoSave = new DevExpress.XtraEditors.CheckEdit();
            this._ceNotifyUser = new DevExpress.XtraEditors.CheckEdit();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label5 = new System.Windows.Forms.Label();
            this._radNewStyle = new System.Windows.Forms.RadioButton();
            this._radOldStyle = new System.Windows.Forms.RadioButton();
            this._ceFastOrders = new DevExpress.XtraEditors.CheckEdit();
            this._ceScroll = new DevExpress.XtraEditors.CheckEdit();
            this._cbStyles = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label1 = new System.Windows.Forms.Label();
            this.tpWarning = new DevExpress.XtraTab.XtraTabPage();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this._ceWarningOrder = new DevExpress.XtraEditors.CheckEdit();
            this._ceWarningCondOrder = new DevExpress.XtraEditors.CheckEdit();
            this._ceWarningImportON = new DevExpress.XtraEditors.CheckEdit();
            this._ceCloseOrderWnd = new DevExpress.XtraEditors.CheckEdit();
            this._tabColorSettings = new DevExpress.XtraTab.XtraTabPage();
            this._cbUseBackColor1 = new DevExpress.XtraEditors.CheckEdit();
            this._cbUseBackColor = new DevExpress.XtraEditors.CheckEdit();
            this._btnSetDefaultColor = new DevExpress.XtraEditors.SimpleButton();
            this._cbGradientMode = new DevExpress.XtraEditors.ComboBoxEdit();
            this._backColor1 = new DevExpress.XtraEditors.ColorEdit();
            this._backColor = new DevExpress.XtraEditors.ColorEdit();
            this.label7 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._panelSample = new DevExpress.XtraEditors.PanelControl();
            this._cbPanelForColor = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._cbColorObjects = new DevExpress.XtraEditors.ComboBoxEdit();
            // Layout is suspended, and BeginInit is called, on every container and editor before
            // any property is set. The matching ResumeLayout and EndInit calls come in the same
            // groups at the end, so the whole batch of settings is applied at once. A control
            // added later needs its pair of calls on both sides.
            this.tpOptions.SuspendLayout();
            this.tpCommands.SuspendLayout();
            this.tpToolbars.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.toolBarsList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbCommands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbCategories)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptionsShowFullMenus.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_showFullMenusAfterDelay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_showTips.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_ShowShortcutInTips.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbNBDlgName.Properties)).BeginInit();
            this.pnlNBDlg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_largeIcons.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_MenuAnimation.Properties)).BeginInit();
            this.tpSkin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._ceUseOldStyle.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceAutoSave.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceNotifyUser.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceFastOrders.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceScroll.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbStyles.Properties)).BeginInit();
            this.tpWarning.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._ceWarningOrder.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceWarningCondOrder.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceWarningImportON.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceCloseOrderWnd.Properties)).BeginInit();
            this._tabColorSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._cbUseBackColor1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbUseBackColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbGradientMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._backColor1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._backColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._panelSample)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbPanelForColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbColorObjects.Properties)).BeginInit();
            // Suspending the control itself stops it from laying out its children while the
            // locations and sizes below are being assigned.
            this.SuspendLayout();
            // 
            // btClose
            // 
            this.btClose.Location = new System.Drawing.Point(388, 288);
            // The captions in this method are Russian. InitializeComponentEN repeats this method
            // and replaces the text for only a handful of them.
            this.btClose.Text = "Закрыть";
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // tpOptions
            // 
            this.tpOptions.Text = "Опции";
            // 
            // tpCommands
            // 
            this.tpCommands.Text = "Команды";
            // 
            // tpToolbars
            // 
            this.tpToolbars.Text = "Панели инструментов";
            // 
            // btNewBar
            // 
            this.btNewBar.Text = "&Новая";
            // 
            // btDeleteBar
            // 
            this.btDeleteBar.Text = "&Удалить";
            // 
            // lbDescription
            // 
            this.lbDescription.Appearance.BackColor = System.Drawing.Color.Transparent;
            // 
            // lbCommands
            // 
            this.lbCommands.Appearance.BackColor = System.Drawing.SystemColors.Window;
            // In a DevExpress appearance, UseBackColor must be true for the BackColor set on the
            // line above to take effect on the commands list.
            this.lbCommands.Appearance.Options.UseBackColor = true;
            // 
            // lCommands
            // 
            this.lCommands.Size = new System.Drawing.Size(252, 20);
            // 
            // lCategories
            // 
            this.lCategories.Size = new System.Drawing.Size(200, 20);
            // 
            // cbOptionsShowFullMenus
            // 
            this.cbOptionsShowFullMenus.Properties.Caption = "Всегда показывать меню полностью";
            // 
            // cbOptions_showFullMenusAfterDelay
            // 
            this.cbOptions_showFullMenusAfterDelay.Properties.Caption = "Показывать меню полностью после задержки";
            this.cbOptions_showFullMenusAfterDelay.Size = new System.Drawing.Size(304, 19);
            // 
            // btOptions_Reset
            // 
            this.btOptions_Reset.Size = new System.Drawing.Size(148, 24);
            this.btOptions_Reset.Text = "&Сбросить мои данные";
            // 
            // cbOptions_showTips
            // 
            this.cbOptions_showTips.Properties.Caption = "Показывать подсказки на панели инструментов";
            // 
            // cbOptions_ShowShortcutInTips
            // 
            this.cbOptions_ShowShortcutInTips.Properties.Caption = "Показывать \'горячие\' кнопки в подсказках";
            // 
            // lbDescCaption
            // 
            this.lbDescCaption.Size = new System.Drawing.Size(56, 13);
            this.lbDescCaption.Text = "Описание";
            // 
            // lbOptions_Other
            // 
            this.lbOptions_Other.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.lbOptions_Other.Size = new System.Drawing.Size(88, 16);
            this.lbOptions_Other.Text = "Дополнительно";
            // 
            // lbOptions_PCaption
            // 
            this.lbOptions_PCaption.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.lbOptions_PCaption.Text = "Мои меню и панели инструментов";
            // 
            // tabControl
            // 
            this.tabControl.SelectedTabPage = this.tpSkin;
            // The tab control is 492 by 272 inside a 505 by 322 control. That leaves a band below
            // it for btClose, placed at y 288.
            this.tabControl.Size = new System.Drawing.Size(492, 272);
            // AddRange appends the three new pages after the inherited ones. The constructor later
            // removes two of the inherited pages, leaving the options page and these three in the
            // strip.
            this.tabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tpSkin, this.tpWarning, this._tabColorSettings});
            // Each SetChildIndex(x, 0) call moves x to the front of the Controls collection, so
            // the last call wins. After all six calls the order is tpToolbars, tpCommands,
            // tpOptions, tpSkin, tpWarning, _tabColorSettings. This is child order, which is
            // separate from the tab order that AddRange set.
            this.tabControl.Controls.SetChildIndex(this._tabColorSettings, 0);
            this.tabControl.Controls.SetChildIndex(this.tpWarning, 0);
            this.tabControl.Controls.SetChildIndex(this.tpSkin, 0);
            this.tabControl.Controls.SetChildIndex(this.tpOptions, 0);
            this.tabControl.Controls.SetChildIndex(this.tpCommands, 0);
            this.tabControl.Controls.SetChildIndex(this.tpToolbars, 0);
            // 
            // lbCategoriesCaption
            // 
            this.lbCategoriesCaption.Size = new System.Drawing.Size(65, 13);
            this.lbCategoriesCaption.Text = "Категории:";
            // 
            // lbCommandsCaption
            // 
            this.lbCommandsCaption.Size = new System.Drawing.Size(57, 13);
            this.lbCommandsCaption.Text = "Команды:";
            // 
            // lbToolbarCaption
            // 
            this.lbToolbarCaption.Size = new System.Drawing.Size(122, 13);
            this.lbToolbarCaption.Text = "Панели инструментов:";
            // 
            // lbDivider3
            // 
            this.lbDivider3.Size = new System.Drawing.Size(388, 2);
            // 
            // btResetBar
            // 
            this.btResetBar.Text = "&Сбросить";
            // 
            // btRenameBar
            // 
            this.btRenameBar.Text = "П&ереименовать";
            // 
            // cbOptions_largeIcons
            // 
            this.cbOptions_largeIcons.Properties.Caption = "&Большие иконки";
            // 
            // lbOptions_MenuAnimation
            // 
            this.lbOptions_MenuAnimation.Size = new System.Drawing.Size(90, 13);
            this.lbOptions_MenuAnimation.Text = "&Анимация меню:";
            // 
            // tpSkin
            // 
            this.tpSkin.Controls.Add(this._btnSetDefaultWS);
            this.tpSkin.Controls.Add(this._ceUseOldStyle);
            this.tpSkin.Controls.Add(this._ceAutoSave);
            this.tpSkin.Controls.Add(this._ceNotifyUser);
            this.tpSkin.Controls.Add(this.groupControl1);
            this.tpSkin.Controls.Add(this._ceScroll);
            this.tpSkin.Controls.Add(this._cbStyles);
            this.tpSkin.Controls.Add(this.label1);
            this.tpSkin.Name = "tpSkin";
            this.tpSkin.Size = new System.Drawing.Size(486, 244);
            this.tpSkin.Text = "Общие";
            // 
            // _btnSetDefaultWS
            // 
            this._btnSetDefaultWS.Location = new System.Drawing.Point(104, 216);
            this._btnSetDefaultWS.Name = "_btnSetDefaultWS";
            this._btnSetDefaultWS.Size = new System.Drawing.Size(240, 24);
            // TabIndex values give the keyboard order within the page and do not follow vertical
            // position. For example, the window-style box at y 40 is 9, the notify box at y 168 is
            // 7, and the autosave box at y 192 is 8.
            this._btnSetDefaultWS.TabIndex = 10;
            this._btnSetDefaultWS.Text = "Рабочее пространство по умолчанию";
            this._btnSetDefaultWS.Click += new System.EventHandler(this._btnSetDefaultWS_Click);
            // 
            // _ceUseOldStyle
            // 
            this._ceUseOldStyle.Location = new System.Drawing.Point(8, 40);
            this._ceUseOldStyle.Name = "_ceUseOldStyle";
            this._ceUseOldStyle.Properties.Caption = "Использовать обычный стиль окон";
            this._ceUseOldStyle.Size = new System.Drawing.Size(288, 19);
            this._ceUseOldStyle.TabIndex = 9;
            // Each check box on this page writes its value to MainSettings on every
            // CheckedChanged. That includes the events raised when Load copies the stored settings
            // into the boxes.
            this._ceUseOldStyle.CheckedChanged += new System.EventHandler(this._ceUseOldStyle_CheckedChanged);
            // 
            // _ceAutoSave
            // 
            this._ceAutoSave.Location = new System.Drawing.Point(8, 192);
            this._ceAutoSave.Name = "_ceAutoSave";
            this._ceAutoSave.Properties.Caption = "Автоматически сохранять рабочее пространство при выходе";
            this._ceAutoSave.Size = new System.Drawing.Size(344, 19);
            this._ceAutoSave.TabIndex = 8;
            this._ceAutoSave.CheckedChanged += new System.EventHandler(this._ceAutoSave_CheckedChanged);
            // 
            // _ceNotifyUser
            // 
            this._ceNotifyUser.Location = new System.Drawing.Point(8, 168);
            this._ceNotifyUser.Name = "_ceNotifyUser";
            this._ceNotifyUser.Properties.Caption = "Активизировать приложение при изменении своих заявок";
            this._ceNotifyUser.Size = new System.Drawing.Size(336, 19);
            this._ceNotifyUser.TabIndex = 7;
            this._ceNotifyUser.CheckedChanged += new System.EventHandler(this._ceNotifyUser_CheckedChanged);
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.pictureBox2);
            this.groupControl1.Controls.Add(this.pictureBox1);
            this.groupControl1.Controls.Add(this.label5);
            this.groupControl1.Controls.Add(this._radNewStyle);
            this.groupControl1.Controls.Add(this._radOldStyle);
            this.groupControl1.Controls.Add(this._ceFastOrders);
            // As the shared parent of _radNewStyle and _radOldStyle, this group makes the two
            // radio buttons a mutually exclusive pair: checking one clears the other
            // automatically.
            this.groupControl1.Location = new System.Drawing.Point(8, 88);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(328, 72);
            this.groupControl1.TabIndex = 6;
            this.groupControl1.Text = "Стакан заявок";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(112, 40);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 16);
            // AutoSize makes the box take the loaded image's own size, so the 16 by 16 Size above
            // is only a starting value.
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 10;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(72, 40);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 9;
            this.pictureBox1.TabStop = false;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 40);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(32, 23);
            this.label5.TabIndex = 8;
            this.label5.Text = "Вид:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _radNewStyle
            // 
            this._radNewStyle.Location = new System.Drawing.Point(96, 40);
            this._radNewStyle.Name = "_radNewStyle";
            this._radNewStyle.Size = new System.Drawing.Size(16, 24);
            // No handler is attached to this button. Checking it unchecks _radOldStyle, so the
            // old-style handler fires in both directions and reads this button's state.
            this._radNewStyle.TabIndex = 7;
            // 
            // _radOldStyle
            // 
            this._radOldStyle.Location = new System.Drawing.Point(56, 40);
            this._radOldStyle.Name = "_radOldStyle";
            this._radOldStyle.Size = new System.Drawing.Size(24, 24);
            this._radOldStyle.TabIndex = 6;
            this._radOldStyle.CheckedChanged += new System.EventHandler(this._radOldStyle_CheckedChanged);
            // 
            // _ceFastOrders
            // 
            this._ceFastOrders.Location = new System.Drawing.Point(224, 48);
            this._ceFastOrders.Name = "_ceFastOrders";
            this._ceFastOrders.Properties.Caption = "Упрощенный стакан заявок";
            this._ceFastOrders.Size = new System.Drawing.Size(72, 19);
            this._ceFastOrders.TabIndex = 4;
            // Hidden, yet Load still copies FastMode into it and its handler still writes the
            // value back. The stored value is kept unchanged, but it cannot be changed from this
            // page.
            this._ceFastOrders.Visible = false;
            this._ceFastOrders.CheckedChanged += new System.EventHandler(this._ceFastOrders_CheckedChanged);
            // 
            // _ceScroll
            // 
            this._ceScroll.Location = new System.Drawing.Point(8, 64);
            this._ceScroll.Name = "_ceScroll";
            this._ceScroll.Properties.Caption = "Плавная прокрутка окон";
            this._ceScroll.Size = new System.Drawing.Size(280, 19);
            this._ceScroll.TabIndex = 3;
            this._ceScroll.CheckedChanged += new System.EventHandler(this._ceScroll_CheckedChanged);
            // 
            // _cbStyles
            // 
            this._cbStyles.EditValue = "";
            this._cbStyles.Location = new System.Drawing.Point(56, 8);
            this._cbStyles.Name = "_cbStyles";
            this._cbStyles.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            // With the text editor disabled, the user can only pick listed entries. The style
            // handler therefore sees either a plain paint style name or a prefixed skin name.
            this._cbStyles.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._cbStyles.Size = new System.Drawing.Size(216, 20);
            this._cbStyles.TabIndex = 2;
            this._cbStyles.SelectedIndexChanged += new System.EventHandler(this._cbStyles_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 25);
            this.label1.TabIndex = 1;
            this.label1.Text = "Стиль:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tpWarning
            // 
            this.tpWarning.Controls.Add(this.groupControl2);
            this.tpWarning.Controls.Add(this._ceCloseOrderWnd);
            this.tpWarning.Name = "tpWarning";
            this.tpWarning.Size = new System.Drawing.Size(356, 246);
            this.tpWarning.Text = "Предупреждения";
            // 
            // groupControl2
            // 
            this.groupControl2.Controls.Add(this._ceWarningOrder);
            this.groupControl2.Controls.Add(this._ceWarningCondOrder);
            this.groupControl2.Controls.Add(this._ceWarningImportON);
            this.groupControl2.Location = new System.Drawing.Point(8, 8);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new System.Drawing.Size(344, 104);
            this.groupControl2.TabIndex = 3;
            this.groupControl2.Text = "Выводить предупреждения";
            // 
            // _ceWarningOrder
            // 
            this._ceWarningOrder.Location = new System.Drawing.Point(8, 24);
            this._ceWarningOrder.Name = "_ceWarningOrder";
            this._ceWarningOrder.Properties.Caption = "При постановке/снятии заявки";
            this._ceWarningOrder.Size = new System.Drawing.Size(208, 19);
            this._ceWarningOrder.TabIndex = 0;
            this._ceWarningOrder.CheckedChanged += new System.EventHandler(this._ceWarningOrder_CheckedChanged);
            // 
            // _ceWarningCondOrder
            // 
            this._ceWarningCondOrder.Location = new System.Drawing.Point(8, 48);
            this._ceWarningCondOrder.Name = "_ceWarningCondOrder";
            this._ceWarningCondOrder.Properties.Caption = "При постановке/снятии условной заявки";
            this._ceWarningCondOrder.Size = new System.Drawing.Size(312, 19);
            this._ceWarningCondOrder.TabIndex = 2;
            this._ceWarningCondOrder.CheckedChanged += new System.EventHandler(this._ceWarningCondOrder_CheckedChanged);
            // 
            // _ceWarningImportON
            // 
            this._ceWarningImportON.Location = new System.Drawing.Point(8, 72);
            this._ceWarningImportON.Name = "_ceWarningImportON";
            this._ceWarningImportON.Properties.Caption = "О подключении к модулю импорта транзакций";
            this._ceWarningImportON.Size = new System.Drawing.Size(312, 19);
            // TabIndex 9 places this box after the other two warning boxes, which are 0 and 2, in
            // keyboard order.
            this._ceWarningImportON.TabIndex = 9;
            this._ceWarningImportON.CheckedChanged += new System.EventHandler(this._ceWarningImportON_CheckedChanged);
            // 
            // _ceCloseOrderWnd
            // 
            this._ceCloseOrderWnd.Location = new System.Drawing.Point(8, 120);
            this._ceCloseOrderWnd.Name = "_ceCloseOrderWnd";
            this._ceCloseOrderWnd.Properties.Caption = "Закрывать окно постановки заявки после подтверждения";
            this._ceCloseOrderWnd.Size = new System.Drawing.Size(328, 19);
            this._ceCloseOrderWnd.TabIndex = 1;
            this._ceCloseOrderWnd.CheckedChanged += new System.EventHandler(this._ceCloseOrderWnd_CheckedChanged);
            // 
            // _tabColorSettings
            // 
            this._tabColorSettings.Controls.Add(this._cbUseBackColor1);
            this._tabColorSettings.Controls.Add(this._cbUseBackColor);
            this._tabColorSettings.Controls.Add(this._btnSetDefaultColor);
            this._tabColorSettings.Controls.Add(this._cbGradientMode);
            this._tabColorSettings.Controls.Add(this._backColor1);
            this._tabColorSettings.Controls.Add(this._backColor);
            this._tabColorSettings.Controls.Add(this.label7);
            this._tabColorSettings.Controls.Add(this.label4);
            this._tabColorSettings.Controls.Add(this._panelSample);
            this._tabColorSettings.Controls.Add(this._cbPanelForColor);
            this._tabColorSettings.Controls.Add(this.label3);
            this._tabColorSettings.Controls.Add(this.label2);
            this._tabColorSettings.Controls.Add(this._cbColorObjects);
            this._tabColorSettings.Name = "_tabColorSettings";
            this._tabColorSettings.Size = new System.Drawing.Size(486, 244);
            this._tabColorSettings.Text = "Цвета";
            // 
            // _cbUseBackColor1
            // 
            this._cbUseBackColor1.Location = new System.Drawing.Point(8, 104);
            this._cbUseBackColor1.Name = "_cbUseBackColor1";
            // The captions number the colors 1 and 2. The handlers call the same values BackColor
            // and BackColor1, and the sample shows them as BackColor and BackColor2.
            this._cbUseBackColor1.Properties.Caption = "Цвет №2:";
            this._cbUseBackColor1.Size = new System.Drawing.Size(75, 19);
            this._cbUseBackColor1.TabIndex = 14;
            this._cbUseBackColor1.CheckedChanged += new System.EventHandler(this._cbUseBackColor1_CheckedChanged);
            // 
            // _cbUseBackColor
            // 
            this._cbUseBackColor.Location = new System.Drawing.Point(8, 80);
            this._cbUseBackColor.Name = "_cbUseBackColor";
            this._cbUseBackColor.Properties.Caption = "Цвет №1:";
            this._cbUseBackColor.Size = new System.Drawing.Size(75, 19);
            this._cbUseBackColor.TabIndex = 13;
            this._cbUseBackColor.CheckedChanged += new System.EventHandler(this._cbUseBackColor_CheckedChanged);
            // 
            // _btnSetDefaultColor
            // 
            this._btnSetDefaultColor.Location = new System.Drawing.Point(256, 216);
            this._btnSetDefaultColor.Name = "_btnSetDefaultColor";
            this._btnSetDefaultColor.Size = new System.Drawing.Size(96, 23);
            this._btnSetDefaultColor.TabIndex = 12;
            this._btnSetDefaultColor.Text = "По умолчанию";
            this._btnSetDefaultColor.Click += new System.EventHandler(this._btnSetDefaultColor_Click);
            // 
            // _cbGradientMode
            // 
            this._cbGradientMode.EditValue = "";
            this._cbGradientMode.Location = new System.Drawing.Point(144, 136);
            this._cbGradientMode.Name = "_cbGradientMode";
            this._cbGradientMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._cbGradientMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._cbGradientMode.Size = new System.Drawing.Size(168, 20);
            this._cbGradientMode.TabIndex = 11;
            this._cbGradientMode.SelectedValueChanged += new System.EventHandler(this._cbGradientMode_SelectedValueChanged);
            // 
            // _backColor1
            // 
            this._backColor1.EditValue = System.Drawing.Color.Empty;
            this._backColor1.Location = new System.Drawing.Point(144, 104);
            this._backColor1.Name = "_backColor1";
            this._backColor1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            // System colors are left out of the picker, so a chosen color is a fixed value rather
            // than a named Windows system color.
            this._backColor1.Properties.ShowSystemColors = false;
            this._backColor1.Size = new System.Drawing.Size(168, 20);
            this._backColor1.TabIndex = 10;
            // EditValueChanged also fires when code assigns Color. That is how the object handler
            // refreshes the preview, while _bLoad keeps those assignments from being written back.
            this._backColor1.EditValueChanged += new System.EventHandler(this._backColor1_EditValueChanged);
            // 
            // _backColor
            // 
            this._backColor.EditValue = System.Drawing.Color.Empty;
            this._backColor.Location = new System.Drawing.Point(144, 80);
            this._backColor.Name = "_backColor";
            this._backColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._backColor.Properties.ShowSystemColors = false;
            this._backColor.Size = new System.Drawing.Size(168, 20);
            this._backColor.TabIndex = 9;
            this._backColor.EditValueChanged += new System.EventHandler(this._backColor_EditValueChanged);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(8, 136);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(136, 23);
            this.label7.TabIndex = 8;
            this.label7.Text = "Направление перехода:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 176);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 23);
            this.label4.TabIndex = 5;
            this.label4.Text = "Пример:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _panelSample
            // 
            this._panelSample.Location = new System.Drawing.Point(144, 176);
            this._panelSample.Name = "_panelSample";
            this._panelSample.Size = new System.Drawing.Size(168, 24);
            this._panelSample.TabIndex = 4;
            // 
            // _cbPanelForColor
            // 
            this._cbPanelForColor.EditValue = "";
            this._cbPanelForColor.Location = new System.Drawing.Point(72, 8);
            this._cbPanelForColor.Name = "_cbPanelForColor";
            this._cbPanelForColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._cbPanelForColor.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._cbPanelForColor.Size = new System.Drawing.Size(280, 20);
            this._cbPanelForColor.TabIndex = 3;
            // Choosing a panel drives the object list and, through the list's first item, the
            // color editors.
            this._cbPanelForColor.SelectedValueChanged += new System.EventHandler(this._cbPanelForColor_SelectedValueChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 23);
            this.label3.TabIndex = 2;
            this.label3.Text = "Панель:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 23);
            this.label2.TabIndex = 1;
            this.label2.Text = "Объект:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _cbColorObjects
            // 
            this._cbColorObjects.EditValue = "";
            this._cbColorObjects.Location = new System.Drawing.Point(72, 32);
            this._cbColorObjects.Name = "_cbColorObjects";
            this._cbColorObjects.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._cbColorObjects.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._cbColorObjects.Size = new System.Drawing.Size(280, 20);
            this._cbColorObjects.TabIndex = 0;
            // Choosing an object loads its colors and gradient mode into the editors beneath.
            this._cbColorObjects.SelectedValueChanged += new System.EventHandler(this._cbColorObjects_SelectedValueChanged);
            // 
            // RussianCustomizationControl
            // 
            this.Name = "RussianCustomizationControl";
            this.Size = new System.Drawing.Size(505, 322);
            // Filling the lists and reading settings are left to Load. The static bar manager can
            // only be set through the property once the constructor has returned, unless an
            // earlier instance set it, and ParentForm is null until the control sits on a form.
            this.Load += new System.EventHandler(this.RussianCustomizationControl_Load);
            this.tpOptions.ResumeLayout(false);
            this.tpOptions.PerformLayout();
            this.tpCommands.ResumeLayout(false);
            this.tpCommands.PerformLayout();
            this.tpToolbars.ResumeLayout(false);
            this.tpToolbars.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.toolBarsList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbCommands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbCategories)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptionsShowFullMenus.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_showFullMenusAfterDelay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_showTips.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_ShowShortcutInTips.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbNBDlgName.Properties)).EndInit();
            this.pnlNBDlg.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_largeIcons.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_MenuAnimation.Properties)).EndInit();
            this.tpSkin.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._ceUseOldStyle.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceAutoSave.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceNotifyUser.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceFastOrders.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceScroll.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbStyles.Properties)).EndInit();
            this.tpWarning.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._ceWarningOrder.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceWarningCondOrder.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceWarningImportON.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceCloseOrderWnd.Properties)).EndInit();
            this._tabColorSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._cbUseBackColor1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbUseBackColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbGradientMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._backColor1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._backColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._panelSample)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbPanelForColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbColorObjects.Properties)).EndInit();
            // ResumeLayout(false) re-enables layout without forcing an immediate pass; the pending
            // layout runs when the control is shown.
            this.ResumeLayout(false);

		}

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponentEN()
		{
			// Builds the same controls, positions and handlers as InitializeComponentRU. It
			// differs only in the captions of btClose, tpOptions, tpCommands, tpToolbars, btNewBar
			// and btDeleteBar; every other caption is the same Russian text. Any layout change has
			// to be made in both methods, or the two languages end up with different dialogs.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RussianCustomizationControl));
			this.tpSkin = new DevExpress.XtraTab.XtraTabPage();
            this._btnSetDefaultWS = new DevExpress.XtraEditors.SimpleButton();
            this._ceUseOldStyle = new DevExpress.XtraEditors.CheckEdit();
            this._ceAutoSave = new DevExpress.XtraEditors.CheckEdit();
            this._ceNotifyUser = new DevExpress.XtraEditors.CheckEdit();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label5 = new System.Windows.Forms.Label();
            this._radNewStyle = new System.Windows.Forms.RadioButton();
            this._radOldStyle = new System.Windows.Forms.RadioButton();
            this._ceFastOrders = new DevExpress.XtraEditors.CheckEdit();
            this._ceScroll = new DevExpress.XtraEditors.CheckEdit();
            this._cbStyles = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label1 = new System.Windows.Forms.Label();
            this.tpWarning = new DevExpress.XtraTab.XtraTabPage();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this._ceWarningOrder = new DevExpress.XtraEditors.CheckEdit();
            this._ceWarningCondOrder = new DevExpress.XtraEditors.CheckEdit();
            this._ceWarningImportON = new DevExpress.XtraEditors.CheckEdit();
            this._ceCloseOrderWnd = new DevExpress.XtraEditors.CheckEdit();
            this._tabColorSettings = new DevExpress.XtraTab.XtraTabPage();
            this._cbUseBackColor1 = new DevExpress.XtraEditors.CheckEdit();
            this._cbUseBackColor = new DevExpress.XtraEditors.CheckEdit();
            this._btnSetDefaultColor = new DevExpress.XtraEditors.SimpleButton();
            this._cbGradientMode = new DevExpress.XtraEditors.ComboBoxEdit();
            this._backColor1 = new DevExpress.XtraEditors.ColorEdit();
            this._backColor = new DevExpress.XtraEditors.ColorEdit();
            this.label7 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._panelSample = new DevExpress.XtraEditors.PanelControl();
            this._cbPanelForColor = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._cbColorObjects = new DevExpress.XtraEditors.ComboBoxEdit();
            this.tpOptions.SuspendLayout();
            this.tpCommands.SuspendLayout();
            this.tpToolbars.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.toolBarsList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbCommands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbCategories)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptionsShowFullMenus.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_showFullMenusAfterDelay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_showTips.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_ShowShortcutInTips.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbNBDlgName.Properties)).BeginInit();
            this.pnlNBDlg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_largeIcons.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_MenuAnimation.Properties)).BeginInit();
            this.tpSkin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._ceUseOldStyle.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceAutoSave.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceNotifyUser.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceFastOrders.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceScroll.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbStyles.Properties)).BeginInit();
            this.tpWarning.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._ceWarningOrder.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceWarningCondOrder.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceWarningImportON.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceCloseOrderWnd.Properties)).BeginInit();
            this._tabColorSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._cbUseBackColor1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbUseBackColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbGradientMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._backColor1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._backColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._panelSample)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbPanelForColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbColorObjects.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btClose
            // 
            this.btClose.Location = new System.Drawing.Point(388, 288);
            // English caption. tpOptions, tpCommands, tpToolbars, btNewBar and btDeleteBar below
            // are the only other captions that differ from the Russian layout.
            this.btClose.Text = "Close";
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // tpOptions
            // 
            this.tpOptions.Text = "Options";
            // 
            // tpCommands
            // 
            this.tpCommands.Text = "Commands";
            // 
            // tpToolbars
            // 
            this.tpToolbars.Text = "Toolbars";
            // 
            // btNewBar
            // 
            this.btNewBar.Text = "&New";
            // 
            // btDeleteBar
            // 
            this.btDeleteBar.Text = "&Delete";
            // 
            // lbDescription
            // 
            this.lbDescription.Appearance.BackColor = System.Drawing.Color.Transparent;
            // 
            // lbCommands
            // 
            this.lbCommands.Appearance.BackColor = System.Drawing.SystemColors.Window;
            this.lbCommands.Appearance.Options.UseBackColor = true;
            // 
            // lCommands
            // 
            this.lCommands.Size = new System.Drawing.Size(252, 20);
            // 
            // lCategories
            // 
            this.lCategories.Size = new System.Drawing.Size(200, 20);
            // 
            // cbOptionsShowFullMenus
            // 
            this.cbOptionsShowFullMenus.Properties.Caption = "Всегда показывать меню полностью";
            // 
            // cbOptions_showFullMenusAfterDelay
            // 
            this.cbOptions_showFullMenusAfterDelay.Properties.Caption = "Показывать меню полностью после задержки";
            this.cbOptions_showFullMenusAfterDelay.Size = new System.Drawing.Size(304, 19);
            // 
            // btOptions_Reset
            // 
            this.btOptions_Reset.Size = new System.Drawing.Size(148, 24);
            this.btOptions_Reset.Text = "&Сбросить мои данные";
            // 
            // cbOptions_showTips
            // 
            this.cbOptions_showTips.Properties.Caption = "Показывать подсказки на панели инструментов";
            // 
            // cbOptions_ShowShortcutInTips
            // 
            this.cbOptions_ShowShortcutInTips.Properties.Caption = "Показывать \'горячие\' кнопки в подсказках";
            // 
            // lbDescCaption
            // 
            this.lbDescCaption.Size = new System.Drawing.Size(56, 13);
            this.lbDescCaption.Text = "Описание";
            // 
            // lbOptions_Other
            // 
            this.lbOptions_Other.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.lbOptions_Other.Size = new System.Drawing.Size(88, 16);
            this.lbOptions_Other.Text = "Дополнительно";
            // 
            // lbOptions_PCaption
            // 
            this.lbOptions_PCaption.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.lbOptions_PCaption.Text = "Мои меню и панели инструментов";
            // 
            // tabControl
            // 
            this.tabControl.SelectedTabPage = this.tpSkin;
            this.tabControl.Size = new System.Drawing.Size(492, 272);
            this.tabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tpSkin, this.tpWarning, this._tabColorSettings});
            // Same child-order sequence as the Russian layout. After these six calls tpToolbars is
            // first in Controls and _tabColorSettings is last.
            this.tabControl.Controls.SetChildIndex(this._tabColorSettings, 0);
            this.tabControl.Controls.SetChildIndex(this.tpWarning, 0);
            this.tabControl.Controls.SetChildIndex(this.tpSkin, 0);
            this.tabControl.Controls.SetChildIndex(this.tpOptions, 0);
            this.tabControl.Controls.SetChildIndex(this.tpCommands, 0);
            this.tabControl.Controls.SetChildIndex(this.tpToolbars, 0);
            // 
            // lbCategoriesCaption
            // 
            this.lbCategoriesCaption.Size = new System.Drawing.Size(65, 13);
            this.lbCategoriesCaption.Text = "Категории:";
            // 
            // lbCommandsCaption
            // 
            this.lbCommandsCaption.Size = new System.Drawing.Size(57, 13);
            this.lbCommandsCaption.Text = "Команды:";
            // 
            // lbToolbarCaption
            // 
            this.lbToolbarCaption.Size = new System.Drawing.Size(122, 13);
            this.lbToolbarCaption.Text = "Панели инструментов:";
            // 
            // lbDivider3
            // 
            this.lbDivider3.Size = new System.Drawing.Size(388, 2);
            // 
            // btResetBar
            // 
            this.btResetBar.Text = "&Сбросить";
            // 
            // btRenameBar
            // 
            this.btRenameBar.Text = "П&ереименовать";
            // 
            // cbOptions_largeIcons
            // 
            this.cbOptions_largeIcons.Properties.Caption = "&Большие иконки";
            // 
            // lbOptions_MenuAnimation
            // 
            this.lbOptions_MenuAnimation.Size = new System.Drawing.Size(90, 13);
            this.lbOptions_MenuAnimation.Text = "&Анимация меню:";
            // 
            // tpSkin
            // 
            this.tpSkin.Controls.Add(this._btnSetDefaultWS);
            this.tpSkin.Controls.Add(this._ceUseOldStyle);
            this.tpSkin.Controls.Add(this._ceAutoSave);
            this.tpSkin.Controls.Add(this._ceNotifyUser);
            this.tpSkin.Controls.Add(this.groupControl1);
            this.tpSkin.Controls.Add(this._ceScroll);
            this.tpSkin.Controls.Add(this._cbStyles);
            this.tpSkin.Controls.Add(this.label1);
            this.tpSkin.Name = "tpSkin";
            this.tpSkin.Size = new System.Drawing.Size(486, 244);
            // This page and the other pages added by this method keep their Russian captions in
            // the English layout as well.
            this.tpSkin.Text = "Общие";
            // 
            // _btnSetDefaultWS
            // 
            this._btnSetDefaultWS.Location = new System.Drawing.Point(104, 216);
            this._btnSetDefaultWS.Name = "_btnSetDefaultWS";
            this._btnSetDefaultWS.Size = new System.Drawing.Size(240, 24);
            this._btnSetDefaultWS.TabIndex = 10;
            this._btnSetDefaultWS.Text = "Рабочее пространство по умолчанию";
            this._btnSetDefaultWS.Click += new System.EventHandler(this._btnSetDefaultWS_Click);
            // 
            // _ceUseOldStyle
            // 
            this._ceUseOldStyle.Location = new System.Drawing.Point(8, 40);
            this._ceUseOldStyle.Name = "_ceUseOldStyle";
            this._ceUseOldStyle.Properties.Caption = "Использовать обычный стиль окон";
            this._ceUseOldStyle.Size = new System.Drawing.Size(288, 19);
            this._ceUseOldStyle.TabIndex = 9;
            this._ceUseOldStyle.CheckedChanged += new System.EventHandler(this._ceUseOldStyle_CheckedChanged);
            // 
            // _ceAutoSave
            // 
            this._ceAutoSave.Location = new System.Drawing.Point(8, 192);
            this._ceAutoSave.Name = "_ceAutoSave";
            this._ceAutoSave.Properties.Caption = "Автоматически сохранять рабочее пространство при выходе";
            this._ceAutoSave.Size = new System.Drawing.Size(344, 19);
            this._ceAutoSave.TabIndex = 8;
            this._ceAutoSave.CheckedChanged += new System.EventHandler(this._ceAutoSave_CheckedChanged);
            // 
            // _ceNotifyUser
            // 
            this._ceNotifyUser.Location = new System.Drawing.Point(8, 168);
            this._ceNotifyUser.Name = "_ceNotifyUser";
            this._ceNotifyUser.Properties.Caption = "Активизировать приложение при изменении своих заявок";
            this._ceNotifyUser.Size = new System.Drawing.Size(336, 19);
            this._ceNotifyUser.TabIndex = 7;
            this._ceNotifyUser.CheckedChanged += new System.EventHandler(this._ceNotifyUser_CheckedChanged);
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.pictureBox2);
            this.groupControl1.Controls.Add(this.pictureBox1);
            this.groupControl1.Controls.Add(this.label5);
            this.groupControl1.Controls.Add(this._radNewStyle);
            this.groupControl1.Controls.Add(this._radOldStyle);
            this.groupControl1.Controls.Add(this._ceFastOrders);
            this.groupControl1.Location = new System.Drawing.Point(8, 88);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(328, 72);
            this.groupControl1.TabIndex = 6;
            this.groupControl1.Text = "Стакан заявок";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(112, 40);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 16);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 10;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(72, 40);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 9;
            this.pictureBox1.TabStop = false;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 40);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(32, 23);
            this.label5.TabIndex = 8;
            this.label5.Text = "Вид:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _radNewStyle
            // 
            this._radNewStyle.Location = new System.Drawing.Point(96, 40);
            this._radNewStyle.Name = "_radNewStyle";
            this._radNewStyle.Size = new System.Drawing.Size(16, 24);
            this._radNewStyle.TabIndex = 7;
            // 
            // _radOldStyle
            // 
            this._radOldStyle.Location = new System.Drawing.Point(56, 40);
            this._radOldStyle.Name = "_radOldStyle";
            this._radOldStyle.Size = new System.Drawing.Size(24, 24);
            this._radOldStyle.TabIndex = 6;
            this._radOldStyle.CheckedChanged += new System.EventHandler(this._radOldStyle_CheckedChanged);
            // 
            // _ceFastOrders
            // 
            this._ceFastOrders.Location = new System.Drawing.Point(224, 48);
            this._ceFastOrders.Name = "_ceFastOrders";
            this._ceFastOrders.Properties.Caption = "Упрощенный стакан заявок";
            this._ceFastOrders.Size = new System.Drawing.Size(72, 19);
            this._ceFastOrders.TabIndex = 4;
            // Hidden here too, so FastMode is shown to neither language, yet Load and the handler
            // still move its value in both directions.
            this._ceFastOrders.Visible = false;
            this._ceFastOrders.CheckedChanged += new System.EventHandler(this._ceFastOrders_CheckedChanged);
            // 
            // _ceScroll
            // 
            this._ceScroll.Location = new System.Drawing.Point(8, 64);
            this._ceScroll.Name = "_ceScroll";
            this._ceScroll.Properties.Caption = "Плавная прокрутка окон";
            this._ceScroll.Size = new System.Drawing.Size(280, 19);
            this._ceScroll.TabIndex = 3;
            this._ceScroll.CheckedChanged += new System.EventHandler(this._ceScroll_CheckedChanged);
            // 
            // _cbStyles
            // 
            this._cbStyles.EditValue = "";
            this._cbStyles.Location = new System.Drawing.Point(56, 8);
            this._cbStyles.Name = "_cbStyles";
            this._cbStyles.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._cbStyles.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._cbStyles.Size = new System.Drawing.Size(216, 20);
            this._cbStyles.TabIndex = 2;
            this._cbStyles.SelectedIndexChanged += new System.EventHandler(this._cbStyles_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 25);
            this.label1.TabIndex = 1;
            this.label1.Text = "Стиль:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tpWarning
            // 
            this.tpWarning.Controls.Add(this.groupControl2);
            this.tpWarning.Controls.Add(this._ceCloseOrderWnd);
            this.tpWarning.Name = "tpWarning";
            this.tpWarning.Size = new System.Drawing.Size(356, 246);
            this.tpWarning.Text = "Предупреждения";
            // 
            // groupControl2
            // 
            this.groupControl2.Controls.Add(this._ceWarningOrder);
            this.groupControl2.Controls.Add(this._ceWarningCondOrder);
            this.groupControl2.Controls.Add(this._ceWarningImportON);
            this.groupControl2.Location = new System.Drawing.Point(8, 8);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new System.Drawing.Size(344, 104);
            this.groupControl2.TabIndex = 3;
            this.groupControl2.Text = "Выводить предупреждения";
            // 
            // _ceWarningOrder
            // 
            this._ceWarningOrder.Location = new System.Drawing.Point(8, 24);
            this._ceWarningOrder.Name = "_ceWarningOrder";
            this._ceWarningOrder.Properties.Caption = "При постановке/снятии заявки";
            this._ceWarningOrder.Size = new System.Drawing.Size(208, 19);
            this._ceWarningOrder.TabIndex = 0;
            this._ceWarningOrder.CheckedChanged += new System.EventHandler(this._ceWarningOrder_CheckedChanged);
            // 
            // _ceWarningCondOrder
            // 
            this._ceWarningCondOrder.Location = new System.Drawing.Point(8, 48);
            this._ceWarningCondOrder.Name = "_ceWarningCondOrder";
            this._ceWarningCondOrder.Properties.Caption = "При постановке/снятии условной заявки";
            this._ceWarningCondOrder.Size = new System.Drawing.Size(312, 19);
            this._ceWarningCondOrder.TabIndex = 2;
            this._ceWarningCondOrder.CheckedChanged += new System.EventHandler(this._ceWarningCondOrder_CheckedChanged);
            // 
            // _ceWarningImportON
            // 
            this._ceWarningImportON.Location = new System.Drawing.Point(8, 72);
            this._ceWarningImportON.Name = "_ceWarningImportON";
            this._ceWarningImportON.Properties.Caption = "О подключении к модулю импорта транзакций";
            this._ceWarningImportON.Size = new System.Drawing.Size(312, 19);
            this._ceWarningImportON.TabIndex = 9;
            this._ceWarningImportON.CheckedChanged += new System.EventHandler(this._ceWarningImportON_CheckedChanged);
            // 
            // _ceCloseOrderWnd
            // 
            this._ceCloseOrderWnd.Location = new System.Drawing.Point(8, 120);
            this._ceCloseOrderWnd.Name = "_ceCloseOrderWnd";
            this._ceCloseOrderWnd.Properties.Caption = "Закрывать окно постановки заявки после подтверждения";
            this._ceCloseOrderWnd.Size = new System.Drawing.Size(328, 19);
            this._ceCloseOrderWnd.TabIndex = 1;
            this._ceCloseOrderWnd.CheckedChanged += new System.EventHandler(this._ceCloseOrderWnd_CheckedChanged);
            // 
            // _tabColorSettings
            // 
            this._tabColorSettings.Controls.Add(this._cbUseBackColor1);
            this._tabColorSettings.Controls.Add(this._cbUseBackColor);
            this._tabColorSettings.Controls.Add(this._btnSetDefaultColor);
            this._tabColorSettings.Controls.Add(this._cbGradientMode);
            this._tabColorSettings.Controls.Add(this._backColor1);
            this._tabColorSettings.Controls.Add(this._backColor);
            this._tabColorSettings.Controls.Add(this.label7);
            this._tabColorSettings.Controls.Add(this.label4);
            this._tabColorSettings.Controls.Add(this._panelSample);
            this._tabColorSettings.Controls.Add(this._cbPanelForColor);
            this._tabColorSettings.Controls.Add(this.label3);
            this._tabColorSettings.Controls.Add(this.label2);
            this._tabColorSettings.Controls.Add(this._cbColorObjects);
            this._tabColorSettings.Name = "_tabColorSettings";
            this._tabColorSettings.Size = new System.Drawing.Size(486, 244);
            this._tabColorSettings.Text = "Цвета";
            // 
            // _cbUseBackColor1
            // 
            this._cbUseBackColor1.Location = new System.Drawing.Point(8, 104);
            this._cbUseBackColor1.Name = "_cbUseBackColor1";
            this._cbUseBackColor1.Properties.Caption = "Цвет №2:";
            this._cbUseBackColor1.Size = new System.Drawing.Size(75, 19);
            this._cbUseBackColor1.TabIndex = 14;
            this._cbUseBackColor1.CheckedChanged += new System.EventHandler(this._cbUseBackColor1_CheckedChanged);
            // 
            // _cbUseBackColor
            // 
            this._cbUseBackColor.Location = new System.Drawing.Point(8, 80);
            this._cbUseBackColor.Name = "_cbUseBackColor";
            this._cbUseBackColor.Properties.Caption = "Цвет №1:";
            this._cbUseBackColor.Size = new System.Drawing.Size(75, 19);
            this._cbUseBackColor.TabIndex = 13;
            this._cbUseBackColor.CheckedChanged += new System.EventHandler(this._cbUseBackColor_CheckedChanged);
            // 
            // _btnSetDefaultColor
            // 
            this._btnSetDefaultColor.Location = new System.Drawing.Point(256, 216);
            this._btnSetDefaultColor.Name = "_btnSetDefaultColor";
            this._btnSetDefaultColor.Size = new System.Drawing.Size(96, 23);
            this._btnSetDefaultColor.TabIndex = 12;
            this._btnSetDefaultColor.Text = "По умолчанию";
            this._btnSetDefaultColor.Click += new System.EventHandler(this._btnSetDefaultColor_Click);
            // 
            // _cbGradientMode
            // 
            this._cbGradientMode.EditValue = "";
            this._cbGradientMode.Location = new System.Drawing.Point(144, 136);
            this._cbGradientMode.Name = "_cbGradientMode";
            this._cbGradientMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._cbGradientMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._cbGradientMode.Size = new System.Drawing.Size(168, 20);
            this._cbGradientMode.TabIndex = 11;
            this._cbGradientMode.SelectedValueChanged += new System.EventHandler(this._cbGradientMode_SelectedValueChanged);
            // 
            // _backColor1
            // 
            this._backColor1.EditValue = System.Drawing.Color.Empty;
            this._backColor1.Location = new System.Drawing.Point(144, 104);
            this._backColor1.Name = "_backColor1";
            this._backColor1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._backColor1.Properties.ShowSystemColors = false;
            this._backColor1.Size = new System.Drawing.Size(168, 20);
            this._backColor1.TabIndex = 10;
            this._backColor1.EditValueChanged += new System.EventHandler(this._backColor1_EditValueChanged);
            // 
            // _backColor
            // 
            this._backColor.EditValue = System.Drawing.Color.Empty;
            this._backColor.Location = new System.Drawing.Point(144, 80);
            this._backColor.Name = "_backColor";
            this._backColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._backColor.Properties.ShowSystemColors = false;
            this._backColor.Size = new System.Drawing.Size(168, 20);
            this._backColor.TabIndex = 9;
            this._backColor.EditValueChanged += new System.EventHandler(this._backColor_EditValueChanged);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(8, 136);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(136, 23);
            this.label7.TabIndex = 8;
            this.label7.Text = "Направление перехода:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 176);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 23);
            this.label4.TabIndex = 5;
            this.label4.Text = "Пример:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _panelSample
            // 
            this._panelSample.Location = new System.Drawing.Point(144, 176);
            this._panelSample.Name = "_panelSample";
            this._panelSample.Size = new System.Drawing.Size(168, 24);
            this._panelSample.TabIndex = 4;
            // 
            // _cbPanelForColor
            // 
            this._cbPanelForColor.EditValue = "";
            this._cbPanelForColor.Location = new System.Drawing.Point(72, 8);
            this._cbPanelForColor.Name = "_cbPanelForColor";
            this._cbPanelForColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._cbPanelForColor.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._cbPanelForColor.Size = new System.Drawing.Size(280, 20);
            this._cbPanelForColor.TabIndex = 3;
            this._cbPanelForColor.SelectedValueChanged += new System.EventHandler(this._cbPanelForColor_SelectedValueChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 23);
            this.label3.TabIndex = 2;
            this.label3.Text = "Панель:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 23);
            this.label2.TabIndex = 1;
            this.label2.Text = "Объект:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _cbColorObjects
            // 
            this._cbColorObjects.EditValue = "";
            this._cbColorObjects.Location = new System.Drawing.Point(72, 32);
            this._cbColorObjects.Name = "_cbColorObjects";
            this._cbColorObjects.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._cbColorObjects.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._cbColorObjects.Size = new System.Drawing.Size(280, 20);
            this._cbColorObjects.TabIndex = 0;
            this._cbColorObjects.SelectedValueChanged += new System.EventHandler(this._cbColorObjects_SelectedValueChanged);
            // 
            // RussianCustomizationControl
            // 
            this.Name = "RussianCustomizationControl";
            this.Size = new System.Drawing.Size(505, 322);
            // One Load handler serves both layouts. It only refers to controls that both
            // initializers create under the same names.
            this.Load += new System.EventHandler(this.RussianCustomizationControl_Load);
            this.tpOptions.ResumeLayout(false);
            this.tpOptions.PerformLayout();
            this.tpCommands.ResumeLayout(false);
            this.tpCommands.PerformLayout();
            this.tpToolbars.ResumeLayout(false);
            this.tpToolbars.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.toolBarsList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbCommands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbCategories)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptionsShowFullMenus.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_showFullMenusAfterDelay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_showTips.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_ShowShortcutInTips.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbNBDlgName.Properties)).EndInit();
            this.pnlNBDlg.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_largeIcons.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_MenuAnimation.Properties)).EndInit();
            this.tpSkin.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._ceUseOldStyle.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceAutoSave.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceNotifyUser.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceFastOrders.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceScroll.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbStyles.Properties)).EndInit();
            this.tpWarning.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._ceWarningOrder.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceWarningCondOrder.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceWarningImportON.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceCloseOrderWnd.Properties)).EndInit();
            this._tabColorSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._cbUseBackColor1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbUseBackColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbGradientMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._backColor1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._backColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._panelSample)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbPanelForColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbColorObjects.Properties)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion

		private void RussianCustomizationControl_Load(object sender, System.EventArgs e)
		{
			// InitStyles runs before InitSkins, so the five plain styles come first and the skins
			// follow, one per entry in SkinManager.Default.Skins.
			InitStyles();
			InitSkins();
			InitColors();
			// InitColors sets the panel index to 0, which fills the object list and selects its
			// first entry. That object handler's finally block sets _bLoad to false. Without
			// resetting it here, every setting copied below would count as a user edit. The
			// window-style box, for example, would show its notice each time the dialog opens.
			_bLoad = true;
			// The controller reports "Skin" when a skin is active, the same marker the style
			// handler sets. In that case the entry is rebuilt as prefix plus the current skin
			// name, matching what InitSkins added: prefix "View: " and skin X give "View: X". Any
			// other paint style name is used as it stands.
			if(_barManager.GetController().PaintStyleName == "Skin")
			{
				_cbStyles.EditValue = _skinMask + UserLookAndFeel.Default.SkinName;
			}
			else
			{
				_cbStyles.EditValue = _barManager.GetController().PaintStyleName ;
			}
			// Each assignment raises the box's CheckedChanged, which writes the same value back to
			// MainSettings. Only the window-style handler consults _bLoad, and it shows no notice
			// while loading.
			_ceScroll.Checked = MainSettings.Instance.LiveScroll;
			_ceFastOrders.Checked = MainSettings.Instance.FastMode;
			_ceCloseOrderWnd.Checked = MainSettings.Instance.CloseOrderWnd;
			_ceWarningOrder.Checked = MainSettings.Instance.WarningOrder;
			_ceWarningCondOrder.Checked = MainSettings.Instance.WarningConditionalOrder;
			_ceNotifyUser.Checked = MainSettings.Instance.NotifyUser;
			_ceAutoSave.Checked = MainSettings.Instance.AutoSaveSettings;
			_ceWarningImportON.Checked = MainSettings.Instance.WarningImportON;
            _ceUseOldStyle.Checked = MainSettings.Instance.UseOldStyle;

			// ParentForm is null unless the control is already on a form when Load fires. In that
			// case no closing handler is attached, and color changes made here are never
			// announced.
			if(base.ParentForm != null)
			{
				// This closing handler is what turns the _bUserColorChanged flag into the
				// MainSettings color event.
				base.ParentForm.Closing += new CancelEventHandler(ParentForm_Closing);
            }
            // Both radio buttons are set explicitly, even though the group would clear the other
            // one by itself. With _bLoad still true, the old-style handler fires on either change
            // but writes nothing.
            if (MainSettings.Instance.CurrentOrderListStyle == MainSettings.OrderListStyle.NewStyle)
            {
                _radNewStyle.Checked = true;
                _radOldStyle.Checked = false;
            }
            else
            {
                _radNewStyle.Checked = false;
                _radOldStyle.Checked = true;
            }
			// From this point on, edits count as user changes and are stored.
			_bLoad = false;
			// Repaints the sample with the appearance that the color chain set during InitColors.
			_panelSample.Refresh();
		}

		/// <summary>
		/// Adds the five built-in bar paint style names. The style handler passes a chosen name
		/// unchanged to PaintStyleName. Items are appended without clearing first, so a second call
		/// would list each name twice.
		/// </summary>
		private void InitStyles()
		{
			_cbStyles.Properties.Items.Add("Default");
			_cbStyles.Properties.Items.Add("WindowsXP");
			_cbStyles.Properties.Items.Add("OfficeXP");
			_cbStyles.Properties.Items.Add("Office2000");
			_cbStyles.Properties.Items.Add("Office2003");
		}

		/// <summary>
		/// One entry per registered skin, each prefixed with _skinMask so the style handler can
		/// tell it apart from a paint style.
		/// </summary>
		private void InitSkins()
		{
			foreach(SkinContainer skinContainer in SkinManager.Default.Skins)
			{
				_cbStyles.Properties.Items.Add(_skinMask + skinContainer.SkinName);
			}
		}

		/// <summary>
		/// Runs from Load and again from the reset button, so all three lists are cleared before
		/// refilling. The gradient captions are Russian in both layouts.
		/// </summary>
		private void InitColors()
		{
			// очистка комбобоксов
			_cbPanelForColor.Properties.Items.Clear();
			_cbColorObjects.Properties.Items.Clear();
			_cbGradientMode.Properties.Items.Clear();

			// перекачка режимов перехода цвета фона панелей в комбобокс
			GradientModeDescription mode = new GradientModeDescription(LinearGradientMode.Vertical, "Вертикально");
			// GradientModeDescription pairs a LinearGradientMode with its caption. The object
			// handler later selects the first item whose Mode equals the stored mode, so each mode
			// should appear only once here.
			_cbGradientMode.Properties.Items.Add(mode);
			mode = new GradientModeDescription(LinearGradientMode.Horizontal, "Горизонтально");
			_cbGradientMode.Properties.Items.Add(mode);
			mode = new GradientModeDescription(LinearGradientMode.BackwardDiagonal, "Диагонально назад");
			_cbGradientMode.Properties.Items.Add(mode);
			mode = new GradientModeDescription(LinearGradientMode.ForwardDiagonal, "Диагонально вперед");
			_cbGradientMode.Properties.Items.Add(mode);
			
			// перекачка панелей в комбобокс
			PanelSettingWrapper panelSetting;
            // Each value of UserColorSettings is expected to be a per-panel Hashtable. The cast
            // throws InvalidCastException for a non-null value of any other type.
            foreach (object hash in MainSettings.Instance.UserColorSettings.Values)
			{
                panelSetting = new PanelSettingWrapper((Hashtable)hash);
				_cbPanelForColor.Properties.Items.Add(panelSetting);
			}
			// Selecting index 0 starts the cascade: the panel handler fills the objects and
			// selects the first, then the object handler fills the editors and the preview. After
			// the reset button, this is also what shows the default colors again.
			_cbPanelForColor.SelectedIndex = 0;
		}

		/// <summary>
		/// Applies the chosen style at once; there is no separate confirm step.
		/// </summary>
		private void _cbStyles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// IndexOf >= 0 finds the prefix anywhere in the text, not only at the start. Replace
			// then removes every occurrence, so "View: X" yields "X".
			if(_cbStyles.SelectedItem.ToString().IndexOf(_skinMask) >= 0)
			{
				string newSkin = _cbStyles.SelectedItem.ToString().Replace(_skinMask, "");
				// Skin path: the skin is set on the application-wide UserLookAndFeel.Default, and
				// the bar controller is switched to the "Skin" paint style that Load checks for.
				UserLookAndFeel.Default.SetSkinStyle(newSkin);
				_barManager.GetController().PaintStyleName = "Skin";
			}
			else
			{
				// Plain style path: the paint style is set by name and its defaults are reset. The
				// global look and feel then returns to its default style, so no skin stays active.
				_barManager.GetController().PaintStyleName = _cbStyles.SelectedItem.ToString();
				_barManager.GetController().ResetStyleDefaults();
				UserLookAndFeel.Default.SetDefaultStyle();
			}
			// Re-activates the hosting form after the switch. If Parent is not a Form, or is null,
			// the cast or the call throws and the empty catch discards the exception, leaving the
			// new style in effect.
			try
			{
				((System.Windows.Forms.Form)this.Parent).Activate();
			}
			catch {}
		}

		private void _ceScroll_CheckedChanged(object sender, System.EventArgs e)
		{
			// Writes immediately, with no cancel step, so closing the dialog keeps every change
			// made on these pages.
			MainSettings.Instance.LiveScroll = _ceScroll.Checked;
		}

		private void _ceWarningOrder_CheckedChanged(object sender, System.EventArgs e)
		{
			// Stored as soon as the box changes, like the other warning toggles below.
			MainSettings.Instance.WarningOrder = _ceWarningOrder.Checked;
		}

		private void _ceCloseOrderWnd_CheckedChanged(object sender, System.EventArgs e)
		{
			MainSettings.Instance.CloseOrderWnd = _ceCloseOrderWnd.Checked;
		}

		private void _ceFastOrders_CheckedChanged(object sender, System.EventArgs e)
		{
			MainSettings.Instance.FastMode = _ceFastOrders.Checked;
		}

		private void _ceCalcSumOrders_CheckedChanged(object sender, System.EventArgs e)
		{
			MainSettings.Instance.CalcSummOrders = false;
		}

		private void _ceWarningCondOrder_CheckedChanged(object sender, System.EventArgs e)
		{
			MainSettings.Instance.WarningConditionalOrder = _ceWarningCondOrder.Checked;
		}

		private void _ceNotifyUser_CheckedChanged(object sender, System.EventArgs e)
		{
			MainSettings.Instance.NotifyUser = _ceNotifyUser.Checked;
		}

		/// <summary>
		/// Rebuilds the object list for the chosen panel; the previous object selection is
		/// discarded with the old items.
		/// </summary>
		private void _cbPanelForColor_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// Direct cast: InitColors adds only PanelSettingWrapper items to this list.
			PanelSettingWrapper settings = (PanelSettingWrapper)_cbPanelForColor.SelectedItem;
			// очистить комбобокс с цветообразующими объектами
			_cbColorObjects.Properties.Items.Clear();
			// перекачка цветоообразующих объектов в комбобокс
			SettingObjectWrapper settingObjects;
			// Each SettingObjects value is a per-object Hashtable, wrapped for display in the
			// object list.
			foreach(object hash in settings.SettingObjects.Values)
			{
                settingObjects = new SettingObjectWrapper((Hashtable)hash);
				_cbColorObjects.Properties.Items.Add(settingObjects);
			}
			// A panel with no objects leaves the list empty, and no object selection is made here.
			if(_cbColorObjects.Properties.Items.Count > 0)
			{
				_cbColorObjects.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Loads the selected object's colors into the editors while _bLoad is true. The
		/// EditValueChanged and CheckedChanged events this triggers then only redraw the preview
		/// and store nothing.
		/// </summary>
		private void _cbColorObjects_SelectedValueChanged(object sender, System.EventArgs e)
		{
			try
			{
				// The try/finally makes _bLoad fall back to false even if a cast below throws. It
				// also does so when this runs inside Load, which is why Load sets the flag again
				// afterwards.
				_bLoad = true;
				// Получить данные по активному цветообразующему объекту
				ColorPropertyWrapper colorProperty = new ColorPropertyWrapper(((SettingObjectWrapper)_cbColorObjects.SelectedItem).ColorProperties);
				// Assigning Color raises each editor's EditValueChanged. With _bLoad true, those
				// handlers update the sample panel but leave the stored properties alone.
				_backColor.Color = colorProperty.BackColor;
				_backColor1.Color = colorProperty.BackColor1;
				// Two independent checks decide the final state. If BackColor is empty, box 1 is
				// cleared and its editor, box 2, editor 2 and the gradient are disabled. If
				// BackColor is set but BackColor1 is empty, editor 1 and box 2 are enabled while
				// editor 2 and the gradient stay off. If both are set, editors 1 and 2, box 2 and
				// the gradient are enabled and both boxes checked.
				if(_backColor.Color == Color.Empty)
				{
					// If box 1 was checked, unchecking it runs _cbUseBackColor_CheckedChanged,
					// which also clears box 2 before the second check below decides its final
					// state.
					_cbUseBackColor.Checked = false;
					_backColor.Enabled = false;
					_cbUseBackColor1.Enabled = false;
					_backColor1.Enabled = false;

					_cbGradientMode.Enabled = false;
				}
				else
				{
					_cbUseBackColor.Checked = true;
					_backColor.Enabled = true;
					_cbUseBackColor1.Enabled = true;
					// Editor 2 starts disabled; the next block enables it only when BackColor1
					// holds a color.
					_backColor1.Enabled = false;
					_cbGradientMode.Enabled = false;
				}
				if(_backColor1.Color == Color.Empty)
				{
					_cbUseBackColor1.Checked = false;
					_backColor1.Enabled = false;
					_cbGradientMode.Enabled = false;
				}
				else
				{
					_cbUseBackColor1.Checked = true;
					_backColor1.Enabled = true;
					_cbGradientMode.Enabled = true;
				}
				// Установить режим перехода цвета заднего плана панели
				foreach(GradientModeDescription mode in _cbGradientMode.Properties.Items)
				{
					if(mode.Mode == colorProperty.GradientMode)
					{
						_cbGradientMode.SelectedItem = mode;
						break;
					}
				}
			}
			finally
			{
				_bLoad = false;
			}
		}

		/// <summary>
		/// Computes the effective first color, mirrors it into the preview and, outside loading,
		/// stores it in the selected object's color properties. The box 1 handler also calls this
		/// directly, passing null arguments.
		/// </summary>
		private void _backColor_EditValueChanged(object sender, System.EventArgs e)
		{
			// A fresh wrapper is built over the selected object's ColorProperties on each call. An
			// object must be selected, because SelectedItem is cast and dereferenced.
			ColorPropertyWrapper colorProperty = new ColorPropertyWrapper(((SettingObjectWrapper)_cbColorObjects.SelectedItem).ColorProperties);
			// The effective color is Empty unless box 1 is checked. For example, an unchecked box
			// with red in the editor gives Empty, while the editor keeps red for when the box is
			// checked again.
			Color backColor = Color.Empty;
			if(_cbUseBackColor.Checked)
			{
				backColor = _backColor.Color;
				_cbUseBackColor1.Enabled = true;
			}
			else
			{
				// Unchecking box 2 here runs _cbUseBackColor1_CheckedChanged. That disables editor
				// 2 and the gradient and, outside loading, stores Empty as BackColor1.
				_cbUseBackColor1.Checked = false;
				_cbUseBackColor1.Enabled = false;
			}
			// Stores only real changes made outside loading. Comparing first keeps
			// _bUserColorChanged unset when an event reports the value already held.
			if(_bLoad == false && colorProperty.BackColor != backColor)
			{
				_bUserColorChanged = true;
				colorProperty.BackColor = backColor;
			}

			// The preview follows the effective color even while loading.
			_panelSample.Appearance.BackColor  = backColor;
			_panelSample.Refresh();
		}

		/// <summary>
		/// Same pattern for the second color, which the sample uses as BackColor2, the end color of
		/// its gradient. Unlike the first-color handler, this one changes no enabled states.
		/// </summary>
		private void _backColor1_EditValueChanged(object sender, System.EventArgs e)
		{
			ColorPropertyWrapper colorProperty = new ColorPropertyWrapper(((SettingObjectWrapper)_cbColorObjects.SelectedItem).ColorProperties);
			Color backColor = Color.Empty;
			// Unchecked box 2 means Empty, whatever editor 2 shows.
			if(_cbUseBackColor1.Checked)
			{
				backColor = _backColor1.Color;
			}
			if(_bLoad == false && colorProperty.BackColor1 != backColor)
			{
				_bUserColorChanged = true;
				colorProperty.BackColor1 = backColor;
			}
			_panelSample.Appearance.BackColor2 = backColor;
			_panelSample.Refresh();
		}

		/// <summary>
		/// Stores and previews the chosen LinearGradientMode. The selected item is cast to
		/// GradientModeDescription each time; InitColors adds only that type to this list.
		/// </summary>
		private void _cbGradientMode_SelectedValueChanged(object sender, System.EventArgs e)
		{
			ColorPropertyWrapper colorProperty = new ColorPropertyWrapper(((SettingObjectWrapper)_cbColorObjects.SelectedItem).ColorProperties);
			// Stored only outside loading and only when it differs from the current mode, the same
			// rule the two color handlers follow.
			if(_bLoad == false && colorProperty.GradientMode != ((GradientModeDescription)_cbGradientMode.SelectedItem).Mode)
			{
				_bUserColorChanged = true;
				colorProperty.GradientMode = ((GradientModeDescription)_cbGradientMode.SelectedItem).Mode;
			}
			_panelSample.Appearance.GradientMode = ((GradientModeDescription)_cbGradientMode.SelectedItem).Mode;
			_panelSample.Refresh();
		}

		/// <summary>
		/// Assigning null discards the user's colors. InitColors then reads UserColorSettings again
		/// and rebuilds every list and the preview from what it now returns. The flag is set
		/// directly because that rebuild runs the editors under _bLoad and stores nothing itself.
		/// </summary>
		private void _btnSetDefaultColor_Click(object sender, System.EventArgs e)
		{
			MainSettings.Instance.UserColorSettings = null;
			InitColors();
			_bUserColorChanged = true;
		}

		/// <summary>
		/// Enables or disables editor 1, then recomputes the effective color by calling its handler
		/// directly. Toggling the box does not change the editor's value, so it raises no
		/// EditValueChanged of its own.
		/// </summary>
		private void _cbUseBackColor_CheckedChanged(object sender, System.EventArgs e)
		{
			if(_cbUseBackColor.Checked == false)
			{
				_backColor.Enabled = false;
				// Clearing box 2 as well runs its handler, which turns off editor 2 and the
				// gradient selector.
				_cbUseBackColor1.Checked = false;
			}
			else
			{
				_backColor.Enabled = true;
				_cbUseBackColor1.Enabled = true;
				_backColor1.Enabled = false;
			}
			_backColor_EditValueChanged(null, null);
		}

		/// <summary>
		/// Switches editor 2 and the gradient selector together, since the gradient runs between
		/// the two colors, then recomputes the second color directly.
		/// </summary>
		private void _cbUseBackColor1_CheckedChanged(object sender, System.EventArgs e)
		{
			if(_cbUseBackColor1.Checked == false)
			{
				_backColor1.Enabled = false;
				_cbGradientMode.Enabled = false;
			}
			else
			{
				_backColor1.Enabled = true;
				_cbGradientMode.Enabled = true;
			}
			_backColor1_EditValueChanged(null, null);
		}

		/// <summary>
		/// Runs when the hosting form closes. It raises the color event at most once per close, and
		/// only if a color edit or reset happened. The close is never cancelled here.
		/// </summary>
		private void ParentForm_Closing(object sender, CancelEventArgs e)
		{
			if(_bUserColorChanged == true)
			{
				MainSettings.Instance.FireUserColorChangedEvent();
			}
		}

		private void _ceAutoSave_CheckedChanged(object sender, System.EventArgs e)
		{
			MainSettings.Instance.AutoSaveSettings = _ceAutoSave.Checked;
		}

		private void _ceWarningImportON_CheckedChanged(object sender, System.EventArgs e)
		{
			MainSettings.Instance.WarningImportON = _ceWarningImportON.Checked;
		}

		/// <summary>
		/// The value is stored on every change, including the one Load makes; the notice box
		/// appears only for changes made after loading.
		/// </summary>
		private void _ceUseOldStyle_CheckedChanged(object sender, System.EventArgs e)
		{
			MainSettings.Instance.UseOldStyle = _ceUseOldStyle.Checked;
			if(_bLoad == false)
			{
                XtraMessageBox.Show(ResourceStrings.Instance.MSG_NEED_REBOOT,
                    ResourceStrings.Instance.MSG_WARNING, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		private void btClose_Click(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Asks a Yes/No question first; only Yes raises the workspace reset event, and No leaves
		/// everything as it was.
		/// </summary>
		private void _btnSetDefaultWS_Click(object sender, System.EventArgs e)
		{
			if (XtraMessageBox.Show(ResourceStrings.Instance.MSG_RESET_WS_SETTINGS,
					ResourceStrings.Instance.MSG_WARNING, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
			{
				MainSettings.Instance.FireResetWSEvent();
			}
		}

        /// <summary>
        /// Reads _radNewStyle rather than the sender, so the result is the same whichever button
        /// triggered the event. For example, when the user clicks the new-style button,
        /// _radOldStyle is unchecked, this handler runs with _radNewStyle checked, and NewStyle is
        /// stored. During load nothing is written.
        /// </summary>
        private void _radOldStyle_CheckedChanged(object sender, EventArgs e)
        {
            if (_bLoad == false)
            {
                if (_radNewStyle.Checked == true)
                {
                    MainSettings.Instance.CurrentOrderListStyle = MainSettings.OrderListStyle.NewStyle;
                }
                else
                {
                    MainSettings.Instance.CurrentOrderListStyle = MainSettings.OrderListStyle.OldStyle;
                }
            }
        }

	}
}
