namespace valreza.LearningTool.UI.Admin.Controls.FormatControls
{
  partial class DatabaseFormatControl
  {
    /// <summary> 
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      columnSelectControl1 = new Data.Controls.ColumnSelectControl();
      tableSelectControl1 = new Data.Controls.TableSelectControl();
      dbConnectionControl1 = new Data.Controls.DBConnectionControl();
      SuspendLayout();
      // 
      // columnSelectControl1
      // 
      columnSelectControl1.Connection = null;
      columnSelectControl1.LabelText = "Spalte";
      columnSelectControl1.Location = new System.Drawing.Point(14, 426);
      columnSelectControl1.MaximumSize = new System.Drawing.Size(1000, 42);
      columnSelectControl1.MinimumSize = new System.Drawing.Size(50, 42);
      columnSelectControl1.Name = "columnSelectControl1";
      columnSelectControl1.Size = new System.Drawing.Size(300, 42);
      columnSelectControl1.TabIndex = 0;
      columnSelectControl1.TableName = null;
      // 
      // tableSelectControl1
      // 
      tableSelectControl1.Connection = null;
      tableSelectControl1.LabelText = "Tabelle";
      tableSelectControl1.Location = new System.Drawing.Point(14, 376);
      tableSelectControl1.MaximumSize = new System.Drawing.Size(1000, 44);
      tableSelectControl1.MinimumSize = new System.Drawing.Size(100, 44);
      tableSelectControl1.Name = "tableSelectControl1";
      tableSelectControl1.Size = new System.Drawing.Size(300, 44);
      tableSelectControl1.TabIndex = 1;
      tableSelectControl1.TableSelected += tableSelectControl1_TableSelected;
      // 
      // dbConnectionControl1
      // 
      dbConnectionControl1.Catalog = "";
      dbConnectionControl1.DbConnection = null;
      dbConnectionControl1.IntegratedSecurity = false;
      dbConnectionControl1.Location = new System.Drawing.Point(5, 124);
      dbConnectionControl1.Name = "dbConnectionControl1";
      dbConnectionControl1.OracleEnabled = false;
      dbConnectionControl1.Password = "";
      dbConnectionControl1.Provider = Data.DatabaseProvider.SqlServer;
      dbConnectionControl1.Server = "";
      dbConnectionControl1.Size = new System.Drawing.Size(359, 256);
      dbConnectionControl1.SubControlsEnabled = false;
      dbConnectionControl1.TabIndex = 2;
      dbConnectionControl1.User = "";
      dbConnectionControl1.VistaDBEnabled = false;
      dbConnectionControl1.ChangedDataConnection += dbConnectionControl1_ChangedDataConnection;
      // 
      // DatabaseFormatControl
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(664, 525);
      Controls.Add(dbConnectionControl1);
      Controls.Add(tableSelectControl1);
      Controls.Add(columnSelectControl1);
      Name = "DatabaseFormatControl";
      Controls.SetChildIndex(columnSelectControl1, 0);
      Controls.SetChildIndex(tableSelectControl1, 0);
      Controls.SetChildIndex(dbConnectionControl1, 0);
      ResumeLayout(false);
      PerformLayout();
    }

    #endregion

    private Data.Controls.ColumnSelectControl columnSelectControl1;
    private Data.Controls.TableSelectControl tableSelectControl1;
    private Data.Controls.DBConnectionControl dbConnectionControl1;
  }
}
