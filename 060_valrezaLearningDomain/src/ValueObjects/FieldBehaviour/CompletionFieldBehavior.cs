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
        MustBeSafeIfNoSuggestion
    }
}
