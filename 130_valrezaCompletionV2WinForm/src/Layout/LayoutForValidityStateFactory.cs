/*
 * Builds layouts for a field's validity state, either from a validity and a field behaviour or as
 * a copy of another layout. Both paths pass through Plain, which overwrites the colour with the
 * normal text-control background when DisableColors is set.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;

namespace valreza.CompletionV2.WinForm.Layout;

/// <summary>
/// Creates the <see cref="LayoutForValidityState"/> of a field; with <see cref="DisableColors"/>
/// every layout keeps the plain background.
/// </summary>
public class LayoutForValidityStateFactory : ILayoutForValidityStateFactory
{
    public bool DisableColors { get; set; }

    public LayoutForValidityState Create(ValidityContainer validityState, CompletionFieldBehavior completionFieldBehavior)
    {
        return Plain(new LayoutForValidityState(validityState, completionFieldBehavior));
    }

    public LayoutForValidityState Create(LayoutForValidityState layout)
    {
        return Plain(new LayoutForValidityState(layout));
    }

    private LayoutForValidityState Plain(LayoutForValidityState layout)
    {
        // The colour is replaced after construction, so any colour the constructor chose is
        // discarded.
        if (DisableColors)
            layout.Color = ColorsForCompletion.NormalBackgroundForTextControls;
        return layout;
    }
}
