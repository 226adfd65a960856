/*
 * Combines a user control and IDisposable with one parameterless Reset operation.
 */
using valreza.AF.Presentation;
using System;

namespace valreza.CompletionV2.WinForm.Base.BaseControls;

public interface IResetableControl : IUserControl, IDisposable
{
    void Reset();
}
