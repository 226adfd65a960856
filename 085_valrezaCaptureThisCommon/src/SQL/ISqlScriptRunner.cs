/*
 * Declares how SQL script text is run and an int result returned, with overloads that differ in
 * warning, description, transaction and one-statement batching options.
 */
namespace valreza.CaptureThis.Common.SQL
{
    public interface ISqlScriptRunner
    {
        /// <summary>
        /// Both overloads return an int; an optional bool after a string can make calls ambiguous,
        /// so name the arguments.
        /// </summary>
        int RunScriptFile(string fileContent, bool warnIfNoRowsAffected = false, bool runBatchInOneStatement = false);
        int RunScriptFile(string fileContent, string description, bool runBatchInOneStatement = false);
        int RunScriptFile(string fileContent, bool throwIfScriptFileNotFound, bool runInTransaction, string description = null);
    }
}
