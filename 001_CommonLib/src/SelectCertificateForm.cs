/*
 * Dialog that lists a user's unexpired certificates for a client and signs a text message with the
 * chosen one. The constructor filters the cached certificate table by user, by the client's or its
 * broker's INN, and by end date against server time. It binds the resulting CertData list to the
 * grid. Pressing sign maps the focused grid row back to that list and signs through the digital
 * sign service by thumbprint. On success it sets DialogResult to OK, leaving the certificate Id
 * and signature in the public fields for the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace CommonLib
{
    public class SelectCertificateForm : Form
    {
        private string _telegram;

        /// <summary>
        /// Set before signing is tried, so it can hold an Id even when _sign stays null after a
        /// failed attempt.
        /// </summary>
        public Guid _certId = Guid.Empty;
        public byte[] _sign;

        private DigitalSignService.DigitalSignServiceFacade _service;

        private List<CertData> _certs = new List<CertData>();

        private SpbBSKnownLayer.MainDataset.ClientTableRow _clientRow;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.SimpleButton _btnCancel;
        private DevExpress.XtraEditors.SimpleButton _btnSign;
        private DevExpress.XtraGrid.GridControl _gridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView _gridView;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;

        public SelectCertificateForm(IBSHost ibsHost, string telegram, SpbBSKnownLayer.MainDataset.ClientTableRow clientRow, Guid userId)
        {
            InitializeComponent();

            _telegram = telegram;
            _service = new DigitalSignService.DigitalSignServiceFacade(true);
            _clientRow = clientRow;
            string clientINN = _clientRow.inn;
            // Stays empty unless the client row has a broker Id that is found in the cached client
            // table.
            string brokerINN = "";

            if (!_clientRow.IsbrokerClientIdNull())
            {
                SpbBSKnownLayer.MainDataset.ClientTableRow brokerRow =
                    ClientLoader.ClientDataCache.Instance.DataSet.ClientTable.FindByid(_clientRow.brokerClientId);
                if (brokerRow != null)
                {
                    brokerINN = brokerRow.inn;
                }
            }

            foreach (SpbBSKnownLayer.MainDataset.CertificateTableRow row in ClientLoader.ClientDataCache.Instance.DataSet.CertificateTable)
            {
                if (row.userId == userId)
                {
                    if (row.INN == clientINN || row.INN == brokerINN)
                    {
                        // Server time is taken as local time minus the cache's ServTimeSpan, so
                        // expiry is judged against the server clock.
                        DateTime curr = DateTime.Now - ClientLoader.ClientDataCache.Instance.DataCache.ServTimeSpan;

                        if (row.endDate >= curr)
                        {
                            CertData data = new CertData();
                            data.ID = row.id;
                            data.FileName = row.fileName;
                            data.ExpDate = row.endDate;
                            _certs.Add(data);
                        }
                    }
                }
            }

            // The grid shows FileName and ExpDate of these CertData objects, and their list order
            // is what GetDataSourceRowIndex maps back into.
            _gridControl.DataSource = _certs;
        }

        public class CertData
        {
            private string _fileName = "";
            private DateTime _expDt = DateTime.Now;
            public Guid ID;
            public string FileName
            {
                get { return _fileName; }
                set { _fileName = value; }
            }
            public DateTime ExpDate
            {
                get { return _expDt; }
                set { _expDt = value; }
            }
        }

        private void _btnSign_Click(object sender, EventArgs e)
        {
            try
            {
                int focusedRow = _gridView.FocusedRowHandle;

                // Int32.MinValue is the grid's invalid row handle, returned when no row is
                // focused, so the click then does nothing.
                if (focusedRow != Int32.MinValue)
                {
                    CertData data = _certs[_gridView.GetDataSourceRowIndex(focusedRow)];
                    SpbBSKnownLayer.MainDataset.CertificateTableRow row =
                        ClientLoader.ClientDataCache.Instance.DataSet.CertificateTable.FindByid(data.ID);

                    if (row != null)
                    {
                        _certId = row.id;
                        // Item1 is the signature and Item2 the message used when it is null;
                        // throwing that message routes it to the error dialog below.
                        Tuple<byte[], string> sign = _service.SignMessage(_telegram, row.thumbprint);
                        _sign = sign.Item1;

                        if (_sign != null)
                        {
                            // Setting DialogResult closes a modal dialog and tells the caller to
                            // read _certId and _sign.
                            DialogResult = DialogResult.OK;
                        }
                        else
                        {
                            throw new Exception(sign.Item2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLoader.ClientLogger.ShowError(this, ex);
            }
        }

        private delegate void UpdateGridDelegate();
        private void UpdateGrid()
        {
            // The grid refresh must run on the UI thread, so calls from other threads re-enter
            // this method through Invoke.
            if (InvokeRequired)
            {
                Invoke(new UpdateGridDelegate(this.UpdateGrid));
                return;
            }
            _gridControl.RefreshDataSource();
        }

        private void DataCache_UdpateGrid(object sender, EventArgs e)
        {
            // The sender carries a table name, and only changes to the certificate table refresh
            // the grid.
            if (sender.GetType() == typeof(string))
            {
                if ((string)sender == ClientLoader.ClientDataCache.Instance.DataSet.CertificateTable.TableName)
                {
                    UpdateGrid();
                }
            }
        }

        private void _gridView1_CustomRowFilter(object sender, DevExpress.XtraGrid.Views.Base.RowFilterEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectCertificateForm));
            this._btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this._btnSign = new DevExpress.XtraEditors.SimpleButton();
            this._gridControl = new DevExpress.XtraGrid.GridControl();
            this._gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this._gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridView)).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Name = "_btnCancel";
            resources.ApplyResources(this._btnSign, "_btnSign");
            this._btnSign.Name = "_btnSign";
            this._btnSign.Click += new System.EventHandler(this._btnSign_Click);
            resources.ApplyResources(this._gridControl, "_gridControl");
            this._gridControl.EmbeddedNavigator.AccessibleDescription = resources.GetString("_gridControl.EmbeddedNavigator.AccessibleDescription");
            this._gridControl.EmbeddedNavigator.AccessibleName = resources.GetString("_gridControl.EmbeddedNavigator.AccessibleName");
            this._gridControl.EmbeddedNavigator.AllowHtmlTextInToolTip = ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("_gridControl.EmbeddedNavigator.AllowHtmlTextInToolTip")));
            this._gridControl.EmbeddedNavigator.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_gridControl.EmbeddedNavigator.Anchor")));
            this._gridControl.EmbeddedNavigator.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_gridControl.EmbeddedNavigator.BackgroundImage")));
            this._gridControl.EmbeddedNavigator.BackgroundImageLayout = ((System.Windows.Forms.ImageLayout)(resources.GetObject("_gridControl.EmbeddedNavigator.BackgroundImageLayout")));
            this._gridControl.EmbeddedNavigator.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_gridControl.EmbeddedNavigator.ImeMode")));
            this._gridControl.EmbeddedNavigator.MaximumSize = ((System.Drawing.Size)(resources.GetObject("_gridControl.EmbeddedNavigator.MaximumSize")));
            this._gridControl.EmbeddedNavigator.TextLocation = ((DevExpress.XtraEditors.NavigatorButtonsTextLocation)(resources.GetObject("_gridControl.EmbeddedNavigator.TextLocation")));
            this._gridControl.EmbeddedNavigator.ToolTip = resources.GetString("_gridControl.EmbeddedNavigator.ToolTip");
            this._gridControl.EmbeddedNavigator.ToolTipIconType = ((DevExpress.Utils.ToolTipIconType)(resources.GetObject("_gridControl.EmbeddedNavigator.ToolTipIconType")));
            this._gridControl.EmbeddedNavigator.ToolTipTitle = resources.GetString("_gridControl.EmbeddedNavigator.ToolTipTitle");
            this._gridControl.MainView = this._gridView;
            this._gridControl.Name = "_gridControl";
            this._gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._gridView});
            resources.ApplyResources(this._gridView, "_gridView");
            this._gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn1,
            this.gridColumn2});
            this._gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this._gridView.GridControl = this._gridControl;
            this._gridView.Name = "_gridView";
            this._gridView.OptionsBehavior.Editable = false;
            this._gridView.OptionsCustomization.AllowColumnMoving = false;
            this._gridView.OptionsCustomization.AllowFilter = false;
            this._gridView.OptionsCustomization.AllowGroup = false;
            this._gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this._gridView.OptionsView.ShowGroupPanel = false;
            resources.ApplyResources(this.gridColumn1, "gridColumn1");
            this.gridColumn1.FieldName = "FileName";
            this.gridColumn1.Name = "gridColumn1";
            this.gridColumn1.Summary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridColumnSummaryItem()});
            resources.ApplyResources(this.gridColumn2, "gridColumn2");
            this.gridColumn2.FieldName = "ExpDate";
            this.gridColumn2.Name = "gridColumn2";
            this.gridColumn2.Summary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridColumnSummaryItem()});
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._gridControl);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnSign);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectCertificateForm";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this._gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridView)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
