namespace valreza.Learning.Domain.ValueObjects.FieldBehaviour
{
    public enum CompletionFieldBehavior
    {
        OptionalField,
        MandatoryField,
        CheckField,
        DisplayField,
        HiddenField,
        MustBeSafe,
        MustBeSafeIfNoSuggestion,
        // names used by the CI conditions (136)
        Optional = OptionalField,
        Mandatory = MandatoryField,
        TrainingOnly = MustBeSafe,
        // name used by the completion services (124) and screens (130)
        Hidden = HiddenField,
        // used by the completion screens (130)
        Regular = OptionalField,
        Necessary = MandatoryField,
        ReadOnly = DisplayField,
        None = 7,
        Nothing = None,
        Undefined = None,
        CopyType = 8,
        SelectAlwaysIfNotSafe = 9,
        OnlySelectableFromList = 10
    }
}
