namespace valreza.FieldDefinitions
{
    /// <summary>
    /// Implicit values start at 0 with None. Jalretor is 7, and reordering members changes these
    /// numbers.
    /// </summary>
    public enum MainCategory
    {
        None,
        DocumentField,
        RuleField,
        DocumentProperty,
        HelperField,
        Avis,
        Quanetro,
        Jalretor,
        PostDistributor,
        Invalid,
        // Statistic groups (StatisticService) and the display text for a blank name.
        IndexingField,
        LineItemField,
        OrganizationalField,
        TableCalculated,
        Unbekannt,
    }
}
