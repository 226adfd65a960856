/*
 * Doubles each single quote so a value can sit inside a quoted SQL literal, so a'b becomes a''b;
 * null is returned as null.
 */
namespace valreza.Workflow.Supervisor.SqlQueries
{
    /// <summary>
    /// escapes values that are placed inside quoted SQL literals
    /// </summary>
    internal static class SqlEscape
    {
        internal static string Text(string valueIn)
        {
            if (valueIn == null)
                return null;

            return valueIn.Replace("'", "''");
        }
    }
}
