using System.Data.SqlClient;
using System.Windows.Forms;
using valreza.Translation.Service;

namespace valreza.Learning.WinForms.Sql
{
    /// <summary>
    /// The further options of a SQL Server connection string (timeouts, encryption, pooling, ...):
    /// they are edited on the builder that the connection-string editor holds.
    /// </summary>
    public class FrmSqlConnectionStringOptionsEdit : Form
    {
        public FrmSqlConnectionStringOptionsEdit(SqlConnectionStringBuilder connectionStringBuilder, ITranslationService translationService)
        {
            Text = translationService?.Translate("Optionen", "Optionen") ?? "Optionen";
            ClientSize = new System.Drawing.Size(420, 480);
            var grid = new PropertyGrid { Name = "propertyGridOptions", Dock = DockStyle.Fill, SelectedObject = connectionStringBuilder, ToolbarVisible = false };
            var ok = new Button { Name = "btnOk", Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(grid);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
