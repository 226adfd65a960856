/*
 * Enumerates field categories, numbered implicitly from None = 0; the Jalretor fields'
 * FieldCategory property is a plain string, so their values are not taken from this enum.
 */
namespace valreza.FieldDefinitions
{
    public enum FieldCategory
    {
        None,
        AddressRegion,
        AddressDataRecognition,
        SelectionField,
        DocumentCategorization,
        InputField,
        FormalCheckRulesDetailCheck,
        FactualCheckRulesDetailCheck,
        MasterDataResearch,
        WhenCondition,
        WhenThenRulesFormalCheck,
        WhenThenRulesAccounting,
        WhenThenRulesFactualCheck,
        WhenThenRulesDistribution,
        WhenThenRulesLineCategorization,
    }
}
