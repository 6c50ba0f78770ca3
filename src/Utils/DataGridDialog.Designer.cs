namespace Utils
{
    partial class DataGridDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataGridDialog));
            this.layout = new System.Windows.Forms.TableLayoutPanel();
            this.grid = new System.Windows.Forms.DataGridView();
            this.tsNewItemPanel = new System.Windows.Forms.ToolStrip();
            this.tbNewItem = new System.Windows.Forms.ToolStripButton();
            this.tbSaveItem = new System.Windows.Forms.ToolStripButton();
            this.tbCancelItem = new System.Windows.Forms.ToolStripButton();
            this.layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.tsNewItemPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // layout
            // 
            this.layout.AutoSize = true;
            this.layout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.layout.ColumnCount = 2;
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.layout.Controls.Add(this.grid, 0, 2);
            this.layout.Controls.Add(this.tsNewItemPanel, 0, 0);
            this.layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layout.Location = new System.Drawing.Point(0, 0);
            this.layout.Name = "layout";
            this.layout.RowCount = 3;
            this.layout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layout.Size = new System.Drawing.Size(1226, 451);
            this.layout.TabIndex = 0;
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.layout.SetColumnSpan(this.grid, 2);
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Location = new System.Drawing.Point(3, 28);
            this.grid.Name = "grid";
            this.grid.ReadOnly = true;
            this.grid.Size = new System.Drawing.Size(1220, 420);
            this.grid.TabIndex = 2;
            // 
            // tsNewItemPanel
            // 
            this.layout.SetColumnSpan(this.tsNewItemPanel, 2);
            this.tsNewItemPanel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbNewItem,
            this.tbSaveItem,
            this.tbCancelItem});
            this.tsNewItemPanel.Location = new System.Drawing.Point(0, 0);
            this.tsNewItemPanel.Name = "tsNewItemPanel";
            this.tsNewItemPanel.Size = new System.Drawing.Size(1226, 25);
            this.tsNewItemPanel.TabIndex = 3;
            this.tsNewItemPanel.Text = "toolStrip1";
            // 
            // tbNewItem
            // 
            this.tbNewItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbNewItem.Image = ((System.Drawing.Image)(resources.GetObject("tbNewItem.Image")));
            this.tbNewItem.Name = "tbNewItem";
            this.tbNewItem.RightToLeftAutoMirrorImage = true;
            this.tbNewItem.Size = new System.Drawing.Size(23, 22);
            this.tbNewItem.Text = "Add new";
            this.tbNewItem.Click += new System.EventHandler(this.tbNewItem_Click);
            // 
            // tbSaveItem
            // 
            this.tbSaveItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbSaveItem.Image = ((System.Drawing.Image)(resources.GetObject("tbSaveItem.Image")));
            this.tbSaveItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbSaveItem.Name = "tbSaveItem";
            this.tbSaveItem.Size = new System.Drawing.Size(35, 22);
            this.tbSaveItem.Text = "Save";
            this.tbSaveItem.Visible = false;
            this.tbSaveItem.Click += new System.EventHandler(this.tbSaveItem_Click);
            // 
            // tbCancelItem
            // 
            this.tbCancelItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbCancelItem.Image = ((System.Drawing.Image)(resources.GetObject("tbCancelItem.Image")));
            this.tbCancelItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbCancelItem.Name = "tbCancelItem";
            this.tbCancelItem.Size = new System.Drawing.Size(47, 22);
            this.tbCancelItem.Text = "Cancel";
            this.tbCancelItem.Visible = false;
            this.tbCancelItem.Click += new System.EventHandler(this.tbCancelItem_Click);
            // 
            // DataGridDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1226, 451);
            this.Controls.Add(this.layout);
            this.Name = "DataGridDialog";
            this.Text = "MappedGridDialog";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.DataGridDialog_Load);
            this.layout.ResumeLayout(false);
            this.layout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.tsNewItemPanel.ResumeLayout(false);
            this.tsNewItemPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TableLayoutPanel layout;
        private System.Windows.Forms.ToolStrip tsNewItemPanel;
        private System.Windows.Forms.ToolStripButton tbNewItem;
        private System.Windows.Forms.ToolStripButton tbSaveItem;
        private System.Windows.Forms.ToolStripButton tbCancelItem;
        private System.Windows.Forms.DataGridView grid;
    }
}
