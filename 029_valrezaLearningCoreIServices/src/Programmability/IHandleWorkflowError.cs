using valreza.Learning.Domain.ValueObjects.Workflow;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// Programmability that is invoked if an error occurs in the workflow.
    /// </summary>
    public interface IHandleWorkflowError
    {
        #region methods

        /// <summary>
        /// Method is invoked after an error appears. The error can be handled here.
        /// </summary>
        /// <param name="errorContainer">Object that contains information about the error.</param>
        void HandleError(WorkflowErrorContainer errorContainer);

        #endregion
    }
}
