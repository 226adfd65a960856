using valreza.CompletionV2.WinForm.Programmability;

namespace valreza.LearningTool.UI.Training
{
  /// <summary>
  /// The rest of ICompletionProgrammability for the training's rule editors comes from the
  /// completion screen's scripting API; the members of the other part (no document in training)
  /// take the place of the base's for the interface.
  /// </summary>
  public partial class TrainingCompletionProgrammability : CompletionProgrammabilityBase
  {
  }
}
