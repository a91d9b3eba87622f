/*
 * Shows a read-only dialog with the specifications of one contract, found by the identifier given
 * to the constructor. The constructor builds the controls and fills the four combo boxes in
 * Russian or English. When the form loads, it looks up the contract's row in the client data cache
 * and decodes the row's external data. It then fills the fields: prices are formatted by the row's
 * precision, and combo selections are set straight from stored numeric codes. The comment is shown
 * either as a hyperlink or as memo text.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ClientLoader;
using CommonLib;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using KamiData;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Resources;
#endregion

namespace CalraNor
{
    /// <summary>
    /// Форма просмотра характеристик контракта
    /// </summary>
    public class ContractSpecificationsForm : XtraForm
	{
		private System.ComponentModel.Container components = null;
        private Label label6;
        private Label label10;
        private TextEdit _teTickerName;
        private TextEdit _teGOBuyer;
        private SimpleButton _btnOK;
        private Label label8;
        private Label label12;
        private Label label13;
        private TextEdit _teStep;
        private TextEdit _teHiLimit;
        private TextEdit _teLowLimit;
        private Label label1;
        private Label label2;
        private Label label3;
        private ComboBoxEdit _cbGOBuyerType;
        private ComboBoxEdit _cbCommType;
        private TextEdit _teComm;
        private MemoEdit _meComment;
        private PictureBox pictureBox1;
        private GroupBox groupBox1;
        private Label label7;
        private Label label9;
        private Label _startDate;
        private Label _endDate;
        private HyperLinkEdit _hyperLink;
        private TextEdit _teUnitDescr;
        private Label label4;
        private Label label5;
        private TextEdit _teGOSeller;
        private ComboBoxEdit _cbGOSellerType;
        private Label label11;
        private ComboBoxEdit _cbOrderType;
        private Label label14;
        private Label label15;
        private TextEdit _teESignInfo;
        private Label label16;
        private TextEdit _teCurrency;
        /// <summary>
        /// Stored by the constructor and read only in the Load handler, so the cached row is looked
        /// up when the form is shown, not when it is created.
        /// </summary>
        private Guid _tickerId;

        /// <summary>
        /// Создает объект класса
        /// </summary>
        /// <param name="tickerId">Идентификатор контракта</param>
        public ContractSpecificationsForm(Guid tickerId)
		{
			InitializeComponent();
			_tickerId = tickerId;

            // Item order is a contract with the Load handler, which assigns stored numeric codes
            // straight to SelectedIndex and treats index 1 as a percentage; reordering or
            // inserting items changes what every code displays.
            if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
            {
                _cbOrderType.Properties.Items.Add("Any");
                _cbOrderType.Properties.Items.Add("Only targeted");
                _cbOrderType.Properties.Items.Add("Only untargeted");

                _cbCommType.Properties.Items.Add("Fixed");
                _cbCommType.Properties.Items.Add("%");
                _cbCommType.Properties.Items.Add("From deal");

                _cbGOSellerType.Properties.Items.Add("Fixed");
                _cbGOSellerType.Properties.Items.Add("%");

                _cbGOBuyerType.Properties.Items.Add("Fixed");
                _cbGOBuyerType.Properties.Items.Add("%");
            }
            else
            {
                _cbOrderType.Properties.Items.Add("Любые");
                _cbOrderType.Properties.Items.Add("Только адресные");
                _cbOrderType.Properties.Items.Add("Только безадресные");

                _cbCommType.Properties.Items.Add("Фиксированное");
                _cbCommType.Properties.Items.Add("%");
                _cbCommType.Properties.Items.Add("Со сделки");

                _cbGOSellerType.Properties.Items.Add("Фиксированное");
                _cbGOSellerType.Properties.Items.Add("%");

                _cbGOBuyerType.Properties.Items.Add("Фиксированное");
                _cbGOBuyerType.Properties.Items.Add("%");
            }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContractSpecificationsForm));
            this.label6 = new System.Windows.Forms.Label();
            this._teLowLimit = new DevExpress.XtraEditors.TextEdit();
            this._teHiLimit = new DevExpress.XtraEditors.TextEdit();
            this._teStep = new DevExpress.XtraEditors.TextEdit();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this._teGOBuyer = new DevExpress.XtraEditors.TextEdit();
            this.label10 = new System.Windows.Forms.Label();
            this._teTickerName = new DevExpress.XtraEditors.TextEdit();
            this._btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.label1 = new System.Windows.Forms.Label();
            this._cbGOBuyerType = new DevExpress.XtraEditors.ComboBoxEdit();
            this._cbCommType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._teComm = new DevExpress.XtraEditors.TextEdit();
            this._meComment = new DevExpress.XtraEditors.MemoEdit();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._hyperLink = new DevExpress.XtraEditors.HyperLinkEdit();
            this._endDate = new System.Windows.Forms.Label();
            this._startDate = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this._teUnitDescr = new DevExpress.XtraEditors.TextEdit();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this._teGOSeller = new DevExpress.XtraEditors.TextEdit();
            this._cbGOSellerType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label11 = new System.Windows.Forms.Label();
            this._cbOrderType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this._teESignInfo = new DevExpress.XtraEditors.TextEdit();
            this.label16 = new System.Windows.Forms.Label();
            this._teCurrency = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this._teLowLimit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._teHiLimit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._teStep.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._teGOBuyer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._teTickerName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbGOBuyerType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbCommType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._teComm.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._meComment.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._hyperLink.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._teUnitDescr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._teGOSeller.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbGOSellerType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbOrderType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._teESignInfo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._teCurrency.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _teLowLimit
            // 
            resources.ApplyResources(this._teLowLimit, "_teLowLimit");
            this._teLowLimit.Name = "_teLowLimit";
            this._teLowLimit.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_teLowLimit.Properties.AppearanceDisabled.ForeColor")));
            this._teLowLimit.Properties.AppearanceDisabled.Options.UseForeColor = true;
            // 
            // _teHiLimit
            // 
            resources.ApplyResources(this._teHiLimit, "_teHiLimit");
            this._teHiLimit.Name = "_teHiLimit";
            this._teHiLimit.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_teHiLimit.Properties.AppearanceDisabled.ForeColor")));
            this._teHiLimit.Properties.AppearanceDisabled.Options.UseForeColor = true;
            // 
            // _teStep
            // 
            resources.ApplyResources(this._teStep, "_teStep");
            this._teStep.Name = "_teStep";
            this._teStep.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_teStep.Properties.AppearanceDisabled.ForeColor")));
            this._teStep.Properties.AppearanceDisabled.Options.UseForeColor = true;
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _teGOBuyer
            // 
            resources.ApplyResources(this._teGOBuyer, "_teGOBuyer");
            this._teGOBuyer.Name = "_teGOBuyer";
            this._teGOBuyer.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_teGOBuyer.Properties.AppearanceDisabled.ForeColor")));
            this._teGOBuyer.Properties.AppearanceDisabled.Options.UseForeColor = true;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // _teTickerName
            // 
            resources.ApplyResources(this._teTickerName, "_teTickerName");
            this._teTickerName.Name = "_teTickerName";
            this._teTickerName.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_teTickerName.Properties.AppearanceDisabled.ForeColor")));
            this._teTickerName.Properties.AppearanceDisabled.Options.UseForeColor = true;
            // 
            // _btnOK
            // 
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._btnOK, "_btnOK");
            this._btnOK.Name = "_btnOK";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _cbGOBuyerType
            // 
            resources.ApplyResources(this._cbGOBuyerType, "_cbGOBuyerType");
            this._cbGOBuyerType.Name = "_cbGOBuyerType";
            this._cbGOBuyerType.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_cbGOBuyerType.Properties.AppearanceDisabled.ForeColor")));
            this._cbGOBuyerType.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._cbGOBuyerType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // _cbCommType
            // 
            resources.ApplyResources(this._cbCommType, "_cbCommType");
            this._cbCommType.Name = "_cbCommType";
            this._cbCommType.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_cbCommType.Properties.AppearanceDisabled.ForeColor")));
            this._cbCommType.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._cbCommType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _teComm
            // 
            resources.ApplyResources(this._teComm, "_teComm");
            this._teComm.Name = "_teComm";
            this._teComm.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_teComm.Properties.AppearanceDisabled.ForeColor")));
            this._teComm.Properties.AppearanceDisabled.Options.UseForeColor = true;
            // 
            // _meComment
            // 
            resources.ApplyResources(this._meComment, "_meComment");
            this._meComment.Name = "_meComment";
            this._meComment.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("_meComment.Properties.Appearance.BackColor")));
            this._meComment.Properties.Appearance.Options.UseBackColor = true;
            this._meComment.Properties.ReadOnly = true;
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._hyperLink);
            this.groupBox1.Controls.Add(this._endDate);
            this.groupBox1.Controls.Add(this._startDate);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.pictureBox1);
            this.groupBox1.Controls.Add(this._meComment);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _hyperLink
            // 
            resources.ApplyResources(this._hyperLink, "_hyperLink");
            this._hyperLink.Name = "_hyperLink";
            this._hyperLink.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            // 
            // _endDate
            // 
            resources.ApplyResources(this._endDate, "_endDate");
            this._endDate.Name = "_endDate";
            this._endDate.Tag = "";
            // 
            // _startDate
            // 
            resources.ApplyResources(this._startDate, "_startDate");
            this._startDate.Name = "_startDate";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _teUnitDescr
            // 
            resources.ApplyResources(this._teUnitDescr, "_teUnitDescr");
            this._teUnitDescr.Name = "_teUnitDescr";
            this._teUnitDescr.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_teUnitDescr.Properties.AppearanceDisabled.ForeColor")));
            this._teUnitDescr.Properties.AppearanceDisabled.Options.UseForeColor = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _teGOSeller
            // 
            resources.ApplyResources(this._teGOSeller, "_teGOSeller");
            this._teGOSeller.Name = "_teGOSeller";
            this._teGOSeller.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_teGOSeller.Properties.AppearanceDisabled.ForeColor")));
            this._teGOSeller.Properties.AppearanceDisabled.Options.UseForeColor = true;
            // 
            // _cbGOSellerType
            // 
            resources.ApplyResources(this._cbGOSellerType, "_cbGOSellerType");
            this._cbGOSellerType.Name = "_cbGOSellerType";
            this._cbGOSellerType.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_cbGOSellerType.Properties.AppearanceDisabled.ForeColor")));
            this._cbGOSellerType.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._cbGOSellerType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // _cbOrderType
            // 
            resources.ApplyResources(this._cbOrderType, "_cbOrderType");
            this._cbOrderType.Name = "_cbOrderType";
            this._cbOrderType.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_cbOrderType.Properties.AppearanceDisabled.ForeColor")));
            this._cbOrderType.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this._cbOrderType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // _teESignInfo
            // 
            resources.ApplyResources(this._teESignInfo, "_teESignInfo");
            this._teESignInfo.Name = "_teESignInfo";
            this._teESignInfo.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_teESignInfo.Properties.AppearanceDisabled.ForeColor")));
            this._teESignInfo.Properties.AppearanceDisabled.Options.UseForeColor = true;
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // _teCurrency
            // 
            resources.ApplyResources(this._teCurrency, "_teCurrency");
            this._teCurrency.Name = "_teCurrency";
            this._teCurrency.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("_teCurrency.Properties.AppearanceDisabled.ForeColor")));
            this._teCurrency.Properties.AppearanceDisabled.Options.UseForeColor = true;
            // 
            // ContractSpecificationsForm
            // 
            this.AcceptButton = this._btnOK;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._teCurrency);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.label15);
            this.Controls.Add(this._teESignInfo);
            this.Controls.Add(this._cbOrderType);
            this.Controls.Add(this.label14);
            this.Controls.Add(this._cbGOSellerType);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label5);
            this.Controls.Add(this._teGOSeller);
            this.Controls.Add(this._teUnitDescr);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._cbCommType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._teComm);
            this.Controls.Add(this._cbGOBuyerType);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label6);
            this.Controls.Add(this._teLowLimit);
            this.Controls.Add(this._teHiLimit);
            this.Controls.Add(this._teStep);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label8);
            this.Controls.Add(this._teGOBuyer);
            this.Controls.Add(this._teTickerName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ContractSpecificationsForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ContractSpecificationsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this._teLowLimit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._teHiLimit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._teStep.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._teGOBuyer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._teTickerName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbGOBuyerType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbCommType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._teComm.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._meComment.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._hyperLink.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._teUnitDescr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._teGOSeller.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbGOSellerType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cbOrderType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._teESignInfo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._teCurrency.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private void ContractSpecificationsForm_Load(object sender, EventArgs e)
		{
			// A missing row is not shown as an empty form: the else branch at the end of this
			// handler throws instead.
			MainDataset.TickerTableRow trow = ClientDataCache.Instance.DataSet.TickerTable.FindByid(_tickerId);
			if (trow != null)
			{
				KamiTickerData ktd = new KamiTickerData(trow.externalData);
				string sp = "";
				string format = null;
				// Builds the numeric format from the precision, e.g. precis 3 gives ".000" and
				// format "0.000"; precis 0 or less leaves sp empty and gives "0", so values show
				// as whole numbers.
				for (int i = 0; i < trow.precis; i++)
				{
					if ((sp == null) || (sp.Length <= 0))
						sp = ".";
					sp += "0";
				}
				format = "0";
				format += sp;

				_teTickerName.Text = trow.name;
				// Step and limits are shown per lot, e.g. minStep 50 with lotSize 10 displays as 5
				// under the precision format.
				_teStep.Text = (trow.minStep / trow.lotSize).ToString(format);
				_teLowLimit.Text = (trow.lowLimit / trow.lotSize).ToString(format);
				_teHiLimit.Text = (trow.hiLimit / trow.lotSize).ToString(format);
				_teUnitDescr.Text = trow.unitDescription;
				if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
				    _teESignInfo.Text = trow.needESign ? "да" : "нет";
                else
				    _teESignInfo.Text = trow.needESign ? "Yes" : "No";
				// Money amounts always use two decimals, independent of the contract's price
				// precision.
				string currFormat = "0.00";
				_cbGOBuyerType.SelectedIndex = ktd.LockType;
				// A percentage code stores a fraction, so it is multiplied by 100 for display,
				// e.g. 0.15 shows as "15.00"; other codes show the amount unchanged.
				if (ktd.LockType == 1) // %
				{
					decimal m = ktd.LockMoney * 100;
					_teGOBuyer.Text = m.ToString(currFormat);
				}
				else
				{
					_teGOBuyer.Text = ktd.LockMoney.ToString(currFormat);
				}
				_cbGOSellerType.SelectedIndex = ktd.SellerLockType;
				if (ktd.SellerLockType == 1) // %
				{
					decimal m = ktd.SellerLockMoney * 100;
					_teGOSeller.Text = m.ToString(currFormat);
				}
				else
				{
					_teGOSeller.Text = ktd.SellerLockMoney.ToString(currFormat);
				}

				// The raw regime number indexes the order-type items added in the constructor.
				_cbOrderType.SelectedIndex = trow.addressOrderRegime;

				_cbCommType.SelectedIndex = ktd.CommType;
				if (ktd.CommType == 1) // %
				{
					decimal m = ktd.CommMoney * 100;
					_teComm.Text = m.ToString(currFormat);
				}
				else
				{
					_teComm.Text = ktd.CommMoney.ToString(currFormat);
				}

				int index1 = 0, index2 = 0, ind_start = 0, ind_end = 0;

				// A comment containing "<HREF=" is read as "<HREF=url>caption</HREF>", e.g.
				// "<HREF=x>Docs</HREF>" gives index1 6, index2 7, url "x", ind_start 8, ind_end
				// 12, caption "Docs". index2 is the first ">" anywhere in the comment.
				index1 = ktd.Comment.IndexOf("<HREF=");
				if (index1 >= 0)
				{
					_meComment.Visible = false;
					_hyperLink.Visible = true;
					string _url = null;
					string _cap = null;
					try
					{
						index1 += 6;
						index2 = ktd.Comment.IndexOf(">");
						if (index2 - index1 > 0)
						{
							_url = ktd.Comment.Substring(index1, index2 - index1);
						}
						ind_start = index2 + 1;
						if (ind_start < ktd.Comment.Length - 1)
						{
							ind_end = ktd.Comment.IndexOf("</HREF>");
							if ((ind_end > 0) && (ind_end - ind_start > 0))
							{
								_cap = ktd.Comment.Substring(ind_start, ind_end - ind_start);
							}
						}
						// The link caption and text are set only when both parts were found;
						// otherwise the hyperlink stays visible with its designer values.
						if ((_url != null) && (_cap != null))
						{
							_hyperLink.Properties.Caption = _cap;
							_hyperLink.Text = _url;
						}
					}
					catch (Exception ex)
					{
						// The exception and then the raw comment are reported, and visibility
						// switches back to the memo.
						ClientLogger.ShowErrorInPanel(ex, true);
						ClientLogger.ShowErrorInPanel(new Exception(ktd.Comment), true);
                        _meComment.Visible = true;
                        _hyperLink.Visible = false;
                    }
                }
                else
                {
                    _meComment.Visible = true;
					_hyperLink.Visible = false;
                    _meComment.Text = ktd.Comment;
                    // The extra shipment and payment text is appended only in the memo path, after
                    // a header line, when either part is non-empty.
                    if ((!String.IsNullOrEmpty(ktd.Comment1)) || (!String.IsNullOrEmpty(ktd.Comment2)))
                    {
                        _meComment.Text += "\r\nИнформация об отгрузке и оплате:\r\n";
                        _meComment.Text += ktd.Comment1;
                        _meComment.Text += ktd.Comment2;
                    }
				}

				// DateTime.MinValue marks an unset session time; in that case the label keeps its
				// designer text.
				if (ktd.StartSession != DateTime.MinValue)
				{
					_startDate.Text = ktd.StartSession.ToString("dd MMMM yyyy г. HH:mm:ss");
				}
				if (ktd.EndSession != DateTime.MinValue)
				{
					_endDate.Text = ktd.EndSession.ToString("dd MMMM yyyy г. HH:mm:ss");
				}

                _teCurrency.Text = trow.currency;
            }
			else
			{
				// Thrown from the Load handler, so the failure surfaces while the dialog is being
				// shown.
				throw new Exception(ResourceStrings.Instance.MSG_TICKER_NOT_FOUND);	
			}
		}
	}
}
