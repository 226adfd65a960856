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
        Hidden = HiddenField
    }
}
