using System;

namespace valreza.HumanReadableRepresentation
{
    /// <summary>
    /// Maps a POCO property to a mapped schema result field — supports placeholders,
    /// type conversion, and default/optional fallback logic.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class InvoicePropertyAttribute : Attribute
    {
        /// <summary>
        /// The internal field name from <see cref="valreza.ElectronicDataInterchange.SchemaMapper.SchemaMapperResult.InternalFieldName"/>.
        /// </summary>
        public string InvoiceIdentifier { get; }
        /// <summary>
        /// The placeholder string used in a template (may differ from <see cref="InvoiceIdentifier"/>).
        /// </summary>
        public string Placeholder { get; }
        /// <summary>
        /// Optional type converter for e.g., date/time or decimal.
        /// </summary>
        public Type Converter { get; }
        /// <summary>
        /// If true, the property may be left empty if not found.
        /// </summary>
        public bool Optional { get; }

        /// <summary>
        /// A fallback value used if the mapped field is missing.
        /// </summary>
        public string Default { get; }

        /// <summary>
        /// Constructs the attribute with mapping, optional flag, placeholder, and converter configuration.
        /// </summary>
        /// <param name="invoiceIdentifier">Internal field name from <see cref="valreza.ElectronicDataInterchange.SchemaMapper.SchemaMapperResult.InternalFieldName"/> to read.</param>
        /// <param name="converter">Optional <see cref="Converter"/> type to convert the value (e.g. convert to <see cref="System.Decimal"/>).</param>
        /// <param name="optional">If true, missing source field is treated gracefully.</param>
        /// <param name="defaultValue">If provided and optional=true, uses this in absence of actual value.</param>
        public InvoicePropertyAttribute(string invoiceIdentifier, Type converter = null, bool optional = false, string defaultValue = null)
        {
            // Placeholder is always set to the identifier; this constructor offers no separate
            // value for it.
            Default = defaultValue;
            Converter = converter;
            Optional = optional;
            InvoiceIdentifier = invoiceIdentifier;
            Placeholder = invoiceIdentifier;
        }
    }
}
