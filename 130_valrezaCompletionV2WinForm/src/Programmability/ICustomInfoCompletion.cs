/*
 * Programmability extension that shows information from any number of untyped arguments.
 */
using valreza.Learning.Core.IServices.Completion;

namespace valreza.CompletionV2.WinForm.Programmability;

public interface ICustomInfoCompletion : ICompletionProgrammability
{
    void ShowInfo(params object[] args);
}
