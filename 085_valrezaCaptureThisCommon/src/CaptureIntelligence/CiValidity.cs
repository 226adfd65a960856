namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// Specifies what aspect the formula validity check has to check
    /// </summary>
    public enum CiValidity
    {
        /// <summary>
        /// The formula is only valid for field
        /// </summary>
        [CiValidityText("Feld"), CiValidityDescription("Die eingestellte Regel ist gültig für ein Feld")]
        Field = 0,

        /// <summary>
        /// The formula is only valid for supplier
        /// </summary>
        [CiValidityText("Absender"), CiValidityDescription("Die eingestellte Regel ist gültig für den Absender")]
        Supplier,

        /// <summary>
        /// The formula is only valid for variant
        /// </summary>
        [CiValidityText("Variante"), CiValidityDescription("Die eingestellte Regel ist gültig für eine Variante")]
        Variant,

        /// <summary>
        /// The formula is only valid for doctype
        /// </summary>
        [CiValidityText("Dokumenttyp"), CiValidityDescription("Die eingestellte Regel ist gültig für einen Dokumenttypen")]
        Doctype,

        /// <summary>
        /// The formula is only valid for profile
        /// </summary>
        [CiValidityText("Profil"), CiValidityDescription("Die eingestellte Regel ist gültig für ein Profil")]
        Profile,

        /// <summary>
        /// The formula is only valid for table
        /// </summary>
        [CiValidityText("Tabelle"), CiValidityDescription("Die eingestellte Regel ist gültig für eine Tabelle")]
        Table,

        /// <summary>
        /// The formula is only valid for fieldtype
        /// </summary>
        [CiValidityText("Feldtyp"), CiValidityDescription("Die eingestellte Regel ist gültig für einen Feldtypen")]
        Fieldtype,

        /// <summary>
        /// Same as Doctype
        /// </summary>

        /// <summary>
        /// Same as Variant (the variant fingerprint)
        /// </summary>
    }
}
