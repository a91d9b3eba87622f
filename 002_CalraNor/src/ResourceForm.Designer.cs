namespace CalraNor
{
    public class ResourceForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        public System.Windows.Forms.ImageList _imageList;
        private CommonLib.TreeViewEx treeViewEx1;


        private System.ComponentModel.IContainer components;


        /// <summary>
        ///Конструктор 
        /// </summary>
        public ResourceForm()
        {
            InitializeComponent();
        }

        /// <summary>
        ///Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResourceForm));
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Node1");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Node2");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Node0", new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2});
            this._imageList = new System.Windows.Forms.ImageList(this.components);
            this.treeViewEx1 = new CommonLib.TreeViewEx();
            this.SuspendLayout();
            // 
            // _imageList
            // 
            this._imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
            this._imageList.TransparentColor = System.Drawing.Color.Transparent;
            this._imageList.Images.SetKeyName(0, "");
            this._imageList.Images.SetKeyName(1, "");
            this._imageList.Images.SetKeyName(2, "");
            this._imageList.Images.SetKeyName(3, "");
            // 
            // treeViewEx1
            // 
            this.treeViewEx1.ImageIndex = 2;
            this.treeViewEx1.ImageList = this._imageList;
            this.treeViewEx1.Location = new System.Drawing.Point(80, 72);
            this.treeViewEx1.Name = "treeViewEx1";
            treeNode1.Name = "Node1";
            treeNode1.Text = "Node1";
            treeNode2.Name = "Node2";
            treeNode2.Text = "Node2";
            treeNode3.Name = "Node0";
            treeNode3.Text = "Node0";
            this.treeViewEx1.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode3});
            this.treeViewEx1.SelectedImageIndex = 0;
            this.treeViewEx1.Size = new System.Drawing.Size(121, 97);
            this.treeViewEx1.Sorted = true;
            this.treeViewEx1.TabIndex = 0;
            // 
            // ResourceForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Controls.Add(this.treeViewEx1);
            this.Name = "ResourceForm";
            this.Text = "ResourceForm";
            this.ResumeLayout(false);

        }

        #endregion


    }
}
