#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

#endregion

namespace CommonLib
{
    public partial class OrderForm : XtraForm
    {
        /// <summary>
        /// Price and quantity editors share one EditValueChanging handler; money collateral and
        /// _cbIsMM start checked, and most other settings come from resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrderForm));
            this._btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this._btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._tickerLookUpEdit = new DevExpress.XtraEditors.LookUpEdit();
            this._lvlP = new System.Windows.Forms.Label();
            this._clientLookUpEdit = new DevExpress.XtraEditors.LookUpEdit();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this._cbOrderType = new DevExpress.XtraEditors.ComboBoxEdit();
            this._txtPrice = new DevExpress.XtraEditors.CalcEdit();
            this._txtCol = new DevExpress.XtraEditors.CalcEdit();
            this._btnBuySell = new DevExpress.XtraEditors.SimpleButton();
            this._cbSetDefaultClient = new DevExpress.XtraEditors.CheckEdit();
            this._richStatus = new DevExpress.XtraEditors.MemoEdit();
            this._spinCol = new DevExpress.XtraEditors.SpinEdit();
            this._spinPrice = new DevExpress.XtraEditors.SpinEdit();
            this._panel = new DevExpress.XtraEditors.PanelControl();
            this._clientBrokerLookUp = new DevExpress.XtraEditors.LookUpEdit();
            this._tbClientBrokerRegCode = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this._tbClientRegNumber = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this._teCurrency = new DevExpress.XtraEditors.TextEdit();
            this.label10 = new System.Windows.Forms.Label();
            this._teUnitDescr = new DevExpress.XtraEditors.TextEdit();
            this.label9 = new System.Windows.Forms.Label();
            this._sectionLookUpEdit = new DevExpress.XtraEditors.LookUpEdit();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this._tbAddrClientRegNumber = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this._cbAddr = new System.Windows.Forms.RadioButton();
            this._rbMarketOrder = new System.Windows.Forms.RadioButton();
            this._addrClientLookUpEdit = new DevExpress.XtraEditors.LookUpEdit();
            this._ceAddrDeal = new System.Windows.Forms.RadioButton();
            this._rbTovarGO = new System.Windows.Forms.RadioButton();
            this._rbMoneyGO = new System.Windows.Forms.RadioButton();
            this._spinColPrice = new DevExpress.XtraEditors.SpinEdit();
            this._calcPriceInLot = new DevExpress.XtraEditors.CalcEdit();
            this.label1 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this._spinColLot = new DevExpress.XtraEditors.SpinEdit();
            this._calcColInLot = new DevExpress.XtraEditors.CalcEdit();
            this._userLookUpEdit = new DevExpress.XtraEditors.LookUpEdit();
            this.label7 = new System.Windows.Forms.Label();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this._dtDelayAddrOrder = new System.Windows.Forms.DateTimePicker();
            this._ceDelayAddrOrder = new DevExpress.XtraEditors.CheckEdit();
            this._cbIsMM = new System.Windows.Forms.CheckBox();
            this._ceByMarket = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this._tickerLookUpEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientLookUpEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbOrderType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtPrice.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtCol.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbSetDefaultClient.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._richStatus.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._spinCol.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._spinPrice.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._panel)).BeginInit();
            this._panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._clientBrokerLookUp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._teCurrency.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._teUnitDescr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._sectionLookUpEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._addrClientLookUpEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._spinColPrice.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._calcPriceInLot.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._spinColLot.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._calcColInLot.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._userLookUpEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._ceDelayAddrOrder.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceByMarket.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // _btnCancel
            // 
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // _btnOK
            // 
            resources.ApplyResources(this._btnOK, "_btnOK");
            this._btnOK.Name = "_btnOK";
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Name = "label2";
            // 
            // _tickerLookUpEdit
            // 
            resources.ApplyResources(this._tickerLookUpEdit, "_tickerLookUpEdit");
            this._tickerLookUpEdit.Name = "_tickerLookUpEdit";
            this._tickerLookUpEdit.Properties.AccessibleDescription = resources.GetString("_tickerLookUpEdit.Properties.AccessibleDescription");
            this._tickerLookUpEdit.Properties.AccessibleName = resources.GetString("_tickerLookUpEdit.Properties.AccessibleName");
            this._tickerLookUpEdit.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_tickerLookUpEdit.Properties.AppearanceDisabled.FontSizeDelta")));
            this._tickerLookUpEdit.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_tickerLookUpEdit.Properties.AppearanceDisabled.FontStyleDelta")));
            this._tickerLookUpEdit.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_tickerLookUpEdit.Properties.AppearanceDisabled.ForeColor")));
            this._tickerLookUpEdit.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_tickerLookUpEdit.Properties.AppearanceDisabled.GradientMode")));
            this._tickerLookUpEdit.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_tickerLookUpEdit.Properties.AppearanceDisabled.Image")));
            this._tickerLookUpEdit.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._tickerLookUpEdit.Properties.AutoHeight = ((bool)(resources.GetObject("_tickerLookUpEdit.Properties.AutoHeight")));
            this._tickerLookUpEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_tickerLookUpEdit.Properties.Buttons"))))});
            this._tickerLookUpEdit.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("_tickerLookUpEdit.Properties.Columns"), resources.GetString("_tickerLookUpEdit.Properties.Columns1"))});
            this._tickerLookUpEdit.Properties.DisplayMember = "name";
            this._tickerLookUpEdit.Properties.NullText = resources.GetString("_tickerLookUpEdit.Properties.NullText");
            this._tickerLookUpEdit.Properties.NullValuePrompt = resources.GetString("_tickerLookUpEdit.Properties.NullValuePrompt");
            this._tickerLookUpEdit.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_tickerLookUpEdit.Properties.NullValuePromptShowForEmptyValue")));
            this._tickerLookUpEdit.Properties.ValueMember = "id";
            this._tickerLookUpEdit.EditValueChanged += new System.EventHandler(this._tickerLookUpEdit_EditValueChanged);
            // 
            // _lvlP
            // 
            resources.ApplyResources(this._lvlP, "_lvlP");
            this._lvlP.BackColor = System.Drawing.Color.Transparent;
            this._lvlP.Name = "_lvlP";
            // 
            // _clientLookUpEdit
            // 
            resources.ApplyResources(this._clientLookUpEdit, "_clientLookUpEdit");
            this._clientLookUpEdit.Name = "_clientLookUpEdit";
            this._clientLookUpEdit.Properties.AccessibleDescription = resources.GetString("_clientLookUpEdit.Properties.AccessibleDescription");
            this._clientLookUpEdit.Properties.AccessibleName = resources.GetString("_clientLookUpEdit.Properties.AccessibleName");
            this._clientLookUpEdit.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_clientLookUpEdit.Properties.AppearanceDisabled.FontSizeDelta")));
            this._clientLookUpEdit.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_clientLookUpEdit.Properties.AppearanceDisabled.FontStyleDelta")));
            this._clientLookUpEdit.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_clientLookUpEdit.Properties.AppearanceDisabled.ForeColor")));
            this._clientLookUpEdit.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_clientLookUpEdit.Properties.AppearanceDisabled.GradientMode")));
            this._clientLookUpEdit.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_clientLookUpEdit.Properties.AppearanceDisabled.Image")));
            this._clientLookUpEdit.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._clientLookUpEdit.Properties.AutoHeight = ((bool)(resources.GetObject("_clientLookUpEdit.Properties.AutoHeight")));
            this._clientLookUpEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_clientLookUpEdit.Properties.Buttons"))))});
            this._clientLookUpEdit.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("_clientLookUpEdit.Properties.Columns"), resources.GetString("_clientLookUpEdit.Properties.Columns1"), ((int)(resources.GetObject("_clientLookUpEdit.Properties.Columns2"))), ((DevExpress.Utils.FormatType)(resources.GetObject("_clientLookUpEdit.Properties.Columns3"))), resources.GetString("_clientLookUpEdit.Properties.Columns4"), ((bool)(resources.GetObject("_clientLookUpEdit.Properties.Columns5"))), ((DevExpress.Utils.HorzAlignment)(resources.GetObject("_clientLookUpEdit.Properties.Columns6"))), ((DevExpress.Data.ColumnSortOrder)(resources.GetObject("_clientLookUpEdit.Properties.Columns7")))),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("_clientLookUpEdit.Properties.Columns8"), resources.GetString("_clientLookUpEdit.Properties.Columns9"))});
            this._clientLookUpEdit.Properties.DisplayMember = "name";
            this._clientLookUpEdit.Properties.NullText = resources.GetString("_clientLookUpEdit.Properties.NullText");
            this._clientLookUpEdit.Properties.NullValuePrompt = resources.GetString("_clientLookUpEdit.Properties.NullValuePrompt");
            this._clientLookUpEdit.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_clientLookUpEdit.Properties.NullValuePromptShowForEmptyValue")));
            this._clientLookUpEdit.Properties.ValueMember = "id";
            this._clientLookUpEdit.Properties.EditValueChanged += new System.EventHandler(this._clientLookUpEdit_Properties_EditValueChanged);
            this._clientLookUpEdit.EditValueChanged += new System.EventHandler(this._clientLookUpEdit_EditValueChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Name = "label6";
            // 
            // _cbOrderType
            // 
            resources.ApplyResources(this._cbOrderType, "_cbOrderType");
            this._cbOrderType.Name = "_cbOrderType";
            this._cbOrderType.Properties.AccessibleDescription = resources.GetString("_cbOrderType.Properties.AccessibleDescription");
            this._cbOrderType.Properties.AccessibleName = resources.GetString("_cbOrderType.Properties.AccessibleName");
            this._cbOrderType.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_cbOrderType.Properties.AppearanceDisabled.FontSizeDelta")));
            this._cbOrderType.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_cbOrderType.Properties.AppearanceDisabled.FontStyleDelta")));
            this._cbOrderType.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_cbOrderType.Properties.AppearanceDisabled.ForeColor")));
            this._cbOrderType.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_cbOrderType.Properties.AppearanceDisabled.GradientMode")));
            this._cbOrderType.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_cbOrderType.Properties.AppearanceDisabled.Image")));
            this._cbOrderType.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._cbOrderType.Properties.AutoHeight = ((bool)(resources.GetObject("_cbOrderType.Properties.AutoHeight")));
            this._cbOrderType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_cbOrderType.Properties.Buttons"))))});
            this._cbOrderType.Properties.NullValuePrompt = resources.GetString("_cbOrderType.Properties.NullValuePrompt");
            this._cbOrderType.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_cbOrderType.Properties.NullValuePromptShowForEmptyValue")));
            this._cbOrderType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // _txtPrice
            // 
            resources.ApplyResources(this._txtPrice, "_txtPrice");
            this._txtPrice.Name = "_txtPrice";
            this._txtPrice.Properties.AccessibleDescription = resources.GetString("_txtPrice.Properties.AccessibleDescription");
            this._txtPrice.Properties.AccessibleName = resources.GetString("_txtPrice.Properties.AccessibleName");
            this._txtPrice.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_txtPrice.Properties.AppearanceDisabled.FontSizeDelta")));
            this._txtPrice.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_txtPrice.Properties.AppearanceDisabled.FontStyleDelta")));
            this._txtPrice.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_txtPrice.Properties.AppearanceDisabled.ForeColor")));
            this._txtPrice.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_txtPrice.Properties.AppearanceDisabled.GradientMode")));
            this._txtPrice.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_txtPrice.Properties.AppearanceDisabled.Image")));
            this._txtPrice.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._txtPrice.Properties.AutoHeight = ((bool)(resources.GetObject("_txtPrice.Properties.AutoHeight")));
            this._txtPrice.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_txtPrice.Properties.Mask.AutoComplete")));
            this._txtPrice.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_txtPrice.Properties.Mask.BeepOnError")));
            this._txtPrice.Properties.Mask.EditMask = resources.GetString("_txtPrice.Properties.Mask.EditMask");
            this._txtPrice.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_txtPrice.Properties.Mask.IgnoreMaskBlank")));
            this._txtPrice.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_txtPrice.Properties.Mask.MaskType")));
            this._txtPrice.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_txtPrice.Properties.Mask.PlaceHolder")));
            this._txtPrice.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_txtPrice.Properties.Mask.SaveLiteral")));
            this._txtPrice.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_txtPrice.Properties.Mask.ShowPlaceHolders")));
            this._txtPrice.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_txtPrice.Properties.Mask.UseMaskAsDisplayFormat")));
            this._txtPrice.Properties.NullValuePrompt = resources.GetString("_txtPrice.Properties.NullValuePrompt");
            this._txtPrice.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_txtPrice.Properties.NullValuePromptShowForEmptyValue")));
            this._txtPrice.Properties.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
            this._txtPrice.EditValueChanged += new System.EventHandler(this._txtPrice_EditValueChanged);
            this._txtPrice.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this._txtCol_EditValueChanging);
            // 
            // _txtCol
            // 
            resources.ApplyResources(this._txtCol, "_txtCol");
            this._txtCol.Name = "_txtCol";
            this._txtCol.Properties.AccessibleDescription = resources.GetString("_txtCol.Properties.AccessibleDescription");
            this._txtCol.Properties.AccessibleName = resources.GetString("_txtCol.Properties.AccessibleName");
            this._txtCol.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_txtCol.Properties.AppearanceDisabled.FontSizeDelta")));
            this._txtCol.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_txtCol.Properties.AppearanceDisabled.FontStyleDelta")));
            this._txtCol.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_txtCol.Properties.AppearanceDisabled.ForeColor")));
            this._txtCol.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_txtCol.Properties.AppearanceDisabled.GradientMode")));
            this._txtCol.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_txtCol.Properties.AppearanceDisabled.Image")));
            this._txtCol.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._txtCol.Properties.AutoHeight = ((bool)(resources.GetObject("_txtCol.Properties.AutoHeight")));
            this._txtCol.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_txtCol.Properties.Mask.AutoComplete")));
            this._txtCol.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_txtCol.Properties.Mask.BeepOnError")));
            this._txtCol.Properties.Mask.EditMask = resources.GetString("_txtCol.Properties.Mask.EditMask");
            this._txtCol.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_txtCol.Properties.Mask.IgnoreMaskBlank")));
            this._txtCol.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_txtCol.Properties.Mask.MaskType")));
            this._txtCol.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_txtCol.Properties.Mask.PlaceHolder")));
            this._txtCol.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_txtCol.Properties.Mask.SaveLiteral")));
            this._txtCol.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_txtCol.Properties.Mask.ShowPlaceHolders")));
            this._txtCol.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_txtCol.Properties.Mask.UseMaskAsDisplayFormat")));
            this._txtCol.Properties.NullValuePrompt = resources.GetString("_txtCol.Properties.NullValuePrompt");
            this._txtCol.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_txtCol.Properties.NullValuePromptShowForEmptyValue")));
            this._txtCol.Properties.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
            this._txtCol.EditValueChanged += new System.EventHandler(this._txtCol_EditValueChanged);
            this._txtCol.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this._txtCol_EditValueChanging);
            // 
            // _btnBuySell
            // 
            resources.ApplyResources(this._btnBuySell, "_btnBuySell");
            this._btnBuySell.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("_btnBuySell.Appearance.BackColor")));
            this._btnBuySell.Appearance.BackColor2 = ((System.Drawing.Color)(resources.GetObject("_btnBuySell.Appearance.BackColor2")));
            this._btnBuySell.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("_btnBuySell.Appearance.Font")));
            this._btnBuySell.Appearance.FontSizeDelta = ((int)(resources.GetObject("_btnBuySell.Appearance.FontSizeDelta")));
            this._btnBuySell.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_btnBuySell.Appearance.FontStyleDelta")));
            this._btnBuySell.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_btnBuySell.Appearance.GradientMode")));
            this._btnBuySell.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("_btnBuySell.Appearance.Image")));
            this._btnBuySell.Appearance.Options.UseBackColor = true;
            this._btnBuySell.Appearance.Options.UseFont = true;
            this._btnBuySell.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            this._btnBuySell.Name = "_btnBuySell";
            this._btnBuySell.Click += new System.EventHandler(this._btnBuySell_Click);
            // 
            // _cbSetDefaultClient
            // 
            resources.ApplyResources(this._cbSetDefaultClient, "_cbSetDefaultClient");
            this._cbSetDefaultClient.Name = "_cbSetDefaultClient";
            this._cbSetDefaultClient.Properties.AccessibleDescription = resources.GetString("_cbSetDefaultClient.Properties.AccessibleDescription");
            this._cbSetDefaultClient.Properties.AccessibleName = resources.GetString("_cbSetDefaultClient.Properties.AccessibleName");
            this._cbSetDefaultClient.Properties.AutoHeight = ((bool)(resources.GetObject("_cbSetDefaultClient.Properties.AutoHeight")));
            this._cbSetDefaultClient.Properties.Caption = resources.GetString("_cbSetDefaultClient.Properties.Caption");
            this._cbSetDefaultClient.Properties.DisplayValueChecked = resources.GetString("_cbSetDefaultClient.Properties.DisplayValueChecked");
            this._cbSetDefaultClient.Properties.DisplayValueGrayed = resources.GetString("_cbSetDefaultClient.Properties.DisplayValueGrayed");
            this._cbSetDefaultClient.Properties.DisplayValueUnchecked = resources.GetString("_cbSetDefaultClient.Properties.DisplayValueUnchecked");
            this._cbSetDefaultClient.CheckedChanged += new System.EventHandler(this._cbSetDefaultClient_CheckedChanged);
            // 
            // _richStatus
            // 
            resources.ApplyResources(this._richStatus, "_richStatus");
            this._richStatus.Name = "_richStatus";
            this._richStatus.Properties.AccessibleDescription = resources.GetString("_richStatus.Properties.AccessibleDescription");
            this._richStatus.Properties.AccessibleName = resources.GetString("_richStatus.Properties.AccessibleName");
            this._richStatus.Properties.NullValuePrompt = resources.GetString("_richStatus.Properties.NullValuePrompt");
            this._richStatus.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_richStatus.Properties.NullValuePromptShowForEmptyValue")));
            this._richStatus.Properties.ReadOnly = true;
            this._richStatus.TabStop = false;
            // 
            // _spinCol
            // 
            resources.ApplyResources(this._spinCol, "_spinCol");
            this._spinCol.Name = "_spinCol";
            this._spinCol.Properties.AccessibleDescription = resources.GetString("_spinCol.Properties.AccessibleDescription");
            this._spinCol.Properties.AccessibleName = resources.GetString("_spinCol.Properties.AccessibleName");
            this._spinCol.Properties.AutoHeight = ((bool)(resources.GetObject("_spinCol.Properties.AutoHeight")));
            this._spinCol.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._spinCol.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_spinCol.Properties.Mask.AutoComplete")));
            this._spinCol.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_spinCol.Properties.Mask.BeepOnError")));
            this._spinCol.Properties.Mask.EditMask = resources.GetString("_spinCol.Properties.Mask.EditMask");
            this._spinCol.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_spinCol.Properties.Mask.IgnoreMaskBlank")));
            this._spinCol.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_spinCol.Properties.Mask.MaskType")));
            this._spinCol.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_spinCol.Properties.Mask.PlaceHolder")));
            this._spinCol.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_spinCol.Properties.Mask.SaveLiteral")));
            this._spinCol.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_spinCol.Properties.Mask.ShowPlaceHolders")));
            this._spinCol.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_spinCol.Properties.Mask.UseMaskAsDisplayFormat")));
            this._spinCol.Properties.NullValuePrompt = resources.GetString("_spinCol.Properties.NullValuePrompt");
            this._spinCol.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_spinCol.Properties.NullValuePromptShowForEmptyValue")));
            this._spinCol.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._spinCol.Properties.Spin += new DevExpress.XtraEditors.Controls.SpinEventHandler(this._spinCol_Properties_Spin);
            // 
            // _spinPrice
            // 
            resources.ApplyResources(this._spinPrice, "_spinPrice");
            this._spinPrice.Name = "_spinPrice";
            this._spinPrice.Properties.AccessibleDescription = resources.GetString("_spinPrice.Properties.AccessibleDescription");
            this._spinPrice.Properties.AccessibleName = resources.GetString("_spinPrice.Properties.AccessibleName");
            this._spinPrice.Properties.AutoHeight = ((bool)(resources.GetObject("_spinPrice.Properties.AutoHeight")));
            this._spinPrice.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._spinPrice.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_spinPrice.Properties.Mask.AutoComplete")));
            this._spinPrice.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_spinPrice.Properties.Mask.BeepOnError")));
            this._spinPrice.Properties.Mask.EditMask = resources.GetString("_spinPrice.Properties.Mask.EditMask");
            this._spinPrice.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_spinPrice.Properties.Mask.IgnoreMaskBlank")));
            this._spinPrice.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_spinPrice.Properties.Mask.MaskType")));
            this._spinPrice.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_spinPrice.Properties.Mask.PlaceHolder")));
            this._spinPrice.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_spinPrice.Properties.Mask.SaveLiteral")));
            this._spinPrice.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_spinPrice.Properties.Mask.ShowPlaceHolders")));
            this._spinPrice.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_spinPrice.Properties.Mask.UseMaskAsDisplayFormat")));
            this._spinPrice.Properties.NullValuePrompt = resources.GetString("_spinPrice.Properties.NullValuePrompt");
            this._spinPrice.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_spinPrice.Properties.NullValuePromptShowForEmptyValue")));
            this._spinPrice.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._spinPrice.Properties.Spin += new DevExpress.XtraEditors.Controls.SpinEventHandler(this._spinPrice_Properties_Spin);
            // 
            // _panel
            // 
            resources.ApplyResources(this._panel, "_panel");
            this._panel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this._panel.Controls.Add(this._clientBrokerLookUp);
            this._panel.Controls.Add(this._tbClientBrokerRegCode);
            this._panel.Controls.Add(this.label14);
            this._panel.Controls.Add(this.label13);
            this._panel.Controls.Add(this._tbClientRegNumber);
            this._panel.Controls.Add(this.label11);
            this._panel.Controls.Add(this._teCurrency);
            this._panel.Controls.Add(this.label10);
            this._panel.Controls.Add(this._teUnitDescr);
            this._panel.Controls.Add(this.label9);
            this._panel.Controls.Add(this._sectionLookUpEdit);
            this._panel.Controls.Add(this.groupControl1);
            this._panel.Controls.Add(this._rbTovarGO);
            this._panel.Controls.Add(this._rbMoneyGO);
            this._panel.Controls.Add(this._spinColPrice);
            this._panel.Controls.Add(this._calcPriceInLot);
            this._panel.Controls.Add(this.label1);
            this._panel.Controls.Add(this.label8);
            this._panel.Controls.Add(this._spinColLot);
            this._panel.Controls.Add(this._calcColInLot);
            this._panel.Controls.Add(this.label2);
            this._panel.Controls.Add(this._userLookUpEdit);
            this._panel.Controls.Add(this.label7);
            this._panel.Controls.Add(this._spinPrice);
            this._panel.Controls.Add(this._btnBuySell);
            this._panel.Controls.Add(this._txtPrice);
            this._panel.Controls.Add(this.label3);
            this._panel.Controls.Add(this._tickerLookUpEdit);
            this._panel.Controls.Add(this._lvlP);
            this._panel.Controls.Add(this._clientLookUpEdit);
            this._panel.Controls.Add(this.label5);
            this._panel.Controls.Add(this.label6);
            this._panel.Controls.Add(this._spinCol);
            this._panel.Controls.Add(this._txtCol);
            this._panel.Controls.Add(this.label4);
            this._panel.Controls.Add(this._cbOrderType);
            this._panel.Name = "_panel";
            // 
            // _clientBrokerLookUp
            // 
            resources.ApplyResources(this._clientBrokerLookUp, "_clientBrokerLookUp");
            this._clientBrokerLookUp.Name = "_clientBrokerLookUp";
            this._clientBrokerLookUp.Properties.AccessibleDescription = resources.GetString("_clientBrokerLookUp.Properties.AccessibleDescription");
            this._clientBrokerLookUp.Properties.AccessibleName = resources.GetString("_clientBrokerLookUp.Properties.AccessibleName");
            this._clientBrokerLookUp.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_clientBrokerLookUp.Properties.AppearanceDisabled.FontSizeDelta")));
            this._clientBrokerLookUp.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_clientBrokerLookUp.Properties.AppearanceDisabled.FontStyleDelta")));
            this._clientBrokerLookUp.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_clientBrokerLookUp.Properties.AppearanceDisabled.ForeColor")));
            this._clientBrokerLookUp.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_clientBrokerLookUp.Properties.AppearanceDisabled.GradientMode")));
            this._clientBrokerLookUp.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_clientBrokerLookUp.Properties.AppearanceDisabled.Image")));
            this._clientBrokerLookUp.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._clientBrokerLookUp.Properties.AutoHeight = ((bool)(resources.GetObject("_clientBrokerLookUp.Properties.AutoHeight")));
            this._clientBrokerLookUp.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_clientBrokerLookUp.Properties.Buttons"))))});
            this._clientBrokerLookUp.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("_clientBrokerLookUp.Properties.Columns"), resources.GetString("_clientBrokerLookUp.Properties.Columns1"), ((int)(resources.GetObject("_clientBrokerLookUp.Properties.Columns2"))), ((DevExpress.Utils.FormatType)(resources.GetObject("_clientBrokerLookUp.Properties.Columns3"))), resources.GetString("_clientBrokerLookUp.Properties.Columns4"), ((bool)(resources.GetObject("_clientBrokerLookUp.Properties.Columns5"))), ((DevExpress.Utils.HorzAlignment)(resources.GetObject("_clientBrokerLookUp.Properties.Columns6"))), ((DevExpress.Data.ColumnSortOrder)(resources.GetObject("_clientBrokerLookUp.Properties.Columns7")))),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("_clientBrokerLookUp.Properties.Columns8"), resources.GetString("_clientBrokerLookUp.Properties.Columns9"))});
            this._clientBrokerLookUp.Properties.DisplayMember = "name";
            this._clientBrokerLookUp.Properties.NullText = resources.GetString("_clientBrokerLookUp.Properties.NullText");
            this._clientBrokerLookUp.Properties.NullValuePrompt = resources.GetString("_clientBrokerLookUp.Properties.NullValuePrompt");
            this._clientBrokerLookUp.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_clientBrokerLookUp.Properties.NullValuePromptShowForEmptyValue")));
            this._clientBrokerLookUp.Properties.ValueMember = "id";
            this._clientBrokerLookUp.Properties.EditValueChanged += new System.EventHandler(this._clientLookUpEdit_Properties_EditValueChanged);
            this._clientBrokerLookUp.EditValueChanged += new System.EventHandler(this._clientBrokerLookUp_EditValueChanged);
            // 
            // _tbClientBrokerRegCode
            // 
            resources.ApplyResources(this._tbClientBrokerRegCode, "_tbClientBrokerRegCode");
            this._tbClientBrokerRegCode.Name = "_tbClientBrokerRegCode";
            this._tbClientBrokerRegCode.ReadOnly = true;
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.BackColor = System.Drawing.Color.Transparent;
            this.label14.Name = "label14";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.BackColor = System.Drawing.Color.Transparent;
            this.label13.Name = "label13";
            // 
            // _tbClientRegNumber
            // 
            resources.ApplyResources(this._tbClientRegNumber, "_tbClientRegNumber");
            this._tbClientRegNumber.Name = "_tbClientRegNumber";
            this._tbClientRegNumber.ReadOnly = true;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.Name = "label11";
            // 
            // _teCurrency
            // 
            resources.ApplyResources(this._teCurrency, "_teCurrency");
            this._teCurrency.Name = "_teCurrency";
            this._teCurrency.Properties.AccessibleDescription = resources.GetString("_teCurrency.Properties.AccessibleDescription");
            this._teCurrency.Properties.AccessibleName = resources.GetString("_teCurrency.Properties.AccessibleName");
            this._teCurrency.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_teCurrency.Properties.AppearanceDisabled.FontSizeDelta")));
            this._teCurrency.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_teCurrency.Properties.AppearanceDisabled.FontStyleDelta")));
            this._teCurrency.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_teCurrency.Properties.AppearanceDisabled.ForeColor")));
            this._teCurrency.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_teCurrency.Properties.AppearanceDisabled.GradientMode")));
            this._teCurrency.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_teCurrency.Properties.AppearanceDisabled.Image")));
            this._teCurrency.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._teCurrency.Properties.AutoHeight = ((bool)(resources.GetObject("_teCurrency.Properties.AutoHeight")));
            this._teCurrency.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_teCurrency.Properties.Mask.AutoComplete")));
            this._teCurrency.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_teCurrency.Properties.Mask.BeepOnError")));
            this._teCurrency.Properties.Mask.EditMask = resources.GetString("_teCurrency.Properties.Mask.EditMask");
            this._teCurrency.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_teCurrency.Properties.Mask.IgnoreMaskBlank")));
            this._teCurrency.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_teCurrency.Properties.Mask.MaskType")));
            this._teCurrency.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_teCurrency.Properties.Mask.PlaceHolder")));
            this._teCurrency.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_teCurrency.Properties.Mask.SaveLiteral")));
            this._teCurrency.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_teCurrency.Properties.Mask.ShowPlaceHolders")));
            this._teCurrency.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_teCurrency.Properties.Mask.UseMaskAsDisplayFormat")));
            this._teCurrency.Properties.NullValuePrompt = resources.GetString("_teCurrency.Properties.NullValuePrompt");
            this._teCurrency.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_teCurrency.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Name = "label10";
            // 
            // _teUnitDescr
            // 
            resources.ApplyResources(this._teUnitDescr, "_teUnitDescr");
            this._teUnitDescr.Name = "_teUnitDescr";
            this._teUnitDescr.Properties.AccessibleDescription = resources.GetString("_teUnitDescr.Properties.AccessibleDescription");
            this._teUnitDescr.Properties.AccessibleName = resources.GetString("_teUnitDescr.Properties.AccessibleName");
            this._teUnitDescr.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_teUnitDescr.Properties.AppearanceDisabled.FontSizeDelta")));
            this._teUnitDescr.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_teUnitDescr.Properties.AppearanceDisabled.FontStyleDelta")));
            this._teUnitDescr.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_teUnitDescr.Properties.AppearanceDisabled.ForeColor")));
            this._teUnitDescr.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_teUnitDescr.Properties.AppearanceDisabled.GradientMode")));
            this._teUnitDescr.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_teUnitDescr.Properties.AppearanceDisabled.Image")));
            this._teUnitDescr.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._teUnitDescr.Properties.AutoHeight = ((bool)(resources.GetObject("_teUnitDescr.Properties.AutoHeight")));
            this._teUnitDescr.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_teUnitDescr.Properties.Mask.AutoComplete")));
            this._teUnitDescr.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_teUnitDescr.Properties.Mask.BeepOnError")));
            this._teUnitDescr.Properties.Mask.EditMask = resources.GetString("_teUnitDescr.Properties.Mask.EditMask");
            this._teUnitDescr.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_teUnitDescr.Properties.Mask.IgnoreMaskBlank")));
            this._teUnitDescr.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_teUnitDescr.Properties.Mask.MaskType")));
            this._teUnitDescr.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_teUnitDescr.Properties.Mask.PlaceHolder")));
            this._teUnitDescr.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_teUnitDescr.Properties.Mask.SaveLiteral")));
            this._teUnitDescr.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_teUnitDescr.Properties.Mask.ShowPlaceHolders")));
            this._teUnitDescr.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_teUnitDescr.Properties.Mask.UseMaskAsDisplayFormat")));
            this._teUnitDescr.Properties.NullValuePrompt = resources.GetString("_teUnitDescr.Properties.NullValuePrompt");
            this._teUnitDescr.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_teUnitDescr.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Name = "label9";
            // 
            // _sectionLookUpEdit
            // 
            resources.ApplyResources(this._sectionLookUpEdit, "_sectionLookUpEdit");
            this._sectionLookUpEdit.Name = "_sectionLookUpEdit";
            this._sectionLookUpEdit.Properties.AccessibleDescription = resources.GetString("_sectionLookUpEdit.Properties.AccessibleDescription");
            this._sectionLookUpEdit.Properties.AccessibleName = resources.GetString("_sectionLookUpEdit.Properties.AccessibleName");
            this._sectionLookUpEdit.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_sectionLookUpEdit.Properties.AppearanceDisabled.FontSizeDelta")));
            this._sectionLookUpEdit.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_sectionLookUpEdit.Properties.AppearanceDisabled.FontStyleDelta")));
            this._sectionLookUpEdit.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_sectionLookUpEdit.Properties.AppearanceDisabled.ForeColor")));
            this._sectionLookUpEdit.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_sectionLookUpEdit.Properties.AppearanceDisabled.GradientMode")));
            this._sectionLookUpEdit.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_sectionLookUpEdit.Properties.AppearanceDisabled.Image")));
            this._sectionLookUpEdit.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._sectionLookUpEdit.Properties.AutoHeight = ((bool)(resources.GetObject("_sectionLookUpEdit.Properties.AutoHeight")));
            this._sectionLookUpEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_sectionLookUpEdit.Properties.Buttons"))))});
            this._sectionLookUpEdit.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("_sectionLookUpEdit.Properties.Columns"), resources.GetString("_sectionLookUpEdit.Properties.Columns1"))});
            this._sectionLookUpEdit.Properties.DisplayMember = "name";
            this._sectionLookUpEdit.Properties.NullText = resources.GetString("_sectionLookUpEdit.Properties.NullText");
            this._sectionLookUpEdit.Properties.NullValuePrompt = resources.GetString("_sectionLookUpEdit.Properties.NullValuePrompt");
            this._sectionLookUpEdit.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_sectionLookUpEdit.Properties.NullValuePromptShowForEmptyValue")));
            this._sectionLookUpEdit.Properties.ValueMember = "id";
            this._sectionLookUpEdit.EditValueChanged += new System.EventHandler(this._sectionLookUpEdit_EditValueChanged);
            // 
            // groupControl1
            // 
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.Controls.Add(this._tbAddrClientRegNumber);
            this.groupControl1.Controls.Add(this.label12);
            this.groupControl1.Controls.Add(this._cbAddr);
            this.groupControl1.Controls.Add(this._cbSetDefaultClient);
            this.groupControl1.Controls.Add(this._rbMarketOrder);
            this.groupControl1.Controls.Add(this._addrClientLookUpEdit);
            this.groupControl1.Controls.Add(this._ceAddrDeal);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.ShowCaption = false;
            // 
            // _tbAddrClientRegNumber
            // 
            resources.ApplyResources(this._tbAddrClientRegNumber, "_tbAddrClientRegNumber");
            this._tbAddrClientRegNumber.Name = "_tbAddrClientRegNumber";
            this._tbAddrClientRegNumber.ReadOnly = true;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.Name = "label12";
            // 
            // _cbAddr
            // 
            resources.ApplyResources(this._cbAddr, "_cbAddr");
            this._cbAddr.BackColor = System.Drawing.Color.Transparent;
            this._cbAddr.Name = "_cbAddr";
            this._cbAddr.UseVisualStyleBackColor = false;
            this._cbAddr.CheckedChanged += new System.EventHandler(this._cbAddr_CheckedChanged);
            // 
            // _rbMarketOrder
            // 
            resources.ApplyResources(this._rbMarketOrder, "_rbMarketOrder");
            this._rbMarketOrder.BackColor = System.Drawing.Color.Transparent;
            this._rbMarketOrder.Name = "_rbMarketOrder";
            this._rbMarketOrder.UseVisualStyleBackColor = false;
            this._rbMarketOrder.CheckedChanged += new System.EventHandler(this._cbAddr_CheckedChanged);
            // 
            // _addrClientLookUpEdit
            // 
            resources.ApplyResources(this._addrClientLookUpEdit, "_addrClientLookUpEdit");
            this._addrClientLookUpEdit.Name = "_addrClientLookUpEdit";
            this._addrClientLookUpEdit.Properties.AccessibleDescription = resources.GetString("_addrClientLookUpEdit.Properties.AccessibleDescription");
            this._addrClientLookUpEdit.Properties.AccessibleName = resources.GetString("_addrClientLookUpEdit.Properties.AccessibleName");
            this._addrClientLookUpEdit.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_addrClientLookUpEdit.Properties.AppearanceDisabled.FontSizeDelta")));
            this._addrClientLookUpEdit.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_addrClientLookUpEdit.Properties.AppearanceDisabled.FontStyleDelta")));
            this._addrClientLookUpEdit.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_addrClientLookUpEdit.Properties.AppearanceDisabled.ForeColor")));
            this._addrClientLookUpEdit.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_addrClientLookUpEdit.Properties.AppearanceDisabled.GradientMode")));
            this._addrClientLookUpEdit.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_addrClientLookUpEdit.Properties.AppearanceDisabled.Image")));
            this._addrClientLookUpEdit.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._addrClientLookUpEdit.Properties.AutoHeight = ((bool)(resources.GetObject("_addrClientLookUpEdit.Properties.AutoHeight")));
            this._addrClientLookUpEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_addrClientLookUpEdit.Properties.Buttons"))))});
            this._addrClientLookUpEdit.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("_addrClientLookUpEdit.Properties.Columns"), resources.GetString("_addrClientLookUpEdit.Properties.Columns1"), ((int)(resources.GetObject("_addrClientLookUpEdit.Properties.Columns2"))), ((DevExpress.Utils.FormatType)(resources.GetObject("_addrClientLookUpEdit.Properties.Columns3"))), resources.GetString("_addrClientLookUpEdit.Properties.Columns4"), ((bool)(resources.GetObject("_addrClientLookUpEdit.Properties.Columns5"))), ((DevExpress.Utils.HorzAlignment)(resources.GetObject("_addrClientLookUpEdit.Properties.Columns6"))), ((DevExpress.Data.ColumnSortOrder)(resources.GetObject("_addrClientLookUpEdit.Properties.Columns7")))),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("_addrClientLookUpEdit.Properties.Columns8"), resources.GetString("_addrClientLookUpEdit.Properties.Columns9"))});
            this._addrClientLookUpEdit.Properties.DisplayMember = "name";
            this._addrClientLookUpEdit.Properties.NullText = resources.GetString("_addrClientLookUpEdit.Properties.NullText");
            this._addrClientLookUpEdit.Properties.NullValuePrompt = resources.GetString("_addrClientLookUpEdit.Properties.NullValuePrompt");
            this._addrClientLookUpEdit.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_addrClientLookUpEdit.Properties.NullValuePromptShowForEmptyValue")));
            this._addrClientLookUpEdit.Properties.ValueMember = "id";
            this._addrClientLookUpEdit.EditValueChanged += new System.EventHandler(this._addrClientLookUpEdit_EditValueChanged);
            // 
            // _ceAddrDeal
            // 
            resources.ApplyResources(this._ceAddrDeal, "_ceAddrDeal");
            this._ceAddrDeal.BackColor = System.Drawing.Color.Transparent;
            this._ceAddrDeal.Name = "_ceAddrDeal";
            this._ceAddrDeal.UseVisualStyleBackColor = false;
            this._ceAddrDeal.CheckedChanged += new System.EventHandler(this._ceAddrDeal_CheckedChanged);
            // 
            // _rbTovarGO
            // 
            resources.ApplyResources(this._rbTovarGO, "_rbTovarGO");
            this._rbTovarGO.BackColor = System.Drawing.Color.Transparent;
            this._rbTovarGO.Name = "_rbTovarGO";
            this._rbTovarGO.UseVisualStyleBackColor = false;
            // 
            // _rbMoneyGO
            // 
            resources.ApplyResources(this._rbMoneyGO, "_rbMoneyGO");
            this._rbMoneyGO.BackColor = System.Drawing.Color.Transparent;
            this._rbMoneyGO.Checked = true;
            this._rbMoneyGO.Name = "_rbMoneyGO";
            this._rbMoneyGO.TabStop = true;
            this._rbMoneyGO.UseVisualStyleBackColor = false;
            // 
            // _spinColPrice
            // 
            resources.ApplyResources(this._spinColPrice, "_spinColPrice");
            this._spinColPrice.Name = "_spinColPrice";
            this._spinColPrice.Properties.AccessibleDescription = resources.GetString("_spinColPrice.Properties.AccessibleDescription");
            this._spinColPrice.Properties.AccessibleName = resources.GetString("_spinColPrice.Properties.AccessibleName");
            this._spinColPrice.Properties.AutoHeight = ((bool)(resources.GetObject("_spinColPrice.Properties.AutoHeight")));
            this._spinColPrice.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._spinColPrice.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_spinColPrice.Properties.Mask.AutoComplete")));
            this._spinColPrice.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_spinColPrice.Properties.Mask.BeepOnError")));
            this._spinColPrice.Properties.Mask.EditMask = resources.GetString("_spinColPrice.Properties.Mask.EditMask");
            this._spinColPrice.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_spinColPrice.Properties.Mask.IgnoreMaskBlank")));
            this._spinColPrice.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_spinColPrice.Properties.Mask.MaskType")));
            this._spinColPrice.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_spinColPrice.Properties.Mask.PlaceHolder")));
            this._spinColPrice.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_spinColPrice.Properties.Mask.SaveLiteral")));
            this._spinColPrice.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_spinColPrice.Properties.Mask.ShowPlaceHolders")));
            this._spinColPrice.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_spinColPrice.Properties.Mask.UseMaskAsDisplayFormat")));
            this._spinColPrice.Properties.NullValuePrompt = resources.GetString("_spinColPrice.Properties.NullValuePrompt");
            this._spinColPrice.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_spinColPrice.Properties.NullValuePromptShowForEmptyValue")));
            this._spinColPrice.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._spinColPrice.Properties.Spin += new DevExpress.XtraEditors.Controls.SpinEventHandler(this._spinPrice_Properties_Spin);
            // 
            // _calcPriceInLot
            // 
            resources.ApplyResources(this._calcPriceInLot, "_calcPriceInLot");
            this._calcPriceInLot.Name = "_calcPriceInLot";
            this._calcPriceInLot.Properties.AccessibleDescription = resources.GetString("_calcPriceInLot.Properties.AccessibleDescription");
            this._calcPriceInLot.Properties.AccessibleName = resources.GetString("_calcPriceInLot.Properties.AccessibleName");
            this._calcPriceInLot.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_calcPriceInLot.Properties.AppearanceDisabled.FontSizeDelta")));
            this._calcPriceInLot.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_calcPriceInLot.Properties.AppearanceDisabled.FontStyleDelta")));
            this._calcPriceInLot.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_calcPriceInLot.Properties.AppearanceDisabled.ForeColor")));
            this._calcPriceInLot.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_calcPriceInLot.Properties.AppearanceDisabled.GradientMode")));
            this._calcPriceInLot.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_calcPriceInLot.Properties.AppearanceDisabled.Image")));
            this._calcPriceInLot.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._calcPriceInLot.Properties.AutoHeight = ((bool)(resources.GetObject("_calcPriceInLot.Properties.AutoHeight")));
            this._calcPriceInLot.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_calcPriceInLot.Properties.Mask.AutoComplete")));
            this._calcPriceInLot.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_calcPriceInLot.Properties.Mask.BeepOnError")));
            this._calcPriceInLot.Properties.Mask.EditMask = resources.GetString("_calcPriceInLot.Properties.Mask.EditMask");
            this._calcPriceInLot.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_calcPriceInLot.Properties.Mask.IgnoreMaskBlank")));
            this._calcPriceInLot.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_calcPriceInLot.Properties.Mask.MaskType")));
            this._calcPriceInLot.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_calcPriceInLot.Properties.Mask.PlaceHolder")));
            this._calcPriceInLot.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_calcPriceInLot.Properties.Mask.SaveLiteral")));
            this._calcPriceInLot.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_calcPriceInLot.Properties.Mask.ShowPlaceHolders")));
            this._calcPriceInLot.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_calcPriceInLot.Properties.Mask.UseMaskAsDisplayFormat")));
            this._calcPriceInLot.Properties.NullValuePrompt = resources.GetString("_calcPriceInLot.Properties.NullValuePrompt");
            this._calcPriceInLot.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_calcPriceInLot.Properties.NullValuePromptShowForEmptyValue")));
            this._calcPriceInLot.Properties.ReadOnly = true;
            this._calcPriceInLot.Properties.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Name = "label8";
            // 
            // _spinColLot
            // 
            resources.ApplyResources(this._spinColLot, "_spinColLot");
            this._spinColLot.Name = "_spinColLot";
            this._spinColLot.Properties.AccessibleDescription = resources.GetString("_spinColLot.Properties.AccessibleDescription");
            this._spinColLot.Properties.AccessibleName = resources.GetString("_spinColLot.Properties.AccessibleName");
            this._spinColLot.Properties.AutoHeight = ((bool)(resources.GetObject("_spinColLot.Properties.AutoHeight")));
            this._spinColLot.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._spinColLot.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_spinColLot.Properties.Mask.AutoComplete")));
            this._spinColLot.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_spinColLot.Properties.Mask.BeepOnError")));
            this._spinColLot.Properties.Mask.EditMask = resources.GetString("_spinColLot.Properties.Mask.EditMask");
            this._spinColLot.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_spinColLot.Properties.Mask.IgnoreMaskBlank")));
            this._spinColLot.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_spinColLot.Properties.Mask.MaskType")));
            this._spinColLot.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_spinColLot.Properties.Mask.PlaceHolder")));
            this._spinColLot.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_spinColLot.Properties.Mask.SaveLiteral")));
            this._spinColLot.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_spinColLot.Properties.Mask.ShowPlaceHolders")));
            this._spinColLot.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_spinColLot.Properties.Mask.UseMaskAsDisplayFormat")));
            this._spinColLot.Properties.NullValuePrompt = resources.GetString("_spinColLot.Properties.NullValuePrompt");
            this._spinColLot.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_spinColLot.Properties.NullValuePromptShowForEmptyValue")));
            this._spinColLot.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._spinColLot.Properties.Spin += new DevExpress.XtraEditors.Controls.SpinEventHandler(this.spinEdit2_Properties_Spin);
            // 
            // _calcColInLot
            // 
            resources.ApplyResources(this._calcColInLot, "_calcColInLot");
            this._calcColInLot.Name = "_calcColInLot";
            this._calcColInLot.Properties.AccessibleDescription = resources.GetString("_calcColInLot.Properties.AccessibleDescription");
            this._calcColInLot.Properties.AccessibleName = resources.GetString("_calcColInLot.Properties.AccessibleName");
            this._calcColInLot.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_calcColInLot.Properties.AppearanceDisabled.FontSizeDelta")));
            this._calcColInLot.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_calcColInLot.Properties.AppearanceDisabled.FontStyleDelta")));
            this._calcColInLot.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_calcColInLot.Properties.AppearanceDisabled.ForeColor")));
            this._calcColInLot.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_calcColInLot.Properties.AppearanceDisabled.GradientMode")));
            this._calcColInLot.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_calcColInLot.Properties.AppearanceDisabled.Image")));
            this._calcColInLot.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._calcColInLot.Properties.AutoHeight = ((bool)(resources.GetObject("_calcColInLot.Properties.AutoHeight")));
            this._calcColInLot.Properties.DisplayFormat.FormatString = "d";
            this._calcColInLot.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this._calcColInLot.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("_calcColInLot.Properties.Mask.AutoComplete")));
            this._calcColInLot.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("_calcColInLot.Properties.Mask.BeepOnError")));
            this._calcColInLot.Properties.Mask.EditMask = resources.GetString("_calcColInLot.Properties.Mask.EditMask");
            this._calcColInLot.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("_calcColInLot.Properties.Mask.IgnoreMaskBlank")));
            this._calcColInLot.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("_calcColInLot.Properties.Mask.MaskType")));
            this._calcColInLot.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("_calcColInLot.Properties.Mask.PlaceHolder")));
            this._calcColInLot.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("_calcColInLot.Properties.Mask.SaveLiteral")));
            this._calcColInLot.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("_calcColInLot.Properties.Mask.ShowPlaceHolders")));
            this._calcColInLot.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("_calcColInLot.Properties.Mask.UseMaskAsDisplayFormat")));
            this._calcColInLot.Properties.NullValuePrompt = resources.GetString("_calcColInLot.Properties.NullValuePrompt");
            this._calcColInLot.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_calcColInLot.Properties.NullValuePromptShowForEmptyValue")));
            this._calcColInLot.Properties.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
            this._calcColInLot.EditValueChanged += new System.EventHandler(this._calcColInLot_EditValueChanged);
            // 
            // _userLookUpEdit
            // 
            resources.ApplyResources(this._userLookUpEdit, "_userLookUpEdit");
            this._userLookUpEdit.Name = "_userLookUpEdit";
            this._userLookUpEdit.Properties.AccessibleDescription = resources.GetString("_userLookUpEdit.Properties.AccessibleDescription");
            this._userLookUpEdit.Properties.AccessibleName = resources.GetString("_userLookUpEdit.Properties.AccessibleName");
            this._userLookUpEdit.Properties.AppearanceDisabled.FontSizeDelta = ((int)(resources.GetObject("_userLookUpEdit.Properties.AppearanceDisabled.FontSizeDelta")));
            this._userLookUpEdit.Properties.AppearanceDisabled.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_userLookUpEdit.Properties.AppearanceDisabled.FontStyleDelta")));
            this._userLookUpEdit.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_userLookUpEdit.Properties.AppearanceDisabled.ForeColor")));
            this._userLookUpEdit.Properties.AppearanceDisabled.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_userLookUpEdit.Properties.AppearanceDisabled.GradientMode")));
            this._userLookUpEdit.Properties.AppearanceDisabled.Image = ((System.Drawing.Image)(resources.GetObject("_userLookUpEdit.Properties.AppearanceDisabled.Image")));
            this._userLookUpEdit.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._userLookUpEdit.Properties.AutoHeight = ((bool)(resources.GetObject("_userLookUpEdit.Properties.AutoHeight")));
            this._userLookUpEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("_userLookUpEdit.Properties.Buttons"))))});
            this._userLookUpEdit.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("_userLookUpEdit.Properties.Columns"), resources.GetString("_userLookUpEdit.Properties.Columns1")),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("_userLookUpEdit.Properties.Columns2"), resources.GetString("_userLookUpEdit.Properties.Columns3"))});
            this._userLookUpEdit.Properties.DisplayMember = "login";
            this._userLookUpEdit.Properties.NullText = resources.GetString("_userLookUpEdit.Properties.NullText");
            this._userLookUpEdit.Properties.NullValuePrompt = resources.GetString("_userLookUpEdit.Properties.NullValuePrompt");
            this._userLookUpEdit.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("_userLookUpEdit.Properties.NullValuePromptShowForEmptyValue")));
            this._userLookUpEdit.Properties.ValueMember = "id";
            this._userLookUpEdit.EditValueChanged += new System.EventHandler(this._userLookUpEdit_EditValueChanged);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Name = "label7";
            // 
            // panelControl1
            // 
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this._dtDelayAddrOrder);
            this.panelControl1.Controls.Add(this._ceDelayAddrOrder);
            this.panelControl1.Controls.Add(this._cbIsMM);
            this.panelControl1.Controls.Add(this._ceByMarket);
            this.panelControl1.Controls.Add(this._btnCancel);
            this.panelControl1.Controls.Add(this._btnOK);
            this.panelControl1.Controls.Add(this._richStatus);
            this.panelControl1.Name = "panelControl1";
            // 
            // _dtDelayAddrOrder
            // 
            resources.ApplyResources(this._dtDelayAddrOrder, "_dtDelayAddrOrder");
            this._dtDelayAddrOrder.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this._dtDelayAddrOrder.Name = "_dtDelayAddrOrder";
            // 
            // _ceDelayAddrOrder
            // 
            resources.ApplyResources(this._ceDelayAddrOrder, "_ceDelayAddrOrder");
            this._ceDelayAddrOrder.Name = "_ceDelayAddrOrder";
            this._ceDelayAddrOrder.Properties.AccessibleDescription = resources.GetString("_ceDelayAddrOrder.Properties.AccessibleDescription");
            this._ceDelayAddrOrder.Properties.AccessibleName = resources.GetString("_ceDelayAddrOrder.Properties.AccessibleName");
            this._ceDelayAddrOrder.Properties.AutoHeight = ((bool)(resources.GetObject("_ceDelayAddrOrder.Properties.AutoHeight")));
            this._ceDelayAddrOrder.Properties.Caption = resources.GetString("_ceDelayAddrOrder.Properties.Caption");
            this._ceDelayAddrOrder.Properties.DisplayValueChecked = resources.GetString("_ceDelayAddrOrder.Properties.DisplayValueChecked");
            this._ceDelayAddrOrder.Properties.DisplayValueGrayed = resources.GetString("_ceDelayAddrOrder.Properties.DisplayValueGrayed");
            this._ceDelayAddrOrder.Properties.DisplayValueUnchecked = resources.GetString("_ceDelayAddrOrder.Properties.DisplayValueUnchecked");
            this._ceDelayAddrOrder.CheckedChanged += new System.EventHandler(this._ceDelayAddrOrder_CheckedChanged);
            // 
            // _cbIsMM
            // 
            resources.ApplyResources(this._cbIsMM, "_cbIsMM");
            this._cbIsMM.Checked = true;
            this._cbIsMM.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbIsMM.Name = "_cbIsMM";
            this._cbIsMM.UseVisualStyleBackColor = true;
            // 
            // _ceByMarket
            // 
            resources.ApplyResources(this._ceByMarket, "_ceByMarket");
            this._ceByMarket.Name = "_ceByMarket";
            this._ceByMarket.Properties.AccessibleDescription = resources.GetString("_ceByMarket.Properties.AccessibleDescription");
            this._ceByMarket.Properties.AccessibleName = resources.GetString("_ceByMarket.Properties.AccessibleName");
            this._ceByMarket.Properties.AutoHeight = ((bool)(resources.GetObject("_ceByMarket.Properties.AutoHeight")));
            this._ceByMarket.Properties.Caption = resources.GetString("_ceByMarket.Properties.Caption");
            this._ceByMarket.Properties.DisplayValueChecked = resources.GetString("_ceByMarket.Properties.DisplayValueChecked");
            this._ceByMarket.Properties.DisplayValueGrayed = resources.GetString("_ceByMarket.Properties.DisplayValueGrayed");
            this._ceByMarket.Properties.DisplayValueUnchecked = resources.GetString("_ceByMarket.Properties.DisplayValueUnchecked");
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this._panel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OrderForm";
            this.ShowInTaskbar = false;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OrderForm_Closing);
            this.Load += new System.EventHandler(this.OrderForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this._tickerLookUpEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientLookUpEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbOrderType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtPrice.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtCol.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbSetDefaultClient.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._richStatus.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._spinCol.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._spinPrice.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._panel)).EndInit();
            this._panel.ResumeLayout(false);
            this._panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._clientBrokerLookUp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._teCurrency.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._teUnitDescr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._sectionLookUpEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._addrClientLookUpEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._spinColPrice.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._calcPriceInLot.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._spinColLot.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._calcColInLot.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._userLookUpEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._ceDelayAddrOrder.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ceByMarket.Properties)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
