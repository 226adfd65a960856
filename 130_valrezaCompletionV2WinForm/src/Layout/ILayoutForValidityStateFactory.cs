/*
 * Builds LayoutForValidityState objects, either from a validity container combined with a field
 * behavior or from an existing layout, and exposes a switch for colors.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;

namespace valreza.CompletionV2.WinForm.Layout;

public interface ILayoutForValidityStateFactory
{
    /// <param name="validityState"></param>
    /// <param name="completionFieldBehavior"></param>
    /// <returns></returns>
    LayoutForValidityState Create(ValidityContainer validityState, CompletionFieldBehavior completionFieldBehavior);

    /// <param name="layout"></param>
    /// <returns></returns>
    LayoutForValidityState Create(LayoutForValidityState layout);

    /// <summary>
    /// Read-write, so callers can turn color use on or off between Create calls.
    /// </summary>
    bool DisableColors { get; set; }
}
