using System.Drawing;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;

namespace valreza.CompletionV2.WinForm.Layout;

/// <summary>
/// The look of a completion field or tab for its validity: the validity and the back color that
/// shows it (see <see cref="ColorsForCompletion"/>).
/// </summary>
public class LayoutForValidityState
{
    public LayoutForValidityState(ValidityContainer validity, CompletionFieldBehavior completionFieldBehavior)
    {
        Validity = validity;
        CompletionFieldBehavior = completionFieldBehavior;
        Color = GetColor(validity);
    }

    public LayoutForValidityState(LayoutForValidityState layout)
    {
        Validity = layout.Validity;
        CompletionFieldBehavior = layout.CompletionFieldBehavior;
        Color = layout.Color;
    }

    public ValidityContainer Validity { get; private set; }

    public CompletionFieldBehavior CompletionFieldBehavior { get; private set; }

    public Color Color { get; set; }

    /// <summary>
    /// Display and hidden fields take no part in the tab order.
    /// </summary>
    public bool TabStop => CompletionFieldBehavior != CompletionFieldBehavior.DisplayField && CompletionFieldBehavior != CompletionFieldBehavior.HiddenField;

    private static Color GetColor(ValidityContainer validity)
    {
        if (validity == null)
            return ColorsForCompletion.NormalBackgroundForTextControls;
        if (validity.IsWrong())
            return ColorsForCompletion.Wrong;
        if (validity.IsSafe())
            return validity.IsUser() ? ColorsForCompletion.ValidatedByUser : ColorsForCompletion.Safe;
        if (validity.IsUnsafe())
            return ColorsForCompletion.Unsafe;
        return ColorsForCompletion.NormalBackgroundForTextControls;
    }
}
