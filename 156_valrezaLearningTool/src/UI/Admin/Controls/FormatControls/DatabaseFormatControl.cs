/*
 * Fills a format dialog with the values of one column of a database table. When the connection
 * control reports a new connection, that connection is passed on to the table and column pickers.
 * Picking a table sets which table the column picker reads. GetValues builds and runs a select
 * over the chosen column and table, then collects the non-empty values as strings. Any error is
 * shown in a message box and yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation.Forms;
using valreza.Data;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.LearningTool.UI.Admin.Controls.FormatControls
{
  public partial class DatabaseFormatControl : FormatControlBase
  {
    public DatabaseFormatControl()
    {
      InitializeComponent();
      translate();
    }

    private void translate()
    {
      var translationService = Kernel.Instance.Get<ITranslationService>();
      translationService.Translate(columnSelectControl1);
      translationService.Translate(tableSelectControl1);
      translationService.Translate(dbConnectionControl1);
      translationService.Translate(this);
    }

    private void dbConnectionControl1_ChangedDataConnection(object sender, valreza.Data.Controls.DataConnectionChangedEventArgs e)
    {
      // A null connection returns early, so the pickers keep whatever connection they had before.
      if (e.Connection == null) return;

      // Both pickers get the same connection, so the column list stays tied to the database the
      // tables came from.
      tableSelectControl1.Connection = e.Connection;
      columnSelectControl1.Connection = e.Connection;

      e.DbConnection.OpenConnection();
    }

    private void tableSelectControl1_TableSelected(object sender, EventArgs e)
    {
      // The column picker's table name follows the table picker's text, so the columns it offers
      // belong to the table just chosen.
      columnSelectControl1.TableName = tableSelectControl1.Text;
    }

    public override List<string> GetValues()
    {
      List<string> values;
      try
      {
        // Without a connection the result is an empty list and no message is shown.
        if (dbConnectionControl1.DbConnection == null) return new List<string>();

        values = new List<string>();

        dbConnectionControl1.DbConnection.OpenConnection();

        // For example, column "Name" and table "Users" give "Select Name from Users;".
        // AdjustSqlCommandForOracle then receives this text together with the current connection.
        string text = "Select " + columnSelectControl1.Text + " from " + tableSelectControl1.Text + ";";
        text = valreza.Data.Database.AdjustSqlCommandForOracle(text, dbConnectionControl1.DbConnection.Connection);

        using (IDbCommand sqlCommand = Statics.GetCommand(text, dbConnectionControl1.DbConnection))
        {
          using (IDataReader reader = sqlCommand.ExecuteReaderWithRetry())
          {
            while (reader.Read())
            {
              object value = reader[columnSelectControl1.Text];
              // Null and DBNull become "", and the check below then drops them along with empty
              // strings. Duplicate values are kept.
              var stringValue = value != null && value.GetType() != typeof(DBNull) ? value.ToString() : "";

              if (!string.IsNullOrEmpty(stringValue))
              {
                values.Add(stringValue);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        // An error in any step ends here, and the caller gets the same empty list as when there is
        // no connection.
        MessageBoxAdapter.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        return new List<string>();
      }
      return values;
    }
  }
}
