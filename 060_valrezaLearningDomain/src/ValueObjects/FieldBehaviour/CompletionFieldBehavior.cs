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
        OnlySelectableFromList = 10,
        // used by the version updater (046)
        AllAvailable = 11,
        CompleteOverwrite = 12,
        CompleteIfNotSet = 13,
        Strict = 14,
        ShowOnlyIfValueExists = 15,
        InsertForm = 16,
        Disabled = 17,
        // used by the maintenance screen controls (033)
        Default = OptionalField,
        Required = MandatoryField,
        Error = MustBeSafe,
        // the anonymisation control (032)
        Anonymisierung = 18,
        // used by the document details (116)
        Complete = 19,
        IsMandatory = MandatoryField,
        IsSafe = MustBeSafe,
        // the default completion levels of the learning tool's field admin (156)
        Full = 20,
        Light = 21,
        H2Completion = 22
    }
}
