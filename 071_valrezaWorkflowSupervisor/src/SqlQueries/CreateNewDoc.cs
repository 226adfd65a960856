/*
 * Builds an INSERT into Documents from caller arrays taken as they are, where fieldsIn[i] names
 * the column for valuesIn[i].
 */
using valreza.Workflow.Core.Data;


namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// Add a new document into the documents table.
    /// </summary>
    public class CreateNewDoc : SqlStmtINSERT
    {
        public CreateNewDoc(string[] fieldsIn, object[] valuesIn) : base()
        {
            _table_name = "Documents";
            _field_list = fieldsIn;
            _value_list = valuesIn;
        }
    }
}
