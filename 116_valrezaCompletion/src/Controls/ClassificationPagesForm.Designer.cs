namespace valreza.Completion.Controls
{
partial class ClassificationPagesForm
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
    this.dataGridView1 = new System.Windows.Forms.DataGridView();
    this.pageColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
    this.classificationColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
    ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
    this.SuspendLayout();
    // 
    // dataGridView1
    // 
    this.dataGridView1.AllowUserToAddRows = false;
    this.dataGridView1.AllowUserToDeleteRows = false;
    this.dataGridView1.AllowUserToResizeColumns = true;
    this.dataGridView1.AllowUserToResizeRows = false;
    this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
    this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
      this.pageColumn,
      this.classificationColumn});
    this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
    this.dataGridView1.Location = new System.Drawing.Point(0, 0);
    this.dataGridView1.MultiSelect = false;
    this.dataGridView1.Name = "dataGridView1";
    this.dataGridView1.ReadOnly = true;
    this.dataGridView1.RowHeadersVisible = false;
    this.dataGridView1.ShowEditingIcon = false;
    this.dataGridView1.Size = new System.Drawing.Size(409, 278);
    this.dataGridView1.TabIndex = 0;
    // 
    // pageColumn
    // 
    this.pageColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
    this.pageColumn.HeaderText = "Seite";
    this.pageColumn.Name = "pageColumn";
    this.pageColumn.ReadOnly = true;
    this.pageColumn.Width = 56;
    // 
    // classificationColumn
    // 
    this.classificationColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
    this.classificationColumn.HeaderText = "Klassifizierung";
    this.classificationColumn.Name = "classificationColumn";
    this.classificationColumn.ReadOnly = true;
    // 
    // ClassificationPagesForm
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.ClientSize = new System.Drawing.Size(409, 278);
    this.Controls.Add(this.dataGridView1);
    this.KeyPreview = true;
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.Name = "ClassificationPagesForm";
    this.ShowIcon = false;
    this.Text = "Klassifizierte Seiten";
    ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
    this.ResumeLayout(false);
  }

  private System.Windows.Forms.DataGridView dataGridView1;
  private System.Windows.Forms.DataGridViewTextBoxColumn pageColumn;
  private System.Windows.Forms.DataGridViewTextBoxColumn classificationColumn;
}
}
