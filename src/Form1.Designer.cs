namespace NetworkInstall
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("New");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("User", new System.Windows.Forms.TreeNode[] {
            treeNode1});
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Installed");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("KLI", new System.Windows.Forms.TreeNode[] {
            treeNode2,
            treeNode3});
            this.button_weiter = new System.Windows.Forms.Button();
            this.button_delete = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.label_msg = new System.Windows.Forms.Label();
            this.button_edit = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.picture_Att = new System.Windows.Forms.PictureBox();
            this.closeme = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.treeView = new System.Windows.Forms.TreeView();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture_Att)).BeginInit();
            this.SuspendLayout();
            // 
            // button_weiter
            // 
            this.button_weiter.BackgroundImage = global::NetworkInstall.Properties.Resources.button_emtpy;
            this.button_weiter.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_weiter, "button_weiter");
            this.button_weiter.Name = "button_weiter";
            this.button_weiter.UseVisualStyleBackColor = true;
            this.button_weiter.MouseLeave += new System.EventHandler(this.MouseLeave_);
            this.button_weiter.Click += new System.EventHandler(this.button_weiter_Click);
            this.button_weiter.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseDown_);
            this.button_weiter.MouseHover += new System.EventHandler(this.MouseHover_);
            // 
            // button_delete
            // 
            this.button_delete.BackgroundImage = global::NetworkInstall.Properties.Resources.button_emtpy;
            this.button_delete.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_delete, "button_delete");
            this.button_delete.Name = "button_delete";
            this.button_delete.UseVisualStyleBackColor = true;
            this.button_delete.MouseLeave += new System.EventHandler(this.MouseLeave_);
            this.button_delete.Click += new System.EventHandler(this.button_delete_Click);
            this.button_delete.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseDown_);
            this.button_delete.MouseHover += new System.EventHandler(this.MouseHover_);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Name = "label1";
            this.label1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainFormMouseMove);
            this.label1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainFormMouseDown);
            // 
            // timer1
            // 
            this.timer1.Interval = 2000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "udp.bmp");
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Name = "label2";
            // 
            // label_msg
            // 
            this.label_msg.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.label_msg, "label_msg");
            this.label_msg.ForeColor = System.Drawing.Color.Black;
            this.label_msg.Name = "label_msg";
            // 
            // button_edit
            // 
            this.button_edit.BackgroundImage = global::NetworkInstall.Properties.Resources.button_emtpy;
            this.button_edit.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.button_edit, "button_edit");
            this.button_edit.Name = "button_edit";
            this.button_edit.UseVisualStyleBackColor = true;
            this.button_edit.MouseLeave += new System.EventHandler(this.MouseLeave_);
            this.button_edit.Click += new System.EventHandler(this.button_edit_Click);
            this.button_edit.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseDown_);
            this.button_edit.MouseHover += new System.EventHandler(this.MouseHover_);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = global::NetworkInstall.Properties.Resources.back2;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // picture_Att
            // 
            this.picture_Att.ErrorImage = null;
            this.picture_Att.Image = global::NetworkInstall.Properties.Resources.start1;
            resources.ApplyResources(this.picture_Att, "picture_Att");
            this.picture_Att.InitialImage = null;
            this.picture_Att.Name = "picture_Att";
            this.picture_Att.TabStop = false;
            this.picture_Att.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainFormMouseMove);
            this.picture_Att.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainFormMouseDown);
            // 
            // closeme
            // 
            this.closeme.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.closeme, "closeme");
            this.closeme.Name = "closeme";
            this.closeme.Click += new System.EventHandler(this.closeme_Click);
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.White;
            this.label4.Image = global::NetworkInstall.Properties.Resources.i1;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // treeView
            // 
            this.treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.treeView, "treeView");
            this.treeView.LineColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.treeView.Name = "treeView";
            treeNode1.Name = "New";
            treeNode1.Text = "New";
            treeNode2.Name = "User";
            treeNode2.Text = "User";
            treeNode3.Name = "Installed";
            treeNode3.Text = "Installed";
            treeNode4.Name = "KLI";
            treeNode4.Text = "KLI";
            this.treeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode4});
            this.treeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView_AfterLabelEdit);
            this.treeView.DoubleClick += new System.EventHandler(this.treeView_DoubleClick);
            // 
            // Form1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(165, 166, 173);
            this.Controls.Add(this.treeView);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label_msg);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.picture_Att);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.closeme);
            this.Controls.Add(this.button_delete);
            this.Controls.Add(this.button_edit);
            this.Controls.Add(this.button_weiter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form1";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Form1_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainFormMouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainFormMouseMove);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture_Att)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button button_weiter;
        private System.Windows.Forms.Button button_edit;
        private System.Windows.Forms.Button button_delete;
        private System.Windows.Forms.Label closeme;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox picture_Att;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label_msg;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TreeView treeView;
    }
}
