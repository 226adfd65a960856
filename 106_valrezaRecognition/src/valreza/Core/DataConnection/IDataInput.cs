/*
 * Input for Validate and QueryResults on a script data connection: a table name plus column
 * definitions.
 */
namespace valreza.Core.DataConnection
{
    using valreza.Recognition.Recognition.ScriptDataConnection;

    public interface IDataInput
    {
        DataValidationColumnDefinition[] ColumnDefinition { get; set; }

        string Table { get; set; }
    }
}
