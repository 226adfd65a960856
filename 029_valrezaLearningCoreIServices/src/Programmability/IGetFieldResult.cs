using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// Read access to field results.
    /// </summary>
    public interface IGetFieldResult
    {
        #region methods

        /// <summary>
        /// Kept for existing callers only; new code calls GetFinalResult.
        /// </summary>
        [System.Obsolete("Use GetFinalResult")]
        DocumentField GetFieldResult(string fieldNameOrInternalFieldName);

        /// <summary>
        /// returns the final result data of a field
        /// </summary>
        /// <param name="fieldNameOrInternalFieldName"></param>
        /// <returns></returns>
        DocumentField GetFinalResult(string fieldNameOrInternalFieldName);

        #endregion
    }
}
