/*
 * Builds an UPDATE on the Documents row with the given ID that writes valuesIn[i] into column
 * fieldsIn[i]; both arrays come unchanged from the caller and must pair up by index.
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// Save changes to a document's metadata in the documents table.
    /// </summary>
    public class SaveDocChanges : SqlStmtUPDATE
    {
        public SaveDocChanges(string docIdIn, string[] fieldsIn, object[] valuesIn)
                                : base()
        {
            _table_name = "Documents";

            _field_list = fieldsIn;

            _value_list = valuesIn;

            _where_clause = string.Format(" ID = '{0}' ", SqlEscape.Text(docIdIn));
        }
    }
}
