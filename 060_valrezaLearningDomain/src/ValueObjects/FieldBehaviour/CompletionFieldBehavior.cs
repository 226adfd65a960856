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
        // used by the completion screens (130)
        None = 7,
        CopyType = 8,
        SelectAlwaysIfNotSafe = 9,
        OnlySelectableFromList = 10,
        // used by the version updater (046)
        AllAvailable = 11,
        CompleteOverwrite = 12,
        CompleteIfNotSet = 13,
        Strict = 14,
        ShowOnlyIfValueExists = 15,
        InsertForm = 16,
        Disabled = 17,
        // the anonymisation control (032)
        Anonymisierung = 18,
        // used by the document details (116)
        Complete = 19,
        // the default completion levels of the learning tool's field admin (156)
        Full = 20,
        Light = 21,
        H2Completion = 22
    }
}
