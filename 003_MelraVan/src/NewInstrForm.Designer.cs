using System.ComponentModel;

namespace MelraVan
{
    partial class NewInstrForm
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewInstrForm));
            this._gridControl = new DevExpress.XtraGrid.GridControl();
            this._gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this._btnCheckAll = new System.Windows.Forms.Button();
            this._btnUnCheckAll = new System.Windows.Forms.Button();
            this._btnAccept = new System.Windows.Forms.Button();
            this._btnClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridView)).BeginInit();
            this.SuspendLayout();
            // 
            // _gridControl
            // 
            resources.ApplyResources(this._gridControl, "_gridControl");
            this._gridControl.MainView = this._gridView;
            this._gridControl.Name = "_gridControl";
            this._gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._gridView});
            // 
            // _gridView
            // 
            this._gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn1,
            this.gridColumn2,
            this.gridColumn3});
            this._gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this._gridView.GridControl = this._gridControl;
            this._gridView.Name = "_gridView";
            this._gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this._gridView.OptionsSelection.EnableAppearanceFocusedRow = false;
            this._gridView.OptionsView.ShowGroupPanel = false;
            // 
            // gridColumn1
            // 
            resources.ApplyResources(this.gridColumn1, "gridColumn1");
            this.gridColumn1.FieldName = "Add";
            this.gridColumn1.Name = "gridColumn1";
            // 
            // gridColumn2
            // 
            resources.ApplyResources(this.gridColumn2, "gridColumn2");
            this.gridColumn2.FieldName = "InstrName";
            this.gridColumn2.Name = "gridColumn2";
            this.gridColumn2.OptionsColumn.ReadOnly = true;
            // 
            // gridColumn3
            // 
            resources.ApplyResources(this.gridColumn3, "gridColumn3");
            this.gridColumn3.FieldName = "SectionName";
            this.gridColumn3.Name = "gridColumn3";
            this.gridColumn3.OptionsColumn.ReadOnly = true;
            // 
            // _btnCheckAll
            // 
            resources.ApplyResources(this._btnCheckAll, "_btnCheckAll");
            this._btnCheckAll.Name = "_btnCheckAll";
            this._btnCheckAll.UseVisualStyleBackColor = true;
            this._btnCheckAll.Click += new System.EventHandler(this._btnCheckAll_Click);
            // 
            // _btnUnCheckAll
            // 
            resources.ApplyResources(this._btnUnCheckAll, "_btnUnCheckAll");
            this._btnUnCheckAll.Name = "_btnUnCheckAll";
            this._btnUnCheckAll.UseVisualStyleBackColor = true;
            this._btnUnCheckAll.Click += new System.EventHandler(this._btnUnCheckAll_Click);
            // 
            // _btnAccept
            // 
            resources.ApplyResources(this._btnAccept, "_btnAccept");
            this._btnAccept.Name = "_btnAccept";
            this._btnAccept.UseVisualStyleBackColor = true;
            this._btnAccept.Click += new System.EventHandler(this._btnAccept_Click);
            // 
            // _btnClose
            // 
            resources.ApplyResources(this._btnClose, "_btnClose");
            this._btnClose.Name = "_btnClose";
            this._btnClose.UseVisualStyleBackColor = true;
            this._btnClose.Click += new System.EventHandler(this._btnClose_Click);
            // 
            // NewInstrForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btnClose);
            this.Controls.Add(this._btnAccept);
            this.Controls.Add(this._btnUnCheckAll);
            this.Controls.Add(this._btnCheckAll);
            this.Controls.Add(this._gridControl);
            this.Name = "NewInstrForm";
            ((System.ComponentModel.ISupportInitialize)(this._gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridView)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraGrid.GridControl _gridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView _gridView;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        private System.Windows.Forms.Button _btnCheckAll;
        private System.Windows.Forms.Button _btnUnCheckAll;
        private System.Windows.Forms.Button _btnAccept;
        private System.Windows.Forms.Button _btnClose;

        #endregion
    }
}
