/*
 * Implements completion programmability for training, returning no raw field values and taking
 * final results from GetFieldResult.
 */
using valreza.Learning.Core.IServices.Completion;
using valreza.Workflow.Core;


namespace valreza.LearningTool.UI.Training
{
  public partial class TrainingCompletionProgrammability : ICompletionProgrammability
  {
    #region implementation of ICompletionProgrammability

    /// <summary>
    /// Returns null for every field, row and table id.
    /// </summary>
    public object GetFieldValue(int fieldId, int rowId = -1, int tableId = -1)
    {
      return null;
    }

    public DocumentField GetFinalResult(string fieldNameOrInternalFieldName)
    {
      return GetFieldResult(fieldNameOrInternalFieldName);
    }

    #endregion implementation of ICompletionProgrammability

  }
}
